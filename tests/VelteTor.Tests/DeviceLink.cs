using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using DeviceStandIn;
using Tiger.bas.Core;
using Tiger.bas.Manager;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace VelteTor.Tests
{
    /// <summary>
    /// The device link as the program runs it, for the tests: the library started on loopback,
    /// searches sent to 127.0.0.1, and the received frames handed to DevManager.Process on the
    /// test's thread (the program's Devmanager2 does this on its UI thread).
    /// </summary>
    public static class DeviceLink
    {
        private static int _nextPort = 16200;

        static DeviceLink()
        {
            DevManager.SearchAddress = IPAddress.Loopback;
            DevManager.Instance.Start(IPAddress.Loopback, DevManager.Instance._msgList, DevManager.Instance._locker);
        }

        /// <summary>A stand-in with the given number of devices, on a port of its own (the next free one).</summary>
        public static StandIn StartStandIn(int count = 1)
        {
            while (true)
            {
                Protocal.DevicePort = Interlocked.Increment(ref _nextPort);
                try
                {
                    return new StandIn(count, Protocal.DevicePort);
                }
                catch (SocketException)
                {
                    // Taken by another run on this computer.
                }
            }
        }

        /// <summary>Processes received frames until the condition holds; false after the timeout.</summary>
        public static bool Pump(Func<bool> until, int timeoutMs = 5000)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (true)
            {
                while (true)
                {
                    CorePackData pack = null;
                    lock (DevManager.Instance._msgList)
                    {
                        if (DevManager.Instance._msgList.Count > 0)
                            pack = DevManager.Instance._msgList.Dequeue();
                    }
                    if (pack == null)
                        break;
                    DevManager.Process(pack);
                }
                if (until())
                    return true;
                if (watch.ElapsedMilliseconds > timeoutMs)
                    return false;
                Thread.Sleep(10);
            }
        }

        /// <summary>
        /// Sends a request and processes frames until the given DevManager event answers it;
        /// returns the event's arguments (fails the test after the timeout).
        /// </summary>
        public static NetEventArgs Await(Action<EventHandler<NetEventArgs>> subscribe, Action<EventHandler<NetEventArgs>> unsubscribe, Action request)
        {
            NetEventArgs answer = null;
            EventHandler<NetEventArgs> handler = (s, e) => answer = e;
            subscribe(handler);
            try
            {
                request();
                Assert.True(Pump(() => answer != null), "no answer");
                return answer;
            }
            finally
            {
                unsubscribe(handler);
            }
        }

        /// <summary>
        /// Runs the body with the keep-alive time lowered to 2 s; the body is given a check of
        /// whether DeviceLogoff has come.
        /// </summary>
        public static void WithShortKeepAlive(Action<Func<bool>> body)
        {
            bool logoff = false;
            EventHandler<NetEventArgs> handler = (s, e) => logoff = true;
            DevManager.DeviceLogoff += handler;
            int keepAlive = SubDevice.MAX_KEEP_ALIVE_TIME;
            SubDevice.MAX_KEEP_ALIVE_TIME = 2;
            try
            {
                body(() => logoff);
            }
            finally
            {
                SubDevice.MAX_KEEP_ALIVE_TIME = keepAlive;
                DevManager.DeviceLogoff -= handler;
            }
        }

        /// <summary>Searches, then logs in to the first device as admin; returns it once its parameters are loaded.</summary>
        public static LogicDevice Login(StandIn standIn, string user = "admin", string pwd = "admin")
        {
            DevManager.SearchDevice();
            Pump(() => false, 300);
            DevManager.Refresh(0);
            LogicDevice dev = DevManager.AvableDevices.Find(d => d.Ip.Equals(standIn.Devices[0].Ip));
            bool logined = false;
            EventHandler<NetEventArgs> handler = (s, e) => logined = true;
            DevManager.DeviceLogined += handler;
            DevManager.LoginOn(dev, user, pwd);
            Assert.True(Pump(() => logined), "login");
            DevManager.DeviceLogined -= handler;
            Tiger.bas.Configuration.BasicConfig.ModuleInfo = dev.ModuleInfo;
            return dev;
        }
    }
}
