// Part of the stand-in for the DSP device (see StandIn.cs), not the device itself.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Tiger.bas.Core;
using Tiger.bas.Core.SubDevice;
using Tiger.bas.Manager;
using static Tiger.bas.Core.Protocal;

namespace DeviceStandIn
{
    /// <summary>
    /// The device's own settings: users, name and network, reboot, serial ports, voice tracking
    /// and PTZ, GPIO and hot standby (defaults at the top of StandIn.cs).
    /// </summary>
    public sealed partial class StandInDevice
    {
        /// <summary>Slots of the user table.</summary>
        public const int UserSlots = 8;

        private string _address;
        private DateTime _bootDone;
        private MeterCustomCmd[] _mics;

        /// <summary>The address setting; the device answers on Ip, which is this only when it is a loopback address.</summary>
        public string Address
        {
            get { return _address ?? Ip.ToString(); }
        }

        /// <summary>Rebooting: nothing is answered.</summary>
        public bool IsRebooting
        {
            get { return DateTime.Now < _bootDone; }
        }

        public SerialInfo[] Serials { get; } = { new SerialInfo(0, 9600, 0, 8, 1), new SerialInfo(1, 9600, 0, 8, 1) };

        /// <summary>The bytes last sent out of each serial port (0 RS-232, 1 RS-485).</summary>
        public byte[][] SerialOut { get; } = { new byte[0], new byte[0] };

        /// <summary>The voice-tracking record of each mic: the inputs and six more.</summary>
        public MeterCustomCmd[] Mics
        {
            get { return _mics ?? (_mics = Enumerable.Range(0, (int)Module.InChnnNum + 6).Select(DefaultMic).ToArray()); }
        }

        /// <summary>The last camera command, null before any.</summary>
        public PtzCtrlInfo? LastPtz { get; private set; }

        public GpioChnnInfo[] Gpios { get; } = Enumerable.Range(0, GpioCount).Select(i => new GpioChnnInfo { Index = (uint)i }).ToArray();

        public byte[] GpioLevels { get; } = new byte[GpioCount];

        public HotStandbyInfo HotStandby { get; private set; } = new HotStandbyInfo(1);

        private static MeterCustomCmd DefaultMic(int chann)
        {
            return new MeterCustomCmd(chann) { defaultChan = 255, threshold = -40, retrytime = 3000, delaytime = 10, TurnDefaultMicTime = 50, serialNum1 = 1, serialNum2 = 1, ptzPreset = (byte)Math.Min(chann, 31) };
        }

        private NetCfgInfo NetCfg(string ip)
        {
            NetCfgInfo net = new NetCfgInfo(Encoding.ASCII.GetBytes(ip), Encoding.ASCII.GetBytes(Mask), Encoding.ASCII.GetBytes(Gateway));
            net.ncMac = (byte[])Mac.Clone();
            return net;
        }

