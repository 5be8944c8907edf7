/*
 * Holds the full mixer matrix for a view, with a gain and a mixer switch for each input-output
 * pair, plus bypass flags and channel names. Paste copies gains and mixer switches pair by pair,
 * while Clone returns a fresh instance without copying any of it.
 */
using System;
using Tiger.bas.DspParams;
using Tiger.bas.NetData;
using VelteTor.View.ViewData;

namespace VelteTor.View.ViewData
{
    public class AllMixerViewData : ViewData<AllMixerViewData>
    {
        public NotifyValue<bool>[] ExtBypass = new NotifyValue<bool>[4];
        public NotifyValue<Int16>[][] Gain; //输入通道,输出通道
        public NotifyValue<bool>[][] ExtMixer;//输入通道,输出通道
        public NotifyValue<bool>[][] MixerValues; //输入通道,输出通道
        public NotifyValue<string>[] InputChanName; //Input通道名
        public NotifyValue<string>[] OutputChanName; // 输出路由名

     
        public override bool CanPaste(IViewData viewData)
        {
            var Src = viewData as AllMixerViewData;
            return Src != null;
   
        }
        public override void Paste(IViewData viewData)
        {
            var Src = viewData as AllMixerViewData;
            if (Src != null)
            {
                  // Both loops run over the source's dimensions, so every row of this instance's
                  // jagged arrays must be at least as long; for example, a 4x8 source needs a
                  // target of 4x8 or larger.
                  for(int i=0;i<Src.Gain.Length;i++)
                      {
                          for(int j=0;j<Src.Gain[i].Length;j++)
                          Gain[i][j].Value = Src.Gain[i][j].Value;
                      }

                    for(int i=0;i<Src.MixerValues.Length;i++)
                      {
                          for(int j=0;j<Src.MixerValues[i].Length;j++)
                          MixerValues[i][j].Value = Src.MixerValues[i][j].Value;
                      }            
            }
            
        }
        public override object Clone()
        {
            AllMixerViewData clone = new AllMixerViewData();
            return clone;
        }
    }
}
