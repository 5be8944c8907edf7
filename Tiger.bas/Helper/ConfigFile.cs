using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace Tiger.bas.Helper
{
    /// <summary>
    /// Reads and writes the program's settings files as XML.
    /// </summary>
    public static class ConfigFile
    {
        public static T ReadConfig<T>(string path)
        {
            using (FileStream stream = File.OpenRead(path))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
            }
        }

        public static void SaveConfig<T>(T config, string path)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            using (FileStream stream = File.Create(path))
            {
                new XmlSerializer(typeof(T)).Serialize(stream, config);
            }
        }

        /// <summary>
        /// The remembered logins: device MAC ("AA-BB-..") to the users remembered for it.
        /// </summary>
        public static SerializableDictionary<string, List<LoginUserInfo>> ReadRemPwdConfig(string path)
        {
            return ReadConfig<SerializableDictionary<string, List<LoginUserInfo>>>(path);
        }

        public static void SaveRemConfig(SerializableDictionary<string, List<LoginUserInfo>> config, string path)
        {
            SaveConfig(config, path);
        }
    }
}
