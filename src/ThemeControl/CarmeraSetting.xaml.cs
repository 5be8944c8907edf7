/*
 * Provides the camera-control and voice-tracking settings panel for the current device. The
 * constructor fills the combo boxes, wires events, and localizes the labels. Pan/tilt/zoom button
 * presses and releases become PTZ commands sent through DevManager.VoiceParam. Moving a slider, or
 * editing its paired text box, packs the whole form into a MeterCustomCmd and sends it. Device
 * replies come back through DevManager events and are written back into the controls. While they
 * are written back, the _isUpdate flag keeps those changes from being sent to the device again.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Runtime.InteropServices;
using VelteTor.Dialogs;
using Tiger.bas.Manager;
using static Tiger.bas.Core.Protocal;
using VelteTor.LanguageString;
using Tiger.bas.Configuration;

namespace VelteTor.ThemeControl
{
    // <summary>
    // 声控跟踪界面中的云台，语音跟踪控制界面
    // </summary>

    /// <summary>
    /// CarmeraSetting.xaml 的交互逻辑
    /// </summary>
    public partial class CarmeraSetting : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// 控件是否响应事件
        /// </summary>
        private bool _isUpdate = false;
        /// <summary>
        /// Slider控件
        /// </summary>
        private List<Slider> sliders;
        /// <summary>
        /// customTextBox控件
        /// </summary>
        private List<CustomControl.customTextBox> customTextBoxes;
        /// <summary>
        /// 按钮
        /// </summary>
        private List<Button> buttons;
        /// <summary>
        /// tick
        /// </summary>
        private DateTime _lastTime = DateTime.Now;
        /// <summary>
        /// 构造方法
        /// </summary>
        public CarmeraSetting()
        {
            // The order matters: InitUi builds the buttons list that initEventHandle loops over,
            // so swapping those two calls would hit a null list.
            InitializeComponent(); 
            LanguageChanged();          
            InitUi();
            initEventHandle();            
        }
        /// <summary>
        /// 初始化事件
        /// </summary>
        private void initEventHandle()
        {
            // Hooks the device manager's get/set replies for voice-trace data, which drive
            // ShowVoiceTraceInfo and the failure message.
            DevManager.GetAutoTraced += new EventHandler<Tiger.bas.Manager.NetEventArgs>(VoiceManager_GetAutoTraced);
            DevManager.SetAutoTraced += new EventHandler<Tiger.bas.Manager.NetEventArgs>(VoiceManager_SetAutoTraced);
            //给button添加事件
            foreach (Button b in buttons)
            {
                // Preview (tunneling) mouse events are used so every button reports both press and
                // release; the direction buttons need the release to send a stop command.
                b.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(Btn_MouseLeftButtonDown);
                b.PreviewMouseLeftButtonUp += new MouseButtonEventHandler(Btn_MouseLeftButtonUp);
            }
            txt_CustomCmd.PreviewKeyDown += new KeyEventHandler(Txt_CustomCmd_PreviewKeyDown);
            txt_CustomCmd.TextChanged += Txt_CustomCmd_TextChanged;
            this.IsVisibleChanged += CarmeraSetting_IsVisibleChanged;
        }

        /// <summary>
        /// 界面可见状态改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void CarmeraSetting_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // IsVisibleChanged fires on both show and hide, so the request is made only when the
            // panel becomes visible, a device exists and a microphone is selected.
            if (this.IsVisible && DevManager.CurrentDevice != null && com_MicNO.Items.Count > 0 && com_MicNO.SelectedIndex >= 0)
            {
                //刷新 声控，自动跟踪设备信息
            	  DevManager.VoiceParam.GetVoiceTraceInfo(com_MicNO.SelectedIndex);
            }
        }

        /// <summary>
        /// 命令行文本改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Txt_CustomCmd_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Reformats the command text into space-separated uppercase byte pairs with the caret
            // at the end; for example "a1b2c" becomes "A1 B2 C" (length 5 gives n = 3, and the
            // last piece keeps the odd leftover character).
            string s = txt_CustomCmd.Text.Replace(" ", "");
            string ss = string.Empty;
            int n = s.Length / 2 + s.Length % 2;
            for (int i = 0; i < n; i++)
            {
                if (i < n - 1)
                {
                    ss += s.Substring(i * 2, 2);
                    ss += " ";
                }
                else
                {
                    ss += s.Substring(i * 2);
                }
            }
            txt_CustomCmd.Text = ss.ToUpper();
            txt_CustomCmd.SelectionStart = ss.Length;
        }
        /// <summary>
        /// 按键事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Txt_CustomCmd_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // 95 characters is the length of 32 bytes written as pairs with single spaces (32 × 2
            // + 31), so only Backspace is accepted once that length is reached.
            if (txt_CustomCmd.Text.Length >= 95 && e.Key != Key.Back)   //只支持32字节
            {
                e.Handled = true;
            }
            else if (!IsValidKeyPressed(e))
            {
                e.Handled = true;
            }
        }
        /// <summary>
        /// 是否是有效按键
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        private bool IsValidKeyPressed(KeyEventArgs e)
        {
            // Accepts number-row and keypad digits, Backspace, presses whose key state matches the
            // current state of A–F, and Control with C or V for copy and paste; everything else is
            // swallowed by the caller.
            if (((e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9) ||
                 (e.Key >= Key.D0 && e.Key <= Key.D9) ||
                 e.Key == Key.Back || e.KeyStates == Keyboard.GetKeyStates(Key.A) || e.KeyStates == Keyboard.GetKeyStates(Key.B) ||
                 e.KeyStates == Keyboard.GetKeyStates(Key.C) || e.KeyStates == Keyboard.GetKeyStates(Key.D) || e.KeyStates == Keyboard.GetKeyStates(Key.E) ||
                 e.KeyStates == Keyboard.GetKeyStates(Key.F)) ||
                (e.KeyboardDevice.Modifiers == ModifierKeys.Control && (e.KeyStates == Keyboard.GetKeyStates(Key.C) || e.KeyStates == Keyboard.GetKeyStates(Key.V))))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 云台方向按钮的松开操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Release handler: the five action buttons fire on press only, so only the direction,
            // zoom, focus and aperture buttons send something here.
            Button b = (Button)sender;
            bool isCloudBtn = b.Equals(btn_send) || b.Equals(btn_apply) || b.Equals(btn_Call) ||b.Equals(btn_Clear) || b.Equals(btn_Save);
            if (!isCloudBtn)
            {
 
                EPtzcmdType cmdType = GetButtonCmdType((sender as Button).Name);

                // Protocol index 0 or 1 (PELCO-D or PELCO-P in InitUi) always sends a general
                // PTZ_STOP; index 2 (VISCA) sends a stop command chosen by the released button's
                // command type.
                int num= com_protocol_camera.SelectedIndex; 
                //要发的命令
                EPtzcmdType newcmdtype = cmdType;
                //if 老协议
                if (num == 0 || num == 1)
                {
                    newcmdtype = EPtzcmdType.PTZ_STOP;
                }
                else
                {
                    switch (cmdType)
                    {
                        case EPtzcmdType.PTZ_DIR_LEFT:
                        case EPtzcmdType.PTZ_DIR_RIGHT:
                        case EPtzcmdType.PTZ_DIR_UP:
                        case EPtzcmdType.PTZ_DIR_DOWN:
                            newcmdtype = EPtzcmdType.PTZ_STOP_DIR;
                            break;
                        case EPtzcmdType.PTZ_ZOOM_IN:
                        case EPtzcmdType.PTZ_ZOOM_OUT:
                            newcmdtype = EPtzcmdType.PTZ_STOP_ZOOM;
                            break;
                        case EPtzcmdType.PTZ_FOCUS_NEAR:
                        case EPtzcmdType.PTZ_FOCUS_FAR:
                            newcmdtype = EPtzcmdType.PTZ_STOP_FOCUS;
                            break;
                        case EPtzcmdType.PTZ_APER_BIG:
                        case EPtzcmdType.PTZ_APER_SMALL:
                            newcmdtype = EPtzcmdType.PTZ_STOP_DIR;
                            break;
                        default:
                            break;
                    }
                }

                // Speed index maps to the listed value: the default index 4 gives (4 + 1) × 10 =
                // 50, matching the "50" entry.
                int speed = (com_speed.SelectedIndex + 1) * 10;
                SendPtzCmd(newcmdtype, speed);
            }
        }


        /// <summary>
        /// 获取要发送的云台命令类型
        /// </summary>
        /// <param name="buttonName"></param>
        /// <returns></returns>
        private EPtzcmdType GetButtonCmdType(string buttonName)
        {
            // Takes the text after the first underscore of the button's name and parses it as an
            // EPtzcmdType, ignoring case; "button_PTZ_DIR_LEFT" gives "PTZ_DIR_LEFT". Enum.Parse
            // throws if the suffix names no member, so button names must match the enum.
            int num1 = buttonName.IndexOf('_');
            string text1 = buttonName.Substring(num1 + 1, buttonName.Length - num1 - 1);
            //type为本控件发送的命令类型
            EPtzcmdType type = (EPtzcmdType)Enum.Parse(typeof(EPtzcmdType), text1, true);

            return type;
        }

        /// <summary>
        /// 按下发送
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The send button sends the custom serial command and the apply button sends the full
            // settings. Call, Clear and Save send patrol commands carrying the selected preset
            // index. Every other button starts its own movement at the chosen speed, which the
            // release handler later stops.
            Button b = (Button)sender;
            if (b.Equals(btn_send)) SendCmdData();
            else if (b.Equals(btn_apply)) SendCameraData();
            else if (b.Equals(btn_Call)) SendPtzCmd(EPtzcmdType.PTZ_CALL_PATROL, com_presetPos_control.SelectedIndex);
            else if (b.Equals(btn_Clear)) SendPtzCmd(EPtzcmdType.PTZ_CLEAN_PATROL, com_presetPos_control.SelectedIndex);
            else if (b.Equals(btn_Save)) SendPtzCmd(EPtzcmdType.PTZ_SAVE_PATROL, com_presetPos_control.SelectedIndex);
            else
            {
                EPtzcmdType cmdType = GetButtonCmdType((sender as Button).Name);
                int speed = (com_speed.SelectedIndex + 1) * 10;

                SendPtzCmd(cmdType, speed);
            }


        }


        /// <summary>
        /// 发送Custom数据
        /// </summary>
        private void SendCmdData()
        {
            // An empty box sends nothing; non-hex text shows the voice-track failure message
            // instead of sending.
            if (txt_CustomCmd.Text.Length != 0)
            {
                if (!IsHex(txt_CustomCmd.Text))
                {
                    DialogHelper.MsgBoxHelper(LanguageString.Language.StrVoiceTrack[LanguageString.Language.Code], LanguageString.Language.StrSetVoiceTrackFail[LanguageString.Language.Code]);
                }
                else
                {
                    // Relies on the TextChanged formatting producing single-space-separated pairs;
                    // for example "A1 B2 C" splits into 0xA1, 0xB2 and 0x0C.
                    string[] sAry = this.txt_CustomCmd.Text.Trim().Split(' ');
                    byte[] bSend = new byte[sAry.Length];

                    for (int i = 0; i < bSend.Length; i++)
                    {
                        bSend[i] = Convert.ToByte(sAry[i], 16);
                    }

                    int iAryLen;    //经过一段计算 发送的字节不能大于byte数组的长度
                    // The byte count passed is capped at 32, while the whole array is still handed
                    // to SendSerialPortCmd along with the selected port index.
                    iAryLen = (bSend.Length > 32 ? 32 : bSend.Length);
                    DevManager.VoiceParam.SendSerialPortCmd(cmbCustomPort.SelectedIndex, iAryLen, bSend);
                }
            }
        }

        /// <summary>
        /// 发送云台命令
        /// </summary>
        /// <param name="cmdType"></param>
        /// <param name="param"></param>
        private void SendPtzCmd(EPtzcmdType cmdType, int param)
        {
                // Nothing is sent while DevManager reports no connection. Each selector index is
                // cast to a byte; speeds reach at most 120 and preset indexes 31, so these values
                // fit.
                if (DevManager.ConnState)
                {
                    // Packs camera serial port, camera address and protocol indexes with the speed
                    // or preset parameter and the command type.
                    PtzCtrlInfo param1 = new PtzCtrlInfo((byte)coboxEx_camSerial.SelectedIndex, (byte)com_CameraAddr_Set.SelectedIndex, (byte)com_protocol_camera.SelectedIndex, (byte)param, cmdType);

                    DevManager.VoiceParam.SendPtzCmd(param1);
                }
        }

        /// <summary>
        /// 初始化Ui
        /// </summary>
        private void InitUi()
        {
            buttons = new List<Button>() { 
                btn_apply,
                button_PTZ_APER_BIG,
                btn_Call,
                btn_Clear,
                button_PTZ_FOCUS_FAR,
                button_PTZ_FOCUS_NEAR,
                btn_Save,
                btn_send,
                button_PTZ_APER_SMALL,
                button_PTZ_ZOOM_IN,
                button_PTZ_ZOOM_OUT,
                button_PTZ_DIR_LEFT,
                button_PTZ_DIR_UP,
                button_PTZ_DIR_DOWN,
                button_PTZ_DIR_RIGHT,
            };
            // Kept in the same order as customTextBoxes below, because the wiring loop indexes
            // both lists with the slider count.
            sliders = new List<Slider>() { 
                slider_duration, 
                slider_speechSpace,
                slider_swichTme, 
                slider_threshold 
            };
            customTextBoxes = new List<CustomControl.customTextBox>() { 
                txt_duration, 
                txt_speechSpace, 
                txt_swichTime,
                txt_threshold,
            };

            // Links each text box to its slider in both directions: a typed value moves the
            // slider, and the slider's handler updates the box and sends the settings.
            for (int i = 0; i < sliders.Count; i++)
            {
                customTextBoxes[i].ValueChanged += new EventHandler(CarmeraSetting_ValueChanged);
                sliders[i].ValueChanged += new RoutedPropertyChangedEventHandler<double>(Sl_ValueChanged);
            }
            #region 初始化控件的值
            // Builds InChnnNum + 6 microphone entries, suffixing the extra six with "#"; with
            // InChnnNum = 8 the list is "1".."8" then "9#".."14#". com_defaultMic gets a leading
            // "None", so its index is always channel + 1.
            int i1 = 1;
            com_defaultMic.Items.Add("None");
            for (; i1 <= BasicConfig.ModuleInfo.InChnnNum + 6; i1++)
            {
                if (i1 > BasicConfig.ModuleInfo.InChnnNum)
                {
                    com_MicNO.Items.Add(i1 + "#");
                    com_defaultMic.Items.Add(i1 + "#");
                }
                else
                {
                    com_defaultMic.Items.Add(i1.ToString());
                    com_MicNO.Items.Add(i1.ToString());
                }
            }
            com_MicNO.SelectedIndex = 0;
            com_defaultMic.SelectedIndex = 0;
            // Seven priority levels, "1".."7", stored on the device as indexes 0–6.
            for (int i = 0; i < 7; i++)
                com_Priority.Items.Add((i + 1).ToString());
            com_defaultMic.SelectedIndex = 0;
            com_Priority.SelectedIndex = 0;

            // 32 entries for presets and camera addresses; ShowVoiceTraceInfo accepts only device
            // values 0–31 for these boxes.
            for (int i = 0; i < 32; i++)
            {
                com_presetPos.Items.Add((i + 1).ToString());
                com_presetPos_control.Items.Add((i + 1).ToString());
                com_CameraAddr_Set.Items.Add((i + 1).ToString());
                com_CameraAddr_Voice.Items.Add((i + 1).ToString());
            }
            // Speed choices 10 to 120 in steps of 10; the release and press handlers turn the
            // index back into the value as (index + 1) × 10.
            for (int i = 1; i <= 12; i++)
                com_speed.Items.Add((i * 10).ToString());
            com_speed.SelectedIndex = 4;
            com_presetPos.SelectedIndex = 0;
            com_presetPos_control.SelectedIndex = 0;
            com_CameraAddr_Set.SelectedIndex = 0;
            com_CameraAddr_Voice.SelectedIndex = 0;
            // Port choices are index 0 = "232" and index 1 = "485"; the index itself is what gets
            // sent, and device values outside 0–1 are ignored on refresh.
            cmbMicSPort.Items.Add("232");
            cmbMicSPort.Items.Add("485");
            cmbMicSPort.SelectedIndex = 1;
            cmbCustomPort.Items.Add("232");
            cmbCustomPort.Items.Add("485");
            cmbCustomPort.SelectedIndex = 1;
            coboxEx_camSerial.Items.Add("232");
            coboxEx_camSerial.Items.Add("485");
            coboxEx_camSerial.SelectedIndex = 1;
            // Protocol index order matters: Btn_MouseLeftButtonUp treats indexes 0 and 1 as the
            // protocols that take a single stop command.
            com_protocol_camera.Items.Add("PELCO-D");
            com_protocol_camera.Items.Add("PELCO-P");
            com_protocol_camera.Items.Add("VISCA");
            com_protocol_camera.SelectedIndex = 0;
            com_protocol_voice.Items.Add("PELCO-D");
            com_protocol_voice.Items.Add("PELCO-P");
            com_protocol_voice.Items.Add("VISCA");
            com_protocol_voice.SelectedIndex = 0;

            // Subscribed only after the initial SelectedIndex = 0, so building the list does not
            // trigger a device request before the events are wired.
            this.com_MicNO.SelectionChanged += Com_MicNO_SelectionChanged;
            #endregion
        }

        /// <summary>
        /// 语音源选择框选择改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Com_MicNO_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Skipped during a refresh; otherwise changing the microphone asks the device for that
            // channel's trace settings, and the answer arrives through the GetAutoTraced event.
            if (!_isUpdate)
            {
                if (DevManager.CurrentDevice != null && com_MicNO.Items.Count > 0 && com_MicNO.SelectedIndex >= 0)
                {
                    DevManager.VoiceParam.GetVoiceTraceInfo(com_MicNO.SelectedIndex);
                }
            }
        }
        /// <summary>
        /// 输入框数值改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CarmeraSetting_ValueChanged(object sender, EventArgs e)
        {
            // Copies a typed value into the matching slider. Identity checks pick the pair, so
            // list order is irrelevant here. The slider's own handler then sends the settings.
            CustomControl.customTextBox ctb = (CustomControl.customTextBox)sender;
            if (ctb.Equals(txt_duration)) slider_duration.Value = ctb.Value;
            else if (ctb.Equals(txt_speechSpace)) slider_speechSpace.Value = ctb.Value;
            else if (ctb.Equals(txt_swichTime)) slider_swichTme.Value = ctb.Value;
            else if (ctb.Equals(txt_threshold)) slider_threshold.Value = ctb.Value;
        }
        /// <summary>
        /// 滑动条数值改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Sl_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Mirrors the slider into its text box before the _isUpdate check, so refreshes still
            // keep both in step; only user changes go on to SendCameraData.
            CustomControl.SliderEx slider = (CustomControl.SliderEx)sender;
            if (slider.Equals(slider_threshold)) txt_threshold.Value = slider.Value;
            else if (slider.Equals(slider_swichTme)) txt_swichTime.Value = slider.Value;
            else if (slider.Equals(slider_speechSpace)) txt_speechSpace.Value = slider.Value;
            else if (slider.Equals(slider_duration)) txt_duration.Value = slider.Value;
            if (_isUpdate) return;
            SendCameraData();
        }
        /// <summary>
        /// 设置语音跟踪
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void VoiceManager_SetAutoTraced(object sender, Tiger.bas.Manager.NetEventArgs e)
        {
            // Only a failed set result shows a message; success is silent.
            if (e.Result == StrCode.Failed)
            {
                DialogHelper.MsgBoxHelper(LanguageString.Language.StrVoiceTrack[LanguageString.Language.Code], LanguageString.Language.StrSetVoiceTrackFail[LanguageString.Language.Code]);
            }
        }
        /// <summary>
        /// 获取语音跟踪
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void VoiceManager_GetAutoTraced(object sender, Tiger.bas.Manager.NetEventArgs e)
        {
            // Called whenever the device returns trace data; it redraws the panel from
            // DevManager.VoiceParam.CustomCmd.
            ShowVoiceTraceInfo();
        }
        /// <summary>
        /// 展示声控信息
        /// </summary>
        private void ShowVoiceTraceInfo()
        {
            #region 声控
            // Raised before any control is touched so the slider and selection handlers triggered
            // below do not echo the values back to the device; it is cleared at the end of the
            // method.
            _isUpdate = true;
            MeterCustomCmd info = DevManager.VoiceParam.CustomCmd;
            //自动跟踪状态
            chk_track_camera.IsChecked = (info.autoTrace & 0x01) == 0x01;
            // autoTrace is a bit field: bit 0x01 drives camera tracking and bit 0x02
            // custom-command tracking, so 0x03 checks both boxes.
            chk_track_custom.IsChecked = (info.autoTrace & 0x02) == 0x02;
            //默认跟踪的通道
            if (info.defaultChan >= 0 && info.defaultChan < BasicConfig.ModuleInfo.InChnnNum + 6)
                com_defaultMic.SelectedIndex = info.defaultChan + 1;
            else
                com_defaultMic.SelectedIndex = 0;
            // The per-microphone fields are applied only if the reply is for the microphone now
            // selected; a reply for another channel updates only the shared values below.
            if (com_MicNO.SelectedIndex == info.chann)
            {

                //通道激活状态
                chk_active.IsChecked = (info.bind & 0x01) == 0x01;
                // bind uses the same two bits as autoTrace, for the two activation boxes.
                chk_active2.IsChecked = (info.bind & 0x02) == 0x02;
                //优先级别
                if (info.priority >= 0 && info.priority < 7)
                    com_Priority.SelectedIndex = info.priority;
                //485端口号
                if (info.serialNum1 >= 0 && info.serialNum1 < 2)
                    cmbMicSPort.SelectedIndex = info.serialNum1;
                //云台地址
                if (info.ptzAddr >= 0 && info.ptzAddr < 32)
                    com_CameraAddr_Voice.SelectedIndex = info.ptzAddr;
                //云台协议类型
                if (info.ptzProtol >= 0 && info.ptzProtol < 3)
                    com_protocol_voice.SelectedIndex = info.ptzProtol;
                //调用预制点
                if (info.ptzPreset >= 0 && info.ptzPreset < 32)
                    com_presetPos.SelectedIndex = info.ptzPreset;
                //自行定制命令发送端口
                if (info.serialNum2 >= 0 && info.serialNum2 < 2)
                    cmbCustomPort.SelectedIndex = info.serialNum2;

                //自叛定制命令
                string buf = string.Empty;
                // Converts at most buffer-length bytes to two-digit uppercase hex without
                // separators, e.g. 0xA1, 0x0C gives "A10C"; assigning it triggers TextChanged,
                // which shows "A1 0C".
                int Length = info.Length > info.buffer.Length ? info.buffer.Length : info.Length;
                for (int i = 0; i < Length; i++)
                {
                    buf += info.buffer[i].ToString("X02");
                }
                txt_CustomCmd.Text = buf;
            }

            //滑动条门限值
            slider_threshold.Maximum = -32;
            // Range is set before Value so the incoming threshold, between -60 and -32 dBFS, is
            // not clamped to the slider's previous limits.
            slider_threshold.Minimum = -60;
            slider_threshold.SmallChange = 1;
            slider_threshold.Value = info.threshold;
            //输入框门限值
            txt_threshold.MaxValue = -32;
            txt_threshold.MinValue = -60;
            txt_threshold.Value = info.threshold;


            // The duration slider works in raw device units from 0 to 15000 in steps of 100, the
            // same retrytime value sent back in SendCameraData.
            slider_duration.Maximum = 15000;
            slider_duration.Minimum = 0;
            slider_duration.SmallChange = 100;
            slider_duration.Value = info.retrytime;
            txt_duration.MaxValue = 15 * 1000;
            txt_duration.MinValue = 0;
            txt_duration.DecimalOffset = 3;
            txt_duration.ReserveNum = 1;
            txt_duration.Value = info.retrytime;
            // Speech gap runs 1–150 and switch time 0–150, each with its text box given the same
            // limits as the slider.
            slider_speechSpace.Maximum = 150;
            slider_speechSpace.Minimum = 1;
            slider_speechSpace.Value = info.delaytime;
            txt_speechSpace.MaxValue = 150;
            txt_speechSpace.MinValue = 1;
            txt_speechSpace.DecimalOffset = 1;
            txt_speechSpace.ReserveNum = 1;
            txt_speechSpace.Value = info.delaytime;
            slider_swichTme.Maximum = 150;
            slider_swichTme.Minimum = 0;
            slider_swichTme.Value = info.TurnDefaultMicTime;
            txt_swichTime.MaxValue = 150;
            txt_swichTime.MinValue = 0;
            txt_swichTime.DecimalOffset = 1;
            txt_swichTime.ReserveNum = 1;
            txt_swichTime.Value = info.TurnDefaultMicTime;
            // Cleared here so later user edits are sent again.
            _isUpdate = false;
            #endregion
        }
        #region 打开界面发送设定值
        /// <summary>
        /// 相机
        /// </summary>
        private void SendCameraData()
        {
            if (DevManager.CurrentDevice != null)
            {
                // A call arriving less than 10 ms after the last accepted one is dropped rather
                // than queued, which limits bursts of slider events.
                if ((DateTime.Now - _lastTime).TotalMilliseconds < 10) return; //10毫秒线路容易拥塞直接返回 
                _lastTime = DateTime.Now;       
                // Builds a fresh record for the selected microphone index from the state of every
                // control, so each send carries the whole form, not just the changed value.
                MeterCustomCmd info = new MeterCustomCmd(com_MicNO.SelectedIndex);
                info.autoTrace = (chk_track_camera.IsChecked == false && chk_track_custom.IsChecked == false) ? ((byte)0x00) :
                   (chk_track_camera.IsChecked == true && chk_track_custom.IsChecked == false) ? ((byte)0x01) : (chk_track_camera.IsChecked == false && chk_track_custom.IsChecked == true) ? (byte)0x02
                   : (chk_track_camera.IsChecked == true && chk_track_custom.IsChecked == true) ? ((byte)0x03) : ((byte)0x00);
                // Reverses the "None" offset from InitUi: index 0 sends 255 for no default
                // channel, and index 3 ("3") sends channel 2.
                info.defaultChan = (byte)(com_defaultMic.SelectedIndex == 0 ? (byte)255 : com_defaultMic.SelectedIndex - 1); //因为默认通道是从1开始 所以应该-1
                // Slider doubles are truncated by the casts, e.g. -45.7 becomes -45.
                info.threshold = (short)(slider_threshold.Value);
                info.TurnDefaultMicTime = (uint)slider_swichTme.Value;
                info.delaytime = (short)(slider_speechSpace.Value);
                info.retrytime = (uint)(slider_duration.Value);
                info.bind = (chk_active.IsChecked == false && chk_active2.IsChecked == false) ? ((byte)0x00) : (chk_active.IsChecked == true && chk_active2.IsChecked == false) ? ((byte)0x01)
                    : (chk_active.IsChecked == false && chk_active2.IsChecked == true) ? ((byte)0x02) : (chk_active.IsChecked == true && chk_active2.IsChecked == true) ? ((byte)0x03) : ((byte)0x00);
                info.priority = (byte)com_Priority.SelectedIndex;
                info.serialNum1 = (byte)cmbMicSPort.SelectedIndex;
                info.ptzAddr = (byte)com_CameraAddr_Voice.SelectedIndex;
                info.ptzProtol = (byte)com_protocol_voice.SelectedIndex;
                info.ptzPreset = (byte)com_presetPos.SelectedIndex;
                info.serialNum2 = (byte)cmbCustomPort.SelectedIndex;
                // An empty command box sends length 0; non-hex text shows a message and aborts the
                // whole send, although _lastTime has already been updated.
                if (txt_CustomCmd.Text.Length == 0) info.Length = 0;
                else
                {
                    if (!IsHex(txt_CustomCmd.Text))
                    {
                        DialogHelper.MsgBoxHelper(LanguageString.Language.StrCameraSet[LanguageString.Language.Code], LanguageString.Language.StrTxtCmd[LanguageString.Language.Code]);
                        return;
                    }
                    else
                    {
                        string[] sAry = this.txt_CustomCmd.Text.Trim().Split(' ');
                        byte[] bSend = new byte[sAry.Length];

                        for (int i = 0; i < bSend.Length; i++)
                        {
                            bSend[i] = Convert.ToByte(sAry[i], 16);
                        }
                        // The copied length is capped at the record's buffer size, so a longer
                        // command is cut rather than overflowing the buffer.
                        info.Length = (byte)(bSend.Length > info.buffer.Length ? info.buffer.Length : bSend.Length);
                        Array.ConstrainedCopy(bSend, 0, info.buffer, 0, info.Length);
                    }
                }
                //补充数据
                DevManager.VoiceParam.SetVoiceTraceInfo(ref info);
            }
        }
        #endregion

        #region  是否是十六进制的命令
        /// <summary>
        /// 是否是十六进制字符串
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public bool IsHex(string str)
        {
            // Strips spaces, then requires every remaining character to be 0–9 or A–F in either
            // case. Because ret starts false, an empty or all-space string returns false, so
            // callers check for empty text first.
            bool ret = false;
            str = str.Replace(" ", "");
            char[] arr = str.ToUpper().ToCharArray();
            for (int i = 0; i < arr.Length; i++)
            {
                if (System.Text.RegularExpressions.Regex.IsMatch(arr[i].ToString(), @"[0-9]") ||
                     System.Text.RegularExpressions.Regex.IsMatch(arr[i].ToString(), @"[A-F]"))
                {
                    ret = true;
                }
                else
                {
                    ret = false;
                    break;
                }
            }
            return ret;
        }
        #endregion
        /// <summary>
        /// 语言改变
        /// </summary>
        public void LanguageChanged()
        {
            // Every string table is indexed by Language.Code. This method is public so a language
            // switch can relabel the panel; the constructor calls it once at start-up.
            btn_Clear.Content = LanguageString.Language.StrClear[LanguageString.Language.Code];
            btn_Save.Content = LanguageString.Language.StrSave[LanguageString.Language.Code];
            btn_Call.Content = LanguageString.Language.StrInvoke[LanguageString.Language.Code];
            btn_apply.Content = LanguageString.Language.StrApply[LanguageString.Language.Code];
            button_PTZ_APER_BIG.Content = LanguageString.Language.StrBig[LanguageString.Language.Code];

            button_PTZ_FOCUS_FAR.Content = LanguageString.Language.StrFar[LanguageString.Language.Code];
            button_PTZ_FOCUS_NEAR.Content = LanguageString.Language.StrNear[LanguageString.Language.Code];
            btn_send.Content = LanguageString.Language.StrSend[LanguageString.Language.Code];
            button_PTZ_APER_SMALL.Content = LanguageString.Language.StrSmall[LanguageString.Language.Code];
            button_PTZ_ZOOM_IN.Content = LanguageString.Language.StrZoomIn[LanguageString.Language.Code];

            button_PTZ_ZOOM_OUT.Content = LanguageString.Language.StrZoomOut[LanguageString.Language.Code];
            lbl_cameraAddr.Content = LanguageString.Language.StrCamaraAddr[LanguageString.Language.Code];
            lbl_cameraAddr2.Content = LanguageString.Language.StrCamaraAddr[LanguageString.Language.Code];
            lbl_camera_set.Text = LanguageString.Language.StrCamaraSet[LanguageString.Language.Code];
            lbl_camera_track.Content = LanguageString.Language.StrCamaraTrack[LanguageString.Language.Code];

            lbl_custom.Content = LanguageString.Language.StrCustomCmd[LanguageString.Language.Code];
            lbl_defaultMic.Content = LanguageString.Language.StrDefaultMic[LanguageString.Language.Code];
            // Unit suffixes are appended outside the translated text, so they are the same in
            // every language.
            lbl_duration.Content = LanguageString.Language.StrCycle[LanguageString.Language.Code] + "(s)";
            lbl_mic_num.Content = LanguageString.Language.StrMicNum[LanguageString.Language.Code];
            lbl_mic_set.Content = LanguageString.Language.StrMicSet[LanguageString.Language.Code];

            lbl_preset.Content = LanguageString.Language.StrPosition[LanguageString.Language.Code];
            lbl_preset2.Content = LanguageString.Language.StrPosition[LanguageString.Language.Code];
            lbl_preset_control.Content = LanguageString.Language.StrPosControl[LanguageString.Language.Code];
            lbl_Priority.Content = LanguageString.Language.StrPriority[LanguageString.Language.Code];
            lbl_protocol1.Content = LanguageString.Language.StrProtocol[LanguageString.Language.Code];
            lbl_protocol2.Content = LanguageString.Language.StrProtocol[LanguageString.Language.Code];
            lbl_speechSpace.Content = LanguageString.Language.StrVoiceGap[LanguageString.Language.Code] + "(s)";
            lbl_speed.Content = LanguageString.Language.StrSpeed[LanguageString.Language.Code];
            lbl_swichTime.Content = LanguageString.Language.StrSwichTime[LanguageString.Language.Code] + "(s)";

            lbl_threshold.Content = LanguageString.Language.StrThreshodlTrack[LanguageString.Language.Code] + "(dBFS)";
            lbl_track.Text = LanguageString.Language.StrVoiceTrack[LanguageString.Language.Code];
            lbl_track_type.Content = LanguageString.Language.StrTrackType[LanguageString.Language.Code];
            chk_active.Content = LanguageString.Language.StrAction[LanguageString.Language.Code];
            chk_active2.Content = LanguageString.Language.StrAction[LanguageString.Language.Code];
            chk_track_camera.Content = LanguageString.Language.StrCamaraTrack[LanguageString.Language.Code];
            chk_track_custom.Content = LanguageString.Language.StrCustomCmd[LanguageString.Language.Code];
            // The three serial-port labels share one translated string through chained assignment.
            lbl_Serial.Content = lbl_Serial2.Content = lbl_Serial3.Content = LanguageString.Language.StrSerial[LanguageString.Language.Code];
        }
    }
}
