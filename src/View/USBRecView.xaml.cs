/*
 * Drives USB recording on the current device from three image buttons: a record/pause toggle
 * (checkedButton2), a stop button (checkedButton4) and an indicator (checkedButtonR). Clicks go
 * through OpRec, which builds a Protocal.UsbPlayItem2 and sends it to the current device's IP. The
 * device's replies arrive through DevManager.UsbPlayStatusGetted and set UsbViewData.RecStatus (0
 * idle, 1 recording, 2 paused) and the buttons' enabled and checked states. A 500 ms timer,
 * started on login or when a drive or record permission is reported and stopped on logoff, redraws
 * the indicator from those states.
 */
#region

using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Tiger.bas.Core;
using Tiger.bas.Manager;
using Tiger.bas.NetData;
using Timer = System.Windows.Forms.Timer;

#endregion

namespace VelteTor.View
{
    /// <summary>
    ///     USBRecView.xaml 的交互逻辑
    /// </summary>
    public partial class USBRecView : BaseView
    {
        private readonly NotifyValue<bool>[] _recEnabled = new NotifyValue<bool>[2];
        private readonly Timer _recButtonTim = new Timer();
        /// <summary>
        /// Name of the recording last confirmed in the dialog; pause, resume and stop resend it,
        /// and its 1000-byte size matches the file buffer OpRec builds.
        /// </summary>
        private readonly byte[] _sendName = new byte[1000];
        /// <summary>
        /// Phase flag flipped on every UpdateUi pass, so with the 500 ms timer the indicator
        /// alternates on and off each tick while recording.
        /// </summary>
        private bool _recButtonSw;
        private NotifyValue<uint> _recValued = new NotifyValue<uint>();

        private VelteTor.View.ViewData.UsbViewData _usbViewData;

        public USBRecView()
        {
            InitializeComponent();
            InitEventHandle();

            // The timer is created stopped; OnOffTimer starts it on device login or a
            // mount/record-enabled report and stops it on logoff.
            _recButtonTim.Tick += OnTimedEvent;
            _recButtonTim.Interval = 500;
            _recButtonTim.Enabled = false;
            _recButtonTim.Stop();
            _recEnabled[0] = new NotifyValue<bool>(false);
            _recEnabled[1] = new NotifyValue<bool>(false);
        }

        private void OnTimedEvent(object sender, EventArgs e)
        {
            // BeginInvoke queues UpdateUi on the view's Dispatcher, so the control updates run on
            // the thread that owns the controls.
            Dispatcher.BeginInvoke(new UpdateUiCallBack(UpdateUi), null);
        }

        private delegate void UpdateUiCallBack();

        /// <summary>
        /// Sets the indicator each tick: steadily on when record is unchecked and either stop or
        /// record is enabled; otherwise on only on alternate ticks while RecStatus is 1. Example:
        /// record checked with RecStatus 1 gives on, off, on… every 500 ms; with RecStatus 0 or 2
        /// the else branch keeps it off.
        /// </summary>
        private void UpdateUi()
        {
            if(UsbViewData != null)
            {
                if(checkedButton2.IsChecked == false && checkedButton4.IsEnabled)
                {
                    checkedButtonR.IsChecked = true;
                }
                else if(checkedButton2.IsChecked == false && !checkedButton4.IsEnabled && checkedButton2.IsEnabled)
                {
                    checkedButtonR.IsChecked = true;
                }
                else
                {
                    checkedButtonR.IsChecked = _recButtonSw && UsbViewData.RecStatus.Value == 1;
                }
                _recButtonSw = !_recButtonSw;
            }
        }

        /// <summary>
        /// ImageCheckedButton toggles IsChecked in its own PreviewMouseLeftButtonDown handler, added
        /// before this one, so IsChecked already holds the new state: checked means the click
        /// starts or resumes recording, and unchecked means it pauses.
        /// </summary>
        private void CheckedButton2_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if(DevManager.CurrentDevice != null)
            {
                if(checkedButton2.IsChecked)
                {
                    // Status 0 means no recording is open, so a new one needs a name from the
                    // dialog; a nonzero (paused) status resumes the open one with command 3 and
                    // the stored name.
                    if(UsbViewData.RecStatus.Value == 0)
                    {
                        var win = new Dialogs.UsbRecForm();
                        var newRes = Dialogs.DialogHelper.ShowDialog(win);
                        if(newRes)
                        {
                            // The name is kept for later pause, resume and stop commands; RecName
                            // must fit the 1000-byte buffer or Array.Copy throws.
                            Array.Copy(win.RecName, _sendName, win.RecName.Length);
                            OpRec(0, win.RecName);
                            FirstPacket = true;
                        }
                        else
                        {
                            // Cancelling reverts the toggle the button already applied, so it
                            // doesn't show a recording that never started.
                            checkedButton2.IsChecked = false;
                        }
                    }
                    else
                    {
                        FirstPacket = true;
                        OpRec(3, _sendName);
                    }
                }
                else
                {
                    // Unchecked by this click means pause: command 1 sends play control with
                    // position 0.
                    FirstPacket = true;
                    OpRec(1, _sendName);
                }
            }
        }

