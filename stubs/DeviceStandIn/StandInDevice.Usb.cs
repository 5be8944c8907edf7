// Part of the stand-in for the DSP device (see StandIn.cs), not the device itself.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Tiger.bas.Core;
using Tiger.bas.DspParams;
using Tiger.bas.Manager;
using static Tiger.bas.Core.Protocal;

namespace DeviceStandIn
{
    /// <summary>
    /// The USB player and recorder: a drive, the playlist /playlist.m3u read and written in
    /// chunks, play over the playlist and recording to the drive. Every change is reported to the
    /// logged-in programs as a status (a UsbPlayItem2), and again every 500 ms while playing or
    /// recording.
    /// </summary>
    public sealed partial class StandInDevice
    {
        private const string PlaylistPath = "/playlist.m3u";
        // The play states, as their status codes; and the swap command.
        private const uint Playing = 0x01, Paused = 0x02, Stopped = 0x03, Move = 0x40;
        // The lpos of a pause or resume answer: recording again, or paused.
        private const uint RecRunning = 1, RecPaused = 3;

        private UsbDrive _drive;
        private Timer _usbTimer;
        private uint _playState = Stopped;
        private int _playIndex;
        private long _playPos;
        private DateTime _playSince;
        private int _recStatus;
        private string _recName;
        private long _recElapsed;
        private DateTime _recSince;
        private string _writePath;
        private MemoryStream _writeData;

        /// <summary>
        /// The USB drive: in memory by default, a folder's drive when given one, null for none. A
        /// new drive stops the player and the recorder.
        /// </summary>
        public UsbDrive Drive
        {
            get { return _drive; }
            set
            {
                lock (this)
                {
                    _drive = value;
                    _playState = Stopped;
                    _recStatus = 0;
                    _usbTimer = _usbTimer ?? new Timer(UsbTick, null, 500, 500);
                    UsbMeters();
                }
            }
        }

        private void Usb(CorePackData pack, IPEndPoint from)
        {
            switch ((EInfoUsb)pack.SubCmd)
            {
                case EInfoUsb.Play:
                    UsbCommand(DataPack.FromBytes<UsbPlayItem2>(pack.Data));
                    break;
                case EInfoUsb.GetList:
                    byte[] file = _drive == null ? null : _drive.Read(Protocal.Text(DataPack.FromBytes<UsbFileItem>(pack.Data).path));
                    byte[] data = file ?? new byte[0];
                    int chunks = Math.Max(1, (data.Length + UsbChunkSize - 1) / UsbChunkSize);
                    for (int i = pack.MsgTag & 0xffff; i < chunks; i++)
                        Reply(from, EInfoType.InfoUsb, pack.SubCmd, i == chunks - 1 ? UsbLastChunkTag : 0, file == null ? StrCode.Failed : StrCode.TIGER_OK, data.Skip(i * UsbChunkSize).Take(UsbChunkSize).ToArray());
                    break;
                case EInfoUsb.WriteList:
                    _writePath = Protocal.Text(DataPack.FromBytes<UsbFileItem>(pack.Data).path);
                    _writeData = new MemoryStream();
                    Reply(from, EInfoType.InfoUsb, pack.SubCmd, 0, _drive == null ? StrCode.Failed : StrCode.TIGER_OK, null);
                    break;
                case EInfoUsb.WriteContent:
                    _writeData?.Write(pack.Data, 0, pack.Data.Length);
                    Reply(from, EInfoType.InfoUsb, pack.SubCmd, pack.MsgTag, StrCode.TIGER_OK, null);
                    // The last chunk is number total - 1 (the opening request counts too).
                    if (_writeData != null && _drive != null && (pack.MsgTag & 0xffff) == (pack.MsgTag >> 16) - 1)
                    {
                        _drive.Write(_writePath, _writeData.ToArray());
                        _writeData = null;
                        if (_writePath == PlaylistPath)
                            Push(new UsbPlayItem2 { cmd = (uint)UsbPlayCMD.TIGER_PLAY_LIST_NEW }, StrCode.TIGER_OK);
                    }
                    break;
            }
        }

