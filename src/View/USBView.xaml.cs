/*
 * Drives USB playback on the current device: four buttons bound in UpdataParamer to Nextbtn,
 * Prebtn, Playpau and Stopbtn, plus an indicator. Their enabled state is set by whichever of the
 * record-enabled, mount, play-list and status handlers ran last, and a 500 ms timer redraws the
 * indicator. On login the view starts the timer and requests the play list; status replies for the
 * current device's IP only toggle the stop button. Gain edits flow both ways between the text box
 * and ChanGain, which is copied into Chan2Gain.
 */
#region

using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Tiger.bas.Core;
using Tiger.bas.Manager;
using Tiger.bas.NetData;
using Timer = System.Windows.Forms.Timer;

#endregion

namespace VelteTor.View
{
    /// <summary>
    ///     USBPlayView.xaml 的交互逻辑
    /// </summary>
    public partial class USBPlayView : BaseView
    {
        private readonly Timer _recButtonTim = new Timer();

        public NotifyValue<bool> Playnotify = new NotifyValue<bool>();
        /// <summary>
        /// Flips on every UpdateUi pass, so the indicator blinks at half the tick rate.
        /// </summary>
        private bool _playButtonSw;

        private VelteTor.View.ViewData.PlayViewData _playViewData;

        public USBPlayView()
        {
            InitializeComponent();
            txt_gain.ValueChanged += Txt_gain_ValueChanged;
            // Each handler is removed before being added, so each subscription is registered once
            // per instance.
            DevManager.DeviceLogoff -= DevManager_DeviceLogoff;
            DevManager.TopoAnalysised -= DevManager_DeviceLogined;
            DevManager.UsbPlayStatusGetted -= DevManager_USBPlayStatusGetted;
            DevManager.DeviceLogoff += DevManager_DeviceLogoff;
            DevManager.TopoAnalysised += DevManager_DeviceLogined;
            DevManager.UsbPlayStatusGetted += DevManager_USBPlayStatusGetted;
            _recButtonTim.Tick += _recButtonTim_Tick;
            _recButtonTim.Interval = 500;
            // The timer starts stopped until login or a mount or record-enabled report.
            OnOffTimer(false);
        }

        private void _recButtonTim_Tick(object sender, EventArgs e)
        {
            Dispatcher.BeginInvoke(new UpdateUiCallBack(UpdateUi), null);
        }


        /// <summary>
        /// Indicator rules: off while stop is disabled, steadily on while stop is enabled and
        /// play/pause is checked, otherwise on alternate ticks when Playpau is false. Example: stop
        /// enabled, play/pause unchecked, Playpau false gives on, off, on… every 500 ms.
        /// </summary>
        private void UpdateUi()
        {
            if(PlayViewData != null)
            {
                if(checkedButton4.IsEnabled == false)
                {
                    checkedButtonR.IsChecked = false;
                }
                else if(checkedButton4.IsEnabled && checkedButton3.IsChecked)
                {
                    checkedButtonR.IsChecked = true;
                }
                else
                {
                    checkedButtonR.IsChecked = _playButtonSw && !PlayViewData.Playpau.Value;
                }
                _playButtonSw = !_playButtonSw;
            }
        }

        private delegate void UpdateUiCallBack();

        private void DevManager_DeviceLogoff(object sender, NetEventArgs e)
        {
            OnOffTimer(false);
            initState();
        }

        /// <summary>
        /// Disables all four buttons, clears the record-enabled flag and turns the indicator off;
        /// used on logoff and at each rebind.
        /// </summary>
        private void initState()
        {
            checkedButton1.IsEnabled = false;
            checkedButton2.IsEnabled = false;
            checkedButton3.IsEnabled = false;
            checkedButton4.IsEnabled = false;
            PlayViewData.RecordEnabled[0].Value = false;

            checkedButtonR.IsChecked = false;
        }

        private void DevManager_USBPlayStatusGetted(object sender, NetEventArgs e)
        {
            if(DevManager.CurrentDevice == null)
            {
                return;
            }
            if(e.Ip.Equals(DevManager.CurrentDevice.Ip))
            {
                var item = (Protocal.UsbPlayItem2)e.Obj;
                // Only commands 1, 2 and 3 change this view: 1 and 2 enable stop, 3 disables it;
                // the rest are ignored.
                switch(item.cmd)
                {
                    case 1:
                        checkedButton4.IsEnabled = true;
                        break;

                    case 2:
                        checkedButton4.IsEnabled = true;
                        break;

                    case 3:
                        checkedButton4.IsEnabled = false;
                        break;

                    case 4:
                        break;

                    case 5:
                        break;

                    case 6:
                        break;

                    case (uint)(USBPLAYCMD.E_CMD_USB_PLAY_MOUNT_OK):
                        break;

                    case (uint)(USBPLAYCMD.E_CMD_USB_PLAY_UMOUNT_OK):
                        break;
                }
            }
        }

        private void DevManager_DeviceLogined(object sender, NetEventArgs e)
        {
            if(DevManager.CurrentDevice != null)
            {
                // Starts the timer, then requests the play list; the reply arrives through
                // DevManager events.
                OnOffTimer(true);
                GetUsbStatus();
            }
        }

        public void GetUsbStatus()
        {
            if(DevManager.CurrentDevice == null)
            {
                return;
            }
            // Uses UsbPlayItem and PlayUsbPlayList, not the UsbPlayItem2 form the record view
            // sends.
            var item = new Protocal.UsbPlayItem {cmd = (uint)(USBPLAYCMD.E_CMD_SYS_GET_PLAY_LIST)};

            Protocal.PlayUsbPlayList(DevManager.CurrentDevice.Ip, item);
        }


