using System;
using System.Linq;
using System.Net;
using System.Text;
using DeviceStandIn;
using Tiger.bas.Core;
using Tiger.bas.Core.SubDevice;
using Tiger.bas.Helper;
using Tiger.bas.Manager;
using Xunit;
using static Tiger.bas.Core.Protocal;

namespace VelteTor.Tests
{
    /// <summary>
    /// The device settings dialog's jobs, through the library calls its pages make, against the
    /// stand-in. The pages' own input checks sit in WPF code; here the device's refusals are tested.
    /// </summary>
    public class DeviceSettingsTests
    {
        private static UserInfo_t[] GetUsers()
        {
            DeviceLink.Await(h => DevManager.GetUsered += h, h => DevManager.GetUsered -= h, () => DevManager.UserParam.GetAllUser());
            return DevManager.UserParam.Users;
        }

        private static StrCode SetUser(Action request)
        {
            return DeviceLink.Await(h => DevManager.SetUsered += h, h => DevManager.SetUsered -= h, request).Result;
        }

        private static UserInfo_t User(string name, string pwd, eUserType type = eUserType.NomalUser)
        {
            return new UserInfo_t { Name = name, pwd = pwd, UserType = type };
        }

        [Fact]
        public void UserListShowsTheAdminAndFreeSlots()
        {
            using (StandIn standIn = DeviceLink.StartStandIn())
            {
                DeviceLink.Login(standIn);
                UserInfo_t[] users = GetUsers();
                Assert.Equal(StandInDevice.UserSlots, users.Length);
                Assert.Equal(new[] { "admin", "", "" }, users.Take(3).Select(u => u.Name));
                Assert.Equal(eUserType.Admin, users[0].UserType);
            }
        }

        [Fact]
        public void AddedPlainUserLogsInButCannotAddOthers()
        {
            using (StandIn standIn = DeviceLink.StartStandIn())
            {
                DeviceLink.Login(standIn);
                Assert.Equal(StrCode.Success, SetUser(() => DevManager.UserParam.AddUser(User("op", "pw"))));
                DeviceLink.Login(standIn, "op", "pw");
                Assert.Equal(eUserType.NomalUser, DevManager.CurrentUser.UserType);
                Assert.Equal(StrCode.Failed, SetUser(() => DevManager.UserParam.AddUser(User("op2", "pw"))));
                Assert.Equal(new[] { "admin", "op" }, GetUsers().Select(u => u.Name).Where(n => n != ""));
            }
        }

        [Fact]
        public void ModifiedPasswordIsTheOneThatLogsIn()
        {
            using (StandIn standIn = DeviceLink.StartStandIn())
            {
                DeviceLink.Login(standIn);
                UserInfo_t admin = GetUsers()[0];
                Assert.Equal(StrCode.Success, SetUser(() => DevManager.UserParam.EditUser(admin, User("admin", "secret", eUserType.Admin))));
                // The admin keeps its name and type.
                Assert.Equal(StrCode.Failed, SetUser(() => DevManager.UserParam.EditUser(User("admin", "secret", eUserType.Admin), User("boss", "secret", eUserType.Admin))));
                DeviceLink.Login(standIn, "admin", "secret");
                Assert.Equal("secret", DevManager.CurrentUser.pwd);
            }
        }

        [Fact]
        public void DeletedUserIsGoneButTheAdminCannotBeDeleted()
        {
            using (StandIn standIn = DeviceLink.StartStandIn())
            {
                DeviceLink.Login(standIn);
                SetUser(() => DevManager.UserParam.AddUser(User("op", "pw")));
                UserInfo_t op = GetUsers().First(u => u.Name == "op");
                Assert.Equal(StrCode.Success, SetUser(() => DevManager.UserParam.RemoveUser(op)));
                Assert.DoesNotContain(GetUsers(), u => u.Name == "op");
                Assert.Equal(StrCode.Failed, SetUser(() => DevManager.UserParam.RemoveUser(GetUsers()[0])));
            }
        }

