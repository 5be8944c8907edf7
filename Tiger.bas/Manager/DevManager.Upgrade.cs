using System;
using System.IO;
using static Tiger.bas.Core.Protocal;

namespace Tiger.bas.Manager
{
    public partial class DevManager
    {
        /// <summary>The keep-alive time (s) while an upgrade runs; the program sets it back when it ends.</summary>
        public const int UpgradeKeepAliveTime = 60;

        /// <summary>The file being sent; null when no upgrade runs.</summary>
        private static byte[] _upgradeFile;
        private static LogicDevice _upgradeDevice;
        /// <summary>The offset of the chunk waiting for its answer (the file length while End waits).</summary>
        private static int _upgradeOffset;
        private static DateTime _upgradeDeadline;
        /// <summary>A refused file, told at the next clock tick.</summary>
        private static NetEventArgs _upgradeInvalid;

        /// <summary>The device took the firmware.</summary>
        public static event EventHandler<NetEventArgs> UpdateDev;

        /// <summary>The device refused the firmware or stopped answering.</summary>
        public static event EventHandler<NetEventArgs> UpdateFaied;

        /// <summary>
        /// Sends a firmware file to the logged-in device, one chunk per answer. A file without the
        /// device's firmware header is refused (LogicDevice.UpdateFileInvalid) and nothing is sent.
        /// The events are raised in Process.
        /// </summary>
        public static void UpdateDevice(string fileName)
        {
            byte[] file = File.ReadAllBytes(fileName);
            if (!IsFirmware(file, CurrentDevice.ModuleInfo.TopoKey))
            {
                _upgradeInvalid = new NetEventArgs(StrCode.Failed, CurrentDevice.Ip, fileName);
                return;
            }
            SubDevice.MAX_KEEP_ALIVE_TIME = UpgradeKeepAliveTime;
            _upgradeDevice = CurrentDevice;
            _upgradeFile = file;
            SendUpgrade(0);
        }

        /// <summary>Sends the chunk at the offset, or End after the last one.</summary>
        private static void SendUpgrade(int offset)
        {
            _upgradeOffset = offset;
            _upgradeDeadline = DateTime.Now.AddMilliseconds(ReplyTimeout);
            if (offset == _upgradeFile.Length)
            {
                Send(_upgradeDevice.Ip, EInfoType.InfoUpgrade, (byte)EInfoUpgrade.End, offset, null);
                return;
            }
            byte[] chunk = new byte[Math.Min(UpgradeChunkSize, _upgradeFile.Length - offset)];
            Array.Copy(_upgradeFile, offset, chunk, 0, chunk.Length);
            Send(_upgradeDevice.Ip, EInfoType.InfoUpgrade, (byte)EInfoUpgrade.Data, offset, chunk);
        }

        private static void OnUpgrade(CorePackData pack)
        {
            if (_upgradeFile == null || !pack.Ip.Equals(_upgradeDevice.Ip) || pack.MsgTag != _upgradeOffset)
                return;
            if ((EInfoUpgrade)pack.SubCmd == EInfoUpgrade.Data && pack.Result == StrCode.TIGER_OK)
                SendUpgrade(Math.Min(_upgradeOffset + UpgradeChunkSize, _upgradeFile.Length));
            else
                EndUpgrade(pack.Result);
        }

        private static void EndUpgrade(StrCode result)
        {
            LogicDevice dev = _upgradeDevice;
            _upgradeFile = null;
            _upgradeDevice = null;
            (result == StrCode.Success ? UpdateDev : UpdateFaied)?.Invoke(dev, new NetEventArgs(result, dev.Ip));
        }

        private static void OnUpgradeTick(DateTime now)
        {
            if (_upgradeInvalid != null)
            {
                NetEventArgs e = _upgradeInvalid;
                _upgradeInvalid = null;
                LogicDevice.RaiseUpdateFileInvalid(e);
            }
            if (_upgradeFile != null && now > _upgradeDeadline)
                EndUpgrade(StrCode.ERROR_CONNECT_WRITE_FAILURE);
        }
    }
}
