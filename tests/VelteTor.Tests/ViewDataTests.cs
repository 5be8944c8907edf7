using System;
using System.Collections.Generic;
using System.Linq;
using Tiger.bas.DspParams;
using Tiger.bas.NetData;
using VelteTor.View.ViewData;
using Xunit;

namespace VelteTor.Tests
{
    public class ViewDataTests
    {
        /// <summary>
        /// Each panel's data as the program fills it, the values its Paste copies, and whether its
        /// Clone copies them (AllMixer and DanteChn clone empty on purpose). The output mixer
        /// arrays that Anc and Ducker share with their clones are left out.
        /// </summary>
        private static readonly Dictionary<string, (Func<IViewData> Make, Func<IViewData, IEnumerable<INotifyValue>> Pasted, bool CloneCopies)> Cases =
            new Dictionary<string, (Func<IViewData>, Func<IViewData, IEnumerable<INotifyValue>>, bool)>
        {
            ["Agc"] = (() => new AgcViewData(), d => Settings(((AgcViewData)d).AgcParam), true),
            ["Compress"] = (() => new CompressViewData(), d => Settings(((CompressViewData)d).ComParam), true),
            ["Delay"] = (() => new DelayViewData(), d => Settings(((DelayViewData)d).DelayParam), true),
            ["Ans"] = (() => new AnsViewData(), d => Settings(((AnsViewData)d).MixParam), true),
            ["Dca"] = (() => new DcaViewData(), d => new INotifyValue[] { ((DcaViewData)d).DcAerParam.Gain, ((DcaViewData)d).DcAerParam.Mute }, true),
            ["DanteOut"] = (() => new DanteOutViewData { MeterValue = new NotifyValue<float>() },
                d => { var o = (DanteOutViewData)d; return new INotifyValue[] { o.Sensitivity, o.ChanGain, o.IsPreMeter, o.Mute }; }, true),
            ["AutoMixer"] = (() => new AutoMixerViewData { AutoMixerDuckerRouter = new Router() },
                d => { var a = (AutoMixerViewData)d; return Settings(a.AutoMixerParam).Concat(new[] { a.AfcValue, a.AnsValue }).Concat(a.AutoMixerDuckerRouter.Values); }, true),
            ["Ducker"] = (() => new DuckerViewData { AutoMixerDuckerRouter = new Router(), MixerValues = Array<bool>(4), MixerGains = Array<short>(4), OutputMixerValues = Array<bool>(4) },
                d => { var k = (DuckerViewData)d; return Settings(k.DuckerParam).Concat(new INotifyValue[] { k.RouterValue, k.AfcValue, k.AnsValue }).Concat(k.MixerValues).Concat(k.MixerGains).Concat(k.AutoMixerDuckerRouter.Values); }, true),
            ["Anc"] = (() => new AncViewData { AutoMixerSplRouter = new Router(), MixerValues = Array<bool>(4), MixerGains = Array<short>(4), OutputMixerValues = Array<bool>(4) },
                d => { var n = (AncViewData)d; return Settings(n.AncParam).Concat(new INotifyValue[] { n.RouterValue, n.AfcValue, n.AnsValue, n.DuckerThresHold }).Concat(n.MixerValues).Concat(n.MixerGains).Concat(n.AutoMixerSplRouter.Values); }, true),
            ["AllMixer"] = (() => new AllMixerViewData { Gain = new[] { Array<short>(3), Array<short>(3) }, MixerValues = new[] { Array<bool>(3), Array<bool>(3) } },
                d => ((AllMixerViewData)d).Gain.Concat<INotifyValue[]>(((AllMixerViewData)d).MixerValues).SelectMany(r => r), false),
            ["DanteChn"] = (() => new DanteChnViewData(), d => new INotifyValue[0], false),
            ["PlayList"] = (() => new PlayListViewData(new UsbParam()), d => { var p = (PlayListViewData)d; return new INotifyValue[] { p.ChanGain, p.Chan2Gain, p.Mute }; }, true),
            ["InputSource"] = (() => new InputSourceViewData(),
                d => { var s = (InputSourceViewData)d; return new INotifyValue[] { s.GAvail, s.GType, s.GFreq, s.GLevel, s.Mute, s.Invert, s.Phant, s.Sensitivity, s.PitBypass, s.PitValue }; }, true),
            ["Expander"] = (() => new ExpanderViewData(), d => Settings(((ExpanderViewData)d).ExpParam), true),
            ["Aec"] = (() => new AecViewData(new AEC()), d => Settings(((AecViewData)d).MixParam), true),
        };

        public static IEnumerable<object[]> Names => Cases.Keys.Select(k => new object[] { k });

        [Theory]
        [MemberData(nameof(Names))]
        public void AChannelsSettingsPasteCloneAndResetWithinTheirKind(string name)
        {
            var c = Cases[name];
            IViewData source = c.Make(), target = c.Make();
            foreach (INotifyValue value in c.Pasted(source))
                Change(value);

            Assert.False(target.CanPaste(name == "AllMixer" ? new AgcViewData() : (IViewData)new AllMixerViewData()));
            Assert.True(target.CanPaste(source));
            target.Paste(source);
            AssertCopied(c.Pasted(source), c.Pasted(target));

            object clone = source.Clone();
            Assert.IsType(source.GetType(), clone);
            if (c.CloneCopies)
                AssertCopied(c.Pasted(source), c.Pasted((IViewData)clone));

            target.Reset(EViewType.In);
            Assert.All(c.Pasted(target), v => Assert.Equal(v.Default, v.Value));
        }

        private static void AssertCopied(IEnumerable<INotifyValue> from, IEnumerable<INotifyValue> to)
        {
            Assert.Equal(from.Select(v => v.Value), to.Select(v => v.Value));
            Assert.All(from.Zip(to, (f, t) => (f, t)), p => Assert.NotSame(p.f, p.t));
        }

        private static IEnumerable<INotifyValue> Settings(BaseParam param)
        {
            return param.Values.Where((v, i) => !param.IsMeter(i));
        }

        private static NotifyValue<T>[] Array<T>(int length)
        {
            return Enumerable.Range(0, length).Select(i => new NotifyValue<T>()).ToArray();
        }

        /// <summary>Sets a value other than its default, within its range.</summary>
        internal static void Change(INotifyValue value)
        {
            if (value.Default is bool)
                value.Value = !(bool)value.Default;
            else if (Convert.ToDouble(value.Max) > Convert.ToDouble(value.Min))
                value.Value = Equals(value.Max, value.Default) ? value.Min : value.Max;
            else
                value.Value = Convert.ToInt32(value.Default) + 1;
        }
    }
}
