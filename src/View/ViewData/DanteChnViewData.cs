/*
 * Declares the Dante channel matrix a view shows: a gain and a mixer switch for each input-output
 * pair, plus bypass flags, channel names and input and output meter values. Paste copies nothing,
 * and Clone returns a new instance with every array at its default, so copying and pasting between
 * two of these changes no state.
 */
using System;
using Tiger.bas.DspParams;
using Tiger.bas.NetData;
using VelteTor.View.ViewData;

namespace VelteTor.View.ViewData
{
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
        /// Accepts another DanteChnViewData; the paste itself copies nothing.
        /// </summary>
        public override bool CanPaste(IViewData viewData)
        {
            var Src = viewData as DanteChnViewData;
            return Src != null;

        }
        public override void Paste(IViewData viewData)
        {


        }
        public override object Clone()
        {
            DanteChnViewData clone = new DanteChnViewData();
            return clone;
        }
    }
}
