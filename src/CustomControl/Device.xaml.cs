/*
 * Shows one LogicDevice as a clickable row with its name, IP text and a state image, coloured from
 * the device's connection state and from DevManager. Assigning LogicDevice runs initParam, which
 * picks the image, colours and background. Mouse enter and leave add a hover tint, which
 * IsSelected suppresses. A left click on a connected device that isn't already
 * DevManager.CurrentDevice makes it current and toggles it through Protocal.CorePackDatas. A
 * double click raises LoginEvent.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Tiger.bas.Manager;
using System.Collections.Generic;
using System;
using System.Linq;
using Tiger.bas.Core;
namespace VelteTor.CustomControl
{
    /// <summary>
    /// Device.xaml 的交互逻辑
    /// </summary>
    public partial class Device : UserControl
    {
        /// <summary>
        /// State images by index: 0 Dev_Off for a device in the subnet but not connected, 1 Dev_No
        /// for one outside it, 2 Dev_On when connected, 3 connect_disable when another listed
        /// device shares this IP.
        /// </summary>
        private List<ImageSource> listbmp;
        string ImgPath = "pack://application:,,,/app;component/Resources/";
        private LogicDevice _LogicDevice = null;
        bool _IsSelected = false;
        /// <summary>
        /// Used both for the connected name text and for the hover background.
        /// </summary>
        SolidColorBrush VaildColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#04dee9"));

        public Device()
        {

            InitializeComponent();
            listbmp = new List<ImageSource>()
             {
                    new BitmapImage(new System.Uri(ImgPath + "Dev_Off.png", UriKind.RelativeOrAbsolute)),
                    new BitmapImage(new System.Uri(ImgPath + "Dev_No.png", UriKind.RelativeOrAbsolute)),
                    new BitmapImage(new System.Uri(ImgPath + "Dev_On.png", UriKind.RelativeOrAbsolute)),
                   new BitmapImage(new System.Uri(ImgPath + "connect_disable.png", UriKind.RelativeOrAbsolute)),
             };
            
        }


        public bool IsSelected
        {
            set
            {
                // Only a real change repaints. The gray highlight goes only to a connected,
                // selected device; deselecting, or selecting a disconnected one, clears the
                // background.
                if (_IsSelected != value)
                {
                    _IsSelected = value;

                    if (LogicDevice != null && LogicDevice.IsConnect && value)
                        this.Background = Brushes.Gray;
                    else
                        this.Background = Brushes.Transparent;


                }
            }
            get { return _IsSelected; }
        }
        public LogicDevice LogicDevice
        {
            set
            {
                _LogicDevice = value;
                // A null assignment stores null but leaves the labels showing the previous device.
                if (_LogicDevice != null)
                    initParam();
            }
            get { return _LogicDevice; }
        }
        /// <summary>
        /// Reads LogicDevice without a null check, so LogicDevice must be set before any direct
        /// call.
        /// </summary>
        public void initParam()
        {
            lbl_name.Content = LogicDevice.DeviceName;
            lbl_ip.Content = LogicDevice.Ip.ToString();
            if (LogicDevice.IsConnect) img_state.Source = listbmp[2];
            else if (LogicDevice.IsInSubNet) img_state.Source = listbmp[0];
            else img_state.Source = listbmp[1];
            lbl_name.Foreground = LogicDevice.IsConnect ? VaildColor : new SolidColorBrush((Color)ColorConverter.ConvertFromString("#808080"));
            lbl_ip.Foreground = LogicDevice.IsConnect ? Brushes.WhiteSmoke : new SolidColorBrush((Color)ColorConverter.ConvertFromString("#808080"));
            this.Background = LogicDevice.IsConnect ? Brushes.Gray : Brushes.Transparent;
            // This overrides the background chosen on the line above. A connected device that
            // isn't current ends up transparent, and a disconnected one whose IP matches the
            // current device ends up gray.
            if (DevManager.CurrentDevice != null)//当前设备本次登录方式高亮显示
                this.Background = DevManager.CurrentDevice.Ip.Equals(LogicDevice.Ip) ? Brushes.Gray : Brushes.Transparent;
            // Except drops this instance, so the test only finds other entries in AvableDevices
            // whose IP string matches. In that case a disconnected device gets image 3.
            var tempdevs = new List<LogicDevice>();
            tempdevs.Add(LogicDevice);
            if (DevManager.AvableDevices.Except(tempdevs).ToList().Exists(a => a.Ip.ToString() == LogicDevice.Ip.ToString()))//修复上次登录设备已经不在列表中的问题
                if (!LogicDevice.IsConnect) img_state.Source = listbmp[3];
        }

        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);
            this.Cursor = Cursors.Hand;
            if (!IsSelected)
            {
                this.Background = VaildColor;
                this.Opacity = 0.5;
            }
        }
        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            this.Cursor = Cursors.Arrow;
            if (!IsSelected)
            {
                this.Background = Brushes.Transparent;
                this.Opacity = 1;
            }
        }
        public event System.EventHandler LoginEvent = null;
        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            // The device itself is passed as the sender, with null event args.
            if (LogicDevice != null && LoginEvent != null) LoginEvent(LogicDevice, null);
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            // object.Equals tolerates a null Ip on either side. Clicking the device that is
            // already current does nothing.
            if (LogicDevice != null && LogicDevice.IsConnect && (DevManager.CurrentDevice == null || !object.Equals(LogicDevice.Ip, DevManager.CurrentDevice.Ip)))
            {
                DevManager.CurrentDevice = LogicDevice;
                if (Protocal.CorePackDatas.ContainsKey(DevManager.CurrentDevice.Ip))//只要设备列表发现设备连接上，就马上打开设备。
                    DevManager.ToggleDev(Protocal.CorePackDatas[DevManager.CurrentDevice.Ip]);
            }
        }
    }
}
