using System;
using System.IO;
using System.Linq;
using System.Text;
using DeviceStandIn;
using Tiger.bas.Configuration;
using Tiger.bas.Core;
using Tiger.bas.DspParams;
using Tiger.bas.Manager;
using Xunit;
using static VelteTor.Tests.DeviceLink;
using static Tiger.bas.Core.Protocal;

namespace VelteTor.Tests
{
    /// <summary>
    /// The scene jobs through the calls SceneSetting and SceneList make, with the stand-in's three
    /// scenes. The name checks of SceneSetting (empty, repeated, 16 or more UTF-8 bytes) sit in
    /// its WPF click handlers and are not reached here.
    /// </summary>
    public class SceneTests
    {
        [Fact]
        public void TheListCarriesEverySceneNameAndTheCurrentOne()
        {
            using (StandIn standIn = DeviceLink.StartStandIn())
            {
                DeviceLink.Login(standIn);
                NetEventArgs array = null;
                EventHandler<NetEventArgs> newGeted = (s, e) => array = e;
                DevManager.PresetNewGeted += newGeted;
                NetEventArgs group = Await(h => DevManager.PresetGeted += h, h => DevManager.PresetGeted -= h, () => DevManager.CurrentPresetInfo.GetPresetList());
                DevManager.PresetNewGeted -= newGeted;

                Assert.Equal(StrCode.TIGER_GROUP_PRESET, group.Result);
                Assert.Equal(1, group.MsgTag & 0xff);
                Assert.Equal(new[] { "Scene 1", "Scene 2", "Scene 3" }, ((GroupPresetInfoT)group.Obj).PresetInfo.Skip(1).Select(p => p.PresetHeader.PresetStr.TrimEnd('\0')));
                Assert.Equal(StrCode.ALL_OK, array.Result);
                Assert.Equal(new[] { "1 Scene 1", "2 Scene 2", "3 Scene 3" }, ((PresetInfo[])array.Obj).Select(p => p.PresetIndex + " " + Text(p.PresetName)));
            }
        }

        [Fact]
        public void ASavedSceneLoadsItsValuesIntoTheProgramAndTheDevice()
        {
            using (StandIn standIn = DeviceLink.StartStandIn())
            {
                AGC agc = SaveValue(standIn, 2);
                agc.Threshold.Value = -3000;

                Assert.Equal(StrCode.ALL_OK, Load(2).Result);
                Assert.Equal(-1234, agc.Threshold.Value);
                Assert.Equal(-1234, standIn.Devices[0].Value("AGC", 2, agc.Values.IndexOf(agc.Threshold)));
            }
        }

        [Fact]
        public void AddedRenamedAndDeletedScenesShowInTheNextList()
        {
            using (StandIn standIn = DeviceLink.StartStandIn())
            {
                DeviceLink.Login(standIn);
                NetEventArgs added = Await(h => DevManager.PresetNewAdded += h, h => DevManager.PresetNewAdded -= h,
                    () => SendData(DevManager.Ip, new PresetInfo { PresetName = Encoding.UTF8.GetBytes("Talk") }, EInfoType.InfoDSP, (byte)EInfoDSP.SetPresetNew, 0, 0, 1));
                Assert.Equal(4, ((PresetInfo)added.Obj).PresetIndex);
                Assert.Equal(new[] { "Scene 1", "Scene 2", "Scene 3", "Talk" }, Names());

                DevManager.CurrentPresetInfo.SetName(4, "Lecture", 0, 0);
                Await(h => DevManager.PresetSetName += h, h => DevManager.PresetSetName -= h,
                    () => SetPresetName(new PresetInfo { PresetIndex = 4, PresetName = Fixed(Encoding.UTF8.GetBytes("Lecture"), 16) }));
                Assert.Equal(new[] { "Scene 1", "Scene 2", "Scene 3", "Lecture" }, Names());

                Await(h => DevManager.PresetNewDeleted += h, h => DevManager.PresetNewDeleted -= h,
                    () => SendData(DevManager.Ip, new PresetInfo { PresetIndex = 2 }, EInfoType.InfoDSP, (byte)EInfoDSP.GetPresetDelete, 0, 0, 1));
                Assert.Equal(new[] { "Scene 1", "Scene 3", "Lecture" }, Names());
            }
        }

