/*
 * A WPF user control that shows and edits one channel's automatic-mixer settings: priority, gain,
 * the auto-mix switch and two level meters. Assigning a non-null CamParam calls UpdataParam, which
 * rewires change handlers on the parameter objects, copies their ranges into the controls and
 * pushes the current values to the screen. Edits flow back the other way: the gain box drives the
 * slider, the slider writes Gain, and the priority box or up/down button writes Priority.
 * InputChanName must be set before CamParam, because UpdataParam dereferences it.
 */
namespace VelteTor.ThemeControl
{
    using System.Windows.Controls;
    using System.ComponentModel;
    using Tiger.bas;
    using DspParams = Tiger.bas.DspParams;
    using NetData = Tiger.bas.NetData;
    using VelteTor.CustomControl;

    /// <summary>
    /// AutoChnnMixer.xaml 的互動邏輯
    /// </summary>
    public partial class AutoChnnMixer : UserControl
    {
        /// <summary>自動混波單聲道單元值改變</summary>
        public event System.EventHandler ValueChanged;

        public NetData.NotifyValue<string> InputChanName { get; set; }

        /// <summary>
        /// Repeats priority steps while the up/down button is held; it is stopped when the button
        /// is released.
        /// </summary>
        private System.Windows.Forms.Timer Timer;

        /// <summary>
        /// Step direction, copied from the button's IsUp on every press or release.
        /// </summary>
        private bool isAdd = false;

        private DspParams.ChanAutoMixer_t _CamParam;

        public DspParams.ChanAutoMixer_t CamParam
        {
            get
            {
                return _CamParam;
            }

            set
            {
                _CamParam = value;
                // Assigning null only stores it; the controls and handlers are left as they were.
                if (_CamParam != null)
                    UpdataParam();
            }
        }

        /// <summary>
        /// Gates every meter refresh; it is false by default, so meters stay unchanged until a
        /// caller sets it.
        /// </summary>
        public bool isChangedMeter = false;

        public AutoChnnMixer()
        {
            this.InitializeComponent();
            this.init();
        }

        /// <summary>初始化</summary>
        private void init()
        {
            this.slider_gain.ValueChanged += Slider_gain_ValueChanged;
            this.txt_gain.ValueChanged += Txt_ValueChanged;
            this.txt_pr.ValueChanged += Txt_ValueChanged;

            this.Timer = new System.Windows.Forms.Timer();
            // 200 ms between repeats.
            this.Timer.Interval = 200;
            this.Timer.Enabled = false;
            this.Timer.Stop();
            this.Timer.Tick += this.Timer_Tick;

            this.numDownUp.MousePressedChanged += this.NumDownUp_MousePressedChanged;
        }

        /// <summary>上下按鈕按壓時改變值</summary>
        private void NumDownUp_MousePressedChanged(object sender, System.EventArgs e)
        {
            var obj = (NumberUpDown)sender;
            this.isAdd = obj.IsUp;
            if (obj.IsPressed)
            {
                // Steps once immediately so a short click still changes the value by one; held for
                // 450 ms, the priority moves 1 + 2 ticks = 3 steps.
                this.ChangedPR();
                this.Timer.Enabled = true;
                this.Timer.Start();
            }
            else
            {
                this.Timer.Enabled = false;
                this.Timer.Stop();
            }
        }

        /// <summary>改變優先權</summary>
        private void ChangedPR()
        {
            // Adds or subtracts exactly one; no range check is applied here.
            this.CamParam.Priority.Value += System.Convert.ToInt16(this.isAdd ? 1 : -1);
        }

        /// <summary>等候時間到執行功能</summary>
        private void Timer_Tick(object sender, System.EventArgs e)
        {
            this.ChangedPR();
        }

        /// <summary>優先權與增益值改變</summary>
        private void Txt_ValueChanged(object sender, System.EventArgs e)
        {
            var obj = (customTextBox)sender;
            // The gain box sets the slider rather than CamParam, so the write to Gain happens in
            // Slider_gain_ValueChanged; the (int) cast drops any fraction.
            if (obj.Equals(this.txt_gain))
                this.slider_gain.Value = (int)obj.Value;
            else
                this.CamParam.Priority.Value = System.Convert.ToInt16(obj.Value);
        }

        /// <summary>滑動增益</summary>
        private void Slider_gain_ValueChanged(object sender, System.EventArgs e)
        {
            // Convert.ToInt16 throws if the slider value is outside the Int16 range.
            this.CamParam.Gain.Value = System.Convert.ToInt16(this.slider_gain.Value);
        }

