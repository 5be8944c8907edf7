using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using Tiger.bas.Manager;

namespace Tiger.bas.Core
{
    /// <summary>
    /// The device's own settings on the wire: users (InfoGetUser/InfoSetUser), name and network
    /// (InfoSetAlias, InfoGetNetCfg/InfoSetNetCfg, INFO_OCX_NETCFG), reboot (InfoSystemReset), the
    /// serial ports (InfoGetSerial/InfoSetSerial, InfoSerialCmd), voice tracking and PTZ
    /// (InfoGetVoiceTrace/InfoSetVoiceTrace, InfoPtzCmd), GPIO (InfoGetGpio/InfoSetGpio,
    /// InfoGetGpioLevel) and hot standby (InfoGetHotStandby/InfoSetHotStandby,
    /// InfoGetHotStandbyStatus). A read is answered with the same type and the records; a set the
    /// pages wait for is answered with Success or Failed.
    /// </summary>
    public static partial class Protocal
    {
        /// <summary>The GPIO pins a device has.</summary>
        public const int GpioCount = 16;

        /// <summary>A frame without payload to a device; InfoSystemReset reboots it.</summary>
        public static void SendData(IPAddress ip, int subCmd, EInfoType type, int msgTag)
        {
            Send(ip, type, (byte)subCmd, msgTag, null);
        }

        /// <summary>Renames a device (UTF-8, 32 bytes at most); DevManager.SetAliased tells the answer.</summary>
        public static void ModifyDevName(IPAddress ip, string name)
        {
            Send(ip, EInfoType.InfoSetAlias, 0, 0, Fixed(Encoding.UTF8.GetBytes(name), 32));
        }

        /// <summary>Asks for the hot-standby partner; DevManager.HotStandbySlaveRes brings the HotStandbyInfo.</summary>
        public static void GetHotStandbyIp(IPAddress ip)
        {
            Send(ip, EInfoType.InfoGetHotStandby, 0, 0, null);
        }

        public static void SetHotStandbyInfo(IPAddress ip, HotStandbyInfo info)
        {
            Send(ip, EInfoType.InfoSetHotStandby, 0, 0, DataPack.ToBytes(info));
        }

        /// <summary>Asks for the hot-standby status; DevManager.HotStandbySlaveStatusRes brings it (byte 0, a HotStandbyCode).</summary>
        public static void GetHotStandbyStatus(IPAddress ip)
        {
            Send(ip, EInfoType.InfoGetHotStandbyStatus, 0, 0, null);
        }

        public enum UserSet_e
        {
            add = 0,
            delete = 1,
            modify = 2,
        }

        /// <summary>
        /// A change of the user table: the user before (modify, delete) and after (add, modify).
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct UserSet_t
        {
            public UserSet_e Type;
            public UserInfo_t OldUser;
            public UserInfo_t NewUser;

            public UserSet_t(UserSet_e type, UserInfo_t oldUser, UserInfo_t newUser)
            {
                Type = type;
                OldUser = oldUser;
                NewUser = newUser;
            }
        }

        /// <summary>
        /// New network settings for the device whose MAC NetCfg names, with an admin user of it.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct ModNetConf
        {
            public NetCfgInfo NetCfg;
            public UserInfo_t User;

            public ModNetConf(NetCfgInfo netCfg, UserInfo_t user)
            {
                NetCfg = netCfg;
                User = user;
            }
        }

        /// <summary>
        /// One serial port (0 = UART1, 1 = UART2): baud, parity (0 none, 1 odd, 2 even), data and stop bits.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct SerialInfo
        {
            public uint Port;
            public uint Band;
            public byte Parity;
            public byte Data;
            public byte Stop;

            public SerialInfo(uint port, uint band, byte parity, byte data, byte stop)
            {
                Port = port;
                Band = band;
                Parity = parity;
                Data = data;
                Stop = stop;
            }
        }

        /// <summary>
        /// Raw bytes to send out of a serial port (0 = RS-232, 1 = RS-485).
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct SerialPortCmd
        {
            public byte Port;
            public byte Length;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public byte[] Data;
        }

        /// <summary>
        /// Voice tracking: the settings of one mic (chann) and the tracking settings of the device
        /// (autoTrace, defaultChan, threshold and the times), which every mic's record carries.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct MeterCustomCmd
        {
            public int chann;
            /// <summary>Bit 0 camera tracking, bit 1 custom command.</summary>
            public byte autoTrace;
            /// <summary>The mic tracked when nobody speaks; 255 none.</summary>
            public byte defaultChan;
            /// <summary>Bit 0 camera, bit 1 custom command active for this mic.</summary>
            public byte bind;
            public byte priority;
            public byte serialNum1;
            public byte ptzAddr;
            public byte ptzProtol;
            public byte ptzPreset;
            public byte serialNum2;
            public byte Length;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public byte[] buffer;
            /// <summary>dBFS.</summary>
            public short threshold;
            /// <summary>ms.</summary>
            public uint retrytime;
            /// <summary>0.1 s.</summary>
            public short delaytime;
            /// <summary>0.1 s.</summary>
            public uint TurnDefaultMicTime;

            public MeterCustomCmd(int chann)
            {
                this.chann = chann;
                buffer = new byte[32];
            }
        }

