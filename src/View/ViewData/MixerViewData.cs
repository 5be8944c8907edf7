using System.Linq;
using Tiger.bas.DspParams;
using Tiger.bas.NetData;

namespace VelteTor.View.ViewData
{
    /// <summary>
    /// The data of a processing block's routing panel: the block's parameters and, shared with
    /// them, its Dante inputs, its local and Dante outputs, the recorder, and the ducker and SPL
    /// switches.
    /// </summary>
    public abstract class MixerViewData<T, P> : ViewData<T> where T : MixerViewData<T, P> where P : Mixer
    {
        public P MixParam;
        public NotifyValue<bool>[] DanteMixerValues;
        public NotifyValue<bool>[] LocalOutMixerValues;
        public NotifyValue<bool>[] DanteOutMixerValues;
        public NotifyValue<bool> UsbMixerValue;
        public NotifyValue<bool> DuckerMixerValues;
        public NotifyValue<bool> SplMixerValues;

        protected MixerViewData(P param)
        {
            MixParam = param;
            DanteMixerValues = Dante(param.InputMixer.ToArray());
            LocalOutMixerValues = Local(param.OutputMixer.ToArray());
            DanteOutMixerValues = Dante(param.OutputMixer.ToArray());
            UsbMixerValue = param.UsbMixer;
            DuckerMixerValues = param.DuckerMixer;
            SplMixerValues = param.SplMixer;
        }

        /// <summary>The entries of the 16 local channels.</summary>
        protected static NotifyValue<bool>[] Local(NotifyValue<bool>[] all)
        {
            return all.Take(16).ToArray();
        }

        /// <summary>The entries of the 16 Dante channels, which follow the local ones.</summary>
        protected static NotifyValue<bool>[] Dante(NotifyValue<bool>[] all)
        {
            return all.Skip(16).Take(16).ToArray();
        }

        public override void Paste(IViewData viewData)
        {
            var Src = viewData as T;
            if (Src != null)
                MixParam.SetParamValue(Src.MixParam);
        }
    }
}
