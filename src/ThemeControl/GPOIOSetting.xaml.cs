/*
 * Edits the settings of one GPIO pin at a time, stored in DevManager.GpiOparamList at position
 * ActiveGpiOnum. Checking a pin radio calls DevManager.GetGpioInfo, then ChangedGpioRunPara copies
 * that pin's entry into the direction radios, the type combo and the myTabSet page for the type.
 * Checking a direction radio rebuilds the type list, and selecting a type runs SelectChanged,
 * which computes ActiveGpioType, shows the matching page and may fill defaults. Apply runs
 * UItoStruct, which writes the controls back into the same entry and calls SetDevGpioChnnInfo,
 * then calls GetGpioInfo again. Control types use codes 1 to 6, and display types use a 1-based
 * combo position plus 128.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

using Tiger.bas.Configuration;
using Tiger.bas.Manager;
using Tiger.bas.Core;
using VelteTor.CustomControl;
using VelteTor.LanguageString;
using VelteTor.Dialogs;
using VelteTor.Configuration;
using System.Text.RegularExpressions;

namespace VelteTor.ThemeControl
{
    /// <summary>
    /// GPIOSetting.xaml 的交互逻辑
    /// </summary>
    public partial class GPOIOSetting : UserControl
    {
        /// <summary>
        /// Zero-based position in DevManager.GpiOparamList of the pin being edited. It is set from
        /// the Tag of the checked pin radio, so it runs from 0 to 15.
        /// </summary>
        public int ActiveGpiOnum = 0;
        /// <summary>
        /// Derived from the combo position: SelectedIndex + 1 for input or disabled, and
        /// SelectedIndex + 129 for output. For example, output with the second entry gives 1 + 129
        /// = 130, which is LevelDisplay.
        /// </summary>
        public UInt32 ActiveGpioType = 0;//当前GPIO控制类型：0.禁用（或初始化时） 1.调场景 2.调混音 3.调音量 4.声道静音 5.系统静音 6.自定义RS232命令。129-133.分别对应着场景、音量、声道静音、系统静音显示

        /// <summary>
        /// Holds the text ByteToStr last built from the stored command bytes, just before it is
        /// shown in txtSetCmd.
        /// </summary>
        string _szCmdTemp = "";
        /// <summary>
        /// Channel names are built once in InitUiString. ChangedInOtOutChnnItems copies them in
        /// order into the per-page channel combos, so a combo position equals the zero-based
        /// channel number stored in the entry.
        /// </summary>
        private List<string> inputChnn = new List<string>();
        private List<string> outputChnn = new List<string>();
        private bool _isChangedLength;
        private int _customTextIndex = -1;
        /// <summary>
        /// The sixteen pin radios in pin order. A radio's list position is its pin index, and the
        /// same number is stored in its Tag.
        /// </summary>
        private List<RadioButton> radioChecks;
        /// <summary>
        /// Direction radios in the order disabled, input, output.
        /// </summary>
        private List<RadioButton> radioButtons;
        /// <summary>
        /// Localized scene names, read once when the panel is built. LanguageChanged does not
        /// refill the scene combos.
        /// </summary>
        private List<string> sceneName;

        /// <summary>
        /// Codes stored in ControlType. Input actions 1 to 6 follow the order of the input type
        /// combo, and display actions from 0x81 follow the order of the output type combo. That
        /// combo has four entries and ends at 0x84, so no combo entry yields SysFailure.
        /// </summary>
        public enum EventType : int
        {
            Scene = 0x01,               //调场景
            Mixing = 0x02,              //调混音
            VolumeSet = 0x03,           //调音量
            Mute = 0x04,                //声道静音
            SysMute = 0x05,             //系统静音
            UartCmd = 0x06,             //rs232命令

            SceneDisplay = 0x81,        //场景-显示
            LevelDisplay = 0x82,        //音量-显示
            MuteDisplay = 0x83,         //声道静音-显示
            SysMuteDisplay = 0x84,      //系统静音-显示
            SysFailure = 0x85,          //系统故障-显示
        }

        /// <summary>
        /// InitializeComponent must come first because the other two calls read and write named
        /// controls. LanguageChanged sets the texts, then InitUiString wires the events and ends by
        /// checking radios, which runs the pin-load path for the first pin during construction.
        /// </summary>
        public GPOIOSetting()
        {
            InitializeComponent();
            LanguageChanged();
            InitUiString();
        }

        /// <summary>
        /// 初始化界面
        /// </summary>
        private void InitUiString()
        {
            // Each numeric box and its slider mirror each other. UItoStruct reads the sliders,
            // mySlider_step and trackDisLevel, so their values are what Apply stores.
            mySlider_step.ValueChanged += MySlider_step_ValueChanged;
            txt_SetLevelStep.ValueChanged += Txt_SetLevelStep_ValueChanged;

            // The level box is wired through TextChanged, but its handler copies the box's Value
            // property rather than its raw text.
            txt_DisLevel.TextChanged += Txt_DisLevel_TextChanged;
            trackDisLevel.ValueChanged += TrackDisLevel_ValueChanged;

            // Eight scene names. A combo position plus one is the scene number stored in
            // GScene.Scene.
            sceneName = new List<string>()
            {
                LanguageString.Language.StrScene1[LanguageString.Language.Code],    
                LanguageString.Language.StrScene2[LanguageString.Language.Code],    
                LanguageString.Language.StrScene3[LanguageString.Language.Code],    
                LanguageString.Language.StrScene4[LanguageString.Language.Code],    
                LanguageString.Language.StrScene5[LanguageString.Language.Code],    
                LanguageString.Language.StrScene6[LanguageString.Language.Code],    
                LanguageString.Language.StrScene7[LanguageString.Language.Code],    
                LanguageString.Language.StrScene8[LanguageString.Language.Code],
            };

            for (int i = 0; i < 8; i++) //初始化场景
            {
                if (i < 8)
                {
                    // The scene-set combo and the scene-display combo get the same list, so a
                    // position means the same scene on both pages.
                    coboxEx_scene.Items.Add(sceneName[i]);
                    coboxEx_cmbdiscene.Items.Add(sceneName[i]);
                }
            }

            for (int i = 0; i < BasicConfig.ModuleInfo.InChnnNum; i++)//初始化声道选择
            {
                // Labels count channels from 1, but the stored channel numbers are combo positions
                // from 0. For example, the entry labelled with 1 is stored as 0.
                coboxEx_Inchn.Items.Add(LanguageString.Language.StrInput[LanguageString.Language.Code] + (i + 1).ToString());
                inputChnn.Add(LanguageString.Language.StrInput[LanguageString.Language.Code] + (i + 1).ToString());
            }
            for (int i = 0; i < BasicConfig.ModuleInfo.OutChnnNum; i++)
            {
                coboxEx_Outchn.Items.Add(LanguageString.Language.StrOutput[LanguageString.Language.Code] + (i + 1).ToString());
                outputChnn.Add(LanguageString.Language.StrOutput[LanguageString.Language.Code] + (i + 1).ToString());
            }

            // UItoStruct is called only from this handler, so edits stay in the controls until
            // Apply is pressed.
            btn_apply.Click += Btn_apply_Click;

            radioChecks = new List<RadioButton>()//gpio端口号
            {
                rad_gpio1,   rad_gpio2,  rad_gpio3,  rad_gpio4,
                rad_gpio5,   rad_gpio6,  rad_gpio7,  rad_gpio8,
                rad_gpio9,   rad_gpio10,  rad_gpio11,  rad_gpio12,
                rad_gpio13,   rad_gpio14,  rad_gpio15,  rad_gpio16
            };

            // MaxGPIO is held as text and must be a decimal integer, or int.Parse throws.
            int boardCount = int.Parse(Configuration.DeviceConfig.SysConfig.MaxGPIO);


            // Radios beyond the board's pin count are collapsed, and every radio gets the same
            // width from 800 less a margin. For example, boardCount 8 gives (800 - 8 - 10) / 8 =
            // 97 with integer division.
            for (int i = 0; i < radioChecks.Count; i++)
            {
                radioChecks[i].Visibility = (i < boardCount ? Visibility.Visible : Visibility.Collapsed);

                radioChecks[i].Width = (800 - boardCount - 10) / boardCount;

                // GPOIOSetting_Checked turns this Tag back into ActiveGpiOnum.
                radioChecks[i].Tag = i;
                radioChecks[i].Checked += GPOIOSetting_Checked;
            }

            // Hidden keeps the layout space of a direction the device lacks, whereas the output
            // radio is later Collapsed per pin.
            radioButtonEx_In.Visibility = DeviceConfig.SysConfig.IsHaveInputGPIO ? Visibility.Visible : System.Windows.Visibility.Hidden;
            radioButtonEx_Out.Visibility = DeviceConfig.SysConfig.IsHaveOutputGPIO ? Visibility.Visible : System.Windows.Visibility.Hidden;


            radioButtons = new List<RadioButton>()//gpio状态
            {
                radioButtonEx_Disable,  radioButtonEx_In, radioButtonEx_Out,
            };

            // Checked is raised only for the radio that becomes checked, so one handler can serve
            // all three by reading its sender.
            foreach (RadioButton radio in radioButtons)
                radio.Checked += Rad_Checked;

            // Each change of the type selection runs SelectChanged, which picks the page and may
            // reset its controls to defaults.
            coboxEx_CtrlType.SelectionChanged += CoboxEx_CtrlType_SelectionChanged;

            // Both radios of each pair share one handler, which reads the In radio to decide which
            // list to load. Checking either radio therefore rebuilds that page's channel combo.
            rdoSetLevelIn.Checked += RdoSetLevelIn_Checked;
            rdoSetLevelOut.Checked += RdoSetLevelIn_Checked;

            rdoSetMuteIn.Checked += RdoSetMuteIn_Checked;
            rdoSetMuteOut.Checked += RdoSetMuteIn_Checked;

            rdoDisLevelIn.Checked += RdoDisLevelIn_Checked;
            rdoDisLevelOut.Checked += RdoDisLevelIn_Checked;

            rdoDisMuteIn.Checked += RdoDisMuteIn_Checked;
            rdoDisMuteOut.Checked += RdoDisMuteIn_Checked;

            // These three assignments raise events. Checking Disable runs Rad_Checked, which loads
            // the input type list and selects its first entry. Checking the first pin then runs
            // GPOIOSetting_Checked for pin index 0. If Disable is already checked when a pin is
            // loaded, setting it again raises no event, so the list filled here is the one
            // ChangedGpioRunPara selects from.
            radioButtonEx_Disable.IsChecked = true;
            // The output radio stays hidden until a pin is chosen. GPOIOSetting_Checked recomputes
            // its visibility from the config and collapses it for pin index 0.
            radioButtonEx_Out.Visibility = Visibility.Hidden;
            rad_gpio1.IsChecked = true;
        }

        /// <summary>
        /// Copies the box into the step slider, whose value UItoStruct stores as SetLevel.Step.
        /// </summary>
        private void Txt_SetLevelStep_ValueChanged(object sender, System.EventArgs e)
        {
            mySlider_step.Value = txt_SetLevelStep.Value;
        }

        /// <summary>
        /// Reverse copy, so loading SetLevel.Step into the slider also updates the box.
        /// </summary>
        private void MySlider_step_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            txt_SetLevelStep.Value = mySlider_step.Value;
        }


        /// <summary>
        /// Copies the level track into the box. The track value is what UItoStruct converts into
        /// DisLevel.Limit.
        /// </summary>
        private void TrackDisLevel_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            txt_DisLevel.Value = trackDisLevel.Value;
        }

        /// <summary>
        /// Copies the box's numeric Value back to the track, so typed text and the track stay in
        /// step.
        /// </summary>
        private void Txt_DisLevel_TextChanged(object sender, TextChangedEventArgs e)
        {
            trackDisLevel.Value = txt_DisLevel.Value;
        }

        /// <summary>
        /// 显示音量-声道选择改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RdoDisMuteIn_Checked(object sender, RoutedEventArgs e)
        {
            // Fills coboxEx_outChnlevel, the channel combo of the mute-display page. It loads
            // input names when the In radio is checked and output names otherwise.
            ChangedInOtOutChnnItems(coboxEx_outChnlevel, (bool)rdoDisMuteIn.IsChecked);
        }

        /// <summary>
        /// 显示音量-输入输出改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RdoDisLevelIn_Checked(object sender, RoutedEventArgs e)
        {
            // Fills coboxEx_DisLever, the channel combo of the level-display page, with input or
            // output names.
            ChangedInOtOutChnnItems(coboxEx_DisLever, (bool)rdoDisLevelIn.IsChecked);
        }

        /// <summary>
        /// 调声道静音-输入输出改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RdoSetMuteIn_Checked(object sender, RoutedEventArgs e)
        {
            // Fills coboxEx_chnmute, the channel combo of the channel-mute page, with input or
            // output names.
            ChangedInOtOutChnnItems(coboxEx_chnmute, (bool)rdoSetMuteIn.IsChecked);
        }

        /// <summary>
        /// 调音量-输入输出改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RdoSetLevelIn_Checked(object sender, RoutedEventArgs e)
        {
            // Fills coboxEx_chnselection, the channel combo of the volume page, with input or
            // output names.
            ChangedInOtOutChnnItems(coboxEx_chnselection, (bool)rdoSetLevelIn.IsChecked);
        }

        /// <summary>
        /// 根据输入输出改变下拉框内容
        /// </summary>
        /// <param name="comboBox">将改变的下拉框</param>
        /// <param name="isInput">是否是输入还是输出</param>
        private void ChangedInOtOutChnnItems(ComboBox comboBox, bool isInput)
        {
            // Clearing drops the selection to -1, so callers must set the channel index after the
            // direction radio, as SelectChanged and ChangedGpioRunPara do. In the other order the
            // index would be lost. Names are copied in list order, so a position is the zero-based
            // channel number.
            comboBox.Items.Clear();
            if (isInput)
            {
                foreach (string item in inputChnn)
                    comboBox.Items.Add(item);
            }
            else
            {
                foreach (string item in outputChnn)
                    comboBox.Items.Add(item);
            }
        }


        /// <summary>
        /// apply事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_apply_Click(object sender, RoutedEventArgs e)
        {
            // ActiveGpioType here is the value from the last type selection or Apply, read before
            // UItoStruct recomputes it. Only the RS232 command type has its text checked before
            // writing.
            if (ActiveGpioType != (uint)EventType.UartCmd)
            {
                UItoStruct();
            }
            else
            {
                // Text that is empty, or that holds any character other than spaces, 0-9 and A-F
                // in either case, shows a message and writes nothing.
                if (IsHex(this.txtSetCmd.Text))
                    UItoStruct();
                else
                    DialogHelper.MsgBoxHelper(LanguageString.Language.StrGPIOSet[LanguageString.Language.Code], LanguageString.Language.StrTxtCmd[LanguageString.Language.Code]);
            }


            // DevManager.GetGpioInfo is called on every Apply, including one whose command text
            // was rejected.
            DevManager.GetGpioInfo();
        }


        /// <summary>
        /// UI to Struct
        /// </summary>
        private void UItoStruct()
        {
            // Index records the pin's own position in the list.
            DevManager.GpiOparamList[ActiveGpiOnum].Index = (UInt32)(ActiveGpiOnum);
            // Direction code is 1 only for output. Disabled and input both store 0, and Onoff
            // tells them apart.
            DevManager.GpiOparamList[ActiveGpiOnum].GpioDirect = (radioButtonEx_Out.IsChecked == true ? (UInt32)1 : (UInt32)0);

            DevManager.GpiOparamList[ActiveGpiOnum].Onoff = !((bool)radioButtonEx_Disable.IsChecked);

            // Type is rebuilt from the combo position. For example, input with the third entry
            // gives 2 + 1 = 3 (VolumeSet), and output with the first entry gives 0 + 1 + 128 = 129
            // (SceneDisplay). With no selection (-1) the code is 0, no case matches, and
            // ControlType is stored as 0.
            ActiveGpioType = (UInt32)(coboxEx_CtrlType.SelectedIndex + 1);
            //gpio显示
            if ((bool)radioButtonEx_Out.IsChecked)
                ActiveGpioType += 128;

            DevManager.GpiOparamList[ActiveGpiOnum].ControlType = ActiveGpioType;

            // Each case copies only its own page, and the fields of other types keep their
            // previous values in the entry. Trigger codes follow the radio order rising, falling,
            // then the two combined options as 3 and 4. If no trigger radio is checked, Trigger
            // keeps its old value.
            switch (ActiveGpioType)
            {
                case (uint)EventType.Scene:                 //调场景
                    if ((bool)rbSetSceneR.IsChecked)
                        DevManager.GpiOparamList[ActiveGpiOnum].Trigger = 1;
                    else if ((bool)rbSetSceneF.IsChecked)
                        DevManager.GpiOparamList[ActiveGpiOnum].Trigger = 2;
                    // Scene numbers are stored from 1, so the third combo entry stores 3.
                    DevManager.GpiOparamList[ActiveGpiOnum].GScene.Scene = (int)(coboxEx_scene.SelectedIndex + 1);


                    break;
                case (uint)EventType.Mixing:
                    // Mixing offers all four trigger codes, and the nested switch in
                    // ChangedGpioRunPara maps them back to the same radios.
                    if ((bool)rdoSetMixR.IsChecked)
                        DevManager.GpiOparamList[ActiveGpiOnum].Trigger = 1;
                    else if ((bool)rdoSetMixF.IsChecked)
                        DevManager.GpiOparamList[ActiveGpiOnum].Trigger = 2;
                    else if ((bool)rdoSetMixRF.IsChecked)
                        DevManager.GpiOparamList[ActiveGpiOnum].Trigger = 3;
                    else if ((bool)rdoSetMixFR.IsChecked)
                        DevManager.GpiOparamList[ActiveGpiOnum].Trigger = 4;

                    // Channel positions are stored from 0. With no selection, -1 is stored.
                    DevManager.GpiOparamList[ActiveGpiOnum].SetMix.InputChannel = (int)coboxEx_Inchn.SelectedIndex;
                    DevManager.GpiOparamList[ActiveGpiOnum].SetMix.OutputChannel = (int)coboxEx_Outchn.SelectedIndex;

                    break;
                case (uint)EventType.VolumeSet:
                    if ((bool)rdoSetLevelR.IsChecked)
                        DevManager.GpiOparamList[ActiveGpiOnum].Trigger = 1;
                    else if ((bool)rdoSetLevelF.IsChecked)
                        DevManager.GpiOparamList[ActiveGpiOnum].Trigger = 2;

                    // Direct 0 means an input channel and 1 an output channel, matching the list
                    // that the In/Out handler loaded into coboxEx_chnselection.
                    if ((bool)rdoSetLevelIn.IsChecked)
                        DevManager.GpiOparamList[ActiveGpiOnum].SetLevel.Direct = 0;
                    else if ((bool)rdoSetLevelOut.IsChecked)
                        DevManager.GpiOparamList[ActiveGpiOnum].SetLevel.Direct = 1;

                    // CtrlType 1 raises the level and 0 lowers it.
                    if ((bool)rdoSetLevelUp.IsChecked)
                        DevManager.GpiOparamList[ActiveGpiOnum].SetLevel.CtrlType = 1;
                    else if ((bool)rdoSetLevelDown.IsChecked)
                        DevManager.GpiOparamList[ActiveGpiOnum].SetLevel.CtrlType = 0;

                    // The cast truncates the slider value, so 5.7 stores 5.
                    DevManager.GpiOparamList[ActiveGpiOnum].SetLevel.Step = (int)mySlider_step.Value;
                    DevManager.GpiOparamList[ActiveGpiOnum].SetLevel.Channel = (int)coboxEx_chnselection.SelectedIndex;
                    break;
                case (uint)EventType.Mute:
                    if ((bool)rdoSetMuteR.IsChecked)
                        DevManager.GpiOparamList[ActiveGpiOnum].Trigger = 1;
                    else if ((bool)rdoSetMuteF.IsChecked)
                        DevManager.GpiOparamList[ActiveGpiOnum].Trigger = 2;
                    else if ((bool)rdoSetMuteRF.IsChecked)
                        DevManager.GpiOparamList[ActiveGpiOnum].Trigger = 3;
                    else if ((bool)rdoSetMuteFR.IsChecked)
                        DevManager.GpiOparamList[ActiveGpiOnum].Trigger = 4;

                    if ((bool)rdoSetMuteIn.IsChecked)
                        DevManager.GpiOparamList[ActiveGpiOnum].SetMute.Direct = 0;
                    else if ((bool)rdoSetMuteOut.IsChecked)
                        DevManager.GpiOparamList[ActiveGpiOnum].SetMute.Direct = 1;

                    DevManager.GpiOparamList[ActiveGpiOnum].SetMute.Channel = (int)coboxEx_chnmute.SelectedIndex;
                    break;
                // System mute has only a trigger to store.
                case (uint)EventType.SysMute:
                    if ((bool)rdoSysMuteR.IsChecked)
                        DevManager.GpiOparamList[ActiveGpiOnum].Trigger = 1;
                    else if ((bool)rdoSysMuteF.IsChecked)
                        DevManager.GpiOparamList[ActiveGpiOnum].Trigger = 2;
                    else if ((bool)rdoSysMuteRF.IsChecked)
                        DevManager.GpiOparamList[ActiveGpiOnum].Trigger = 3;
                    else if ((bool)rdoSysMuteFR.IsChecked)
                        DevManager.GpiOparamList[ActiveGpiOnum].Trigger = 4;
                    break;
                // The RS232 command offers only rising (1) and falling (2) triggers.
                case (uint)EventType.UartCmd:
                    if ((bool)rdoSetCmdR.IsChecked)
                        DevManager.GpiOparamList[ActiveGpiOnum].Trigger = 1;
                    else if ((bool)rdoSetCmdF.IsChecked)
                        DevManager.GpiOparamList[ActiveGpiOnum].Trigger = 2;

                    // The command bytes are parsed inside a try: a token that is not a single
                    // byte shows the same message as text that is not hex, and nothing is sent.
                    try
                    {
                        if (IsHex(this.txtSetCmd.Text))
                        {
                            // Length counts the space-separated tokens, capped at 32. For example,
                            // 40 tokens store 32 while Cmd still receives all 40 parsed bytes.
                            // Length is written before the bytes are parsed, so a failed parse
                            // leaves the new length in the entry.
                            string[] cmd = this.txtSetCmd.Text.Trim().Split(' ');
                            byte[] cmds = new byte[cmd.Length];
                            int len = cmds.Length > 32 ? 32 : cmds.Length;
                            DevManager.GpiOparamList[ActiveGpiOnum].SetCmd.Length = len;
                            DevManager.GpiOparamList[ActiveGpiOnum].SetCmd.Cmd = StrToToByte(this.txtSetCmd.Text);
                        }
                    }
                    catch (Exception)
                    {
                        DialogHelper.MsgBoxHelper(LanguageString.Language.StrGPIOSet[LanguageString.Language.Code], LanguageString.Language.StrTxtCmd[LanguageString.Language.Code]);
                        return;
                    }
                    break;
                // Display types set OutLevel instead of Trigger: 0 for the radio labelled
                // low-level output and 1 for high-level output.
                case (uint)EventType.SceneDisplay:
                    if ((bool)rdoDisSceneLH.IsChecked)
                        DevManager.GpiOparamList[ActiveGpiOnum].OutLevel = 0;
                    else if ((bool)rdoDisSceneHL.IsChecked)
                        DevManager.GpiOparamList[ActiveGpiOnum].OutLevel = 1;
                    // Stored from 1, as on the scene-set page.
                    DevManager.GpiOparamList[ActiveGpiOnum].GScene.Scene = (int)(coboxEx_cmbdiscene.SelectedIndex + 1);


                    break;
                case (uint)EventType.LevelDisplay:
                    if ((bool)rdoDisLevelLH.IsChecked)
                        DevManager.GpiOparamList[ActiveGpiOnum].OutLevel = 0;
                    else if ((bool)rdoDisLevelHL.IsChecked)
                        DevManager.GpiOparamList[ActiveGpiOnum].OutLevel = 1;

                    if ((bool)rdoDisLevelIn.IsChecked)
                        DevManager.GpiOparamList[ActiveGpiOnum].DisLevel.Direct = 0;
                    else if ((bool)rdoDisLevelOut.IsChecked)
                        DevManager.GpiOparamList[ActiveGpiOnum].DisLevel.Direct = 1;

                    DevManager.GpiOparamList[ActiveGpiOnum].DisLevel.Channel = (int)coboxEx_DisLever.SelectedIndex;

                    // Limit is stored in hundredths. It is the track value, less 18 when
                    // MainWindow.IsAlldBuFormat is set, rounded to a whole number by
                    // Convert.ToInt16 and multiplied by 100. For example, dBu with track 40 gives
                    // 22 and Limit 2200, while dBFS with track 40 gives 4000.
                    int level = Convert.ToInt16((this.trackDisLevel.Value - (MainWindow.IsAlldBuFormat ? 18 : 0)));
                    int newL = level * 100;
                    DevManager.GpiOparamList[ActiveGpiOnum].DisLevel.Limit = newL;

                    break;
                case (uint)EventType.MuteDisplay:
                    if ((bool)rdoDisMuteLH.IsChecked)
                        DevManager.GpiOparamList[ActiveGpiOnum].OutLevel = 0;
                    else if ((bool)rdoDisMuteHL.IsChecked)
                        DevManager.GpiOparamList[ActiveGpiOnum].OutLevel = 1;

                    if ((bool)rdoDisMuteIn.IsChecked)
                        DevManager.GpiOparamList[ActiveGpiOnum].DisMute.Direct = 0;
                    else if ((bool)rdoDisMuteOut.IsChecked)
                        DevManager.GpiOparamList[ActiveGpiOnum].DisMute.Direct = 1;

                    // Channel position comes from the mute-display combo, which
                    // RdoDisMuteIn_Checked fills with input or output names.
                    DevManager.GpiOparamList[ActiveGpiOnum].DisMute.Channel = (int)coboxEx_outChnlevel.SelectedIndex;
                    break;
                case (uint)EventType.SysMuteDisplay:
                    if ((bool)rdoDisSysMuteLH.IsChecked)
                        DevManager.GpiOparamList[ActiveGpiOnum].OutLevel = 0;
                    else if ((bool)rdoDisSysMuteHL.IsChecked)
                        DevManager.GpiOparamList[ActiveGpiOnum].OutLevel = 1;
                    break;
                // For SysFailure and unmatched codes, only the common fields written above are
                // stored.
                case (uint)EventType.SysFailure:
                    break;
                default:
                    break;
            }
            // Reached only when the switch completes. A failed RS232 parse returns before this
            // call.
            DevManager.GpiOparamList[ActiveGpiOnum].SetDevGpioChnnInfo();



        }


        /// <summary>
        /// 数据改变UI
        /// </summary>
        private void ChangedGpioRunPara()
        {
            // t is the stored code, e.g. 3 for VolumeSet or 130 for LevelDisplay.
            UInt32 t = DevManager.GpiOparamList[ActiveGpiOnum].ControlType;
            // The direction radios go first: checking one fires Rad_Checked, which rebuilds the
            // type list for that direction and selects index 0, so the stored type is chosen after.
            radioButtonEx_Disable.IsChecked = !DevManager.GpiOparamList[ActiveGpiOnum].Onoff;
            // When Onoff is false, the In and Out radios are not touched, so the entry's stored
            // direction is not shown.
            if (DevManager.GpiOparamList[ActiveGpiOnum].Onoff)
            {
                radioButtonEx_In.IsChecked = DevManager.GpiOparamList[ActiveGpiOnum].GpioDirect == 0x00;
                radioButtonEx_Out.IsChecked = DevManager.GpiOparamList[ActiveGpiOnum].GpioDirect == 0x01;
            }
            // Types 1..6 map to combo index t - 1. For t = 0 the unsigned t - 1 wraps to
            // 4294967295, the count check succeeds and the method returns before touching any
            // control other than the direction radios and the type combo.
            if (t < 7)
            {
                // Returns early when the combo does not hold the stored type, e.g. an output type
                // while the input list is loaded. The combo is cleared first, so the previous
                // pin's type is not shown, nor written to this pin by Apply.
                if (coboxEx_CtrlType.Items.Count <= t - 1)
                {
                    coboxEx_CtrlType.SelectedIndex = -1;
                    return;
                }
                else
                    coboxEx_CtrlType.SelectedIndex = (int)t - 1;
            }
            else if (t >= 129)
            {
                // Output codes map to position t - 129, so 130 selects position 1. SysFailure
                // (133) gives position 4, which the four-entry output list lacks, so the combo is
                // cleared and the method returns.
                if (coboxEx_CtrlType.Items.Count <= t - 129)
                {
                    coboxEx_CtrlType.SelectedIndex = -1;
                    return;
                }
                else
                    coboxEx_CtrlType.SelectedIndex = (int)t - 129;
            }

            // Changing SelectedIndex above ran SelectChanged, which showed the page and may have
            // filled defaults. This switch then writes the entry's values over them. Codes 7 to
            // 128 skip both branches above and match no case here.
            switch (t)
            {
                case (uint)EventType.Scene:                 //调场景
                    if (DevManager.GpiOparamList[ActiveGpiOnum].Trigger == 0x01)
                    {
                        rbSetSceneR.IsChecked = true;
                        Radiobtn_RadioButton_Click(rbSetSceneR);
                    }
                    else if (DevManager.GpiOparamList[ActiveGpiOnum].Trigger == 0x02)
                    {
                        rbSetSceneF.IsChecked = true;
                        Radiobtn_RadioButton_Click(rbSetSceneF);
                    }

                    // A stored scene of 0 leaves the combo's previous selection in place.
                    if (DevManager.GpiOparamList[ActiveGpiOnum].GScene.Scene > 0)
                        coboxEx_scene.SelectedIndex = DevManager.GpiOparamList[ActiveGpiOnum].GScene.Scene - 1;
                    break;
                case (uint)EventType.Mixing:
                    // Trigger codes other than 1 to 4 leave the trigger radios as they were.
                    switch (DevManager.GpiOparamList[ActiveGpiOnum].Trigger)
                    {
                        case 1:
                            rdoSetMixR.IsChecked = true;
                            Radiobtn_RadioButton_Click(rdoSetMixR);
                            break;
                        case 2:
                            rdoSetMixF.IsChecked = true;
                            Radiobtn_RadioButton_Click(rdoSetMixF);
                            break;
                        case 3:
                            rdoSetMixRF.IsChecked = true;
                            Radiobtn_RadioButton_Click(rdoSetMixRF);
                            break;
                        case 4:
                            rdoSetMixFR.IsChecked = true;
                            Radiobtn_RadioButton_Click(rdoSetMixFR);
                            break;
                        default:
                            break;
                    }
                    // Stored zero-based channel numbers map directly to combo positions.
                    coboxEx_Inchn.SelectedIndex = DevManager.GpiOparamList[ActiveGpiOnum].SetMix.InputChannel;
                    coboxEx_Outchn.SelectedIndex = DevManager.GpiOparamList[ActiveGpiOnum].SetMix.OutputChannel;

                    break;
                case (uint)EventType.VolumeSet:
                    if (DevManager.GpiOparamList[ActiveGpiOnum].Trigger == 1)
                    {
                        rdoSetLevelR.IsChecked = true;
                        Radiobtn_RadioButton_Click(rdoSetLevelR);
                    }
                    else if (DevManager.GpiOparamList[ActiveGpiOnum].Trigger == 2)
                    {
                        rdoSetLevelF.IsChecked = true;
                        Radiobtn_RadioButton_Click(rdoSetLevelF);
                    }

                    // The direction radio is set before the channel index because its Checked
                    // handler rebuilds and clears the channel combo.
                    if (DevManager.GpiOparamList[ActiveGpiOnum].SetLevel.Direct == 0)
                    {
                        rdoSetLevelIn.IsChecked = true;
                        Radiobtn_RadioButton_Click(rdoSetLevelIn);
                    }
                    else if (DevManager.GpiOparamList[ActiveGpiOnum].SetLevel.Direct == 1)
                    {
                        rdoSetLevelOut.IsChecked = true;
                        Radiobtn_RadioButton_Click(rdoSetLevelOut);
                    }

                    if (DevManager.GpiOparamList[ActiveGpiOnum].SetLevel.CtrlType == 0)
                    {
                        rdoSetLevelDown.IsChecked = true;
                        Radiobtn_RadioButton_Click(rdoSetLevelDown);
                    }
                    else if (DevManager.GpiOparamList[ActiveGpiOnum].SetLevel.CtrlType == 1)
                    {
                        rdoSetLevelUp.IsChecked = true;
                        Radiobtn_RadioButton_Click(rdoSetLevelUp);
                    }

                    // Setting the slider also updates the step box through
                    // MySlider_step_ValueChanged.
                    mySlider_step.Value = DevManager.GpiOparamList[ActiveGpiOnum].SetLevel.Step;
                    coboxEx_chnselection.SelectedIndex = DevManager.GpiOparamList[ActiveGpiOnum].SetLevel.Channel;
                    break;
                case (uint)EventType.Mute:
                    switch (DevManager.GpiOparamList[ActiveGpiOnum].Trigger)
                    {
                        case 1:
                            rdoSetMuteR.IsChecked = true;
                            Radiobtn_RadioButton_Click(rdoSetMuteR);
                            break;
                        case 2:
                            rdoSetMuteF.IsChecked = true;
                            Radiobtn_RadioButton_Click(rdoSetMuteF);
                            break;
                        case 3:
                            rdoSetMuteRF.IsChecked = true;
                            Radiobtn_RadioButton_Click(rdoSetMuteRF);
                            break;
                        case 4:
                            rdoSetMuteFR.IsChecked = true;
                            Radiobtn_RadioButton_Click(rdoSetMuteFR);
                            break;
                    }
                    // Direction is set before the channel for the same reason: the Checked handler
                    // reloads coboxEx_chnmute.
                    if (DevManager.GpiOparamList[ActiveGpiOnum].SetMute.Direct == 0)
                    {
                        rdoSetMuteIn.IsChecked = true;
                        Radiobtn_RadioButton_Click(rdoSetMuteIn);
                    }
                    else if (DevManager.GpiOparamList[ActiveGpiOnum].SetMute.Direct == 1)
                    {
                        rdoSetMuteOut.IsChecked = true;
                        Radiobtn_RadioButton_Click(rdoSetMuteOut);
                    }

                    coboxEx_chnmute.SelectedIndex = DevManager.GpiOparamList[ActiveGpiOnum].SetMute.Channel;
                    break;
                case (uint)EventType.SysMute:
                    switch (DevManager.GpiOparamList[ActiveGpiOnum].Trigger)
                    {
                        case 1:
                            rdoSysMuteR.IsChecked = true;
                            Radiobtn_RadioButton_Click(rdoSysMuteR);
                            break;
                        case 2:
                            rdoSysMuteF.IsChecked = true;
                            Radiobtn_RadioButton_Click(rdoSysMuteF);
                            break;
                        case 3:
                            rdoSysMuteRF.IsChecked = true;
                            Radiobtn_RadioButton_Click(rdoSysMuteRF);
                            break;
                        case 4:
                            rdoSysMuteFR.IsChecked = true;
                            Radiobtn_RadioButton_Click(rdoSysMuteFR);
                            break;
                    }
                    break;
                case (uint)EventType.UartCmd:
                    // Trigger codes other than 1 and 2 leave both radios as they were.
                    if (DevManager.GpiOparamList[ActiveGpiOnum].Trigger == 1)
                    {
                        rdoSetCmdR.IsChecked = true;
                        Radiobtn_RadioButton_Click(rdoSetCmdR);
                    }
                    else if (DevManager.GpiOparamList[ActiveGpiOnum].Trigger == 2)
                    {
                        rdoSetCmdF.IsChecked = true;
                        Radiobtn_RadioButton_Click(rdoSetCmdF);
                    }

                    // Only the first Length bytes of Cmd are shown. For example, Cmd {0x01, 0xAB,
                    // 0x0D} with Length 2 shows "01 AB". A null Cmd shows empty text.
                    _szCmdTemp = ByteToStr(DevManager.GpiOparamList[ActiveGpiOnum].SetCmd.Cmd, DevManager.GpiOparamList[ActiveGpiOnum].SetCmd.Length);

                    txtSetCmd.Text = _szCmdTemp;
                    break;
                case (uint)EventType.SceneDisplay:
                    if (DevManager.GpiOparamList[ActiveGpiOnum].OutLevel == 0)
                    {
                        rdoDisSceneLH.IsChecked = true;
                        Radiobtn_RadioButton_Click(rdoDisSceneLH);
                    }
                    else if (DevManager.GpiOparamList[ActiveGpiOnum].OutLevel == 1)
                    {
                        rdoDisSceneHL.IsChecked = true;
                        Radiobtn_RadioButton_Click(rdoDisSceneHL);
                    }

                    if (DevManager.GpiOparamList[ActiveGpiOnum].GScene.Scene > 0)
                        coboxEx_cmbdiscene.SelectedIndex = DevManager.GpiOparamList[ActiveGpiOnum].GScene.Scene - 1;
                    break;
                case (uint)EventType.LevelDisplay:
                    if (DevManager.GpiOparamList[ActiveGpiOnum].OutLevel == 0)
                    {
                        rdoDisLevelLH.IsChecked = true;
                        Radiobtn_RadioButton_Click(rdoDisLevelLH);
                    }
                    else if (DevManager.GpiOparamList[ActiveGpiOnum].OutLevel == 1)
                    {
                        rdoDisLevelHL.IsChecked = true;
                        Radiobtn_RadioButton_Click(rdoDisLevelHL);
                    }

                    // Direction is set before the channel because the Checked handler reloads
                    // coboxEx_DisLever.
                    if (DevManager.GpiOparamList[ActiveGpiOnum].DisLevel.Direct == 0)
                    {
                        rdoDisLevelIn.IsChecked = true;
                        Radiobtn_RadioButton_Click(rdoDisLevelIn);
                    }
                    else if (DevManager.GpiOparamList[ActiveGpiOnum].DisLevel.Direct == 1)
                    {
                        rdoDisLevelOut.IsChecked = true;
                        Radiobtn_RadioButton_Click(rdoDisLevelOut);
                    }

                    coboxEx_DisLever.SelectedIndex = DevManager.GpiOparamList[ActiveGpiOnum].DisLevel.Channel;


                    // Reverses the Apply conversion: Limit is divided by 100 with integer
                    // division, plus 18 in dBu format. For example, 2200 gives 22 + 18 = 40, and
                    // -1250 gives -12 because the division truncates toward zero.
                    int level = DevManager.GpiOparamList[ActiveGpiOnum].DisLevel.Limit;
                    int newL = level / 100;
                    this.trackDisLevel.Value = newL + (MainWindow.IsAlldBuFormat ? 18 : 0);

                    break;
                case (uint)EventType.MuteDisplay:
                    if (DevManager.GpiOparamList[ActiveGpiOnum].OutLevel == 0)
                    {
                        rdoDisMuteLH.IsChecked = true;
                        Radiobtn_RadioButton_Click(rdoDisMuteLH);
                    }
                    else if (DevManager.GpiOparamList[ActiveGpiOnum].OutLevel == 1)
                    {
                        rdoDisMuteHL.IsChecked = true;
                        Radiobtn_RadioButton_Click(rdoDisMuteHL);
                    }

                    // Direction is set before the channel because the Checked handler reloads
                    // coboxEx_outChnlevel.
                    if (DevManager.GpiOparamList[ActiveGpiOnum].DisMute.Direct == 0)
                    {
                        rdoDisMuteIn.IsChecked = true;
                        Radiobtn_RadioButton_Click(rdoDisMuteIn);
                    }
                    else if (DevManager.GpiOparamList[ActiveGpiOnum].DisMute.Direct == 1)
                    {
                        rdoDisMuteOut.IsChecked = true;
                        Radiobtn_RadioButton_Click(rdoDisMuteOut);
                    }

                    coboxEx_outChnlevel.SelectedIndex = DevManager.GpiOparamList[ActiveGpiOnum].DisMute.Channel;
                    break;
                case (uint)EventType.SysMuteDisplay:
                    if (DevManager.GpiOparamList[ActiveGpiOnum].OutLevel == 0)
                    {
                        rdoDisSysMuteLH.IsChecked = true;
                        Radiobtn_RadioButton_Click(rdoDisSysMuteLH);
                    }
                    else if (DevManager.GpiOparamList[ActiveGpiOnum].OutLevel == 1)
                    {
                        rdoDisSysMuteHL.IsChecked = true;
                        Radiobtn_RadioButton_Click(rdoDisSysMuteHL);
                    }

                    break;
                case (uint)EventType.SysFailure:
                    break;
                default:
                    break;
            }
        }

        //判断字符是否为Hex
        public bool IsHex(string str)
        {
            // Starts false so that empty or all-space text is rejected. The loop keeps it true
            // only while every character passes.
            bool isHex = false;
            // Spaces are removed before the check, so token lengths are not checked here. "123"
            // passes, and the single-byte parse in UItoStruct rejects it.
            str = str.Replace(" ", "");
            char[] array = str.ToUpper().ToCharArray();

            for (int m = 0; m < array.Length; m++)
            {
                // Uppercasing lets a-f pass. For example, "0a ff" becomes "0AFF" and returns true,
                // while "0G" stops at G and returns false.
                if (Regex.IsMatch(array[m].ToString(), @"[0-9]") || Regex.IsMatch(array[m].ToString(), @"[A-F]"))
                {
                    isHex = true;
                }
                else
                {
                    isHex = false;
                    break;
                }
            }
            return isHex;
        }

        /// <summary>
        /// string转换为byte
        /// </summary>
        /// <param name="txtCustomCmd"></param>
        /// <returns></returns>
        private static byte[] StrToToByte(string txtCustomCmd)
        {
            // Trims, splits on single spaces and parses each token in base 16, so " 01 ab " gives
            // {0x01, 0xAB}. A token above FF makes Convert.ToByte throw OverflowException, which
            // UItoStruct catches.
            string[] cmd = txtCustomCmd.Trim().Split(' ');
            byte[] cmds = new byte[cmd.Length];

            for (int i = 0; i < cmds.Length; i++)
                cmds[i] = Convert.ToByte(cmd[i], 16);

            return cmds;
        }

        /// <summary>
        /// byte转换为sting
        /// </summary>
        /// <param name="bytes"></param>
        /// <param name="len"></param>
        /// <returns></returns>
        public static string ByteToStr(byte[] bytes, int len)
        {
            // Formats the first len bytes as two uppercase hex digits separated by single spaces,
            // the form StrToToByte reads back. For example, {0x0D, 0x0A} with len 2 gives "0D 0A".
            // A null array or len 0 gives empty text, and len must not exceed the array length.
            string str = "";
            if (bytes != null)
            {
                for (int i = 0; i < len; i++)
                    str += (i > 0 ? " " : "") + bytes[i].ToString("X02");
            }
            return str;
        }



        /// <summary>
        /// 类别切换事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CoboxEx_CtrlType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clearing the list in Rad_Checked raises this event with index -1. Returning here
            // keeps SelectChanged from running against an empty list.
            if (coboxEx_CtrlType.SelectedIndex < 0)
                return;

            SelectChanged();
        }

        /// <summary>
        /// 类别切换界面变动
        /// </summary>
        private void SelectChanged()
        {
            // isInput reads only the In radio, so Disable counts as not input.
            bool isInput = (bool)radioButtonEx_In.IsChecked;
            UInt32 curOnum = DevManager.GpiOparamList[ActiveGpiOnum].GpioDirect;

            // True when the checked radios agree with the stored direction: stored 0 with In
            // checked, or a stored nonzero value with In unchecked, which includes Disable. In
            // that case, defaults are filled only for a type the entry does not already hold.
            // Otherwise every page gets its defaults.
            if ((curOnum == 0 && isInput == true) || (curOnum > 0 && isInput == false))
            {//通道方向有改变


                // The output code is used only when the stored direction is output and Disable is
                // unchecked. For example, position 0 then gives 129.
                if (DevManager.GpiOparamList[ActiveGpiOnum].GpioDirect > 0 && (bool)radioButtonEx_Disable.IsChecked == false)
                    ActiveGpioType = (uint)(coboxEx_CtrlType.SelectedIndex + 129);
                else
                    ActiveGpioType = (uint)(coboxEx_CtrlType.SelectedIndex + 1);

                // Compares against the input-style code SelectedIndex + 1, so for a stored display
                // code such as 129 it always differs and Apply is enabled.
                if (DevManager.GpiOparamList[ActiveGpiOnum].ControlType != (uint)(coboxEx_CtrlType.SelectedIndex + 1))
                    btn_apply.IsEnabled = true;

                switch (ActiveGpioType)
                {
                    case (uint)EventType.Scene:                 //调场景
                        // myTabSet page positions follow the type order: pages 0 to 5 for codes 1
                        // to 6, and pages 6 to 10 for codes 129 to 133.
                        myTabSet.SelectedIndex = 0;

                        if (DevManager.GpiOparamList[ActiveGpiOnum].ControlType != (uint)EventType.Scene)
                        {
                            rbSetSceneR.IsChecked = true;
                            coboxEx_scene.SelectedIndex = 0;
                            Radiobtn_RadioButton_Click(this.rbSetSceneR);
                        }



                        break;
                    case (uint)EventType.Mixing:
                        myTabSet.SelectedIndex = 1;
                        if (DevManager.GpiOparamList[ActiveGpiOnum].ControlType != (uint)EventType.Mixing)
                        {
                            rdoSetMixR.IsChecked = true;

                            coboxEx_Inchn.SelectedIndex = 0;
                            coboxEx_Outchn.SelectedIndex = 0;
                            Radiobtn_RadioButton_Click(rdoSetMixR);
                        }

                        break;
                    case (uint)EventType.VolumeSet:
                        myTabSet.SelectedIndex = 2;
                        if (DevManager.GpiOparamList[ActiveGpiOnum].ControlType != (uint)EventType.VolumeSet)
                        {
                            rdoSetLevelR.IsChecked = true;
                            Radiobtn_RadioButton_Click(rdoSetLevelR);

                            rdoSetLevelIn.IsChecked = true;
                            Radiobtn_RadioButton_Click(rdoSetLevelIn);

                            // The channel is set after the In radio because that radio's handler
                            // reloads and clears the channel combo.
                            coboxEx_chnselection.SelectedIndex = 0;


                            // The default step of 5 also reaches the step box through the slider
                            // handler.
                            mySlider_step.Value = 5;

                            rdoSetLevelUp.IsChecked = true;
                            Radiobtn_RadioButton_Click(rdoSetLevelUp);
                        }

                        break;
                    case (uint)EventType.Mute:
                        myTabSet.SelectedIndex = 3;
                        if (DevManager.GpiOparamList[ActiveGpiOnum].ControlType != (uint)EventType.Mute)
                        {
                            rdoSetMuteR.IsChecked = true;
                            Radiobtn_RadioButton_Click(rdoSetMuteR);

                            rdoSetMuteIn.IsChecked = true;
                            Radiobtn_RadioButton_Click(rdoSetMuteIn);
                        }



                        break;
                    case (uint)EventType.SysMute:
                        myTabSet.SelectedIndex = 4;
                        if (DevManager.GpiOparamList[ActiveGpiOnum].ControlType != (uint)EventType.SysMute)
                        {
                            rdoSysMuteR.IsChecked = true;
                            Radiobtn_RadioButton_Click(rdoSysMuteR);
                        }



                        break;
                    case (uint)EventType.UartCmd:
                        myTabSet.SelectedIndex = 5;

                        if (DevManager.GpiOparamList[ActiveGpiOnum].ControlType != (uint)EventType.UartCmd)
                        {
                            rdoSetCmdR.IsChecked = true;
                            this.txtSetCmd.Text = "";
                            Radiobtn_RadioButton_Click(rdoSetCmdR);
                        }

                        break;
                    case (uint)EventType.SceneDisplay:

                        myTabSet.SelectedIndex = 6;
                        if (DevManager.GpiOparamList[ActiveGpiOnum].ControlType != (uint)EventType.SceneDisplay)
                        {
                            rdoDisSceneLH.IsChecked = true;
                            Radiobtn_RadioButton_Click(rdoDisSceneLH);
                            coboxEx_cmbdiscene.SelectedIndex = 0;
                        }

                        break;
                    case (uint)EventType.LevelDisplay:
                        myTabSet.SelectedIndex = 7;

                        if (DevManager.GpiOparamList[ActiveGpiOnum].ControlType != (uint)EventType.LevelDisplay)
                        {
                            rdoDisLevelLH.IsChecked = true;
                            Radiobtn_RadioButton_Click(rdoDisLevelLH);

                            rdoDisLevelIn.IsChecked = true;
                            Radiobtn_RadioButton_Click(rdoDisLevelIn);

                            coboxEx_DisLever.SelectedIndex = 0;

                            // Default track position 40. In dBu format, Apply stores it as (40 -
                            // 18) * 100 = 2200.
                            trackDisLevel.Value = 40;
                        }


                        break;
                    case (uint)EventType.MuteDisplay:
                        myTabSet.SelectedIndex = 8;
                        if (DevManager.GpiOparamList[ActiveGpiOnum].ControlType != (uint)EventType.MuteDisplay)
                        {
                            rdoDisMuteLH.IsChecked = true;
                            Radiobtn_RadioButton_Click(rdoDisMuteLH);

                            rdoDisMuteIn.IsChecked = true;
                            Radiobtn_RadioButton_Click(rdoDisMuteIn);

                            coboxEx_outChnlevel.SelectedIndex = 0;
                        }

                        break;
                    case (uint)EventType.SysMuteDisplay:
                        myTabSet.SelectedIndex = 9;
                        if (DevManager.GpiOparamList[ActiveGpiOnum].ControlType != (uint)EventType.SysMuteDisplay)
                        {
                            rdoDisSysMuteLH.IsChecked = true;
                            Radiobtn_RadioButton_Click(rdoDisSysMuteLH);
                        }



                        break;
                    case (uint)EventType.SysFailure:
                        myTabSet.SelectedIndex = 10;
                        break;
                    default:
                        break;
                }
            }
            else
            {
                // The checked direction differs from the stored one, so every selection here
                // counts as a change: Apply is enabled and the chosen page is reset to defaults.
                // In or Disable gives codes from 1, and output gives codes from 129.
                if ((bool)radioButtonEx_In.IsChecked || (bool)radioButtonEx_Disable.IsChecked)
                    ActiveGpioType = (uint)(coboxEx_CtrlType.SelectedIndex + 1);
                else
                    ActiveGpioType = (uint)(coboxEx_CtrlType.SelectedIndex + 129);

                btn_apply.IsEnabled = true;
                switch (ActiveGpioType)
                {
                    case (uint)EventType.Scene:                 //调场景
                        myTabSet.SelectedIndex = 0;

                        rbSetSceneR.IsChecked = true;
                        coboxEx_scene.SelectedIndex = 0;
                        Radiobtn_RadioButton_Click(this.rbSetSceneR);

                        break;
                    case (uint)EventType.Mixing:
                        myTabSet.SelectedIndex = 1;

                        rdoSetMixR.IsChecked = true;
                        Radiobtn_RadioButton_Click(rdoSetMixR);

                        coboxEx_Inchn.SelectedIndex = 0;
                        coboxEx_Outchn.SelectedIndex = 0;


                        break;
                    case (uint)EventType.VolumeSet:
                        myTabSet.SelectedIndex = 2;

                        rdoSetLevelR.IsChecked = true;
                        Radiobtn_RadioButton_Click(rdoSetLevelR);

                        rdoSetLevelIn.IsChecked = true;
                        Radiobtn_RadioButton_Click(rdoSetLevelIn);

                        coboxEx_chnselection.SelectedIndex = 0;


                        mySlider_step.Value = 5;

                        rdoSetLevelUp.IsChecked = true;
                        Radiobtn_RadioButton_Click(rdoSetLevelUp);


                        break;
                    case (uint)EventType.Mute:
                        myTabSet.SelectedIndex = 3;

                        rdoSetMuteR.IsChecked = true;
                        Radiobtn_RadioButton_Click(rdoSetMuteR);

                        rdoSetMuteIn.IsChecked = true;
                        Radiobtn_RadioButton_Click(rdoSetMuteIn);



                        break;
                    case (uint)EventType.SysMute:
                        myTabSet.SelectedIndex = 4;

                        rdoSysMuteR.IsChecked = true;
                        Radiobtn_RadioButton_Click(rdoSysMuteR);



                        break;
                    case (uint)EventType.UartCmd:
                        myTabSet.SelectedIndex = 5;

                        rdoSetCmdR.IsChecked = true;
                        Radiobtn_RadioButton_Click(rdoSetCmdR);
                        // Clearing the text means Apply is refused until new hex text is entered.
                        this.txtSetCmd.Text = "";

                        break;
                    case (uint)EventType.SceneDisplay:

                        myTabSet.SelectedIndex = 6;

                        rdoDisSceneLH.IsChecked = true;
                        Radiobtn_RadioButton_Click(rdoDisSceneLH);

                        coboxEx_cmbdiscene.SelectedIndex = 0;


                        break;
                    case (uint)EventType.LevelDisplay:
                        myTabSet.SelectedIndex = 7;

                        rdoDisLevelLH.IsChecked = true;
                        Radiobtn_RadioButton_Click(rdoDisLevelLH);

                        rdoDisLevelIn.IsChecked = true;
                        Radiobtn_RadioButton_Click(rdoDisLevelIn);

                        coboxEx_DisLever.SelectedIndex = 0;

                        trackDisLevel.Value = 40;


                        break;
                    case (uint)EventType.MuteDisplay:
                        myTabSet.SelectedIndex = 8;
                        rdoDisMuteLH.IsChecked = true;
                        Radiobtn_RadioButton_Click(rdoDisMuteLH);

                        rdoDisMuteIn.IsChecked = true;
                        Radiobtn_RadioButton_Click(rdoDisMuteIn);

                        coboxEx_outChnlevel.SelectedIndex = 0;


                        break;
                    case (uint)EventType.SysMuteDisplay:
                        myTabSet.SelectedIndex = 9;
                        rdoDisSysMuteLH.IsChecked = true;
                        Radiobtn_RadioButton_Click(rdoDisSysMuteLH);


                        break;
                    case (uint)EventType.SysFailure:
                        myTabSet.SelectedIndex = 10;
                        break;
                    default:
                        break;
                }
            }
        }



        /// <summary>
        /// 输入输出选项
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Rad_Checked(object sender, RoutedEventArgs e)
        {
            // Sender is the direction radio that has just become checked.
            RadioButton radio = (RadioButton)sender;

            // Clearing raises SelectionChanged with -1, which CoboxEx_CtrlType_SelectionChanged
            // ignores.
            coboxEx_CtrlType.Items.Clear();
            // The label follows the output radio's state, which is already updated when this
            // handler runs.
            lbl_control_display.Content = radioButtonEx_Out.IsChecked == true ? LanguageString.Language.StrDisplayType[LanguageString.Language.Code] : LanguageString.Language.StrControlType[LanguageString.Language.Code];
            // Output lists four display types at positions 0 to 3, for codes 129 to 132. Disable
            // and In both get the six control types at positions 0 to 5, for codes 1 to 6.
            if (radio.Equals(radioButtonEx_Out))
            {
                coboxEx_CtrlType.Items.Add(LanguageString.Language.StrSceneDisplay[LanguageString.Language.Code]);
                coboxEx_CtrlType.Items.Add(LanguageString.Language.StrLevelDisplay[LanguageString.Language.Code]);
                coboxEx_CtrlType.Items.Add(LanguageString.Language.StrChnnMuteDisplay[LanguageString.Language.Code]);
                coboxEx_CtrlType.Items.Add(LanguageString.Language.StrSysMuteDisplay[LanguageString.Language.Code]);
            }
            else
            {


                coboxEx_CtrlType.Items.Add(LanguageString.Language.StrSceneSet[LanguageString.Language.Code]);
                coboxEx_CtrlType.Items.Add(LanguageString.Language.StrMixerSet[LanguageString.Language.Code]);
                coboxEx_CtrlType.Items.Add(LanguageString.Language.StrVolumeSet[LanguageString.Language.Code]);
                coboxEx_CtrlType.Items.Add(LanguageString.Language.StrChnnMuteSet[LanguageString.Language.Code]);
                coboxEx_CtrlType.Items.Add(LanguageString.Language.StrSysMuteSet[LanguageString.Language.Code]);
                coboxEx_CtrlType.Items.Add(LanguageString.Language.StrCmdSet[LanguageString.Language.Code]);
            }


            // Selecting position 0 raises SelectionChanged and runs SelectChanged for the first
            // type, so a direction change always shows that type's page first.
            coboxEx_CtrlType.SelectedIndex = 0;
        }

        /// <summary>
        /// GPIO编号选项被点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GPOIOSetting_Checked(object sender, RoutedEventArgs e)
        {
            // Tag holds the list position set in InitUiString.
            RadioButton radio = (RadioButton)sender;
            ActiveGpiOnum = Convert.ToInt32(radio.Tag.ToString());

            // Pin index 0 has no output option. An output setting therefore switches to Disable
            // before the output radio is collapsed, and checking Disable reloads the input type
            // list.
            if ((bool)radioButtonEx_Out.IsChecked && ActiveGpiOnum == 0)
                radioButtonEx_Disable.IsChecked = true;

            // The output radio is shown only when the config has output GPIO and the pin is not
            // index 0.
            radioButtonEx_Out.Visibility = DeviceConfig.SysConfig.IsHaveOutputGPIO ? (ActiveGpiOnum == 0 ? Visibility.Collapsed : Visibility.Visible) : Visibility.Collapsed;
            // GetGpioInfo is called before ChangedGpioRunPara reads the new pin's entry.
            DevManager.GetGpioInfo();
            ChangedGpioRunPara();
        }

        /// <summary>
        /// 单选按钮点击事件
        /// </summary>
        /// <param name="btn"></param>
        private void Radiobtn_RadioButton_Click(RadioButton btn)
        {
        }


        /// <summary>
        /// 语言切换
        /// </summary>
        public void LanguageChanged()
        {
            // Texts come from LanguageString.Language.Code at call time. The scene, channel and
            // type combos are filled elsewhere and keep their existing text.
            lbl_control_display.Content = radioButtonEx_Out.IsChecked == true ? LanguageString.Language.StrDisplayType[LanguageString.Language.Code] : LanguageString.Language.StrControlType[LanguageString.Language.Code];
            lbl_deriction.Content = LanguageString.Language.StrGPIODirection[LanguageString.Language.Code];
            lbl_InpHigh.Content = LanguageString.Language.StrHighInput[LanguageString.Language.Code];
            lbl_InpLow.Content = LanguageString.Language.StrLowInput[LanguageString.Language.Code];
            lbl_node.Content = LanguageString.Language.StrNote[LanguageString.Language.Code];
            lbl_Off.Content = LanguageString.Language.StrClosed[LanguageString.Language.Code];
            lbl_OutpHigh.Content = LanguageString.Language.StrHighOutput[LanguageString.Language.Code];
            lbl_OutpLow.Content = LanguageString.Language.StrLowOutput[LanguageString.Language.Code];

            btn_apply.Content = LanguageString.Language.StrApply[LanguageString.Language.Code];

            radioButtonEx_Disable.Content = LanguageString.Language.StrClosed[LanguageString.Language.Code];
            radioButtonEx_In.Content = LanguageString.Language.StrInput[LanguageString.Language.Code];
            radioButtonEx_Out.Content = LanguageString.Language.StrOutput[LanguageString.Language.Code];

            lbl_triggerType.Content = LanguageString.Language.StrTriggerType[LanguageString.Language.Code];
            lbl_deriction.Content = LanguageString.Language.StrGPIODirection[LanguageString.Language.Code];
            rbSetSceneR.Content = LanguageString.Language.StrRisedge[LanguageString.Language.Code];
            rbSetSceneF.Content = LanguageString.Language.StrFalledge[LanguageString.Language.Code];
            lbl_sceneSelection.Content = LanguageString.Language.StrSceneSelection[LanguageString.Language.Code];

            lbl_triggerType2.Content = LanguageString.Language.StrTriggerType[LanguageString.Language.Code];
            rdoSetMixR.Content = LanguageString.Language.StrRiseEdgeOn[LanguageString.Language.Code];
            rdoSetMixF.Content = LanguageString.Language.StrFallEdgeOn[LanguageString.Language.Code];
            // Combined trigger labels join two strings with a comma. These two radios store
            // trigger codes 3 and 4.
            rdoSetMixRF.Content = LanguageString.Language.StrRiseEdgeOn[LanguageString.Language.Code] + "," + LanguageString.Language.StrFallEdgeOff[LanguageString.Language.Code];
            rdoSetMixFR.Content = LanguageString.Language.StrFallEdgeOn[LanguageString.Language.Code] + "," + LanguageString.Language.StrRiseEdgeOff[LanguageString.Language.Code];

            lbl_inpChnn.Content = LanguageString.Language.StrInpChnn[LanguageString.Language.Code];
            lbl_outpChnn.Content = LanguageString.Language.StrOutpChnn[LanguageString.Language.Code];

            lbl_triggerType3.Content = LanguageString.Language.StrTriggerType[LanguageString.Language.Code];
            lbl_inp_outp.Content = LanguageString.Language.StrInpOutpSelection[LanguageString.Language.Code];
            lbl_turn.Content = LanguageString.Language.StrTuning[LanguageString.Language.Code];
            lbl_chnnSelection.Content = LanguageString.Language.StrChnnSelection[LanguageString.Language.Code];
            // The unit suffix follows MainWindow.IsAlldBuFormat when this runs and changes only
            // when the method runs again.
            lbl_gainStep.Content = LanguageString.Language.StrGainStep[LanguageString.Language.Code] + (MainWindow.IsAlldBuFormat ? "(dBu)" : "(dBFS)");
            rdoSetLevelR.Content = LanguageString.Language.StrRisedge[LanguageString.Language.Code];
            rdoSetLevelF.Content = LanguageString.Language.StrFalledge[LanguageString.Language.Code];
            rdoSetLevelIn.Content = LanguageString.Language.StrInput[LanguageString.Language.Code];
            rdoSetLevelOut.Content = LanguageString.Language.StrOutput[LanguageString.Language.Code];
            rdoSetLevelUp.Content = LanguageString.Language.StrIncrease[LanguageString.Language.Code];
            rdoSetLevelDown.Content = LanguageString.Language.StrDecrease[LanguageString.Language.Code];





            lbl_triggerType4.Content = LanguageString.Language.StrTriggerType[LanguageString.Language.Code];
            lbl_inp_outp2.Content = LanguageString.Language.StrInpOutpSelection[LanguageString.Language.Code];
            lbl_chnn_selection.Content = LanguageString.Language.StrChnnSelection[LanguageString.Language.Code];
            rdoSetMuteR.Content = LanguageString.Language.StrRiseEdgeMute[LanguageString.Language.Code];
            rdoSetMuteRF.Content = LanguageString.Language.StrRiseEdgeMute[LanguageString.Language.Code] + "," + LanguageString.Language.StrFallCancelMute[LanguageString.Language.Code];
            rdoSetMuteF.Content = LanguageString.Language.StrFallEdgeMute[LanguageString.Language.Code];
            rdoSetMuteFR.Content = LanguageString.Language.StrFallEdgeMute[LanguageString.Language.Code] + "," + LanguageString.Language.StrRigeCancelMute[LanguageString.Language.Code];
            rdoSetMuteIn.Content = LanguageString.Language.StrInput[LanguageString.Language.Code];
            rdoSetMuteOut.Content = LanguageString.Language.StrOutput[LanguageString.Language.Code];

            lbl_triggerType5.Content = LanguageString.Language.StrTriggerType[LanguageString.Language.Code];
            rdoSysMuteR.Content = LanguageString.Language.StrRiseEdgeMute[LanguageString.Language.Code];
            rdoSysMuteF.Content = LanguageString.Language.StrFallEdgeMute[LanguageString.Language.Code];
            rdoSysMuteRF.Content = LanguageString.Language.StrRiseEdgeMute[LanguageString.Language.Code] + "," + LanguageString.Language.StrFallCancelMute[LanguageString.Language.Code];
            rdoSysMuteFR.Content = LanguageString.Language.StrFallEdgeMute[LanguageString.Language.Code] + "," + LanguageString.Language.StrRigeCancelMute[LanguageString.Language.Code];

            lbl_triggerType6.Content = LanguageString.Language.StrTriggerType[LanguageString.Language.Code];
            lbl_rs232.Content = LanguageString.Language.StrRS232Cmd[LanguageString.Language.Code];
            rdoSetCmdR.Content = LanguageString.Language.StrRisedge[LanguageString.Language.Code];
            rdoSetCmdF.Content = LanguageString.Language.StrFalledge[LanguageString.Language.Code];

            lbl_outType.Content = LanguageString.Language.StrOutputLevelType[LanguageString.Language.Code];
            lbl_sceneSelection2.Content = LanguageString.Language.StrSceneSelection[LanguageString.Language.Code];
            rdoDisSceneLH.Content = LanguageString.Language.StrLowLevelOutp[LanguageString.Language.Code];
            rdoDisSceneHL.Content = LanguageString.Language.StrHighLevelOutp[LanguageString.Language.Code];

            lbl_outType2.Content = LanguageString.Language.StrOutputLevelType[LanguageString.Language.Code];
            lbl_inp_outp3.Content = LanguageString.Language.StrInpOutpSelection[LanguageString.Language.Code];
            lbl_chnnSelection3.Content = LanguageString.Language.StrChnnSelection[LanguageString.Language.Code];
            // The same flag sets the 18 offset that UItoStruct and ChangedGpioRunPara apply to the
            // level-display track.
            lbl_limit.Content = LanguageString.Language.StrLimitLevel[LanguageString.Language.Code] + (MainWindow.IsAlldBuFormat ? "(dBu)" : "(dBFS)");
            rdoDisLevelIn.Content = LanguageString.Language.StrInput[LanguageString.Language.Code];
            rdoDisLevelOut.Content = LanguageString.Language.StrOutput[LanguageString.Language.Code];
            rdoDisLevelLH.Content = LanguageString.Language.StrLowLevelOutp[LanguageString.Language.Code];
            rdoDisLevelHL.Content = LanguageString.Language.StrHighLevelOutp[LanguageString.Language.Code];




            lbl_out_type.Content = LanguageString.Language.StrOutputLevelType[LanguageString.Language.Code];
            lbl_inp_outp4.Content = LanguageString.Language.StrInpOutpSelection[LanguageString.Language.Code];
            lbl_chnnSelection4.Content = LanguageString.Language.StrChnnSelection[LanguageString.Language.Code];
            rdoDisMuteIn.Content = LanguageString.Language.StrInput[LanguageString.Language.Code];
            rdoDisMuteOut.Content = LanguageString.Language.StrOutput[LanguageString.Language.Code];
            rdoDisMuteLH.Content = LanguageString.Language.StrLowLevelOutp[LanguageString.Language.Code];
            rdoDisMuteHL.Content = LanguageString.Language.StrHighLevelOutp[LanguageString.Language.Code];

            lbl_out_type2.Content = LanguageString.Language.StrOutputLevelType[LanguageString.Language.Code];
            lbl_noParamter.Content = LanguageString.Language.StrNoParamer[LanguageString.Language.Code];
            lbl_paramter.Content = LanguageString.Language.StrParamerSet[LanguageString.Language.Code];
            rdoDisSysMuteLH.Content = LanguageString.Language.StrLowLevelOutp[LanguageString.Language.Code];
            rdoDisSysMuteHL.Content = LanguageString.Language.StrHighLevelOutp[LanguageString.Language.Code];


        }
    }
}