        /// <summary>
        /// Subscribes to device-wide DevManager events and to this view's controls; called once
        /// from the constructor.
        /// </summary>
        private void InitEventHandle()
        {
            DevManager.DeviceLogoff += DevManager_DeviceLogoff;
            DevManager.TopoAnalysised += DevManager_DeviceLogined;
            DevManager.UsbPlayStatusGetted += DevManager_USBPlayStatusGetted;

            txt_gain.ValueChanged += Txt_gain_ValueChanged;
            checkedButton2.PreviewMouseLeftButtonDown += CheckedButton2_PreviewMouseLeftButtonDown;
            checkedButton4.PreviewMouseLeftButtonDown += CheckedButton4_PreviewMouseLeftButtonDown;
        }

        private void CheckedButton4_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Stop is sent without a device check here; OpRec itself skips the send when no device
            // is current.
            OpRec(2, _sendName);
        }


        private void Txt_gain_ValueChanged(object sender, EventArgs e)
        {
            // turn_gain.Value is the ChanGain object bound in UpdataParamer, so this writes the
            // typed gain into the view data; ChanGain_PropertyChanged carries changes the other
            // way.
            turn_gain.Value.Value = txt_gain.Value;
        }

        public ViewData.UsbViewData UsbViewData
        {
            get { return _usbViewData; }
            // Assigning the view data rebinds every control and handler to it through
            // UpdataParamer.
            set
            {
                _usbViewData = value;
                UpdataParamer();
            }
        }


        /// <summary>
        /// Subscribed to TopoAnalysised: once topology analysis finishes with a current device, the
        /// indicator timer starts.
        /// </summary>
        private void DevManager_DeviceLogined(object sender, NetEventArgs e)
        {
            if(DevManager.CurrentDevice != null)
            {
                OnOffTimer(true);
            }
        }

        private void DevManager_DeviceLogoff(object sender, NetEventArgs e)
        {
            OnOffTimer(false);
            initState();
        }

        /// <summary>
        /// Puts the view in its no-recording state: both buttons disabled, total time zeroed,
        /// record-enabled flag cleared, indicator off.
        /// </summary>
        private void initState()
        {
            checkedButton2.IsEnabled = false;
            checkedButton4.IsEnabled = false;
            UsbViewData.Toltime.Value = 0;
            UsbViewData.RecordEnabled[0].Value = false;
            checkedButtonR.IsChecked = false;
        }

        public override void UpdataParamer()
        {
            if(UsbViewData != null)
            {
                initState();
                _recValued = UsbViewData.RecordValued;
                checkedButton4.Value = UsbViewData.Stop;
                checkedButton2.Value = UsbViewData.Rec;

                // Each handler is removed before being added, so setting the same view data again
                // leaves one subscription, not two.
                UsbViewData.RecordEnabled[0].PropertyChanged -= IsUsbMount;
                UsbViewData.UsbMountstatus[0].PropertyChanged -= IsUsbMount2;
                UsbViewData.RecordEnabled[0].PropertyChanged += IsUsbMount;
                UsbViewData.UsbMountstatus[0].PropertyChanged += IsUsbMount2;
                UsbViewData.ChanGain.PropertyChanged -= ChanGain_PropertyChanged;
                UsbViewData.ChanGain.PropertyChanged += ChanGain_PropertyChanged;

                turn_gain.Value = UsbViewData.ChanGain;
                txt_gain.MaxValue = UsbViewData.ChanGain.max;
                txt_gain.MinValue = UsbViewData.ChanGain.min;


                // Called directly so the text box shows the current gain without waiting for a
                // change.
                ChanGain_PropertyChanged(null, null);
            }
        }

        /// <summary>
        /// With a current device, a mounted drive makes recording startable: timer on, status back
        /// to 0, record enabled but unchecked. An unmount clears total time, disables both buttons
        /// and resets status to 0. IsUsbMount does the same for RecordEnabled[0].
        /// </summary>
        private void IsUsbMount2(object sender, PropertyChangedEventArgs e)
        {
            if(DevManager.CurrentDevice != null)
            {
                if(UsbViewData.UsbMountstatus[0].Value)
                {
                    OnOffTimer(true);
                    UsbViewData.RecStatus.Value = 0;
                    checkedButton2.IsChecked = false;
                    checkedButton2.IsEnabled = true;
                    FirstPacket = true;
                }
                else
                {
                    UsbViewData.Toltime.Value = 0;
                    checkedButton4.IsEnabled = false;
                    checkedButton2.IsEnabled = false;
                    UsbViewData.RecStatus.Value = 0;
                }
            }
        }

        private void ChanGain_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            txt_gain.Value = UsbViewData.ChanGain.Value;
        }

        private void IsUsbMount(object sender, PropertyChangedEventArgs e)
        {
            if(DevManager.CurrentDevice != null)
            {
                if(UsbViewData.RecordEnabled[0].Value)
                {
                    OnOffTimer(true);
                    UsbViewData.RecStatus.Value = 0;
                    checkedButton2.IsChecked = false;
                    checkedButton2.IsEnabled = true;
                    FirstPacket = true;
                }
                else
                {
                    UsbViewData.Toltime.Value = 0;
                    checkedButton4.IsEnabled = false;
                    checkedButton2.IsEnabled = false;
                    UsbViewData.RecStatus.Value = 0;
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

        private void DevManager_USBPlayStatusGetted(object sender, NetEventArgs e)
        {
            if(DevManager.CurrentDevice == null)
            {
                return;
            }
            // Status events arrive for every device; only those from the current device's IP are
            // applied.
            if(e.Ip.Equals(DevManager.CurrentDevice.Ip))
            {
                var item = (Protocal.UsbPlayItem2)e.Obj;
                // Commands 1 to 6 and the mount/unmount replies leave this view unchanged; only
                // the three recording replies update it.
                switch(item.cmd)
                {
                    case 1:
                        break;

                    case 2:
                        break;

                    case 3:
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

                    case (uint)(Protocal.UsbPlayCMD.TIGER_USB_REC_CONTROL):
                        // Record-control reply: recording has started, so RecStatus becomes 1 and
                        // both record and stop are enabled.
                        UsbViewData.IsRecStart.Value = true;
                        UsbViewData.RecStatus.Value = 1;
                        checkedButton2.IsChecked = true;
                        checkedButton2.IsEnabled = true;
                        checkedButton4.IsEnabled = true;
                        break;

                    case (uint)(Protocal.UsbPlayCMD.TIGER_USB_PLAY_CONTROL):
                        // Mirrors OpRec: position 1 is resume (RecStatus 1); any other position is
                        // pause (RecStatus 2) with record shown unchecked.
                        if(item.lpos == 1)
                        {
                            checkedButton2.IsChecked = true;
                            UsbViewData.RecStatus.Value = 1;
                        }
                        else
                        {
                            UsbViewData.RecStatus.Value = 2;
                            checkedButton2.IsChecked = false;
                        }
                        break;

                    case (uint)(Protocal.UsbPlayCMD.TIGER_USB_STOP_REC_PLAY):

                        // Stop reply returns to status 0, so the next record click opens the name
                        // dialog again.
                        UsbViewData.RecStatus.Value = 0;
                        UsbViewData.IsRecStart.Value = false;
                        checkedButton4.IsEnabled = false;
                        checkedButton2.IsChecked = false;
                        UsbViewData.Rec.Value = false;
                        break;
                }
            }
        }

        public override void LanguageChanged()
        {
            // StrRec holds one string per language, indexed by the numeric language code.
            lbl_rec.Text = LanguageString.Language.StrRec[(int)LanguageString.Language.Code];
        }


        /// <summary>
        /// Maps the view's command numbers onto protocol commands: 0 start recording, 1 pause (play
        /// control, position 0), 2 stop, 3 resume (play control, position 1). Any other number
        /// leaves item.cmd at its default. recFname must be at most 1000 bytes to fit the fresh
        /// buffer.
        /// </summary>
        public void OpRec(int cmd, byte[] recFname)
        {
            var item = new Protocal.UsbPlayItem2();
            switch(cmd)
            {
                case 0:
                    item.cmd = (uint)Protocal.UsbPlayCMD.TIGER_USB_REC_CONTROL;
                    break;
                case 1:
                    item.cmd = (uint)Protocal.UsbPlayCMD.TIGER_USB_PLAY_CONTROL;
                    item.lpos = 0; //暂停
                    break;

                case 2:
                    item.cmd = (uint)Protocal.UsbPlayCMD.TIGER_USB_STOP_REC_PLAY;
                    break;

                case 3:
                    item.cmd = (uint)Protocal.UsbPlayCMD.TIGER_USB_PLAY_CONTROL;
                    item.lpos = 1; //启动
                    break;
            }

            item.file = new byte[1000];
            Array.Copy(recFname, item.file, recFname.Length);
            item.fpos = 0;
            // Start position 0 and duration 0xffffffff, the largest uint, are sent with every
            // command.
            item.duration = 0xffffffff;
            // The item is built first, but nothing is sent without a current device.
            if(DevManager.CurrentDevice == null)
            {
                return;
            }
            Protocal.PlayUsbPlayList2(DevManager.CurrentDevice.Ip, item);
        }
    }
}
