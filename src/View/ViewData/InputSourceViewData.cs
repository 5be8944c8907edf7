using Tiger.bas.DspParams;
using Tiger.bas.NetData;

namespace VelteTor.View.ViewData
{
    /// <summary>
    /// The source of one input channel: live input or test generator, mute, invert, phantom power,
    /// sensitivity and voice changer, and the slots its meter and output follow.
    /// </summary>
    public class InputSourceViewData : SettingsViewData<InputSourceViewData>
    {
        public NotifyValue<bool> GAvail;
        public NotifyValue<GenType> GType;
        public NotifyValue<int> GFreq;
        public NotifyValue<int> GLevel;
        public NotifyValue<bool> Mute;
        public NotifyValue<bool> Invert;
        public NotifyValue<bool> Phant;
        public NotifyValue<int> Sensitivity;
        public NotifyValue<bool> PitBypass;
        public NotifyValue<short> PitValue;
        public NotifyValue<int> MeterRefInRouterValue;
        public NotifyValue<int> OutputRefInRouterValue;

        public InputSourceViewData()
            : this(new InputChannel())
        {
        }

        /// <summary>The values of an input channel's parameters, shared with them.</summary>
        public InputSourceViewData(InputChannel input)
        {
            ChanNumber = input.Channel;
            ChannelName = input.Name;
            GAvail = input.GAvail;
            GType = input.GType;
            GFreq = input.GFreq;
            GLevel = input.GLevel;
            Mute = input.Mute;
            Invert = input.Invert;
            Phant = input.Phant;
            Sensitivity = input.Sensitivity;
            PitBypass = input.PitBypass;
            PitValue = input.PitValue;
            MeterRefInRouterValue = input.MeterRefInRouterValue;
            OutputRefInRouterValue = input.OutputRefInRouterValue;
        }

        /// <summary>What a paste copies: all but the slots the meter and output follow, which are the channel's own.</summary>
        protected override INotifyValue[] Settings
        {
            get { return new INotifyValue[] { GAvail, GType, GFreq, GLevel, Mute, Invert, Phant, Sensitivity, PitBypass, PitValue }; }
        }

        public override object Clone()
        {
            InputSourceViewData clone = new InputSourceViewData(new InputChannel(ChanNumber));
            clone.Paste(this);
            return clone;
        }
    }
}
