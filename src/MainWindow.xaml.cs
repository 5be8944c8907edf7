using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Tiger.bas.Core.SubDevice;
using Tiger.bas.Manager;
using Tiger.bas.NetData;
using VelteTor.Configuration;
using VelteTor.Core;
using VelteTor.CustomControl;
using VelteTor.Dialogs;
using VelteTor.Service;
using VelteTor.View;
using VelteTor.View.ViewData;

namespace VelteTor
{
    /// <summary>
    /// The main window: it starts the device link and hosts the program's views and dialogs.
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>A control under the pointer takes the arrow keys (TurnKnob sets it).</summary>
        public static bool IsCtrlGetCapture { get; set; }

        /// <summary>Levels are shown in dBu rather than dBFS (SysConfig.LeveldBu "1").</summary>
        public static bool IsAlldBuFormat { get; set; }

        /// <summary>Raised on the Left and Down arrow keys.</summary>
        public static event EventHandler KeyLeftDownEvent;

        /// <summary>Raised on the Right and Up arrow keys.</summary>
        public static event EventHandler KeyRightUpEvent;

        /// <summary>The password the content is locked with; null while it is not locked.</summary>
        private string _lockPwd;

        /// <summary>The device last picked in the device list.</summary>
        private LogicDevice _pickedDevice;

        /// <summary>The strip panels' group switches, in the order of their quick buttons, and the buttons' texts.</summary>
        private NotifyValue<bool>[] _inputGroups, _outputGroups;
        private readonly string[][] _inputGroupTexts = { LanguageString.Language.StrMute, LanguageString.Language.StrPhantom, LanguageString.Language.StrExp, LanguageString.Language.StrPEQ, LanguageString.Language.StrComp, LanguageString.Language.StrAgc, LanguageString.Language.StrLevelDisplay };
        private readonly string[][] _outputGroupTexts = { LanguageString.Language.StrMute, LanguageString.Language.StrInvert, LanguageString.Language.StrDelay, LanguageString.Language.StrXover, LanguageString.Language.StrPEQ, LanguageString.Language.StrLimit, LanguageString.Language.StrLevelDisplay };

        public MainWindow()
        {
            IsAlldBuFormat = DeviceConfig.SysConfig.LeveldBu == "1";
            LanguageString.Language.Code = Math.Max(0, Array.IndexOf(LanguageString.Language.Cultures, DeviceConfig.SysConfig.Language));
            InitializeComponent();
            InitLanguageSwitch();
            btn_group.Visibility = DeviceConfig.SysConfig.IsHaveGroupSet ? Visibility.Visible : Visibility.Collapsed;
            _inputGroups = new[] { inputCollectView.Mute, inputCollectView.Phant, inputCollectView.ExpanderBypass, inputCollectView.EqualizerBypass, inputCollectView.CommpressBypass, inputCollectView.AgcBypass, inputCollectView.ShowTip };
            _outputGroups = new[] { outputCollectView.Mute, outputCollectView.InvertDisable, outputCollectView.DelayBypass, outputCollectView.XoverBypass, outputCollectView.EqualizerBypass, outputCollectView.LimitBypass, outputCollectView.ShowTip };
            JoinQuickBtns(inputQuickBtns.quickBtns, _inputGroups, () => inputCollectView.isAllChanged = true);
            JoinQuickBtns(outputQuickBtns.quickBtns, _outputGroups, () => outputCollectView.isAllChanged = true);
            inputCollectView.QucikValueChanged += (s, e) => ShowQuickValues(inputQuickBtns.quickBtns, _inputGroups);
            outputCollectView.QucikValueChanged += (s, e) => ShowQuickValues(outputQuickBtns.quickBtns, _outputGroups);
            inputQuickBtns.ChnnPotionChanged += (s, e) => inputCollectView.SetScrollViewAnimation((bool)s ? inputCollectView.ActualWidth : -inputCollectView.ActualWidth);
            outputQuickBtns.ChnnPotionChanged += (s, e) => outputCollectView.SetScrollViewAnimation((bool)s ? outputCollectView.ActualWidth : -outputCollectView.ActualWidth);
            inputCollectView.ShowLeftRightBtnEvent += (s, e) => inputQuickBtns.ShowOrHideLeftRight((bool)s);
            outputCollectView.ShowLeftRightBtnEvent += (s, e) => outputQuickBtns.ShowOrHideLeftRight((bool)s);
            inputCollectView.CopyEvent += mainView.baseView_CopyEvent;
            inputCollectView.PasteEvent += mainView.baseView_PasteEvent;
            outputCollectView.CopyEvent += mainView.baseView_CopyEvent;
            outputCollectView.PasteEvent += mainView.baseView_PasteEvent;
            usbPlayView.SelectedChanged += (s, e) => mainView.PlayRecViewShow(ViewTextKey.Play, true);
            usbRecView.SelectedChanged += (s, e) => mainView.PlayRecViewShow(ViewTextKey.Rec, true);
            // A play or record panel closed by its close box gives the flow buttons back.
            foreach (BaseView panel in mainView.baseViews.FindAll(v => v.FlowViewData.ViewText == ViewTextKey.Play || v.FlowViewData.ViewText == ViewTextKey.Rec))
                panel.IsVisibleChanged += (s, e) => { if (!(bool)e.NewValue) mainView.PlayRecViewShow(((BaseView)s).FlowViewData.ViewText, false); };
            btn_help.Visibility = DeviceConfig.SysConfig.IsShowHelp ? Visibility.Visible : Visibility.Collapsed;
            btn_about.Visibility = DeviceConfig.SysConfig.IsShowAbout ? Visibility.Visible : Visibility.Collapsed;
            LanguageChanged();
            PreviewKeyDown += MainWindow_PreviewKeyDown;
            devListView.LoginEvent += DevListView_LoginEvent;
            sceneList.Visibility = DeviceConfig.SysConfig.IsOem ? Visibility.Collapsed : Visibility.Visible;
            sceneList.SelectedChanged += SceneList_SelectedChanged;
            DevManager.DeviceLogoff += DevManager_DeviceLogoff;
            DevManager.DeviceLogining += DevManager_DeviceLogining;
            DevManager.GetDeviceListed += DevManager_DeviceLogining;
            DevManager.DeviceLogined += DevManager_DeviceLogined;
            if (!string.IsNullOrEmpty(DeviceConfig.SysConfig.SearchAddress))
                DevManager.SearchAddress = IPAddress.Parse(DeviceConfig.SysConfig.SearchAddress);
            Devmanager2.Start(Dispatcher);
            Loaded += MainWindow_Loaded;
        }

