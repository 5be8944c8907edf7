/*
 * Holds an auto-mixer block's settings for a view: the AutoMixer and Mixer parameters, AFC/ANS
 * switches, several mixer switch arrays, channel names and a ducker router. Clone builds new
 * parameter objects and a new router, then runs Paste to fill them from the original.
 */
using Tiger.bas.DspParams;
using Tiger.bas.NetData;
using VelteTor.View.ViewData;

namespace VelteTor.View.ViewData
{
    public class AutoMixerViewData : ViewData<AutoMixerViewData>
    {
        public AutoMixer AutoMixerParam = new AutoMixer();
        public Mixer MixerParam = new Mixer();
   
        public NotifyValue<bool> AfcValue = new NotifyValue<bool>();
        public NotifyValue<bool> AnsValue = new NotifyValue<bool>();

        public NotifyValue<bool> UsbMixerValue2 { get; set;}
        public NotifyValue<bool>[] OutputMixerValues { get; set; }
        public NotifyValue<bool>[] DanteMixerValues;
        public NotifyValue<bool>[] DanteOutMixerValues;

        public NotifyValue<string>[] InputChanName;  //Input通道名
        public NotifyValue<string>[] DanteInputChanName;  //dante Input通道名

        public Router AutoMixerDuckerRouter;


        public override bool CanPaste(IViewData viewData)
        {
            var Src = viewData as AutoMixerViewData;
            return Src != null;
        }

        public override void Paste(IViewData viewData)
        {
            var Src = viewData as AutoMixerViewData;
            // Paste covers only the AutoMixer parameters, AFC/ANS and the router entries, and
            // leaves MixerParam and the switch arrays alone. The source must be an
            // AutoMixerViewData whose router has at least as many entries as this one.
            this.AutoMixerParam.SetParamValue(Src.AutoMixerParam);
            this.AfcValue.Value = Src.AfcValue.Value;
            this.AnsValue.Value = Src.AnsValue.Value;
            for (int i = 0; i < this.AutoMixerDuckerRouter.RouterOuterArray.Length; i++)
                this.AutoMixerDuckerRouter.RouterOuterArray[i].Value = Src.AutoMixerDuckerRouter.RouterOuterArray[i].Value;
        }

        public override object Clone()
        {
            AutoMixerViewData clone = new AutoMixerViewData();
            clone.AutoMixerParam = (AutoMixer)this.AutoMixerParam.Clone();
            // MixerParam reaches a copy only through this clone, since Paste never touches it.
            clone.MixerParam = (Mixer)this.MixerParam.Clone();
            clone.AutoMixerDuckerRouter = (Router)this.AutoMixerDuckerRouter.Clone();
            clone.Paste(this);
            return clone;


        }
    }
}
