using Tiger.bas.NetData;

namespace Tiger.bas.DspParams
{
    /// <summary>
    /// One output slot: its name, fader gain (dB x 100), mute, invert, sensitivity (as an input's)
    /// and its level in dB.
    /// </summary>
    public class OutputChannel : BaseParam
    {
        public NotifyValue<string> Name;
        public NotifyValue<int> Gain = new NotifyValue<int>(0) { min = -7200, max = 1200 };
        public NotifyValue<bool> Mute = new NotifyValue<bool>(false);
        public NotifyValue<bool> Invert = new NotifyValue<bool>(false);
        public NotifyValue<int> Sensitivity = new NotifyValue<int>(0) { min = 0, max = 51 };
        [Meter] public NotifyValue<float> Meter = new NotifyValue<float>(-60) { min = -60, max = 24 };

        public OutputChannel()
            : this(0)
        {
        }

        public OutputChannel(int channel)
        {
            Name = new NotifyValue<string>("OUT" + (channel + 1));
        }
    }
}
