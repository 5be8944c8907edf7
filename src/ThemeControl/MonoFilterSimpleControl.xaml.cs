/*
 * Edits one mono high-pass or low-pass filter held in a MonoFilter object. The frequency is set
 * with a slider and a number box, the filter type with three mode radio buttons, the order with
 * eight order radio buttons, and there is a bypass switch. initParam binds the object and calls
 * UpdataParam. UpdataParam detaches the control handlers, subscribes to the PropertyChanged of the
 * parameter values, loads their ranges and values into the controls, and then reattaches the
 * handlers. After that, user edits flow into the parameter, and any change to a watched value
 * redraws every control through SetValueChanged.
 */
using System;
using System.Collections.Generic;

namespace VelteTor.ThemeControl
{
    using System;
    using System.Collections.Generic;
    using CustomControl;
    using System.ComponentModel;
    using Tiger.bas.DspParams;
    using VelteTor.LanguageString;
    using System.Windows.Controls;
    using System.Windows;

    /// <summary>
    /// MonoFilterSimpleControl.xaml 的交互逻辑
    /// </summary>
    public partial class MonoFilterSimpleControl
    {
        public MonoFilter MonoFilterParam { get; set; }
        List<RadioButton> radButtons;
        /// <summary>
        /// Chooses between the high-pass and low-pass caption and the radio group name.
        /// </summary>
        bool IsHighMono = true;
        public MonoFilterSimpleControl()
        {
            InitializeComponent();

            init();
        }

        private void init()
        {
            // Marks on the slider scale, from 20 Hz to 20 kHz.
            slider_freq.DividedPoints = new int[] { 20, 50, 100, 200, 500, 1000, 2000, 5000, 10000, 20000 };
            chk_bypass.ValueIsInvert = true;

            // A button's position in this list is its order value. UpdataParam tags each button
            // with its index, and Rad_Checked writes that tag into FOrder.
            radButtons = new List<RadioButton>()
            {
                radbtn1,
                radbtn2, radbtn3, radbtn4,
                radbtn5,
                radbtn6,
                radbtn7,
                radbtn8
            };
        }

        private void Slider_freq_ValueChanged(object sender, EventArgs e)
        {
            // Only the slider writes the frequency into the parameter; edits in the number box
            // reach it by moving the slider.
            MonoFilterParam.Freq.Value = System.Convert.ToUInt16(slider_freq.Value);
        }

        private void Txt_freq_ValueChanged(object sender, EventArgs e)
        {
            // Moving the slider raises its ValueChanged, which then stores the value.
            this.slider_freq.Value = (int)this.txt_freq.Value;
        }
        private void Rad_Mode_Checked(object sender, RoutedEventArgs e)
        {
            // Ignored until initParam has bound a parameter object.
            if (this.MonoFilterParam == null) return;
            RadioButton radioButton = (RadioButton)sender;
            if (radioButton.Equals(this.rad_btws))
            {
                this.MonoFilterParam.FType.Value = 0;
            }
            else if (radioButton.Equals(this.rad_bsl))
            {
                this.MonoFilterParam.FType.Value = 1;
            }
            else if (radioButton.Equals(this.rad_lnkrly))
            {
                // Choosing mode 2 turns an even order into the next odd one, for example 0 becomes
                // 1 or 2 becomes 3, to match the buttons SetValueChanged leaves enabled.
                this.MonoFilterParam.FType.Value = 2;
                if (this.MonoFilterParam.FOrder.Value % 2 < 1)
                    this.MonoFilterParam.FOrder.Value = this.MonoFilterParam.FOrder.Value + 1;
            }
        }

        private void Rad_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton radioButton = (RadioButton)sender;
            if (this.MonoFilterParam != null)
                this.MonoFilterParam.FOrder.Value = int.Parse(((RadioButton)sender).Tag.ToString());
        }

        public void initParam(MonoFilter monoFilter,bool _IsHighMono)
        {
            this.MonoFilterParam = monoFilter;
            this.IsHighMono = _IsHighMono;
            foreach (var item in radButtons)
            {
                // Separate group names keep the order buttons of a high-pass instance and a
                // low-pass instance from unchecking each other.
                item.GroupName = _IsHighMono ? "HighPass" : "LowPass";
            }
            this.UpdataParam();
        }

