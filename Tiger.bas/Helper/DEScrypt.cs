using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Tiger.bas.Helper
{
    /// <summary>
    /// DES (CBC) over UTF-8 text, as base64; the first 8 bytes of the key serve as key and IV.
    /// </summary>
    public static class DEScrypt
    {
        public static string Encrypt(string text, string key)
        {
            using (DES des = Create(key))
            using (ICryptoTransform transform = des.CreateEncryptor())
            {
                byte[] data = Encoding.UTF8.GetBytes(text);
                return Convert.ToBase64String(transform.TransformFinalBlock(data, 0, data.Length));
            }
        }

        public static string Decrypt(string text, string key)
        {
            using (DES des = Create(key))
            using (ICryptoTransform transform = des.CreateDecryptor())
            {
                byte[] data = Convert.FromBase64String(text);
                return Encoding.UTF8.GetString(transform.TransformFinalBlock(data, 0, data.Length));
            }
        }

        private static DES Create(string key)
        {
            byte[] keyBytes = new byte[8];
            byte[] given = Encoding.UTF8.GetBytes(key);
            Array.Copy(given, keyBytes, Math.Min(8, given.Length));
            DES des = DES.Create();
            des.Key = keyBytes;
            des.IV = keyBytes;
            return des;
        }
    }
}
