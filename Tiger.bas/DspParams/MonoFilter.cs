using Tiger.bas.NetData;

namespace Tiger.bas.DspParams
{
    /// <summary>
    /// One corner of a crossover: frequency in Hz, FType 0 Butterworth, 1 Bessel, 2
    /// Linkwitz-Riley, FOrder the order less one (0 to 7).
    /// </summary>
    public class MonoFilter : BaseParam
    {
        public NotifyValue<ushort> Freq;
        public NotifyValue<int> FType = new NotifyValue<int>(0) { min = 0, max = 2 };
        public NotifyValue<int> FOrder = new NotifyValue<int>(1) { min = 0, max = 7 };
        public NotifyValue<bool> ByPass = new NotifyValue<bool>(false);

        public MonoFilter()
            : this(1000)
        {
        }

        public MonoFilter(ushort freq)
        {
            Freq = new NotifyValue<ushort>(freq) { min = 20, max = 20000 };
        }
    }
}
