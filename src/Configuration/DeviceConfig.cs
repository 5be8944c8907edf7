/*
 * Loads and holds the application's shared settings in static members, read from XML files in the
 * "config" folder under the startup directory the first time DeviceConfig is used. The static
 * constructor reads the remembered-login file, then sys.xml or a fresh SysConfig, and fills in a
 * missing version and language. It then reads com.xml, or builds a single built-in company entry
 * when that file is absent. CompanyInfo and HelpFilePath both depend on SysConfig.Language, so
 * they reflect whatever language is set at the time they are read. SaveSysConfig writes back only
 * SysConfig.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.IO;
using System.Xml.Serialization;
using Tiger.bas.Helper;
using Tiger.bas.Core.SubDevice;

namespace VelteTor.Configuration
{
    public class CompanyConfig
    {
        public CompanyConfig()
        {
            CompanyInfos = new List<CompanyInfo>();
        }

        public string Name { get; set; }

        public List<CompanyInfo> CompanyInfos { get; set; }
    }

    public class CompanyInfo
    {
        [XmlAttribute]
        public string LanguageCode { get; set; }
        [XmlAttribute]
        public string SoftwareName { get; set; }

        [XmlAttribute]
        public string CompanyName { get; set; }

        [XmlAttribute]
        public string WebSites { get; set; }
    }




    class DeviceConfig
    {
        public static SysConfig SysConfig;

        /// <summary>
        /// The field initializer runs before the static constructor, so this empty dictionary
        /// remains when rbrpwd.xml is absent or reading it throws.
        /// </summary>
        public static SerializableDictionary<string, List<LoginUserInfo>> RememberPwd = new SerializableDictionary<string, List<LoginUserInfo>>();


        static DeviceConfig()
        {
            try
            {
                if (File.Exists(RbrPwdFileName))
                {
                    RememberPwd = ConfigFile.ReadRemPwdConfig(RbrPwdFileName);
                }
            }
            catch (Exception ee)
            {
                // A failed read of the login file is reported to the console only, so startup
                // continues with the empty dictionary.
                Console.WriteLine(ee.Message);
            }
            // Unlike the login file, these reads are not inside a try, so a failure here escapes
            // the type initializer.
            if (File.Exists(SysConfigFileName))
                SysConfig = ConfigFile.ReadConfig<SysConfig>(SysConfigFileName);
            else
                SysConfig = new SysConfig();
            // Only null is replaced, so an empty version string loaded from sys.xml is kept as it
            // is.
            if (SysConfig.DevMainVersion == null)
            {
                SysConfig.DevMainVersion = System.Windows.Forms.Application.ProductVersion;
            }
            if (SysConfig.Language == null)
                SysConfig.Language = "zh-CN";

            if (File.Exists(Path.Combine(CompanyConfigDicFullPath, CompanyConfigFileName)))
            {
                CurrentCompanyConfig = ConfigFile.ReadConfig<CompanyConfig>(Path.Combine(CompanyConfigDicFullPath, CompanyConfigFileName));
            }
            else
            {
                // The built-in entry's LanguageCode is "zh-CN", so with this fallback CompanyInfo
                // finds a match only while Language is "zh-CN".
                CurrentCompanyConfig = new CompanyConfig() { CompanyInfos = new List<CompanyInfo>() };
                CompanyInfo info = new CompanyInfo() { CompanyName = "Northwind Audio", SoftwareName = "Tiger", LanguageCode = "zh-CN", WebSites = "http://www.northwind-audio.example" };
                CurrentCompanyConfig.Name = "Northwind Audio";
                CurrentCompanyConfig.CompanyInfos.Add(info);
            }

        }

        public static CompanyInfo CompanyInfo
        {
            get
            {
                // Uses exact, case-sensitive matching and returns the first match. For example,
                // Language "en-US" against the built-in fallback returns null, so callers must
                // allow for null.
                return CurrentCompanyConfig.CompanyInfos.FirstOrDefault(c => c.LanguageCode == SysConfig.Language);
            }
        }

        /// <summary>
        /// Only the static constructor assigns this.
        /// </summary>
        public static CompanyConfig CurrentCompanyConfig { get; private set; }

        public static string SysConfigFileName
        {
            get
            {
                // Each read rebuilds the path from StartupPath, giving StartupPath\config\sys.xml.
                return Path.Combine(System.Windows.Forms.Application.StartupPath, "config", "sys.xml");
            }
        }

        public static string CompanyConfigFileName
        {
            get
            {
                // This is a bare file name, joined to CompanyConfigDicFullPath when it is read.
                return "com.xml";

            }
        }

        public static string CompanyConfigDicFullPath
        {
            get
            {
                return Path.Combine(System.Windows.Forms.Application.StartupPath, "config");
            }
        }


        public static string RbrPwdFileName
        {
            get
            {
                return Path.Combine(System.Windows.Forms.Application.StartupPath, "config", "rbrpwd.xml");
            }
        }





        public static string HelpFilePath
        {
            get
            {
                // Looks in the startup folder, not in config. For Language "zh-CN" it tries
                // help_zh-CN.pdf, then help.pdf, and returns an empty string when neither file
                // exists.
                string path = Path.Combine(System.Windows.Forms.Application.StartupPath, "help_" + SysConfig.Language + ".pdf");
                if (File.Exists(path))
                    return path;
                else
                {
                    path = Path.Combine(System.Windows.Forms.Application.StartupPath, "help.pdf");
                    if (File.Exists(path))
                    {
                        return path;
                    }
                    else
                        return string.Empty;
                }
            }
        }



        public static void SaveSysConfig()
        {
            // Remembered logins and the company config are not written by this method.
            ConfigFile.SaveConfig(SysConfig, SysConfigFileName);
        }
    }
}
