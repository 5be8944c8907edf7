using System;
using System.Linq;
using System.Text;

namespace Tiger.bas.Core
{
    public static partial class Protocal
    {
        /// <summary>Bytes of the firmware file sent in one InfoUpgrade Data frame.</summary>
        public const int UpgradeChunkSize = 1024;

        /// <summary>
        /// The sub-commands of EInfoType.InfoUpgrade. Data carries the file bytes at the offset in
        /// the tag; the device answers each with the same tag and TIGER_OK (Failed refuses). End
        /// carries the file length in the tag; the device answers Success when it took the whole
        /// file and it is a firmware file for it, otherwise Failed.
        /// </summary>
        public enum EInfoUpgrade : byte
        {
            Data = 1,
            End = 2,
        }

        /// <summary>
        /// The header a firmware file starts with: the ASCII magic "TGFW", then the TopoKey of the
        /// product it is for (uint, little-endian); the image follows.
        /// </summary>
        public static byte[] FirmwareHeader(uint topoKey)
        {
            return Encoding.ASCII.GetBytes("TGFW").Concat(BitConverter.GetBytes(topoKey)).ToArray();
        }

        /// <summary>Whether the file starts with the firmware header of the product.</summary>
        public static bool IsFirmware(byte[] file, uint topoKey)
        {
            byte[] header = FirmwareHeader(topoKey);
            return file.Length >= header.Length && file.Take(header.Length).SequenceEqual(header);
        }
    }
}
