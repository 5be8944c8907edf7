using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using Tiger.bas.Manager;

namespace Tiger.bas.Core
{
    /// <summary>
    /// Scenes (presets) kept on the device, numbered from 1; scene 0 is the factory scene. The
    /// requests carry a PresetInfo and are answered with the same sub-command, the result code
    /// and the PresetInfo of the scene:
    /// GetPresetList (answer: every scene's PresetInfo, the tag the current scene), LoadPreset
    /// (the answer is followed by the values as at login), SavePreset (the current values into a
    /// scene), SetPresetNew (a scene of the current values), GetPresetDelete (later scenes move
    /// down one), SetFactoryPreset (a scene back to the defaults), SetPresetName, SetPresetHeader
    /// (name and start-up flag), GetPresetValues (answered by PresetValues frames and
    /// PresetValuesEnd), UploadPresetValues frames closed by UploadPresetEnd (values into a
    /// scene), RecoverAllTopo (every scene and the current values back to the defaults: answered
    /// by RecoverTopo and then RecoverAllTopo).
    /// </summary>
    public static partial class Protocal
    {
        /// <summary>The start of a scene file: the format name and its version.</summary>
        private static readonly byte[] SceneFileMagic = Encoding.ASCII.GetBytes("TGSCENE1");

        /// <summary>
        /// One scene: its index, its name (UTF-8, NUL-padded) and whether the device starts with it.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct PresetInfo
        {
            public ushort PresetIndex;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public byte[] PresetName;
            public byte DefaultStartUp;

            /// <summary>The name as the whole 16 bytes read as text, padding included.</summary>
            public PresetHeader PresetHeader
            {
                get { return new PresetHeader { PresetStr = Encoding.UTF8.GetString(PresetName ?? new byte[0]) }; }
            }
        }

        public struct PresetHeader
        {
            public string PresetStr;
        }

        /// <summary>Sends a scene request to a device; reserved and count are 0 and 1, one PresetInfo goes.</summary>
        public static void SendData(IPAddress ip, PresetInfo info, EInfoType type, byte subCmd, byte reserved, int msgTag, ushort count)
        {
            info.PresetName = Fixed(info.PresetName, 16);
            Send(ip, type, subCmd, msgTag, DataPack.ToBytes(info));
        }

        /// <summary>Renames a scene of the current device; DevManager.PresetSetName tells the answer.</summary>
        public static void SetPresetName(PresetInfo info)
        {
            SendData(DevManager.Ip, info, EInfoType.InfoDSP, (byte)EInfoDSP.SetPresetName, 0, 0, 1);
        }

        /// <summary>A scene file: the format name, the topology key it was made for, the values.</summary>
        public static byte[] SceneFile(uint topoKey, IEnumerable<ParamValue> values)
        {
            return SceneFileMagic.Concat(BitConverter.GetBytes(topoKey)).Concat(PackValues(values)).ToArray();
        }

        /// <summary>The values of a scene file made for the topology key; null when the bytes are not one.</summary>
        public static List<ParamValue> ReadSceneFile(byte[] file, uint topoKey)
        {
            int header = SceneFileMagic.Length + 4;
            if (file.Length < header || !file.Take(SceneFileMagic.Length).SequenceEqual(SceneFileMagic) || BitConverter.ToUInt32(file, SceneFileMagic.Length) != topoKey)
                return null;
            return UnpackValues(file.Skip(header).ToArray());
        }
    }

    /// <summary>
    /// The scene list in its group form: entry 0 is the factory scene, the device's scenes follow.
    /// </summary>
    public class GroupPresetInfoT
    {
        public GroupPresetInfoT(Protocal.PresetInfo[] scenes)
        {
            PresetInfo = new[] { new Protocal.PresetInfo { PresetName = new byte[16] } }.Concat(scenes).ToArray();
        }

        public Protocal.PresetInfo[] PresetInfo;
    }
}