        [Fact]
        public void RenameShowsInTheNextSearch()
        {
            using (StandIn standIn = DeviceLink.StartStandIn())
            {
                LogicDevice dev = DeviceLink.Login(standIn);
                DeviceLink.Await(h => DevManager.SetAliased += h, h => DevManager.SetAliased -= h, () => Protocal.ModifyDevName(dev.Ip, "Hall A"));
                DevManager.SearchDevice();
                Assert.True(DeviceLink.Pump(() => { DevManager.Refresh(0); return dev.DeviceName == "Hall A"; }));
            }
        }

        [Fact]
        public void NewAddressMaskAndGatewayAreKept()
        {
            using (StandIn standIn = DeviceLink.StartStandIn())
            {
                DeviceLink.Login(standIn);
                NetCfgInfo net = new NetCfgInfo(Encoding.ASCII.GetBytes("192.168.10.20"), Encoding.ASCII.GetBytes("255.255.255.0"), Encoding.ASCII.GetBytes("192.168.10.1"));
                Assert.Equal(StrCode.Success, DeviceLink.Await(h => DevManager.SetNetCfged += h, h => DevManager.SetNetCfged -= h, () => DevManager.SetNetConfig(net)).Result);
                NetCfgInfo read = (NetCfgInfo)DeviceLink.Await(h => DevManager.GetNetCfged += h, h => DevManager.GetNetCfged -= h, DevManager.GetNetConfig).Obj;
                Assert.Equal(new[] { "192.168.10.20", "255.255.255.0", "192.168.10.1" }, new[] { Text(read.ncIP), Text(read.ncNetMask), Text(read.ncGateWay) });
            }
        }

        [Fact]
        public void NetworkSetMovesTheDeviceOnlyWithItsAdminPassword()
        {
            using (StandIn standIn = DeviceLink.StartStandIn())
            {
                DevManager.SearchDevice();
                DeviceLink.Pump(() => false, 300);
                DevManager.Refresh(0);
                LogicDevice dev = DevManager.AvableDevices.Find(d => d.Ip.Equals(standIn.Devices[0].Ip));
                foreach (string pwd in new[] { "wrong", "admin" })
                {
                    NetCfgInfo net = new NetCfgInfo(Encoding.ASCII.GetBytes("127.0.0.30"), Encoding.ASCII.GetBytes("255.255.0.0"), Encoding.ASCII.GetBytes("127.0.0.1")) { ncMac = dev.DevInfo.MainCtrlInfo.netcfginfo.ncMac };
                    DevManager.ModNetConfig(EInfoType.INFO_OCX_NETCFG, DataPack.ToBytes(new ModNetConf(net, new UserInfo_t(eUserType.Admin, "admin", pwd))));
                    DevManager.SearchDevice();
                    DeviceLink.Pump(() => false, 300);
                    DevManager.Refresh(0);
                    Assert.Equal(pwd == "admin", DevManager.AvableDevices.Any(d => d.Ip + " " + d.Mask == "127.0.0.30 255.255.0.0"));
                }
            }
        }

        [Theory]
        [InlineData("192.168.1.20", "255.255.255.0", "192.168.1.1", 0)]
        [InlineData("192.168.1.256", "255.255.255.0", "192.168.1.1", 1)]
        [InlineData("192.168.1.20", "255.0.255.0", "192.168.1.1", 2)]
        [InlineData("192.168.1.20", "255.255.255.0", "192.168.1", 3)]
        [InlineData("192.168.1.255", "255.255.255.0", "192.168.1.1", 4)]
        [InlineData("192.168.1.20", "255.255.255.0", "192.168.2.1", 5)]
        [InlineData("192.168.1.20", "255.255.255.0", "192.168.1.20", 6)]
        [InlineData("127.0.0.20", "255.0.0.0", "127.0.0.1", 7)]
        [InlineData("192.168.1.20", "255.255.255.0", "192.168.1.0", 8)]
        public void IsValidIpGivesTheCodeOfTheFirstFault(string ip, string mask, string gateway, int code)
        {
            Assert.Equal(code, NetHelper.IsValidIp(ip, mask, gateway));
        }

        [Fact]
        public void RebootDropsTheLoginUntilLoggedInAgain()
        {
            using (StandIn standIn = DeviceLink.StartStandIn())
            {
                LogicDevice dev = DeviceLink.Login(standIn);
                DeviceLink.WithShortKeepAlive(logoff =>
                {
                    Protocal.SendData(dev.Ip, 0, EInfoType.InfoSystemReset, 0);
                    Assert.True(DeviceLink.Pump(logoff));
                    Assert.Equal(dev.DeviceSerialNo, DeviceLink.Login(standIn).DeviceSerialNo);
                    Assert.True(DevManager.ConnState);
                });
            }
        }

