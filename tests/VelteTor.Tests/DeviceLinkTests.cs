using System;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using Tiger.bas.Core;
using Tiger.bas.Core.SubDevice;
using static Tiger.bas.Core.Protocal;
using DeviceStandIn;
using Tiger.bas.DspParams;
using Tiger.bas.Manager;
using Xunit;

namespace VelteTor.Tests
{
    public class DeviceLinkTests
    {
        public static TheoryData<object> WireStructs()
        {
            NetCfgInfo net = new NetCfgInfo(Encoding.ASCII.GetBytes("127.0.0.9"), Encoding.ASCII.GetBytes("255.0.0.0"), Encoding.ASCII.GetBytes("127.0.0.1"));
            net.ncMac = new byte[] { 2, 0, 0, 0, 0, 9, 0, 0 };
            UserInfo_t user = new UserInfo_t(eUserType.NomalUser, "operator", "pw");
            MeterCustomCmd voice = new MeterCustomCmd(3) { threshold = -35, retrytime = 2500 };
            return new TheoryData<object>
            {
                net, user, new ModNetConf(net, user), new UserSet_t(UserSet_e.modify, user, user),
                new SerialInfo(1, 115200, 2, 8, 1), voice, new PtzCtrlInfo(1, 2, 0, 5, EPtzcmdType.PTZ_DIR_LEFT),
                new HotStandbyInfo(4) { IP = Fixed(Encoding.ASCII.GetBytes("127.0.0.3"), 16) },
                new PresetInfo { PresetIndex = 2, PresetName = Fixed(Encoding.UTF8.GetBytes("场景二"), 16), DefaultStartUp = 1 },
                new UsbPlayItem2 { cmd = 1, lpos = 2, fpos = 3000, duration = 185000, file = Fixed(Encoding.UTF8.GetBytes("/music/Noon.mp3"), 1000) },
                new UsbFileItem { type = 1, path = Fixed(Encoding.UTF8.GetBytes("/playlist.m3u"), 1023) },
            };
        }

        [Theory]
        [MemberData(nameof(WireStructs))]
        public void EachStructSentComesBackEqualFromItsBytes(object sent)
        {
            byte[] bytes = DataPack.ToBytes(sent);
            object read = typeof(DataPack).GetMethod(nameof(DataPack.FromBytes)).MakeGenericMethod(sent.GetType()).Invoke(null, new object[] { bytes, 0 });
            Assert.Equal(bytes, DataPack.ToBytes(read));
            foreach (FieldInfo field in sent.GetType().GetFields())
            {
                object value = field.GetValue(sent);
                if (value is byte[] || !(value is ValueType) || field.FieldType.IsPrimitive || field.FieldType.IsEnum)
                    Assert.Equal(value, field.GetValue(read));
            }
        }

        [Fact]
        public void SearchListsEveryDeviceWithItsOwnAddressAndName()
        {
            using (StandIn standIn = DeviceLink.StartStandIn(2))
            {
                DevManager.SearchDevice();
                DeviceLink.Pump(() => false, 500);
                DevManager.Refresh(0);
                Assert.Equal(new[] { "127.0.0.2 DSP-1", "127.0.0.3 DSP-2" }, DevManager.AvableDevices.Select(d => d.Ip + " " + d.DeviceName).OrderBy(s => s));
            }
        }

        [Fact]
        public void LoginSucceedsOnlyWithTheRightPasswordAndTimesOutWithoutADevice()
        {
            using (StandIn standIn = DeviceLink.StartStandIn())
            {
                // As LoginView does it: the device's info, then the list, then the login.
                IPAddress ip = standIn.Devices[0].Ip;
                DevManager.CurrentDevice = null;
                Assert.Equal(StrCode.TIGER_OK, DeviceLink.Await(h => DevManager.GetDeviceListed += h, h => DevManager.GetDeviceListed -= h, () => DevManager.GetSpecialDevInfo(ip)).Result);
                DevManager.Refresh(0);
                LogicDevice dev = DevManager.AvableDevices.Find(d => d.Ip.Equals(ip));
                bool logined = false;
                EventHandler<NetEventArgs> onLogined = (s, e) => logined = true;
                DevManager.DeviceLogined += onLogined;
                try
                {
                    Assert.Equal(StrCode.SIGNAL_INVALID_USERORPWD, DeviceLink.Await(h => DevManager.DeviceLogining += h, h => DevManager.DeviceLogining -= h, () => DevManager.LoginOn(dev, "admin", "wrong")).Result);
                    Assert.False(DeviceLink.Pump(() => logined, 500));
                    Assert.Null(DevManager.CurrentDevice);

                    Assert.Equal(StrCode.SIGNAL_DEVICE_SUCCESS, DeviceLink.Await(h => DevManager.DeviceLogining += h, h => DevManager.DeviceLogining -= h, () => DevManager.LoginOn(dev, "admin", "admin")).Result);
                    Assert.True(DeviceLink.Pump(() => logined));
                }
                finally
                {
                    DevManager.DeviceLogined -= onLogined;
                }
                Assert.Same(dev, DevManager.CurrentDevice);
                Assert.True(dev.IsConnect);
                Assert.NotEmpty(DevManager.CurrentVertex.DspParamDic);

                Assert.Equal(StrCode.ERROR_CONNECT_WRITE_FAILURE, DeviceLink.Await(h => DevManager.GetDeviceListed += h, h => DevManager.GetDeviceListed -= h, () => DevManager.GetSpecialDevInfo(IPAddress.Parse("127.0.0.99"))).Result);
            }
        }

        [Fact]
        public void AParameterSetAfterLoginReachesTheDeviceAndLoadsAtTheNextLogin()
        {
            using (StandIn standIn = DeviceLink.StartStandIn())
            {
                DeviceLink.Login(standIn);
                AGC agc = (AGC)DevManager.CurrentVertex.DspParamDic["AGC"][2];
                agc.Threshold.Value = -1234;
                int index = agc.Values.IndexOf(agc.Threshold);
                Assert.True(DeviceLink.Pump(() => Equals(standIn.Devices[0].Value("AGC", 2, index), -1234)));

                DeviceLink.Login(standIn);
                Assert.NotSame(agc, DevManager.CurrentVertex.DspParamDic["AGC"][2]);
                Assert.Equal(-1234, ((AGC)DevManager.CurrentVertex.DspParamDic["AGC"][2]).Threshold.Value);
            }
        }

        [Fact]
        public void StoppingTheDeviceLogsOffAfterTheKeepAliveTime()
        {
            StandIn standIn = DeviceLink.StartStandIn();
            LogicDevice dev = DeviceLink.Login(standIn);
            DeviceLink.WithShortKeepAlive(logoff =>
            {
                Assert.False(DeviceLink.Pump(logoff, 3000));
                standIn.Dispose();
                Assert.True(DeviceLink.Pump(logoff, 5000));
                Assert.False(dev.IsConnect);
                Assert.Null(DevManager.CurrentDevice);
            });
        }
    }
}
