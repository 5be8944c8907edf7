/*
 * Login dialog for a networked device. The address list is filled from DevManager.AvableDevices.
 * Choosing an address loads the users remembered for that device's MAC, and choosing a user fills
 * in the decrypted password. Login is split across events: the button checks the input, sets
 * _isLogining and asks DevManager for device info. The GetDeviceListed handler then finds the
 * device by address and calls LoginOn. DeviceLogining reports failures, and DeviceLogined saves or
 * forgets the password and closes. The DevManager handlers are added in the constructor and
 * removed in OnClosed.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Tiger.bas.Configuration;
using static Tiger.bas.Core.Protocal;
using Tiger.bas.Core.SubDevice;
using Tiger.bas.Helper;
using Tiger.bas.Manager;
using VelteTor.Configuration;
using VelteTor.LanguageString;
using System.Net;

namespace VelteTor.Dialogs
{
    public partial class LoginView : winbase
    {
        #region variables

        /// <summary>
        /// Raised with null sender and null args right after a login request is sent.
        /// </summary>
        public event EventHandler LoginDevice;

        public bool IsOpen = false;
        /// <summary>
        /// Device matched to the typed address in DevManager_GetDeviceListed and handed to LoginOn.
        /// </summary>
        public LogicDevice _dev;
        /// <summary>
        /// Gates DevManager_GetDeviceListed so a list event starts a login only after the login
        /// button was used.
        /// </summary>
        public bool _isLogining;
        /// <summary>
        /// Remembered users for the selected device's MAC. It starts empty so UpdatePassWord's
        /// FindIndex works before any address is chosen.
        /// </summary>
        public List<LoginUserInfo> _userList = new List<LoginUserInfo>();
        /// <summary>
        /// 当前登录或登录中的Device
        /// </summary>
        public LogicDevice _curlogdev;
        #endregion

        #region Methods
        public LoginView()
        {
            InitializeComponent();
            initEventHandle();
            LanguageChanged();
        }
        /// <summary>
        /// Each control handler is removed before it is added, so repeated calls leave one
        /// subscription. The DevManager handlers are only added here and are removed in OnClosed.
        /// </summary>
        private void initEventHandle()
        {
            this.com_address.SelectionChanged -= new SelectionChangedEventHandler(Com_address_SelectionChanged);
            this.com_user.SelectionChanged -= new SelectionChangedEventHandler(Com_user_SelectionChanged);
            this.btn_login.Click -= new RoutedEventHandler(Btn_login_Click);
            this.txt_password.PreviewKeyDown -= new System.Windows.Input.KeyEventHandler(Txt_password_PreviewKeyDown);
            this.btnClose.Click -= new RoutedEventHandler(BtnClose_Click);

            this.com_address.SelectionChanged += new SelectionChangedEventHandler(Com_address_SelectionChanged);
            this.com_user.SelectionChanged += new SelectionChangedEventHandler(Com_user_SelectionChanged);
            this.btn_login.Click += new RoutedEventHandler(Btn_login_Click);
            this.txt_password.PreviewKeyDown += new System.Windows.Input.KeyEventHandler(Txt_password_PreviewKeyDown);
            this.btnClose.Click += new RoutedEventHandler(BtnClose_Click);
            DevManager.DeviceLogined += new EventHandler<NetEventArgs>(DevManager_DeviceLogined);
            DevManager.DeviceLogining += new EventHandler<NetEventArgs>(DevManager_DeviceLogining);
            DevManager.GetDeviceListed += new EventHandler<NetEventArgs>(DevManager_GetDeviceListed);
        }
        #endregion

        #region Event
        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        /// <summary>
        /// Enter in the password box runs the same path as clicking Login; the handler ignores its
        /// arguments, so passing null is accepted.
        /// </summary>
        private void Txt_password_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
                Btn_login_Click(btn_login, null);
        }
        private void Com_user_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdatePassWord(com_user.Text);
        }
        private void Com_address_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            //IP改变则加载对应的User和Pwd
            UpdateUserList(com_address.Text);
        }
        private void Btn_login_Click(object sender, RoutedEventArgs e)
        {
            IPAddress ipAddress;
            if (!IPAddress.TryParse(com_address.Text, out ipAddress))
                return;
            if (string.IsNullOrEmpty(txt_password.Password))
            {
                DialogHelper.MsgBoxHelper(LanguageString.Language.StrLogin[LanguageString.Language.Code], LanguageString.Language.StrUserNameorPassWordIsNull[LanguageString.Language.Code]);
                return;
            }
            // Must be set before the request so the GetDeviceListed handler acts on the reply.
            this._isLogining = true;
            DevManager.GetSpecialDevInfo(ipAddress);
            LoginDevice?.Invoke(null, null);
        }
        /// <summary>
        /// Builds an Admin entry holding the typed name and the DES-encrypted password, keyed by
        /// the device MAC. BitConverter.ToString gives hyphenated hex, e.g. {0x00,0x1A,0x2B}
        /// becomes "00-1A-2B". When the box is checked, the entry replaces a same-named user or is
        /// appended. When unchecked, it is removed. Nothing happens if RememberPwd is null or no
        /// device is current.
        /// </summary>
        private void SavePwd()
        {
            LoginUserInfo remUser = new LoginUserInfo(eUserType.Admin, com_user.Text, DEScrypt.Encrypt(txt_password.Password.ToString(), "YOUR_KEY"), true);
            List<LoginUserInfo> li = new List<LoginUserInfo>();
            if (DeviceConfig.RememberPwd != null)
            {
                if (_curlogdev != null)
                {
                    string strMac = BitConverter.ToString(_curlogdev.DevInfo.MainCtrlInfo.netcfginfo.ncMac);
                    if (checkBox1.IsChecked.Value)
                    {
                        if (DeviceConfig.RememberPwd.ContainsKey(strMac))
                        {
                            li = DeviceConfig.RememberPwd[strMac];
                            if (li.Exists(u => u.Name == remUser.Name))
                            {
                                // The position comes from _userList, which UpdateUserList loaded
                                // from this MAC's entry. The range check skips the write when the
                                // name is not there (index -1) or the index is past the end of li.
                                int index = _userList.FindIndex(u => u.Name == remUser.Name);
                                if (li.Count > index && index >= 0)
                                    li[index] = remUser;
                            }
                            else
                            {
                                li.Add(remUser);
                                DeviceConfig.RememberPwd[strMac] = li;
                            }
                        }
                        else
                        {
                            List<LoginUserInfo> newli = new List<LoginUserInfo>();
                            newli.Add(remUser);
                            DeviceConfig.RememberPwd.Add(strMac, newli);
                        }
                        // When the box is checked the file is always rewritten; in the unchecked
                        // branch it is rewritten only if the user was found.
                        ConfigFile.SaveRemConfig(DeviceConfig.RememberPwd, DeviceConfig.RbrPwdFileName);
                    }
                    else
                    {
                        if (DeviceConfig.RememberPwd.ContainsKey(strMac))
                        {
                            li = DeviceConfig.RememberPwd[strMac];
                            if (li.Exists(u => u.Name == remUser.Name))
                            {
                                int index = _userList.FindIndex(u => u.Name == remUser.Name);
                                if (li.Count > index && index >= 0)
                                    li.RemoveAt(index);
                                // Drops the MAC key once its last user is removed, so no empty
                                // list is stored.
                                if (li.Count == 0)
                                    DeviceConfig.RememberPwd.Remove(strMac);
                                ConfigFile.SaveRemConfig(DeviceConfig.RememberPwd, DeviceConfig.RbrPwdFileName);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Takes DevManager's current device when set, otherwise keeps the one from ShowIp. SavePwd
        /// runs before Close because it reads the checkbox, user and password fields.
        /// </summary>
        private void DevManager_DeviceLogined(object sender, NetEventArgs e)
        {
            if (DevManager.CurrentDevice != null)
                this._curlogdev = DevManager.CurrentDevice;
            SavePwd();
            this.Close();
        }
        /// <summary>
        /// Removes the DevManager subscriptions so a closed dialog no longer reacts to login or
        /// list events.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            DevManager.DeviceLogined -= DevManager_DeviceLogined;
            DevManager.DeviceLogining -= DevManager_DeviceLogining;
            DevManager.GetDeviceListed -= DevManager_GetDeviceListed;
            base.OnClosed(e);
        }
        /// <summary>
        /// Handles only LogicDevice senders. On success, the device's ModuleInfo is copied to
        /// BasicConfig, whose TopoKey the list handler later passes to Refresh. Each failure code
        /// maps to a localized message. Read failures and the finished code show nothing.
        /// </summary>
        private void DevManager_DeviceLogining(object sender, NetEventArgs e)
        {
            if (sender is LogicDevice)
            {
                LogicDevice dev = sender as LogicDevice;
                string strResult = string.Empty;
                switch (e.Result)
                {
                    case StrCode.SIGNAL_DEVICE_SUCCESS:
                        {
                            if (dev != null)
                                BasicConfig.ModuleInfo = dev.ModuleInfo;
                            break;
                        }
                    case StrCode.SIGNAL_INVALID_USERORPWD:
                        strResult = LanguageString.Language.StrLoginFailed[LanguageString.Language.Code];
                        break;
                    case StrCode.SIGNAL_USERLOGINED:
                        strResult = LanguageString.Language.StrLoginOtherUserOnLine[LanguageString.Language.Code];
                        break;
                    case StrCode.ERROR_DEVICE_LOGIN_FAILED:
                        strResult = LanguageString.Language.StrLoginFailed[LanguageString.Language.Code];
                        break;
                    case StrCode.ERROR_CONNECT_WRITE_FAILURE:
                        // For example, with e.Ip set the message is StrLogin, then the IP, then
                        // StrLoginTimeout joined with no separator.
                        if (e.Ip != null)
                            strResult = LanguageString.Language.StrLogin[LanguageString.Language.Code] + e.Ip + LanguageString.Language.StrLoginTimeout[LanguageString.Language.Code];
                        else
                            strResult = LanguageString.Language.StrLogin[LanguageString.Language.Code] + LanguageString.Language.StrLoginTimeout[LanguageString.Language.Code];
                        break;
                    case StrCode.ERROR_CONNECT_READ_FAILURE:
                        break;
                    case StrCode.ERROR_DEVICE_LOGIN_FINISHED:
                        break;
                    default:
                        break;
                }
                // Success and the silent codes leave strResult empty, so no box appears for them.
                if (!string.IsNullOrEmpty(strResult))
                    DialogHelper.MsgBoxHelper(LanguageString.Language.StrTip[LanguageString.Language.Code], strResult);
            }
        }
        private void DevManager_GetDeviceListed(object sender, NetEventArgs e)
        {
            if (_isLogining)
            {
                // On a write failure it returns before the flag is cleared, so _isLogining stays
                // true.
                if (e.Result == StrCode.ERROR_CONNECT_WRITE_FAILURE)
                {
                    DialogHelper.MsgBoxHelper(LanguageString.Language.StrLogin[LanguageString.Language.Code], LanguageString.Language.StrConnectTimeOut[LanguageString.Language.Code]);
                    return;
                }
                // The device list is refreshed before searching it for the typed address.
                DevManager.Refresh(BasicConfig.ModuleInfo.TopoKey);
                // Matches by exact string, so the combo text must equal the device IP's ToString
                // form.
                _dev = DevManager.AvableDevices.Find(d => d.Ip.ToString() == this.com_address.Text);//选择IP地址对应的设备
                if (_dev != null)
                    DevManager.LoginOn(_dev, this.com_user.Text, this.txt_password.Password);
                // Cleared after one attempt, so later list events do not start another login.
                _isLogining = false;
            }
        }
        /// <summary>
        /// 刷新dev
        /// </summary>
        public void UpdateDevList()
        {
            // The list is cleared first, so each call rebuilds it from the devices'
            // main-controller IPs.
            this.com_address.Items.Clear();
            if (DevManager.AvableDevices != null)
            {
                foreach (LogicDevice dev in DevManager.AvableDevices)
                {
                    com_address.Items.Add(dev.DevInfo.MainCtrlInfo.netcfginfo.Ip.ToString());
                }
            }
        }
        /// <summary>
        /// 显示当前连接设备Ip
        /// </summary>
        public void ShowIp(LogicDevice device)
        {
            // Acts only when the device is still listed with both the same IP and the same serial
            // number. It then selects the matching address, records the device and loads its
            // users.
            if (device != null && DevManager.AvableDevices.Find(d => d.Ip.Equals(device.Ip) && d.DeviceSerialNo.Equals(device.DeviceSerialNo)) != null)
            {
                for (int i = 0; i < this.com_address.Items.Count; i++)
                {
                    if (this.com_address.Items[i].ToString().Equals(device.Ip.ToString()))
                    {
                        this.com_address.SelectedIndex = i;
                        break;
                    }
                }
                this._curlogdev = device;
                UpdateUserList(_curlogdev.Ip.ToString());
            }
        }
        //刷新用户名列表
        private void UpdateUserList(string ipAddr)
        {
            // Fields are reset first, so an address with no remembered users ends with an empty
            // user list, empty password and unchecked box.
            this.com_user.Items.Clear();
            this.txt_password.Clear();
            this.checkBox1.IsChecked = false;
            if (DevManager.AvableDevices != null)
            {
                LogicDevice dev = DevManager.AvableDevices.Find(d => d.Ip.ToString() == ipAddr);
                if (dev != null)
                {

                    string strMac = BitConverter.ToString(dev.DevInfo.MainCtrlInfo.netcfginfo.ncMac);
                    if (DeviceConfig.RememberPwd != null)
                        if (DeviceConfig.RememberPwd.ContainsKey(strMac))
                        {
                            // The entry is looked up by the MAC string format that SavePwd uses,
                            // so both methods must build the key the same way.
                            _userList = DeviceConfig.RememberPwd[strMac];
                            foreach (LoginUserInfo userInfo in _userList)
                            {
                                if (!string.IsNullOrEmpty(userInfo.Name))
                                    this.com_user.Items.Add(userInfo.Name);
                            }
                        }
                    // The first remembered user is selected and its password filled in
                    // automatically.
                    if (this.com_user.Items.Count > 0)
                    {
                        this.com_user.SelectedIndex = 0;
                        UpdatePassWord(com_user.Text);
                    }
                }
            }
        }
        // 刷新密码
        private void UpdatePassWord(string userName)
        {
            // An unknown name clears the password and unchecks the box. A known name decrypts its
            // stored password with the same key SavePwd uses and checks the box.
            int index = _userList.FindIndex(d => d.Name == userName);
            if (index < 0)
            {
                this.txt_password.Password = string.Empty;
                this.checkBox1.IsChecked = false;
                return;
            }
            txt_password.Password = DEScrypt.Decrypt(_userList[index].Pwd, "YOUR_KEY");

            this.checkBox1.IsChecked = true;
        }
        /// <summary>
        /// Public so the caller can reapply captions after the language changes; each string table
        /// is indexed by the current Language.Code.
        /// </summary>
        public void LanguageChanged()
        {
            lbl_ipAddress.Content = LanguageString.Language.StrIpAddress[LanguageString.Language.Code];
            lbl_tip.Content = LanguageString.Language.StrUserLogin[LanguageString.Language.Code];
            lbl_user.Content = LanguageString.Language.StrUserName[LanguageString.Language.Code];
            lbl_password.Content = LanguageString.Language.StrPwd[LanguageString.Language.Code];
            checkBox1.Content = LanguageString.Language.StrRememberPwd[LanguageString.Language.Code];
            btn_login.Content = LanguageString.Language.StrLogin[LanguageString.Language.Code];
        }
        #endregion
    }
}
