using System;
using System.Net;

namespace Tiger.bas.Manager
{
    /// <summary>
    /// What a DevManager event carries: the result code, the device address, the payload object
    /// and the frame's tag.
    /// </summary>
    public class NetEventArgs : EventArgs
    {
        public NetEventArgs(StrCode result, IPAddress ip, object obj = null, int msgTag = 0)
        {
            Result = result;
            Ip = ip;
            Obj = obj;
            MsgTag = msgTag;
        }

        public StrCode Result { get; set; }

        public IPAddress Ip { get; set; }

        public object Obj { get; set; }

        public int MsgTag { get; set; }
    }
}
