using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Tiger.bas.Core.SubDevice;
using Tiger.bas.Helper;
using VelteTor.Configuration;
using VelteTor.Core;
using Xunit;

namespace VelteTor.Tests
{
    public class SettingsTests
    {
        [Fact]
        public void ShippedSysXmlLoadsAndSavedValuesComeBack()
        {
            SysConfig config = ConfigFile.ReadConfig<SysConfig>(Path.Combine(AppContext.BaseDirectory, "config", "sys.xml"));
            foreach (string colour in new[] { config.InViewColor, config.OutViewColor, config.FlowViewColor, config.MainColor, config.SelectedColor })
                Assert.Equal(3, colour.Split(',').Length);
            Assert.True(int.Parse(config.MaxGPIO) > 0);
            Assert.NotEmpty(config.InMeterConf.Split(','));
            Assert.True(config.IsHaveInputGPIO && config.IsHaveOutputGPIO);
            Assert.Null(config.SearchAddress);
            // Each flow entry as MainView reads it: fields 1 to 3 and 5 of six; the output EQ (side 1) opens EQView2.
            var flow = config.MainViewConfig.Split(',').Select(e => e.Split('-')).Select(f => (Side: int.Parse(f[1]), Colour: f[2].Split(':'), Key: Enum.Parse<ViewTextKey>(f[3]), Index: int.Parse(f[5]))).ToList();
            Assert.All(flow, f => Assert.Equal(3, f.Colour.Length));
            Assert.Contains((0, ViewTextKey.EQ), flow.Select(f => (f.Side, f.Key)));
            Assert.Contains((1, ViewTextKey.EQ), flow.Select(f => (f.Side, f.Key)));

            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "sys.xml");
            config.Language = "en-US";
            ConfigFile.SaveConfig(config, path);
            Assert.Equal("en-US", ConfigFile.ReadConfig<SysConfig>(path).Language);
        }

        [Fact]
        public void RememberedPasswordIsStoredEncryptedAndReadBack()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "rbrpwd.xml");
            var remembered = new SerializableDictionary<string, List<LoginUserInfo>>();
            remembered.Add("00-11-22-33-44-55", new List<LoginUserInfo> { new LoginUserInfo(eUserType.Admin, "admin", DEScrypt.Encrypt("s3cret-pass", "YOUR_KEY"), true) });
            ConfigFile.SaveRemConfig(remembered, path);

            Assert.DoesNotContain("s3cret-pass", File.ReadAllText(path));
            LoginUserInfo user = ConfigFile.ReadRemPwdConfig(path)["00-11-22-33-44-55"][0];
            Assert.Equal("admin", user.Name);
            Assert.Equal("s3cret-pass", DEScrypt.Decrypt(user.Pwd, "YOUR_KEY"));
        }
    }
}
