/*
 * Shows and edits the settings of one expander and shows its gain-reduction meters. Assigning
 * ViewData detaches the view from the old data, then UpdataParamer subscribes to the new parameter
 * objects, sets meter and text-box ranges and fills every control through SetValueChanged. Edits
 * in the text boxes are written into the parameter objects held by the knobs. Any parameter change
 * calls SetValueChanged again, while gain-reduction changes update only the two meters on the UI
 * thread. Labels are read from string tables indexed by the current language code.
 */
using System;
using System.Windows.Media;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using VelteTor.CustomControl;
using VelteTor.Diagram;
using VelteTor.Dialogs;
using VelteTor.View.ViewData;

namespace VelteTor.View
{
    /// <summary>
    /// ExpanderView.xaml 的互動邏輯
    /// </summary>
    public partial class ExpanderView : BaseView
    {
        /// <summary>
        /// The four value text boxes that share Txt_ValueChanged; filled in init.
        /// </summary>
        private List<customTextBox> customTextBoxes;

        public ExpanderViewData ExpanderData { get; set; }
        /// <summary>
        /// The setter unsubscribes from the old data before replacing it, so the old data stops
        /// driving this view; assigning null only detaches and leaves the controls as they were.
        /// </summary>
        public override IViewData ViewData
        {
            get { return ExpanderData; }
            set
            {
                if (ExpanderData != null)
                    UnRegisterHandle();
                ExpanderData = (ExpanderViewData)value;
                if (ExpanderData != null)
                    UpdataParamer();
            }
        }

        public ExpanderView()
        {
            InitializeComponent();

            init();
        }
        /// <summary>
        /// Must run after InitializeComponent, because it uses the named controls created there.
        /// </summary>
        private void init()
        {
            gr_mark.MarkValues = new int[] { -30, -24, -18, -12, -6, 0 };
            chk_bypass.ValueIsInvert = true;


            // Each box pairs with the knob of the same suffix in Txt_ValueChanged.
            customTextBoxes = new List<customTextBox>() { txt_attack, txt_ratio, txt_release, txt_threshod };
            foreach (customTextBox str in customTextBoxes)
                str.ValueChanged += Txt_ValueChanged;

            btn_reset.PreviewMouseLeftButtonDown += Btn_reset_PreviewMouseLeftButtonDown;

            item_copy.Click += Item_Click;
            item_paste.Click += Item_Click;
        }
        /// <summary>
        /// Data is reset only when the confirmation dialog returns true; the Preview event is used,
        /// so this runs as the button is pressed.
        /// </summary>
        private void Btn_reset_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (DialogHelper.ResetMsgBox())
                ExpanderData.Reset(EViewType.In);
        }

        /// <summary>
        /// The sender is matched to its text box by Equals. Its value is then written into the
        /// Value of the object held by the matching knob, which SetValueChanged set to the
        /// expander's parameter object.
        /// </summary>
        private void Txt_ValueChanged(object sender, EventArgs e)
        {
            customTextBox temptxt = (customTextBox)sender;

            if (temptxt.Equals(txt_attack))
                turn_attack.Value.Value = temptxt.Value;
            else if (temptxt.Equals(txt_ratio))
                turn_ratio.Value.Value = temptxt.Value;
            else if (temptxt.Equals(txt_release))
                turn_release.Value.Value = temptxt.Value;
            else if (temptxt.Equals(txt_threshod))
                turn_threshod.Value.Value = temptxt.Value;
        }


