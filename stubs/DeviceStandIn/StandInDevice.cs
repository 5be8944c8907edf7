// Part of the stand-in for the DSP device (see StandIn.cs), not the device itself.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Tiger.bas.Configuration;
using Tiger.bas.Core;
using Tiger.bas.Core.SubDevice;
using Tiger.bas.DspParams;
using Tiger.bas.Manager;
using static Tiger.bas.Core.Protocal;

namespace DeviceStandIn
{
    /// <summary>
    /// One played device: its info, users and parameters, and its socket on its own loopback
    /// address. Every frame is handled under a lock on the device.
    /// </summary>
    public sealed partial class StandInDevice : IDisposable
    {
        private readonly StandIn _owner;
        private UdpClient _socket;
        private bool _disposed;
        /// <summary>Who is logged in from where: the sender's end point and the user name.</summary>
        private readonly Dictionary<IPEndPoint, string> _loggedIn = new Dictionary<IPEndPoint, string>();

        public StandInDevice(StandIn owner, int number, IPAddress ip)
        {
            _owner = owner;
            Name = "DSP-" + number;
            SerialNo = "SN0000" + number;
            Ip = ip;
            Mask = "255.0.0.0";
            Gateway = "127.0.0.1";
            Mac = new byte[] { 0x02, 0, 0, 0, 0, (byte)number, 0, 0 };
            Module = StandIn.DefaultModule();
            Users = new List<UserInfo_t> { new UserInfo_t(eUserType.Admin, "admin", "admin") };
            Params = ParamModules.Create(Module);
            Open();
            Drive = new UsbDrive();
        }

        public string Name { get; set; }

        public string SerialNo { get; private set; }

        public IPAddress Ip { get; private set; }

        public string Mask { get; set; }

        public string Gateway { get; set; }

        public byte[] Mac { get; private set; }

        public ModuleInfo Module { get; private set; }

        public List<UserInfo_t> Users { get; private set; }

        /// <summary>The device's parameters: module key to one parameter per channel.</summary>
        public Dictionary<string, List<BaseParam>> Params { get; private set; }

        /// <summary>The value of one parameter, as the device holds it.</summary>
        public object Value(string moduleKey, int channel, int index)
        {
            lock (this)
                return Params[moduleKey][channel].Values[index].Value;
        }

        private void Open()
        {
            _socket = new UdpClient(new IPEndPoint(Ip, _owner.Port));
            UdpClient socket = _socket;
            new Thread(() => ReceiveFrames(socket, (pack, from) => { lock (this) Handle(pack, from); })) { IsBackground = true, Name = "StandIn " + Ip }.Start();
        }

        private void Handle(CorePackData pack, IPEndPoint from)
        {
            if (IsRebooting)
                return;
            switch (pack.Type)
            {
                case EInfoType.InfoSearch:
                    AnswerSearch(from);
                    return;
                case EInfoType.InfoLogin:
                    Login(pack, from);
                    return;
            }
            if (!_loggedIn.ContainsKey(from))
                return;
            switch (pack.Type)
            {
                case EInfoType.InfoKeepAlive:
                    Reply(from, EInfoType.InfoKeepAlive, 0, 0, StrCode.TIGER_OK, null);
                    break;
                case EInfoType.InfoDSP:
                    Dsp(pack, from);
                    break;
                case EInfoType.InfoSystemReset:
                case EInfoType.InfoGetUser:
                case EInfoType.InfoSetUser:
                case EInfoType.InfoGetNetCfg:
                case EInfoType.InfoSetNetCfg:
                case EInfoType.InfoSetAlias:
                case EInfoType.InfoGetSerial:
                case EInfoType.InfoSetSerial:
                case EInfoType.InfoSerialCmd:
                case EInfoType.InfoGetVoiceTrace:
                case EInfoType.InfoSetVoiceTrace:
                case EInfoType.InfoPtzCmd:
                case EInfoType.InfoGetGpio:
                case EInfoType.InfoSetGpio:
                case EInfoType.InfoGetGpioLevel:
                case EInfoType.InfoGetHotStandby:
                case EInfoType.InfoSetHotStandby:
                case EInfoType.InfoGetHotStandbyStatus:
                    DeviceSetting(pack, from);
                    break;
                case EInfoType.InfoUpgrade:
                    Upgrade(pack, from);
                    break;
                case EInfoType.InfoUsb:
                    Usb(pack, from);
                    break;
            }
        }

