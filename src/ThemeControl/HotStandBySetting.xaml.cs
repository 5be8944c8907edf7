/*
 * A WPF user control that edits and monitors a device's hot-standby settings. When it becomes
 * visible, it asks the current device for its hot-standby settings and starts a one-second timer
 * that polls standby status; when it is hidden, the timer stops. Replies arrive through two static
 * DevManager events. One fills the IP box, GPIO index and GPIO enable check box; the other shows a
 * status text looked up in a dictionary that ReInit builds in the current language. Apply packs
 * the typed IP as ASCII text with the GPIO choices and sends them to the current device.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Windows;
using System.Windows.Input;
using Tiger.bas;
using Tiger.bas.Core;
using Tiger.bas.Manager;
using VelteTor.LanguageString;
using System.Windows.Controls;


namespace VelteTor.ThemeControl
{
    /// <summary>
    /// HotStandBySetting.xaml 的交互逻辑
    /// </summary>
    public partial class HotStandBySetting : UserControl
    {
        /// <summary>
        /// Maps status codes 0 to 14 to their texts. ReInit rebuilds it, so status messages follow
        /// the current language.
        /// </summary>
        Dictionary<int, string> _hotStandbyStatusDic = new Dictionary<int, string>();
      

        /// <summary>
        /// Polls status once per second, but only while the control is visible; the visibility
        /// handler turns it on and off.
        /// </summary>
        System.Windows.Forms.Timer _timer = new System.Windows.Forms.Timer();

        public HotStandBySetting()
        {
            InitializeComponent();
            // ReInit fills the status dictionary before the DevManager subscriptions below, so a
            // status reply always finds its texts ready.
            ReInit();

            _timer.Interval = 1000;
            _timer.Tick += _timer_Tick;
            _timer.Enabled = false;

            DevManager.HotStandbySlaveRes += DevManager_HotStandbySlaveRes;
            DevManager.HotStandbySlaveStatusRes += DevManager_HotStandbySlaveStatusRes;
            this.button_Apply.PreviewMouseLeftButtonDown += Button_Apply_PreviewMouseLeftButtonDown;
            this.IsVisibleChanged += HotStandBySetting_IsVisibleChanged;
        }

        private void HotStandBySetting_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.IsVisible)
            {
                // Asks for the saved settings once each time the control is shown; the reply is
                // handled by DevManager_HotStandbySlaveRes.
                if (DevManager.CurrentDevice != null)
                    Protocal.GetHotStandbyIp(DevManager.CurrentDevice.Ip);
                _timer.Enabled = true;
                _timer.Start();
            }
            else
            {
                _timer.Enabled = false;
                _timer.Stop();
            }
        }


        private void Button_Apply_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            IPAddress _ip;
            // Text that does not parse as an IP address is not sent, and the click does nothing.
            if (IPAddress.TryParse(ipTextBox_IP.Text, out _ip))
            {
                Protocal.HotStandbyInfo _hotStandInfo = new Protocal.HotStandbyInfo(0);
                var _ipBytes = Encoding.ASCII.GetBytes(ipTextBox_IP.Text);
                Array.ConstrainedCopy(_ipBytes, 0, _hotStandInfo.IP, 0, _ipBytes.Length > 16 ? 16 : _ipBytes.Length);
                _hotStandInfo.IsGPIOEnable = gpioCheckBox.IsChecked.Value ? (byte)1 : (byte)0;
                // The combo box counts from zero and the device counts from one, so the first item
                // is sent as GPIO 1.
                _hotStandInfo.GPIOIndex = gpioCombobox.SelectedIndex + 1;

                if (DevManager.CurrentDevice != null)
                    Protocal.SetHotStandbyInfo(DevManager.CurrentDevice.Ip, _hotStandInfo);
            }
        }

        /// <summary>
        /// Writes the texts for the current Language.Code into the labels and button and rebuilds
        /// the status dictionary; call it again after the language changes.
        /// </summary>
        public void ReInit()
        {
            myThemeLabel4.Content = VelteTor.LanguageString.Language.HotStandbyForm_GPIO_Index[VelteTor.LanguageString.Language.Code];
            gpioCheckBox.Content = VelteTor.LanguageString.Language.HotStandbyForm_GPIO_Enable[VelteTor.LanguageString.Language.Code];
            lblIp.Content = VelteTor.LanguageString.Language.HotStandbyForm_IP[VelteTor.LanguageString.Language.Code];
            button_Apply.Content = VelteTor.LanguageString.Language.StrApply[VelteTor.LanguageString.Language.Code];

            _hotStandbyStatusDic = new Dictionary<int, string>()
            {
                {0, VelteTor.LanguageString.Language.HotStandbyForm_0[VelteTor.LanguageString.Language.Code]   },
                {1, VelteTor.LanguageString.Language.HotStandbyForm_1[VelteTor.LanguageString.Language.Code]  },
                {2, VelteTor.LanguageString.Language.HotStandbyForm_2[VelteTor.LanguageString.Language.Code]  },
                {3, VelteTor.LanguageString.Language.HotStandbyForm_3[VelteTor.LanguageString.Language.Code]  },
                {4, VelteTor.LanguageString.Language.HotStandbyForm_4[VelteTor.LanguageString.Language.Code]  },
                {5, VelteTor.LanguageString.Language.HotStandbyForm_5[VelteTor.LanguageString.Language.Code]  },
                {6, VelteTor.LanguageString.Language.HotStandbyForm_6[VelteTor.LanguageString.Language.Code]  },
                {7, VelteTor.LanguageString.Language.HotStandbyForm_7[VelteTor.LanguageString.Language.Code]  },
                {8, VelteTor.LanguageString.Language.HotStandbyForm_8[VelteTor.LanguageString.Language.Code]  },
                {9, VelteTor.LanguageString.Language.HotStandbyForm_9[VelteTor.LanguageString.Language.Code]  },
                {10, VelteTor.LanguageString.Language.HotStandbyForm_10[VelteTor.LanguageString.Language.Code]  },
                {11, VelteTor.LanguageString.Language.HotStandbyForm_11[VelteTor.LanguageString.Language.Code]  },
                {12, VelteTor.LanguageString.Language.HotStandbyForm_12[VelteTor.LanguageString.Language.Code]  },
                {13, VelteTor.LanguageString.Language.HotStandbyForm_13[VelteTor.LanguageString.Language.Code]  },
                {14, VelteTor.LanguageString.Language.HotStandbyForm_14[VelteTor.LanguageString.Language.Code]  },
            };
        }

        /// <summary>
        /// The reply to each request arrives in DevManager_HotStandbySlaveStatusRes.
        /// </summary>
        void _timer_Tick(object sender, EventArgs e)
        {
            if (DevManager.CurrentDevice != null)
                Protocal.GetHotStandbyStatus(DevManager.CurrentDevice.Ip);
        }

        void DevManager_HotStandbySlaveRes(object sender, NetEventArgs e)
        {
            if (e.Obj == null) return;
            var _hsInfo = (Protocal.HotStandbyInfo)e.Obj;
            // The IP field holds ASCII text ended by a zero byte.
            string s = Encoding.ASCII.GetString(_hsInfo.IP);
            try
            {
                // A first byte of zero means no address is set, shown as 0.0.0.0.
                if (_hsInfo.IP[0] == 0)
                    ipTextBox_IP.Text = "0.0.0.0";
                else
                {
                    // The text before the first zero byte is the address. If there is no zero byte
                    // (index -1), the box keeps its previous text.
                    int index = s.IndexOf('\0');
                    if (index > 0)
                        ipTextBox_IP.Text = s.Substring(0, index);
                }
            }
            catch (Exception)
            {
                // Any failure while reading the address falls back to 0.0.0.0.
                ipTextBox_IP.Text = "0.0.0.0";
            }

            // Only indices below 8 change the selection. The device's one-based index becomes the
            // combo's zero-based one, and 0 is clamped to the first item; for example 3 selects
            // item 2.
            if (_hsInfo.GPIOIndex < 8)
                gpioCombobox.SelectedIndex = _hsInfo.GPIOIndex - 1 < 0 ? 0 : _hsInfo.GPIOIndex - 1;
            gpioCheckBox.IsChecked = _hsInfo.IsGPIOEnable == 1 ? true : false;

            // Once the settings are shown, GPIO information and levels are requested again through
            // DevManager.
            DevManager.GetGpioInfo();
            DevManager.GetGpioLevel();
        }

        /// <summary>
        /// Only the first byte of the reply is read as the status code.
        /// </summary>
        void DevManager_HotStandbySlaveStatusRes(object sender, NetEventArgs e)
        {
            // The checks below skip the update before the dictionary is filled, and when a reply
            // is empty or missing.
            if (_hotStandbyStatusDic == null) return;
            if (_hotStandbyStatusDic.Count <= 0) return;
            if (e.Obj == null) return;
            var res = (byte[])e.Obj;
            if (res.Length == 0) return;

            Protocal.HotStandbyCode _mStatus = (Protocal.HotStandbyCode)res[0];
            // Codes of 0x10 and above lose 0x10 and are shown after the HotStandbyForm_14 text and
            // a colon; for example, 0x13 shows that text, ":", then the text for code 3.
            if ((int)_mStatus >= 0x10)
            {
                var _sStatus = (Protocal.HotStandbyCode)((byte)_mStatus - 0x10);
                myThemeLabel2.Text = VelteTor.LanguageString.Language.HotStandbyForm_14[VelteTor.LanguageString.Language.Code] + ":" + _hotStandbyStatusDic[(int)_sStatus];
            }
            else
            {
                myThemeLabel2.Text = _hotStandbyStatusDic[(int)_mStatus];
            }
        }
    }
}
