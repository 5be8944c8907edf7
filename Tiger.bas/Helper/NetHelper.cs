using System.Linq;

namespace Tiger.bas.Helper
{
    /// <summary>
    /// Checks of a device's network settings before they are sent.
    /// </summary>
    public static class NetHelper
    {
        /// <summary>
        /// 0 when the address, mask and gateway go together; otherwise 1 address invalid, 2 mask
        /// invalid, 3 gateway invalid, 4 address is the network or broadcast address of the mask,
        /// 5 gateway not in the address's subnet, 6 address equals gateway, 7 address reserved
        /// (0.x, loopback, multicast and above), 8 gateway is the network or broadcast address.
        /// </summary>
        public static int IsValidIp(string ip, string mask, string gateway)
        {
            byte[] a = Parse(ip);
            if (a == null)
                return 1;
            byte[] m = Parse(mask);
            if (m == null || !IsMask(m))
                return 2;
            byte[] g = Parse(gateway);
            if (g == null)
                return 3;
            if (a[0] == 0 || a[0] == 127 || a[0] >= 224)
                return 7;
            if (IsNetOrBroadcast(a, m))
                return 4;
            if (a.SequenceEqual(g))
                return 6;
            if (Enumerable.Range(0, 4).Any(i => (a[i] & m[i]) != (g[i] & m[i])))
                return 5;
            if (IsNetOrBroadcast(g, m))
                return 8;
            return 0;
        }

        /// <summary>Four dotted decimal numbers 0-255, or null.</summary>
        private static byte[] Parse(string text)
        {
            string[] parts = (text ?? string.Empty).Trim().Split('.');
            if (parts.Length != 4 || parts.Any(p => p.Length == 0 || p.Length > 3 || !p.All(char.IsDigit) || !byte.TryParse(p, out _)))
                return null;
            return parts.Select(byte.Parse).ToArray();
        }

        /// <summary>Ones then zeros, and not all zeros.</summary>
        private static bool IsMask(byte[] m)
        {
            uint bits = (uint)(m[0] << 24 | m[1] << 16 | m[2] << 8 | m[3]);
            return bits != 0 && (~bits & (~bits + 1)) == 0;
        }

        private static bool IsNetOrBroadcast(byte[] a, byte[] m)
        {
            bool net = Enumerable.Range(0, 4).All(i => (a[i] & ~m[i] & 0xff) == 0);
            bool broadcast = Enumerable.Range(0, 4).All(i => (a[i] | m[i]) == 0xff);
            return net || broadcast;
        }
    }
}