        /// <summary>Play, pause, stop, previous, next (each answered with the play status), moving and deleting entries, status and recording.</summary>
        private void UsbCommand(UsbPlayItem2 item)
        {
            List<string> list = Playlist();
            Advance(list);
            switch (item.cmd)
            {
                case Playing:
                    if (item.lpos < list.Count)
                        Play((int)item.lpos, _playState == Paused && item.lpos == _playIndex ? _playPos : 0);
                    break;
                case Paused:
                    if (_playState == Playing)
                    {
                        _playPos = PlayPosition();
                        _playState = Paused;
                    }
                    break;
                case Stopped:
                    _playState = Stopped;
                    _playPos = 0;
                    break;
                case (uint)UsbPlayCMD.TIGER_PLAY_PREV:
                    if (_playIndex > 0)
                        Play(_playIndex - 1, 0);
                    break;
                case (uint)UsbPlayCMD.TIGER_PLAY_NEXT:
                    if (_playIndex + 1 < list.Count)
                        Play(_playIndex + 1, 0);
                    break;
                case Move:
                    if (item.lpos >= list.Count || item.fpos >= list.Count)
                        return;
                    string entry = list[(int)item.lpos];
                    list[(int)item.lpos] = list[(int)item.fpos];
                    list[(int)item.fpos] = entry;
                    _playIndex = _playIndex == item.lpos ? (int)item.fpos : _playIndex == item.fpos ? (int)item.lpos : _playIndex;
                    WritePlaylist(list, item);
                    return;
                case (uint)UsbPlayCMD.TIGER_USB_REMOVE_LIST:
                    if (item.lpos >= list.Count)
                        return;
                    list.RemoveAt((int)item.lpos);
                    if (_playIndex == item.lpos)
                        _playState = Stopped;
                    if (_playIndex > item.lpos || _playIndex >= list.Count)
                        _playIndex = Math.Max(0, _playIndex - 1);
                    WritePlaylist(list, item);
                    return;
                case (uint)USBPLAYCMD.E_CMD_SYS_GET_PLAY_LIST:
                    Push(new UsbPlayItem2 { cmd = (uint)USBPLAYCMD.E_CMD_USB_PLAY_MOUNT_OK, lpos = _drive == null ? 0u : 1u }, StrCode.TIGER_OK);
                    break;
                case (uint)UsbPlayCMD.TIGER_USB_REC_CONTROL:
                case (uint)UsbPlayCMD.TIGER_USB_PLAY_CONTROL:
                case (uint)UsbPlayCMD.TIGER_USB_STOP_REC_PLAY:
                    Record(item);
                    return;
                default:
                    return;
            }
            PushPlayStatus(list);
        }

        private void Play(int index, long position)
        {
            _playIndex = index;
            _playPos = position;
            _playSince = DateTime.Now;
            _playState = Playing;
        }

        private long PlayPosition()
        {
            return _playState == Playing ? _playPos + (long)(DateTime.Now - _playSince).TotalMilliseconds : _playPos;
        }

        /// <summary>Moves on past the entries that have played to their end; stops after the last.</summary>
        private void Advance(List<string> list)
        {
            while (_playState == Playing && PlayPosition() >= Duration(list, _playIndex))
            {
                if (_playIndex + 1 >= list.Count)
                {
                    _playState = Stopped;
                    _playPos = 0;
                    return;
                }
                _playSince = _playSince.AddMilliseconds(Duration(list, _playIndex) - _playPos);
                _playPos = 0;
                _playIndex++;
            }
        }

        /// <summary>An entry's length in ms: one byte of its file per ms.</summary>
        private long Duration(List<string> list, int index)
        {
            return index < list.Count ? Math.Max(0, _drive.Length(list[index])) : 0;
        }

        private void PushPlayStatus(List<string> list)
        {
            string entry = _playIndex < list.Count ? list[_playIndex] : string.Empty;
            Push(new UsbPlayItem2 { cmd = _playState, lpos = (uint)_playIndex, fpos = (uint)PlayPosition(), duration = (uint)Duration(list, _playIndex), file = Encoding.UTF8.GetBytes(entry) }, StrCode.TIGER_OK);
        }

        /// <summary>Starts (a file that exists gives TIGER_RECORD_FILE_EXISTED), pauses, resumes and stops a recording to /name.wav.</summary>
        private void Record(UsbPlayItem2 item)
        {
            StrCode result = StrCode.TIGER_OK;
            uint state = 0;
            if (item.cmd == (uint)UsbPlayCMD.TIGER_USB_REC_CONTROL && _recStatus == 0)
            {
                string name = Protocal.Text(item.file);
                result = _drive == null ? StrCode.TIGER_RECORD_USB_NOT_SUPPORT : _drive.Length("/" + name + ".wav") >= 0 ? StrCode.TIGER_RECORD_FILE_EXISTED : StrCode.TIGER_OK;
                if (result == StrCode.TIGER_OK)
                {
                    _drive.Write("/" + name + ".wav", new byte[0]);
                    _recName = name;
                    _recElapsed = 0;
                    _recSince = DateTime.Now;
                    _recStatus = 1;
                }
            }
            else if (item.cmd == (uint)UsbPlayCMD.TIGER_USB_PLAY_CONTROL && _recStatus != 0)
            {
                if (item.lpos == (uint)PlayControl.TIGER_PLAY_CONTROL_PAUSE && _recStatus == 1)
                {
                    _recElapsed = RecElapsed();
                    _recStatus = 2;
                }
                else if (item.lpos == (uint)PlayControl.TIGER_PLAY_CONTROL_RESUME && _recStatus == 2)
                {
                    _recSince = DateTime.Now;
                    _recStatus = 1;
                }
                state = _recStatus == 1 ? RecRunning : RecPaused;
            }
            else if (item.cmd == (uint)UsbPlayCMD.TIGER_USB_STOP_REC_PLAY && _recStatus != 0)
            {
                _recElapsed = RecElapsed();
                _drive.Write("/" + _recName + ".wav", new byte[_recElapsed]);
                _recStatus = 0;
            }
            else
                return;
            UsbMeters();
            Push(new UsbPlayItem2 { cmd = item.cmd, lpos = state, fpos = (uint)(result == StrCode.TIGER_OK ? RecElapsed() : 0), file = Encoding.UTF8.GetBytes(result == StrCode.TIGER_OK ? _recName : Protocal.Text(item.file)) }, result);
        }

