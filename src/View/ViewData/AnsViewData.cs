/*
 * Keeps one channel's Mixer parameters for a view and supports copy, paste and clone between
 * instances of this type.
 */
using Tiger.bas.DspParams;
using Tiger.bas.NetData;
using VelteTor.View.ViewData;

namespace VelteTor.View.ViewData
{
    /// <summary>
    /// Mixer settings for one channel.
    /// </summary>
    public class AnsViewData : ChanViewData<AnsViewData>
    {
        public Mixer MixParam = new Mixer();
       
        public NotifyValue<string>[] InputChanName;

        public override bool CanPaste(IViewData viewData)
        {
            var Src = viewData as AnsViewData;
            return Src != null;
        }
        public override void Paste(IViewData viewData)
        {
            var Src = viewData as AnsViewData;
            if (Src != null)
            {
                // Only MixParam is pasted, and its values are written into the existing Mixer
                // rather than replacing it.
                this.MixParam.SetParamValue(Src.MixParam);
            }
        }

        public override object Clone()
        {
            // Clone gives the copy its own Mixer object and channel number, and InputChanName is
            // not carried over.
            AnsViewData clone = new AnsViewData();
            clone.MixParam = (Mixer)this.MixParam.Clone();
            clone.ChanNumber = this.ChanNumber;
            return clone;
        }

       
    }
}
