// Part of the stand-in for the DSP device (see StandIn.cs), not the device itself.
using System;
using System.Threading;
using Tiger.bas.Core;

namespace DeviceStandIn
{
    /// <summary>
    /// dotnet run --project stubs/DeviceStandIn -- [device count, default 1] [UDP port, default Protocal.DevicePort] [USB drive folder, default in memory]
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            int count = args.Length > 0 ? int.Parse(args[0]) : 1;
            int port = args.Length > 1 ? int.Parse(args[1]) : Protocal.DevicePort;
            using (StandIn standIn = new StandIn(count, port))
            {
                foreach (StandInDevice device in standIn.Devices)
                {
                    if (args.Length > 2)
                        device.Drive = new UsbDrive(args[2]);
                    Console.WriteLine("Device stand-in " + device.Name + " at " + device.Ip + ":" + port);
                }
                Console.WriteLine("Searches to 127.0.0.1:" + port + " are answered. Ctrl+C ends.");
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