        public void LanguagedChanged()
        {
            // All three texts are the same caption, so the switch shows one label in both states.
            this.chk_bypass.Content = this.IsHighMono ? VelteTor.LanguageString.Language.StrHighPass[VelteTor.LanguageString.Language.Code] : VelteTor.LanguageString.Language.StrLowPass[VelteTor.LanguageString.Language.Code];
            this.chk_bypass.CheckedText = this.IsHighMono ? VelteTor.LanguageString.Language.StrHighPass[VelteTor.LanguageString.Language.Code] : VelteTor.LanguageString.Language.StrLowPass[VelteTor.LanguageString.Language.Code];
            this.chk_bypass.UnCheckedText = this.IsHighMono ? VelteTor.LanguageString.Language.StrHighPass[VelteTor.LanguageString.Language.Code] : VelteTor.LanguageString.Language.StrLowPass[VelteTor.LanguageString.Language.Code];

            // The string holds comma-separated mode names in the order 0, 1, 2, matching rad_btws,
            // rad_bsl and rad_lnkrly. It needs at least three entries.
            string[] dataStr = VelteTor.LanguageString.Language.StrDICCData[VelteTor.LanguageString.Language.Code].Split(',');
            this.rad_btws.Content = dataStr[0];
            this.rad_bsl.Content = dataStr[1];
            this.rad_lnkrly.Content = dataStr[2];
            this.lbl_freq.Text = VelteTor.LanguageString.Language.StrFreq[VelteTor.LanguageString.Language.Code] + "(Hz)";
        }
                
        /// <summary>
        /// Every handler is removed before it is added again, so repeated calls, for example after
        /// rebinding, leave exactly one subscription per event.
        /// </summary>
        public void UpdataParam()
        {
            if (this.MonoFilterParam != null)
            {
                for (int i = 0; i < radButtons.Count; i++)
                {
                    radButtons[i].Tag = i;
                    radButtons[i].Checked -= this.Rad_Checked;
                }
                rad_btws.Checked -= this.Rad_Mode_Checked;
                rad_bsl.Checked -= this.Rad_Mode_Checked;
                rad_lnkrly.Checked -= this.Rad_Mode_Checked;
                txt_freq.ValueChanged -= this.Txt_freq_ValueChanged;
                slider_freq.ValueChanged -= this.Slider_freq_ValueChanged;
                MonoFilterParam.Freq.PropertyChanged -= Value_PropertyChanged;
                MonoFilterParam.FType.PropertyChanged -= Value_PropertyChanged;
                MonoFilterParam.FOrder.PropertyChanged -= Value_PropertyChanged;
                MonoFilterParam.ByPass.PropertyChanged -= Value_PropertyChanged;

                MonoFilterParam.Freq.PropertyChanged += Value_PropertyChanged;
                MonoFilterParam.FType.PropertyChanged += Value_PropertyChanged;
                MonoFilterParam.FOrder.PropertyChanged += Value_PropertyChanged;
                MonoFilterParam.ByPass.PropertyChanged += Value_PropertyChanged;

                slider_freq.Maximum = MonoFilterParam.Freq.max;
                slider_freq.Minimum = MonoFilterParam.Freq.min;                
                txt_freq.MaxValue = MonoFilterParam.Freq.max;
                txt_freq.MinValue = MonoFilterParam.Freq.min;
                // Values are loaded while the control handlers are detached, so filling the
                // controls does not write back into the parameter.
                this.SetValueChanged();
                for (int i = 0; i < radButtons.Count; i++)
                {
                    radButtons[i].Tag = i;
                    radButtons[i].Checked += this.Rad_Checked;
                }
                rad_btws.Checked += this.Rad_Mode_Checked;
                rad_bsl.Checked += this.Rad_Mode_Checked;
                rad_lnkrly.Checked += this.Rad_Mode_Checked;
                txt_freq.ValueChanged += this.Txt_freq_ValueChanged;
                slider_freq.ValueChanged += this.Slider_freq_ValueChanged;
            }
        }

        public void SetValueChanged()
        {
            this.slider_freq.Value = MonoFilterParam.Freq.Value;
            this.txt_freq.Value = MonoFilterParam.Freq.Value;

            bool isOrderEnabled = !(this.MonoFilterParam.FType.Value == 2);//linkwitz时禁用阶数按钮
            // Only list positions 0, 2, 4 and 6 change state, so in mode 2 only the odd orders can
            // still be chosen.
            for (int i = 0; i < radButtons.Count; i+=2)
            {
                radButtons[i].IsEnabled = isOrderEnabled;
            }
            this.rad_btws.IsChecked = this.MonoFilterParam.FType.Value == 0;
            this.rad_bsl.IsChecked = this.MonoFilterParam.FType.Value == 1;
            this.rad_lnkrly.IsChecked = this.MonoFilterParam.FType.Value == 2;
            // FOrder is used directly as a list index, so it must be between 0 and 7.
            this.radButtons[this.MonoFilterParam.FOrder.Value].IsChecked = true;
            this.chk_bypass.Value = this.MonoFilterParam.ByPass;
        }

        /// <summary>
        /// A change to any of the four watched values (frequency, type, order, bypass) redraws the
        /// whole control.
        /// </summary>
        private void Value_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.SetValueChanged();
        }
    }
}
