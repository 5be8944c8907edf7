using Tiger.bas.NetData;

namespace Tiger.bas.DspParams
{
    /// <summary>
    /// One input slot: its name, fader gain (dB x 100), mute, invert and phantom power, its
    /// sensitivity (0 is +24 dBu, each step of 3 is 3 dB less, 51 is -27 dBu), its source (GAvail
    /// the live input, else the test generator of type GType, frequency GFreq in Hz and level
    /// GLevel in dB x 100), the voice changer (pitch PitValue, 100 unchanged), the slots its meter
    /// and output take their signal from (its own, or the generator's 16 or 32 further), and its
    /// level in dB.
    /// </summary>
    public class InputChannel : BaseParam
    {
        public NotifyValue<string> Name;
        public NotifyValue<int> Gain = new NotifyValue<int>(0) { min = -7200, max = 1200 };
        public NotifyValue<bool> Mute = new NotifyValue<bool>(false);
        public NotifyValue<bool> Invert = new NotifyValue<bool>(false);
        public NotifyValue<bool> Phant = new NotifyValue<bool>(false);
        public NotifyValue<int> Sensitivity = new NotifyValue<int>(0) { min = 0, max = 51 };
        public NotifyValue<bool> GAvail = new NotifyValue<bool>(true);
        public NotifyValue<GenType> GType = new NotifyValue<GenType>(GenType.NULL);
        public NotifyValue<int> GFreq = new NotifyValue<int>(1000) { min = 20, max = 20000 };
        public NotifyValue<int> GLevel = new NotifyValue<int>(-2000) { min = -6000, max = 0 };
        public NotifyValue<bool> PitBypass = new NotifyValue<bool>(true);
        public NotifyValue<short> PitValue = new NotifyValue<short>(100) { min = 50, max = 200 };
        public NotifyValue<int> MeterRefInRouterValue;
        public NotifyValue<int> OutputRefInRouterValue;
        [Meter] public NotifyValue<float> Meter = new NotifyValue<float>(-60) { min = -60, max = 24 };

        public InputChannel()
            : this(0)
        {
        }

        public InputChannel(int channel)
        {
            Name = new NotifyValue<string>("IN" + (channel + 1));
            MeterRefInRouterValue = new NotifyValue<int>(channel);
            OutputRefInRouterValue = new NotifyValue<int>(channel);
        }
    }
}
