using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using DeviceStandIn;
using Tiger.bas.DspParams;
using Tiger.bas.Manager;
using Xunit;
using static Tiger.bas.Core.Protocal;

namespace VelteTor.Tests
{
    /// <summary>
    /// The USB player and recorder through the library calls the play and record views make,
    /// against the stand-in's default drive (three files and /playlist.m3u). The views' stripping
    /// of path and extension from the names is WPF code (playview.cs), not tested here.
    /// </summary>
    public class UsbTests
    {
        private static readonly string[] Songs = { "/music/Morning.mp3", "/music/Noon.mp3", "/Evening.wav" };

        [Fact]
        public void ThePlaylistIsReadOnceTheDeviceReportsTheDrive()
        {
            using (StandIn standIn = DeviceLink.StartStandIn())
            {
                LogicDevice dev = DeviceLink.Login(standIn);
                UsbParam usb = (UsbParam)DevManager.CurrentVertex.DspParamDic["USB"][0];
                Assert.True(DeviceLink.Pump(() => usb.RecordEnabled[0].Value && usb.UsbMountstatus[0].Value));
                Assert.Equal(Songs, ReadPlaylist(dev.Ip));
            }
        }

        [Fact]
        public void PlayPauseNextPreviousAndStopReportTheEntryAndState()
        {
            using (StandIn standIn = DeviceLink.StartStandIn())
            {
                IPAddress ip = DeviceLink.Login(standIn).Ip;
                Func<uint, uint, UsbPlayItem2> play = (cmd, lpos) => (UsbPlayItem2)Command(ip, new UsbPlayItem { cmd = cmd, lpos = lpos, file = "x" }, s => s.cmd <= 3).Obj;
                UsbPlayItem2 status = play(0x01, 0);
                Assert.Equal((1u, 0u, 185000u), (status.cmd, status.lpos, status.duration));
                status = play(0x02, 0);
                Assert.Equal((2u, 0u), (status.cmd, status.lpos));
                Assert.True(status.fpos > 0);
                status = play((uint)UsbPlayCMD.TIGER_PLAY_NEXT, 1);
                Assert.Equal((1u, 1u, 250000u), (status.cmd, status.lpos, status.duration));
                Assert.Equal(Songs[1], Text(status.file));
                status = play((uint)UsbPlayCMD.TIGER_PLAY_PREV, 0);
                Assert.Equal((1u, 0u), (status.cmd, status.lpos));
                status = play(0x03, 0);
                Assert.Equal((3u, 0u, 0u), (status.cmd, status.lpos, status.fpos));
            }
        }

        [Fact]
        public void MovedAndDeletedEntriesAreReportedAndTheListReadAgainShowsThem()
        {
            using (StandIn standIn = DeviceLink.StartStandIn())
            {
                IPAddress ip = DeviceLink.Login(standIn).Ip;
                UsbPlayItem2 moved = (UsbPlayItem2)Command(ip, new UsbPlayItem { cmd = 0x40, lpos = 0, fpos = 1, file = "Morning" }, s => s.cmd == 0x40).Obj;
                Assert.Equal((0u, 1u), (moved.lpos, moved.fpos));
                UsbPlayItem2 deleted = (UsbPlayItem2)Command(ip, new UsbPlayItem { cmd = 0x41, lpos = 2, fpos = 0xFFFFFFFF, file = "Evening" }, s => s.cmd == 0x41).Obj;
                Assert.Equal(2u, deleted.lpos);
                Assert.Equal(new[] { Songs[1], Songs[0] }, ReadPlaylist(ip));
            }
        }

        [Fact]
        public void RefreshUploadsThePlaylistInChunksAsTheDeviceThenHoldsIt()
        {
            using (StandIn standIn = DeviceLink.StartStandIn())
            {
                IPAddress ip = DeviceLink.Login(standIn).Ip;
                string[] lines = Enumerable.Range(0, 80).Select(i => "/music/track" + i + ".mp3").ToArray();
                byte[] content = Encoding.UTF8.GetBytes(string.Join("\n", lines));
                // As playview's GetSendStatus: one chunk per started 1024 bytes; the total counts the opening request.
                List<byte[]> chunks = Enumerable.Range(0, content.Length / 1024 + 1).Select(i => content.Skip(i * 1024).Take(1024).ToArray()).ToList();
                ushort total = (ushort)(content.Length / 1024 + 2), cur = 1;
                bool listNew = false;
                EventHandler<NetEventArgs> writeRes = (s, e) =>
                {
                    if (cur < total)
                        WriteUsbPlayListContent(ip, chunks[cur - 1], cur++, total);
                };
                EventHandler<NetEventArgs> status = (s, e) => listNew |= ((UsbPlayItem2)e.Obj).cmd == (uint)UsbPlayCMD.TIGER_PLAY_LIST_NEW;
                DevManager.UsbWriteRes += writeRes;
                DevManager.UsbPlayStatusGetted += status;
                WriteUsbPlayList(ip, Playlist());
                Assert.True(DeviceLink.Pump(() => listNew));
                DevManager.UsbWriteRes -= writeRes;
                DevManager.UsbPlayStatusGetted -= status;
                Assert.Equal(content, standIn.Devices[0].Drive.Read("/playlist.m3u"));
                Assert.Equal(lines, ReadPlaylist(ip));
            }
        }