        /// <summary>
        /// Width follows the display's height on every render; for example, an ActualHeight of 200
        /// gives a Width of 260.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            this.Width = this.dsp_exp.ActualHeight + 60;
        }

        /// <summary>
        /// Removes exactly the handlers that RegisterHandle adds; UpdataParamer calls this before
        /// RegisterHandle, so repeated refreshes never subscribe a handler twice.
        /// </summary>
        public void UnRegisterHandle()
        {
            ExpanderData.ChannelName.PropertyChanged -= Value_PropertyChanged;
            ExpanderData.ExpParam.GR.PropertyChanged -= MeterValue_PropertyChanged;
            ExpanderData.ExpParam.EThresHold.PropertyChanged -= Value_PropertyChanged;
            ExpanderData.ExpParam.ERatio.PropertyChanged -= Value_PropertyChanged;
            ExpanderData.ExpParam.EAttack.PropertyChanged -= Value_PropertyChanged;
            ExpanderData.ExpParam.EDecay.PropertyChanged -= Value_PropertyChanged;
            ExpanderData.ExpParam.Bypass.PropertyChanged -= Value_PropertyChanged;
        }
        public void RegisterHandle()
        {
            ExpanderData.ChannelName.PropertyChanged += Value_PropertyChanged;
            ExpanderData.ExpParam.GR.PropertyChanged += MeterValue_PropertyChanged;
            ExpanderData.ExpParam.EThresHold.PropertyChanged += Value_PropertyChanged;
            ExpanderData.ExpParam.ERatio.PropertyChanged += Value_PropertyChanged;
            ExpanderData.ExpParam.EAttack.PropertyChanged += Value_PropertyChanged;
            ExpanderData.ExpParam.EDecay.PropertyChanged += Value_PropertyChanged;
            ExpanderData.ExpParam.Bypass.PropertyChanged += Value_PropertyChanged;
        }

        /// <summary>
        /// Does nothing while the view is not visible. The update is queued with BeginInvoke
        /// because the event may come from a non-UI thread, and the GR value is read when the
        /// queued action runs, not when the event fired.
        /// </summary>
        void MeterValue_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Visibility != System.Windows.Visibility.Visible)
                return;

            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                // meter_gr works in units a hundred times larger than meter2, matching the ranges
                // set in UpdataParamer; a GR value of 1500 shows as 15 here and 1500 on meter2.
                meter_gr.Value = ExpanderData.ExpParam.GR.Value / 100;
                meter2.Value = ExpanderData.ExpParam.GR.Value;
            }));
        }
        /// <summary>
        /// Any watched change, including the channel name, refreshes the whole view rather than
        /// just one control.
        /// </summary>
        void Value_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            SetValueChanged();
        }
        /// <summary>
        /// The order matters: handlers and dsp_exp are attached first, then ranges are set, and
        /// values are applied last through SetValueChanged so each value is checked against its new
        /// limits.
        /// </summary>
        public override void UpdataParamer()
        {
            UnRegisterHandle();
            RegisterHandle();

            this.dsp_exp.ExpParam = ExpanderData.ExpParam;

            this.meter_gr.MaxValue = ExpanderData.ExpParam.GR.max / 100;
            this.meter_gr.MinValue = ExpanderData.ExpParam.GR.min / 100;
            this.meter_gr.Value = ExpanderData.ExpParam.GR.Value / 100;

            this.meter2.Maximum = ExpanderData.ExpParam.GR.max;
            this.meter2.Minimum = ExpanderData.ExpParam.GR.min;
            this.meter2.Value = ExpanderData.ExpParam.GR.Value;

            this.txt_threshod.MaxValue = ExpanderData.ExpParam.EThresHold.max;
            this.txt_threshod.MinValue = ExpanderData.ExpParam.EThresHold.min;

            this.txt_attack.MaxValue = ExpanderData.ExpParam.EAttack.max;
            this.txt_attack.MinValue = ExpanderData.ExpParam.EAttack.min;

            this.txt_ratio.MaxValue = ExpanderData.ExpParam.ERatio.max;
            this.txt_ratio.MinValue = ExpanderData.ExpParam.ERatio.min;

            this.txt_release.MaxValue = ExpanderData.ExpParam.EDecay.max;
            this.txt_release.MinValue = ExpanderData.ExpParam.EDecay.min;

            // The bitmap list is built only on the first call, from meter_gr's range cut to int;
            // later calls keep it, and GetBtmSource hands it to the meter.
            if (UpDownBtmSource == null)
                UpDownBtmSource = SetMeterSource((int)this.meter_gr.MaxValue, (int)this.meter_gr.MinValue, false);


            this.SetValueChanged();
        }
        /// <summary>
        /// Needs ExpanderData to be set. Each knob receives the parameter object itself, and each
        /// text box receives only its current value.
        /// </summary>
        public override void SetValueChanged()
        {
            // For example, the title becomes the expander string for the current language, then "
            // - ", then the channel name.
            TitleName = LanguageString.Language.StrExp[LanguageString.Language.Code] + " - " + ExpanderData.ChannelName.Value;

            this.turn_threshod.Value = ExpanderData.ExpParam.EThresHold;
            this.txt_threshod.Value = ExpanderData.ExpParam.EThresHold.Value;

            this.turn_attack.Value = ExpanderData.ExpParam.EAttack;
            this.txt_attack.Value = ExpanderData.ExpParam.EAttack.Value;

            this.turn_ratio.Value = ExpanderData.ExpParam.ERatio;
            this.txt_ratio.Value = ExpanderData.ExpParam.ERatio.Value;

            this.turn_release.Value = ExpanderData.ExpParam.EDecay;
            this.txt_release.Value = ExpanderData.ExpParam.EDecay.Value;

            chk_bypass.Value = ExpanderData.ExpParam.Bypass;
        }
        //語言改變
        public override void LanguageChanged()
        {
            // All labels read the string for the current language code, so this must run after the
            // code changes.
            // The labels are set before any device's data arrives, when there is no channel name.
            TitleName = LanguageString.Language.StrExp[LanguageString.Language.Code] + " - " + ExpanderData?.ChannelName.Value;

            lbl_gr.Content = LanguageString.Language.StrGR[LanguageString.Language.Code];
            lbl_threshold.Text = LanguageString.Language.StrThreshold[LanguageString.Language.Code];
            lbl_ratio.Text = LanguageString.Language.StrRatio[LanguageString.Language.Code];
            lbl_attack.Text = LanguageString.Language.StrAttack[LanguageString.Language.Code];
            lbl_release.Text = LanguageString.Language.StrRelease[LanguageString.Language.Code];
            chk_bypass.Content = LanguageString.Language.StrBypass[LanguageString.Language.Code];
            chk_bypass.CheckedText = LanguageString.Language.StrAction[LanguageString.Language.Code];
            chk_bypass.UnCheckedText = LanguageString.Language.StrBypass[LanguageString.Language.Code];

            btn_reset.Content = LanguageString.Language.StrReset[LanguageString.Language.Code];

            item_copy.Header = LanguageString.Language.StrCopy[LanguageString.Language.Code];
            item_paste.Header = LanguageString.Language.StrPaste[LanguageString.Language.Code];
        }
        /// <summary>
        /// Both items pass FlowViewData as the sender and null as the event arguments; nothing
        /// happens if no one has subscribed to the event.
        /// </summary>
        private void Item_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            MenuItem temp = (MenuItem)sender;

            if (temp.Equals(item_copy))
                CopyEvent?.Invoke(FlowViewData, null);
            else if (temp.Equals(item_paste))
                PasteEvent?.Invoke(FlowViewData, null);
        }
        /// <summary>
        /// Assigns the cached list, which stays null until UpdataParamer has run once.
        /// </summary>
        public override void GetBtmSource()
        {
            meter_gr.BitmapSourceList = UpDownBtmSource;
        }

       
    }
}