        [Fact]
        public void AnExportedSceneImportsIntoAnotherIndexAndOtherFilesAreRefused()
        {
            using (StandIn standIn = DeviceLink.StartStandIn())
            {
                AGC agc = SaveValue(standIn, 2);
                string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".dat");
                try
                {
                    Assert.Equal(StrCode.ALL_OK, Await(h => DevManager.TopoDownLoaded += h, h => DevManager.TopoDownLoaded -= h, () => DevManager.CurrentPresetInfo.Download(0, 2, file)).Result);
                    Assert.Equal(StrCode.ALL_OK, UpLoad(3, file, BasicConfig.ModuleInfo.TopoKey));
                    agc.Threshold.Value = -3000;
                    Load(3);
                    Assert.Equal(-1234, agc.Threshold.Value);

                    Assert.Equal(StrCode.TIGER_READ_FILE_ERROR, UpLoad(3, file, BasicConfig.ModuleInfo.TopoKey + 1));
                    File.WriteAllText(file, "not a scene");
                    Assert.Equal(StrCode.TIGER_READ_FILE_ERROR, UpLoad(3, file, BasicConfig.ModuleInfo.TopoKey));
                }
                finally
                {
                    File.Delete(file);
                }
            }
        }

        [Fact]
        public void FactoryResetOfOneSceneAndRestoreAllBringTheDefaultsBack()
        {
            using (StandIn standIn = DeviceLink.StartStandIn())
            {
                AGC agc = SaveValue(standIn, 2, 3);

                NetEventArgs reset = Await(h => DevManager.PresetSetDef += h, h => DevManager.PresetSetDef -= h,
                    () => SendData(DevManager.Ip, new PresetInfo { PresetIndex = 2 }, EInfoType.InfoDSP, (byte)EInfoDSP.SetFactoryPreset, 0, 0, 1));
                Load(((PresetInfo)reset.Obj).PresetIndex);
                Assert.Equal(agc.Threshold.DefaultValue, agc.Threshold.Value);

                agc.Threshold.Value = -1234;
                Await(h => DevManager.TopoRecoveredAll += h, h => DevManager.TopoRecoveredAll -= h, () => DevManager.RecoverAllTopo(DevManager.Ip));
                DevManager.CurrentVertex.LoadDefaultTopo();
                Assert.Equal(agc.Threshold.DefaultValue, agc.Threshold.Value);
                Assert.Equal(agc.Threshold.DefaultValue, standIn.Devices[0].Value("AGC", 2, agc.Values.IndexOf(agc.Threshold)));
                Load(3);
                Assert.Equal(agc.Threshold.DefaultValue, agc.Threshold.Value);
            }
        }

        /// <summary>Logs in, sets a value and saves it into the scenes; returns the parameter that holds it.</summary>
        private static AGC SaveValue(StandIn standIn, params int[] scenes)
        {
            DeviceLink.Login(standIn);
            AGC agc = (AGC)DevManager.CurrentVertex.DspParamDic["AGC"][2];
            agc.Threshold.Value = -1234;
            foreach (int id in scenes)
                Await(h => DevManager.CurrentVertex.SaveTopoed += h, h => DevManager.CurrentVertex.SaveTopoed -= h, () => DevManager.CurrentPresetInfo.SaveAsTopo(id));
            return agc;
        }


        private static NetEventArgs Load(int id)
        {
            return Await(h => DevManager.TopoLoaded += h, h => DevManager.TopoLoaded -= h, () => DevManager.CurrentPresetInfo.LoadTopo(id));
        }

        private static StrCode UpLoad(int id, string file, uint topoKey)
        {
            return Await(h => DevManager.TopoUpLoaded += h, h => DevManager.TopoUpLoaded -= h, () => DevManager.CurrentPresetInfo.UpLoad(id, file, topoKey)).Result;
        }

        private static string[] Names()
        {
            NetEventArgs list = Await(h => DevManager.PresetNewGeted += h, h => DevManager.PresetNewGeted -= h, () => DevManager.CurrentPresetInfo.GetPresetList());
            return ((PresetInfo[])list.Obj).Select(p => Text(p.PresetName)).ToArray();
        }
    }
}
