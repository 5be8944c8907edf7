/*
 * Code-behind for one input channel strip. It keeps gain, mute, the bypass checkboxes, phantom,
 * name and two meters in step with an InputViewData. When the channel belongs to a DcaViewData
 * whose ChanType is 2, gain and mute go to that group's parameters instead. Setting ViewData moves
 * the PropertyChanged handlers to the new data, then UpdataParamer pushes every value and looks up
 * the group. Later changes come back through the handlers, and gain, mute and group updates are
 * queued on the dispatcher by InpDatatAndDcaChanged. Meter readings are clamped to the range held
 * in conf.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Tiger.bas.DspParams;
using Tiger.bas.Manager;
using VelteTor.Configuration;
using VelteTor.CustomControl;
using VelteTor.Dialogs;
using VelteTor.LanguageString;
using VelteTor.Service;
using VelteTor.View.ViewData;
using System.Windows.Input;
using Tiger.bas.NetData;

namespace VelteTor.View
{
    /// <summary>
    /// InputView.xaml 的交互逻辑
    /// </summary>
    public partial class InputView : BaseView
    {
        /// <summary>
        /// Set only by DisplayDanteChnn in this class.
        /// </summary>
        public bool IsDanteChnn = false;

        private List<MenuItem> groupList;
        /// <summary>
        /// Backing field; change it only through MyDcaViewData so the group handlers move with it.
        /// </summary>
        private DcaViewData _MyDcaViewData;
        /// <summary>
        /// Meter bounds parsed from InMeterConf and sorted ascending, so conf[0] is the minimum and
        /// the last entry the maximum whatever the config order; e.g. "0,-60,-20" becomes
        /// [-60,-20,0], a range of -60 to 0.
        /// </summary>
        private List<float> conf = new List<float>();

        public InputView()
        {
            InitializeComponent();
            // Runs after InitializeComponent because it touches the named XAML controls.
            init();
        }

        private void init()
        {
            // Applying a group setting can change membership, so the group is found again when
            // this event fires.
            GroupSetting.GroupApplyEvent += GroupSetFrom_GroupApplyEvent;     
            String[] confListStr = DeviceConfig.SysConfig.InMeterConf.ToString().Split(',');
            for (int i = 0; i < confListStr.Length; i++)
            {
                // float.Parse uses the current culture and throws on any item that is not a
                // number, an empty one included.
                conf.Add(float.Parse(confListStr[i]));
            }
            conf.Sort();

            chk_eq.ValueIsInvert = true;
            chk_exp.ValueIsInvert = true;
            chk_comp.ValueIsInvert = true;
            chk_agc.ValueIsInvert = true;

            // Both text boxes share one handler, and so do both menu items; the handlers tell the
            // sources apart by sender.
            txt_gain.ValueChanged += Txt_ValueChanged;
            txt_name.ValueChanged += Txt_ValueChanged;
            slider_gain.ValueChanged += Slider_gain_ValueChanged;
            item_copy.Click += Item_Click;
            item_paste.Click += Item_Click;

            // These menu items stay hidden here, though LanguageChanged still sets their headers.
            item_group_del.Visibility = Visibility.Collapsed;
            item_group.Visibility = Visibility.Collapsed;
            item_dca.Visibility = Visibility.Collapsed;
            item_dca_del.Visibility = Visibility.Collapsed;
        }

        private void GroupSetFrom_GroupApplyEvent(object sender, EventArgs e)
        {
            MyDcaViewData = GetMyDcaViewData();
            // Null arguments are fine: the meter handler ignores them and only re-reads InputData.
            MeterValue_PropertyChanged(null, null);
        }

        public DcaViewData MyDcaViewData
        {
            get { return _MyDcaViewData; }
            // Detaches from the old group's Mute and Gain before attaching to the new one, so only
            // the current group refreshes this strip; null means the channel is not grouped.
            set
            {
                if (_MyDcaViewData != null)
                {
                    _MyDcaViewData.DcAerParam.Mute.PropertyChanged -= GroupValue_PropertyChanged;
                    _MyDcaViewData.DcAerParam.Gain.PropertyChanged -= GroupValue_PropertyChanged;
                }
                _MyDcaViewData = value;
                if (_MyDcaViewData != null)
                {
                    _MyDcaViewData.DcAerParam.Mute.PropertyChanged += GroupValue_PropertyChanged;
                    _MyDcaViewData.DcAerParam.Gain.PropertyChanged += GroupValue_PropertyChanged;
                }
                UpdateDcaView();
            }
        }

        private void UpdateDcaView()
        {
            // GroupID is the group's ChanNumber + 1 and 0 when ungrouped; a group with ChanNumber
            // 2 gives GroupID 3 and colour groupColorList[3], so the list needs an entry for every
            // GroupID.
            if (MyDcaViewData != null)
                slider_gain.GroupID = MyDcaViewData.ChanNumber + 1;
            else
                slider_gain.GroupID = 0;

            slider_gain.GroupColor = groupColorList[slider_gain.GroupID];

            InpDatatAndDcaChanged();
        }

        private void InpDatatAndDcaChanged()
        {
            // BeginInvoke queues the update on the UI thread and returns at once, so callers on
            // other threads are served, but the controls change only later.
            Dispatcher.BeginInvoke(new System.Action(() =>
            {
                // Read when the action runs, so it matches the DCA link at that moment.
                bool hasGroup = MyDcaViewData != null;
                slider_gain.Maximum = hasGroup ? MyDcaViewData.DcAerParam.Gain.max : InputData.ChanGain.max;
                slider_gain.Minimum = hasGroup ? MyDcaViewData.DcAerParam.Gain.min : InputData.ChanGain.min;
                slider_gain.Value = hasGroup ? MyDcaViewData.DcAerParam.Gain.Value : InputData.ChanGain.Value;

                // The checkbox gets the parameter object itself, not its Value, as the bypass
                // checkboxes do.
                chk_mute.Value = hasGroup ? MyDcaViewData.DcAerParam.Mute : InputData.Mute;

                txt_gain.MaxValue = hasGroup ? MyDcaViewData.DcAerParam.Gain.max : InputData.ChanGain.max;
                txt_gain.MinValue = hasGroup ? MyDcaViewData.DcAerParam.Gain.min : InputData.ChanGain.min;
                txt_gain.Value = hasGroup ? MyDcaViewData.DcAerParam.Gain.Value : InputData.ChanGain.Value;
            }));
        }

        public void Selected_Changed()
        {
            // Callers must invoke this after IsSelected changes; nothing here watches it.
            bor.BorderBrush = IsSelected ? SelBorder : unSelBorder;
        }

        private void Slider_gain_ValueChanged(object sender, EventArgs e)
        {
            // The slider writes to the group gain when linked, else to the channel gain.
            // Convert.ToInt32 rounds half to even: 2.5 gives 2 and 3.5 gives 4.
            if (MyDcaViewData == null)
                InputData.ChanGain.Value = Convert.ToInt32(slider_gain.Value);
            else
                MyDcaViewData.DcAerParam.Gain.Value = Convert.ToInt32(slider_gain.Value);
        }

        private void Txt_ValueChanged(object sender, EventArgs e)
        {
            // The cast throws if a handler is attached to anything but a customTextBox.
            customTextBox txt = (customTextBox)sender;
            if (txt.Equals(txt_name))
                InputData.ChanName.Value = txt.TextValue;
            else
            {
                // Gain text is not written to a parameter here but set on the slider; the (int)
                // cast truncates toward zero, so -3.7 becomes -3.
                slider_gain.Value = (int)txt.Value;
            }
        }

        public override ViewData.IViewData ViewData
        {
            get
            {
                return InputData;
            }
            set
            {
                // Handlers are detached from the old data before it is replaced, so the old data
                // stops driving this view. The cast below throws for anything that is not
                // InputViewData, and null leaves the view unbound with no refresh.
                if (InputData != null)
                    UnRegisterEvent();

                InputData = (InputViewData)value;
                if (InputData != null)
                {
                    RegisterEvent();
                    UpdataParamer();


                }

            }
        }

        /// <summary>
        /// Must stay an exact mirror of RegisterEvent, or handlers stay attached to old data. It
        /// dereferences InputData, so call it only while that is set.
        /// </summary>
        public void UnRegisterEvent()
        {
            InputData.Mute.PropertyChanged -= Value_PropertyChanged;
            InputData.AgcBypass.PropertyChanged -= Value_PropertyChanged;
            InputData.CommpressBypass.PropertyChanged -= Value_PropertyChanged;
            InputData.EqualizerBypass.PropertyChanged -= Value_PropertyChanged;
            InputData.ExpanderBypass.PropertyChanged -= Value_PropertyChanged;
            InputData.Phant.PropertyChanged -= Value_PropertyChanged;
            InputData.MeterValue.PropertyChanged -= MeterValue_PropertyChanged;
            InputData.ChanName.PropertyChanged -= Value_PropertyChanged;
            InputData.ChanGain.PropertyChanged -= Value_PropertyChanged;
            InputData.ShowTip.PropertyChanged -= ShowTip_PropertyChanged;
        }

        public void RegisterEvent()
        {
            InputData.Mute.PropertyChanged += Value_PropertyChanged;
            InputData.AgcBypass.PropertyChanged += Value_PropertyChanged;
            InputData.CommpressBypass.PropertyChanged += Value_PropertyChanged;
            InputData.EqualizerBypass.PropertyChanged += Value_PropertyChanged;
            InputData.ExpanderBypass.PropertyChanged += Value_PropertyChanged;
            InputData.Phant.PropertyChanged += Value_PropertyChanged;
            InputData.MeterValue.PropertyChanged += MeterValue_PropertyChanged;
            InputData.ChanName.PropertyChanged += Value_PropertyChanged;
            InputData.ChanGain.PropertyChanged += Value_PropertyChanged;
            InputData.ShowTip.PropertyChanged += ShowTip_PropertyChanged;
        }

        private void ShowTip_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Hides with Hidden, which keeps the layout space, whereas UpdataParamer uses
            // Collapsed.
            lbl_meter.Visibility = InputData.ShowTip.Value ? Visibility.Visible : Visibility.Hidden;
        }

        private void MeterValue_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Dispatcher.BeginInvoke(new System.Action(() =>
            {
                // meter2 gets the raw reading against MeterValue's own range. meter and the label
                // are clamped to conf: with conf [-60..0], -72 shows "-60", and -12.6 shows "-13"
                // (Floor) with the meter at -12.6.
                meter2.Value = InputData.MeterValue.Value;
                if (InputData.MeterValue.Value < conf[0])
                {
                    lbl_meter.Text = conf[0].ToString();
                    meter.Value = conf[0];
                }
                else if (InputData.MeterValue.Value > conf[conf.Count - 1])
                {
                    lbl_meter.Text = conf[conf.Count - 1].ToString();
                    meter.Value = conf[conf.Count - 1];
                }
                else
                {
                    lbl_meter.Text = Math.Floor(InputData.MeterValue.Value).ToString();
                    meter.Value = InputData.MeterValue.Value;
                }
            }));
        }

        private void Value_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Every if is checked in turn, not as else-if; each sender matches at most one
            // parameter.
            INotifyValue value = (INotifyValue)sender;
            if (value.Equals(InputData.AgcBypass))
                chk_agc.Value = InputData.AgcBypass;
            if (value.Equals(InputData.CommpressBypass))
                chk_comp.Value = InputData.CommpressBypass;
            if (value.Equals(InputData.EqualizerBypass))
                chk_eq.Value = InputData.EqualizerBypass;
            if (value.Equals(InputData.ExpanderBypass))
                chk_exp.Value = InputData.ExpanderBypass;
            if (value.Equals(InputData.Phant))
                chk_phant.Value = InputData.Phant;
            if (value.Equals(InputData.ChanName))
                txt_name.TextValue = InputData.ChanName.Value;
            // Gain and mute go through the shared refresh, so while grouped a channel gain change
            // still redraws from the group's values.
            if (value.Equals(InputData.ChanGain) ||
                value.Equals(InputData.Mute))
                InpDatatAndDcaChanged();
        }

        private void GroupValue_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Fires for the current group's Mute or Gain only.
            InpDatatAndDcaChanged();
        }

        public InputViewData InputData { get; set; }

        /// <summary>
        /// Needs InputData set and conf non-empty.
        /// </summary>
        public override void UpdataParamer()
        {
            chk_mute.Value = InputData.Mute;
            chk_agc.Value = InputData.AgcBypass;
            chk_comp.Value = InputData.CommpressBypass;
            chk_eq.Value = InputData.EqualizerBypass;
            chk_exp.Value = InputData.ExpanderBypass;
            chk_phant.Value = InputData.Phant;
            lbl_meter.Visibility = InputData.ShowTip.Value ? Visibility.Visible : Visibility.Collapsed;
            txt_name.TextValue = InputData.ChanName.Value;
            meter2.Maximum = InputData.MeterValue.max;
            meter2.Minimum = InputData.MeterValue.min;
            // The meter ranges are set before the meter refresh below, so the first reading is
            // shown against the right bounds.
            meter.MaxValue = conf[conf.Count - 1];
            meter.MinValue = conf[0];
            // The queued group refresh may later overwrite the chk_mute value set above with the
            // group's mute.
            MyDcaViewData = GetMyDcaViewData();
            MeterValue_PropertyChanged(null, null);
        }

        private DcaViewData GetMyDcaViewData()
        {
            // The number of "DCA" entries in the current device's DspParamDic sets how many groups
            // are scanned. The indexer throws if that key is absent.
            List<BaseParam> gpList = DevManager.CurrentVertex.DspParamDic["DCA"];
            for (int i = 0; i < gpList.Count; i++)
            {
                DcaViewData view = (DcaViewData)ViewDataService.GetViewData(typeof(DcaViewData), i);


                // The first group, by index, that includes this channel and has ChanType 2 wins;
                // if none does, null is returned and the channel's own gain and mute are used.
                if (view.DcAerParam.ChanValueList[InputData.ChanNumber].Value && view.DcAerParam.ChanType.Value == 2)
                {
                    return view;
                }
            }
            return null;
        }

        public void DisplayDanteChnn(bool isDante)
        {
            IsDanteChnn = isDante;
            img_dante.Visibility = isDante ? Visibility.Visible : Visibility.Hidden;
            // Phantom is hidden on Dante channels.
            chk_phant.Visibility = !isDante ? Visibility.Visible : Visibility.Hidden;

            // With IsHaveChangeSound, channel numbers 12 and above also hide phantom, whatever
            // isDante is. InputData must be set.
            if (DeviceConfig.SysConfig.IsHaveChangeSound)
                if (InputData.ChanNumber >= 12)
                    chk_phant.Visibility = Visibility.Hidden;
        }

        public override void LanguageChanged()
        {
            // Each header is looked up by the current language code.
            item_group_del.Header = LanguageString.Language.StrDelGroup[LanguageString.Language.Code];
            item_group.Header = LanguageString.Language.StrAddGroup[LanguageString.Language.Code];
            item_dca.Header = LanguageString.Language.StrAddDCA[LanguageString.Language.Code];
            item_dca_del.Header = LanguageString.Language.StrDelDCA[LanguageString.Language.Code];
            item_copy.Header = LanguageString.Language.StrCopy[LanguageString.Language.Code];
            item_paste.Header = LanguageString.Language.StrPaste[LanguageString.Language.Code];
        }

        private void Item_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            MenuItem item = (MenuItem)sender;
            if (item.Equals(item_copy))
                CopyEvent?.Invoke(FlowViewData, null);
            else if (item.Equals(item_paste))
                PasteEvent?.Invoke(FlowViewData, null);
        }

        public override void KeyRightUpEvent(Key key)
        {
            // Arrow keys are forwarded so the slider adjusts the gain; the left key handler below
            // does the same.
            slider_gain.KeyRightUpEvent(key);
        }

        public override void KeyLeftDownEvent(Key key)
        {
            slider_gain.KeyLeftDownEvent(key);
        }

        public Boolean IsMouseOnSlider()
        {
            // Reports the slider's own mouse-over flag.
            return slider_gain._IsMouseOver;
        }

       

        public override void GetBtmSource()
        {
            // Hands the base class's BtmSource images to the level meter.
            meter.BitmapSourceList = BtmSource;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            // Both text boxes are capped 10 px short of the view's width, recomputed whenever
            // OnRender runs.
            txt_name.MaxWidth = ActualWidth - 10;
            txt_gain.MaxWidth = ActualWidth - 10;

            base.OnRender(drawingContext);
        }

    }
}
