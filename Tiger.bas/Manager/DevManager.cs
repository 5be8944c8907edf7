using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Tiger.bas.Configuration;
using Tiger.bas.Core;
using static Tiger.bas.Core.Protocal;

namespace Tiger.bas.Manager
{
    /// <summary>
    /// The device link. Frames are received on a thread of their own and queued in _msgList (with a
    /// pulse on _locker); the program hands each one to Process on its UI thread, where the state
    /// changes and the events are raised. A clock frame is queued every 100 ms the same way, to
    /// time out requests and keep the logged-in device alive.
    /// </summary>
    public partial class DevManager
    {
        public static readonly DevManager Instance = new DevManager();

        public readonly Queue<CorePackData> _msgList = new Queue<CorePackData>();

        public readonly object _locker = new object();

        private UdpClient _client;
        private Thread _receiveThread;
        private Timer _clock;

        private static readonly Dictionary<IPAddress, CorePackData> _found = new Dictionary<IPAddress, CorePackData>();
        private static IPAddress _specialIp;
        private static DateTime _specialDeadline;
        private static LogicDevice _loginDevice;
        private static string _loginUser;
        private static DateTime _loginDeadline;
        private static bool _loading;
        private static DateTime _lastAlive;
        private static DateTime _nextKeepAlive;

        /// <summary>Where a search is sent: the LAN broadcast unless set (tests and runs here use 127.0.0.1).</summary>
        public static IPAddress SearchAddress { get; set; } = IPAddress.Broadcast;

        /// <summary>Milliseconds to wait for a device's answer.</summary>
        public static int ReplyTimeout { get; set; } = 3000;

        public static event EventHandler<NetEventArgs> GetDeviceListed;

        /// <summary>The answer to a login: sender is the LogicDevice, Result the device's code.</summary>
        public static event EventHandler<NetEventArgs> DeviceLogining;

        /// <summary>Logged in and the device's parameters loaded.</summary>
        public static event EventHandler<NetEventArgs> DeviceLogined;

        /// <summary>The logged-in device stopped answering.</summary>
        public static event EventHandler<NetEventArgs> DeviceLogoff;

        /// <summary>The devices of the last Refresh.</summary>
        public static List<LogicDevice> AvableDevices { get; private set; } = new List<LogicDevice>();

        public static LogicDevice CurrentDevice { get; set; }

        public static IPAddress Ip
        {
            get { return CurrentDevice == null ? null : CurrentDevice.Ip; }
        }

        /// <summary>Whether a device is logged in.</summary>
        public static bool ConnState { get; private set; }

        public static tagUserInfo CurrentUser { get; set; }

        public static VertexCollection CurrentVertex { get; private set; }

        /// <summary>Opens the socket on the given local address and starts receiving.</summary>
        public void Start(IPAddress bind, Queue<CorePackData> msgList, object locker)
        {
            if (_client != null)
                return;
            _client = new UdpClient(new IPEndPoint(bind, 0));
            _client.EnableBroadcast = true;
            // A parameter load comes as one burst of frames (one per parameter): room for all of it.
            _client.Client.ReceiveBufferSize = 1 << 20;
            UdpClient client = _client;
            _receiveThread = new Thread(() => ReceiveFrames(client, (pack, from) => { if (!TakeAnswer(pack)) Enqueue(msgList, locker, pack); })) { Name = "DevManagerReceive", IsBackground = true };
            _receiveThread.Start();
            _clock = new Timer(_ => Enqueue(msgList, locker, new CorePackData { Type = EInfoType.InfoTick, Data = new byte[0] }), null, 100, 100);
        }

        /// <summary>Closes the socket and ends the receive thread.</summary>
        public void Stop()
        {
            if (_client == null)
                return;
            _clock.Dispose();
            _client.Close();
            _client = null;
        }

        public void SendTo(IPEndPoint endPoint, byte[] frame)
        {
            UdpClient client = _client;
            if (client != null)
                client.Send(frame, frame.Length, endPoint);
        }

        private static void Enqueue(Queue<CorePackData> msgList, object locker, CorePackData pack)
        {
            lock (msgList)
                msgList.Enqueue(pack);
            lock (locker)
                Monitor.Pulse(locker);
        }

