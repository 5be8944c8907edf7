using System;
using Tiger.bas.Core;
using static Tiger.bas.Core.Protocal;

namespace Tiger.bas.Manager
{
    public partial class DevManager
    {
        /// <summary>A chunk of a USB file: Obj the bytes, MsgTag UsbLastChunkTag on the last.</summary>
        public static event EventHandler<NetEventArgs> UsbPlayListGetted;

        /// <summary>A USB play or record status: Obj a UsbPlayItem2, MsgTag the record result (a StrCode).</summary>
        public static event EventHandler<NetEventArgs> UsbPlayStatusGetted;

        /// <summary>The device took a USB write request or chunk.</summary>
        public static event EventHandler<NetEventArgs> UsbWriteRes;

        private static void OnUsb(CorePackData pack)
        {
            NetEventArgs e = new NetEventArgs(pack.Result, pack.Ip, pack.Data, pack.MsgTag);
            switch ((EInfoUsb)pack.SubCmd)
            {
                case EInfoUsb.Play:
                    e.Obj = DataPack.FromBytes<UsbPlayItem2>(pack.Data);
                    UsbPlayStatusGetted?.Invoke(null, e);
                    break;
                case EInfoUsb.GetList:
                    UsbPlayListGetted?.Invoke(null, e);
                    break;
                case EInfoUsb.WriteList:
                case EInfoUsb.WriteContent:
                    UsbWriteRes?.Invoke(null, e);
                    break;
            }
        }
    }
}
