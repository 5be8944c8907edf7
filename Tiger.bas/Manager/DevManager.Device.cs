using System;
using System.Linq;
using System.Threading;
using System.Net;
using Tiger.bas.Core;
using static Tiger.bas.Core.Protocal;

namespace Tiger.bas.Manager
{
    /// <summary>
    /// The logged-in device's own settings: users, network, serial ports, voice tracking, GPIO
    /// and hot standby. Each read is answered by an event; the records stay here or in the
    /// managers.
    /// </summary>
    public partial class DevManager
    {
        /// <summary>The user table is in UserParam.Users.</summary>
        public static event EventHandler<NetEventArgs> GetUsered;

        /// <summary>A user change: Result Success or Failed, Obj the UserSet_t.</summary>
        public static event EventHandler<NetEventArgs> SetUsered;

        /// <summary>Obj is the NetCfgInfo.</summary>
        public static event EventHandler<NetEventArgs> GetNetCfged;

        /// <summary>Result Success or Failed.</summary>
        public static event EventHandler<NetEventArgs> SetNetCfged;

        /// <summary>The rename is done.</summary>
        public static event EventHandler<NetEventArgs> SetAliased;

        /// <summary>Obj is the SerialInfo of each port.</summary>
        public static event EventHandler<NetEventArgs> GetSerialed;

        /// <summary>The mic's settings are in VoiceParam.CustomCmd.</summary>
        public static event EventHandler<NetEventArgs> GetAutoTraced;

        /// <summary>Result Success or Failed.</summary>
        public static event EventHandler<NetEventArgs> SetAutoTraced;

        /// <summary>Obj is the HotStandbyInfo.</summary>
        public static event EventHandler<NetEventArgs> HotStandbySlaveRes;

        /// <summary>Obj is the status bytes; byte 0 is a HotStandbyCode.</summary>
        public static event EventHandler<NetEventArgs> HotStandbySlaveStatusRes;

        private static readonly object _answerLock = new object();
        private static EInfoType? _awaited;
        private static CorePackData _answer;

        public static UserInfoManager UserParam { get; } = new UserInfoManager();

        public static VoiceManager VoiceParam { get; } = new VoiceManager();

        /// <summary>The pins of the current device as last read, and as the GPIO page edits them.</summary>
        public static GpioChnnInfo[] GpiOparamList { get; private set; } = Enumerable.Range(0, GpioCount).Select(i => new GpioChnnInfo { Index = (uint)i }).ToArray();

        /// <summary>The level (0 low, 1 high) of each pin as last read.</summary>
        public static byte[] GpioLevels { get; private set; } = new byte[GpioCount];

        public static void GetNetConfig()
        {
            SendToCurrent(EInfoType.InfoGetNetCfg, 0, null);
        }

        public static void SetNetConfig(NetCfgInfo info)
        {
            SendToCurrent(EInfoType.InfoSetNetCfg, 0, DataPack.ToBytes(info));
        }

        /// <summary>
        /// Sends to the search address, so that it reaches a device that need not be logged in:
        /// the device whose MAC the ModNetConf names checks its admin user and takes the settings.
        /// </summary>
        public static void ModNetConfig(EInfoType type, byte[] data)
        {
            Send(SearchAddress, type, 0, 0, data);
        }

        public static void GetSerial()
        {
            SendToCurrent(EInfoType.InfoGetSerial, 0, null);
        }

        public static void SetSerialInfo(SerialInfo info)
        {
            SendToCurrent(EInfoType.InfoSetSerial, 0, DataPack.ToBytes(info));
        }

        /// <summary>
        /// Reads the pins of the current device into GpiOparamList, waiting for its answer (at most
        /// ReplyTimeout), since the GPIO page shows them right after.
        /// </summary>
        public static void GetGpioInfo()
        {
            CorePackData answer = Request(EInfoType.InfoGetGpio);
            if (answer != null)
                GpiOparamList = Records<GpioChnnInfo>(answer.Data);
        }