        /// <summary>Asks every device for its info; Refresh lists the answers.</summary>
        public static void SearchDevice()
        {
            lock (_found)
                _found.Clear();
            Send(SearchAddress, EInfoType.InfoSearch, 0, 0, null);
        }

        /// <summary>Asks one device for its info; GetDeviceListed tells the answer or the timeout.</summary>
        public static void GetSpecialDevInfo(IPAddress ip)
        {
            _specialIp = ip;
            _specialDeadline = DateTime.Now.AddMilliseconds(ReplyTimeout);
            Send(ip, EInfoType.InfoSearch, 0, 0, null);
        }

        /// <summary>
        /// Lists the devices that answered the last search (keeping the objects of devices already
        /// listed, and the logged-in device). The topology key is the current product's; devices of
        /// any key are listed.
        /// </summary>
        public static void Refresh(uint topoKey)
        {
            List<LogicDevice> devices = new List<LogicDevice>();
            lock (_found)
            {
                foreach (CorePackData pack in _found.Values)
                {
                    DeviceInfo_t info = DataPack.FromBytes<DeviceInfo_t>(pack.Data);
                    ModuleInfo module = DataPack.FromBytes<ModuleInfo>(pack.Data, DataPack.SizeOf<DeviceInfo_t>());
                    LogicDevice dev = AvableDevices.Find(d => d.Ip.Equals(pack.Ip) && d.DeviceSerialNo == Text(info.SerialNo));
                    if (dev == null)
                        dev = new LogicDevice(info, module);
                    else
                        dev.Update(info, module);
                    devices.Add(dev);
                }
            }
            if (CurrentDevice != null && CurrentDevice.IsConnect && !devices.Contains(CurrentDevice))
                devices.Add(CurrentDevice);
            AvableDevices = devices;
        }

        /// <summary>Logs in; DeviceLogining tells the device's answer, DeviceLogined follows once the parameters are loaded.</summary>
        public static void LoginOn(LogicDevice dev, string user, string pwd)
        {
            _loginDevice = dev;
            _loginUser = user;
            _loginDeadline = DateTime.Now.AddMilliseconds(ReplyTimeout);
            Send(dev.Ip, EInfoType.InfoLogin, 0, 0, DataPack.ToBytes(new UserInfo_t(Core.SubDevice.eUserType.Admin, user, pwd)));
        }

        /// <summary>Makes a logged-in device the current one and loads its parameters again.</summary>
        public static void ToggleDev(CorePackData corePackData)
        {
            LogicDevice dev = AvableDevices.Find(d => d.Ip.Equals(corePackData.Ip) && d.IsConnect);
            if (dev == null)
                return;
            CurrentDevice = dev;
            LoadParams(dev);
        }

        /// <summary>Takes one received frame (or clock tick); call it on the program's UI thread.</summary>
        public static void Process(CorePackData pack)
        {
            if (pack.Type == EInfoType.InfoTick)
            {
                OnTick();
                return;
            }
            if (CurrentDevice != null && pack.Ip.Equals(CurrentDevice.Ip))
                _lastAlive = DateTime.Now;
            switch (pack.Type)
            {
                case EInfoType.InfoSearch:
                    OnSearchAnswer(pack);
                    break;
                case EInfoType.InfoLogin:
                    OnLoginAnswer(pack);
                    break;
                case EInfoType.InfoDSP:
                    OnDsp(pack);
                    break;
                case EInfoType.InfoGetUser:
                case EInfoType.InfoSetUser:
                case EInfoType.InfoGetNetCfg:
                case EInfoType.InfoSetNetCfg:
                case EInfoType.InfoSetAlias:
                case EInfoType.InfoGetSerial:
                case EInfoType.InfoGetVoiceTrace:
                case EInfoType.InfoSetVoiceTrace:
                case EInfoType.InfoGetGpioLevel:
                case EInfoType.InfoGetHotStandby:
                case EInfoType.InfoGetHotStandbyStatus:
                    OnDeviceSetting(pack);
                    break;
                case EInfoType.InfoUpgrade:
                    OnUpgrade(pack);
                    break;
                case EInfoType.InfoUsb:
                    OnUsb(pack);
                    break;
            }
        }

