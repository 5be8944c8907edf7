using System;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using Tiger.bas.Configuration;
using static Tiger.bas.Core.Protocal;

namespace Tiger.bas.Manager
{
    /// <summary>
    /// A device found on the network.
    /// </summary>
    public class LogicDevice
    {
        /// <summary>Raised when a firmware file is refused before it is sent.</summary>
        public static event EventHandler<NetEventArgs> UpdateFileInvalid;

        public LogicDevice(DeviceInfo_t info, ModuleInfo moduleInfo)
        {
            DevInfo = new DevInfo();
            Update(info, moduleInfo);
        }

        public DevInfo DevInfo { get; private set; }

        public ModuleInfo ModuleInfo { get; private set; }

        public IPAddress Ip
        {
            get { return DevInfo.ip; }
        }

        public IPAddress Mask
        {
            get { return DevInfo.MainCtrlInfo.netcfginfo.Mask; }
        }

        public string DeviceName
        {
            get { return DevInfo.MainCtrlInfo.MainCtrlAlias; }
        }

        public string DeviceSerialNo { get; private set; }

        /// <summary>Logged in to by this program.</summary>
        public bool IsConnect { get; set; }

        /// <summary>In the subnet of one of this computer's addresses.</summary>
        public bool IsInSubNet
        {
            get
            {
                byte[] ip = Ip.GetAddressBytes();
                byte[] mask = Mask.GetAddressBytes();
                return NetworkInterface.GetAllNetworkInterfaces()
                    .SelectMany(n => n.GetIPProperties().UnicastAddresses)
                    .Where(a => a.Address.AddressFamily == AddressFamily.InterNetwork)
                    .Any(a => Enumerable.Range(0, 4).All(i => (a.Address.GetAddressBytes()[i] & mask[i]) == (ip[i] & mask[i])));
            }
        }

        /// <summary>Takes a new search answer of this device.</summary>
        public void Update(DeviceInfo_t info, ModuleInfo moduleInfo)
        {
            DevInfo.MainCtrlInfo.MainCtrlAlias = Text(info.Alias);
            DevInfo.MainCtrlInfo.netcfginfo = info.NetCfg;
            DevInfo.ip = info.NetCfg.Ip;
            DeviceSerialNo = Text(info.SerialNo);
            ModuleInfo = moduleInfo;
        }

        internal static void RaiseUpdateFileInvalid(NetEventArgs e)
        {
            UpdateFileInvalid?.Invoke(null, e);
        }
    }

    public class DevInfo
    {
        public IPAddress ip;

        public MainCtrlInfo MainCtrlInfo = new MainCtrlInfo();
    }

    public class MainCtrlInfo
    {
        /// <summary>The device's name.</summary>
        public string MainCtrlAlias;

        public NetCfgInfo netcfginfo;
    }
}
