/*
 * Edits one ducker block's parameters and channel routing. Five slider and text box pairs cover
 * threshold, depth, attack, hold and release, and 32 channel rows each pair a name label, a paging
 * button and a background gain control. Assigning ViewData unhooks the old model, then
 * UpdataParamer hooks the new one, sets the control ranges, rebuilds the rows and copies the model
 * values into the controls. After that, model PropertyChanged events refresh the controls. User
 * edits go from text box to slider to model, and the paging buttons act as a single choice stored
 * in RouterValue.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using static Tiger.bas.Configuration.BasicConfig;
using VelteTor.CustomControl;
using VelteTor.Diagram;
using VelteTor.Dialogs;
using VelteTor.LanguageString;
using VelteTor.View.ViewData;

namespace VelteTor.View
{
    /// <summary>
    /// Interaction logic for DuckerView.xaml
    /// </summary>
    public partial class DuckerView : BaseView
    {
        /// <summary>
        /// Index k of this list and of duckerControl_txtboxs is the same parameter, filled in the
        /// same order in the constructor.
        /// </summary>
        private List<SliderEx> duckerControl_sliders =  new List<SliderEx>(); 
        private List<customTextBox> duckerControl_txtboxs =  new List<customTextBox>();
        private List<TextBlock> textBlocksNames= new List<TextBlock>();
        private List<DuckerGain> duckerGains= new List<DuckerGain>();
        private List<CheckedButton> pagingChks = new List<CheckedButton>();

        public DuckerView()
        {
            InitializeComponent();
            #region CallbackHandlers

            // The handlers tell the controls apart by reference, so the order of these lists
            // affects only how they are hooked up.
            this.duckerControl_sliders = new List<SliderEx>
            {
                this.slider_attack,
                this.slider_depth,
                this.slider_hold,
                this.slider_release,
                this.slider_threshold
            };
            this.duckerControl_txtboxs = new List<customTextBox>
            {
                this.txt_attack,
                this.txt_depth,
                this.txt_hold,
                this.txt_release,
                this.txt_threshold
            };
            foreach (customTextBox box in this.duckerControl_txtboxs)
                box.ValueChanged += this.Txt_ValueChanged;

            foreach (SliderEx slider in this.duckerControl_sliders)
                slider.ValueChanged += this.Slider_ValueChanged;

            // Tick marks for the scales. The threshold and reduction scales run from -60 to 0 in
            // steps of 10.
            this.gr_threshold.MarkValues = new int[] { -60, -50, -40, -30, -20, -10, 0 };
            this.gr_depth.MarkValues = new int[] { 0, 12, 24, 36, 48, 60, 72, 84, 96 };
            this.gr_attack.MarkValues = new int[] { 10, 70, 130, 190, 250, 320, 380, 440, 500 };
            this.gr_hold.MarkValues = new int[] { 10, 1260, 2500, 3760, 5000, 6250, 7500, 8750, 10000 };
            this.gr_release.MarkValues = new int[] { 10, 7500, 15000, 22500, 30000, 37500, 45000, 52500, 60000 };
            this.gr_Reduction.MarkValues = new int[] { -60, -50, -40, -30, -20, -10, 0 };

            this.chk_bypass.ValueIsInvert = true;
            slider_hold.MyStepValue = 1;
            slider_attack.MyStepValue = 1;
            slider_release.MyStepValue = 1;
            this.btn_reset.PreviewMouseLeftButtonDown += this.Btn_reset_PreviewMouseLeftButtonDown;
            this.rad_local.Checked += this.Rad_Checked;
            this.rad_dante.Checked += this.Rad_Checked;
            // Each of the 32 rows gets a label, a paging button and a gain control. Later code
            // finds them by index in the three lists, and each button carries its index in Tag.
            for (int i = 0; i < 32; i++)
            {
                TextBlock lb = new TextBlock();
                lb.Style = lbl_backgroundInput.Style;
                lb.Margin = new Thickness(2);
                lb.Width = 40;
                this.textBlocksNames.Add(lb);
                CheckedButton chk = new CheckedButton();
                chk.Margin = new Thickness(2);
                chk.Width = 40;
                chk.Height = 26;
                chk.Tag = i;
                chk.Style = this.chk_bypass.Style;
                // Both the checked and unchecked captions are empty, so the button shows its state
                // only through the style it copies from chk_bypass.
                chk.Content = chk.UnCheckedText = string.Empty;
                this.pagingChks.Add(chk);
                // Checked and Unchecked share one handler, which reads IsChecked to tell them
                // apart.
                chk.Checked += this.CheckedButton_Checked;
                chk.Unchecked += this.CheckedButton_Checked;
                DuckerGain data = new DuckerGain();
                data.Width = 40;
                data.Margin = new Thickness(2);
                this.duckerGains.Add(data);
            }

            #endregion
        }

        /// <summary>
        /// The paging button handled most recently. Its Tag is how the re-entrant call in
        /// CheckedButton_Checked finds which gain to re-enable.
        /// </summary>
        private CheckedButton currPagChk { get; set; }

        /// <summary>
        /// The flag is false only while CheckedButton_Checked unchecks the previous paging button.
        /// </summary>
        private bool issend = true;
        /// <summary>
        /// Example: button 5 is checked and the user checks button 3. RouterValue becomes 3 and
        /// issend goes false. Unchecking button 5 re-enters here and re-enables duckerGains[5],
        /// since currPagChk is still button 5. Then currPagChk becomes button 3, duckerGains[3] is
        /// disabled and its bypass is cleared. Unchecking the current button instead sets
        /// RouterValue to 255 and re-enables its gain.
        /// </summary>
        private void CheckedButton_Checked(object sender, RoutedEventArgs e)
        {
            // A false flag means this call was raised below, where the earlier button is unchecked.
            // It only re-enables that channel's background gain and returns, so the router value
            // just written for the new button is not overwritten with 255.
            if (!this.issend)
            {
                int oldI = int.Parse(this.currPagChk.Tag.ToString());
                this.duckerGains[oldI].IsEnabled = true;
                
                return;
            }
            CheckedButton btn = (CheckedButton)sender;
            int I = int.Parse(btn.Tag.ToString());
            // 255 means no paging input is selected. Any value from 0 to 31 is the index of the
            // paging channel. This is written before the earlier button is unchecked, so the
            // re-entrant call below finds the new value already in place.
            this.DuckerData.RouterValue.Value = btn.IsChecked.Value ? I : 255;
            // The Tag check skips the case where the button being handled is already the current
            // one, so it is never unchecked against itself.
            if (this.currPagChk != null && this.currPagChk.IsChecked.Value && !int.Parse(this.currPagChk.Tag.ToString()).Equals(I))
            {
                this.issend = false;
                this.currPagChk.IsChecked = false;
            }
            // Reset here as well, so the flag is true again for the next user click.
            this.issend = true;
            this.currPagChk = btn;
            // The channel chosen for paging cannot also be edited as a background input while it
            // stays selected.
            this.duckerGains[I].IsEnabled = !btn.IsChecked.Value;
            if (this.duckerGains[I].Bypass.Value)
                this.duckerGains[I].Bypass.Value = false;
        }

        /// <summary>
        /// Runs only on Checked, so it fires once per switch between the two radio buttons.
        /// </summary>
        private void Rad_Checked(object sender, RoutedEventArgs e)
        {
            for (int i = 0; i < 32; i++) {
                if (rad_local.IsChecked == true) {
                    pagingChks[i].Visibility = i < ModuleConfig.ModuleInfo.InChnnNum 
                        ? Visibility.Visible
                        : Visibility.Collapsed;
                    duckerGains[i].Visibility = i < ModuleConfig.ModuleInfo.InChnnNum 
                        ? Visibility.Visible
                        : Visibility.Collapsed;
                    textBlocksNames[i].Visibility = i < ModuleConfig.ModuleInfo.InChnnNum 
                        ? Visibility.Visible
                        : Visibility.Collapsed;
                }  else
                {
                    // In the other mode only rows from 16 up to 16 + InDigitChnNum - 1 are shown,
                    // and only if a mixer value is bound to them. For example, InDigitChnNum 8
                    // shows rows 16 to 23.
                    pagingChks[i].Visibility = i >= 16 && duckerGains[i].Bypass!= null && i < 16+ModuleConfig.ModuleInfo.InDigitChnNum 
                        ? Visibility.Visible : Visibility.Collapsed;
                    duckerGains[i].Visibility = i >= 16 && duckerGains[i].Bypass != null && i < 16 + ModuleConfig.ModuleInfo.InDigitChnNum
                        ? Visibility.Visible
                        : Visibility.Collapsed;
                    textBlocksNames[i].Visibility = i >= 16 && duckerGains[i].Bypass != null && i < 16 + ModuleConfig.ModuleInfo.InDigitChnNum
                        ? Visibility.Visible
                        : Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Uses the preview mouse-down event, so the reset happens on press and only after the
        /// confirmation dialog returns true.
        /// </summary>
        private void Btn_reset_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (DialogHelper.ResetMsgBox())
                DuckerData.Reset(EViewType.AmAncDucker);
        }

        /// <summary>
        /// Every slider change is written straight to the model. Convert rounds the double to the
        /// nearest whole number and throws OverflowException if it is outside the target type. Only
        /// threshold uses a signed type, because its range is negative.
        /// </summary>
        private void Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            SliderEx sli = (SliderEx)sender;
            if (sli.Equals(this.slider_attack))
                this.DuckerData.DuckerParam.AttackTime.Value = Convert.ToUInt16(sli.Value);
            else if (sli.Equals(this.slider_depth))
                this.DuckerData.DuckerParam.Depth.Value = Convert.ToUInt16(sli.Value);
            else if (sli.Equals(this.slider_hold))
                this.DuckerData.DuckerParam.HoldTime.Value = Convert.ToUInt16(sli.Value);
            else if (sli.Equals(this.slider_release))
                this.DuckerData.DuckerParam.ReleaseTime.Value = Convert.ToUInt16(sli.Value);
            else if (sli.Equals(this.slider_threshold))
                this.DuckerData.DuckerParam.ThresHold.Value = Convert.ToInt16(sli.Value);
        }

        /// <summary>
        /// A text edit only moves the matching slider. The model is then updated by
        /// Slider_ValueChanged, so both edit paths reach the model the same way.
        /// </summary>
        private void Txt_ValueChanged(object sender, EventArgs e)
        {
            customTextBox txt = (customTextBox)sender;
            if (txt.Equals(this.txt_attack))
                this.slider_attack.Value = txt.Value;
            else if (txt.Equals(this.txt_depth))
                this.slider_depth.Value = txt.Value;
            else if (txt.Equals(this.txt_hold))
                this.slider_hold.Value = txt.Value;
            else if (txt.Equals(this.txt_release))
                this.slider_release.Value = txt.Value;
            else if (txt.Equals(this.txt_threshold))
                this.slider_threshold.Value = txt.Value;
        }

        public DuckerViewData DuckerData { get; set; }

        public override IViewData ViewData
        {
            get { return DuckerData; }
            set
            {
                // Assigning null clears the data without refreshing the controls. The handlers
                // are removed from the previous data first.
                if (DuckerData != null)
                    this.UnRegisterHandle();
                // A value that is not a DuckerViewData throws InvalidCastException here.
                DuckerData = (DuckerViewData)value;
                if (DuckerData != null)
                    UpdataParamer();
            }
        }

        /// <summary>
        /// Requires DuckerData to be non-null. Removing the handlers before adding them keeps
        /// repeated calls from hooking each one twice.
        /// </summary>
        public override void UpdataParamer()
        {
            this.UnRegisterHandle();
            this.RegisterHandle();

            // The ranges are set before DuckerData_PropertyChanged pushes the values, so a new value
            // is not clamped to the range of the previous data.
            this.slider_attack.Maximum = DuckerData.DuckerParam.AttackTime.max;
            this.slider_attack.Minimum = DuckerData.DuckerParam.AttackTime.min;
            this.slider_depth.Maximum = DuckerData.DuckerParam.Depth.max;
            this.slider_depth.Minimum = DuckerData.DuckerParam.Depth.min;
            this.slider_hold.Maximum = DuckerData.DuckerParam.HoldTime.max;
            this.slider_hold.Minimum = DuckerData.DuckerParam.HoldTime.min;
            this.slider_release.Maximum = DuckerData.DuckerParam.ReleaseTime.max;
            this.slider_release.Minimum = DuckerData.DuckerParam.ReleaseTime.min;
            this.slider_threshold.Maximum = DuckerData.DuckerParam.ThresHold.max;
            this.slider_threshold.Minimum = DuckerData.DuckerParam.ThresHold.min;

            this.txt_attack.MaxValue = DuckerData.DuckerParam.AttackTime.max;
            this.txt_attack.MinValue = DuckerData.DuckerParam.AttackTime.min;
            this.txt_depth.MaxValue = DuckerData.DuckerParam.Depth.max;
            this.txt_depth.MinValue = DuckerData.DuckerParam.Depth.min;
            this.txt_hold.MaxValue = DuckerData.DuckerParam.HoldTime.max;
            this.txt_hold.MinValue = DuckerData.DuckerParam.HoldTime.min;
            this.txt_release.MaxValue = DuckerData.DuckerParam.ReleaseTime.max;
            this.txt_release.MinValue = DuckerData.DuckerParam.ReleaseTime.min;
            this.txt_threshold.MaxValue = DuckerData.DuckerParam.ThresHold.max;
            this.txt_threshold.MinValue = DuckerData.DuckerParam.ThresHold.min;

            // Reduction is divided by 100 for both meters, and the same scaling is used in
            // Reduction_PropertyChanged.
            this.meter_Reduction.MaxValue  = DuckerData.DuckerParam.Reduction.max / 100;
            this.meter_Reduction.MinValue  = DuckerData.DuckerParam.Reduction.min / 100;
            this.meter_Reduction.Value = DuckerData.DuckerParam.Reduction.Value / 100;
            this.meter2.Maximum = DuckerData.DuckerParam.Reduction.max / 100;
            this.meter2.Minimum = DuckerData.DuckerParam.Reduction.min / 100;
            this.meter2.Value = DuckerData.DuckerParam.Reduction.Value / 100;

            // The bitmap source is built only the first time, from the meter range at that moment.
            // Later data with a different range keeps the first source.
            if (this.UpDownBtmSource == null)
                this.UpDownBtmSource = BaseView.SetMeterSource((int)meter_Reduction.MaxValue, (int)meter_Reduction.MinValue, false);

            // This passes the Bypass object itself, not its current value, to the bypass button.
            this.chk_bypass.Value = this.DuckerData.DuckerParam.Bypass;
            // This runs before DuckerData_PropertyChanged. It rebuilds the channel rows and selects
            // the paging button, and DuckerData_PropertyChanged then loads the slider and text values
            // from the model.
            InitDuckerGains();
            this.DuckerData_PropertyChanged(null, null);
        }

        /// <summary>
        /// Must stay the exact mirror of RegisterHandle. Removing a handler that was never added is
        /// harmless, which is why UpdataParamer can call this first.
        /// </summary>
        public void UnRegisterHandle()
        {
            for (int i = 0; i < this.DuckerData.InputChanName.Length; i++)
                this.DuckerData.InputChanName[i].PropertyChanged -= DuckerView_InputName_PropertyChanged;
            this.DuckerData.DuckerParam.AttackTime.PropertyChanged -= this.DuckerData_PropertyChanged;
            this.DuckerData.DuckerParam.ReleaseTime.PropertyChanged -= this.DuckerData_PropertyChanged;
            this.DuckerData.DuckerParam.HoldTime.PropertyChanged -= this.DuckerData_PropertyChanged;
            this.DuckerData.DuckerParam.ThresHold.PropertyChanged -= this.DuckerData_PropertyChanged;
            this.DuckerData.DuckerParam.Depth.PropertyChanged -= this.DuckerData_PropertyChanged;
            this.DuckerData.DuckerParam.Reduction.PropertyChanged -= this.Reduction_PropertyChanged;
            this.DuckerData.DuckerParam.Bypass.PropertyChanged -= this.DuckerData_PropertyChanged;
            this.DuckerData.RouterValue.PropertyChanged -= this.RouterValue_PropertyChanged;

            // MixerGains is indexed with the length of MixerValues, so it must be at least as
            // long.
            for (int i = 0; i < this.DuckerData.MixerValues.Length; i++)
            {
                this.DuckerData.MixerValues[i].PropertyChanged -= DuckerView_PropertyChanged;
                this.DuckerData.MixerGains[i].PropertyChanged -= this.DuckerView_PropertyChanged;
            }
        }

        public void RegisterHandle()
        {
            for (int i = 0; i < this.DuckerData.InputChanName.Length; i++)
                this.DuckerData.InputChanName[i].PropertyChanged += DuckerView_InputName_PropertyChanged;
            this.DuckerData.DuckerParam.AttackTime.PropertyChanged += this.DuckerData_PropertyChanged;
            this.DuckerData.DuckerParam.ReleaseTime.PropertyChanged += this.DuckerData_PropertyChanged;
            this.DuckerData.DuckerParam.HoldTime.PropertyChanged += this.DuckerData_PropertyChanged;
            this.DuckerData.DuckerParam.ThresHold.PropertyChanged += this.DuckerData_PropertyChanged;
            this.DuckerData.DuckerParam.Depth.PropertyChanged += this.DuckerData_PropertyChanged;
            this.DuckerData.DuckerParam.Reduction.PropertyChanged += this.Reduction_PropertyChanged;
            this.DuckerData.DuckerParam.Bypass.PropertyChanged += this.DuckerData_PropertyChanged;
            this.DuckerData.RouterValue.PropertyChanged += this.RouterValue_PropertyChanged;

            for (int i = 0; i < this.DuckerData.MixerValues.Length; i++)
            {
                this.DuckerData.MixerValues[i].PropertyChanged += this.DuckerView_PropertyChanged;
                this.DuckerData.MixerGains[i].PropertyChanged += this.DuckerView_PropertyChanged;
            }
        }

        /// <summary>
        /// Any mixer value or gain change rebinds all 32 rows. Rows past the mixer arrays get a
        /// null Bypass, which is what Rad_Checked uses to hide them.
        /// </summary>
        private void DuckerView_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            for (int i = 0; i < 32; i++)
            {
                if(i < this.DuckerData.InputChanName.Length) 
                    textBlocksNames[i].Text = this.DuckerData.InputChanName[i].Value;
                duckerGains[i].Bypass = i < this.DuckerData.MixerValues.Length ? this.DuckerData.MixerValues[i] : null;
                duckerGains[i].MixGain = i < this.DuckerData.MixerValues.Length ? this.DuckerData.MixerGains[i] : null;
                pagingChks[i].IsChecked = this.DuckerData.RouterValue.Value == i;
            }
        }

        private void RouterValue_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Values of 32 or more, including 255 for "none", have no button and clear all the
            // paging buttons.
            if (this.DuckerData.RouterValue.Value < 32)
            {
                // Checking a button that was not checked yet raises its Checked event.
                // CheckedButton_Checked then unchecks the previous one.
                this.pagingChks[this.DuckerData.RouterValue.Value].IsChecked = true;
            }
            else
            {
                foreach (CheckedButton chk in this.pagingChks)
                    chk.IsChecked = false;
            }
        }

        /// <summary>
        /// Assumes InputChanName has no more than 32 entries, the number of labels.
        /// </summary>
        private void DuckerView_InputName_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            for (int i = 0; i < this.DuckerData.InputChanName.Length; i++)
                textBlocksNames[i].Text = this.DuckerData.InputChanName[i].Value;
        }

        /// <summary>
        /// The sender and arguments are ignored, which is why UpdataParamer can pass null. Every
        /// parameter is recopied whichever one changed. Setting the sliders runs
        /// Slider_ValueChanged, which writes the same values back to the model.
        /// </summary>
        private void DuckerData_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.slider_threshold.Value = this.DuckerData.DuckerParam.ThresHold.Value;
            this.slider_release.Value = this.DuckerData.DuckerParam.ReleaseTime.Value;
            this.slider_depth.Value = this.DuckerData.DuckerParam.Depth.Value;
            this.slider_attack.Value = this.DuckerData.DuckerParam.AttackTime.Value;
            this.slider_hold.Value = this.DuckerData.DuckerParam.HoldTime.Value;

            this.txt_threshold.Value = this.DuckerData.DuckerParam.ThresHold.Value;
            this.txt_release.Value = this.DuckerData.DuckerParam.ReleaseTime.Value;
            this.txt_depth.Value = this.DuckerData.DuckerParam.Depth.Value;
            this.txt_attack.Value = this.DuckerData.DuckerParam.AttackTime.Value;
            this.txt_hold.Value = this.DuckerData.DuckerParam.HoldTime.Value;

            this.chk_bypass.IsChecked = this.DuckerData.DuckerParam.Bypass.Value;
        }

        private void Reduction_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.meter2.Value = this.DuckerData.DuckerParam.Reduction.Value / 100;
            this.meter_Reduction.Value = DuckerData.DuckerParam.Reduction.Value / 100;
        }

        /// <summary>
        /// Switches back to local mode and rebuilds all three panels from the current model.
        /// </summary>
        private void InitDuckerGains()
        {
            rad_local.IsChecked = true;
            // The local/other selector is shown only when the module has both Dante and a double
            // DSP.
            this.pnl_sel.Visibility = ModuleConfig.ModuleInfo.IsHaveDante && ModuleConfig.ModuleInfo.IsHaveDoubleDsp ? Visibility.Visible : Visibility.Collapsed; 
            // The panels are cleared before being refilled in index order, so child i of each
            // panel is channel i and no row is added twice.
            this.pnl_pagingName.Children.Clear();
            this.pnl_BackgroudInput.Children.Clear();
            this.pnl_pagingInput.Children.Clear();
            // RouterValue is read once, so exactly the row it names starts checked. A value of 32
            // or more leaves every row unchecked.
            var router = this.DuckerData.RouterValue.Value;
            for (int i = 0; i < 32; i++)
            {
                if (i < this.DuckerData.InputChanName.Length)
                    textBlocksNames[i].Text = this.DuckerData.InputChanName[i].Value;
                duckerGains[i].Bypass = i < this.DuckerData.MixerValues.Length ? this.DuckerData.MixerValues[i] : null;
                duckerGains[i].MixGain = i < this.DuckerData.MixerValues.Length ? this.DuckerData.MixerGains[i] : null;
                pagingChks[i].IsChecked = router == i;
                // Start in local mode: only the first InChnnNum rows are visible.
                duckerGains[i].Visibility = i < ModuleConfig.ModuleInfo.InChnnNum 
                    ? Visibility.Visible
                    : Visibility.Collapsed;
                pagingChks[i].Visibility = i < ModuleConfig.ModuleInfo.InChnnNum
                    ? Visibility.Visible
                    : Visibility.Collapsed;
                textBlocksNames[i].Visibility = i < ModuleConfig.ModuleInfo.InChnnNum
                    ? Visibility.Visible
                    : Visibility.Collapsed;

                pnl_BackgroudInput.Children.Add(duckerGains[i]);
                pnl_pagingInput.Children.Add(pagingChks[i]);
                pnl_pagingName.Children.Add(textBlocksNames[i]);
            }
        }

        /// <summary>
        /// Every label reads its table at LanguageString.Language.Code. The bypass button shows
        /// StrAction when checked and StrBypass when unchecked.
        /// </summary>
        public override void LanguageChanged()
        {
            this.rad_local.Content = LanguageString.Language.StrLocal[LanguageString.Language.Code];
            this.TitleName = LanguageString.Language.StrDucker[LanguageString.Language.Code];
            this.lbl_attack.Text = LanguageString.Language.StrAttack[LanguageString.Language.Code];
            this.lbl_hold.Text = LanguageString.Language.StrHold[LanguageString.Language.Code];
            this.lbl_depth.Text = LanguageString.Language.Depth[LanguageString.Language.Code];
            this.lbl_reduction.Text = LanguageString.Language.Reduction[LanguageString.Language.Code];
            this.lbl_backgroundInput.Text = LanguageString.Language.BackgroundInput[LanguageString.Language.Code];
            this.lbl_pagingInput.Text = LanguageString.Language.PagingInput[LanguageString.Language.Code];
            this.lbl_release.Text = LanguageString.Language.StrRelease[LanguageString.Language.Code];
            this.lbl_threshold.Text = LanguageString.Language.StrThreshold[LanguageString.Language.Code];
            this.btn_reset.Content = LanguageString.Language.StrReset[LanguageString.Language.Code];
            this.chk_bypass.Content = LanguageString.Language.StrBypass[LanguageString.Language.Code];
            this.chk_bypass.CheckedText = LanguageString.Language.StrAction[LanguageString.Language.Code];
            this.chk_bypass.UnCheckedText = LanguageString.Language.StrBypass[LanguageString.Language.Code];
            this.lbl_duckingControl.Content = LanguageString.Language.DuckerController[LanguageString.Language.Code];

            // Each row's gain control updates its own text.
            for (int i = 0; i < 32; i++)
                duckerGains[i].LanguageChanged();
        }

        /// <summary>
        /// Before UpdataParamer has run once, UpDownBtmSource is still null, and the meter gets
        /// null.
        /// </summary>
        public override void GetBtmSource()
        {
            this.meter_Reduction.BitmapSourceList = this.UpDownBtmSource;
        }
    }
}
