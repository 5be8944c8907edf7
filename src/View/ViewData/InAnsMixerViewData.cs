using Tiger.bas.DspParams;
using Tiger.bas.NetData;

namespace VelteTor.View.ViewData
{
    /// <summary>
    /// The noise suppressor: its local inputs beside the routing, and its strength.
    /// </summary>
    public class InAnsMixerViewData : MixerViewData<InAnsMixerViewData, ANS>
    {
        public NotifyValue<bool>[] MixerValues;
        public NotifyValue<short> AnsLevel;

        public InAnsMixerViewData(ANS param)
            : base(param)
        {
            MixerValues = Local(param.InputMixer.ToArray());
            AnsLevel = param.AnsLevel;
        }

        public override object Clone()
        {
            return new InAnsMixerViewData((ANS)MixParam.Clone());
        }
    }
}
