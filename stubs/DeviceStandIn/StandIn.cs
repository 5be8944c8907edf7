// A stand-in for the networked DSP device, not the device itself: it plays one or more devices
// on loopback addresses (127.0.0.2, 127.0.0.3, ...) and speaks the library's protocol, keeping
// what it is sent and answering from that state. A search sent to 127.0.0.1 is answered by
// every device, each from its own address.
//
// Defaults of each device:
//   name "DSP-<n>", serial "SN0000<n>", mask 255.0.0.0, gateway 127.0.0.1, MAC 02-00-00-00-00-<n>
//   module: 8 analog inputs, 8 analog outputs, no digital channels, AFC, AEC, ANS, auto mixer,
//           ducker and USB present, topology key 0x1001
//   users: one admin user, "admin" with password "admin", in a table of 8 slots; only an admin
//          changes other users, and "admin" is never deleted, renamed or made a plain user;
//          names are 1-15 UTF-8 bytes and unique
//   parameters: the library's defaults for that module; meters report their resting value (no
//               audio input: the level floor, no gain reduction), the USB ones the drive and
//               recorder state
//   network: a new address is kept as the setting; the device moves to it only when it is a
//            loopback (127.x) address, otherwise it stays on its own loopback address
//   reboot: drops the logins and answers nothing for one second
//   serial ports: UART1 and UART2 at 9600 baud, no parity, 8 data bits, 1 stop bit; nothing sent
//   voice tracking: a record per mic (the inputs and six more); off, no default mic, threshold
//                   -40 dBFS, 3000 ms, gap 1.0 s, back to the default mic after 5.0 s; each mic
//                   unbound, priority 1, RS-485, camera 1, PELCO-D, preset of its own number, no
//                   command; no PTZ command yet
//   GPIO: 16 pins, all disabled, all levels low (nothing is wired to the inputs)
//   hot standby: no partner (status "not enabled"), GPIO switch off on GPIO 1; with a partner the
//                status is "invalid peer IP" (its own or not an address), "connected" (another
//                device of this stand-in) or "peer not responding" (any other address)
//   scenes: three, "Scene 1" (the start-up scene, and current), "Scene 2" and "Scene 3", each
//           holding those default values; a restore brings back these three and the defaults
//   firmware upgrade: takes a file in the chunks the library sends and keeps it only when it is
//               whole and a firmware file for this device: it starts with the ASCII "TGFW" and the
//               device's topology key (uint, little-endian), Protocal.FirmwareHeader; else it
//               answers failure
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
            else if (pack.Type == EInfoType.INFO_OCX_NETCFG)
            {
                foreach (StandInDevice device in Devices)
                    device.ModNetCfg(pack);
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