        /// <summary>Sends this device's info and module to whoever searched.</summary>
        public void AnswerSearch(IPEndPoint to)
        {
            lock (this)
            {
                if (IsRebooting)
                    return;
                DeviceInfo_t info = new DeviceInfo_t { Alias = Fixed(Encoding.UTF8.GetBytes(Name), 32), SerialNo = Fixed(Encoding.UTF8.GetBytes(SerialNo), 16), NetCfg = NetCfg(Ip.ToString()) };
                Reply(to, EInfoType.InfoSearch, 0, 0, StrCode.TIGER_OK, DataPack.ToBytes(info).Concat(DataPack.ToBytes(Module)).ToArray());
            }
        }

        private void Login(CorePackData pack, IPEndPoint from)
        {
            UserInfo_t asked = DataPack.FromBytes<UserInfo_t>(pack.Data);
            UserInfo_t user = Users.FirstOrDefault(u => u.Name == asked.Name && u.pwd == asked.pwd);
            if (user.name == null)
            {
                Reply(from, EInfoType.InfoLogin, 0, 0, StrCode.SIGNAL_INVALID_USERORPWD, null);
                return;
            }
            _loggedIn[from] = user.Name;
            Reply(from, EInfoType.InfoLogin, 0, 0, StrCode.SIGNAL_DEVICE_SUCCESS, DataPack.ToBytes(user));
        }

        private void Dsp(CorePackData pack, IPEndPoint from)
        {
            switch ((EInfoDSP)pack.SubCmd)
            {
                case EInfoDSP.GetParams:
                    SendParams(from, Params, EInfoDSP.ParamValues, EInfoDSP.ParamValuesEnd);
                    break;
                case EInfoDSP.SetParam:
                    Store(Params, UnpackValues(pack.Data));
                    break;
                case EInfoDSP s when (byte)s >= 10 && (byte)s <= 39:
                    Scene(pack, from);
                    break;
                case EInfoDSP.GetMeters:
                    Reply(from, EInfoType.InfoDSP, (byte)EInfoDSP.MeterValues, 0, StrCode.TIGER_OK, PackValues(Params.Values.SelectMany(l => l).SelectMany(p => ValuesOf(p, true))));
                    break;
            }
        }

        /// <summary>Every parameter value, one frame per parameter, then the end frame with the count.</summary>
        private void SendParams(IPEndPoint to, Dictionary<string, List<BaseParam>> source, EInfoDSP valuesCmd, EInfoDSP endCmd)
        {
            int frames = 0;
            foreach (BaseParam param in source.Values.SelectMany(l => l))
            {
                Reply(to, EInfoType.InfoDSP, (byte)valuesCmd, frames++, StrCode.TIGER_OK, PackValues(ValuesOf(param, false)));
            }
            Reply(to, EInfoType.InfoDSP, (byte)endCmd, frames, StrCode.TIGER_OK, null);
        }

        private void Reply(IPEndPoint to, EInfoType type, byte subCmd, int msgTag, StrCode result, byte[] data)
        {
            if (_disposed)
                return;
            _socket.Send(Frame(type, subCmd, msgTag, result, data), HeaderLength + (data == null ? 0 : data.Length), to);
        }

        /// <summary>Stops answering; frames being handled get no answer.</summary>
        public void Dispose()
        {
            lock (this)
            {
                _disposed = true;
                _socket.Close();
            }
        }
    }
}
