/*
 * Holds a DCA block's gain and mute for one channel and supports copy, paste and clone. Unlike the
 * other view data, CanPaste here also requires the source to carry a DCA parameter object.
 */
using Tiger.bas.DspParams;
using Tiger.bas.NetData;
using VelteTor.View.ViewData;

namespace VelteTor.View.ViewData
{
    public class DcaViewData : ChanViewData<DcaViewData>
    {
        public DCAer DcAerParam = new DCAer();

        public override bool CanPaste(IViewData viewData)
        {
            var Src = viewData as DcaViewData;
            return Src != null && Src.DcAerParam != null;
        }
        public override object Clone()
        {
            DcaViewData clone = new DcaViewData();
            // The copy gets its own DCAer first, so Paste writes gain and mute into it rather than
            // into the original's.
            clone.DcAerParam = (DCAer)this.DcAerParam.Clone();
            clone.Paste(this);
            clone.ChanNumber = this.ChanNumber;
            return clone;
        }

        public override void Paste(IViewData viewData)
        {
            var Src = viewData as DcaViewData;
            if (Src != null)
            {
                this.DcAerParam.Gain.Value = Src.DcAerParam.Gain.Value;
                this.DcAerParam.Mute.Value = Src.DcAerParam.Mute.Value;
            }
        }
    }
}
