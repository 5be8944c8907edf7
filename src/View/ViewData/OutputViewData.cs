using Tiger.bas.DspParams;
using Tiger.bas.NetData;

namespace VelteTor.View.ViewData
{
    /// <summary>
    /// The strip of one output channel: its name, fader gain, mute, invert and level, shared with
    /// the channel, and the bypass of its delay, crossover, equalizer and limiter, shared with
    /// those blocks. ShowTip (the level also shown as a number) is the strip's own.
    /// </summary>
    public class OutputViewData : SettingsViewData<OutputViewData>
    {
        public NotifyValue<string> ChanName;
        public NotifyValue<int> ChanGain;
        public NotifyValue<bool> Mute;
        public NotifyValue<bool> Invert_disable;
        public NotifyValue<float> MeterValue;
        public NotifyValue<bool> Delay_bypass;
        public NotifyValue<bool> Xover_bypass;
        public NotifyValue<bool> Equalizer_bypass;
        public NotifyValue<bool> Limit_bypass;
        public NotifyValue<bool> ShowTip = new NotifyValue<bool>(false);

        public OutputViewData(OutputChannel output, Delay delay, Xover xover, Equalizer_P equalizer, Limiter limiter)
        {
            ChanNumber = output.Channel;
            ChannelName = ChanName = output.Name;
            ChanGain = output.Gain;
            Mute = output.Mute;
            Invert_disable = output.Invert;
            MeterValue = output.Meter;
            Delay_bypass = delay.ByPass;
            Xover_bypass = xover.ByPass;
            Equalizer_bypass = equalizer.ByPassAll;
            Limit_bypass = limiter.Bypass;
        }

        /// <summary>The gain, the switches and the bypasses; the name and the level stay.</summary>
        protected override INotifyValue[] Settings
        {
            get { return new INotifyValue[] { ChanGain, Mute, Invert_disable, Delay_bypass, Xover_bypass, Equalizer_bypass, Limit_bypass }; }
        }

        public override object Clone()
        {
            OutputViewData clone = new OutputViewData(new OutputChannel(ChanNumber), new Delay(), new Xover(), new Equalizer_P(10), new Limiter());
            clone.ChanNumber = ChanNumber;
            clone.Paste(this);
            return clone;
        }
    }
}