        /// <summary>更新資料</summary>
        public void UpdataParam()
        {
            // Handlers are removed before being added, so calling this again on the same objects
            // does not attach them twice; removing one that is absent does nothing.
            this.InputChanName.PropertyChanged -= Value_PropertyChanged;
            this.CamParam.MixInMeter.PropertyChanged -= MixInMeterValue_PropertyChanged;
            this.CamParam.MixGainMeter.PropertyChanged -= MixInMeterValue_PropertyChanged;
            this.CamParam.Priority.PropertyChanged -= Value_PropertyChanged;
            this.CamParam.Gain.PropertyChanged -= Value_PropertyChanged;
            this.CamParam.AutoMix.PropertyChanged -= Value_PropertyChanged;

            this.InputChanName.PropertyChanged += Value_PropertyChanged;
            this.CamParam.MixInMeter.PropertyChanged += MixInMeterValue_PropertyChanged;
            this.CamParam.MixGainMeter.PropertyChanged += MixInMeterValue_PropertyChanged;
            this.CamParam.Priority.PropertyChanged += Value_PropertyChanged;
            this.CamParam.Gain.PropertyChanged += Value_PropertyChanged;
            this.CamParam.AutoMix.PropertyChanged += Value_PropertyChanged;

            // meter2 uses the raw range, while meter_level below uses hundredths; a raw max of
            // 1200 gives 12.
            this.meter2.Maximum = this.CamParam.MixInMeter.max;
            this.meter2.Minimum = this.CamParam.MixInMeter.min;

            this.meter_level.MaxValue = this.CamParam.MixInMeter.max / 100;
            this.meter_level.MinValue = this.CamParam.MixInMeter.min / 100;

            this.meter_level.Value = this.CamParam.MixInMeter.Value / 100;

            this.txt_pr.MaxValue = this.CamParam.Priority.max;
            this.txt_pr.MinValue = this.CamParam.Priority.min;

            this.slider_gain.Maximum = this.CamParam.Gain.max;
            this.slider_gain.Minimum = this.CamParam.Gain.min;

            this.chk_mix.Value = this.CamParam.AutoMix;

            // Pushes the values to the controls, then forces one meter redraw by calling the
            // handler directly with null arguments.
            this.SetValueChanged();
            this.MixInMeterValue_PropertyChanged(null, null);
        }

        /// <summary>設置Meter 表</summary>
        public void SetMeterSource(System.Collections.Generic.Dictionary<int, System.Windows.Media.Imaging.BitmapSource> btmSource)
        {
            this.meter_level.BitmapSourceList = btmSource;
        }

        /// <summary>value源有變化就更新值</summary>
        private void Value_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.SetValueChanged();
        }

        /// <summary>Meter輸入改變就更新meter 表</summary>
        private void MixInMeterValue_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!this.isChangedMeter)
                return;
            // BeginInvoke queues the update onto the control's dispatcher thread and returns
            // without waiting, so this handler can be reached from any thread.
            this.Dispatcher.BeginInvoke((System.Action)(() =>
                {
                    // The label shows the localized word for gain followed by MixGainMeter divided
                    // by 100.
                    this.txtBlock_gain.Text = LanguageString.Language.StrGain[LanguageString.Language.Code] + ":" + (this.CamParam.MixGainMeter.Value / 100).ToString();
                    this.meter_level.Value = this.CamParam.MixInMeter.Value / 100;
                    // Raw value, matching the unscaled range set in UpdataParam.
                    this.meter2.Value = this.CamParam.MixInMeter.Value;
                }));
        }

        /// <summary>設置值改變</summary>
        public void SetValueChanged()
        {
            this.lbl_chnn_name.Text = this.InputChanName.Value;

            this.txt_pr.Value = this.CamParam.Priority.Value;
            this.slider_gain.Value = this.CamParam.Gain.Value;
            this.txt_gain.Value = this.CamParam.Gain.Value;
            this.chk_mix.IsChecked = this.CamParam.AutoMix.Value;
            // Raised with null arguments after every refresh, including refreshes caused by
            // parameter changes, not only by user edits.
            this.ValueChanged?.Invoke(this, null);
        }

        /// <summary>更改語系</summary>
        public void LanguageChanged()
        {
            // This can run before CamParam is assigned; only the gain label depends on it.
            if (this.CamParam != null)
                this.txtBlock_gain.Text = LanguageString.Language.StrGain[LanguageString.Language.Code] + ":" + (this.CamParam.MixGainMeter.Value / 100).ToString();
            this.chk_mix.Content = LanguageString.Language.StrAuto[LanguageString.Language.Code];
            this.chk_mix.CheckedText = LanguageString.Language.StrAuto[LanguageString.Language.Code];
            this.chk_mix.UnCheckedText = LanguageString.Language.StrAuto[LanguageString.Language.Code];
        }
    }
}
