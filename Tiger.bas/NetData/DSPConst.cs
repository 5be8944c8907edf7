namespace Tiger.bas.NetData
{
    /// <summary>
    /// Constant values of DSP parameters.
    /// </summary>
    public static class DSPConst
    {
        /// <summary>
        /// The graphic equalizer's band width (Equalizer_G.Bandwidth): narrow, normal or wide.
        /// </summary>
        public static class BandWith
        {
            public const int Z = 0;
            public const int N = 1;
            public const int W = 2;
        }
    }
}
