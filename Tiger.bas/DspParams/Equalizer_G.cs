using System.Collections.Generic;
using Tiger.bas.NetData;

namespace Tiger.bas.DspParams
{
    /// <summary>
    /// Graphic equalizer of one output channel: the gains (dB x 100) of its 31 third-octave bands,
    /// 20 Hz to 20 kHz, and their common width (DSPConst.BandWith).
    /// </summary>
    public class Equalizer_G : BaseParam
    {
        public NotifyValue<bool> ByPassAll = new NotifyValue<bool>(false);
        public NotifyValue<int> Bandwidth = new NotifyValue<int>(DSPConst.BandWith.N) { min = DSPConst.BandWith.Z, max = DSPConst.BandWith.W };
        public NotifyValue<bool> FlattenAll = new NotifyValue<bool>(false);
        public List<NotifyValue<int>> GEQGain = new List<NotifyValue<int>>();

        public Equalizer_G()
        {
            for (int i = 0; i < 31; i++)
                GEQGain.Add(new NotifyValue<int>(0) { min = -1800, max = 1800 });
        }
    }
}
