/*
 * Holds one channel's compressor parameters for a view and supports copy, paste and clone between
 * instances. Paste writes the values into the existing Compress object.
 */
using Tiger.bas.DspParams;
using Tiger.bas.NetData;
using VelteTor.View.ViewData;

namespace VelteTor.View.ViewData
{
    public class CompressViewData : ChanViewData<CompressViewData>
    {
        public Compress ComParam = new Compress();


        public override bool CanPaste(IViewData viewData)
        {
            var Src = viewData as CompressViewData;
            return Src != null;
        }
        public override void Paste(IViewData viewData)
        {
            var Src = viewData as CompressViewData;
            if (Src != null)
            {
                this.ComParam.SetParamValue(Src.ComParam);
            }
        }

        public override object Clone()
        {
            CompressViewData clone = new CompressViewData();
            // Clone gives the copy its own Compress object and the same channel number, without
            // going through Paste.
            clone.ComParam = (Compress)this.ComParam.Clone();
            clone.ChanNumber = this.ChanNumber;
            return clone;
        }
    }
}