        private void DeviceSetting(CorePackData pack, IPEndPoint from)
        {
            switch (pack.Type)
            {
                case EInfoType.InfoSystemReset:
                    _loggedIn.Clear();
                    _bootDone = DateTime.Now.AddSeconds(1);
                    break;
                case EInfoType.InfoGetUser:
                    UserInfo_t[] slots = Users.Concat(Enumerable.Repeat(new UserInfo_t(eUserType.NomalUser, null, null), UserSlots - Users.Count)).ToArray();
                    Reply(from, pack.Type, 0, 0, StrCode.TIGER_OK, slots.SelectMany(u => DataPack.ToBytes(u)).ToArray());
                    break;
                case EInfoType.InfoSetUser:
                    UserSet_t set = DataPack.FromBytes<UserSet_t>(pack.Data);
                    Reply(from, pack.Type, 0, 0, ChangeUsers(set, Users.First(u => u.Name == _loggedIn[from])) ? StrCode.Success : StrCode.Failed, pack.Data);
                    break;
                case EInfoType.InfoGetNetCfg:
                    Reply(from, pack.Type, 0, 0, StrCode.TIGER_OK, DataPack.ToBytes(NetCfg(Address)));
                    break;
                case EInfoType.InfoSetNetCfg:
                    bool ok = TakeNetCfg(DataPack.FromBytes<NetCfgInfo>(pack.Data));
                    Reply(from, pack.Type, 0, 0, ok ? StrCode.Success : StrCode.Failed, null);
                    MoveToAddress();
                    break;
                case EInfoType.InfoSetAlias:
                    Name = Protocal.Text(pack.Data);
                    Reply(from, pack.Type, 0, 0, StrCode.Success, null);
                    break;
                case EInfoType.InfoGetSerial:
                    Reply(from, pack.Type, 0, 0, StrCode.TIGER_OK, Serials.SelectMany(s => DataPack.ToBytes(s)).ToArray());
                    break;
                case EInfoType.InfoSetSerial:
                    SerialInfo serial = DataPack.FromBytes<SerialInfo>(pack.Data);
                    if (serial.Port < Serials.Length)
                        Serials[serial.Port] = serial;
                    break;
                case EInfoType.InfoSerialCmd:
                    SerialPortCmd cmd = DataPack.FromBytes<SerialPortCmd>(pack.Data);
                    if (cmd.Port < SerialOut.Length)
                        SerialOut[cmd.Port] = cmd.Data.Take(cmd.Length).ToArray();
                    break;
                case EInfoType.InfoGetVoiceTrace:
                    if (pack.MsgTag >= 0 && pack.MsgTag < Mics.Length)
                        Reply(from, pack.Type, 0, pack.MsgTag, StrCode.TIGER_OK, DataPack.ToBytes(Mics[pack.MsgTag]));
                    break;
                case EInfoType.InfoSetVoiceTrace:
                    Reply(from, pack.Type, 0, pack.MsgTag, SetMic(DataPack.FromBytes<MeterCustomCmd>(pack.Data)) ? StrCode.Success : StrCode.Failed, null);
                    break;
                case EInfoType.InfoPtzCmd:
                    LastPtz = DataPack.FromBytes<PtzCtrlInfo>(pack.Data);
                    break;
                case EInfoType.InfoGetGpio:
                    Reply(from, pack.Type, 0, 0, StrCode.TIGER_OK, Gpios.SelectMany(g => DataPack.ToBytes(g)).ToArray());
                    break;
                case EInfoType.InfoSetGpio:
                    GpioChnnInfo pin = DataPack.FromBytes<GpioChnnInfo>(pack.Data);
                    if (pin.Index < Gpios.Length)
                        Gpios[pin.Index] = pin;
                    break;
                case EInfoType.InfoGetGpioLevel:
                    Reply(from, pack.Type, 0, 0, StrCode.TIGER_OK, GpioLevels);
                    break;
                case EInfoType.InfoGetHotStandby:
                    Reply(from, pack.Type, 0, 0, StrCode.TIGER_OK, DataPack.ToBytes(HotStandby));
                    break;
                case EInfoType.InfoSetHotStandby:
                    HotStandby = DataPack.FromBytes<HotStandbyInfo>(pack.Data);
                    break;
                case EInfoType.InfoGetHotStandbyStatus:
                    Reply(from, pack.Type, 0, 0, StrCode.TIGER_OK, new[] { (byte)HotStandbyStatus() });
                    break;
            }
        }

