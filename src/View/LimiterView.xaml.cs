/*
 * Code-behind for a WPF limiter panel that shows a LimiterViewData's parameters on knobs, text
 * boxes, a bypass toggle and level meters, and writes typed edits back. Assigning ViewData unhooks
 * the old data's PropertyChanged handlers and calls UpdataParamer. UpdataParamer re-registers the
 * handlers, sizes the text boxes and meters from each parameter's min and max, builds the meter
 * bitmaps once, and then refreshes every control through SetValueChanged. Afterwards, parameter
 * changes refresh the controls, while meter changes are queued to the UI dispatcher only while the
 * panel is visible.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using VelteTor.LanguageString;
using VelteTor.View.ViewData;

namespace VelteTor.View
{
    /// <summary>
    /// LimiterView.xaml 的互動邏輯
    /// </summary>
    public partial class LimiterView : BaseView
    {
        /// <summary>
        /// 賦予限制器
        /// </summary>
        public LimiterViewData LimiterData { get; set; }
        /// <summary>
        /// 設置視窗
        /// </summary>
        public LimiterView()
        {
            InitializeComponent();
            gr_mark.MarkValues = new int[] { -30, -24, -18, -12, -6, 0 };
            gr_mark2.MarkValues = new int[] { -60, -48, -36, -24, -12, 0, 12, 24 };
            // Both text boxes share one handler, which tells them apart by the sender.
            txt_threshold.ValueChanged += Txt_threshold_ValueChanged;
            txt_release.ValueChanged += Txt_threshold_ValueChanged;
            chk_bypss.ValueIsInvert = true;
            btn_reset.PreviewMouseLeftButtonDown += Btn_reset_PreviewMouseLeftButtonDown;
            item_copy.Click += Item_Click;
            item_paste.Click += Item_Click;
        }

        private void Btn_reset_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only a true result from the dialog resets the data; any other result leaves it
            // untouched.
            if(Dialogs.DialogHelper.ResetMsgBox() is true)
                LimiterData.Reset(EViewType.Out);
        }

        private void Txt_threshold_ValueChanged(object sender, EventArgs e)
        {
            // The cast holds because only txt_threshold and txt_release subscribe to this handler.
            CustomControl.customTextBox txt = (CustomControl.customTextBox)sender;
            // turn_release.Value holds the LDecay object assigned in SetValueChanged, so this
            // writes the typed number into the limiter's decay parameter itself; the else branch
            // does the same for LThresHold.
            if (txt.Equals(txt_release))
                turn_release.Value.Value = txt.Value;
            else
                turn_threshold.Value.Value = txt.Value;
        }
        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            // On every render pass the panel width follows the display's rendered height, plus a
            // 120-unit margin.
            this.Width = dsp_lmt.ActualHeight + 120;
        }
        /// <summary>
        /// 賦予限制器
        /// </summary>
        public override IViewData ViewData
        {
            get
            {
                return LimiterData;
            }
            set
            {
                // The old data's handlers are removed before replacement, so it stops refreshing
                // this view.
                if (LimiterData != null)
                    UnRegisterHandle();
                LimiterData = (LimiterViewData)value;
                // Assigning null leaves the view detached, with its controls showing their last
                // values.
                if (LimiterData != null)
                    UpdataParamer();
            }
        }
        /// <summary>
        /// 取消監聽值改變
        /// </summary>
        public void UnRegisterHandle()
        {
            // LimiterData must be non-null here. For standard events, removing a handler that was
            // never added does nothing, which is why UpdataParamer can call this first.
            LimiterData.ChannelName.PropertyChanged -= Value_PropertyChanged;
            LimiterData.LimParam.Bypass.PropertyChanged -= Value_PropertyChanged;
            LimiterData.LimParam.EffectsDis.PropertyChanged -= MeterValue_PropertyChanged;
            LimiterData.LimParam.OutputMeter.PropertyChanged -= MeterValue_PropertyChanged;
            LimiterData.LimParam.LDecay.PropertyChanged -= Value_PropertyChanged;
            LimiterData.LimParam.LThresHold.PropertyChanged -= Value_PropertyChanged;
        }

        /// <summary>
        /// The two meter sources go to the meter handler and the other four to the general one;
        /// this list must match UnRegisterHandle exactly.
        /// </summary>
        public void RegisterHandle()
        {
            LimiterData.ChannelName.PropertyChanged += Value_PropertyChanged;
            LimiterData.LimParam.Bypass.PropertyChanged += Value_PropertyChanged;
            LimiterData.LimParam.EffectsDis.PropertyChanged += MeterValue_PropertyChanged;
            LimiterData.LimParam.OutputMeter.PropertyChanged += MeterValue_PropertyChanged;
            LimiterData.LimParam.LDecay.PropertyChanged += Value_PropertyChanged;
            LimiterData.LimParam.LThresHold.PropertyChanged += Value_PropertyChanged;
        }
        /// <summary>
        /// 讓值得值取得改變
        /// </summary>
        private void MeterValue_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A hidden panel skips the meter work entirely.
            if (Visibility != Visibility.Visible)
                return;

            // Queues the update on the UI dispatcher, so the handler returns at once and the
            // controls are only touched on the UI thread.
            Dispatcher.BeginInvoke(new Action(delegate ()
            {
                // meter_outp and meter_gr show the raw value divided by 100, while meter2 and
                // meter3 take it unscaled; for example, a raw 1200 shows as 12 on the first pair.
                meter_outp.Value = LimiterData.LimParam.OutputMeter.Value / 100;
                meter_gr.Value = LimiterData.LimParam.EffectsDis.Value / 100;
                meter2.Value = LimiterData.LimParam.EffectsDis.Value;
                meter3.Value = LimiterData.LimParam.OutputMeter.Value;
            }));
        }
        /// <summary>
        /// 值改變
        /// </summary>
        private void Value_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            SetValueChanged();
        }
        /// <summary>
        /// 監聽值
        /// </summary>
        public override void UpdataParamer()
        {
            // Unregistering before registering keeps a single subscription even when this runs
            // again for the same data; otherwise each change would fire the handlers twice.
            UnRegisterHandle();
            RegisterHandle();

            dsp_lmt.LimitParam = LimiterData.LimParam;
            txt_release.MaxValue = LimiterData.LimParam.LDecay.max;
            txt_release.MinValue = LimiterData.LimParam.LDecay.min;

            txt_threshold.MaxValue = LimiterData.LimParam.LThresHold.max;
            txt_threshold.MinValue = LimiterData.LimParam.LThresHold.min;

            // The ranges use the same division by 100 as MeterValue_PropertyChanged, so values and
            // ranges share one scale.
            meter_gr.MaxValue = LimiterData.LimParam.EffectsDis.max / 100;
            meter_gr.MinValue = LimiterData.LimParam.EffectsDis.min / 100;
            meter_gr.Value = LimiterData.LimParam.EffectsDis.Value / 100;
            meter_outp.MaxValue = LimiterData.LimParam.OutputMeter.max / 100;
            meter_outp.MinValue = LimiterData.LimParam.OutputMeter.min / 100;
            meter_outp.Value = LimiterData.LimParam.OutputMeter.Value / 100;

            meter2.Maximum = LimiterData.LimParam.EffectsDis.max;
            meter2.Minimum = LimiterData.LimParam.EffectsDis.min;
            meter2.Value = LimiterData.LimParam.EffectsDis.Value;
            meter3.Maximum = LimiterData.LimParam.OutputMeter.max;
            meter3.Minimum = LimiterData.LimParam.OutputMeter.min;
            meter3.Value = LimiterData.LimParam.OutputMeter.Value;

            // The bitmaps are built only once, from the first data's ranges truncated to int, and
            // later data reuses them.
            if (BtmSource == null)
                BtmSource = SetMeterSource((int)meter_outp.MaxValue, (int)meter_outp.MinValue,true);
            if (UpDownBtmSource == null)
                UpDownBtmSource = SetMeterSource((int)meter_gr.MaxValue, (int)meter_gr.MinValue,false);
            SetValueChanged();
        }
        /// <summary>
        /// 設置改變
        /// </summary>
        public override void SetValueChanged()
        {
            // Requires LimiterData to be set; the label text is looked up by the current language
            // code.
            TitleName = LanguageString.Language.StrLimit[LanguageString.Language.Code] + " - " + LimiterData.ChannelName.Value;
            // The knobs receive the parameter objects themselves, while the text boxes below
            // receive only their numbers.
            turn_release.Value = LimiterData.LimParam.LDecay;
            turn_threshold.Value = LimiterData.LimParam.LThresHold;
            txt_release.Value = LimiterData.LimParam.LDecay.Value;
            txt_threshold.Value = LimiterData.LimParam.LThresHold.Value;
            chk_bypss.Value = LimiterData.LimParam.Bypass;
        }
        /// <summary>
        /// 語系
        /// </summary>
        public override void LanguageChanged()
        {
            // The labels are set before any device's data arrives, when there is no channel name.
            TitleName = LanguageString.Language.StrLimit[LanguageString.Language.Code] + " - " + LimiterData?.ChannelName.Value;
            // Every label is looked up again using the current language code.
            lbl_gr.Content = LanguageString.Language.StrGR[LanguageString.Language.Code];
            lbl_output.Content = LanguageString.Language.StrOutput[LanguageString.Language.Code];
            lbl_threshold.Text = LanguageString.Language.StrThreshold[LanguageString.Language.Code];
            lbl_release.Text = LanguageString.Language.StrRelease[LanguageString.Language.Code];
            btn_reset.Content = LanguageString.Language.StrReset[LanguageString.Language.Code];
            chk_bypss.Content = LanguageString.Language.StrBypass[LanguageString.Language.Code];
            chk_bypss.CheckedText = LanguageString.Language.StrAction[LanguageString.Language.Code];
            chk_bypss.UnCheckedText = LanguageString.Language.StrBypass[LanguageString.Language.Code];
            item_copy.Header = LanguageString.Language.StrCopy[LanguageString.Language.Code];
            item_paste.Header = LanguageString.Language.StrPaste[LanguageString.Language.Code];
        }
        /// <summary>
        /// 當被點擊
        /// </summary>
        private void Item_Click(object sender, RoutedEventArgs e)
        {
            MenuItem item = (MenuItem)sender;

            // FlowViewData, not LimiterData, is passed as the event sender, with null arguments.
            if (item.Equals(item_copy))
                CopyEvent?.Invoke(FlowViewData, null);
            else if (item.Equals(item_paste))
                PasteEvent?.Invoke(FlowViewData, null);
        }

        public override void GetBtmSource()
        {
            // Hands the cached bitmaps to the meters: the gain-reduction meter gets
            // UpDownBtmSource and the output meter gets BtmSource.
            meter_gr.BitmapSourceList = UpDownBtmSource;
            meter_outp.BitmapSourceList = BtmSource;
        }
    }
}
