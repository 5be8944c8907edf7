using System;
using Tiger.bas.DspParams;
using Tiger.bas.NetData;
using VelteTor.View.ViewData;

namespace VelteTor.View.ViewData
{
    /// <summary>
    /// Routing matrix for network audio channels, plus input and output level readings.
    /// </summary>
    public class DanteChnViewData : ViewData<DanteChnViewData>
    {
        public NotifyValue<bool>[] ExtBypass = new NotifyValue<bool>[4];
        public NotifyValue<Int16>[][] Gain; //输入通道,输出通道
        public NotifyValue<bool>[][] ExtMixer;//输入通道,输出通道
        public NotifyValue<bool>[][] MixerValues; //输入通道,输出通道
        public NotifyValue<string>[] DanteInChanName; //Input通道名
        public NotifyValue<string>[] DanteOutChanName; // 输出路由名
        public NotifyValue<float>[] InMeterValues;
        public NotifyValue<float>[] OutMeterValues;



        /// <summary>
        /// Accepts a different view data type than this class and pastes nothing.
        /// </summary>
        public override bool CanPaste(IViewData viewData)
        {
            var Src = viewData as AllMixerViewData;
            return Src != null;

        }
        public override void Paste(IViewData viewData)
        {


        }
        /// <summary>
        /// Returns an AllMixerViewData instance rather than a copy of this class.
        /// </summary>
        public override object Clone()
        {
            AllMixerViewData clone = new AllMixerViewData();
            return clone;
        }
    }
}