        /// <summary>Searches the network once at start and lists what answered.</summary>
        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            DevManager.SearchDevice();
            DialogHelper.ShowDialog(new SearchView());
            devListView.ShowDeviceInfo();
        }

        /// <summary>A device tile was double-clicked: log in to it.</summary>
        private void DevListView_LoginEvent(object sender, EventArgs e)
        {
            _pickedDevice = sender as LogicDevice;
            btn_network.IsEnabled = _pickedDevice != null;
            LoginView loginView = new LoginView();
            loginView.UpdateDevList();
            loginView.ShowIp(sender as LogicDevice);
            loginView.LoginDevice += (s, args) =>
            {
                bar_login.MyText = LanguageString.Language.StrLogin[LanguageString.Language.Code];
                bar_login.IsLogined = false;
                bar_login.Visibility = Visibility.Visible;
            };
            DialogHelper.ShowDialog(loginView);
        }

        /// <summary>A login step failed (no answer, refused): the login bar goes.</summary>
        private void DevManager_DeviceLogining(object sender, NetEventArgs e)
        {
            if (e.Result != StrCode.SIGNAL_DEVICE_SUCCESS && e.Result != StrCode.TIGER_OK)
                bar_login.Visibility = Visibility.Collapsed;
        }

        private void DevManager_DeviceLogined(object sender, NetEventArgs e)
        {
            bar_login.IsLogined = true;
            bar_login.Visibility = Visibility.Collapsed;
            BaseView.IsAdminUserType = DevManager.CurrentUser.UserType == eUserType.Admin;
            btn_setting.IsEnabled = true;
            btn_upgrade.IsEnabled = true;
            DevManager.CurrentPresetInfo.GetPresetList();
            ParamResetService.Init();
            ParamResetService.UpdateBackupParamDic(Tiger.bas.Configuration.BasicConfig.ModuleInfo.TopoKey);
            mainView.IsEnabled = true;
            mainView.UpdataParamer();
            inputCollectView.InitChnnView();
            outputCollectView.InitChnnView();
            ShowQuickValues(inputQuickBtns.quickBtns, _inputGroups);
            ShowQuickValues(outputQuickBtns.quickBtns, _outputGroups);
            usbPlayView.PlayViewData = (PlayViewData)ViewDataService.GetViewData(typeof(PlayViewData));
            usbRecView.UsbViewData = (UsbViewData)ViewDataService.GetViewData(typeof(UsbViewData));
            usbPlayView.Visibility = usbRecView.Visibility = Tiger.bas.Configuration.BasicConfig.ModuleInfo.IsHaveUSB ? Visibility.Visible : Visibility.Collapsed;
            btn_group.IsEnabled = true;
            btn_tps.IsEnabled = true;
            LanguageChanged();
        }

        private void DevManager_DeviceLogoff(object sender, NetEventArgs e)
        {
            btn_setting.IsEnabled = false;
            btn_upgrade.IsEnabled = false;
            btn_group.IsEnabled = false;
            btn_tps.IsEnabled = false;
            mainView.IsEnabled = false;
        }

        /// <summary>
        /// Binds a strip panel's group switches to its quick buttons; a press lets the change that
        /// follows reach every channel.
        /// </summary>
        private static void JoinQuickBtns(List<CheckedButton> btns, NotifyValue<bool>[] groups, Action letAllChange)
        {
            for (int i = 0; i < groups.Length; i++)
                btns[i].PreviewMouseLeftButtonDown += (s, e) => letAllChange();
            ShowQuickValues(btns, groups);
        }

        /// <summary>The quick buttons show the group switches (the buttons do not follow them).</summary>
        private static void ShowQuickValues(List<CheckedButton> btns, NotifyValue<bool>[] groups)
        {
            for (int i = 0; i < groups.Length; i++)
                btns[i].Value = groups[i];
        }

        /// <summary>Assigns the channels to DCA groups.</summary>
        private void Btn_group_Click(object sender, RoutedEventArgs e)
        {
            DialogHelper.ShowDialog(new GroupSetting());
        }

        /// <summary>Routes the streams to the inputs in the matrix mixer.</summary>
        private void Btn_tps_Click(object sender, RoutedEventArgs e)
        {
            TPSMatrixView tpsMatrixView = new TPSMatrixView();
            tpsMatrixView.InitParamter(mainView.GetMatrixValues());
            DialogHelper.ShowDialog(tpsMatrixView);
        }

        /// <summary>A scene was clicked in the list: load it on the device.</summary>
        private void SceneList_SelectedChanged(object sender, EventArgs e)
        {
            if (DevManager.CurrentPresetInfo == null)
                return;
            DevManager.CurrentPresetInfo.LoadTopo(((CustomControl.Scene)sender).SceneIndex);
            DevManager.CurrentPresetInfo.GetPresetList();
        }

        /// <summary>Opens the settings of the logged-in device.</summary>
        private void Btn_setting_Click(object sender, RoutedEventArgs e)
        {
            DialogHelper.ShowDialog(new DeviceSetting());
        }

        protected override void OnClosed(EventArgs e)
        {
            Devmanager2._threadEnd = true;
            DevManager.Instance.Stop();
            base.OnClosed(e);
        }

        /// <summary>
        /// Shows the texts in the current language; each hosted part adds its LanguageChanged call.
        /// </summary>
        public void LanguageChanged()
        {
            btn_lock.Content = (_lockPwd == null ? LanguageString.Language.StrSetPwd : LanguageString.Language.StrUnlocked)[LanguageString.Language.Code];
            btn_upgrade.Content = LanguageString.Language.StrUpgrade[LanguageString.Language.Code];
            btn_network.Content = LanguageString.Language.StrNetCfg[LanguageString.Language.Code];
            btn_help.Content = LanguageString.Language.StrHelp[LanguageString.Language.Code];
            btn_about.Content = LanguageString.Language.StrAbout[LanguageString.Language.Code];
            if (DeviceConfig.CompanyInfo != null)
                Title = DeviceConfig.CompanyInfo.SoftwareName;
            devListView.LanguageChanged();
            sceneList.LanguageChanged();
            mainView.LanguageChanged();
            inputCollectView.LanguageChanged();
            outputCollectView.LanguageChanged();
            usbPlayView.LanguageChanged();
            usbRecView.LanguageChanged();
            btn_group.Content = LanguageString.Language.StrGroupSet[LanguageString.Language.Code];
            btn_tps.Content = LanguageString.Language.TPSMatrix[LanguageString.Language.Code];
            for (int i = 0; i < _inputGroupTexts.Length; i++)
            {
                inputQuickBtns.quickBtns[i].CheckedText = inputQuickBtns.quickBtns[i].UnCheckedText = _inputGroupTexts[i][LanguageString.Language.Code];
                outputQuickBtns.quickBtns[i].CheckedText = outputQuickBtns.quickBtns[i].UnCheckedText = _outputGroupTexts[i][LanguageString.Language.Code];
            }
            btn_setting.Content = LanguageString.Language.StrDevManagement[LanguageString.Language.Code];
        }

        /// <summary>
        /// Fills the language switch (only the current language when SignleLanguage), shown when IsShowLanguage.
        /// </summary>
        private void InitLanguageSwitch()
        {
            com_language.Visibility = DeviceConfig.SysConfig.IsShowLanguage ? Visibility.Visible : Visibility.Collapsed;
            foreach (string culture in LanguageString.Language.Cultures)
            {
                if (!DeviceConfig.SysConfig.SignleLanguage || culture == LanguageString.Language.Cultures[LanguageString.Language.Code])
                    com_language.Items.Add(culture);
            }
            com_language.SelectedItem = LanguageString.Language.Cultures[LanguageString.Language.Code];
            com_language.SelectionChanged += Com_language_SelectionChanged;
        }

        private void Com_language_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            DeviceConfig.SysConfig.Language = (string)com_language.SelectedItem;
            LanguageString.Language.Code = Array.IndexOf(LanguageString.Language.Cultures, DeviceConfig.SysConfig.Language);
            DeviceConfig.SaveSysConfig();
            LanguageChanged();
        }

        /// <summary>
        /// Unlocked: sets a password and locks the content. Locked: unlocks it with the right password.
        /// </summary>
        private void Btn_lock_Click(object sender, RoutedEventArgs e)
        {
            LockOnOff lockOnOff = new LockOnOff(_lockPwd == null, _lockPwd);
            if (!DialogHelper.ShowDialog(lockOnOff))
                return;
            _lockPwd = _lockPwd == null ? lockOnOff.CurrPwd : null;
            grid_main.IsEnabled = pnl_tools.IsEnabled = _lockPwd == null;
            LanguageChanged();
        }

        /// <summary>Upgrades the logged-in device with a file the user picks; Upgrading shows meanwhile.</summary>
        private void Btn_upgrade_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog dialog = new Microsoft.Win32.OpenFileDialog();
            if (DevManager.CurrentDevice == null || dialog.ShowDialog(this) != true)
                return;
            DevManager.UpdateDevice(dialog.FileName);
            DialogHelper.ShowDialog(new Upgrading());
        }

        /// <summary>Changes the address of the device last picked in the device list.</summary>
        private void Btn_network_Click(object sender, RoutedEventArgs e)
        {
            DialogHelper.ShowDialog(new NetworkSet(_pickedDevice));
        }

        /// <summary>Opens the help file of the current language, if there is one.</summary>
        private void Btn_help_Click(object sender, RoutedEventArgs e)
        {
            string path = DeviceConfig.HelpFilePath;
            if (!string.IsNullOrEmpty(path))
                Process.Start(path);
        }

        /// <summary>Shows the software name and version (unless hidden), the company, its web site and the copyright.</summary>
        private void Btn_about_Click(object sender, RoutedEventArgs e)
        {
            CompanyInfo company = DeviceConfig.CompanyInfo;
            string text = string.Empty;
            if (!DeviceConfig.SysConfig.IsHideSoftwareName && company != null)
                text += company.SoftwareName + Environment.NewLine;
            if (!DeviceConfig.SysConfig.IsHideSoftwareVer)
                text += "V" + DeviceConfig.SysConfig.DevMainVersion + Environment.NewLine;
            if (company != null)
                text += company.CompanyName + Environment.NewLine + company.WebSites + Environment.NewLine;
            DialogHelper.MsgBoxHelper(LanguageString.Language.StrAbout[LanguageString.Language.Code], text + DeviceConfig.SysConfig.CopyRight);
        }

        private void MainWindow_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Left || e.Key == Key.Down)
                KeyLeftDownEvent?.Invoke(this, EventArgs.Empty);
            else if (e.Key == Key.Right || e.Key == Key.Up)
                KeyRightUpEvent?.Invoke(this, EventArgs.Empty);
        }
    }
}
