using System.Collections.Generic;
using Tiger.bas.NetData;

namespace Tiger.bas.DspParams
{
    /// <summary>
    /// The automatic mixer: its output gain (dB x 100), response time (ms), slope (x 100) and one
    /// entry per input it can mix (16 local, then 16 network inputs).
    /// </summary>
    public class AutoMixer : BaseParam
    {
        public NotifyValue<bool> ByPass = new NotifyValue<bool>(true);
        public NotifyValue<int> GainOut = new NotifyValue<int>(0) { min = -2400, max = 1200 };
        public NotifyValue<int> Response = new NotifyValue<int>(100) { min = 10, max = 1000 };
        public NotifyValue<int> Slope = new NotifyValue<int>(200) { min = 100, max = 300 };
        public List<ChanAutoMixer_t> ChanList = new List<ChanAutoMixer_t>();

        public AutoMixer()
        {
            for (int i = 0; i < 32; i++)
                ChanList.Add(new ChanAutoMixer_t());
        }
    }

    /// <summary>
    /// One input of the automatic mixer: whether it takes part, its priority and gain (dB x 100),
    /// and the level and gain the mixer reports for it.
    /// </summary>
    public class ChanAutoMixer_t : BaseParam
    {
        public NotifyValue<bool> AutoMix = new NotifyValue<bool>(false);
        public NotifyValue<short> Priority = new NotifyValue<short>(0) { min = 0, max = 10 };
        public NotifyValue<short> Gain = new NotifyValue<short>(0) { min = -7200, max = 1200 };
        [Meter] public NotifyValue<int> MixInMeter = new NotifyValue<int>(-6000) { min = -6000, max = 2400 };
        [Meter] public NotifyValue<int> MixGainMeter = new NotifyValue<int>(0) { min = -7200, max = 1200 };
    }
}
