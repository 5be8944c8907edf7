using System;
using System.Linq;
using System.Net;
using DeviceStandIn;
using Tiger.bas.DspParams;
using Tiger.bas.Manager;
using Xunit;

namespace VelteTor.Tests
{
    public class DeviceLinkTests
    {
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
                LogicDevice dev = DeviceLink.Login(standIn);
                Assert.Same(dev, DevManager.CurrentDevice);
                Assert.True(dev.IsConnect);
                Assert.NotNull(DevManager.CurrentVertex);

                StrCode result = StrCode.TIGER_OK;
                EventHandler<NetEventArgs> logining = (s, e) => result = e.Result;
                DevManager.DeviceLogining += logining;
                DevManager.LoginOn(dev, "admin", "wrong");
                Assert.True(DeviceLink.Pump(() => result != StrCode.TIGER_OK));
                DevManager.DeviceLogining -= logining;
                Assert.Equal(StrCode.SIGNAL_INVALID_USERORPWD, result);

                StrCode listed = StrCode.TIGER_OK;
                EventHandler<NetEventArgs> getListed = (s, e) => listed = e.Result;
                DevManager.GetDeviceListed += getListed;
                DevManager.GetSpecialDevInfo(IPAddress.Parse("127.0.0.99"));
                Assert.True(DeviceLink.Pump(() => listed != StrCode.TIGER_OK, 6000));
                DevManager.GetDeviceListed -= getListed;
                Assert.Equal(StrCode.ERROR_CONNECT_WRITE_FAILURE, listed);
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
