/*
 * Runs the playlist player for a USB drive on the current network device. It requests the playlist
 * file, shows the names in a grid, sends play, pause, stop, previous and next commands, and
 * follows the status pushes the device sends back. Device replies arrive through DevManager events
 * and are filtered by the current device's Ip. The playlist arrives in fragments that are buffered
 * until the last one, then split into raw lines kept in two lists and display names kept in a
 * third list whose indexes match the grid rows. Buttons are bound to the shared PlayListViewData,
 * whose property changes send the commands, and IsSendPlayPause stops a state received from the
 * device from being sent back to it. Writing the playlist splits it into 1024-byte chunks, sent
 * one per write reply.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using VelteTor.LanguageString;
using VelteTor.View.ViewData;
using Tiger.bas.Core;
using static Tiger.bas.Core.Protocal;
using Tiger.bas.Manager;
using System.Security.AccessControl;
using VelteTor.CustomControl;

namespace VelteTor.View
{
    /// <summary>
    /// PlayView.xaml 的交互逻辑
    /// </summary>
    public partial class PlayView : BaseView
    {
        /// <summary>
        /// Set to true once a complete playlist has been received and parsed; nothing in this view
        /// sets it back to false.
        /// </summary>
        public static bool IsPlayListGet = false;
        /// <summary>
        /// Display name of the selected entry; its position in _fileList is the lpos sent with
        /// every command, so it must match an entry there for play and pause to be sent.
        /// </summary>
        private string _curFilename = null;
        /// <summary>
        /// Display names without folder or extension, one per playlist line, in the same order as
        /// the grid rows and as _realList.
        /// </summary>
        private List<string> _fileList;
        /// <summary>
        /// Status pushes update the time label and slider only while this is 0; at 2, two pushes
        /// are counted and then it returns to 0.
        /// </summary>
        private int _isdrap = 0;
        private PlayListViewData _playlViewData;
        /// <summary>
        /// Raw playlist lines kept in step with _fileList through swaps, removals and inserts.
        /// </summary>
        private List<string> _realList;
        /// <summary>
        /// Raw playlist lines as last received, never edited afterwards; the refresh button writes
        /// these back to the drive.
        /// </summary>
        private List<string> _saveList;
        /// <summary>
        /// Counts skipped status pushes while _isdrap is 2.
        /// </summary>
        private int _time = 0;
        /// <summary>
        /// Number of write rounds for the current upload, one more than the number of chunks in
        /// _sendbytes.
        /// </summary>
        private ushort _totalNum = 0;
        /// <summary>
        /// Collects playlist fragments across events until the fragment tagged 8 arrives.
        /// </summary>
        private readonly List<byte> _recbytes = new List<byte>();
        /// <summary>
        /// Chunks of the playlist being written, in order; chunk n is sent as message number n.
        /// </summary>
        private readonly List<byte[]> _sendbytes = new List<byte[]>();
        /// <summary>
        /// 1-based number of the next chunk to send; it returns to 1 when an upload ends.
        /// </summary>
        private ushort _curNum = 1;
        private StringBuilder _playlistbuilder = new StringBuilder();
        private string _playlistcontent = "";
        public bool IsPlay = false;
        /// <summary>
        /// When false, the next Playpau change is taken as coming from the device and is not sent;
        /// playpu_click consumes the flag and sets it back to true.
        /// </summary>
        public bool IsSendPlayPause = true; //判断是否发送命令

        public PlayView()
        {
            // The controls must exist before initEventHandle attaches handlers to them.
            InitializeComponent();
            initEventHandle();
        }

        /// <summary>
        /// Reloads the title, the refresh button text and the grid's own texts for the current
        /// language code.
        /// </summary>
        public override void LanguageChanged()
        {
            TitleName = LanguageString.Language.StrPlay[LanguageString.Language.Code];
            button1.Content = LanguageString.Language.StrRefresh[LanguageString.Language.Code];
            dataGridView12.LanguageChanged();
        }

        private void initEventHandle()
        {
            // The slider and the mute button write into the view data, and the view data's change
            // handlers then update the controls.
            levelTrackBar_Gain.ValueChanged += LevelTrackBar_Gain_ValueChanged;
            checkedButton6.Checked += CheckedButton6_Checked;
            checkedButton6.Unchecked += CheckedButton6_Checked;
            button1.PreviewMouseLeftButtonDown += Button1_PreviewMouseLeftButtonDown;
            // Each DevManager handler is removed before it is added, so running this again on the
            // same instance never attaches a handler twice.
            DevManager.DeviceLogoff -= DevManager_DeviceLogoff;
            DevManager.UsbPlayStatusGetted -= DevManager_USBPlayStatusGetted;
            DevManager.UsbPlayListGetted -= DevManager_USBPlayListGetted;
            DevManager.UsbWriteRes -= DevManager_USBWriteRes;
            DevManager.UsbPlayStatusGetted += DevManager_USBPlayStatusGetted;
            DevManager.UsbPlayListGetted += DevManager_USBPlayListGetted;
            DevManager.UsbWriteRes += DevManager_USBWriteRes;
            DevManager.DeviceLogoff += DevManager_DeviceLogoff;
            dataGridView12.PlayEvent += DataGridView12_PlayEvent;
        }

        /// <summary>
        /// Raised by the grid for a row; the row becomes current and a play command is sent for it,
        /// because Play_Pause(false) builds command 0x01.
        /// </summary>
        private void DataGridView12_PlayEvent(object sender, EventArgs e)
        {
            PlayRecord view = (PlayRecord)sender;
            _curFilename = view.FileName;
            Play_Pause(false);
        }

        /// <summary>
        /// Each write reply for the current device sends the next chunk. Example with 3 chunks and
        /// _totalNum 4: replies 1 to 3 send chunks 1, 2 and 3 while _curNum climbs to 4; the fourth
        /// reply finds _curNum equal to _totalNum, re-enables refresh, restores the keep-alive
        /// value and resets _curNum to 1.
        /// </summary>
        private void DevManager_USBWriteRes(object sender, NetEventArgs e)
        {
            if (DevManager.CurrentDevice == null) return;
            if (e.Ip.Equals(DevManager.CurrentDevice.Ip))
            {
                if (_curNum == _totalNum)
                {
                    button1.IsEnabled = true;
                    SubDevice.MAX_KEEP_ALIVE_TIME = 5;
                    _curNum = 1;
                }
                else
                {
                    WritePlayListContent(_curNum);
                    _curNum += 1;
                }
            }
        }

        /// <summary>
        /// Fragments are appended in arrival order; only the one whose MsgTag is 8 triggers
        /// decoding, so a list is never parsed half-received.
        /// </summary>
        private void DevManager_USBPlayListGetted(object sender, NetEventArgs e)
        {
            if (DevManager.CurrentDevice == null) return;
            if (e.Ip.Equals(DevManager.CurrentDevice.Ip))
            {
                byte[] bytes = (byte[])e.Obj;
                foreach (var v in bytes)
                    _recbytes.Add(v);
                if (e.MsgTag == 8)
                {
                    // The buffer is emptied before parsing, so the next playlist starts from
                    // nothing.
                    byte[] recbytes = _recbytes.ToArray();
                    _recbytes.Clear();
                    _playlistcontent = Encoding.UTF8.GetString(recbytes);
                    // Empty content is left as it is. When the content ends in '\n', two
                    // characters are cut off, the newline and the one before it.
                    if (_playlistcontent.Length > 0 && _playlistcontent[_playlistcontent.Length - 1] == '\n')
                        _playlistcontent = _playlistcontent.Substring(0, _playlistcontent.Length - 2);
                    IsPlayListGet = true;
                    // Split on an empty string still returns one empty element, so an empty
                    // playlist becomes a single blank row.
                    _saveList = new List<string>(_playlistcontent.Split('\n'));
                    _realList = new List<string>(_playlistcontent.Split('\n'));
                    _fileList = new List<string>();
                    // DeleDirPre appends to _fileList, which was just replaced by a new list, so
                    // names from an earlier load are not kept.
                    var tString = new List<string>(_playlistcontent.Split('\n'));
                    DeleDirPre(tString);
                    _playlistcontent = null;
                    dataGridView12.Clear();
                    for (int i = 0; i < _fileList.Count(); i++)
                        dataGridView12.AddRows(i, utf8_gb2312(_fileList[i]), null);
                    // The first row becomes current, and its name is used as the target of the
                    // next play command.
                    dataGridView12.CurrentRow = dataGridView12.Rows[0];
                    dataGridView12.CurrentRow.Selected = true;
                    _curFilename = dataGridView12.CurrentRow.FileName;
                    if (dataGridView12.Rows.Count > 0)
                    {
                        // Setting this to false runs PlayListChanged, which enables the player
                        // buttons and shows the paused state.
                        PlaylViewData.IsPlayListEmpty.Value = false;

                    }
                    else
                    {
                        checkedButton1.IsEnabled = false;
                        checkedButton2.IsEnabled = false;
                        checkedButton3.IsEnabled = false;
                        checkedButton5.IsEnabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// Handles every status push from the current device; cmd selects the case, and lpos and
        /// fpos mean different things per command.
        /// </summary>
        private void DevManager_USBPlayStatusGetted(object sender, NetEventArgs e)
        {
            if (DevManager.CurrentDevice == null) return;
            if (e.Ip.Equals(DevManager.CurrentDevice.Ip))
            {
                UsbPlayItem2 usbPlayItem = (UsbPlayItem2)e.Obj;
                switch (usbPlayItem.cmd)
                {
                    // Play (0x01) and pause (0x02) pushes both move the selection to the entry the
                    // device reports and refresh the progress display, then sync the play/pause
                    // button.
                    case 0x01:
                    case 0x02: //播放
                        if (dataGridView12.Rows.Count > 0)
                        {
                            // Nothing changes when the device already plays the current entry. An
                            // lpos outside the grid leaves _curFilename as it is.
                            if (usbPlayItem.lpos != _fileList.IndexOf(_curFilename))
                            {
                                if (usbPlayItem.lpos >= 0 && usbPlayItem.lpos < dataGridView12.Rows.Count)
                                {
                                    _curFilename = _fileList[(int)usbPlayItem.lpos];
                                    dataGridView12.Rows[0].Selected = false; //防止插入文件时来回变色从而导致双高现象
                                    dataGridView12.Rows[(int)usbPlayItem.lpos].Selected = true;
                                }
                            }
                            if (usbPlayItem.lpos >= 0 && usbPlayItem.lpos < dataGridView12.Rows.Count)
                            {
                                dataGridView12.Rows[(int)usbPlayItem.lpos].Selected = true;
                            }
                            // The slider stays disabled until the first play or pause push
                            // arrives.
                            if (!mySlider1.IsEnabled) mySlider1.IsEnabled = true;
                            if (_isdrap == 0)
                            {
                                GetPlayStatus(usbPlayItem);
                            }
                            else if (_isdrap == 2)
                            {
                                _time++;
                                if (_time == 2)
                                {
                                    _time = 0;
                                    _isdrap = 0;
                                }
                            }
                            checkedButton5.IsEnabled = true;
                        }

                        // checkedButton2.Value is the same object as Playpau, so setting it raises
                        // playpu_click. Clearing IsSendPlayPause first makes that handler skip
                        // sending, so the state reported by the device is not sent back to it.
                        if (usbPlayItem.cmd == 0x01) //播放推送
                        {
                            if (PlaylViewData.Playpau.Value)
                            {
                                IsSendPlayPause = false;
                                checkedButton2.Value.Value = false;
                            }
                        }
                        else if (usbPlayItem.cmd == 0x02) //暂停推送
                        {
                            if (!PlaylViewData.Playpau.Value)
                            {
                                IsSendPlayPause = false;
                                checkedButton2.Value.Value = true;
                            }
                        }

                        break;
                    case 0x03: //停止
                        // The flag is cleared only when Playpau is false, the case in which the
                        // assignment below changes it.
                        if (!PlaylViewData.Playpau.Value) IsSendPlayPause = false;
                        checkedButton5.IsEnabled = false;
                        checkedButton2.Value.Value = true;
                        myLabel_cur.Content = String.Format("{0:D2}:{1:D2}/{2:D2}:{3:D2}", 0, 0, 0, 0);
                        mySlider1.Value = 0;
                        break;
                    case 0x04: //上一首推送
                        break;
                    case 0x05: //下一首推送
                        break;
                    case 0x06: //删除文件
                        break;
                    // Swaps the entries at lpos and fpos in the name list, the raw list and the
                    // grid, so all three stay in the same order. Only lpos is range checked here.
                    case 0x40: //修改列表文件
                        if (dataGridView12.Rows.Count > 0)
                            if (usbPlayItem.lpos >= 0 && usbPlayItem.lpos < dataGridView12.Rows.Count)
                            {
                                //修改文件列表
                                var strfile = _fileList[(int)usbPlayItem.lpos];
                                _fileList[(int)usbPlayItem.lpos] = _fileList[(int)usbPlayItem.fpos];
                                _fileList[(int)usbPlayItem.fpos] = strfile;
                                //修改原始文件列表
                                string strreal = _realList[(int)usbPlayItem.lpos];
                                _realList[(int)usbPlayItem.lpos] = _realList[(int)usbPlayItem.fpos];
                                _realList[(int)usbPlayItem.fpos] = strreal;
                                //修改界面
                                string strdata = dataGridView12.Rows[(int)usbPlayItem.lpos].FileName;
                                dataGridView12.Rows[(int)usbPlayItem.lpos].FileName =
                                    dataGridView12.Rows[(int)usbPlayItem.fpos].FileName;
                                dataGridView12.Rows[(int)usbPlayItem.fpos].FileName =
                                    strdata;
                            }
                        break;
                    case 0x41: //删除一个列表文件
                        if (dataGridView12.Rows.Count > 0)
                        {
                            // removefile is the row at lpos. The new current row is the first row
                            // after it, or, when it was the last one, the nearest row before it.
                            PlayRecord removefile =
                                dataGridView12.Rows.Find((PlayRecord v) => v.Index == (int)usbPlayItem.lpos);
                            PlayRecord firstfile =
                                dataGridView12.Rows.Find((PlayRecord v) => v.Index > (int)usbPlayItem.lpos);
                            if (firstfile != null)
                            {
                                _curFilename = firstfile.FileName;
                                firstfile.Selected = true;
                            }
                            else
                            {
                                // The loop runs backwards so that the first match is the highest
                                // index below lpos.
                                for (int i = dataGridView12.Rows.Count - 1; i >= 0; i--)
                                {
                                    if (dataGridView12.Rows[i].Index < (int)usbPlayItem.lpos)
                                    {
                                        _curFilename = dataGridView12.Rows[i].FileName;
                                        dataGridView12.Rows[i].Selected = true;
                                        break;
                                    }
                                }
                            }
                            if (removefile != null)
                            {
                                string name = removefile.FileName;
                                // List.Remove drops only the first entry equal to the name.
                                if (_fileList.Contains(name)) _fileList.Remove(name);
                                if (_realList.Contains(name)) _realList.Remove(name);
                                dataGridView12.Rows.Remove(removefile);
                                // The row leaves the panel too, and the rows after it move up one
                                // position.
                                dataGridView12.pnl_list.Children.Remove(removefile);
                                // Example: removing index 2 from rows 0 to 4 leaves 0, 1, 3, 4,
                                // and the shift turns them into 0, 1, 2, 3, so indexes match list
                                // positions again.
                                dataGridView12.Rows.FindAll(v => v.Index > (int)usbPlayItem.lpos).ForEach(v => v.Index -= 1);
                            }
                            if (!(dataGridView12.Rows.Count > 0))
                                PlaylViewData.IsPlayListEmpty.Value = true;
                        }
                        break;
                    case 0x42: //插入一个列表文件
                        // The new file is always appended at the end; lpos only decides whether
                        // the push is taken at all.
                        if ((int)usbPlayItem.lpos >= 0)
                        {
                            if (_realList == null) _realList = new List<string>();
                            if (_fileList == null) _fileList = new List<string>();
                            _realList.Add(Encoding.UTF8.GetString(usbPlayItem.file));
                            string ts = Encoding.UTF8.GetString(usbPlayItem.file);
                            // The display name is stripped of its folder and extension in the same
                            // way DeleDirPre does for a whole list.
                            DelePre(ref ts);
                            _fileList.Add(ts);
                            _playlViewData.IsPlayListEmpty.Value = false;
                            dataGridView12.AddRows(_fileList.Count - 1, _fileList[_fileList.Count - 1], null);
                        }
                        break;
                    // Setting the mount flag runs IsUsbMount2, which enables refresh and requests
                    // the playlist when the flag is true.
                    case 0xe2: //usb挂载应答
                        if (usbPlayItem.lpos == 1)
                            _playlViewData.UsbMountstatus[0].Value = true;
                        else
                            _playlViewData.UsbMountstatus[0].Value = false;
                        break;
                    case 0x43: //播放文件列表推送
                        // The device reports that its playlist file changed, so the whole list is
                        // requested again and replaces the grid contents.
                        GetPlayList(0, 0);
                        break;
                }
            }
        }

        /// <summary>
        /// Whole numbers only: the slider value is truncated before it is stored in ChanGain.
        /// </summary>
        private void LevelTrackBar_Gain_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            PlaylViewData.ChanGain.Value = (int)levelTrackBar_Gain.Value;
        }

        private void CheckedButton6_Checked(object sender, RoutedEventArgs e)
        {
            PlaylViewData.Mute.Value = checkedButton6.IsChecked.Value;
        }

        /// <summary>
        /// Keep-alive is raised for the upload. The write request sent below gets a reply, and that
        /// reply starts the chunk sends in DevManager_USBWriteRes.
        /// </summary>
        private void Button1_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            button1.IsEnabled = false;
            SubDevice.MAX_KEEP_ALIVE_TIME = 600000;
            // GetSendStatus chunks the playlist as last read from the drive, and _totalNum is
            // recomputed from its length.
            GetSendStatus(true, true);
            WritePlayList();
            // Keep-alive is restored right after the write request. DevManager_USBWriteRes sets it
            // again when the last chunk is acknowledged.
            SubDevice.MAX_KEEP_ALIVE_TIME = 5;
            System.Threading.Thread.Sleep(100);
            button1.IsEnabled = true;
        }

        /// <summary>
        /// Assigning through this property goes through PlaylViewData's setter, so the controls are
        /// rebound.
        /// </summary>
        public override IViewData ViewData
        {
            get { return PlaylViewData; }
            set { PlaylViewData = (PlayListViewData)value; }
        }

        public PlayListViewData PlaylViewData
        {
            get { return _playlViewData; }
            set
            {
                // Every assignment resets the view and rebinds the handlers.
                _playlViewData = value;
                UpdataParamer();
            }
        }

        /// <summary>
        /// Resets the view and links the controls to the current view data. The buttons receive the
        /// same property objects, so a button press changes the property, and the handlers attached
        /// below send the matching command.
        /// </summary>
        public override void UpdataParamer()
        {
            if (_playlViewData != null)
            {
                // initState reads PlaylViewData, so this needs the field assigned first, which the
                // null check above guarantees.
                initState();
                levelTrackBar_Gain.Maximum = _playlViewData.ChanGain.max;
                levelTrackBar_Gain.Minimum = _playlViewData.ChanGain.min;
                levelTrackBar_Gain.Value = _playlViewData.ChanGain.Value;
                checkedButton2.Value = _playlViewData.Playpau;
                checkedButton6.IsChecked = _playlViewData.Mute.Value;
                checkedButton1.Value = _playlViewData.Prebtn;
                checkedButton2.Value = _playlViewData.Playpau;
                checkedButton3.Value = _playlViewData.Nextbtn;
                checkedButton5.Value = _playlViewData.Stopbtn;
                // Handlers are removed before being added, so assigning the same view data again
                // does not attach them twice.
                _playlViewData.Mute.PropertyChanged -= Mute_PropertyChanged;
                _playlViewData.ChanGain.PropertyChanged -= ChanGain_PropertyChanged;
                _playlViewData.Prebtn.PropertyChanged -= prebtn_click;
                _playlViewData.Nextbtn.PropertyChanged -= nextbtn_click;
                _playlViewData.Stopbtn.PropertyChanged -= stopbtn_click;
                _playlViewData.Playpau.PropertyChanged -= playpu_click;
                _playlViewData.RecordEnabled[0].PropertyChanged -= IsUsbMount;
                _playlViewData.UsbMountstatus[0].PropertyChanged -= IsUsbMount2;
                _playlViewData.IsPlayListEmpty.PropertyChanged -= PlayListChanged;
                _playlViewData.Mute.PropertyChanged += Mute_PropertyChanged;
                _playlViewData.ChanGain.PropertyChanged += ChanGain_PropertyChanged;
                _playlViewData.Prebtn.PropertyChanged += prebtn_click;
                _playlViewData.Nextbtn.PropertyChanged += nextbtn_click;
                _playlViewData.Stopbtn.PropertyChanged += stopbtn_click;
                _playlViewData.Playpau.PropertyChanged += playpu_click;
                _playlViewData.RecordEnabled[0].PropertyChanged += IsUsbMount;
                _playlViewData.UsbMountstatus[0].PropertyChanged += IsUsbMount2;
                _playlViewData.IsPlayListEmpty.PropertyChanged += PlayListChanged;
                // Called once by hand so Chan2Gain and the slider start from the stored gain.
                ChanGain_PropertyChanged(null, null);
            }
        }

        private void Mute_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            checkedButton6.IsChecked = PlaylViewData.Mute.Value;
        }

        /// <summary>
        /// Chan2Gain always follows ChanGain. Setting the slider to the same value does not raise
        /// ValueChanged again, so the two handlers do not loop.
        /// </summary>
        private void ChanGain_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            _playlViewData.Chan2Gain.Value = _playlViewData.ChanGain.Value;
            levelTrackBar_Gain.Value = _playlViewData.ChanGain.Value;
        }

        /// <summary>
        /// The flag is consumed here: a suppressed change sets it back to true, so only the next
        /// user change is sent.
        /// </summary>
        private void playpu_click(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (IsSendPlayPause)
                Play_Pause(PlaylViewData.Playpau.Value);
            else
                IsSendPlayPause = true;
        }

        private void prebtn_click(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            PlayPre();
        }

        /// <summary>
        /// Playpau true maps to command 0x02 and false to 0x01, the same pairing the status handler
        /// uses when it syncs Playpau from pushes. Nothing is sent without a device or when the
        /// current name is not in _fileList.
        /// </summary>
        public void Play_Pause(bool isplay)
        {
            if (_curFilename != null && DevManager.CurrentDevice != null)
            {
                int i = _fileList.IndexOf(_curFilename);
                if (i >= 0)
                {
                    UsbPlayItem play = new UsbPlayItem();
                    if (isplay) play.cmd = 0x02;
                    else play.cmd = 0x01;
                    play.file = _curFilename;
                    // The position goes through text to become a uint; for an index of 0 or more
                    // the number is unchanged.
                    play.lpos = uint.Parse(i.ToString());
                    // Every command built in this view sets fpos and duration to this same value.
                    play.fpos = 0xffffffff;
                    play.duration = 0xffffffff;
                    Protocal.PlayUsbPlayList(DevManager.CurrentDevice.Ip, play);
                }
            }
        }

        private void nextbtn_click(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            PlayNext();
        }

        private void stopbtn_click(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            PlayStop();
        }

        private void DevManager_DeviceLogoff(object sender, NetEventArgs e)
        {
            initState();
        }

        /// <summary>
        /// Returns the view to the no-device state. The three view-data assignments at the end
        /// raise their change handlers, which also disable controls and clear the grid.
        /// </summary>
        private void initState()
        {
            checkedButton1.IsEnabled = false;
            checkedButton2.IsEnabled = false;
            checkedButton3.IsEnabled = false;
            checkedButton5.IsEnabled = false;
            button1.IsEnabled = false;
            dataGridView12.Clear();
            _recbytes.Clear();
            myLabel_cur.Content = "00:00/00:00";
            mySlider1.Value = 0;
            mySlider1.Maximum = 1;
            mySlider1.IsEnabled = false;
            PlaylViewData.RecordEnabled[0].Value = false;
            PlaylViewData.UsbMountstatus[0].Value = false;
            PlaylViewData.IsPlayListEmpty.Value = true;
        }

        private void DevManager_DeviceLogined(object sender, NetEventArgs e)
        {
            if (DevManager.CurrentDevice == null) return;
            _recbytes.Clear();
            myLabel_cur.Content = "00:00/00:00";
            mySlider1.Value = 0;
            mySlider1.Maximum = 1;
            mySlider1.IsEnabled = false;
            _playlViewData.RecordEnabled[0].Value = false;
            _playlViewData.UsbMountstatus[0].Value = false;
        }

        /// <summary>
        /// The selection and _curFilename move back one entry before the device check, so without a
        /// device the grid changes but no command is sent. Example: at index 3, row 2 is selected
        /// and command 0x04 goes out with lpos 2; at index 0 nothing happens.
        /// </summary>
        public void PlayPre()
        {
            if (_curFilename != null)
            {
                int i = _fileList.IndexOf(_curFilename);
                if (i - 1 >= 0)
                {
                    UsbPlayItem prebtn = new UsbPlayItem();
                    prebtn.cmd = 0x04;
                    dataGridView12.Rows[i - 1].Selected = true;
                    _curFilename = _fileList[i - 1];
                    prebtn.file = _curFilename;
                    prebtn.lpos = uint.Parse((i - 1).ToString());
                    prebtn.fpos = 0xffffffff;
                    prebtn.duration = 0xffffffff;
                    if (DevManager.CurrentDevice == null) return;
                    Protocal.PlayUsbPlayList(DevManager.CurrentDevice.Ip, prebtn);
                }
            }
        }

        /// <summary>
        /// Unlike play and pause, stop is sent without checking that the name is still in
        /// _fileList.
        /// </summary>
        public void PlayStop()
        {
            if (_curFilename != null)
            {
                UsbPlayItem stopbtn = new UsbPlayItem();
                stopbtn.cmd = 0x03;
                stopbtn.file = _curFilename;
                int i = _fileList.IndexOf(_curFilename);
                stopbtn.lpos = uint.Parse(i.ToString());
                stopbtn.fpos = 0xffffffff;
                stopbtn.duration = 0xffffffff;
                if (DevManager.CurrentDevice == null) return;
                Protocal.PlayUsbPlayList(DevManager.CurrentDevice.Ip, stopbtn);
            }
        }

        /// <summary>
        /// Example with 5 files: at index 3, row 4 becomes current and command 0x05 goes out with
        /// lpos 4; at index 4, or when the name is not found, nothing happens.
        /// </summary>
        public void PlayNext()
        {
            if (_curFilename != null)
            {
                int i = _fileList.IndexOf(_curFilename);
                if (i + 1 < _fileList.Count() && i >= 0)
                {
                    UsbPlayItem nextbtn = new UsbPlayItem();
                    nextbtn.cmd = 0x05;
                    dataGridView12.Rows[i + 1].Selected = true;
                    _curFilename = _fileList[i + 1];
                    nextbtn.file = _curFilename;
                    nextbtn.lpos = uint.Parse((i + 1).ToString());
                    nextbtn.fpos = 0xffffffff;
                    nextbtn.duration = 0xffffffff;
                    if (DevManager.CurrentDevice == null) return;
                    Protocal.PlayUsbPlayList(DevManager.CurrentDevice.Ip, nextbtn);
                }
            }
        }

        /// <summary>
        /// RecordEnabled[0] true enables previous, play/pause and next and requests the playlist.
        /// False disables them, resets the progress display and clears the grid. Stop is only
        /// enabled again by a play or pause push.
        /// </summary>
        private void IsUsbMount(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (DevManager.CurrentDevice != null)
                if (PlaylViewData.RecordEnabled[0].Value) //读取磁盘成功
                {
                    checkedButton1.IsEnabled = true;
                    checkedButton2.IsEnabled = true;
                    checkedButton3.IsEnabled = true;
                    GetPlayList(0, 0);
                }
                else
                {
                    checkedButton1.IsEnabled = false;
                    checkedButton2.IsEnabled = false;
                    checkedButton3.IsEnabled = false;
                    checkedButton5.IsEnabled = false;
                    myLabel_cur.Content = "00:00/00:00";
                    mySlider1.Value = 0;
                    mySlider1.Maximum = 1;
                    mySlider1.IsEnabled = false;
                    dataGridView12.Clear();
                }
        }

        /// <summary>
        /// Follows the mount flag set by the 0xe2 reply. Mounted enables refresh and requests the
        /// list; unmounted disables every control and marks the playlist empty.
        /// </summary>
        private void IsUsbMount2(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (DevManager.CurrentDevice != null)
                if (PlaylViewData.UsbMountstatus[0].Value) //U盘已连接特殊盘箱
                {
                    button1.IsEnabled = true;
                    GetPlayList(0, 0);
                }
                else
                {
                    button1.IsEnabled = false;
                    checkedButton1.IsEnabled = false;
                    checkedButton2.IsEnabled = false;
                    checkedButton3.IsEnabled = false;
                    checkedButton5.IsEnabled = false;
                    mySlider1.IsEnabled = false;
                    dataGridView12.Clear();
                    PlaylViewData.IsPlayListEmpty.Value = true;
                }
        }

        /// <summary>
        /// The path field is a fixed 1023-byte buffer. The name is copied to its start and the rest
        /// stays zero. Every call in this view passes 0 for both counters.
        /// </summary>
        private void GetPlayList(ushort msgNum, ushort totalNum)
        {
            if (DevManager.CurrentDevice != null)
            {
                UsbFileItem fileItem = new UsbFileItem();
                fileItem.type = 1;
                fileItem.path = new byte[1023];
                byte[] name = Encoding.Default.GetBytes("/playlist.m3u");
                Array.Copy(name, fileItem.path, name.Length);
                Protocal.GetUsbPlayList(DevManager.CurrentDevice.Ip, fileItem, msgNum, totalNum);
            }
        }

        /// <summary>
        /// Builds the same path as GetPlayList. The device's reply to this request starts the chunk
        /// sends in DevManager_USBWriteRes.
        /// </summary>
        private void WritePlayList()
        {
            if (DevManager.CurrentDevice != null)
            {
                UsbFileItem fileItem = new UsbFileItem();
                fileItem.type = 1;
                fileItem.path = new byte[1023];
                byte[] name = Encoding.Default.GetBytes("/playlist.m3u");
                Array.Copy(name, fileItem.path, name.Length);
                Protocal.WriteUsbPlayList(DevManager.CurrentDevice.Ip, fileItem);
            }
        }

        /// <summary>
        /// isRecover picks the list as last received (_saveList) or as edited since (_realList);
        /// with cmd false a fixed literal is chunked instead.
        /// </summary>
        private void GetSendStatus(bool isRecover, bool cmd)
        {
            _sendbytes.Clear();
            string totalString;
            if (cmd)
                if (isRecover)
                    totalString = String.Join("\n", _saveList.ToArray());
                else
                    totalString = String.Join("\n", _realList.ToArray());
            else
                totalString = "1234556345";
            byte[] str = Encoding.UTF8.GetBytes(totalString);
            // Example: 2500 bytes gives 2500/1024 = 2, so three chunks of 1024, 1024 and 452
            // bytes, and _totalNum = 4. With exactly 2048 bytes the last chunk is empty.
            _totalNum = (ushort)(str.Length / 1024 + 2);
            int lastLength = str.Length % 1024;
            for (int i = 0; i < str.Length / 1024 + 1; i++)
            {
                // Only the final pass takes the remainder; every earlier pass copies a full 1024
                // bytes.
                if (i == str.Length / 1024)
                {
                    byte[] temp = new byte[lastLength];
                    for (int j = 0; j < lastLength; j++)
                        temp[j] = str[1024 * i + j];
                    _sendbytes.Add(temp);
                }
                else
                {
                    byte[] temp = new byte[1024];
                    for (int j = 0; j < 1024; j++)
                        temp[j] = str[1024 * i + j];
                    _sendbytes.Add(temp);
                }
            }
        }

        /// <summary>
        /// curNum is 1-based, so chunk n comes from index n-1, and it is sent together with the
        /// round count _totalNum.
        /// </summary>
        private void WritePlayListContent(ushort curNum)
        {
            if (DevManager.CurrentDevice != null)
                Protocal.WriteUsbPlayListContent(DevManager.CurrentDevice.Ip, _sendbytes[curNum - 1], curNum, _totalNum);
        }

        /// <summary>
        /// duration and fpos are milliseconds, cut to whole seconds. Example: duration 185000 and
        /// fpos 62500 show "01:02/03:05". A total of one hour or more switches both halves to
        /// h:m:s. Nothing is updated when duration is 0 or the position is past it.
        /// </summary>
        private void GetPlayStatus(UsbPlayItem2 usbPlayItem)
        {
            if (usbPlayItem.duration > 0 && usbPlayItem.duration >= usbPlayItem.fpos)
            {
                // FPosTime holds the total length, from duration, and LPosTime holds the position,
                // from fpos.
                TimeSpan FPosTime = new TimeSpan(0, 0, (int)usbPlayItem.duration / 1000);
                TimeSpan LPosTime = new TimeSpan(0, 0, (int)usbPlayItem.fpos / 1000);
                if (FPosTime.Hours == 0)
                    myLabel_cur.Content = String.Format("{0:D2}:{1:D2}/{2:D2}:{3:D2}", LPosTime.Minutes,
                        LPosTime.Seconds, FPosTime.Minutes, FPosTime.Seconds);
                else
                    myLabel_cur.Content = String.Format("{0:D2}:{1:D2}:{2:D2}/{3:D2}:{4:D2}:{5:D2}", LPosTime.Hours,
                        LPosTime.Minutes, LPosTime.Seconds, FPosTime.Hours, FPosTime.Minutes, FPosTime.Seconds);
                // The slider works in seconds, and its Maximum is set only when the length
                // changes.
                if (mySlider1.Maximum != (int)usbPlayItem.duration / 1000)
                    mySlider1.Maximum = (int)usbPlayItem.duration / 1000;
                mySlider1.Value = (int)usbPlayItem.fpos / 1000;
            }
        }

        /// <summary>
        /// Adds one display name to _fileList for each input line, in order, so indexes stay
        /// aligned with the raw lists. Examples: "music/song.mp3" gives "song", "a.b/track" gives
        /// "track", "song.mp3" gives "song", and "readme" is kept whole.
        /// </summary>
        private void DeleDirPre(List<string> tString)
        {
            for (int i = 0; i < tString.Count(); i++)
            {
                if (tString[i].Contains("/"))
                {
                    // A line with a path keeps the text between the last '/' and the last '.'. If
                    // that dot comes before the slash, or there is no dot, everything after the
                    // slash is kept.
                    _fileList.Add(tString[i].Substring(tString[i].LastIndexOf("/") + 1,
                        (tString[i].LastIndexOf(".") > tString[i].LastIndexOf("/") ? tString[i].LastIndexOf(".") : tString[i].Length) - tString[i].LastIndexOf("/") - 1));
                }
                else
                {
                    // Without a slash, only the extension after the last dot is removed.
                    if (tString[i].Contains("."))
                        _fileList.Add(tString[i].Substring(0, tString[i].LastIndexOf(".")));
                    else
                        _fileList.Add(tString[i].Substring(0, tString[i].Length));
                }
            }
        }

        /// <summary>
        /// Strips one name in place with the same rules as DeleDirPre. Example: "dir/clip.wav"
        /// becomes "clip".
        /// </summary>
        private void DelePre(ref string tString)
        {
            if (tString.Contains("/"))
            {
                tString = tString.Substring(tString.LastIndexOf("/") + 1,
                    (tString.LastIndexOf(".") > tString.LastIndexOf("/") ? tString.LastIndexOf(".") : tString.Length) - tString.LastIndexOf("/") - 1);
            }
            else
            {
                if (tString.Contains("."))
                    tString = tString.Substring(0, tString.LastIndexOf("."));
                else
                    tString = tString.Substring(0, tString.Length);
            }
        }

        /// <summary>
        /// Runs whenever the empty flag changes. When the list is empty, refresh and the player
        /// controls are disabled.
        /// </summary>
        private void PlayListChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (PlaylViewData.IsPlayListEmpty.Value)
            {
                button1.IsEnabled = false;
                checkedButton1.IsEnabled = false;
                checkedButton2.IsEnabled = false;
                checkedButton3.IsEnabled = false;
                checkedButton5.IsEnabled = false;
                mySlider1.IsEnabled = false;
            }
            else
            {
                checkedButton1.IsEnabled = true;
                checkedButton2.IsEnabled = true;
                checkedButton3.IsEnabled = true;
                button1.IsEnabled = true;
                // A list that has just filled shows the paused state, and the flag stops that
                // change from being sent as a pause command.
                if (!PlaylViewData.Playpau.Value)
                {
                    IsSendPlayPause = false;
                    checkedButton2.Value.Value = true;
                }
            }
        }

        /// <summary>
        /// utf8转gb2312
        /// </summary>
        /// <param name="text">源utf8格式字符串</param>
        /// <returns>gb2312格式字符串</returns>
        public static string utf8_gb2312(string text)
        {
            //声明字符集   
            Encoding utf8, gb2312;
            //utf8   
            utf8 = Encoding.GetEncoding("utf-8");
            //gb2312   
            gb2312 = Encoding.GetEncoding("gb2312");
            // The text is encoded as UTF-8 and converted to GB2312 bytes, then decoded as GB2312.
            // Text that GB2312 can represent comes back the same; other characters come back as
            // the encoding's fallback characters.
            byte[] utf;
            utf = utf8.GetBytes(text);
            utf = Encoding.Convert(utf8, gb2312, utf);
            //返回转换后的字符   
            return gb2312.GetString(utf);
        }
    }
}
