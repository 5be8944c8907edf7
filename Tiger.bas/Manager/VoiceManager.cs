using System;
using Tiger.bas.Core;
using static Tiger.bas.Core.Protocal;

namespace Tiger.bas.Manager
{
    /// <summary>
    /// Voice tracking, PTZ cameras and raw serial commands of the current device
    /// (DevManager.VoiceParam).
    /// </summary>
    public class VoiceManager
    {
        /// <summary>The mic settings last read (GetAutoTraced).</summary>
        public MeterCustomCmd CustomCmd { get; internal set; } = new MeterCustomCmd(0);

        /// <summary>Asks for a mic's settings; GetAutoTraced tells they are in CustomCmd.</summary>
        public void GetVoiceTraceInfo(int chann)
        {
            DevManager.SendToCurrent(EInfoType.InfoGetVoiceTrace, chann, null);
        }

        /// <summary>Sets a mic's settings and the tracking settings; SetAutoTraced answers.</summary>
        public void SetVoiceTraceInfo(ref MeterCustomCmd info)
        {
            DevManager.SendToCurrent(EInfoType.InfoSetVoiceTrace, info.chann, DataPack.ToBytes(info));
        }

        /// <summary>Sends the first len bytes (32 at most) out of a serial port.</summary>
        public void SendSerialPortCmd(int port, int len, byte[] data)
        {
            SerialPortCmd cmd = new SerialPortCmd { Port = (byte)port, Length = (byte)Math.Min(len, 32), Data = Fixed(data, 32) };
            DevManager.SendToCurrent(EInfoType.InfoSerialCmd, port, DataPack.ToBytes(cmd));
        }

        public void SendPtzCmd(PtzCtrlInfo info)
        {
            DevManager.SendToCurrent(EInfoType.InfoPtzCmd, 0, DataPack.ToBytes(info));
        }
    }
}
