using Tiger.bas.NetData;

namespace Tiger.bas.DspParams
{
    /// <summary>
    /// Crossover of one output channel: its high-pass corner (HighCorner) and low-pass corner
    /// (LowCorner).
    /// </summary>
    public class Xover : BaseParam
    {
        public NotifyValue<bool> ByPass = new NotifyValue<bool>(false);
        public MonoFilter HighCorner = new MonoFilter(20);
        public MonoFilter LowCorner = new MonoFilter(20000);
    }
}
