using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Tiger.bas.Core;
using static Tiger.bas.Core.Protocal;

namespace Tiger.bas.Manager
{
    /// <summary>
    /// The scenes of the current device: the requests (CurrentPresetInfo, RecoverAllTopo) and
    /// their answers, raised as the events below. Events with a PresetInfo answer carry it in Obj.
    /// </summary>
    public partial class DevManager
    {
        private static readonly PresetManager _presetManager = new PresetManager();
        private static string _exportFile;
        private static readonly List<ParamValue> _exported = new List<ParamValue>();

        /// <summary>The scenes of the current device; null while no device is open.</summary>
        public static PresetManager CurrentPresetInfo
        {
            get { return CurrentDevice == null ? null : _presetManager; }
        }

        /// <summary>True while a scene is being loaded, false for a scene file export or import.</summary>
        public static bool BLoadTopo { get; private set; }

        /// <summary>The scene list: Obj the GroupPresetInfoT (result TIGER_GROUP_PRESET), MsgTag the current scene.</summary>
        public static event EventHandler<NetEventArgs> PresetGeted;

        /// <summary>The same list: Obj the PresetInfo[], MsgTag the current scene.</summary>
        public static event EventHandler<NetEventArgs> PresetNewGeted;

        public static event EventHandler<NetEventArgs> PresetNewAdded;

        public static event EventHandler<NetEventArgs> PresetNewDeleted;

        public static event EventHandler<NetEventArgs> PresetSetName;

        /// <summary>A scene is back to the defaults.</summary>
        public static event EventHandler<NetEventArgs> PresetSetDef;

        /// <summary>A scene's name and start-up flag are set.</summary>
        public static event EventHandler<NetEventArgs> PresetNameSeted;

        /// <summary>A scene file imported into a scene, or refused (TIGER_READ_FILE_ERROR).</summary>
        public static event EventHandler<NetEventArgs> TopoUpLoaded;

        /// <summary>The device loaded a scene (BLoadTopo), or a scene was exported to a file.</summary>
        public static event EventHandler<NetEventArgs> TopoDownLoaded;

        /// <summary>The loaded scene's values have all arrived and are applied.</summary>
        public static event EventHandler<NetEventArgs> TopoLoaded;

        /// <summary>After RecoverAllTopo: the device's current values are the defaults again.</summary>
        public static event EventHandler<NetEventArgs> TopoRecovered;

        /// <summary>After RecoverAllTopo: every scene is back to the factory scenes.</summary>
        public static event EventHandler<NetEventArgs> TopoRecoveredAll;

        /// <summary>A parameter load (at login, of a scene) has been applied.</summary>
        public static event EventHandler<NetEventArgs> TopoAnalysised;

        /// <summary>Brings every scene and the current values of a device back to the defaults.</summary>
        public static void RecoverAllTopo(IPAddress ip)
        {
            Send(ip, EInfoType.InfoDSP, (byte)EInfoDSP.RecoverAllTopo, 0, null);
        }

        private static void OnParamsLoaded(NetEventArgs e)
        {
            if (BLoadTopo)
            {
                BLoadTopo = false;
                TopoLoaded?.Invoke(null, e);
            }
            TopoAnalysised?.Invoke(null, e);
        }