        private void Txt_gain_ValueChanged(object sender, EventArgs e)
        {
            // turn_gain.Value is the ChanGain object bound in UpdataParamer, so the typed gain
            // lands in the view data.
            turn_gain.Value.Value = txt_gain.Value;
        }

        public ViewData.PlayViewData PlayViewData
        {
            get { return _playViewData; }
            set
            {
                _playViewData = value;
                UpdataParamer();
            }
        }

        public override void UpdataParamer()
        {
            if(_playViewData != null)
            {
                // Order matters: initState disables everything, then the handlers are called
                // directly to apply current data. PlayListChanged runs after both mount handlers,
                // so an empty play list disables all buttons even with a mounted drive, and a
                // non-empty one enables next, previous and play/pause even without a current
                // device.
                initState();
                turn_gain.Value = _playViewData.ChanGain;
                checkedButton3.Value = _playViewData.Playpau;
                checkedButton1.Value = _playViewData.Nextbtn;
                checkedButton2.Value = _playViewData.Prebtn;
                checkedButton4.Value = _playViewData.Stopbtn;
                txt_gain.MaxValue = _playViewData.ChanGain.max;
                txt_gain.MinValue = _playViewData.ChanGain.min;
                txt_gain.Value = _playViewData.ChanGain.Value;
                // Removing before adding keeps a single subscription when the same view data is
                // set again.
                _playViewData.ChanGain.PropertyChanged -= ChanGain_PropertyChanged;
                _playViewData.Stopbtn.PropertyChanged -= stopbtn_click;
                _playViewData.RecordEnabled[0].PropertyChanged -= IsUsbMount;
                _playViewData.UsbMountstatus[0].PropertyChanged -= IsUsbMount2;
                _playViewData.IsPlayListEmpty.PropertyChanged -= PlayListChanged;
                _playViewData.ChanGain.PropertyChanged += ChanGain_PropertyChanged;
                _playViewData.Stopbtn.PropertyChanged += stopbtn_click;
                _playViewData.RecordEnabled[0].PropertyChanged += IsUsbMount;
                _playViewData.UsbMountstatus[0].PropertyChanged += IsUsbMount2;
                _playViewData.IsPlayListEmpty.PropertyChanged += PlayListChanged;
                IsUsbMount(null, null);
                IsUsbMount2(null, null);
                PlayListChanged(null, null);
                ChanGain_PropertyChanged(null, null);
            }
        }

        private void ChanGain_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Chan2Gain is kept equal to ChanGain on every change and on rebind.
            _playViewData.Chan2Gain.Value = _playViewData.ChanGain.Value;
            txt_gain.Value = _playViewData.ChanGain.Value;
        }

        /// <summary>
        /// With a current device, RecordEnabled[0] true starts the timer and enables next, previous
        /// and play/pause, leaving stop as it was; false disables all four.
        /// </summary>
        private void IsUsbMount(object sender, PropertyChangedEventArgs e)
        {
            if(DevManager.CurrentDevice != null)
            {
                if(_playViewData.RecordEnabled[0].Value)
                {
                    OnOffTimer(true);

                    checkedButton1.IsEnabled = true;
                    checkedButton2.IsEnabled = true;
                    checkedButton3.IsEnabled = true;
                }
                else
                {
                    checkedButton1.IsEnabled = false;
                    checkedButton2.IsEnabled = false;
                    checkedButton3.IsEnabled = false;
                    checkedButton4.IsEnabled = false;
                }
            }
        }

        /// <summary>
        /// Sets Enabled and also calls Start or Stop; for a Windows Forms timer these have the same
        /// effect.
        /// </summary>
        public void OnOffTimer(bool isStart)
        {
            _recButtonTim.Enabled = isStart;
            if(isStart)
            {
                _recButtonTim.Start();
            }
            else
            {
                _recButtonTim.Stop();
            }
        }

        /// <summary>
        /// A mount only starts the timer and leaves buttons untouched; an unmount disables all
        /// four. Nothing happens without a current device.
        /// </summary>
        private void IsUsbMount2(object sender, PropertyChangedEventArgs e)
        {
            if(DevManager.CurrentDevice != null)
            {
                if(_playViewData.UsbMountstatus[0].Value)
                {
                    OnOffTimer(true);
                }
                else
                {
                    checkedButton1.IsEnabled = false;
                    checkedButton2.IsEnabled = false;
                    checkedButton3.IsEnabled = false;
                    checkedButton4.IsEnabled = false;
                }
            }
        }

        private void stopbtn_click(object sender, PropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Stop is never enabled here; only status commands 1 and 2 enable it.
        /// </summary>
        private void PlayListChanged(object sender, PropertyChangedEventArgs e)
        {
            if(PlayViewData.IsPlayListEmpty.Value)
            {
                checkedButton1.IsEnabled = false;
                checkedButton2.IsEnabled = false;
                checkedButton3.IsEnabled = false;
                checkedButton4.IsEnabled = false;
            }
            else
            {
                checkedButton1.IsEnabled = true;
                checkedButton2.IsEnabled = true;
                checkedButton3.IsEnabled = true;
            }
        }


        public override void LanguageChanged()
        {
            // StrPlay holds one string per language, indexed by the numeric language code.
            lbl_play.Text = LanguageString.Language.StrPlay[(int)LanguageString.Language.Code];
        }
    }
}
