// A stand-in for the networked DSP device, not the device itself: it plays one or more devices
// on loopback addresses (127.0.0.2, 127.0.0.3, ...) and speaks the library's protocol, keeping
// what it is sent and answering from that state. A search sent to 127.0.0.1 is answered by
// every device, each from its own address.
//
// Defaults of each device:
//   name "DSP-<n>", serial "SN0000<n>", mask 255.0.0.0, gateway 127.0.0.1, MAC 02-00-00-00-00-<n>
//   module: 8 analog inputs, 8 analog outputs, no digital channels, AFC, AEC, ANS, auto mixer,
//           ducker and USB present, topology key 0x1001
//   users: one admin user, "admin" with password "admin"
//   parameters: the library's defaults for that module; meters report their resting value (no
//               audio input: the level floor, no gain reduction), the USB ones the drive and
//               recorder state
//   USB drive: in memory (StandInDevice.Drive: a folder's drive, or null for none), holding
//              /music/Morning.mp3, /music/Noon.mp3 and /Evening.wav (3:05, 4:10, 2:30: a file
//              plays one ms per byte) and /playlist.m3u listing them, one per line ('\n' between);
//              player stopped at the first entry; a recording is written to /<name>.wav, one byte
//              per ms recorded
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Tiger.bas.Configuration;
using Tiger.bas.Core;
using Tiger.bas.Manager;
using static Tiger.bas.Core.Protocal;

namespace DeviceStandIn
{
    /// <summary>
    /// The stand-in: its devices and the socket on 127.0.0.1 that answers searches for all of them.
    /// </summary>
    public sealed class StandIn : IDisposable
    {
        private readonly UdpClient _searchSocket;

        public StandIn(int count, int port)
        {
            Port = port;
            Devices = new List<StandInDevice>();
            for (int i = 0; i < count; i++)
                Devices.Add(new StandInDevice(this, i + 1, IPAddress.Parse("127.0.0." + (i + 2))));
            _searchSocket = new UdpClient(new IPEndPoint(IPAddress.Loopback, port));
            new Thread(() => ReceiveFrames(_searchSocket, AnswerSearch)) { IsBackground = true, Name = "StandInSearch" }.Start();
        }

        public int Port { get; private set; }

        public List<StandInDevice> Devices { get; private set; }

        public static ModuleInfo DefaultModule()
        {
            return new ModuleInfo
            {
                TopoKey = 0x1001,
                InChnnNum = 8,
                OutChnnNum = 8,
                IsHaveAFC = true,
                IsHaveAEC = true,
                IsHaveANS = true,
                IsHaveAutoMixer = true,
                IsHaveDuck = true,
                IsHaveUSB = true,
            };
        }

        private void AnswerSearch(CorePackData pack, IPEndPoint from)
        {
            if (pack.Type == EInfoType.InfoSearch)
            {
                foreach (StandInDevice device in Devices)
                    device.AnswerSearch(from);
            }
        }

        public void Dispose()
        {
            _searchSocket.Close();
            foreach (StandInDevice device in Devices)
                device.Dispose();
        }
    }
}
