/*
 * Provides the user-management panel: it lists the device's user slots as rows, fills an edit form
 * from the selected row, and sends add, edit and delete requests through DevManager.UserParam. The
 * constructor disables the buttons and requests the user list, and the GetUsered reply rebuilds
 * the rows. Selecting a row decides which fields and buttons are enabled, based on the logged-in
 * user's rights and the row's type. A SetUsered reply updates the logged-in user when that user's
 * own record was modified, requests the list again and drops the device's remembered password.
 * UnBindEvent detaches the static DevManager handlers and belongs with closing the panel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using static Tiger.bas.Core.Protocal;
using Tiger.bas.Core.SubDevice;
using Tiger.bas.Helper;
using Tiger.bas.Manager;
using VelteTor.Configuration;
using VelteTor.Dialogs;
using VelteTor.LanguageString;

namespace VelteTor.ThemeControl
{
    /// <summary>
    /// UserSetting.xaml 的交互逻辑
    /// </summary>
    public partial class UserSetting : UserControl
    {
        /// <summary>
        /// Name entered for the latest edit request, written just before the request is sent.
        /// </summary>
        private string _newUserName;
        /// <summary>
        /// Latest user array from DevManager.UserParam.Users, replaced on each GetUsered reply;
        /// null until the first reply arrives.
        /// </summary>
        private UserInfo_t[] _userInfos;
        /// <summary>
        /// Row controls built from _userInfos in the same order, used to move the selection
        /// highlight.
        /// </summary>
        private List<UserRecord> Users = new List<UserRecord>();
        /// <summary>
        /// Row last clicked; null until a row is selected, which the delete handler checks before
        /// acting.
        /// </summary>
        private UserRecord CurrUser;
        public UserSetting()
        {
            this.InitializeComponent();
            this.LanguageChanged();
            this.initEventHandle();
            // Buttons stay disabled until a row is selected, because the handlers and
            // User_SelectedChanged decide what they may act on.
            this.btn_add.IsEnabled = false;
            this.btn_delete.IsEnabled = false;
            this.btn_modify.IsEnabled = false;
            // The reply arrives through UserInfoManager_GetUsered, which initEventHandle has
            // already bound, so the rows fill in asynchronously.
            DevManager.UserParam.GetAllUser();
        }

        /// <summary>
        /// 便于GC回收,界面关闭时解绑
        /// </summary>
        public void UnBindEvent()
        {
            DevManager.GetUsered -= new EventHandler<NetEventArgs>(this.UserInfoManager_GetUsered);
            DevManager.SetUsered -= new EventHandler<NetEventArgs>(this.UserInfoManager_SetUsered);
        }
        #region 私有方法

        /// <summary>
        /// 事件绑定
        /// </summary>
        private void initEventHandle()
        {
            this.btn_add.Click += new RoutedEventHandler(this.Btn_add_Click);
            this.btn_delete.Click += new RoutedEventHandler(this.Btn_delete_Click);
            this.btn_modify.Click += new RoutedEventHandler(this.Btn_modify_Click);
            // DevManager events are static, so these subscriptions outlive the control until
            // UnBindEvent removes them.
            DevManager.GetUsered += new EventHandler<NetEventArgs>(this.UserInfoManager_GetUsered);
            DevManager.SetUsered += new EventHandler<NetEventArgs>(this.UserInfoManager_SetUsered);
        }

        /// <summary>
        /// 用户信息设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserInfoManager_SetUsered(object sender, NetEventArgs e)
        {
            // On failure only a message is shown and the list is not requested again, so the rows
            // keep their pre-change data.
            if (e.Result == StrCode.Failed)
            {
                DialogHelper.MsgBoxHelper(LanguageString.Language.StrUserSet[LanguageString.Language.Code], LanguageString.Language.StrModifyUserFailed[LanguageString.Language.Code]);
                return;
            }

            #region 修改成功

            // e.Obj carries the kind of change together with the old and the new user record.
            UserSet_t setInfo = (UserSet_t)e.Obj;

            UserInfo_t newInfo = setInfo.NewUser;
            UserInfo_t oldInfo = setInfo.OldUser;

            #region 更改当前登录用户

            // Only a modify of the logged-in user's own record updates DevManager.CurrentUser; the
            // edited copy is assigned back through the property so the new name, password and type
            // take effect.
            if (setInfo.Type == UserSet_e.modify && oldInfo.Name == DevManager.CurrentUser.Name)
            {
                tagUserInfo userinfo = DevManager.CurrentUser;
                userinfo.Name = newInfo.Name;
                userinfo.pwd = newInfo.pwd;
                userinfo.UserType = newInfo.UserType;
                DevManager.CurrentUser = userinfo;
            } 
            #endregion

            // Requesting the list again makes the rows reflect any add, delete or edit, including
            // the renamed logged-in user.
            DevManager.UserParam.GetAllUser();

            //清除记住密码功能的密码记录
            if (DevManager.CurrentDevice != null)
            {
                // The remembered-password entry is keyed by the MAC bytes formatted by
                // BitConverter.ToString, e.g. bytes 0x00 and 0x1A give "00-1A"; after any
                // successful change the entry is removed and the file saved again.
                string key = BitConverter.ToString(DevManager.CurrentDevice.DevInfo.MainCtrlInfo.netcfginfo.ncMac);
                if (DeviceConfig.RememberPwd.ContainsKey(key))
                {
                    DeviceConfig.RememberPwd.Remove(key);
                    ConfigFile.SaveRemConfig(DeviceConfig.RememberPwd, DeviceConfig.RbrPwdFileName);
                }
            }

            // Only a modify shows a success message; add and delete report nothing, and the
            // refreshed list is the only feedback.
            if (setInfo.Type == UserSet_e.modify)
            {
                DialogHelper.MsgBoxHelper(LanguageString.Language.StrUserSet[LanguageString.Language.Code], LanguageString.Language.StrModifySuccess[LanguageString.Language.Code]); 
            }
            #endregion
        }

        /// <summary>
        /// 获取用户信息事件处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserInfoManager_GetUsered(object sender, NetEventArgs e)
        {

            this._userInfos = DevManager.UserParam.Users;
            // A null array leaves the existing rows untouched.
            if (this._userInfos==null)
            {
                return;
            }
            // Both the record list and the panel are cleared so the rows are rebuilt from scratch,
            // with 1-based positions as row ids.
            this.Users.Clear();
            this.pnl_user.Children.Clear();
            for (int i = 0; i < this._userInfos.Length; i++)
            {
                string userName = this._userInfos[i].Name;
                string pwd = this._userInfos[i].pwd;                
                // Type code: 1 for Admin, 0 for normal user or Developer, and -1 for an empty name
                // or any other type; rows with an empty name act as free slots, where selection
                // enables only Add.
                int type = -1;
                if (!string.IsNullOrEmpty(userName))
                {
                    if (this._userInfos[i].UserType == eUserType.Admin)
                    {
                        type = 1;
                    }
                    else if (this._userInfos[i].UserType == eUserType.NomalUser || this._userInfos[i].UserType == eUserType.Developer)
                    {
                        type = 0;
                    }
                }

                UserRecord user = this.GetUser((i + 1).ToString(), userName, pwd, type);
                Users.Add(user);
                // The last row drops its bottom border unless it is the only row, e.g. with 3
                // users the row at i = 2 has none, while a single row at i = 0 keeps it.
                if (i + 1 == this._userInfos.Length && i != 0)
                {
                    user.IsDrawBottomBorder = false;
                }
                this.pnl_user.Children.Add(user);
            }
        }

        /// <summary>
        /// 修改用户信息按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_modify_Click(object sender, RoutedEventArgs e)
        {
            // Trim makes whitespace-only input fail here, while CheckInput rejects only strictly
            // empty text.
            if (this.txt_user.Text.Trim().Equals(string.Empty) || this.txt_pwd.Password.Trim().Equals(string.Empty))
            {
                DialogHelper.MsgBoxHelper(LanguageString.Language.StrUserSet[LanguageString.Language.Code], LanguageString.Language.StrUserNameorPassWordIsNull[LanguageString.Language.Code]);
                return;
            }

            // CheckInput also limits name and password to 15 UTF-8 bytes each.
            if (!this.CheckInput())
            {
                return;
            }

            // While disconnected the click does nothing and shows no message.
            if (DevManager.ConnState)
            {
                string oldName = this.CurrUser.UserName;
                // The old record is found by the selected row's name; the check below treats a
                // null UserName as no matching entry and stops.
                UserInfo_t OldInfo = this._userInfos.FirstOrDefault(info => info.Name == oldName);

                if (OldInfo.UserName == null)//原用户不存在
                {
                    return;
                }

                UserInfo_t newInfo = new UserInfo_t
                {
                    Name = this.txt_user.Text,
                    pwd = this.txt_pwd.Password,
                };
                // Combo index 0 means Admin and 1 means normal user, the reverse of the row type
                // codes (1 admin, 0 normal); any other index leaves UserType at its default.
                if (this.com_type.SelectedIndex == 1)
                {
                    newInfo.UserType = eUserType.NomalUser;
                }
                else if (this.com_type.SelectedIndex == 0)
                {
                    newInfo.UserType = eUserType.Admin;
                }


                // When name, password and type are all unchanged, no request is sent.
                if (OldInfo.Name == newInfo.Name && OldInfo.pwd == newInfo.pwd && OldInfo.UserType == newInfo.UserType)
                {
                    return;
                }

                this._newUserName = newInfo.Name;
                // The outcome comes back through UserInfoManager_SetUsered, which reports failure
                // or refreshes the list.
                DevManager.UserParam.EditUser(OldInfo, newInfo);
            }            
        }

        /// <summary>
        /// 删除按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_delete_Click(object sender, RoutedEventArgs e)
        {
            // Nothing happens without a selected row, a matching entry with a non-null UserName,
            // and a connection; success is handled by the SetUsered reply, which requests the list
            // again.
            if (this.CurrUser != null)
            {
                string name = this.CurrUser.UserName;
                UserInfo_t info = this._userInfos.FirstOrDefault(i => i.Name == name);
                if (info.UserName != null && DevManager.ConnState)
                {
                    DevManager.UserParam.RemoveUser(info);
                }                
            }           
        }

        /// <summary>
        /// 添加按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_add_Click(object sender, RoutedEventArgs e)
        {
            if (this.txt_user.Text.Trim().Equals(string.Empty) || this.txt_pwd.Password.Trim().Equals(string.Empty))
            {
                DialogHelper.MsgBoxHelper(LanguageString.Language.StrUserSet[LanguageString.Language.Code], LanguageString.Language.StrUserNameorPassWordIsNull[LanguageString.Language.Code]);
                return;
            }
            if (!this.CheckInput())
            {
                return;
            }
            // Duplicates are found by exact, case-sensitive comparison with each Name in
            // _userInfos.
            if (this.CheckRepeatUser(this.txt_user.Text))
            {
                DialogHelper.MsgBoxHelper(LanguageString.Language.StrUserSet[LanguageString.Language.Code], LanguageString.Language.StrAddRepeatUserFailed[LanguageString.Language.Code]);
                return;
            }
            // A negative index means no type was chosen, which the add rejects before contacting
            // the device.
            if (this.com_type.SelectedIndex < 0)
            {
                DialogHelper.MsgBoxHelper(LanguageString.Language.StrUserSet[LanguageString.Language.Code], LanguageString.Language.StrUncheckUserType[LanguageString.Language.Code]);
                return;
            }
            if (DevManager.ConnState)
            {
                UserInfo_t info = new UserInfo_t
                {
                    Name = this.txt_user.Text,
                    pwd = this.txt_pwd.Password,
                };
                // Same index mapping as in the modify handler: 0 is Admin and 1 is normal user.
                if (this.com_type.SelectedIndex == 1)
                {
                    info.UserType = eUserType.NomalUser;
                }
                else if (this.com_type.SelectedIndex == 0)
                {
                    info.UserType = eUserType.Admin;
                }
                                
                DevManager.UserParam.AddUser(info);
            }            
        }

        /// <summary>
        /// 改变了界面语言
        /// </summary>
        public void LanguageChanged()
        {
            // Any type other than Admin is labelled as a plain user; the constructor calls this
            // before binding events, and it can be called again to relabel the panel.
            this.lbl_userName.Content = DevManager.CurrentUser.Name;
            this.lbl_type.Content = DevManager.CurrentUser.UserType == eUserType.Admin
                                        ? LanguageString.Language.StrAdmin[LanguageString.Language.Code]
                                        : LanguageString.Language.StrUser[LanguageString.Language.Code];
            this.lbl_currUser.Content = LanguageString.Language.StrCurrLogin[LanguageString.Language.Code] + ":";
            this.lbl_user.Content = LanguageString.Language.StrUserName[LanguageString.Language.Code];
            this.lbl_pwd.Content = LanguageString.Language.StrPwd[LanguageString.Language.Code];
            this.lbl_userName2.Content = LanguageString.Language.StrUserName[LanguageString.Language.Code];
            this.lbl_userType.Content = LanguageString.Language.StrUserType[LanguageString.Language.Code];
            this.lbl_userType2.Content = LanguageString.Language.StrUserType[LanguageString.Language.Code];
            this.lbl_userType3.Content = LanguageString.Language.StrUserType[LanguageString.Language.Code] + ":";
            this.btn_add.Content = LanguageString.Language.StrAdd[LanguageString.Language.Code];
            this.btn_modify.Content = LanguageString.Language.StrModify[LanguageString.Language.Code];
            this.btn_delete.Content = LanguageString.Language.StrDelete[LanguageString.Language.Code];
            this.item_admin.Content = LanguageString.Language.StrAdmin[LanguageString.Language.Code];
            this.item_user.Content = LanguageString.Language.StrUser[LanguageString.Language.Code];
        }

        /// <summary>
        /// 获取某一用户
        /// </summary>
        /// <param name="id"></param>
        /// <param name="username"></param>
        /// <param name="pwd"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public UserRecord GetUser(string id, string username, string pwd, int type)
        {
            // Every row gets the same selection handler and a fixed height of 26.
            UserRecord record = new UserRecord(id, username, pwd, type){Height =26};
            record.SelectedChanged += new EventHandler(this.User_SelectedChanged);
            return record;           
        }

        /// <summary>
        /// 添加时检查名字是否重复
        /// </summary>
        /// <param name="name">输入的用户名</param>
        /// <returns></returns>
        private bool CheckRepeatUser(string name) 
        {
            // Throws no match for an empty array; returns true on the first equal Name.
            foreach (UserInfo_t info in this._userInfos)
            {
                if (info.Name==name)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 检查输入的合法性
        /// </summary>
        /// <returns></returns>
        private bool CheckInput() 
        {
            // Only strictly empty strings fail here; length is then measured in UTF-8 bytes, not
            // characters.
            if (this.txt_user.Text =="" || this.txt_pwd.Password =="")
            {
                DialogHelper.MsgBoxHelper(LanguageString.Language.StrUserSet[LanguageString.Language.Code], LanguageString.Language.StrUserNameorPassWordIsNull[LanguageString.Language.Code]);
                return false;
            }
            // Limit is 15 bytes: "admin" uses 5, while CJK characters take 3 bytes each, so five
            // fit (15) and six (18) are rejected.
            if (this.StrLength(this.txt_user.Text) > 15)
            {
                DialogHelper.MsgBoxHelper(LanguageString.Language.StrUserSet[LanguageString.Language.Code], LanguageString.Language.StrUserNameOutOfLenth[LanguageString.Language.Code]);
                this.txt_user.Focus();
                return false;
            }
            if (this.StrLength(this.txt_pwd.Password) > 15)
            {
                DialogHelper.MsgBoxHelper(LanguageString.Language.StrUserSet[LanguageString.Language.Code], LanguageString.Language.StrPwdOutOfLenth[LanguageString.Language.Code]);
                this.txt_pwd.Focus();
                return false;
            }
            return true;
        }
        /// <summary>
        /// Returns the UTF-8 byte count, so multi-byte characters count more than once.
        /// </summary>
        private int StrLength(string str)
        {   
            //将字符串转换成byte[]
            byte[] b = System.Text.Encoding.UTF8.GetBytes(str); 
            return b.Length;
        }

        /// <summary>
        /// 用户选中项改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void User_SelectedChanged(object sender, EventArgs e)
        {
            // The clicked row becomes current, and the highlight moves by comparing row ids.
            this.CurrUser = (UserRecord)sender;
            foreach (UserRecord item in Users)
            {
                item.IsSelected = this.CurrUser.ID == item.ID;
            }

            // Full rights require the logged-in name to be exactly "admin" (case-sensitive) with
            // the Admin type.
            bool ifAdminUser = DevManager.CurrentUser.Name.Equals("admin") && DevManager.CurrentUser.UserType == eUserType.Admin;

            if (ifAdminUser)
            {
                // When "admin" selects its own row, only the password can change: name and type
                // are locked, the type shows Admin, and Add and Delete are disabled.
                if (this.CurrUser.UserName.Equals(DevManager.CurrentUser.Name))
                {
                    this.com_type.IsEnabled = false;
                    this.txt_user.IsEnabled = false;
                    this.com_type.SelectedIndex = 0;
                    this.txt_user.Text = this.CurrUser.UserName;
                    this.txt_pwd.Password = this.CurrUser.Password;
                    this.btn_add.IsEnabled = false;
                    this.btn_delete.IsEnabled = false;
                    this.btn_modify.IsEnabled = true; 
                }
                else
                {
                    // For any other row, an empty-name slot enables only Add, while a filled row
                    // enables Delete and Modify.
                    this.com_type.IsEnabled = true;
                    this.txt_user.IsEnabled = true;
                    // Row type 0 selects combo index 1, type 1 selects index 0, and -1 clears the
                    // selection.
                    if (this.CurrUser.UserType == 0)
                    {
                        this.com_type.SelectedIndex = 1;
                    }
                    else if (this.CurrUser.UserType == 1)
                    {
                        this.com_type.SelectedIndex = 0;
                    }
                    else
                    {
                        this.com_type.SelectedIndex = -1;
                    }
                    this.txt_user.Text = this.CurrUser.UserName;
                    this.txt_pwd.Password = this.CurrUser.Password;
                    this.btn_add.IsEnabled = string.IsNullOrEmpty(this.CurrUser.UserName);
                    this.btn_delete.IsEnabled = !string.IsNullOrEmpty(this.CurrUser.UserName);
                    this.btn_modify.IsEnabled = !string.IsNullOrEmpty(this.CurrUser.UserName);               
                }
            }
            else
            {
                // For other logged-in users, admin rows keep name and type locked, while normal
                // rows and empty slots stay editable.
                this.txt_user.IsEnabled = this.CurrUser.UserType != 1;
                this.com_type.IsEnabled = this.CurrUser.UserType != 1;
                if (this.CurrUser.UserType == 0)
                {
                    this.com_type.SelectedIndex = 1;
                }
                else if (this.CurrUser.UserType == 1)
                {
                    this.com_type.SelectedIndex = 0;
                }
                else
                {
                    this.com_type.SelectedIndex = -1;
                }
                this.txt_user.Text = this.CurrUser.UserName;
                this.txt_pwd.Password = this.CurrUser.Password;
                // Per row type: admin rows allow only Modify, normal rows allow Delete and Modify,
                // and empty slots allow only Add.
                if (this.CurrUser.UserType == 1)
                {
                    this.btn_add.IsEnabled = false;
                    this.btn_delete.IsEnabled = false;
                    this.btn_modify.IsEnabled = true;
                }
                else if (this.CurrUser.UserType == 0)
                {
                    this.btn_add.IsEnabled = false;
                    this.btn_delete.IsEnabled = true;
                    this.btn_modify.IsEnabled = true;
                }
                else
                {
                    this.btn_add.IsEnabled = true;
                    this.btn_delete.IsEnabled = false;
                    this.btn_modify.IsEnabled = false;
                }
            }
        }
        #endregion               
    }
}
