// Part of the stand-in for the DSP device (see StandIn.cs), not the device itself.
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using Tiger.bas.Core;
using Tiger.bas.DspParams;
using Tiger.bas.Manager;
using static Tiger.bas.Core.Protocal;

namespace DeviceStandIn
{
    /// <summary>
    /// The device's scenes: named copies of its parameter values, numbered from 1 by their place.
    /// </summary>
    public sealed partial class StandInDevice
    {
        private List<SceneSlot> _scenes;
        private int _currentScene = 1;
        private readonly List<ParamValue> _upload = new List<ParamValue>();

        /// <summary>The scenes the device starts with (and restores): stated at the top of StandIn.cs.</summary>
        private List<SceneSlot> Scenes
        {
            get { return _scenes ?? (_scenes = Enumerable.Range(1, 3).Select(i => new SceneSlot { Name = "Scene " + i, StartUp = i == 1, Values = ParamModules.Create(Module) }).ToList()); }
        }

        private void Scene(CorePackData pack, IPEndPoint from)
        {
            EInfoDSP subCmd = (EInfoDSP)pack.SubCmd;
            if (subCmd == EInfoDSP.UploadPresetValues)
            {
                _upload.AddRange(UnpackValues(pack.Data));
                return;
            }
            if (subCmd == EInfoDSP.RecoverAllTopo)
            {
                foreach (BaseParam param in Params.Values.SelectMany(l => l))
                    param.Reset();
                UsbMeters();
                Reply(from, EInfoType.InfoDSP, (byte)EInfoDSP.RecoverTopo, 0, StrCode.ALL_OK, null);
                _scenes = null;
                _currentScene = 1;
                Reply(from, EInfoType.InfoDSP, (byte)EInfoDSP.RecoverAllTopo, 0, StrCode.ALL_OK, null);
                return;
            }
            if (subCmd == EInfoDSP.GetPresetList)
            {
                Reply(from, EInfoType.InfoDSP, pack.SubCmd, _currentScene, StrCode.ALL_OK, Enumerable.Range(1, Scenes.Count).SelectMany(i => DataPack.ToBytes(Info(i))).ToArray());
                return;
            }
            PresetInfo info = DataPack.FromBytes<PresetInfo>(pack.Data);
            if (subCmd == EInfoDSP.SetPresetNew)
            {
                Scenes.Add(new SceneSlot { Name = Protocal.Text(info.PresetName), Values = ParamModules.Copy(Params) });
                info.PresetIndex = (ushort)Scenes.Count;
            }
            int index = info.PresetIndex;
            if (index < 1 || index > Scenes.Count)
            {
                byte answerCmd = subCmd == EInfoDSP.GetPresetValues ? (byte)EInfoDSP.PresetValuesEnd : pack.SubCmd;
                Reply(from, EInfoType.InfoDSP, answerCmd, pack.MsgTag, StrCode.TIGER_PRESET_FILE_NOT_EXIST, DataPack.ToBytes(info));
                return;
            }
            SceneSlot scene = Scenes[index - 1];
            byte[] answer = DataPack.ToBytes(Info(index));
            switch (subCmd)
            {
                case EInfoDSP.LoadPreset:
                    Params = ParamModules.Copy(scene.Values);
                    UsbMeters();
                    _currentScene = index;
                    Reply(from, EInfoType.InfoDSP, pack.SubCmd, pack.MsgTag, StrCode.ALL_OK, answer);
                    SendParams(from, Params, EInfoDSP.ParamValues, EInfoDSP.ParamValuesEnd);
                    return;
                case EInfoDSP.GetPresetValues:
                    SendParams(from, scene.Values, EInfoDSP.PresetValues, EInfoDSP.PresetValuesEnd);
                    return;
                case EInfoDSP.SavePreset:
                    scene.Values = ParamModules.Copy(Params);
                    break;
                case EInfoDSP.UploadPresetEnd:
                    Store(scene.Values, _upload);
                    _upload.Clear();
                    break;
                case EInfoDSP.GetPresetDelete:
                    Scenes.RemoveAt(index - 1);
                    _currentScene = _currentScene == index ? 0 : _currentScene > index ? _currentScene - 1 : _currentScene;
                    break;
                case EInfoDSP.SetFactoryPreset:
                    scene.Values = ParamModules.Create(Module);
                    break;
                case EInfoDSP.SetPresetHeader:
                    foreach (SceneSlot other in Scenes)
                        other.StartUp = other == scene ? info.DefaultStartUp != 0 : other.StartUp && info.DefaultStartUp == 0;
                    scene.Name = Protocal.Text(info.PresetName);
                    break;
                case EInfoDSP.SetPresetName:
                    scene.Name = Protocal.Text(info.PresetName);
                    break;
            }
            Reply(from, EInfoType.InfoDSP, pack.SubCmd, pack.MsgTag, StrCode.ALL_OK, subCmd == EInfoDSP.GetPresetDelete ? answer : DataPack.ToBytes(Info(index)));
        }

        private PresetInfo Info(int index)
        {
            SceneSlot scene = Scenes[index - 1];
            return new PresetInfo { PresetIndex = (ushort)index, PresetName = Fixed(Encoding.UTF8.GetBytes(scene.Name), 16), DefaultStartUp = (byte)(scene.StartUp ? 1 : 0) };
        }

        /// <summary>One scene: its name, whether the device starts with it, its values.</summary>
        private sealed class SceneSlot
        {
            public string Name;
            public bool StartUp;
            public Dictionary<string, List<BaseParam>> Values;
        }
    }
}
