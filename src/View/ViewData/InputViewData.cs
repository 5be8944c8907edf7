using Tiger.bas.DspParams;
using Tiger.bas.NetData;

namespace VelteTor.View.ViewData
{
    /// <summary>
    /// The strip of one input channel: its name, fader gain, mute, phantom power and level, shared
    /// with the channel, and the bypass of its expander, equalizer, compressor and AGC, shared
    /// with those blocks. ShowTip (the level also shown as a number) is the strip's own.
    /// </summary>
    public class InputViewData : SettingsViewData<InputViewData>
    {
        public NotifyValue<string> ChanName;
        public NotifyValue<int> ChanGain;
        public NotifyValue<bool> Mute;
        public NotifyValue<bool> Phant;
        public NotifyValue<float> MeterValue;
        public NotifyValue<bool> ExpanderBypass;
        public NotifyValue<bool> EqualizerBypass;
        public NotifyValue<bool> CommpressBypass;
        public NotifyValue<bool> AgcBypass;
        public NotifyValue<bool> ShowTip = new NotifyValue<bool>(false);

        public InputViewData(InputChannel input, Expander expander, Equalizer_P equalizer, Compress compress, AGC agc)
        {
            ChanNumber = input.Channel;
            ChannelName = ChanName = input.Name;
            ChanGain = input.Gain;
            Mute = input.Mute;
            Phant = input.Phant;
            MeterValue = input.Meter;
            ExpanderBypass = expander.Bypass;
            EqualizerBypass = equalizer.ByPassAll;
            CommpressBypass = compress.Bypass;
            AgcBypass = agc.Bypass;
        }

        /// <summary>The gain, the switches and the bypasses; the name and the level stay.</summary>
        protected override INotifyValue[] Settings
        {
            get { return new INotifyValue[] { ChanGain, Mute, Phant, ExpanderBypass, EqualizerBypass, CommpressBypass, AgcBypass }; }
        }

        public override object Clone()
        {
            InputViewData clone = new InputViewData(new InputChannel(ChanNumber), new Expander(), new Equalizer_P(), new Compress(), new AGC());
            clone.ChanNumber = ChanNumber;
            clone.Paste(this);
            return clone;
        }
    }
}
