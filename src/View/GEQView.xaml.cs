/*
 * A WPF code-behind for a 31-band graphic equalizer panel that keeps sliders, coloured band
 * markers and labels in step with a GeqViewData model. A slider move runs GEQView_ValueChanged,
 * which makes that band current and writes its rounded gain into the model. Model PropertyChanged
 * events go through Value_PropertyChanged to SetValueChanged, which pushes gains, bypass,
 * bandwidth, title and highlight back into the controls. Assigning ViewData detaches the old
 * model, and UpdataParamer re-attaches handlers, sets the slider ranges and refreshes. The current
 * band is shared through dsp_geq.GdCurrentEqIndex.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Collections.Generic;
using System.Windows.Media;
using Tiger.bas.NetData;
using VelteTor.CustomControl;
using VelteTor.Diagram;
using VelteTor.Dialogs;
using VelteTor.View.ViewData;

namespace VelteTor.View
{
    public partial class GEQView : BaseView
    {
        #region Field
        /// <summary>
        /// These three lists are parallel: position i in each is band i, matching listFreq[i] and
        /// dsp_geq.EqColorList[i].
        /// </summary>
        private List<SliderEx> sliderIces=null;
        private List<TextBlock> textBlocks = null;
        private List<Border> borders = null;
        /// <summary>
        /// Display labels indexed by band, shown under each slider and in txt_freq for the current
        /// band.
        /// </summary>
        private List<string> listFreq = new List<string>{"20", "25", "31.5", "40", "50", "63",
             "80", "100", "125", "160", "200", "250", "315", "400", "500", "630",
             "800", "1k", "1.25k", "1.6k", "2k", "2.5k", "3.15k", "4k", "5k", "6.3k",
             "8k", "10k", "12.5k", "16k", "20k"};
        #endregion
       public  GEQView()
        {
            InitializeComponent();
            // init reads the named controls, so it must run after InitializeComponent has created
            // them.
            init();
        }
        private void init()
        {
            chk_bypass.ValueIsInvert = true;
            sliderIces = new List<SliderEx>() { slider1, slider2, slider3, slider4, slider5, slider6,
                                                slider7, slider8, slider9, slider10, slider11, slider12, slider13, slider14, slider15, slider16,
                                                slider17, slider18, slider19, slider20, slider21, slider22, slider23, slider24, slider25, slider26,
                                                slider27, slider28, slider29, slider30,slider31 };
            chk_bypass.ValueIsInvert = true;
            textBlocks = new List<TextBlock>() { txt_freq1, txt_freq2, txt_freq3, txt_freq4, txt_freq5, txt_freq6,
                                                 txt_freq7, txt_freq8, txt_freq9, txt_freq10, txt_freq11, txt_freq12, txt_freq13, txt_freq14, txt_freq15, txt_freq16,
                                                 txt_freq17,txt_freq18, txt_freq19, txt_freq20, txt_freq21, txt_freq22, txt_freq23, txt_freq24, txt_freq25, txt_freq26,
                                                 txt_freq27,txt_freq28, txt_freq29, txt_freq30,txt_freq31 };
            borders =new List<Border>() { bor1, bor2, bor3, bor4, bor5, bor6,
                                                 bor7, bor8, bor9, bor10, bor11, bor12, bor13, bor14, bor15, bor16,
                                                 bor17,bor18, bor19, bor20, bor21, bor22, bor23, bor24, bor25, bor26,
                                                 bor27,bor28, bor29, bor30,bor31 };
            // The loop count comes from borders (31), so EqColorList, sliderIces, textBlocks and
            // listFreq must each hold at least that many entries.
            for (int i = 0; i < borders.Count; i++)
            {
                borders[i].Background = new SolidColorBrush(dsp_geq.EqColorList[i]);
                // Tag carries the band index; GEQView_ValueChanged parses it back to find which
                // gain to write.
                borders[i].Tag = i;
                sliderIces[i].Tag = i;
                textBlocks[i].Text = listFreq[i];
                sliderIces[i].ValueChanged += GEQView_ValueChanged;
            }
            rad_s.Checked += Rad_BandWidth_Checked;
            rad_n.Checked += Rad_BandWidth_Checked;
            rad_z.Checked += Rad_BandWidth_Checked;
            txt_gain.ValueChanged += Txt_gain_ValueChanged;
            btn_reset.PreviewMouseLeftButtonDown += Btn_reset_PreviewMouseLeftButtonDown;
            item_copy.Click += Item_Click;
            item_paste.Click += Item_Click;
        }
        private void Btn_reset_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Nothing changes unless the user confirms the reset dialog.
            if(DialogHelper.ResetMsgBox())
            {
                // Reset sets Normal bandwidth, 0 dB on every band and ByPassAll true.
                GeqData.GEqParam.Bandwidth.Value = DSPConst.BandWith.N;
                foreach (var v in GeqData.GEqParam.GEQGain)
                {
                    v.Value = 0;
                }
                GeqData.GEqParam.ByPassAll.Value = true;
            }
        }

        private void Txt_gain_ValueChanged(object sender, EventArgs e)
        {
            // Typing a gain moves the current band's slider, and that slider's ValueChanged
            // handler stores the value in the model, so the model is updated through the slider
            // rather than directly.
            sliderIces[dsp_geq.GdCurrentEqIndex].Value = txt_gain.Value;
        }

        private void Rad_BandWidth_Checked(object sender, RoutedEventArgs e)
        {
            var radio = (RadioBase)sender;
            // The sender is compared with the named radios: rad_s selects W, rad_n selects N and
            // rad_z selects Z.
            if (radio.Equals(rad_s))
                GeqData.GEqParam.Bandwidth.Value = DSPConst.BandWith.W;
            else if (radio.Equals(rad_n))
                GeqData.GEqParam.Bandwidth.Value = DSPConst.BandWith.N;
            else if (radio.Equals(rad_z))
                GeqData.GEqParam.Bandwidth.Value = DSPConst.BandWith.Z;
        }

        private void GEQView_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            var slider = (SliderEx)sender;
            var index = int.Parse(slider.Tag.ToString());
            // Touching a slider makes its band current, so SetValueChanged widens its marker and
            // shows its frequency and gain.
            dsp_geq.GdCurrentEqIndex = index;
            // Convert.ToInt32 rounds half to even, so a slider value of 2.5 is stored as 2 and 3.5
            // as 4.
            GeqData.GEqParam.GEQGain[index].Value = Convert.ToInt32(slider.Value);
        }
        #region ViewData
        public GeqViewData GeqData { get; set; }
        /// <summary>
        /// 绑定数据源
        /// </summary>
        public override IViewData ViewData
        {
            get { return GeqData; }
            // The old model is unhooked before being replaced so it stops driving this view;
            // assigning null leaves the view with no data and no handlers.
            set
            {
                if (GeqData != null)
                    UnRegisterHandle();
                GeqData =(GeqViewData)value;
                if (GeqData != null) UpdataParamer();
            }
        }
        public void UnRegisterHandle()
        {
            // Only the channel name and the gains are watched, so a model change to bandwidth or
            // bypass alone does not refresh the view.
            GeqData.ChannelName.PropertyChanged -= Value_PropertyChanged;
            for (int i=0;i<GeqData.GEqParam.GEQGain.Count;i++)
                GeqData.GEqParam.GEQGain[i].PropertyChanged -= Value_PropertyChanged;
        }

        public void RegisterHandle()
        {
            GeqData.ChannelName.PropertyChanged += Value_PropertyChanged;
            for(int i=0;i<GeqData.GEqParam.GEQGain.Count;i++)
                GeqData.GEqParam.GEQGain[i].PropertyChanged += Value_PropertyChanged;
        }
        private void Value_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            SetValueChanged();
        }
        public override void UpdataParamer()
        {
            // Removing first means repeated calls never attach Value_PropertyChanged twice;
            // removing a handler that is not attached does nothing.
            UnRegisterHandle();
            RegisterHandle();
            dsp_geq.GeqParam = GeqData.GEqParam;
            for (int i = 0; i < GeqData.GEqParam.GEQGain.Count; i++)
            {
                var data = GeqData.GEqParam.GEQGain[i];
                // Each slider gets its own band's range, while txt_gain takes band 0's range for
                // every band.
                sliderIces[i].Maximum = data.max;
                sliderIces[i].Minimum = data.min;
            }
            txt_gain.MaxValue = GeqData.GEqParam.GEQGain[0].max;
            txt_gain.MinValue = GeqData.GEqParam.GEQGain[0].min;
            SetValueChanged();
        }
        public override void SetValueChanged()
        {
            // For example, a channel named "In1" gives a title of the localized GEQ word followed
            // by " - In1".
            TitleName =  LanguageString.Language.StrGEQ[LanguageString.Language.Code]+" - " + GeqData.ChannelName.Value;
            // The bypass box receives the ByPassAll parameter object itself, while the sliders and
            // radios below receive plain values.
            chk_bypass.Value = GeqData.GEqParam.ByPassAll;
            for (int i = 0; i < GeqData.GEqParam.GEQGain.Count; i++)
            {
                var data = GeqData.GEqParam.GEQGain[i];
                sliderIces[i].Value = data.Value;
                // The current band's marker is 16 wide and every other marker is 4, which is how
                // the selection is shown.
                borders[i].Width = i == dsp_geq.GdCurrentEqIndex ? 16 : 4;//高亮 
            }
            // One radio is checked for W, N or Z; any other bandwidth value leaves all three
            // unchecked.
            rad_s.IsChecked = GeqData.GEqParam.Bandwidth.Value == DSPConst.BandWith.W;
            rad_n.IsChecked = GeqData.GEqParam.Bandwidth.Value == DSPConst.BandWith.N;
            rad_z.IsChecked = GeqData.GEqParam.Bandwidth.Value == DSPConst.BandWith.Z;
            // The frequency and gain boxes always show the current band, e.g. index 17 shows "1k"
            // and GEQGain[17].Value.
            txt_freq.TextValue = listFreq[dsp_geq.GdCurrentEqIndex];
            txt_gain.Value = GeqData.GEqParam.GEQGain[dsp_geq.GdCurrentEqIndex].Value;
        }

        public override void LanguageChanged()
        {
            // This title format matches the one in SetValueChanged, so both must change together.
            // The labels are set before any device's data arrives, when there is no channel name.
            TitleName = LanguageString.Language.StrGEQ[LanguageString.Language.Code] + " - " + GeqData?.ChannelName.Value;
            // Unit suffixes are fixed text appended after the localized word, so they are not
            // translated.
            lbl_center_freq.Text = LanguageString.Language.StrFreq[LanguageString.Language.Code] +"(Hz)";
            lbl_gain.Text = LanguageString.Language.StrGain[LanguageString.Language.Code]+"(dB)";
            chk_bypass.Content = LanguageString.Language.StrBypass[LanguageString.Language.Code];
            chk_bypass.CheckedText = LanguageString.Language.StrAction[LanguageString.Language.Code];
            chk_bypass.UnCheckedText = LanguageString.Language.StrBypass[LanguageString.Language.Code];
            btn_reset.Content = LanguageString.Language.StrReset[LanguageString.Language.Code];
            rad_n.Content = LanguageString.Language.StrNormal[LanguageString.Language.Code];
            rad_z.Content = LanguageString.Language.StrNarrow[LanguageString.Language.Code];
            rad_s.Content = LanguageString.Language.StrBand[LanguageString.Language.Code];
            item_copy.Header = LanguageString.Language.StrCopy[LanguageString.Language.Code];
            item_paste.Header = LanguageString.Language.StrPaste[LanguageString.Language.Code];
        }
        private void Item_Click(Object sender, RoutedEventArgs e)
        {
            var item = (MenuItem)sender;
            // Copy and paste pass FlowViewData as the sender with null arguments; subscribers to
            // CopyEvent and PasteEvent do the actual work, and nothing happens if none are
            // attached.
            if(item.Equals(item_copy))
                CopyEvent?.Invoke(FlowViewData, null);
            else if(item.Equals(item_paste))
                PasteEvent?.Invoke(FlowViewData, null);
        }
        #endregion
    }
}