        private static SerialInfo[] GetSerials()
        {
            return (SerialInfo[])DeviceLink.Await(h => DevManager.GetSerialed += h, h => DevManager.GetSerialed -= h, DevManager.GetSerial).Obj;
        }

        [Fact]
        public void SerialPortsAreSetReadBackAndReset()
        {
            using (StandIn standIn = DeviceLink.StartStandIn())
            {
                DeviceLink.Login(standIn);
                DevManager.SetSerialInfo(new SerialInfo(0, 115200, 2, 7, 2));
                DevManager.SetSerialInfo(new SerialInfo(1, 4800, 1, 5, 1));
                SerialInfo[] read = GetSerials();
                Assert.Equal(new[] { "0 115200 2 7 2", "1 4800 1 5 1" }, read.Select(s => $"{s.Port} {s.Band} {s.Parity} {s.Data} {s.Stop}"));
                // Reset, as the page makes it: the read entry with 9600/N/8/1.
                read[1].Band = 9600;
                read[1].Parity = 0;
                read[1].Data = 8;
                read[1].Stop = 1;
                DevManager.SetSerialInfo(read[1]);
                Assert.Equal(new[] { "0 115200 2 7 2", "1 9600 0 8 1" }, GetSerials().Select(s => $"{s.Port} {s.Band} {s.Parity} {s.Data} {s.Stop}"));
            }
        }

        [Fact]
        public void RawHexCommandReachesTheChosenPort()
        {
            using (StandIn standIn = DeviceLink.StartStandIn())
            {
                DeviceLink.Login(standIn);
                DevManager.VoiceParam.SendSerialPortCmd(1, 3, new byte[] { 0x81, 0x01, 0xFF });
                StandInDevice device = standIn.Devices[0];
                Assert.True(DeviceLink.Pump(() => device.SerialOut[1].SequenceEqual(new byte[] { 0x81, 0x01, 0xFF })));
                Assert.Empty(device.SerialOut[0]);
            }
        }

        [Fact]
        public void VoiceTrackingOfAMicIsSetAndReadBack()
        {
            using (StandIn standIn = DeviceLink.StartStandIn())
            {
                DeviceLink.Login(standIn);
                MeterCustomCmd info = new MeterCustomCmd(2) { autoTrace = 3, defaultChan = 1, bind = 1, priority = 4, ptzAddr = 7, ptzProtol = 2, ptzPreset = 9, threshold = -50, retrytime = 1500, delaytime = 20, TurnDefaultMicTime = 80, Length = 2 };
                info.buffer[0] = 0xA5;
                info.buffer[1] = 0x5A;
                Assert.Equal(StrCode.Success, DeviceLink.Await(h => DevManager.SetAutoTraced += h, h => DevManager.SetAutoTraced -= h, () => DevManager.VoiceParam.SetVoiceTraceInfo(ref info)).Result);
                DeviceLink.Await(h => DevManager.GetAutoTraced += h, h => DevManager.GetAutoTraced -= h, () => DevManager.VoiceParam.GetVoiceTraceInfo(2));
                MeterCustomCmd read = DevManager.VoiceParam.CustomCmd;
                Assert.Equal(DataPack.ToBytes(info), DataPack.ToBytes(read));
                // Another mic shares the tracking settings and keeps its own.
                DeviceLink.Await(h => DevManager.GetAutoTraced += h, h => DevManager.GetAutoTraced -= h, () => DevManager.VoiceParam.GetVoiceTraceInfo(0));
                read = DevManager.VoiceParam.CustomCmd;
                Assert.Equal("0 3 1 -50 0 0", $"{read.chann} {read.autoTrace} {read.defaultChan} {read.threshold} {read.bind} {read.Length}");
                info.chann = 99;
                Assert.Equal(StrCode.Failed, DeviceLink.Await(h => DevManager.SetAutoTraced += h, h => DevManager.SetAutoTraced -= h, () => DevManager.VoiceParam.SetVoiceTraceInfo(ref info)).Result);
            }
        }

