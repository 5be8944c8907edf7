/*
 * Holds one channel's delay parameters for a view and supports copy, paste and clone between
 * instances of this type.
 */
using Tiger.bas.DspParams;
using Tiger.bas.NetData;
using VelteTor.View.ViewData;

namespace VelteTor.View.ViewData
{
    public class DelayViewData : ChanViewData<DelayViewData>
    {
        public Delay DelayParam = new Delay();
        

        public override bool CanPaste(IViewData viewData)
        {
            var Src = viewData as DelayViewData;
            return Src != null;
        }
        public override void Paste(IViewData viewData)
        {
            var Src = viewData as DelayViewData;

            // Paste expects a DelayViewData source, and its Delay values are written into this
            // instance's existing Delay object.
            this.DelayParam.SetParamValue(Src.DelayParam);
            
        }

        public override object Clone()
        {
            DelayViewData clone = new DelayViewData();
            clone.DelayParam = (Delay)this.DelayParam.Clone();
            clone.ChanNumber = this.ChanNumber;
            return clone;
        }
    }
}
