/*
 * Code-behind of a WPF view that shows and edits one AgcViewData: knobs, numeric text boxes, a
 * bypass toggle, a dsp_agc display and two pairs of level meters. Assigning ViewData unhooks the
 * old data's parameter events, then UpdataParamer hooks the new ones, copies ranges into the
 * controls and calls SetValueChanged to push current values. After that, each non-meter parameter
 * change refreshes every control. Meter changes are queued to the UI dispatcher. Edits typed into
 * a text box are written back through the matching knob's parameter object.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using VelteTor.CustomControl;
using VelteTor.Diagram;
using VelteTor.Dialogs;
using VelteTor.LanguageString;
using VelteTor.View.ViewData;

namespace VelteTor.View
{
    /// <summary>
    /// AGCView.xaml 的交互逻辑
    /// </summary>
    public partial class AGCView : BaseView
    {
        /// <summary>
        /// InitializeComponent must run before init, because init reads the named controls it
        /// creates.
        /// </summary>
        public AGCView()
        {
            InitializeComponent();

            init();
        }

        /// <summary>
        /// The five editable text boxes, gathered so one loop can attach the shared ValueChanged
        /// handler.
        /// </summary>
        private System.Collections.Generic.List<customTextBox> customTextBoxes;
        private void init()
        {
            chk_bypass.ValueIsInvert = true;

            // Both scales get the same eight marks, from -60 to 24 in steps of 12.
            gr_mark.MarkValues = new int[] { -60, -48, -36, -24, -12, 0, 12, 24 };
            gr_mark2.MarkValues = new int[] { -60, -48, -36, -24, -12, 0, 12, 24 };

            // All five boxes share Txt_ValueChanged, which tells them apart by comparing the
            // sender with each field.
            customTextBoxes = new System.Collections.Generic.List<customTextBox> { txt_attack, txt_ratio, txt_release, txt_targetLevel, txt_threshold };
            foreach (var txt in customTextBoxes)
                txt.ValueChanged += new EventHandler(Txt_ValueChanged);

            // The tunnelling Preview event fires before the button's own mouse-down handling. The
            // reset runs only when the confirmation dialog returns true.
            btn_reset.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(Btn_reset_PreviewMouseLeftButtonDown);

            // Copy and paste share Item_Click, which picks the action by comparing the sender.
            item_copy.Click += new RoutedEventHandler(Item_Click);
            item_paste.Click += new RoutedEventHandler(Item_Click);

        }


        private void Btn_reset_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (DialogHelper.ResetMsgBox())
                AgcData.Reset(VelteTor.View.ViewData.EViewType.In);
        }

        /// <summary>
        /// Writes the typed value into the Value of the object the matching knob holds.
        /// SetValueChanged assigns that object from the corresponding AgcParam member. A sender
        /// that matches none of the five boxes changes nothing.
        /// </summary>
        private void Txt_ValueChanged(object sender, EventArgs e)
        {
            var txt = sender as customTextBox;
            if (txt.Equals(txt_attack))
                turn_attack.Value.Value = txt.Value;
            else if (txt.Equals(txt_ratio))
                turn_ratio.Value.Value = txt.Value;
            else if (txt.Equals(txt_release))
                turn_release.Value.Value = txt.Value;
            else if (txt.Equals(txt_targetLevel))
                turn_targetLevel.Value.Value = txt.Value;
            else if (txt.Equals(txt_threshold))
                turn_threshold.Value.Value = txt.Value;
        }

        /// <summary>
        /// Width is recomputed on every render as the display's rendered height plus 120, so a
        /// 300-pixel-high display gives a width of 420.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);

            this.Width = dsp_agc.ActualHeight + 120;
        }

        public AgcViewData AgcData { get; set; }

        /// <summary>
        /// The old data is unhooked before it is replaced, so its parameter events stop reaching
        /// this view. Assigning null leaves the controls showing the previous values.
        /// </summary>
        public override VelteTor.View.ViewData.IViewData ViewData
        {
            get
            {
                return  AgcData;
            }
            set
            {
                if (AgcData != null)
                    UnRegisterHandle();
                AgcData = (AgcViewData)value;
                if (AgcData != null)
                    UpdataParamer();
            }
        }

        /// <summary>
        /// Requires AgcData to be non-null. Removing a freshly created delegate works because
        /// delegates are equal when their target and method match. The two meter parameters go to
        /// MeterValue_PropertyChanged; all the others go to AgcData_PropertyChanged.
        /// </summary>
        public void UnRegisterHandle()
        {
            var param = AgcData.AgcParam;
            AgcData.ChannelName.PropertyChanged -= new PropertyChangedEventHandler(AgcData_PropertyChanged);
            param.AttackTime.PropertyChanged -= new PropertyChangedEventHandler(AgcData_PropertyChanged);
            param.InputMeter.PropertyChanged -= new PropertyChangedEventHandler(MeterValue_PropertyChanged);
            param.OuputMeter.PropertyChanged -= new PropertyChangedEventHandler(MeterValue_PropertyChanged);
            param.DecayTime.PropertyChanged -= new PropertyChangedEventHandler(AgcData_PropertyChanged);
            param.Ratio.PropertyChanged -= new PropertyChangedEventHandler(AgcData_PropertyChanged);
            param.Bypass.PropertyChanged -= new PropertyChangedEventHandler(AgcData_PropertyChanged);
            param.Threshold.PropertyChanged -= new PropertyChangedEventHandler(AgcData_PropertyChanged);
            param.TargetLevel.PropertyChanged -= new PropertyChangedEventHandler(AgcData_PropertyChanged);
        }

        /// <summary>
        /// Must list the same events, with the same handlers, as UnRegisterHandle, or some
        /// subscriptions would never be removed.
        /// </summary>
        public void RegisterHandle()
        {
            var param = AgcData.AgcParam;
            AgcData.ChannelName.PropertyChanged += new PropertyChangedEventHandler(AgcData_PropertyChanged);
            param.AttackTime.PropertyChanged += new PropertyChangedEventHandler(AgcData_PropertyChanged);
            param.InputMeter.PropertyChanged += new PropertyChangedEventHandler(MeterValue_PropertyChanged);
            param.OuputMeter.PropertyChanged += new PropertyChangedEventHandler(MeterValue_PropertyChanged);
            param.DecayTime.PropertyChanged += new PropertyChangedEventHandler(AgcData_PropertyChanged);
            param.Ratio.PropertyChanged += new PropertyChangedEventHandler(AgcData_PropertyChanged);
            param.Bypass.PropertyChanged += new PropertyChangedEventHandler(AgcData_PropertyChanged);
            param.Threshold.PropertyChanged += new PropertyChangedEventHandler(AgcData_PropertyChanged);
            param.TargetLevel.PropertyChanged += new PropertyChangedEventHandler(AgcData_PropertyChanged);
        }

        /// <summary>
        /// Meter updates are skipped while the view is not visible. BeginInvoke queues the work on
        /// the UI thread, so the values are read when the queued action runs, not when the event
        /// was raised.
        /// </summary>
        private void MeterValue_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (this.Visibility != Visibility.Visible)
                return;

            this.Dispatcher.BeginInvoke(new System.Action(() =>
            {
                // meter_inp and meter_outp use the value divided by 100, matching the scaled
                // ranges set in UpdataParamer. meter2 and meter3 use the raw value.
                this.meter_inp.Value = AgcData.AgcParam.InputMeter.Value / 100;
                this.meter_outp.Value = AgcData.AgcParam.OuputMeter.Value / 100;
                this.meter2.Value = (double)AgcData.AgcParam.InputMeter.Value;
                this.meter3.Value = (double)AgcData.AgcParam.OuputMeter.Value;
            }));
        }

        /// <summary>
        /// Any change to the channel name or to a non-meter parameter refreshes the title and every
        /// control.
        /// </summary>
        private void AgcData_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            SetValueChanged();
        }

        /// <summary>
        /// Unhooking before hooking keeps repeated calls from attaching the handlers twice.
        /// </summary>
        public override void UpdataParamer()
        {
            UnRegisterHandle();
            RegisterHandle();

            // The display receives the same AgcParam object that the knobs and text boxes read
            // from.
            dsp_agc.AgcParam = AgcData.AgcParam;

            // Each text box is bounded by the min and max of its own parameter.
            txt_attack.MaxValue = AgcData.AgcParam.AttackTime.max;
            txt_attack.MinValue = AgcData.AgcParam.AttackTime.min;

            txt_ratio.MaxValue = AgcData.AgcParam.Ratio.max;
            txt_ratio.MinValue = AgcData.AgcParam.Ratio.min;

            txt_release.MaxValue = AgcData.AgcParam.DecayTime.max;
            txt_release.MinValue = AgcData.AgcParam.DecayTime.min;

            txt_targetLevel.MaxValue = AgcData.AgcParam.TargetLevel.max;
            txt_targetLevel.MinValue = AgcData.AgcParam.TargetLevel.min;

            txt_threshold.MaxValue = AgcData.AgcParam.Threshold.max;
            txt_threshold.MinValue = AgcData.AgcParam.Threshold.min;

            meter_inp.MaxValue = AgcData.AgcParam.InputMeter.max / 100;
            meter_inp.MinValue = AgcData.AgcParam.InputMeter.min / 100;

            meter_outp.MaxValue = AgcData.AgcParam.OuputMeter.max / 100;
            meter_outp.MinValue = AgcData.AgcParam.OuputMeter.min / 100;

            meter_inp.Value = AgcData.AgcParam.InputMeter.Value / 100;
            meter_outp.Value = AgcData.AgcParam.OuputMeter.Value / 100;

            meter2.Maximum = AgcData.AgcParam.InputMeter.max;
            meter2.Minimum = AgcData.AgcParam.InputMeter.min;
            meter2.Value = AgcData.AgcParam.InputMeter.Value;
            meter3.Maximum = AgcData.AgcParam.OuputMeter.max;
            meter3.Minimum = AgcData.AgcParam.OuputMeter.min;
            meter3.Value = AgcData.AgcParam.OuputMeter.Value;

            // The bitmap list is built only once, from the output meter's scaled range truncated
            // to int, and is then reused. GetBtmSource hands it to both meters.
            if (BtmSource == null)
                BtmSource = SetMeterSource((int)meter_outp.MaxValue, (int)meter_outp.MinValue, true);

            // Pushes the current values into the controls after all the ranges are set.
            SetValueChanged();
        }

        /// <summary>
        /// The title is the AGC string for the current Language.Code, plus the channel name. This
        /// call needs AgcData to be set.
        /// </summary>
        public override void SetValueChanged()
        {
            TitleName = LanguageString.Language.StrAgc[LanguageString.Language.Code] + " - " + AgcData.ChannelName.Value;

            turn_attack.Value = AgcData.AgcParam.AttackTime;
            turn_ratio.Value = AgcData.AgcParam.Ratio;
            turn_release.Value = AgcData.AgcParam.DecayTime;
            turn_threshold.Value = AgcData.AgcParam.Threshold;
            turn_targetLevel.Value = AgcData.AgcParam.TargetLevel;

            txt_attack.Value = AgcData.AgcParam.AttackTime.Value;
            txt_targetLevel.Value = AgcData.AgcParam.TargetLevel.Value;
            txt_ratio.Value = AgcData.AgcParam.Ratio.Value;
            txt_release.Value = AgcData.AgcParam.DecayTime.Value;
            txt_threshold.Value = AgcData.AgcParam.Threshold.Value;

            // The toggle receives the Bypass parameter object itself, not its Value.
            chk_bypass.Value = AgcData.AgcParam.Bypass;
        }

        public override void LanguageChanged()
        {
            // The title is rebuilt here as well as in SetValueChanged, so that it follows a
            // language switch without waiting for a data change.
            // The labels are set before any device's data arrives, when there is no channel name.
            TitleName = LanguageString.Language.StrAgc[LanguageString.Language.Code] + " - " + AgcData?.ChannelName.Value;
            // Every label is looked up in its string table by the current Language.Code, so
            // switching the code and calling this method relabels the whole view.
            lbl_input.Content = LanguageString.Language.StrInput[LanguageString.Language.Code];
            lbl_target.Text = LanguageString.Language.StrTargetLevel[LanguageString.Language.Code];
            lbl_threshold.Text = LanguageString.Language.StrThreshold[LanguageString.Language.Code];
            lbl_ratio.Text = LanguageString.Language.StrRatio[LanguageString.Language.Code];
            lbl_attack.Text = LanguageString.Language.StrAttack[LanguageString.Language.Code];
            lbl_release.Text = LanguageString.Language.StrRelease[LanguageString.Language.Code];
            chk_bypass.Content = LanguageString.Language.StrBypass[LanguageString.Language.Code];
            chk_bypass.CheckedText = LanguageString.Language.StrAction[LanguageString.Language.Code];
            chk_bypass.UnCheckedText = LanguageString.Language.StrBypass[LanguageString.Language.Code];
            btn_reset.Content = LanguageString.Language.StrReset[LanguageString.Language.Code];
            lbl_output.Content = LanguageString.Language.StrOutput[LanguageString.Language.Code];
            item_copy.Header = LanguageString.Language.StrCopy[LanguageString.Language.Code];
            item_paste.Header = LanguageString.Language.StrPaste[LanguageString.Language.Code];
        }

        /// <summary>
        /// Raises CopyEvent or PasteEvent with FlowViewData as the sender and null arguments. When
        /// no handler is attached, nothing happens.
        /// </summary>
        private void Item_Click(object sender, RoutedEventArgs e)
        {
            var menu=sender as System.Windows.Controls.MenuItem;
            if (menu.Equals(item_copy))
                CopyEvent?.Invoke(FlowViewData, null);
            else if (menu.Equals(item_paste))
                PasteEvent?.Invoke(FlowViewData, null);
        }

        /// <summary>
        /// Both meters share the one bitmap list that UpdataParamer built from the output meter's
        /// range.
        /// </summary>
        public override void GetBtmSource()
        {
            meter_inp.BitmapSourceList = BtmSource;
            meter_outp.BitmapSourceList = BtmSource;
        }


    }
}
