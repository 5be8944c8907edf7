using System.Collections.Generic;
using Tiger.bas.NetData;

namespace Tiger.bas.DspParams
{
    /// <summary>
    /// The feedback canceller with its routing: its 16 notch bands (FType 16 peaking, 0 off, 32
    /// high shelf), its threshold (dB x 100) and decay time (ms).
    /// </summary>
    public class AFC : Mixer
    {
        public NotifyValue<bool> ByPass = new NotifyValue<bool>(false);
        public NotifyValue<short> Threshold = new NotifyValue<short>(-2000) { min = -6000, max = 0 };
        public NotifyValue<short> DecTime = new NotifyValue<short>(100) { min = 1, max = 1000 };
        public List<Filter> EQFilter = Equalizer_P.Bands(16);
    }
}