        private static void OnSearchAnswer(CorePackData pack)
        {
            lock (_found)
                _found[pack.Ip] = pack;
            CorePackDatas[pack.Ip] = pack;
            if (pack.Ip.Equals(_specialIp))
            {
                _specialIp = null;
                GetDeviceListed?.Invoke(null, new NetEventArgs(StrCode.TIGER_OK, pack.Ip));
            }
        }

        private static void OnLoginAnswer(CorePackData pack)
        {
            LogicDevice dev = _loginDevice;
            if (dev == null || !pack.Ip.Equals(dev.Ip))
                return;
            _loginDevice = null;
            if (pack.Result == StrCode.SIGNAL_DEVICE_SUCCESS)
            {
                if (CurrentDevice != null && CurrentDevice != dev)
                    CurrentDevice.IsConnect = false;
                UserInfo_t user = DataPack.FromBytes<UserInfo_t>(pack.Data);
                CurrentUser = new tagUserInfo { Name = user.Name, pwd = user.pwd, UserType = user.UserType };
                dev.IsConnect = true;
                CurrentDevice = dev;
                ConnState = true;
                _lastAlive = DateTime.Now;
            }
            DeviceLogining?.Invoke(dev, new NetEventArgs(pack.Result, pack.Ip));
            if (pack.Result == StrCode.SIGNAL_DEVICE_SUCCESS)
                LoadParams(dev);
        }

        /// <summary>Lays out the device's parameters and asks it for their values.</summary>
        private static void LoadParams(LogicDevice dev)
        {
            CurrentVertex = new VertexCollection(dev.Ip, dev.ModuleInfo);
            _loading = true;
            Send(dev.Ip, EInfoType.InfoDSP, (byte)EInfoDSP.GetParams, 0, null);
        }

        private static void OnDsp(CorePackData pack)
        {
            if (CurrentVertex == null || CurrentDevice == null || !pack.Ip.Equals(CurrentDevice.Ip))
                return;
            switch ((EInfoDSP)pack.SubCmd)
            {
                case EInfoDSP.ParamValues:
                case EInfoDSP.MeterValues:
                    CurrentVertex.Apply(UnpackValues(pack.Data));
                    break;
                case EInfoDSP.ParamValuesEnd:
                    NetEventArgs e = new NetEventArgs(StrCode.TIGER_OK, pack.Ip);
                    CurrentVertex.Loaded(e);
                    if (_loading)
                    {
                        _loading = false;
                        DeviceLogined?.Invoke(CurrentDevice, e);
                    }
                    OnParamsLoaded(e);
                    break;
                case EInfoDSP s when (byte)s >= 10 && (byte)s <= 39:
                    OnScene(pack);
                    break;
            }
        }

        private static void OnTick()
        {
            DateTime now = DateTime.Now;
            OnUpgradeTick(now);
            if (_specialIp != null && now > _specialDeadline)
            {
                IPAddress ip = _specialIp;
                _specialIp = null;
                GetDeviceListed?.Invoke(null, new NetEventArgs(StrCode.ERROR_CONNECT_WRITE_FAILURE, ip));
            }
            if (_loginDevice != null && now > _loginDeadline)
            {
                LogicDevice dev = _loginDevice;
                _loginDevice = null;
                DeviceLogining?.Invoke(dev, new NetEventArgs(StrCode.ERROR_CONNECT_WRITE_FAILURE, dev.Ip));
            }
            if (ConnState && CurrentDevice != null)
            {
                if ((now - _lastAlive).TotalSeconds > SubDevice.MAX_KEEP_ALIVE_TIME)
                {
                    LogicDevice dev = CurrentDevice;
                    dev.IsConnect = false;
                    ConnState = false;
                    CurrentDevice = null;
                    _loading = false;
                    DeviceLogoff?.Invoke(dev, new NetEventArgs(StrCode.ERROR_CONNECT_READ_FAILURE, dev.Ip));
                }
                else if (now >= _nextKeepAlive)
                {
                    _nextKeepAlive = now.AddMilliseconds(500);
                    Send(CurrentDevice.Ip, EInfoType.InfoKeepAlive, 0, 0, null);
                    if (!_loading)
                        Send(CurrentDevice.Ip, EInfoType.InfoDSP, (byte)EInfoDSP.GetMeters, 0, null);
                }
            }
        }
    }
}
