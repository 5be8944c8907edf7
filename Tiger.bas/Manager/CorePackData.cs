using System;
using System.Net;
using static Tiger.bas.Core.Protocal;

namespace Tiger.bas.Manager
{
    /// <summary>
    /// One received frame, with the address it came from.
    /// </summary>
    public class CorePackData
    {
        public IPAddress Ip { get; set; }

        public EInfoType Type { get; set; }

        public byte SubCmd { get; set; }

        public int MsgTag { get; set; }

        public StrCode Result { get; set; }

        public byte[] Data { get; set; }

        /// <summary>The frame in a datagram, or null when it is not one of ours.</summary>
        public static CorePackData Parse(byte[] buffer, int length, IPAddress from)
        {
            if (length < HeaderLength || buffer[0] != 'T' || buffer[1] != 'G')
                return null;
            int dataLength = BitConverter.ToInt32(buffer, 12);
            if (dataLength < 0 || HeaderLength + dataLength > length)
                return null;
            byte[] data = new byte[dataLength];
            Array.Copy(buffer, HeaderLength, data, 0, dataLength);
            return new CorePackData
            {
                Ip = from,
                Type = (EInfoType)buffer[2],
                SubCmd = buffer[3],
                MsgTag = BitConverter.ToInt32(buffer, 4),
                Result = (StrCode)BitConverter.ToInt32(buffer, 8),
                Data = data,
            };
        }
    }
}