        private static void OnScene(CorePackData pack)
        {
            bool isInfo = pack.Data.Length == DataPack.SizeOf<PresetInfo>();
            NetEventArgs e = new NetEventArgs(pack.Result, pack.Ip, isInfo ? (object)DataPack.FromBytes<PresetInfo>(pack.Data) : null, pack.MsgTag);
            switch ((EInfoDSP)pack.SubCmd)
            {
                case EInfoDSP.GetPresetList:
                    PresetInfo[] infos = Records<PresetInfo>(pack.Data);
                    PresetGeted?.Invoke(null, new NetEventArgs(pack.Result == StrCode.ALL_OK ? StrCode.TIGER_GROUP_PRESET : pack.Result, pack.Ip, new GroupPresetInfoT(infos), pack.MsgTag));
                    e.Obj = infos;
                    PresetNewGeted?.Invoke(null, e);
                    break;
                case EInfoDSP.LoadPreset:
                    TopoDownLoaded?.Invoke(null, e);
                    if (pack.Result != StrCode.ALL_OK)
                        BLoadTopo = false;
                    break;
                case EInfoDSP.SavePreset:
                    if (pack.Result == StrCode.ALL_OK)
                        CurrentVertex.Saved(e);
                    break;
                case EInfoDSP.SetPresetNew:
                    PresetNewAdded?.Invoke(null, e);
                    break;
                case EInfoDSP.GetPresetDelete:
                    PresetNewDeleted?.Invoke(null, e);
                    break;
                case EInfoDSP.SetFactoryPreset:
                    PresetSetDef?.Invoke(null, e);
                    break;
                case EInfoDSP.SetPresetName:
                    PresetSetName?.Invoke(null, e);
                    break;
                case EInfoDSP.SetPresetHeader:
                    PresetNameSeted?.Invoke(null, e);
                    break;
                case EInfoDSP.PresetValues:
                    _exported.AddRange(UnpackValues(pack.Data));
                    break;
                case EInfoDSP.PresetValuesEnd:
                    if (pack.Result == StrCode.ALL_OK)
                        File.WriteAllBytes(_exportFile, SceneFile(CurrentDevice.ModuleInfo.TopoKey, _exported));
                    TopoDownLoaded?.Invoke(null, e);
                    break;
                case EInfoDSP.UploadPresetEnd:
                    TopoUpLoaded?.Invoke(null, e);
                    break;
                case EInfoDSP.RecoverTopo:
                    TopoRecovered?.Invoke(null, e);
                    break;
                case EInfoDSP.RecoverAllTopo:
                    TopoRecoveredAll?.Invoke(null, e);
                    break;
            }
        }

        /// <summary>
        /// The scenes stored on the current device. Each request is answered by a DevManager event.
        /// </summary>
        public class PresetManager
        {
            /// <summary>Asks for the scene list: PresetGeted and PresetNewGeted.</summary>
            public void GetPresetList()
            {
                Request(EInfoDSP.GetPresetList, 0);
            }

            /// <summary>
            /// Makes a scene the current values: TopoDownLoaded tells the device's answer; its
            /// values then load as at login (without being sent back), and TopoLoaded,
            /// CurrentVertex.LoadTopoed and TopoAnalysised follow.
            /// </summary>
            public void LoadTopo(int id)
            {
                BLoadTopo = true;
                Request(EInfoDSP.LoadPreset, id);
            }

            /// <summary>Saves the current values into a scene: CurrentVertex.SaveTopoed.</summary>
            public void SaveAsTopo(int id)
            {
                Request(EInfoDSP.SavePreset, id);
            }

            /// <summary>Exports a scene's values to a scene file (reserved is 0): TopoDownLoaded.</summary>
            public void Download(int reserved, int id, string fileName)
            {
                BLoadTopo = false;
                _exportFile = fileName;
                _exported.Clear();
                Request(EInfoDSP.GetPresetValues, id);
            }

            /// <summary>
            /// Imports a scene file made for the topology key into a scene: TopoUpLoaded, with
            /// TIGER_READ_FILE_ERROR at once when the file is not one.
            /// </summary>
            public void UpLoad(int id, string fileName, uint topoKey)
            {
                BLoadTopo = false;
                List<ParamValue> values = ReadSceneFile(File.ReadAllBytes(fileName), topoKey);
                if (values == null)
                {
                    TopoUpLoaded?.Invoke(null, new NetEventArgs(StrCode.TIGER_READ_FILE_ERROR, Ip));
                    return;
                }
                for (int i = 0; i < values.Count; i += 200)
                    Send(Ip, EInfoType.InfoDSP, (byte)EInfoDSP.UploadPresetValues, id, PackValues(values.Skip(i).Take(200)));
                Request(EInfoDSP.UploadPresetEnd, id);
            }

            /// <summary>Sets a scene's name and start-up flag: PresetNameSeted, with the tag given.</summary>
            public void SetName(int id, string name, byte isDefault, int msgTag)
            {
                PresetInfo info = new PresetInfo { PresetIndex = (ushort)id, PresetName = Encoding.UTF8.GetBytes(name), DefaultStartUp = isDefault };
                SendData(Ip, info, EInfoType.InfoDSP, (byte)EInfoDSP.SetPresetHeader, 0, msgTag, 1);
            }

            private static void Request(EInfoDSP subCmd, int id)
            {
                SendData(Ip, new PresetInfo { PresetIndex = (ushort)id }, EInfoType.InfoDSP, (byte)subCmd, 0, 0, 1);
            }
        }
    }
}
