using System.Collections.Generic;
using Tiger.bas.DspParams;
using Tiger.bas.NetData;

namespace VelteTor.View.ViewData
{
    /// <summary>
    /// The feedback canceller: its local inputs beside the routing, its notch bands, threshold,
    /// decay time and bypass, and the names of the input slots its rows show.
    /// </summary>
    public class InAfcMixerViewData : MixerViewData<InAfcMixerViewData, AFC>
    {
        public NotifyValue<bool>[] MixerValues;
        public List<Filter> EQFilter;
        public NotifyValue<short> Threshold;
        public NotifyValue<short> DecTime;
        public NotifyValue<bool> ByPass;
        public NotifyValue<string>[] InputChanName;

        public InAfcMixerViewData(AFC param)
            : base(param)
        {
            MixerValues = Local(param.InputMixer.ToArray());
            EQFilter = param.EQFilter;
            Threshold = param.Threshold;
            DecTime = param.DecTime;
            ByPass = param.ByPass;
        }

        public override object Clone()
        {
            return new InAfcMixerViewData((AFC)MixParam.Clone()) { InputChanName = InputChanName };
        }
    }
}
