using System;
using System.Collections.Generic;
using System.Linq;
using DeviceStandIn;
using Tiger.bas.Configuration;
using Tiger.bas.DspParams;
using Tiger.bas.Manager;
using Tiger.bas.NetData;
using VelteTor.Service;
using VelteTor.View.ViewData;
using Xunit;

namespace VelteTor.Tests
{
    /// <summary>
    /// The DSP panels' data as MainView, the AFC/AEC/ANS panes, the channel strips and the group
    /// and stream dialogs fetch it, over a logged-in stand-in.
    /// </summary>
    public class PanelDataTests
    {
        /// <summary>
        /// Each panel's data, the module and channel it edits (input or output channel 2 for the
        /// channel panels), and the values its controls write.
        /// </summary>
        private static readonly Dictionary<string, (Func<IViewData> Get, string Module, int Channel, Func<IViewData, IEnumerable<INotifyValue>> Written)> Panels =
            new Dictionary<string, (Func<IViewData>, string, int, Func<IViewData, IEnumerable<INotifyValue>>)>
        {
            ["InputSource"] = (() => Channel2(typeof(InputSourceViewData)), "Input", 2,
                d => { var s = (InputSourceViewData)d; return new INotifyValue[] { s.GType, s.Sensitivity, s.Mute, s.Invert, s.Phant }; }),
            ["Expander"] = (() => Channel2(typeof(ExpanderViewData)), "Expander", 2, d => Settings(((ExpanderViewData)d).ExpParam)),
            ["InputEqBand"] = (() => Channel2(typeof(EqViewData)), "InPEQ", 2, d => Settings(((EqViewData)d).EqParam.EQFilter[1])),
            ["Compressor"] = (() => Channel2(typeof(CompressViewData)), "Compress", 2, d => Settings(((CompressViewData)d).ComParam)),
            ["Agc"] = (() => Channel2(typeof(AgcViewData)), "AGC", 2, d => Settings(((AgcViewData)d).AgcParam)),
            ["AutoMixerChannel"] = (() => ViewDataService.GetViewData(typeof(AutoMixerViewData)), "AutoMixer", 0,
                d => { var c = ((AutoMixerViewData)d).AutoMixerParam.ChanList[2]; return new INotifyValue[] { c.Gain, c.Priority, c.AutoMix }; }),
            ["AutoMixerOutputsAndRec"] = (() => ViewDataService.GetViewData(typeof(AutoMixerViewData)), "AMMixer", 0,
                d => { var a = (AutoMixerViewData)d; return new INotifyValue[] { a.OutputMixerValues[1], a.DanteOutMixerValues[2], a.UsbMixerValue2 }; }),
            ["Ducker"] = (() => ViewDataService.GetViewData(typeof(DuckerViewData)), "Ducker", 0,
                d => { var k = (DuckerViewData)d; return new INotifyValue[] { k.RouterValue, k.MixerValues[3], k.MixerGains[3], k.DuckerParam.ThresHold, k.DuckerParam.Depth, k.DuckerParam.AttackTime, k.DuckerParam.HoldTime, k.DuckerParam.ReleaseTime }; }),
            ["Afc"] = (() => ViewDataService.GetViewData(typeof(InAfcMixerViewData)), "AFC", 0,
                d => { var a = (InAfcMixerViewData)d; return new INotifyValue[] { a.MixerValues[2], a.DanteMixerValues[0], a.LocalOutMixerValues[1], a.UsbMixerValue }; }),
            ["Aec"] = (() => ViewDataService.GetViewData(typeof(AecViewData)), "AEC", 0,
                d => { var a = (AecViewData)d; return new INotifyValue[] { a.LocalMixerValues[2], a.RemoteMixerValues[3], a.LocalOutMixerValues[1], a.AecLevel, a.AecNsLevel }; }),
            ["Ans"] = (() => ViewDataService.GetViewData(typeof(InAnsMixerViewData)), "ANS", 0,
                d => { var a = (InAnsMixerViewData)d; return new INotifyValue[] { a.MixerValues[2], a.LocalOutMixerValues[1], a.AnsLevel }; }),
            ["Delay"] = (() => Channel2(typeof(DelayViewData)), "Delay", 2, d => Settings(((DelayViewData)d).DelayParam)),
            ["XoverHighPass"] = (() => Channel2(typeof(XoverViewData)), "Xover", 2,
                d => Settings(((XoverViewData)d).XoverParam.HighCorner).Append(((XoverViewData)d).XoverParam.ByPass)),
            ["XoverLowPass"] = (() => Channel2(typeof(XoverViewData)), "Xover", 2, d => Settings(((XoverViewData)d).XoverParam.LowCorner)),
            ["GeqBandAndWidth"] = (() => Channel2(typeof(GeqViewData)), "GEQ", 2,
                d => { var g = ((GeqViewData)d).GEqParam; return new INotifyValue[] { g.GEQGain[5], g.Bandwidth, g.ByPassAll }; }),
            ["Limiter"] = (() => Channel2(typeof(LimiterViewData)), "Limiter", 2, d => Settings(((LimiterViewData)d).LimParam)),
            ["OutputMuteInvert"] = (() => Channel2(typeof(OutputSensitivityViewData)), "Output", 2,
                d => { var o = (OutputSensitivityViewData)d; return new INotifyValue[] { o.MuteValue, o.InvertValue }; }),
            ["OutputEqBand"] = (() => Channel2(typeof(EqView2Data)), "OutPEQ", 2, d => Settings(((EqView2Data)d).EqParam.EQFilter[7])),
        };

