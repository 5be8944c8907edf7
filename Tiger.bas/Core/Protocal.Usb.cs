using System.Net;
using System.Runtime.InteropServices;
using System.Text;

namespace Tiger.bas.Core
{
    /// <summary>
    /// The USB player and recorder of a device (EInfoType.InfoUsb): transport and recorder
    /// commands and their status reports (UsbPlayItem2), and files of the drive read and written
    /// in chunks.
    /// </summary>
    public static partial class Protocal
    {
        /// <summary>The size of one chunk of a USB file.</summary>
        public const int UsbChunkSize = 1024;

        /// <summary>The tag of the last chunk of a USB file the device sends.</summary>
        public const int UsbLastChunkTag = 8;

        public enum EInfoUsb : byte
        {
            /// <summary>A transport or recorder command, or its status report: a UsbPlayItem2.</summary>
            Play = 1,
            /// <summary>Reads the file a UsbFileItem names; answered by its chunks, the tag UsbLastChunkTag on the last.</summary>
            GetList = 2,
            /// <summary>Opens the file a UsbFileItem names for writing; answered by an acknowledgement.</summary>
            WriteList = 3,
            /// <summary>One chunk of the file being written; the tag holds its number and the total (ChunkTag); acknowledged.</summary>
            WriteContent = 4,
        }

        /// <summary>
        /// The commands of UsbPlayItem2.cmd beside the play codes (1 play, 2 pause, 3 stop,
        /// 0x40 swap entries lpos and fpos, 0x42 insert).
        /// </summary>
        public enum UsbPlayCMD : uint
        {
            /// <summary>The playlist changed: read it again.</summary>
            TIGER_PLAY_LIST_NEW = 0x43,
            TIGER_PLAY_PREV = 0x04,
            TIGER_PLAY_NEXT = 0x05,
            TIGER_PLAY_FROM_HERE = 0x07,
            TIGER_PLAY_RELOAD = 0x08,
            TIGER_PLAY_SWITCH_PRIORITY = 0x09,
            TIGER_USB_ADD_PG_LENGTH = 0x44,
            /// <summary>Deletes the playlist entry lpos.</summary>
            TIGER_USB_REMOVE_LIST = 0x41,
            /// <summary>Starts recording to the file named; answered with the result as the tag, then the elapsed time (fpos, ms) while recording.</summary>
            TIGER_USB_REC_CONTROL = 0x50,
            /// <summary>Pauses or resumes the recording (lpos a PlayControl); the answer's lpos is 1 when running, 3 when paused.</summary>
            TIGER_USB_PLAY_CONTROL = 0x51,
            /// <summary>Stops the recording and closes its file.</summary>
            TIGER_USB_STOP_REC_PLAY = 0x52,
        }

        public enum PlayControl : uint
        {
            TIGER_PLAY_CONTROL_PAUSE = 0,
            TIGER_PLAY_CONTROL_RESUME = 1,
        }

        /// <summary>A play command as the play list sends it: the file by its shown name.</summary>
        public struct UsbPlayItem
        {
            public uint cmd;
            public string file;
            public uint lpos;
            public uint fpos;
            public uint duration;
        }

        /// <summary>
        /// A USB command or status: lpos the playlist position (or a sub-command), fpos the
        /// position in ms, duration the length in ms, file a UTF-8 name, NUL-padded.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct UsbPlayItem2
        {
            public uint cmd;
            public uint lpos;
            public uint fpos;
            public uint duration;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1000)]
            public byte[] file;
        }

        /// <summary>A file of the drive: type 1 the playlist, path NUL-padded.</summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct UsbFileItem
        {
            public byte type;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1023)]
            public byte[] path;
        }

        /// <summary>Sends a play-list command.</summary>
        public static void PlayUsbPlayList(IPAddress ip, UsbPlayItem item)
        {
            PlayUsbPlayList2(ip, new UsbPlayItem2 { cmd = item.cmd, lpos = item.lpos, fpos = item.fpos, duration = item.duration, file = Encoding.UTF8.GetBytes(item.file ?? string.Empty) });
        }

        /// <summary>Sends a USB command; the device reports its status as UsbPlayStatusGetted.</summary>
        public static void PlayUsbPlayList2(IPAddress ip, UsbPlayItem2 item)
        {
            item.file = Fixed(item.file, 1000);
            Send(ip, EInfoType.InfoUsb, (byte)EInfoUsb.Play, 0, DataPack.ToBytes(item));
        }

        /// <summary>Asks for a file of the drive from chunk msgNum on; the chunks arrive as UsbPlayListGetted.</summary>
        public static void GetUsbPlayList(IPAddress ip, UsbFileItem file, ushort msgNum, ushort totalNum)
        {
            Send(ip, EInfoType.InfoUsb, (byte)EInfoUsb.GetList, ChunkTag(msgNum, totalNum), DataPack.ToBytes(file));
        }

        /// <summary>Opens a file of the drive for writing; the device acknowledges with UsbWriteRes.</summary>
        public static void WriteUsbPlayList(IPAddress ip, UsbFileItem file)
        {
            Send(ip, EInfoType.InfoUsb, (byte)EInfoUsb.WriteList, 0, DataPack.ToBytes(file));
        }

        /// <summary>
        /// Sends chunk curNum (from 1) of the file being written; totalNum counts the opening
        /// request too, so the last chunk is totalNum - 1. The device acknowledges with UsbWriteRes.
        /// </summary>
        public static void WriteUsbPlayListContent(IPAddress ip, byte[] data, ushort curNum, ushort totalNum)
        {
            Send(ip, EInfoType.InfoUsb, (byte)EInfoUsb.WriteContent, ChunkTag(curNum, totalNum), data);
        }

        /// <summary>A chunk's number and the total as one tag: the number in the low 16 bits.</summary>
        public static int ChunkTag(ushort num, ushort total)
        {
            return num | total << 16;
        }
    }

    /// <summary>
    /// The USB status commands of UsbPlayItem2.cmd that the compact play view sends or reads.
    /// </summary>
    public enum USBPLAYCMD : uint
    {
        /// <summary>Asks for the player's status: answered by the mount report and the play status.</summary>
        E_CMD_SYS_GET_PLAY_LIST = 0xe1,
        /// <summary>The mount report: lpos 1 while a drive is mounted, else 0.</summary>
        E_CMD_USB_PLAY_MOUNT_OK = 0xe2,
        E_CMD_USB_PLAY_UMOUNT_OK = 0xe3,
    }
}
