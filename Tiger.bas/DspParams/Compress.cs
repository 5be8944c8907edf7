using Tiger.bas.NetData;

namespace Tiger.bas.DspParams
{
    /// <summary>
    /// Compressor of one input channel. Levels and gains are dB x 100, the ratio x 100, times in
    /// ms; GR is the gain reduction, 0 at rest.
    /// </summary>
    public class Compress : BaseParam
    {
        public NotifyValue<bool> Bypass = new NotifyValue<bool>(true);
        public NotifyValue<int> CThresHold = new NotifyValue<int>(-2000) { min = -4800, max = 0 };
        public NotifyValue<int> CRatio = new NotifyValue<int>(200) { min = 100, max = 2000 };
        public NotifyValue<int> CAttack = new NotifyValue<int>(20) { min = 1, max = 1000 };
        public NotifyValue<int> CDecay = new NotifyValue<int>(200) { min = 10, max = 5000 };
        public NotifyValue<int> CGain = new NotifyValue<int>(0) { min = -2400, max = 3000 };
        [Meter] public NotifyValue<int> OutputMeter = new NotifyValue<int>(-6000) { min = -6000, max = 2400 };
        [Meter] public NotifyValue<int> GR = new NotifyValue<int>(0) { min = -3000, max = 0 };
    }
}