        public static IEnumerable<object[]> PanelNames => Panels.Keys.Select(k => new object[] { k });

        [Theory]
        [MemberData(nameof(PanelNames))]
        public void AValueWrittenThroughAPanelReachesTheDeviceAndResetBringsTheDefaultsBack(string name)
        {
            var panel = Panels[name];
            using (StandIn standIn = DeviceLink.StartStandIn())
            {
                DeviceLink.Login(standIn);
                IViewData data = panel.Get();
                INotifyValue[] written = panel.Written(data).ToArray();
                foreach (INotifyValue value in written)
                    ViewDataTests.Change(value);
                Assert.All(written, v => Assert.NotEqual(v.Default, v.Value));
                AssertDeviceHolds(standIn, panel.Module, panel.Channel, written);

                data.Reset(EViewType.In);
                Assert.All(written, v => Assert.Equal(v.Default, v.Value));
                AssertDeviceHolds(standIn, panel.Module, panel.Channel, written);
            }
        }

        [Fact]
        public void ACompressorPastedOntoAnotherChannelSendsItsValuesThereAndLeavesTheSourceAlone()
        {
            using (StandIn standIn = DeviceLink.StartStandIn())
            {
                DeviceLink.Login(standIn);
                var channel1 = (CompressViewData)ViewDataService.GetViewData(typeof(CompressViewData), 1, EViewType.In, 0);
                INotifyValue[] source = Settings(channel1.ComParam).ToArray();
                foreach (INotifyValue value in source)
                    ViewDataTests.Change(value);
                object[] copied = source.Select(v => v.Value).ToArray();

                // MainView keeps the panel's data on copy and pastes it into the data of the
                // channel selected afterwards.
                var channel3 = (CompressViewData)ViewDataService.GetViewData(typeof(CompressViewData), 3, EViewType.In, 0);
                Assert.True(channel3.CanPaste(channel1));
                channel3.Paste(channel1);
                INotifyValue[] target = Settings(channel3.ComParam).ToArray();
                AssertDeviceHolds(standIn, "Compress", 3, target);
                Assert.Equal(copied, target.Select(v => v.Value));

                channel3.ComParam.CThresHold.Value = -100;
                AssertDeviceHolds(standIn, "Compress", 3, target);
                Assert.Equal(copied, source.Select(v => v.Value));
                AssertDeviceHolds(standIn, "Compress", 1, source);

                // A new login loads the device's values into new data.
                DeviceLink.Login(standIn);
                var reloaded = (CompressViewData)ViewDataService.GetViewData(typeof(CompressViewData), 3, EViewType.In, 0);
                Assert.NotSame(channel3, reloaded);
                Assert.Equal(target.Select(v => v.Value), Settings(reloaded.ComParam).Select(v => v.Value));
            }
        }

        [Fact]
        public void ADuckerCopiedAndPastedBackSendsTheCopiedValuesToTheDevice()
        {
            using (StandIn standIn = DeviceLink.StartStandIn())
            {
                DeviceLink.Login(standIn);
                var ducker = (DuckerViewData)ViewDataService.GetViewData(typeof(DuckerViewData));
                INotifyValue[] pasted = Settings(ducker.DuckerParam).Concat(new INotifyValue[] { ducker.MixerValues[3], ducker.MixerGains[3] }).ToArray();
                object[] copied = pasted.Select(v => v.Value).ToArray();
                bool copiedOutput = ducker.OutputMixerValues[2].Value;

                // MainView's Ctrl+C keeps a clone; Ctrl+V pastes it into the panel's data.
                var copy = (DuckerViewData)ducker.Clone();
                foreach (INotifyValue value in pasted)
                    ViewDataTests.Change(value);
                ducker.OutputMixerValues[2].Value = !copiedOutput;
                Assert.True(ducker.CanPaste(copy));
                ducker.Paste(copy);
                Assert.Equal(copied, pasted.Select(v => v.Value));
                Assert.Equal(copiedOutput, ducker.OutputMixerValues[2].Value);
                AssertDeviceHolds(standIn, "Ducker", 0, pasted);
                AssertDeviceHolds(standIn, "AMMixer", 0, new INotifyValue[] { ducker.OutputMixerValues[2] });
            }
        }

