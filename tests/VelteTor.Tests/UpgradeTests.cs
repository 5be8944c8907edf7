using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using DeviceStandIn;
using Tiger.bas.Core;
using Tiger.bas.Manager;
using Xunit;

namespace VelteTor.Tests
{
    public class UpgradeTests
    {
        /// <summary>Upgrades the logged-in device with the bytes; the result event's name once one is raised.</summary>
        private static string Upgrade(byte[] file, Action sent = null)
        {
            string result = null;
            string fileName = Path.GetTempFileName();
            EventHandler<NetEventArgs> dev = (s, e) => result = "UpdateDev";
            EventHandler<NetEventArgs> failed = (s, e) => result = "UpdateFaied";
            EventHandler<NetEventArgs> invalid = (s, e) => result = "UpdateFileInvalid";
            DevManager.UpdateDev += dev;
            DevManager.UpdateFaied += failed;
            LogicDevice.UpdateFileInvalid += invalid;
            try
            {
                File.WriteAllBytes(fileName, file);
                DevManager.UpdateDevice(fileName);
                sent?.Invoke();
                DeviceLink.Pump(() => result != null, 8000);
                return result;
            }
            finally
            {
                SubDevice.MAX_KEEP_ALIVE_TIME = 5;
                DevManager.UpdateDev -= dev;
                DevManager.UpdateFaied -= failed;
                LogicDevice.UpdateFileInvalid -= invalid;
                File.Delete(fileName);
            }
        }

        private static byte[] Firmware(uint topoKey)
        {
            return Protocal.FirmwareHeader(topoKey).Concat(Enumerable.Range(0, 3000).Select(i => (byte)i)).ToArray();
        }

        [Fact]
        public void AValidFileReachesTheDeviceWhole()
        {
            using (StandIn standIn = DeviceLink.StartStandIn())
            {
                DeviceLink.Login(standIn);
                byte[] file = Firmware(standIn.Devices[0].Module.TopoKey);
                Assert.Equal("UpdateDev", Upgrade(file));
                Assert.Equal(file, standIn.Devices[0].Firmware);
            }
        }

        [Fact]
        public void AFileThatIsNotFirmwareForTheDeviceIsNotSent()
        {
            using (StandIn standIn = DeviceLink.StartStandIn())
            {
                DeviceLink.Login(standIn);
                Assert.Equal("UpdateFileInvalid", Upgrade(Encoding.ASCII.GetBytes("not a firmware file")));
                Assert.Equal("UpdateFileInvalid", Upgrade(Firmware(standIn.Devices[0].Module.TopoKey + 1)));
                DeviceLink.Pump(() => false, 300);
                Assert.Empty(standIn.Devices[0].Upload);
            }
        }

        [Fact]
        public void TheDeviceDroppingMidwayFailsTheUpgrade()
        {
            StandIn standIn = DeviceLink.StartStandIn();
            DeviceLink.Login(standIn);
            StandInDevice device = standIn.Devices[0];
            Assert.Equal("UpdateFaied", Upgrade(Firmware(device.Module.TopoKey), () =>
            {
                Assert.True(SpinWait.SpinUntil(() => device.Upload.Length > 0, 2000));
                standIn.Dispose();
            }));
            Assert.Equal(Protocal.UpgradeChunkSize, device.Upload.Length);
        }
    }
}
