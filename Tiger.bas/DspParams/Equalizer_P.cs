using System;
using System.Collections.Generic;
using Tiger.bas.NetData;

namespace Tiger.bas.DspParams
{
    /// <summary>
    /// Parametric equalizer of one channel: its bands, flat at first, spread evenly over 20 Hz to
    /// 20 kHz on a log scale.
    /// </summary>
    public class Equalizer_P : BaseParam
    {
        public NotifyValue<bool> ByPassAll = new NotifyValue<bool>(false);
        public List<Filter> EQFilter;

        public Equalizer_P()
            : this(5)
        {
        }

        public Equalizer_P(int bands)
        {
            EQFilter = Bands(bands);
        }

        /// <summary>Flat bands spread evenly over 20 Hz to 20 kHz on a log scale.</summary>
        public static List<Filter> Bands(int count)
        {
            List<Filter> bands = new List<Filter>();
            for (int i = 0; i < count; i++)
                bands.Add(new Filter((ushort)Math.Round(20 * Math.Pow(1000, (i + 0.5) / count))));
            return bands;
        }
    }
}
