using Tiger.bas.Core;
using Tiger.bas.NetData;

namespace Tiger.bas.DspParams
{
    /// <summary>
    /// One equalizer or notch band: frequency in Hz, gain in dB x 100, QValue the bandwidth in
    /// octaves x 100; FType is the feedback canceller's mode of the band.
    /// </summary>
    public class Filter : BaseParam
    {
        public NotifyValue<ushort> Freq;
        public NotifyValue<int> Gain = new NotifyValue<int>(0) { min = -1800, max = 1800 };
        public NotifyValue<int> QValue = new NotifyValue<int>(100) { min = 1, max = 400 };
        public NotifyValue<bool> ByPass = new NotifyValue<bool>(false);
        public NotifyValue<TBQ_Type> SubType = new NotifyValue<TBQ_Type>(TBQ_Type.TBQtPeaking);
        public NotifyValue<short> FType = new NotifyValue<short>(0);

        public Filter()
            : this(1000)
        {
        }

        public Filter(ushort freq)
        {
            Freq = new NotifyValue<ushort>(freq) { min = 20, max = 20000 };
        }
    }
}
