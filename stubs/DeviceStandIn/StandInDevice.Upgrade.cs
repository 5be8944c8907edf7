// Part of the stand-in for the DSP device (see StandIn.cs), not the device itself.
using System.Collections.Generic;
using System.Net;
using Tiger.bas.Manager;
using static Tiger.bas.Core.Protocal;

namespace DeviceStandIn
{
    public sealed partial class StandInDevice
    {
        private readonly List<byte> _firmwareUpload = new List<byte>();

        /// <summary>The bytes received by the last upgrade, whole or not.</summary>
        public byte[] Upload
        {
            get { lock (this) return _firmwareUpload.ToArray(); }
        }

        /// <summary>The firmware the device last took (whole, with its header); null until then.</summary>
        public byte[] Firmware { get; private set; }

        /// <summary>
        /// Takes a firmware file chunk by chunk (a chunk at offset 0 starts a new one) and, at its
        /// end, keeps it when its length is the one announced and it is a firmware file for this
        /// device.
        /// </summary>
        private void Upgrade(CorePackData pack, IPEndPoint from)
        {
            StrCode result = StrCode.TIGER_OK;
            if ((EInfoUpgrade)pack.SubCmd == EInfoUpgrade.Data)
            {
                if (pack.MsgTag == 0)
                    _firmwareUpload.Clear();
                _firmwareUpload.AddRange(pack.Data);
            }
            else
            {
                byte[] file = _firmwareUpload.ToArray();
                result = file.Length == pack.MsgTag && IsFirmware(file, Module.TopoKey) ? StrCode.Success : StrCode.Failed;
                if (result == StrCode.Success)
                    Firmware = file;
            }
            Reply(from, EInfoType.InfoUpgrade, pack.SubCmd, pack.MsgTag, result, null);
        }
    }
}
