using Tiger.bas.NetData;

namespace Tiger.bas.DspParams
{
    /// <summary>
    /// Limiter of one output channel. Levels are dB x 100, the release in ms; EffectsDis is the
    /// gain reduction, 0 at rest.
    /// </summary>
    public class Limiter : BaseParam
    {
        public NotifyValue<bool> Bypass = new NotifyValue<bool>(true);
        public NotifyValue<int> LThresHold = new NotifyValue<int>(-600) { min = -4800, max = 0 };
        public NotifyValue<int> LDecay = new NotifyValue<int>(200) { min = 10, max = 5000 };
        [Meter] public NotifyValue<int> EffectsDis = new NotifyValue<int>(0) { min = -3000, max = 0 };
        [Meter] public NotifyValue<int> OutputMeter = new NotifyValue<int>(-6000) { min = -6000, max = 2400 };
    }
}