        [Fact]
        public void AStripsFaderMuteAndStageBypassesReachTheDevice()
        {
            using (StandIn standIn = DeviceLink.StartStandIn())
            {
                DeviceLink.Login(standIn);
                var input = (InputViewData)ViewDataService.GetViewData(typeof(InputViewData), 2);
                var output = (OutputViewData)ViewDataService.GetViewData(typeof(OutputViewData), 3);
                var written = new (INotifyValue Value, string Module, int Channel)[]
                {
                    (input.ChanGain, "Input", 2), (input.Mute, "Input", 2), (input.Phant, "Input", 2), (input.ExpanderBypass, "Expander", 2),
                    (input.EqualizerBypass, "InPEQ", 2), (input.CommpressBypass, "Compress", 2), (input.AgcBypass, "AGC", 2),
                    (output.ChanGain, "Output", 3), (output.Mute, "Output", 3), (output.Invert_disable, "Output", 3), (output.Delay_bypass, "Delay", 3),
                    (output.Xover_bypass, "Xover", 3), (output.Equalizer_bypass, "OutPEQ", 3), (output.Limit_bypass, "Limiter", 3),
                };
                foreach (var w in written)
                    ViewDataTests.Change(w.Value);
                foreach (var w in written)
                    AssertDeviceHolds(standIn, w.Module, w.Channel, new[] { w.Value });
            }
        }

        [Fact]
        public void MatrixCrossPointsGainsAndStreamRowsReachTheDeviceAndClearClearsThem()
        {
            using (StandIn standIn = DeviceLink.StartStandIn())
            {
                DeviceLink.Login(standIn);
                var matrix = (MatrixViewData)ViewDataService.GetViewData(typeof(MatrixViewData), new MatrixParm(), new List<int>());
                // The grid's cross-point input 3 to output 5 with its gain from the pop-up, and the
                // stream dialog's cell of input 4 and stream 2, which is MixMatrixValues[4, 2 + 16].
                INotifyValue[] output5 = { matrix.MixMatrixValues[3, 5], matrix.MixMatrixGain[3, 5] };
                INotifyValue[] stream2 = { matrix.MixMatrixValues[4, 2 + 16] };
                foreach (INotifyValue value in output5.Concat(stream2))
                    ViewDataTests.Change(value);
                AssertDeviceHolds(standIn, "Matrix", 5, output5);
                AssertDeviceHolds(standIn, "Matrix", 18, stream2);

                // Clear, as the matrix panel does it: every route off, every gain 0.
                foreach (NotifyValue<bool> route in matrix.MixMatrixValues)
                    route.Value = false;
                foreach (NotifyValue<short> gain in matrix.MixMatrixGain)
                    gain.Value = 0;
                Assert.All(output5.Concat(stream2), v => Assert.Equal(v.Default, v.Value));
                AssertDeviceHolds(standIn, "Matrix", 5, output5);
                AssertDeviceHolds(standIn, "Matrix", 18, stream2);
            }
        }

        /// <summary>
        /// GroupSetting's Apply: the group's kind and its channels. (That a channel sits in one
        /// group per side is kept by GroupSetting's grid, a WPF dialog.)
        /// </summary>
        [Fact]
        public void ADcaGroupAppliedHoldsItsKindAndChannelsOnTheDevice()
        {
            using (StandIn standIn = DeviceLink.StartStandIn())
            {
                DeviceLink.Login(standIn);
                var dca = (DcaViewData)ViewDataService.GetViewData(typeof(DcaViewData), 4);
                dca.DcAerParam.ChanType.Value = 2;
                dca.DcAerParam.ChanValueList[1].Value = true;
                dca.DcAerParam.ChanValueList[6].Value = true;
                AssertDeviceHolds(standIn, "DCA", 4, new INotifyValue[] { dca.DcAerParam.ChanType, dca.DcAerParam.ChanValueList[1], dca.DcAerParam.ChanValueList[6] });
            }
        }

        [Fact]
        public void TheModuleFlagsTheFlowHidesBlocksByComeFromTheDevice()
        {
            using (StandIn standIn = DeviceLink.StartStandIn())
            {
                ModuleInfo device = standIn.Devices[0].Module;
                device.IsHaveAFC = false;
                device.IsHaveDuck = false;
                DeviceLink.Login(standIn);
                ModuleInfo shown = BasicConfig.ModuleConfig.ModuleInfo;
                Assert.Equal(new[] { false, true, true, true, false }, new[] { shown.IsHaveAFC, shown.IsHaveAEC, shown.IsHaveANS, shown.IsHaveAutoMixer, shown.IsHaveDuck });
            }
        }

        private static IViewData Channel2(Type type)
        {
            return ViewDataService.GetViewData(type, 2, EViewType.In, 0);
        }

        private static IEnumerable<INotifyValue> Settings(BaseParam param)
        {
            return param.Values.Where((v, i) => !param.IsMeter(i));
        }

        /// <summary>
        /// The values belong to the loaded parameters of that module and channel, and the device
        /// comes to hold each of them.
        /// </summary>
        private static void AssertDeviceHolds(StandIn standIn, string module, int channel, INotifyValue[] values)
        {
            BaseParam param = DevManager.CurrentVertex.DspParamDic[module][channel];
            int[] index = values.Select(v => param.Values.IndexOf(v)).ToArray();
            Assert.DoesNotContain(-1, index);
            Assert.True(DeviceLink.Pump(() => index.Select((n, i) => Equals(standIn.Devices[0].Value(module, channel, n), values[i].Value)).All(b => b)), module + " " + channel);
        }
    }
}
