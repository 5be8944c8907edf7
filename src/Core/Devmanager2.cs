using Tiger.bas.Manager;
using static Tiger.bas.Core.Protocal;
using System.Threading;
using System.Net;
using System.Windows.Threading;

namespace VelteTor.Core
{
    /// <summary>
    /// Moves received packets from DevManager's queue onto the UI dispatcher on a background
    /// thread.
    /// </summary>
    public class Devmanager2
    {
        public static Thread _procThread = null;
        public static Dispatcher dispatcher;
        public static bool _threadEnd = true;

        public static void Start(Dispatcher uiThreadForm)
        {
            dispatcher = uiThreadForm;
            _threadEnd = false;
            DevManager.Instance.Start(IPAddress.Parse("0.0.0.0"), DevManager.Instance._msgList, DevManager.Instance._locker);
            _procThread = new Thread(NetDataProc);
            _procThread.Name = "NetMsgThread ";
            _procThread.IsBackground = true;
            _procThread.Start();

        }

        private delegate void NetDataProcDelegate(CorePackData codeData);

        private static void NetDataProc()
        {
            NetDataProcDelegate msg = DevManager.Process;
            while (!_threadEnd)
            {
                lock (DevManager.Instance._locker)
                {
                    // Blocks until the lock is pulsed. _threadEnd is checked only after a wake-up.
                    System.Threading.Monitor.Wait(DevManager.Instance._locker);
                }

                lock (DevManager.Instance._msgList)
                {
                    // Drains the whole queue per wake-up. BeginInvoke does not wait for the UI,
                    // and packets keep their queue order.
                    while (DevManager.Instance._msgList.Count > 0)
                    {
                        CorePackData codeData = DevManager.Instance._msgList.Dequeue();
                        if (codeData != null)
                            if (dispatcher != null)
                                dispatcher.BeginInvoke(msg, codeData);
                    }
                }
                Thread.Sleep(1);
            }
        }
    }
}
