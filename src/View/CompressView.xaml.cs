/*
 * Compressor panel. It binds a CompressViewData to knobs, text boxes, an output-gain slider, a
 * bypass checkbox, a response graph and level and gain-reduction meters. Assigning ViewData
 * unhooks the old data, then UpdataParamer hooks the new data's property events, sets control
 * ranges, builds the meter bitmaps once and fills the controls. From then on any parameter change
 * refreshes the controls through SetValueChanged, and meter changes are pushed on the dispatcher.
 * User edits go the other way: a text box writes its knob's parameter or the slider, and the
 * slider writes the gain parameter.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using VelteTor;
using VelteTor.CustomControl;
using static VelteTor.Configuration.DeviceConfig;
using VelteTor.View.ViewData;
using System.Windows.Controls.Primitives;
using VelteTor.Dialogs;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Input;

namespace VelteTor.View
{
    /// <summary>
    /// CompressView.xaml 的交互逻辑
    /// </summary>
    public partial class CompressView : BaseView
    {
        public CompressView()
        {
            // Must run before init, which uses the controls created from the XAML.
            InitializeComponent();

            init();
        }
        List<customTextBox> customTextBoxes;
        void init()
        {
            // Inverts the checkbox's value, so checked and unchecked map the reverse way onto
            // Bypass. LanguageChanged labels the checked state "Action" and the unchecked state
            // "Bypass" to match.
            chk_bypass.ValueIsInvert = true;

            gr_mark.MarkValues = new int[] { -30, -24, -18, -12, -6, 0 };
            gr_mark2.MarkValues = new int[] { -60, -48, -36, -24, -12, 0, 12, 24 };
            gr_mark3.MarkValues = new int[] { -24, -18, -12, -6, 0, 6, 12, 18, 24, 30 };

            // All five boxes share one handler, which tells them apart by comparing the sender.
            customTextBoxes = new List<customTextBox>() { txt_attack, txt_out_gain, txt_ratio, txt_release, txt_threshold };
            foreach (var item in customTextBoxes)
                item.ValueChanged += new EventHandler(Txt_ValueChanged);

            slider_outGain.ValueChanged += new RoutedPropertyChangedEventHandler<double>(Slider_outGain_ValueChanged);

            btn_reset.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(Btn_reset_PreviewMouseLeftButtonDown);
            // Copy and paste share Item_Click, which tells them apart by the sender.
            item_copy.Click += new RoutedEventHandler(Item_Click);
            item_paste.Click += new RoutedEventHandler(Item_Click);
        }

        void Btn_reset_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Resets only after the user confirms the dialog. The new values reach the controls
            // through the parameter PropertyChanged handlers.
            if (DialogHelper.ResetMsgBox())
                CompressData.Reset(VelteTor.View.ViewData.EViewType.In);
        }

        void Slider_outGain_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Convert.ToInt32 rounds halves to the even integer, so a slider value of 2.5 stores 2
            // and 3.5 stores 4.
            CompressData.ComParam.CGain.Value = Convert.ToInt32(slider_outGain.Value);
        }

        void Txt_ValueChanged(object sender, EventArgs e)
        {
            customTextBox txt = (customTextBox)sender;
            // A typed value goes to the matching knob's bound parameter, which raises
            // PropertyChanged and refreshes the panel. Output gain goes through the slider
            // instead, whose handler stores the value into CGain.
            if (txt.Equals(txt_attack))
                turn_attack.Value.Value = txt.Value;
            else if (txt.Equals(txt_out_gain))
                slider_outGain.Value = txt.Value;
            else if (txt.Equals(txt_ratio))
                turn_ratio.Value.Value = txt.Value;
            else if (txt.Equals(txt_release))
                turn_release.Value.Value = txt.Value;
            else if (txt.Equals(txt_threshold))
                turn_threshold.Value.Value = txt.Value;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            // On each render the panel width is set to the graph's height plus 180 pixels.
            Width = this.dsp_comp.ActualHeight + 180;
        }
        /// <summary>
        /// Null until ViewData is assigned. Most methods below dereference it without checking.
        /// </summary>
        public CompressViewData CompressData { get; set; }
        public override ViewData.IViewData ViewData
        {
            get
            {
                return this.CompressData;
            }
            // Setting the data rebinds all handlers and control ranges. Assigning a different data
            // type throws InvalidCastException, and null only removes the old bindings.
            set
            {
                if (CompressData != null)
                    UnRegisterHandle();
                CompressData = (CompressViewData)value;
                if (CompressData != null)
                    UpdataParamer();
            }
        }
        public void UnRegisterHandle()
        {
            // Each removal builds a new delegate, but C# delegate equality compares target and
            // method, so the earlier subscription is still removed. Removing a handler that was
            // never added does nothing.
            CompressData.ChannelName.PropertyChanged -= new PropertyChangedEventHandler(CompressData_PropertyChanged);
            CompressData.ComParam.CAttack.PropertyChanged -= new PropertyChangedEventHandler(CompressData_PropertyChanged);
            CompressData.ComParam.CGain.PropertyChanged -= new PropertyChangedEventHandler(CompressData_PropertyChanged);
            CompressData.ComParam.CRatio.PropertyChanged -= new PropertyChangedEventHandler(CompressData_PropertyChanged);
            CompressData.ComParam.CDecay.PropertyChanged -= new PropertyChangedEventHandler(CompressData_PropertyChanged);
            CompressData.ComParam.CThresHold.PropertyChanged -= new PropertyChangedEventHandler(CompressData_PropertyChanged);
            CompressData.ComParam.Bypass.PropertyChanged -= new PropertyChangedEventHandler(CompressData_PropertyChanged);
            // Meter updates go to their own handler, which touches only the meters and not the
            // whole panel.
            CompressData.ComParam.OutputMeter.PropertyChanged -= MeterValue_PropertyChanged;
            CompressData.ComParam.GR.PropertyChanged -= MeterValue_PropertyChanged;
        }
        public void RegisterHandle()
        {
            CompressData.ChannelName.PropertyChanged += new PropertyChangedEventHandler(CompressData_PropertyChanged);
            CompressData.ComParam.CAttack.PropertyChanged += new PropertyChangedEventHandler(CompressData_PropertyChanged);
            CompressData.ComParam.CGain.PropertyChanged += new PropertyChangedEventHandler(CompressData_PropertyChanged);
            CompressData.ComParam.CRatio.PropertyChanged += new PropertyChangedEventHandler(CompressData_PropertyChanged);
            CompressData.ComParam.CDecay.PropertyChanged += new PropertyChangedEventHandler(CompressData_PropertyChanged);
            CompressData.ComParam.CThresHold.PropertyChanged += new PropertyChangedEventHandler(CompressData_PropertyChanged);
            CompressData.ComParam.Bypass.PropertyChanged += new PropertyChangedEventHandler(CompressData_PropertyChanged);
            CompressData.ComParam.OutputMeter.PropertyChanged += MeterValue_PropertyChanged;
            CompressData.ComParam.GR.PropertyChanged += MeterValue_PropertyChanged;
        }
        void MeterValue_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Hidden panels skip meter updates.
            if (this.Visibility != System.Windows.Visibility.Visible)
                return;
            // Queues the update on the control's dispatcher so the meters are changed on the UI
            // thread.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                // The bar meters get the raw value divided by 100, and meter2 and meter3 get the
                // raw value. UpdataParamer sets their ranges on the same two scales.
                meter_level.Value = CompressData.ComParam.OutputMeter.Value / 100;
                meter_gr.Value = CompressData.ComParam.GR.Value / 100;
                meter2.Value = CompressData.ComParam.GR.Value;
                meter3.Value = CompressData.ComParam.OutputMeter.Value;
            }));
        }
        void CompressData_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            SetValueChanged();
        }
        public override void UpdataParamer()
        {
            // Unregistering first keeps repeated calls from stacking duplicate handlers on the
            // same data.
            UnRegisterHandle();
            RegisterHandle();
            // The graph gets the whole parameter object rather than single values.
            dsp_comp.CompParam = CompressData.ComParam;
            txt_attack.MaxValue = CompressData.ComParam.CAttack.max;
            txt_attack.MinValue = CompressData.ComParam.CAttack.min;
            txt_ratio.MaxValue = CompressData.ComParam.CRatio.max;
            txt_ratio.MinValue = CompressData.ComParam.CRatio.min;

            txt_release.MaxValue = CompressData.ComParam.CDecay.max;
            txt_release.MinValue = CompressData.ComParam.CDecay.min;
            txt_threshold.MaxValue = CompressData.ComParam.CThresHold.max;
            txt_threshold.MinValue = CompressData.ComParam.CThresHold.min;

            txt_out_gain.MaxValue = CompressData.ComParam.CGain.max;
            txt_out_gain.MinValue = CompressData.ComParam.CGain.min;
            slider_outGain.Maximum = CompressData.ComParam.CGain.max;
            slider_outGain.Minimum = CompressData.ComParam.CGain.min;

            meter_gr.MaxValue = CompressData.ComParam.GR.max / 100;
            meter_gr.MinValue = CompressData.ComParam.GR.min / 100;

            meter_level.MaxValue = CompressData.ComParam.OutputMeter.max / 100;
            meter_level.MinValue = CompressData.ComParam.OutputMeter.min / 100;

            meter_level.Value = CompressData.ComParam.OutputMeter.Value / 100;
            meter_gr.Value = CompressData.ComParam.GR.Value / 100;
            meter2.Maximum = CompressData.ComParam.GR.max;
            meter2.Minimum = CompressData.ComParam.GR.min;
            meter2.Value = CompressData.ComParam.GR.Value;

            meter3.Maximum = CompressData.ComParam.OutputMeter.max;
            meter3.Minimum = CompressData.ComParam.OutputMeter.min;
            meter3.Value = CompressData.ComParam.OutputMeter.Value;

            // Meter bitmaps are built only the first time, from the level and gain-reduction
            // ranges just set. Later data with other ranges reuses them. Assigning the property
            // also calls GetBtmSource, which hands the bitmaps to the meters.
            if (this.BtmSource == null)
                this.BtmSource = SetMeterSource((int)meter_level.MaxValue, (int)meter_level.MinValue, true);
            if (this.UpDownBtmSource == null)
                this.UpDownBtmSource = SetMeterSource((int)meter_gr.MaxValue, (int)meter_gr.MinValue, false);


            // Fills every control from the data once the ranges are in place, so values are judged
            // against the new limits.
            SetValueChanged();

        }
        public override void SetValueChanged()
        {
            // The title is the localized compressor name plus the channel name, for example
            // "<name> - <channel>".
            this.TitleName = LanguageString.Language.StrComp[LanguageString.Language.Code] + " - " + this.CompressData.ChannelName.Value;
            // The knobs get the parameter objects themselves, which is what lets Txt_ValueChanged
            // write through turn_*.Value.Value.
            turn_attack.Value = CompressData.ComParam.CAttack;
            turn_ratio.Value = CompressData.ComParam.CRatio;
            turn_release.Value = CompressData.ComParam.CDecay;
            turn_threshold.Value = CompressData.ComParam.CThresHold;


            txt_attack.Value = CompressData.ComParam.CAttack.Value;
            txt_out_gain.Value = CompressData.ComParam.CGain.Value;
            txt_ratio.Value = CompressData.ComParam.CRatio.Value;
            txt_release.Value = CompressData.ComParam.CDecay.Value;
            txt_threshold.Value = CompressData.ComParam.CThresHold.Value;
            chk_bypass.Value = CompressData.ComParam.Bypass;

            // Setting the slider raises its ValueChanged only on a real change. That handler
            // writes the rounded value back into CGain.
            slider_outGain.Value = CompressData.ComParam.CGain.Value;

        }

        public override void LanguageChanged()
        {
            // The labels are set before any device's data arrives, when there is no channel name.
            this.TitleName = LanguageString.Language.StrComp[LanguageString.Language.Code] + " - " + this.CompressData?.ChannelName.Value;
            // Every label is chosen by LanguageString.Language.Code, so all string tables must
            // have an entry at that index.
            this.lbl_gr.Content = LanguageString.Language.StrGR[LanguageString.Language.Code];
            this.lbl_threshold.Text = LanguageString.Language.StrThreshold[LanguageString.Language.Code];
            this.lbl_ratio.Text = LanguageString.Language.StrRatio[LanguageString.Language.Code];
            this.lbl_attack.Text = LanguageString.Language.StrAttack[LanguageString.Language.Code];
            this.lbl_release.Text = LanguageString.Language.StrRelease[LanguageString.Language.Code];
            this.chk_bypass.Content = LanguageString.Language.StrBypass[LanguageString.Language.Code];
            this.chk_bypass.CheckedText = LanguageString.Language.StrAction[LanguageString.Language.Code];
            this.chk_bypass.UnCheckedText = LanguageString.Language.StrBypass[LanguageString.Language.Code];
            this.btn_reset.Content = LanguageString.Language.StrReset[LanguageString.Language.Code];

            this.lbl_output.Content = LanguageString.Language.StrOutput[LanguageString.Language.Code];

            item_copy.Header = LanguageString.Language.StrCopy[LanguageString.Language.Code];
            item_paste.Header = LanguageString.Language.StrPaste[LanguageString.Language.Code];
        }

        private void Item_Click(object sender, RoutedEventArgs e)
        {
            MenuItem item = (MenuItem)sender;
            if (item.Equals(item_copy))
            {
                if (CopyEvent != null)
                    CopyEvent(FlowViewData, null);
            }
            else if (item.Equals(item_paste))
            {
                // Sends the target block the same way as copy.
                if (PasteEvent != null)
                    PasteEvent(FlowViewData, null);
            }
        }

        public override void GetBtmSource()
        {
            // The gain-reduction meter gets the top-down bitmaps and the level meter the bottom-up
            // ones, matching the isDownToUp flags used in UpdataParamer.
            this.meter_gr.BitmapSourceList = UpDownBtmSource;
            this.meter_level.BitmapSourceList = BtmSource;
        }
    }
}
