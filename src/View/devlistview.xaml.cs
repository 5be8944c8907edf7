/*
 * Lists the discovered devices as Device tiles and runs a timed device search. SearchDevice shows
 * the search overlay, clears the ARP cache, starts the search and starts a 100 ms timer. Each tick
 * animates the dots. After 50 ticks, about 5 seconds, the timer hides the overlay, refreshes the
 * device manager and rebuilds the list. Device logon and logoff events also rebuild the list, and
 * a tile's login request is forwarded through LoginEvent.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Timers;
using VelteTor.CustomControl;
using Tiger.bas.Manager;
using Tiger.bas.Core;
using Tiger.bas.Configuration;
using VelteTor.LanguageString;

namespace VelteTor.View
{
    /// <summary>
    /// DevListView.xaml 的交互逻辑
    /// </summary>
    public partial class DevListView : UserControl
    {
        public DevListView()
        {
            InitializeComponent();
            initControl();
            initEventHandle();
        }

        public event EventHandler LoginEvent;
        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, so its handler marshals its
        /// work to the dispatcher.
        /// </summary>
        Timer timer_Search;
        /// <summary>
        /// Counts ticks; the search ends when it reaches 50.
        /// </summary>
        int timeCount = 0;
        string dot = "·";
        string StrDot = string.Empty;

        private void initControl()
        {
            timer_Search = new Timer();
            timer_Search.Interval = 100;
            timer_Search.Enabled = false;
            timer_Search.Elapsed += Timer_Search_Elapsed;
            timer_Search.Stop();
        }

        void Timer_Search_Elapsed(object sender, ElapsedEventArgs e)
        {
            // The counters and controls are touched only inside this dispatcher callback, on the
            // UI thread.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                timeCount++;
                StrDot += dot;
                // The text grows by one dot per tick and wraps after six: the seventh append makes
                // the length 7, which resets it to a single dot.
                if (StrDot.Length > 6)
                    StrDot = dot;
                lbl_tip.Content = VelteTor.LanguageString.Language.StrSearching[VelteTor.LanguageString.Language.Code] + StrDot;
                if (timeCount >= 50)
                {
                    timeCount = 0;
                    grid_search.Visibility = System.Windows.Visibility.Hidden;
                    pnl_search.Visibility = System.Windows.Visibility.Hidden;
                    StrDot = string.Empty;
                    DevManager.Refresh(BasicConfig.ModuleInfo.TopoKey);
                    timer_Search.Enabled = false;
                    timer_Search.Stop();
                    ShowDeviceInfo();
                }
            }));
        }

        private void initEventHandle()
        {
            btn_search.Click += new RoutedEventHandler(Btn_search_Click);
            DevManager.DeviceLogoff += DevManager_DeviceLogoff;
            // Both logon and logoff rebuild the list through the same handler.
            DevManager.DeviceLogined += DevManager_DeviceLogoff;
        }

        void DevManager_DeviceLogoff(object sender, NetEventArgs e)
        {
            ShowDeviceInfo();
        }

        void Btn_search_Click(object sender, RoutedEventArgs e)
        {
            SearchDevice();
        }

        public void SearchDevice()
        {
            // Ignores clicks while a search is already running, so the timer and counters are not
            // restarted.
            if (!timer_Search.Enabled)
            {
                grid_search.Visibility = System.Windows.Visibility.Visible;
                pnl_search.Visibility = System.Windows.Visibility.Visible;
                IPAddressHelper.ClearArp();
                DevManager.SearchDevice();
                timer_Search.Enabled = true;
                timer_Search.Start();
            }
        }

        public void ShowDeviceInfo()
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                // Rebuilds every tile from scratch. A tile is marked selected when its IP equals
                // the current device's IP, and none is marked when there is no current device.
                this.pnl_deviceList.Children.Clear();
                foreach (var item in DevManager.AvableDevices)
                {
                    Device dev = new Device();
                    dev.Margin = new Thickness(2);
                    dev.LogicDevice = item;
                    dev.IsSelected = (DevManager.CurrentDevice != null && (item.Ip.Equals(DevManager.CurrentDevice.Ip)));
                    dev.LoginEvent += Device_LoginEvent;
                    pnl_deviceList.Children.Add(dev);
                }
            }));
        }

        void Device_LoginEvent(object sender, EventArgs e)
        {
            // Forwards the tile as the sender, so subscribers know which device asked to log in.
            LoginEvent?.Invoke(sender, e);
        }

        public void LanguageChanged()
        {
            // Shows the searching text without dots; a running timer adds them again on its next
            // tick.
            lbl_tip.Content = VelteTor.LanguageString.Language.StrSearching[VelteTor.LanguageString.Language.Code];
            lbl_devlist.Content = VelteTor.LanguageString.Language.StrDevList[VelteTor.LanguageString.Language.Code];
        }
    }
}
