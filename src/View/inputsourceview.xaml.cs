/*
 * Code-behind for an input-channel panel that mirrors one InputSourceViewData onto its controls
 * and writes user edits back. Those controls are the analog/Dante versus test-signal choice, the
 * pink/sine/white generator buttons, knobs and text boxes for frequency, level, sensitivity and
 * timbre, and the voice-change controls. Assigning ViewData runs UpdataParamer, which
 * re-subscribes Value_PropertyChanged to eleven data properties, sets ranges and Dante-dependent
 * enabling, then calls SetValueChanged to push every value into the controls. User actions travel
 * the other way through the Checked, ValueChanged and mouse handlers, which all dereference
 * InputSourceData, so data must be assigned before the user can act.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using VelteTor.LanguageString;
using VelteTor.View.ViewData;
using Tiger.bas;
using Tiger.bas.DspParams;
using System.ComponentModel;
using VelteTor.Configuration;
using Tiger.bas.Configuration;
using static Tiger.bas.Configuration.BasicConfig;
using VelteTor.CustomControl;

namespace VelteTor.View
{
    /// <summary>
    /// Interaction logic for InputSourceView.xaml
    /// </summary>
    //输入源窗口
    public partial class InputSourceView : BaseView
    {
        List<CheckedButton> GTypeList; //发生器类型的复选框列表
        /// <summary>
        /// Index i holds 24 - 3i, so index 0 is 24 and index 17 is -27. SetValueChanged uses it to
        /// turn the stored sensitivity, counted upward from 0 in steps of 3, into the displayed
        /// value. For example, a stored 9 is index 3, which shows 15.
        /// </summary>
        private List<int> SensitivityList = new List<int>() { 24, 21, 18, 15, 12, 9, 6, 3, 0, -3, -6, -9, -12, -15, -18, -21, -24, -27 };

        //构造函数
        public InputSourceView()
        {
            InitializeComponent();
            init();
        }
        private void init()
        {
            // Detent positions for the frequency knob, whose label is given in Hz.
            int[] Values = { 20, 50, 100, 200, 500, 1000, 2000, 5000, 10000, 20000 };
            // The list order is the order in which Rad_pink_Checked's Find looks for a checked
            // button.
            GTypeList = new List<CheckedButton>() {rad_pink, rad_sine, rad_white};
            turn_freq.InitTurnKnob(Values);

            //发生器源类型
            rad_test.Checked += new RoutedEventHandler(Sign_Checked);
            rad_anlog_dante.Checked += new RoutedEventHandler(Sign_Checked);

            //发生器类型
            foreach (CheckedButton item in GTypeList)
            {
                // Unchecked is hooked as well as Checked, so clearing the last generator button
                // also resets GType.
                item.Checked += new RoutedEventHandler(Rad_pink_Checked);
                item.Unchecked += new RoutedEventHandler(Rad_pink_Checked);
            }

            txt_timbre.ValueChanged += new EventHandler(TextValue_ValueChanged);
            txt_Sensitivity.ValueChanged += new EventHandler(TextValue_ValueChanged);
            txt_level.ValueChanged += new EventHandler(TextValue_ValueChanged);
            txt_freq.ValueChanged += new EventHandler(TextValue_ValueChanged);

            item_copy.Click += new RoutedEventHandler(Item_Click);
            item_paste.Click += new RoutedEventHandler(Item_Click);

            btn_boyVoice.PreviewMouseLeftButtonDown += BtnVoice_PreviewMouseLeftButtonDown;
            btn_girlVoice.PreviewMouseLeftButtonDown += BtnVoice_PreviewMouseLeftButtonDown;
            // Sets the starting layout from configuration; Sign_Checked toggles it later when the
            // source changes.
            ShowSoundControlView(DeviceConfig.SysConfig.IsHaveChangeSound);
        }

        //显示或隐藏变声控制面板
        private void ShowSoundControlView(bool isVis)
        {
            // The voice-change group and the test-signal group share space: when one is visible
            // the other is collapsed.
            lbl_soundControl.Visibility = isVis ? Visibility.Visible : Visibility.Collapsed;
            grid_soundControl2.Visibility = isVis ? Visibility.Visible : Visibility.Collapsed;
            grid_soundControl1.Visibility = isVis ? Visibility.Visible : Visibility.Collapsed;

            grid_sign.Visibility = !isVis ? Visibility.Visible : Visibility.Collapsed;
            grid_test.Visibility = !isVis ? Visibility.Visible : Visibility.Collapsed;
            lbl_test.Visibility = !isVis ? Visibility.Visible : Visibility.Collapsed;
        }

        //选择要修改的变声帧
        private void BtnVoice_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var btn = (Button)sender;
            var isBoy = btn.Equals(btn_boyVoice);
            // The boy button writes a pitch of 70 and the girl button writes 150. The data change
            // reaches the timbre knob and text box through Value_PropertyChanged.
            InputSourceData.PitValue.Value = (short)(isBoy?70:150);

        }

        //Gen Input事件
        private void Rad_pink_Checked(object sender, RoutedEventArgs e)
        {
            // sc is the first checked button in GTypeList order, and fc is the button whose state
            // just changed.
            CheckedButton sc = GTypeList.Find(v => v.IsChecked == true);
            CheckedButton fc = (sender as CheckedButton);

            // Only when fc was just unchecked and no other button is still checked does the
            // generator become NULL. Unchecking one button while another stays checked leaves
            // GType unchanged.
            if (sc == null && !fc.IsChecked.Value)
            {
                InputSourceData.GType.Value = GenType.NULL;
            }
            else
            {
                if (fc.IsChecked.Value)
                {

                    // Unchecking the others raises their Unchecked events and re-enters this
                    // method. In those calls sc finds fc, which is still checked, so they never
                    // reset GType to NULL. That leaves fc as the only checked button.
                    foreach (CheckedButton item in GTypeList)
                    {
                        if (item.IsChecked.Value && !item.Equals(fc))
                        {
                            item.IsChecked = false;
                        }
                    }
                    // After the loop at most fc is checked, so exactly one branch matches and
                    // GType follows the clicked button.
                    if (rad_pink.IsChecked.Value)
                    {
                        InputSourceData.GType.Value = GenType.PINK;
                    }
                    else if (rad_white.IsChecked.Value)
                    {
                        InputSourceData.GType.Value = GenType.WHITE;
                    }
                    else if (rad_sine.IsChecked.Value)
                    {
                        InputSourceData.GType.Value = GenType.SINE;
                    }
                }
            }
        }

        //设置敏感度滚轮的范围
        public void SetSenRange()
        {
            if (InputSourceData != null)
            {
                // Binds the knob to the live Sensitivity object before changing its range, so the
                // Max set next applies to that object.
                turn_Sensitivity.Value = InputSourceData.Sensitivity;
                turn_Sensitivity.Value.Max = InputSourceData.Sensitivity.max;
                // Steps are 3 apart, so the step count is the maximum divided by 3. A maximum of
                // 30 would give 10 steps.
                turn_Sensitivity.StepCount = InputSourceData.Sensitivity.max / 3;
                turn_Sensitivity.StepValue = 3;
                turn_Sensitivity.MyStepValue = 3;
                turn_Sensitivity.MaxValue = InputSourceData.Sensitivity.max;
                turn_Sensitivity.MinValue = InputSourceData.Sensitivity.min;

                // Repositions the knob after the range change.
                turn_Sensitivity.ChangeLocation();

            }

        }

        //textbox的值发生变化
        private void TextValue_ValueChanged(object sender, EventArgs e)
        {

            customTextBox txt = sender as customTextBox;
            if (txt.Equals(txt_freq))
            {

                // Each text box drives only its matching knob's value. The knobs and boxes share
                // the data objects assigned in SetValueChanged.
                turn_freq.Value.Value = txt.Value;

            }
            else if (txt.Equals(txt_level))
            {
                turn_level.Value.Value = txt.Value;

            }
            else if (txt.Equals(txt_Sensitivity))
            {
                // The typed sensitivity is snapped toward a multiple of 3. A remainder of 2 raises
                // the value to the next multiple (14 becomes 15); any other remainder truncates to
                // tempInt * 3 (13 becomes 12, -4 becomes -3).
                int tempInt = (int)(txt.Value / 3.0);
                int var = (int)(txt.Value % 3.0);
                if (var > 1)
                {
                    txt.Value = (tempInt + 1) * 3;
                }
                else
                {
                    txt.Value = tempInt * 3;
                }

                // Converts the displayed dBu back to the stored step form, 24 - value, since the
                // box never exceeds 24. A displayed 21 stores 3, and -27 stores 51, which
                // SetValueChanged maps back to -27.
                turn_Sensitivity.Value.Value = Math.Abs(txt.Value - 24);
            }
            else if (txt.Equals(txt_timbre))
            {

                // The timbre box holds an integer, while the knob takes a double.
                turn_timbre.Value.Value =(double)txt.Value;
            }

        }

        //gen的模式Sign单击时发生

        private void Sign_Checked(object sender, RoutedEventArgs e)
        {
            // This handler is hooked only to Checked, so it runs once for whichever source button
            // becomes checked. flag is true for the analog/Dante source and false for the test
            // signal.
            var flag = rad_anlog_dante.IsChecked.Value;
            InputSourceData.GAvail.Value = flag;

            if(DeviceConfig.SysConfig.IsHaveChangeSound) ShowSoundControlView(flag);
            
            // An analog source carries no generator. Each unchecking here also runs
            // Rad_pink_Checked, which sets GType to NULL once all three are clear.
            if (flag)//选中模拟输入源时
            {
                rad_pink.IsChecked = false;
                rad_white.IsChecked = false;
                rad_sine.IsChecked = false;
                InputSourceData.GType.Value = GenType.NULL;
            
            }

            // Generator controls are usable only with the test signal and only on a non-Dante
            // channel.
            bool isEnable = !flag && !IsDanteChnn();
            grid_sign.IsEnabled = isEnable;
            grid_test.IsEnabled = isEnable;
            // An analog source meters the channel itself. A test signal meters the channel offset
            // by 32 on a Dante1616 module or by 16 otherwise. For example, channel 3 on a module
            // other than Dante1616 with the test signal gives 19.
            InputSourceData.MeterRefInRouterValue.Value =flag?InputSourceData.ChanNumber:InputSourceData.ChanNumber+ (ModuleConfig.ModuleInfo.IsDante1616 ? 32:16);
            // The output reference moves only on modules other than Dante1616, using the same
            // offset of 16.
            if(!Tiger.bas.Configuration.BasicConfig.ModuleConfig.ModuleInfo.IsDante1616) InputSourceData.OutputRefInRouterValue.Value = flag ? InputSourceData.ChanNumber : InputSourceData.ChanNumber + 16;
        }


        //Gen相关
        public InputSourceViewData InputSourceData { get; set; }

        //DataContext对应的ViewData
        public override IViewData ViewData
        {
            get => InputSourceData;
            set
            {
                // Detaches from the previous data first, so its later changes no longer refresh
                // this view.
                if (InputSourceData != null)
                    UnRegisterHandle();
                InputSourceData = value as InputSourceViewData;
                // A value that is not InputSourceViewData leaves InputSourceData null and skips
                // the refresh.
                if (InputSourceData != null) UpdataParamer();
            }
        }

        //是否是dante通道
        private bool IsDanteChnn()
        {
            bool isDanteChnn = false;
            // With Dante fitted, channels above 15 on a double-DSP module, or above 7 on a
            // single-DSP module, count as Dante. For example, channel 8 with a single DSP is
            // Dante. Without Dante, ChanNumber is never read.
            if (BasicConfig.ModuleInfo.IsHaveDante && BasicConfig.ModuleInfo.IsHaveDoubleDsp && InputSourceData.ChanNumber > 15)
            {
                isDanteChnn = true;
            }
            else if (BasicConfig.ModuleInfo.IsHaveDante && !BasicConfig.ModuleInfo.IsHaveDoubleDsp && InputSourceData.ChanNumber > 7)
            {
                isDanteChnn = true;
            }
            else
            {
                isDanteChnn = false;
            }
            return isDanteChnn;
        }

        //数据更新
        public override void UpdataParamer()
        {
            #region ====更新当前窗口需显示的元素=======

            // Unregistering before registering keeps each handler attached once, even when this
            // runs again for the same data.
            UnRegisterHandle();
            RegisterHandle();

            TitleName = LanguageString.Language.StrInput[LanguageString.Language.Code] + " - " + InputSourceData.ChannelName.Value;

            //Sensitivity

            txt_Sensitivity.MaxValue = 24;
            // These bounds equal the first and last entries of SensitivityList.
            txt_Sensitivity.MinValue = -27;



            txt_freq.MaxValue = InputSourceData.GFreq.max;
            txt_freq.MinValue = InputSourceData.GFreq.min;

            txt_level.MaxValue = InputSourceData.GLevel.max;
            txt_level.MinValue = InputSourceData.GLevel.min;

            txt_timbre.MaxValue = InputSourceData.PitValue.max;
            txt_timbre.MinValue = InputSourceData.PitValue.min;


            //dante etc related
            var flag = IsDanteChnn();
            // A Dante channel cannot change its source, has no phantom control, and has fixed
            // sensitivity.
            rad_anlog_dante.IsEnabled = !flag;
            rad_test.IsEnabled = !flag;
            chk_phant.Visibility = !flag ? Visibility.Visible : Visibility.Hidden;
            pnl_Sensitivity.IsEnabled = !flag;

            #region 变声

            if (DeviceConfig.SysConfig.IsHaveChangeSound)
            {
                // With voice change present, on modules with more than 8 inputs, channels 12 and
                // above also lose phantom and sensitivity.
                if (ModuleConfig.ModuleInfo.InChnnNum > 8 && InputSourceData.ChanNumber >= 12)
                {
                    // Hidden, unlike Collapsed, keeps the checkbox's layout space.
                    chk_phant.Visibility = Visibility.Hidden;
                    pnl_Sensitivity.IsEnabled = false;
                }
            }
            #endregion

            // This adds to the isEnable rule in Sign_Checked, which may not run if the source
            // state does not change.
            if (flag)
            {
                grid_sign.IsEnabled = false;
                grid_test.IsEnabled = false;
            }

            if (flag)
            {
                rad_anlog_dante.Content = "Dante";
            }
            else
            {
                rad_anlog_dante.Content = LanguageString.Language.StrAnalog[LanguageString.Language.Code];
            }

            // Pushes all current data values into the controls now that the handlers and ranges
            // are set.
            SetValueChanged();

            #endregion
        }

        //注销事件
        public void UnRegisterHandle()
        {

            // Removing a handler that was never added leaves the event unchanged, so this is
            // harmless on first use.
            InputSourceData.GType.PropertyChanged -=  Value_PropertyChanged;
            InputSourceData.GFreq.PropertyChanged -=  Value_PropertyChanged;
            InputSourceData.GLevel.PropertyChanged -= Value_PropertyChanged;
            InputSourceData.GAvail.PropertyChanged -= Value_PropertyChanged;
            InputSourceData.ChannelName.PropertyChanged -= Value_PropertyChanged;
            InputSourceData.Mute.PropertyChanged -= Value_PropertyChanged;
            InputSourceData.Invert.PropertyChanged -= Value_PropertyChanged;
            InputSourceData.Phant.PropertyChanged -= Value_PropertyChanged;
            InputSourceData.Sensitivity.PropertyChanged -= Value_PropertyChanged;
            InputSourceData.PitValue.PropertyChanged -= Value_PropertyChanged;
            InputSourceData.PitBypass.PropertyChanged -= Value_PropertyChanged;
        }

        //注册事件
        public void RegisterHandle()
        {

            // Every one of these properties triggers the same full refresh in SetValueChanged.
            InputSourceData.GType.PropertyChanged +=  Value_PropertyChanged;
            InputSourceData.GFreq.PropertyChanged +=  Value_PropertyChanged;
            InputSourceData.GLevel.PropertyChanged += Value_PropertyChanged;
            InputSourceData.GAvail.PropertyChanged += Value_PropertyChanged;
            InputSourceData.ChannelName.PropertyChanged += Value_PropertyChanged;
            InputSourceData.Mute.PropertyChanged += Value_PropertyChanged;
            InputSourceData.Invert.PropertyChanged += Value_PropertyChanged;
            InputSourceData.Phant.PropertyChanged += Value_PropertyChanged;
            InputSourceData.Sensitivity.PropertyChanged += Value_PropertyChanged;
            InputSourceData.PitValue.PropertyChanged += Value_PropertyChanged;
            InputSourceData.PitBypass.PropertyChanged += Value_PropertyChanged;
        }

        //ViewData值发送变化
        private void Value_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            SetValueChanged();
        }

        //浏览窗口值改变的时候界面也刷新
        public override void SetValueChanged()
        {

            // Rebinds the sensitivity knob each time, because the data objects behind it may have
            // been replaced.
            SetSenRange();

            TitleName = LanguageString.Language.StrInput[LanguageString.Language.Code] + " - " + InputSourceData.ChannelName.Value;
            chk_invert.Value = InputSourceData.Invert;
            chk_mute.Value = InputSourceData.Mute;
            chk_phant.Value = InputSourceData.Phant;
            chk_soundBypass.Value = InputSourceData.PitBypass; //显示 PitBypass的状态
            // When the checked state changes, Sign_Checked runs and writes GAvail back. For the
            // analog source it also sets GType to NULL before the switch below reads it.
            rad_anlog_dante.IsChecked = InputSourceData.GAvail.Value;
            rad_test.IsChecked = !InputSourceData.GAvail.Value;

            int tempInt = (int)(InputSourceData.Sensitivity.Value / 3.0);
            int var = (int)(InputSourceData.Sensitivity.Value % 3.0);
            // Stored values at or past the last step show the bottom entry: 51 gives tempInt 17
            // and shows -27. A remainder of 2 rounds to the next entry, so 5 shows 18.
            if (tempInt + 1 >= SensitivityList.Count)
            {
                txt_Sensitivity.Value = SensitivityList[SensitivityList.Count - 1];
            }
            else
            {
                txt_Sensitivity.Value = var > 1 ? SensitivityList[tempInt + 1] : SensitivityList[tempInt];
            }
            
            // The knobs take the data objects themselves, while the text boxes take copies of
            // their numbers.
            turn_freq.Value = InputSourceData.GFreq;
            txt_freq.Value = InputSourceData.GFreq.Value;
            turn_level.Value = InputSourceData.GLevel;
            turn_timbre.Value = InputSourceData.PitValue;

            txt_level.Value = InputSourceData.GLevel.Value;
            txt_timbre.Value = (int)InputSourceData.PitValue.Value;
            switch (InputSourceData.GType.Value)
            {

                case GenType.PINK:
                    // Checking one generator runs Rad_pink_Checked, which unchecks the other two,
                    // so these cases need not clear them.
                    rad_pink.IsChecked = true;
                    break;

                case GenType.SINE:
                    rad_sine.IsChecked = true;
                    break;

                case GenType.WHITE:
                    rad_white.IsChecked = true;
                    break;

                default:
                    // For NULL, clearing all three through their Unchecked handlers leaves GType
                    // at NULL.
                    rad_white.IsChecked = false;
                    rad_sine.IsChecked = false;
                    rad_pink.IsChecked = false;
                    break;
            }
        }

        //语言变化
        public override void LanguageChanged()
        {

            // Dante channels show a fixed "Dante" label in every language, matching UpdataParamer.
            var flag = IsDanteChnn();
            if (flag)
            {
                rad_anlog_dante.Content = "Dante";
            }
            else
            {
                rad_anlog_dante.Content = LanguageString.Language.StrAnalog[LanguageString.Language.Code];
            }
            rad_test.Content = LanguageString.Language.StrTestSign[LanguageString.Language.Code];
            lbl_analog.Content = LanguageString.Language.StrAnalog[LanguageString.Language.Code];
            lbl_test.Content = LanguageString.Language.StrTestSign[LanguageString.Language.Code];

            // The checked, unchecked and default texts are the same localized word with a
            // bracketed letter appended.
            chk_mute.Content = chk_mute.UnCheckedText = chk_mute.CheckedText = LanguageString.Language.StrMute[LanguageString.Language.Code] + "[M]";
            chk_invert.Content = chk_invert.UnCheckedText = chk_invert.CheckedText = LanguageString.Language.StrInvert[LanguageString.Language.Code] + "[V]";
            chk_phant.Content = chk_phant.UnCheckedText = chk_phant.CheckedText = LanguageString.Language.StrPhantom[LanguageString.Language.Code] + "[P]";

            rad_sine.Content = LanguageString.Language.StrSine[LanguageString.Language.Code];
            rad_pink.Content = LanguageString.Language.StrPink[LanguageString.Language.Code];
            rad_white.Content = LanguageString.Language.StrWhite[LanguageString.Language.Code];

            rad_sine.CheckedText = LanguageString.Language.StrSine[LanguageString.Language.Code];
            rad_pink.CheckedText = LanguageString.Language.StrPink[LanguageString.Language.Code];
            rad_white.CheckedText = LanguageString.Language.StrWhite[LanguageString.Language.Code];

            rad_sine.UnCheckedText = LanguageString.Language.StrSine[LanguageString.Language.Code];
            rad_pink.UnCheckedText = LanguageString.Language.StrPink[LanguageString.Language.Code];
            rad_white.UnCheckedText = LanguageString.Language.StrWhite[LanguageString.Language.Code];

            lbl_freq.Content = LanguageString.Language.StrFreq[LanguageString.Language.Code] + "(Hz)";
            lbl_targetLevel.Content = LanguageString.Language.StrTargetLevel[LanguageString.Language.Code] + "(dBFS)";
            lbl_Sensitivity.Content = LanguageString.Language.StrSensitivity[LanguageString.Language.Code] + "(dBu)";

            // The labels are set before any device's data arrives, when there is no channel name.
            TitleName = LanguageString.Language.StrInput[LanguageString.Language.Code] + " - " + InputSourceData?.ChannelName.Value;
            item_copy.Header = LanguageString.Language.StrCopy[LanguageString.Language.Code];
            item_paste.Header = LanguageString.Language.StrPaste[LanguageString.Language.Code];

            lbl_soundControl.Content = LanguageString.Language.SoundContoller[LanguageString.Language.Code];
            lbl_mode.Content = LanguageString.Language.StrMode[LanguageString.Language.Code];
            btn_boyVoice.Content = LanguageString.Language.BoySound[LanguageString.Language.Code];
            btn_girlVoice.Content = LanguageString.Language.GirlSound[LanguageString.Language.Code];
            chk_soundBypass.Content = LanguageString.Language.StrBypass[LanguageString.Language.Code];
            chk_soundBypass.UnCheckedText = LanguageString.Language.StrBypass[LanguageString.Language.Code];
            // The bypass toggle shows the Bypass text when unchecked and the Action text when
            // checked.
            chk_soundBypass.CheckedText = LanguageString.Language.StrAction[LanguageString.Language.Code];
            lbl_timbre.Content = LanguageString.Language.Timbre[LanguageString.Language.Code];
        }

        //copy &Paste event
        private void Item_Click(object sender, RoutedEventArgs e)
        {
            MenuItem mi = sender as MenuItem;
            if (mi.Equals(item_copy))
            {
                // Both items pass FlowViewData with empty arguments. With no subscriber, nothing
                // happens.
                CopyEvent?.Invoke(FlowViewData, null);
            }
            else if (mi.Equals(item_paste))
            {

                PasteEvent?.Invoke(FlowViewData, null);
            }
        }
    }
}