        private long RecElapsed()
        {
            return _recStatus == 1 ? _recElapsed + (long)(DateTime.Now - _recSince).TotalMilliseconds : _recElapsed;
        }

        /// <summary>The playlist's entries: its lines, without line ends.</summary>
        private List<string> Playlist()
        {
            byte[] data = _drive == null ? null : _drive.Read(PlaylistPath);
            string text = data == null ? string.Empty : Encoding.UTF8.GetString(data).TrimEnd('\n', '\r');
            return text.Length == 0 ? new List<string>() : text.Split('\n').Select(l => l.TrimEnd('\r')).ToList();
        }

        /// <summary>Saves the changed playlist and reports the change (the command itself).</summary>
        private void WritePlaylist(List<string> list, UsbPlayItem2 change)
        {
            _drive.Write(PlaylistPath, Encoding.UTF8.GetBytes(string.Join("\n", list)));
            change.file = null;
            Push(change, StrCode.TIGER_OK);
        }

        /// <summary>The drive and recorder state the device reports as meters of its USB parameter.</summary>
        private void UsbMeters()
        {
            UsbParam usb = (UsbParam)Params["USB"][0];
            usb.RecordEnabled[0].Value = _drive != null;
            usb.UsbMountstatus[0].Value = _drive != null;
            usb.RecStatus.Value = _recStatus;
        }

        /// <summary>A status to every logged-in program; the tag holds the result too.</summary>
        private void Push(UsbPlayItem2 item, StrCode result)
        {
            item.file = Fixed(item.file, 1000);
            foreach (IPEndPoint to in _loggedIn.Keys)
                Reply(to, EInfoType.InfoUsb, (byte)EInfoUsb.Play, (int)result, result, DataPack.ToBytes(item));
        }

        private void UsbTick(object state)
        {
            lock (this)
            {
                if (_socket.Client == null)
                {
                    _usbTimer.Dispose();
                    return;
                }
                if (_playState == Playing)
                {
                    List<string> list = Playlist();
                    Advance(list);
                    PushPlayStatus(list);
                }
                if (_recStatus == 1)
                    Push(new UsbPlayItem2 { cmd = (uint)UsbPlayCMD.TIGER_USB_REC_CONTROL, fpos = (uint)RecElapsed(), file = Encoding.UTF8.GetBytes(_recName) }, StrCode.TIGER_OK);
            }
        }
    }

    /// <summary>
    /// A USB drive of the stand-in: files by path ("/dir/name.ext"), held in memory or in a folder.
    /// </summary>
    public sealed class UsbDrive
    {
        private readonly Dictionary<string, byte[]> _files = new Dictionary<string, byte[]>();
        private readonly string _folder;

        /// <summary>The default drive, in memory: three audio files and /playlist.m3u listing them.</summary>
        public UsbDrive()
        {
            string[] songs = { "/music/Morning.mp3", "/music/Noon.mp3", "/Evening.wav" };
            int[] seconds = { 185, 250, 150 };
            for (int i = 0; i < songs.Length; i++)
                Write(songs[i], new byte[seconds[i] * 1000]);
            Write("/playlist.m3u", Encoding.UTF8.GetBytes(string.Join("\n", songs)));
        }

        /// <summary>A folder as the drive.</summary>
        public UsbDrive(string folder)
        {
            _folder = folder;
        }

        /// <summary>A file's bytes, or null when there is none.</summary>
        public byte[] Read(string path)
        {
            byte[] data;
            if (_folder != null)
                return File.Exists(Local(path)) ? File.ReadAllBytes(Local(path)) : null;
            return _files.TryGetValue(Key(path), out data) ? data : null;
        }

        /// <summary>A file's size, or -1 when there is none.</summary>
        public long Length(string path)
        {
            if (_folder != null)
                return File.Exists(Local(path)) ? new FileInfo(Local(path)).Length : -1;
            return _files.ContainsKey(Key(path)) ? _files[Key(path)].Length : -1;
        }

        public void Write(string path, byte[] data)
        {
            if (_folder == null)
            {
                _files[Key(path)] = data;
                return;
            }
            Directory.CreateDirectory(Path.GetDirectoryName(Local(path)));
            File.WriteAllBytes(Local(path), data);
        }

        private static string Key(string path)
        {
            return "/" + path.TrimStart('/');
        }

        private string Local(string path)
        {
            return Path.Combine(_folder, path.TrimStart('/'));
        }
    }
}
