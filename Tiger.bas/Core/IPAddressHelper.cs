using System.Diagnostics;
using System.Runtime.InteropServices;

namespace Tiger.bas.Core
{
    public static class IPAddressHelper
    {
        /// <summary>
        /// Empties the system's ARP cache (Windows: "arp -d *"), so that a device whose address
        /// changed is reached at its new one by the next search. Elsewhere it does nothing.
        /// </summary>
        public static void ClearArp()
        {
            if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                return;
            ProcessStartInfo info = new ProcessStartInfo("arp", "-d *") { CreateNoWindow = true, UseShellExecute = false };
            using (Process process = Process.Start(info))
                process.WaitForExit(2000);
        }
    }
}