        public enum EPtzcmdType : byte
        {
            PTZ_STOP = 0,
            PTZ_DIR_LEFT = 1,
            PTZ_DIR_RIGHT = 2,
            PTZ_DIR_UP = 3,
            PTZ_DIR_DOWN = 4,
            PTZ_ZOOM_IN = 5,
            PTZ_ZOOM_OUT = 6,
            PTZ_FOCUS_NEAR = 7,
            PTZ_FOCUS_FAR = 8,
            PTZ_APER_BIG = 9,
            PTZ_APER_SMALL = 10,
            PTZ_STOP_DIR = 11,
            PTZ_STOP_ZOOM = 12,
            PTZ_STOP_FOCUS = 13,
            PTZ_CALL_PATROL = 14,
            PTZ_SAVE_PATROL = 15,
            PTZ_CLEAN_PATROL = 16,
        }

        /// <summary>
        /// A camera command: serial port, camera address, protocol (0 PELCO-D, 1 PELCO-P, 2 VISCA),
        /// the speed or preset index, and the command.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct PtzCtrlInfo
        {
            public byte SerialPort;
            public byte CamAddr;
            public byte Protocol;
            public byte Param;
            public EPtzcmdType Cmd;

            public PtzCtrlInfo(byte serialPort, byte camAddr, byte protocol, byte param, EPtzcmdType cmd)
            {
                SerialPort = serialPort;
                CamAddr = camAddr;
                Protocol = protocol;
                Param = param;
                Cmd = cmd;
            }
        }

        /// <summary>
        /// One GPIO pin: direction (0 in, 1 out), on/off, control type (1-6 inputs, 0x81-0x85
        /// outputs), trigger edge, output level, and the record of each control type.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public class GpioChnnInfo
        {
            public uint Index;
            public uint GpioDirect;
            [MarshalAs(UnmanagedType.U1)] public bool Onoff;
            public uint ControlType;
            public int Trigger;
            public int OutLevel;
            public GpioScene GScene;
            public GpioMix SetMix;
            public GpioSetLevel SetLevel;
            public GpioChnn SetMute;
            public GpioCmd SetCmd = new GpioCmd { Cmd = new byte[32] };
            public GpioDisLevel DisLevel;
            public GpioChnn DisMute;

            /// <summary>Sends this pin to the current device.</summary>
            public void SetDevGpioChnnInfo()
            {
                SetCmd.Cmd = Fixed(SetCmd.Cmd, 32);
                DevManager.SendToCurrent(EInfoType.InfoSetGpio, (int)Index, DataPack.ToBytes(this));
            }
        }

        /// <summary>1-based scene.</summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct GpioScene
        {
            public int Scene;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct GpioMix
        {
            public int InputChannel;
            public int OutputChannel;
        }

        /// <summary>Steps a channel's level: Direct 0 input, 1 output; CtrlType 1 up, 0 down.</summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct GpioSetLevel
        {
            public int Direct;
            public int CtrlType;
            public int Step;
            public int Channel;
        }

        /// <summary>A channel: Direct 0 input, 1 output.</summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct GpioChnn
        {
            public int Direct;
            public int Channel;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct GpioCmd
        {
            public int Length;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public byte[] Cmd;
        }

        /// <summary>Shows a channel's level against Limit (1/100 dB).</summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct GpioDisLevel
        {
            public int Direct;
            public int Channel;
            public int Limit;
        }

        /// <summary>
        /// The hot-standby partner (ASCII, NUL-padded) and the GPIO (1-7) that switches over.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct HotStandbyInfo
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public byte[] IP;
            public byte IsGPIOEnable;
            public int GPIOIndex;

            public HotStandbyInfo(int gpioIndex)
            {
                IP = new byte[16];
                IsGPIOEnable = 0;
                GPIOIndex = gpioIndex;
            }
        }

        /// <summary>
        /// The hot-standby status; a device in standby mode answers 0x10 plus its own code.
        /// </summary>
        public enum HotStandbyCode : byte
        {
            NotEnabled = 0,
            Connecting = 1,
            Connected = 2,
            Disconnected = 3,
            InvalidPeerIp = 4,
            Synchronizing = 5,
            Synchronized = 6,
            SyncFailed = 7,
            ModelMismatch = 8,
            FirmwareMismatch = 9,
            PeerNotResponding = 10,
            MainFailedSwitching = 11,
            SwitchedToStandby = 12,
            MainRestored = 13,
            StandbyMode = 14,
        }
    }
}
