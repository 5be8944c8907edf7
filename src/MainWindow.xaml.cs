using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Tiger.bas.Core.SubDevice;
using Tiger.bas.Manager;
using VelteTor.Configuration;
using VelteTor.Core;
using VelteTor.Dialogs;
using VelteTor.View;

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

        public MainWindow()
        {
            IsAlldBuFormat = DeviceConfig.SysConfig.LeveldBu == "1";
            LanguageString.Language.Code = Math.Max(0, Array.IndexOf(LanguageString.Language.Cultures, DeviceConfig.SysConfig.Language));
            InitializeComponent();
            InitLanguageSwitch();
            btn_help.Visibility = DeviceConfig.SysConfig.IsShowHelp ? Visibility.Visible : Visibility.Collapsed;
            btn_about.Visibility = DeviceConfig.SysConfig.IsShowAbout ? Visibility.Visible : Visibility.Collapsed;
            LanguageChanged();
            PreviewKeyDown += MainWindow_PreviewKeyDown;
            devListView.LoginEvent += DevListView_LoginEvent;
            sceneList.Visibility = DeviceConfig.SysConfig.IsOem ? Visibility.Collapsed : Visibility.Visible;
            sceneList.SelectedChanged += SceneList_SelectedChanged;
            DevManager.DeviceLogoff += DevManager_DeviceLogoff;
            DevManager.DeviceLogining += DevManager_DeviceLogining;
            DevManager.DeviceLogined += DevManager_DeviceLogined;
            Devmanager2.Start(Dispatcher);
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

        private void DevManager_DeviceLogining(object sender, NetEventArgs e)
        {
            if (e.Result != StrCode.SIGNAL_DEVICE_SUCCESS)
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
        }

        private void DevManager_DeviceLogoff(object sender, NetEventArgs e)
        {
            btn_setting.IsEnabled = false;
            btn_upgrade.IsEnabled = false;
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
            grid_main.IsEnabled = _lockPwd == null;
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
