using Tiger.bas.NetData;

namespace Tiger.bas.DspParams
{
    /// <summary>
    /// Expander (gate) of one input channel. Levels are dB x 100, the ratio x 100, times in ms; GR
    /// is the gain reduction, 0 at rest.
    /// </summary>
    public class Expander : BaseParam
    {
        public NotifyValue<bool> Bypass = new NotifyValue<bool>(true);
        public NotifyValue<int> EThresHold = new NotifyValue<int>(-4000) { min = -6000, max = 0 };
        public NotifyValue<int> ERatio = new NotifyValue<int>(200) { min = 100, max = 2000 };
        public NotifyValue<int> EAttack = new NotifyValue<int>(10) { min = 1, max = 1000 };
        public NotifyValue<int> EDecay = new NotifyValue<int>(200) { min = 10, max = 5000 };
        [Meter] public NotifyValue<int> GR = new NotifyValue<int>(0) { min = -3000, max = 0 };
    }
}
