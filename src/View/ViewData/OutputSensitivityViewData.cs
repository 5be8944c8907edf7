using Tiger.bas.DspParams;
using Tiger.bas.NetData;

namespace VelteTor.View.ViewData
{
    /// <summary>
    /// The output panel of one output channel: its mute and invert, shared with the channel.
    /// </summary>
    public class OutputSensitivityViewData : SettingsViewData<OutputSensitivityViewData>
    {
        public NotifyValue<bool> MuteValue;
        public NotifyValue<bool> InvertValue;

        public OutputSensitivityViewData(OutputChannel output)
        {
            ChanNumber = output.Channel;
            ChannelName = output.Name;
            MuteValue = output.Mute;
            InvertValue = output.Invert;
        }

        protected override INotifyValue[] Settings
        {
            get { return new INotifyValue[] { MuteValue, InvertValue }; }
        }

        public override object Clone()
        {
            OutputSensitivityViewData clone = new OutputSensitivityViewData(new OutputChannel(ChanNumber));
            clone.ChanNumber = ChanNumber;
            clone.Paste(this);
            return clone;
        }
    }
}