        [Fact]
        public void ARecordingIsWrittenToTheDriveAndItsNameCannotBeRecordedAgain()
        {
            using (StandIn standIn = DeviceLink.StartStandIn())
            {
                IPAddress ip = DeviceLink.Login(standIn).Ip;
                byte[] name = Fixed(Encoding.UTF8.GetBytes("take 1"), 1000);
                Func<UsbPlayCMD, PlayControl, NetEventArgs> rec = (cmd, lpos) =>
                    Command(ip, new UsbPlayItem2 { cmd = (uint)cmd, lpos = (uint)lpos, file = name, duration = 0xFFFFFFFF }, s => s.cmd == (uint)cmd);
                NetEventArgs started = rec(UsbPlayCMD.TIGER_USB_REC_CONTROL, 0);
                Assert.Equal((int)StrCode.TIGER_OK, started.MsgTag);
                UsbParam usb = (UsbParam)DevManager.CurrentVertex.DspParamDic["USB"][0];
                Assert.True(DeviceLink.Pump(() => usb.RecStatus.Value == 1));
                UsbPlayItem2 paused = (UsbPlayItem2)rec(UsbPlayCMD.TIGER_USB_PLAY_CONTROL, PlayControl.TIGER_PLAY_CONTROL_PAUSE).Obj;
                Assert.Equal(3u, paused.lpos);
                Assert.True(paused.fpos > ((UsbPlayItem2)started.Obj).fpos);
                Assert.Equal(1u, ((UsbPlayItem2)rec(UsbPlayCMD.TIGER_USB_PLAY_CONTROL, PlayControl.TIGER_PLAY_CONTROL_RESUME).Obj).lpos);
                UsbPlayItem2 stopped = (UsbPlayItem2)rec(UsbPlayCMD.TIGER_USB_STOP_REC_PLAY, 0).Obj;
                Assert.True(stopped.fpos > paused.fpos);
                Assert.Equal(stopped.fpos, (uint)standIn.Devices[0].Drive.Read("/take 1.wav").Length);

                Assert.Equal((int)StrCode.TIGER_RECORD_FILE_EXISTED, rec(UsbPlayCMD.TIGER_USB_REC_CONTROL, 0).MsgTag);
            }
        }

        [Fact]
        public void TheDriveAndTheRecorderStayReportedAfterASceneLoadAndARestore()
        {
            using (StandIn standIn = DeviceLink.StartStandIn())
            {
                IPAddress ip = DeviceLink.Login(standIn).Ip;
                Command(ip, new UsbPlayItem2 { cmd = (uint)UsbPlayCMD.TIGER_USB_REC_CONTROL, file = Fixed(Encoding.UTF8.GetBytes("take 2"), 1000) }, s => s.cmd == (uint)UsbPlayCMD.TIGER_USB_REC_CONTROL);
                UsbParam usb = (UsbParam)DevManager.CurrentVertex.DspParamDic["USB"][0];
                Func<bool> asTheyAre = () => usb.RecordEnabled[0].Value && usb.UsbMountstatus[0].Value && usb.RecStatus.Value == 1;
                Assert.True(DeviceLink.Pump(asTheyAre));

                DeviceLink.Await(h => DevManager.TopoLoaded += h, h => DevManager.TopoLoaded -= h, () => DevManager.CurrentPresetInfo.LoadTopo(3));
                Assert.False(DeviceLink.Pump(() => !asTheyAre(), 1200));
                DeviceLink.Await(h => DevManager.TopoRecoveredAll += h, h => DevManager.TopoRecoveredAll -= h, () => DevManager.RecoverAllTopo(ip));
                Assert.False(DeviceLink.Pump(() => !asTheyAre(), 1200));
            }
        }

        private static UsbFileItem Playlist()
        {
            return new UsbFileItem { type = 1, path = Fixed(Encoding.Default.GetBytes("/playlist.m3u"), 1023) };
        }

        /// <summary>Reads /playlist.m3u as playview does: chunks until the tag 8, its lines.</summary>
        private static string[] ReadPlaylist(IPAddress ip)
        {
            List<byte> bytes = new List<byte>();
            bool last = false;
            EventHandler<NetEventArgs> handler = (s, e) =>
            {
                bytes.AddRange((byte[])e.Obj);
                last = e.MsgTag == 8;
            };
            DevManager.UsbPlayListGetted += handler;
            GetUsbPlayList(ip, Playlist(), 0, 0);
            Assert.True(DeviceLink.Pump(() => last));
            DevManager.UsbPlayListGetted -= handler;
            return Encoding.UTF8.GetString(bytes.ToArray()).Split('\n');
        }

        private static NetEventArgs Command(IPAddress ip, UsbPlayItem item, Func<UsbPlayItem2, bool> answer)
        {
            return Command(ip, () => PlayUsbPlayList(ip, item), answer);
        }

        private static NetEventArgs Command(IPAddress ip, UsbPlayItem2 item, Func<UsbPlayItem2, bool> answer)
        {
            return Command(ip, () => PlayUsbPlayList2(ip, item), answer);
        }

        /// <summary>Sends a command; the last status answering it within a short while (later reports included).</summary>
        private static NetEventArgs Command(IPAddress ip, Action send, Func<UsbPlayItem2, bool> answer)
        {
            DeviceLink.Pump(() => true);
            List<NetEventArgs> got = new List<NetEventArgs>();
            EventHandler<NetEventArgs> handler = (s, e) =>
            {
                if (answer((UsbPlayItem2)e.Obj))
                    got.Add(e);
            };
            DevManager.UsbPlayStatusGetted += handler;
            send();
            Assert.True(DeviceLink.Pump(() => got.Count > 0));
            DeviceLink.Pump(() => false, 150);
            DevManager.UsbPlayStatusGetted -= handler;
            return got.Last();
        }
    }
}
