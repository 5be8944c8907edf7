/*
 * Holds a ducker block's settings for a view: the Ducker parameters, a router value, AFC/ANS
 * switches, mixer gains and switch arrays, channel names and a router. Clone gives the copy its
 * own Ducker object, router and mixer arrays before calling Paste. Paste then writes the
 * original's values into those new containers element by element.
 */
using Tiger.bas.DspParams;
using Tiger.bas.NetData;
using VelteTor.View.ViewData;

namespace VelteTor.View.ViewData
{
    public class DuckerViewData : ViewData<DuckerViewData>
    {
        public Ducker DuckerParam  =new Ducker();
        public NotifyValue<int> RouterValue = new NotifyValue<int>();

        public NotifyValue<bool> AfcValue = new NotifyValue<bool>();
        public NotifyValue<bool> AnsValue = new NotifyValue<bool>();

        public NotifyValue<short>[] MixerGains;
        public NotifyValue<bool>[] MixerValues;
        /// <summary>
        /// InMixerValues, DanteoutputMixerValues and InputChanName are neither pasted nor cloned.
        /// </summary>
        public NotifyValue<bool>[] InMixerValues;
        public NotifyValue<bool>[] OutputMixerValues { get; set; }
        public NotifyValue<bool>[] DanteoutputMixerValues { get; set; }

        public NotifyValue<string>[] InputChanName;  //Input通道名
        public  Router AutoMixerDuckerRouter;


        public override bool CanPaste(IViewData viewData)
        {
            var Src = viewData as DuckerViewData;
            return Src != null;
        }

        public override void Paste(IViewData viewData)
        {
            var Src = viewData as DuckerViewData;
            // The source must be a DuckerViewData whose arrays and router are at least as long as
            // this instance's, because each loop is bounded by this side's length.
            this.DuckerParam.SetParamValue(Src.DuckerParam);
            this.RouterValue.Value = Src.RouterValue.Value;
            this.AfcValue.Value = Src.AfcValue.Value;
            this.AnsValue.Value = Src.AnsValue.Value;
            for (int i = 0; i < this.MixerValues.Length; i++)
                this.MixerValues[i].Value = Src.MixerValues[i].Value;
            for (int i = 0; i < this.MixerGains.Length; i++)
                this.MixerGains[i].Value = Src.MixerGains[i].Value;
            for (int i = 0; i < this.OutputMixerValues.Length; i++)
                this.OutputMixerValues[i].Value = Src.OutputMixerValues[i].Value;
            for (int i = 0; i < this.AutoMixerDuckerRouter.RouterOuterArray.Length; i++)
                this.AutoMixerDuckerRouter.RouterOuterArray[i].Value = Src.AutoMixerDuckerRouter.RouterOuterArray[i].Value;
        }


        public override object Clone()
        {
            DuckerViewData clone = new DuckerViewData();
            clone.DuckerParam = (Ducker)this.DuckerParam.Clone();
            // Order matters here: Paste below indexes these arrays and the router, so they have to
            // exist on the clone first.
            clone.AutoMixerDuckerRouter = (Router)this.AutoMixerDuckerRouter.Clone();
            clone.MixerValues = InitCloneData<bool>(this.MixerValues);
            clone.MixerGains = InitCloneData<short>(this.MixerGains);
            // This array is copied, so clone and source hold separate values.
            clone.OutputMixerValues = InitCloneData<bool>(this.OutputMixerValues);
            clone.Paste(this);
            return clone;
        }
    }
}
