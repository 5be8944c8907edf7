/*
 * Holds one channel's AGC parameters for a view and supports copy, paste and clone between two
 * such objects. Paste writes into the existing AGC object through SetParamValue, while Clone gives
 * the copy its own AGC object and the same channel number.
 */
using Tiger.bas.DspParams;
using Tiger.bas.NetData;
using VelteTor.View.ViewData;

namespace VelteTor.View.ViewData
{
    public class AgcViewData : ChanViewData<AgcViewData>
    {
        public AGC AgcParam = new AGC();


        public override bool CanPaste(IViewData viewData)
        {
            var Src = viewData as AgcViewData;
            return Src != null;
        }
        public override void Paste(IViewData viewData)
        {
            var Src = viewData as AgcViewData;
            if (Src != null)
            {
                this.AgcParam.SetParamValue(Src.AgcParam);
            }
        }

        public override object Clone()
        {
            AgcViewData clone = new AgcViewData();
            clone.AgcParam = (AGC)this.AgcParam.Clone();
            clone.ChanNumber = this.ChanNumber;
            return clone;
        }
    }
}