        /// <summary>
        /// An add, modify or delete as the logged-in user may make it: only an admin adds,
        /// deletes or changes another user or a user's type; "admin" is never deleted, renamed
        /// or made a plain user; names are 1-15 UTF-8 bytes and unique; passwords not empty.
        /// </summary>
        private bool ChangeUsers(UserSet_t set, UserInfo_t by)
        {
            bool admin = by.UserType == eUserType.Admin;
            int old = Users.FindIndex(u => u.Name == set.OldUser.Name);
            string name = set.NewUser.Name;
            bool valid = name.Length > 0 && Encoding.UTF8.GetByteCount(name) <= 15 && set.NewUser.pwd.Length > 0
                && !Users.Where((u, i) => i != old).Any(u => u.Name == name);
            switch (set.Type)
            {
                case UserSet_e.add:
                    if (!admin || !valid || Users.Count >= UserSlots)
                        return false;
                    Users.Add(set.NewUser);
                    return true;
                case UserSet_e.delete:
                    if (!admin || old < 0 || set.OldUser.Name == "admin")
                        return false;
                    Users.RemoveAt(old);
                    foreach (IPEndPoint end in _loggedIn.Where(l => l.Value == set.OldUser.Name).Select(l => l.Key).ToList())
                        _loggedIn.Remove(end);
                    return true;
                case UserSet_e.modify:
                    if (old < 0 || !valid || (!admin && (set.OldUser.Name != by.Name || set.NewUser.UserType != by.UserType)))
                        return false;
                    if (set.OldUser.Name == "admin" && (name != "admin" || set.NewUser.UserType != eUserType.Admin))
                        return false;
                    Users[old] = set.NewUser;
                    foreach (IPEndPoint end in _loggedIn.Where(l => l.Value == set.OldUser.Name).Select(l => l.Key).ToList())
                        _loggedIn[end] = name;
                    return true;
            }
            return false;
        }

        /// <summary>Keeps valid IPv4 settings as the device's setting.</summary>
        private bool TakeNetCfg(NetCfgInfo net)
        {
            IPAddress ip, mask, gateway;
            if (!IsV4(Protocal.Text(net.ncIP), out ip) || !IsV4(Protocal.Text(net.ncNetMask), out mask) || !IsV4(Protocal.Text(net.ncGateWay), out gateway))
                return false;
            _address = ip.ToString();
            Mask = mask.ToString();
            Gateway = gateway.ToString();
            return true;
        }

        private static bool IsV4(string text, out IPAddress ip)
        {
            return IPAddress.TryParse(text, out ip) && ip.AddressFamily == AddressFamily.InterNetwork;
        }

        /// <summary>Answers on the address setting from now on when it is another loopback address.</summary>
        private void MoveToAddress()
        {
            IPAddress ip = IPAddress.Parse(Address);
            if (ip.GetAddressBytes()[0] != 127 || ip.Equals(Ip) || _disposed)
                return;
            _socket.Close();
            _loggedIn.Clear();
            Ip = ip;
            Open();
        }

        /// <summary>
        /// New network settings sent to every device (NetworkSet): taken when they name this
        /// device's MAC and an admin user of it with the right password.
        /// </summary>
        public void ModNetCfg(CorePackData pack)
        {
            lock (this)
            {
                ModNetConf conf = DataPack.FromBytes<ModNetConf>(pack.Data);
                if (IsRebooting || !conf.NetCfg.ncMac.Take(6).SequenceEqual(Mac.Take(6)))
                    return;
                if (Users.Any(u => u.Name == conf.User.Name && u.pwd == conf.User.pwd && u.UserType == eUserType.Admin) && TakeNetCfg(conf.NetCfg))
                    MoveToAddress();
            }
        }

        /// <summary>Takes a mic's record and the tracking settings it carries for every mic.</summary>
        private bool SetMic(MeterCustomCmd info)
        {
            if (info.chann < 0 || info.chann >= Mics.Length)
                return false;
            Mics[info.chann] = info;
            for (int i = 0; i < Mics.Length; i++)
            {
                Mics[i].autoTrace = info.autoTrace;
                Mics[i].defaultChan = info.defaultChan;
                Mics[i].threshold = info.threshold;
                Mics[i].retrytime = info.retrytime;
                Mics[i].delaytime = info.delaytime;
                Mics[i].TurnDefaultMicTime = info.TurnDefaultMicTime;
            }
            return true;
        }

        private HotStandbyCode HotStandbyStatus()
        {
            string partner = Protocal.Text(HotStandby.IP);
            if (partner.Length == 0 || partner == "0.0.0.0")
                return HotStandbyCode.NotEnabled;
            IPAddress ip;
            if (!IsV4(partner, out ip) || ip.Equals(Ip))
                return HotStandbyCode.InvalidPeerIp;
            return _owner.Devices.Any(d => d.Ip.Equals(ip)) ? HotStandbyCode.Connected : HotStandbyCode.PeerNotResponding;
        }
    }
}
