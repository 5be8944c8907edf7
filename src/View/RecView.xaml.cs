/*
 * Drives a recording panel for the current device's USB storage. Two toggle buttons send start,
 * pause, resume and stop commands, and status replies from the device update the buttons, the
 * start/stop images, the elapsed time and the file name. A UsbRecViewData instance supplies the
 * observed values. Assigning it through ViewData or UsbrViewData refreshes the controls and
 * attaches change handlers to its values and to the DevManager status and logoff events. Commands
 * are built in OpRec and sent to the current device's IP, and replies from any other IP are
 * ignored.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using VelteTor.CustomControl;
using VelteTor.LanguageString;
using VelteTor.View.ViewData;
using Tiger.bas.NetData;
using VelteTor.Configuration;
using Tiger.bas.Manager;
using static Tiger.bas.Core.Protocal;
using Tiger.bas.Core;
using VelteTor.Dialogs;

namespace VelteTor.View
{
    /// <summary>
    /// RecView.xaml 的交互逻辑
    /// </summary>
    public partial class RecView : BaseView
    {
        #region 录制参数

        UsbRecViewData _usbrViewData;

        NotifyValue<bool>[] _recIsEnabled = new NotifyValue<bool>[2];

        NotifyValue<uint> _recValued = new NotifyValue<uint>();

        /// <summary>
        /// Holds the name bytes of the last recording started through the dialog, and the pause,
        /// resume and stop commands resend it. Its 1000-byte size matches the file field that OpRec
        /// allocates.
        /// </summary>
        private readonly byte[] _sendName = new byte[1000];
        #endregion

        public RecView()
        {
            InitializeComponent();            
            initEventHandle();
        }

        /// <summary>
        /// Hooks the preview mouse-down events, so the handlers run on the press itself.
        /// checkedButton1 always sends stop (code 2), while checkedButton2 chooses between start,
        /// pause and resume.
        /// </summary>
        public void initEventHandle()
        {
            checkedButton2.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(CheckedButton2_PreviewMouseLeftButtonDown);
            checkedButton1.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(CheckedButton1_PreviewMouseLeftButtonDown);
        }

        private void CheckedButton1_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            OpRec(2, _sendName);
        }

        public override void LanguageChanged()
        {
            TitleName = LanguageString.Language.StrRec[LanguageString.Language.Code];
        }

        /// <summary>
        /// Setting a value of another type throws InvalidCastException from the cast. Null is
        /// accepted and leaves the controls untouched, because UpdataParamer skips null.
        /// </summary>
        public override View.ViewData.IViewData ViewData
        {
            get
            {
                return UsbrViewData;
            }
            set
            {
                UsbrViewData = (UsbRecViewData)value;
            }
        }
        
        public UsbRecViewData UsbrViewData
        {
            get { return _usbrViewData; }
            set
            {
                // Detaches the five value handlers from the previous instance before the swap, so
                // that instance no longer drives this view. UpdataParamer then attaches them to
                // the new one.
                if (_usbrViewData != null)
                {
                    _usbrViewData.RecStatus.PropertyChanged -= RecStatus_changed;
                    _usbrViewData.RecordTime.PropertyChanged -= RecordTime_PropertyChanged;
                    _usbrViewData.RecordEnabled[0].PropertyChanged -= IsUsbMount;
                    _usbrViewData.UsbMountstatus[0].PropertyChanged -= IsUsbMount2;
                    _usbrViewData.RecordName.PropertyChanged -= RecordName_PropertyChanged;
                }
                _usbrViewData = value;
                UpdataParamer();
            }
        }

        /// <summary>
        /// Copies the current values to the controls, then removes and re-adds this view's handler
        /// on each event. Removing first keeps repeated calls from subscribing twice, so each event
        /// reaches a handler once. The start image shows only when RecStatus is exactly 1.
        /// </summary>
        public override void UpdataParamer()
        {
            if (UsbrViewData != null)
            {               
                img_start.Visibility = UsbrViewData.RecStatus.Value == 1 ? Visibility.Visible : Visibility.Collapsed;
                img_stop.Visibility = UsbrViewData.RecStatus.Value != 1 ? Visibility.Visible : Visibility.Collapsed;
                checkedButton2.Value = UsbrViewData.Rec;
                lbl_rectime.Content = UsbrViewData.RecordTime.Value;
                checkedButton1.Value =UsbrViewData.Stop;

                UsbrViewData.RecStatus.PropertyChanged -= RecStatus_changed;
                DevManager.UsbPlayStatusGetted -= DevManager_USBPlayStatusGetted;
                DevManager.DeviceLogoff -= DevManager_DeviceLogoff;
                UsbrViewData.RecordTime.PropertyChanged -= RecordTime_PropertyChanged;
                UsbrViewData.RecordEnabled[0].PropertyChanged -= IsUsbMount;
                UsbrViewData.UsbMountstatus[0].PropertyChanged -= IsUsbMount2;
                UsbrViewData.RecordName.PropertyChanged -= RecordName_PropertyChanged;
                
                UsbrViewData.RecStatus.PropertyChanged += RecStatus_changed;
                DevManager.UsbPlayStatusGetted += DevManager_USBPlayStatusGetted;
                DevManager.DeviceLogoff += DevManager_DeviceLogoff;                
                UsbrViewData.RecordEnabled[0].PropertyChanged += IsUsbMount;
                UsbrViewData.UsbMountstatus[0].PropertyChanged += IsUsbMount2;
                UsbrViewData.RecordTime.PropertyChanged += RecordTime_PropertyChanged;
                UsbrViewData.RecordName.PropertyChanged += RecordName_PropertyChanged;
            }
        }

        private void RecordName_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            lbl_filename.Content = UsbrViewData.RecordName.Value;
        }

        private void RecordTime_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            lbl_rectime.Content = UsbrViewData.RecordTime.Value;
        }

        /// <summary>
        /// Reacts to RecordEnabled[0]. When it is true, only the record button is enabled (the stop
        /// button keeps its state), and the file name is loaded but kept hidden. When it is false,
        /// both buttons are disabled and the name is cleared. Nothing happens while no device is
        /// current, and the else pairs with the inner if.
        /// </summary>
        private void IsUsbMount(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (DevManager.CurrentDevice != null)
            if (UsbrViewData.RecordEnabled[0].Value)
            {
                checkedButton2.IsEnabled = true;
                lbl_filename.Visibility = Visibility.Collapsed;
                lbl_filename.Content = UsbrViewData.RecordName.Value;
            }
            else
            {                
                checkedButton1.IsEnabled = false;
                checkedButton2.IsEnabled = false;
                lbl_filename.Visibility = Visibility.Collapsed;
                lbl_filename.Content = string.Empty;
            }
        }

        /// <summary>
        /// Reacts to the USB mount status. A mounted drive enables recording and shows the file
        /// name. An unmounted one resets the elapsed time to 00:00:00, clears the name and disables
        /// both buttons. Like IsUsbMount, it does nothing without a current device.
        /// </summary>
        private void IsUsbMount2(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (DevManager.CurrentDevice != null)
            if (UsbrViewData.UsbMountstatus[0].Value)
            {
                checkedButton2.IsEnabled = true;
                lbl_filename.Visibility = Visibility.Visible;
                lbl_filename.Content = UsbrViewData.RecordName.Value;
            }
            else
            {
                _usbrViewData.Toltime.Value = 0;
                _usbrViewData.RecordTime.Value = TimetoString(_usbrViewData.Toltime.Value);
                _usbrViewData.RecordName.Value = "";
                checkedButton1.IsEnabled = false;
                checkedButton2.IsEnabled = false;
            }
        }
        
        private void RecStatus_changed(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            img_start.Visibility = UsbrViewData.RecStatus.Value == 1 ? Visibility.Visible : Visibility.Collapsed;
            img_stop.Visibility = UsbrViewData.RecStatus.Value != 1 ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Handles status replies for the current device only, matched by IP. Of the commands
        /// listed, only recording control, play control and stop change anything. Recording-control
        /// replies tagged file existed, USB full or USB not supported are ignored too.
        /// </summary>
        private void DevManager_USBPlayStatusGetted(object sender, NetEventArgs e)
        {
            if (DevManager.CurrentDevice == null) return;
            if (e.Ip.Equals(DevManager.CurrentDevice.Ip))
            {
                UsbPlayItem2 item;
                item = (UsbPlayItem2)e.Obj;

                switch (item.cmd)
                {
                    case (uint)UsbPlayCMD.TIGER_PLAY_LIST_NEW:
                        break;
                    case (uint)UsbPlayCMD.TIGER_PLAY_PREV:
                        break;
                    case (uint)UsbPlayCMD.TIGER_PLAY_NEXT:
                        break;
                    case (uint)UsbPlayCMD.TIGER_PLAY_FROM_HERE:
                        break;
                    case (uint)UsbPlayCMD.TIGER_PLAY_RELOAD:
                        break;
                    case (uint)UsbPlayCMD.TIGER_PLAY_SWITCH_PRIORITY:
                        break;
                    case (uint)UsbPlayCMD.TIGER_USB_ADD_PG_LENGTH:
                        break;
                    case (uint)UsbPlayCMD.TIGER_USB_REMOVE_LIST:
                        break;
                    case (uint)UsbPlayCMD.TIGER_USB_REC_CONTROL:
                        switch (e.MsgTag)
                        {
                            case (int)StrCode.TIGER_RECORD_FILE_EXISTED:
                                break;
                            case (int)StrCode.TIGER_RECORD_USB_IS_FULL:
                                break;
                            case (int)StrCode.TIGER_RECORD_USB_NOT_SUPPORT:
                                break;
                            default:
                                // An lpos of uint.MaxValue only unchecks the record button, and
                                // the return skips the button, image, time and name updates below.
                                if (item.lpos == uint.MaxValue)
                                {
                                    checkedButton2.IsChecked = false;
                                    return;
                                }
                                else if (FirstPacket)
                                {
                                    checkedButton2.IsChecked = true;
                                    FirstPacket = false;
                                }
                                checkedButton2.IsEnabled = true;
                                checkedButton1.IsEnabled = true;
                                img_start.Visibility = Visibility.Visible;
                                img_stop.Visibility = Visibility.Collapsed;
                                // fpos is divided by 1000 to get whole seconds for the time label.
                                // For example, an fpos of 125000 gives 125 seconds, shown as
                                // 00:02:05.
                                _usbrViewData.Toltime.Value = (int)(item.fpos / 1000);
                                _usbrViewData.RecordTime.Value = TimetoString(_usbrViewData.Toltime.Value);                                
                                _usbrViewData.RecordName.Value = Encoding.UTF8.GetString(item.file);
                                break;
                        }
                        break;
                    case (uint)UsbPlayCMD.TIGER_USB_PLAY_CONTROL:
                        // An lpos of 3 leaves the record button unchecked but enabled, shows the
                        // stop image, and still refreshes the time and name. Any other lpos only
                        // unchecks the button.
                        if (item.lpos == 3)
                        {
                            checkedButton2.IsChecked = false;
                            checkedButton2.IsEnabled = true;
                            checkedButton1.IsEnabled = true;
                            img_start.Visibility = Visibility.Collapsed;
                            img_stop.Visibility = Visibility.Visible;
                            _usbrViewData.Toltime.Value = (int)(item.fpos / 1000);
                            _usbrViewData.RecordTime.Value = TimetoString(_usbrViewData.Toltime.Value);
                            _usbrViewData.RecordName.Value = Encoding.UTF8.GetString(item.file);
                        }
                        else
                        {
                            checkedButton2.IsChecked = false;
                        }
                        break;
                    case (uint)UsbPlayCMD.TIGER_USB_STOP_REC_PLAY:
                        // Resets the time and name and disables the stop button, but leaves the
                        // record button's enabled state as it was.
                        _usbrViewData.Toltime.Value = 0;
                        _usbrViewData.RecordTime.Value = TimetoString(_usbrViewData.Toltime.Value);
                        _usbrViewData.RecordName.Value = "";
                        checkedButton1.IsEnabled = false;
                        checkedButton2.IsChecked = false;
                        break;
                }
            }
        }

        private void DevManager_DeviceLogoff(object sender, NetEventArgs e)
        {
            initState();
        }

        /// <summary>
        /// Returns the panel to idle: both buttons disabled, stop image shown, recording disabled,
        /// and time and name reset. It reads the view data without a null check, and UpdataParamer
        /// attaches the logoff handler only when that data is non-null.
        /// </summary>
        private void initState()
        {            
            checkedButton2.IsEnabled = false;
            checkedButton1.IsEnabled = false;
            img_start.Visibility = Visibility.Collapsed;
            img_stop.Visibility = Visibility.Visible;
            UsbrViewData.RecordEnabled[0].Value = false;
            _usbrViewData.Toltime.Value = 0;
            _usbrViewData.RecordTime.Value = TimetoString(_usbrViewData.Toltime.Value);
            _usbrViewData.RecordName.Value = "";
        }

        /// <summary>
        /// Formats a count of seconds as hh:mm:ss using only the Hours component, so whole days are
        /// dropped. For example, 3725 gives 01:02:05, and 90000 (25 hours) gives 01:00:00.
        /// </summary>
        private string TimetoString(int ttime)
        {        
            var ts = new TimeSpan(0, 0, ttime);
            var str = String.Format("{0:D2}:{1:D2}:{2:D2}", ts.Hours, ts.Minutes, ts.Seconds);
            return str;       
        }
        
        /// <summary>
        /// When the record button is checked and RecStatus is 0, a name dialog opens: confirming
        /// sends start with that name, and cancelling unchecks the button. Checked with any other
        /// RecStatus sends resume, and unchecked sends pause. Each command sent here sets
        /// FirstPacket for the next status reply. The else pairs with the IsChecked test, and
        /// nothing runs without a current device.
        /// </summary>
        private void CheckedButton2_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (DevManager.CurrentDevice != null)
            if (checkedButton2.IsChecked == true)
            {
                if (UsbrViewData.RecStatus.Value == 0)
                {
                    UsbRecForm usbRecForm = new UsbRecForm();
                    bool? result1 = DialogHelper.ShowDialog(usbRecForm);
                    if (result1 == true)
                    {
                        // Only the first RecName.Length bytes of _sendName are overwritten, and
                        // any later bytes keep their earlier contents. A name longer than 1000
                        // bytes makes the copy throw.
                        Array.Copy(usbRecForm.RecName, _sendName, usbRecForm.RecName.Length);
                        OpRec(0, usbRecForm.RecName);
                        FirstPacket = true;
                    }
                    else
                        checkedButton2.IsChecked = false;
                }
                else
                {
                    FirstPacket = true;
                    OpRec(3, _sendName);
                }
            }                
            else
            {
                //录制暂停
                FirstPacket = true;
                OpRec(1, _sendName);
            }
        }

        //录制控制
        public void OpRec(int cmd, byte[] recFname)
        {
            // Maps this view's codes onto protocol values: 0 start, 1 pause, 2 stop, 3 resume,
            // where pause and resume travel as play control with the choice carried in lpos. Any
            // other code leaves item.cmd at its default.
            UsbPlayItem2 item = new UsbPlayItem2();
            switch (cmd)
            {
                case 0://start
                    item.cmd = (uint)UsbPlayCMD.TIGER_USB_REC_CONTROL;
                    break;
                case 1://pause
                    item.cmd = (uint)UsbPlayCMD.TIGER_USB_PLAY_CONTROL;
                    item.lpos = (uint)PlayControl.TIGER_PLAY_CONTROL_PAUSE;
                    break;
                case 2://stop
                    item.cmd = (uint)UsbPlayCMD.TIGER_USB_STOP_REC_PLAY;
                    break;
                case 3:
                    item.cmd = (uint)UsbPlayCMD.TIGER_USB_PLAY_CONTROL;
                    item.lpos = (uint)PlayControl.TIGER_PLAY_CONTROL_RESUME;
                    break;
            }
            // recFname must be at most 1000 bytes or Array.Copy throws. With a shorter name, the
            // rest of the fresh array stays zero.
            item.file = new Byte[1000];
            Array.Copy(recFname, item.file, recFname.Length);
            item.fpos = 0;
            item.duration = 0xFFFFFFFF;
            // The item is built even without a current device, but it is only sent when one
            // exists, to that device's IP.
            if (DevManager.CurrentDevice == null) return;            
            Protocal.PlayUsbPlayList2(DevManager.CurrentDevice.Ip, item);
        }
    }
}
