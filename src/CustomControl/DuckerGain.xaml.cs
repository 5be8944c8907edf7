/*
 * Ties a gain slider and a numeric text box to a NotifyValue<short>, and a bypass check control to
 * a NotifyValue<bool>, keeping both sides in step. User edits flow from the text box to the slider
 * and then into MixGain.Value. PropertyChanged from the bound values pushes model changes back
 * into the controls. Slider_ValueChanged writes through MixGain, so MixGain must be assigned
 * before the slider can move.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Tiger.bas.NetData;
using VelteTor.Diagram;
using VelteTor.Core;
using VelteTor.LanguageString;

namespace VelteTor.CustomControl
{
    /// <summary>
    /// DuckerGain.xaml 的交互逻辑
    /// </summary>
    public partial class DuckerGain : UserControl
    {
        NotifyValue<bool> _Bypass;
        NotifyValue<short > _gain;
        public DuckerGain()
        {
            InitializeComponent();
            gr.MarkValues = new int[] { -72, -60, -48, -36, -24, -12, 0, 12 };
            (txt_gain as customTextBox).ValueChanged += new EventHandler(Txt_gain_ValueChanged);
            slider.ValueChanged += new System.Windows.RoutedPropertyChangedEventHandler<double>(  Slider_ValueChanged);
        }

        void Slider_ValueChanged(object sender, System.Windows.RoutedPropertyChangedEventArgs<double> e)
        {
            // Convert.ToInt16 rounds to nearest with ties to even, so 12.5 becomes 12 and 13.5
            // becomes 14.
            MixGain.Value = Convert.ToInt16(slider.Value);
        }

        void Txt_gain_ValueChanged(object sender, EventArgs e)
        {
            // The text box never writes the model itself; moving the slider raises
            // Slider_ValueChanged, which stores the value in MixGain.
            slider.Value = txt_gain.Value;
        }



        public NotifyValue<bool> Bypass
        {
            set
            {
                // Detach from the previous value first so it no longer drives this control after
                // being replaced.
                if (_Bypass != null)
                { _Bypass.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(_Bypass_PropertyChanged); }
                _Bypass = value;
                if (_Bypass != null)
                {
                    // Removing before adding keeps a single subscription when the same instance is
                    // assigned again.
                    _Bypass.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(_Bypass_PropertyChanged);
                    _Bypass.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(_Bypass_PropertyChanged);
                    chk_bypass.Value = value;
                }
            }
            get
            {
                return _Bypass;
            }
        }

        void _Bypass_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            chk_bypass.IsChecked = Bypass.Value;
        }

        public NotifyValue<short> MixGain
        {
            set
            {
                if (_gain != null)
                { _gain.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(_gain_PropertyChanged); }
                _gain = value;
                if (_gain != null)
                {
                    _gain.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(_gain_PropertyChanged);
                    _gain.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(_gain_PropertyChanged);
                    // The range is copied before the value so both controls accept it; setting
                    // slider.Value also fires Slider_ValueChanged, which writes the same value
                    // back to _gain.
                    slider.Maximum = _gain.max;
                    slider.Minimum = _gain.min;
                    slider.Value = _gain.Value;
                    txt_gain.MaxValue = _gain.max;
                    txt_gain.MinValue = _gain.min;
                    txt_gain.Value = _gain.Value;
                }
            }
            get
            {
                return _gain;
            }
        }

        void _gain_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The slider update feeds back into MixGain with the value it already holds.
            slider.Value = MixGain.Value;
            txt_gain.Value = MixGain.Value;
        }

        public void LanguageChanged()
        {
            // Labels are looked up by Language.Code, so this must be called again whenever the
            // code changes.
            chk_bypass.UnCheckedText = VelteTor.LanguageString.Language.StrOFF[VelteTor.LanguageString.Language.Code];
            chk_bypass.CheckedText = VelteTor.LanguageString.Language.StrON[VelteTor.LanguageString.Language.Code];
        }
    }
}
