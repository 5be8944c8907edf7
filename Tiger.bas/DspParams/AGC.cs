using Tiger.bas.NetData;

namespace Tiger.bas.DspParams
{
    /// <summary>
    /// Automatic gain control of one input channel. Levels are dB x 100, the ratio x 100, times
    /// in ms.
    /// </summary>
    public class AGC : BaseParam
    {
        public NotifyValue<bool> Bypass = new NotifyValue<bool>(true);
        public NotifyValue<int> Threshold = new NotifyValue<int>(-4000) { min = -6000, max = 0 };
        public NotifyValue<int> TargetLevel = new NotifyValue<int>(-2000) { min = -6000, max = 0 };
        public NotifyValue<int> Ratio = new NotifyValue<int>(200) { min = 100, max = 2000 };
        public NotifyValue<int> AttackTime = new NotifyValue<int>(50) { min = 1, max = 1000 };
        public NotifyValue<int> DecayTime = new NotifyValue<int>(500) { min = 10, max = 5000 };
        [Meter] public NotifyValue<int> InputMeter = new NotifyValue<int>(-6000) { min = -6000, max = 2400 };
        [Meter] public NotifyValue<int> OuputMeter = new NotifyValue<int>(-6000) { min = -6000, max = 2400 };
    }
}