        /// <summary>Sends a request to the current device and waits for the answer, which the receive thread hands over.</summary>
        private static CorePackData Request(EInfoType type)
        {
            if (CurrentDevice == null)
                return null;
            lock (_answerLock)
            {
                _awaited = type;
                _answer = null;
            }
            SendToCurrent(type, 0, null);
            lock (_answerLock)
            {
                if (_answer == null)
                    Monitor.Wait(_answerLock, ReplyTimeout);
                _awaited = null;
                return _answer;
            }
        }

        /// <summary>On the receive thread: takes the answer a Request waits for, instead of queueing it.</summary>
        private static bool TakeAnswer(CorePackData pack)
        {
            lock (_answerLock)
            {
                if (_awaited != pack.Type || CurrentDevice == null || !pack.Ip.Equals(CurrentDevice.Ip))
                    return false;
                _answer = pack;
                _awaited = null;
                Monitor.Pulse(_answerLock);
                return true;
            }
        }

        public static void GetGpioLevel()
        {
            SendToCurrent(EInfoType.InfoGetGpioLevel, 0, null);
        }

        /// <summary>Sends a frame to the current device; nothing while none is logged in.</summary>
        internal static void SendToCurrent(EInfoType type, int msgTag, byte[] data)
        {
            if (CurrentDevice != null)
                Send(CurrentDevice.Ip, type, 0, msgTag, data);
        }

        private static void OnDeviceSetting(CorePackData pack)
        {
            if (CurrentDevice == null || !pack.Ip.Equals(CurrentDevice.Ip))
                return;
            NetEventArgs e = new NetEventArgs(pack.Result, pack.Ip, null, pack.MsgTag);
            switch (pack.Type)
            {
                case EInfoType.InfoGetUser:
                    UserParam.Users = Records<UserInfo_t>(pack.Data);
                    GetUsered?.Invoke(null, e);
                    break;
                case EInfoType.InfoSetUser:
                    e.Obj = DataPack.FromBytes<UserSet_t>(pack.Data);
                    SetUsered?.Invoke(null, e);
                    break;
                case EInfoType.InfoGetNetCfg:
                    e.Obj = DataPack.FromBytes<NetCfgInfo>(pack.Data);
                    GetNetCfged?.Invoke(null, e);
                    break;
                case EInfoType.InfoSetNetCfg:
                    SetNetCfged?.Invoke(null, e);
                    break;
                case EInfoType.InfoSetAlias:
                    SetAliased?.Invoke(null, e);
                    break;
                case EInfoType.InfoGetSerial:
                    e.Obj = Records<SerialInfo>(pack.Data);
                    GetSerialed?.Invoke(null, e);
                    break;
                case EInfoType.InfoGetVoiceTrace:
                    VoiceParam.CustomCmd = DataPack.FromBytes<MeterCustomCmd>(pack.Data);
                    GetAutoTraced?.Invoke(null, e);
                    break;
                case EInfoType.InfoSetVoiceTrace:
                    SetAutoTraced?.Invoke(null, e);
                    break;
                case EInfoType.InfoGetGpioLevel:
                    GpioLevels = pack.Data;
                    break;
                case EInfoType.InfoGetHotStandby:
                    e.Obj = DataPack.FromBytes<HotStandbyInfo>(pack.Data);
                    HotStandbySlaveRes?.Invoke(null, e);
                    break;
                case EInfoType.InfoGetHotStandbyStatus:
                    e.Obj = pack.Data;
                    HotStandbySlaveStatusRes?.Invoke(null, e);
                    break;
            }
        }

        /// <summary>The records a payload holds one after another.</summary>
        private static T[] Records<T>(byte[] data)
        {
            int size = DataPack.SizeOf<T>();
            return Enumerable.Range(0, data.Length / size).Select(i => DataPack.FromBytes<T>(data, i * size)).ToArray();
        }
    }
}