        [Fact]
        public void PtzMoveAndStopReachTheDevice()
        {
            using (StandIn standIn = DeviceLink.StartStandIn())
            {
                DeviceLink.Login(standIn);
                StandInDevice device = standIn.Devices[0];
                DevManager.VoiceParam.SendPtzCmd(new PtzCtrlInfo(1, 4, 0, 50, EPtzcmdType.PTZ_DIR_LEFT));
                Assert.True(DeviceLink.Pump(() => device.LastPtz?.Cmd == EPtzcmdType.PTZ_DIR_LEFT));
                Assert.Equal("1 4 0 50", $"{device.LastPtz.Value.SerialPort} {device.LastPtz.Value.CamAddr} {device.LastPtz.Value.Protocol} {device.LastPtz.Value.Param}");
                DevManager.VoiceParam.SendPtzCmd(new PtzCtrlInfo(1, 4, 0, 50, EPtzcmdType.PTZ_STOP));
                Assert.True(DeviceLink.Pump(() => device.LastPtz?.Cmd == EPtzcmdType.PTZ_STOP));
            }
        }

        [Fact]
        public void GpioPinIsSetAndReadBack()
        {
            using (StandIn standIn = DeviceLink.StartStandIn())
            {
                DeviceLink.Login(standIn);
                GpioChnnInfo output = DevManager.GpiOparamList[3];
                output.GpioDirect = 1;
                output.Onoff = true;
                output.ControlType = 0x82;
                output.OutLevel = 1;
                output.DisLevel = new GpioDisLevel { Direct = 1, Channel = 2, Limit = -1200 };
                output.SetDevGpioChnnInfo();
                // The page stores every parsed byte of a command, fewer than the record holds.
                GpioChnnInfo input = DevManager.GpiOparamList[4];
                input.Onoff = true;
                input.ControlType = 6;
                input.Trigger = 2;
                input.SetCmd = new GpioCmd { Length = 3, Cmd = new byte[] { 1, 2, 3 } };
                input.SetDevGpioChnnInfo();
                DevManager.GetGpioInfo();
                GpioChnnInfo pin = DevManager.GpiOparamList[3];
                Assert.Equal("1 True 130 1 1 2 -1200", $"{pin.GpioDirect} {pin.Onoff} {pin.ControlType} {pin.OutLevel} {pin.DisLevel.Direct} {pin.DisLevel.Channel} {pin.DisLevel.Limit}");
                pin = DevManager.GpiOparamList[4];
                Assert.Equal("0 True 6 2 3", $"{pin.GpioDirect} {pin.Onoff} {pin.ControlType} {pin.Trigger} {pin.SetCmd.Length}");
                Assert.Equal(new byte[] { 1, 2, 3 }, pin.SetCmd.Cmd.Take(3));
                Assert.False(DevManager.GpiOparamList[5].Onoff);
            }
        }

        [Fact]
        public void HotStandbyPartnerIsSetAndReadBackAndTheStatusFollows()
        {
            using (StandIn standIn = DeviceLink.StartStandIn(2))
            {
                LogicDevice dev = DeviceLink.Login(standIn);
                Func<HotStandbyCode> status = () => (HotStandbyCode)((byte[])DeviceLink.Await(h => DevManager.HotStandbySlaveStatusRes += h, h => DevManager.HotStandbySlaveStatusRes -= h, () => Protocal.GetHotStandbyStatus(dev.Ip)).Obj)[0];
                Assert.Equal(HotStandbyCode.NotEnabled, status());
                HotStandbyInfo info = new HotStandbyInfo(0) { IsGPIOEnable = 1, GPIOIndex = 3 };
                Encoding.ASCII.GetBytes("127.0.0.3").CopyTo(info.IP, 0);
                Protocal.SetHotStandbyInfo(dev.Ip, info);
                HotStandbyInfo read = (HotStandbyInfo)DeviceLink.Await(h => DevManager.HotStandbySlaveRes += h, h => DevManager.HotStandbySlaveRes -= h, () => Protocal.GetHotStandbyIp(dev.Ip)).Obj;
                Assert.Equal("127.0.0.3 1 3", $"{Text(read.IP)} {read.IsGPIOEnable} {read.GPIOIndex}");
                Assert.Equal(HotStandbyCode.Connected, status());
            }
        }
    }
}
