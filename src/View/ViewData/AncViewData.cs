/*
 * Holds an ANC block's settings for a view, together with AFC/ANS switches, mixer gains and
 * switches, a router value, a ducker threshold and a router. Clone first gives the copy its own
 * ANC object, router and mixer arrays, then calls Paste so the values flow from the original into
 * those new containers. Paste itself only writes values into containers that already exist.
 */
using Tiger.bas.DspParams;
using Tiger.bas.NetData;
using VelteTor.View.ViewData;

namespace VelteTor.View.ViewData
{
    public class AncViewData : ViewData<AncViewData>
    {
        public ANC AncParam = new ANC();


        public NotifyValue<bool> AfcValue = new NotifyValue<bool>();
        public NotifyValue<bool> AnsValue = new NotifyValue<bool>();

        public NotifyValue<short>[] MixerGains;
        public NotifyValue<bool>[] MixerValues;
        public NotifyValue<bool>[] AllMixerValues;
        public NotifyValue<bool>[] OutputMixerValues { get; set; }

        public NotifyValue<int> RouterValue = new NotifyValue<int>();

        public NotifyValue<short> DuckerThresHold = new NotifyValue<short>();
        /// <summary>
        /// InMixerValues, InputChanName and AllMixerValues are neither pasted nor cloned, so a
        /// clone starts with them unset.
        /// </summary>
        public NotifyValue<bool>[] InMixerValues;

        public NotifyValue<string>[] InputChanName;

        public Router AutoMixerSplRouter;

       


        public override bool CanPaste(IViewData viewData)
        {
            var Src = viewData as AncViewData;
            return Src != null;
        }

        public override void Paste(IViewData viewData)
        {
            var Src = viewData as AncViewData;
            // Paste assumes the source is an AncViewData whose arrays and router are at least as
            // long as this instance's, because every loop runs over this side's lengths.
            this.AncParam.SetParamValue(Src.AncParam);
            this.RouterValue.Value = Src.RouterValue.Value;
            
            this.AfcValue.Value = Src.AfcValue.Value;
            this.AnsValue.Value = Src.AnsValue.Value;
            this.DuckerThresHold.Value = Src.DuckerThresHold.Value;

            for (int i = 0; i < this.MixerValues.Length; i++)
                this.MixerValues[i].Value = Src.MixerValues[i].Value;
            for (int i = 0; i < this.MixerGains.Length; i++)
                this.MixerGains[i].Value = Src.MixerGains[i].Value;
             for (int i = 0; i < this.OutputMixerValues.Length; i++)
                this.OutputMixerValues[i].Value = Src.OutputMixerValues[i].Value;
             for (int i = 0; i < this.AutoMixerSplRouter.RouterOuterArray.Length; i++)
                this.AutoMixerSplRouter.RouterOuterArray[i].Value = Src.AutoMixerSplRouter.RouterOuterArray[i].Value;



        }


        public override object Clone()
        {
            AncViewData clone = new AncViewData();
            clone.AncParam = (ANC)this.AncParam.Clone();

            // The router and the arrays must exist on the clone before the Paste at the end,
            // because Paste writes into them element by element.
            clone.AutoMixerSplRouter = (Router)this.AutoMixerSplRouter.Clone();
            clone.MixerValues = InitCloneData<bool>(this.MixerValues);
            clone.MixerGains = InitCloneData<short>(this.MixerGains);
            // The output mixer array is copied like the others, so clone and original write
            // separate entries.
            clone.OutputMixerValues = InitCloneData<bool>(this.OutputMixerValues);

            clone.Paste(this);
            return clone;


        }
    }
}
