/*
 * Lets the user edit a device's IP address, subnet mask and gateway, and sends the change with
 * admin credentials. The constructor fills the text boxes from the given LogicDevice and keeps its
 * MAC address. Apply checks the three fields, builds a network config holding that MAC plus the
 * typed user name and password, packs it to bytes and hands it to DevManager. The dialog then
 * closes. Labels come from the language tables for the current Language.Code.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using Tiger.bas;
using Tiger.bas.Core;
using static Tiger.bas.Core.Protocal;
using Tiger.bas.Core.SubDevice;
using Tiger.bas.Helper;
using Tiger.bas.Manager;
using VelteTor.CustomControl;
using VelteTor.LanguageString;
using MessageBox = System.Windows.MessageBox;

namespace VelteTor.Dialogs
{
    /// <summary>
    /// 网络配置对话框
    /// </summary>
    public partial class NetworkSet : winbase
    {
        /// <summary>
        /// MAC地址
        /// </summary>
        private readonly byte[] _macAddr = new byte[8];

        /// <summary>
        /// logic device object
        /// </summary>
        private LogicDevice _dev;

        /// <summary>
        /// login or not
        /// </summary>
        private bool _isLogining;

        /// <summary>
        /// NetworkSet
        /// </summary>
        /// <param name="device">网络操作对象</param>
        public NetworkSet(LogicDevice device)
        {
            InitializeComponent();
            initEventHandle();
            _dev = device;
            // Seeds the fields with the device's current settings, so Apply with no edits resends
            // them as they are.
            txt_ip.Text = device.DevInfo.ip.ToString();
            txt_mask.Text = device.Mask.ToString();
            // The gateway is held as raw bytes and decoded with the system default encoding, while
            // Apply encodes it back as ASCII.
            txt_gateway.Text = Encoding.Default.GetString(device.DevInfo.MainCtrlInfo.netcfginfo.ncGateWay);
            // The MAC is kept here and copied into the outgoing config in Apply. The dialog has no
            // field to edit it.
            Array.Copy(device.DevInfo.MainCtrlInfo.netcfginfo.ncMac, _macAddr, device.DevInfo.MainCtrlInfo.netcfginfo.ncMac.Length);
            LanguageChanged();
        }

        /// <summary>
        /// 事件处理
        /// </summary>
        private void initEventHandle()
        {
            btnClose.Click += new RoutedEventHandler(Btn_close_Click);
            btn_apply.Click += new RoutedEventHandler(Btn_apply_Click);
        }

        /// <summary>
        /// 网络配置
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs" /> instance containing the event data.</param>
        private void Btn_apply_Click(object sender, RoutedEventArgs e)
        {
            // A nonzero result is treated as an error code.
            var err = NetHelper.IsValidIp(txt_ip.Text, txt_mask.Text, txt_gateway.Text);
            var msg = new[]
                          {
                              LanguageString.Language.NetCfgErrorMsg1[LanguageString.Language.Code],
                              LanguageString.Language.NetCfgErrorMsg2[LanguageString.Language.Code],
                              LanguageString.Language.NetCfgErrorMsg3[LanguageString.Language.Code],
                              LanguageString.Language.NetCfgErrorMsg4[LanguageString.Language.Code],
                              LanguageString.Language.NetCfgErrorMsg5[LanguageString.Language.Code],
                              LanguageString.Language.NetCfgErrorMsg6[LanguageString.Language.Code],
                              LanguageString.Language.NetCfgErrorMsg7[LanguageString.Language.Code],
                              LanguageString.Language.NetCfgErrorMsg8[LanguageString.Language.Code]
                          };
            if (err != 0)
            {
                // Codes 1 to 8 pick a message by position, so err 3 shows NetCfgErrorMsg3
                // (msg[2]). Any other nonzero code returns with no message and sends nothing.
                if(err <= 8)
                    DialogHelper.MsgBoxHelper(LanguageString.Language.StrNetCfg[LanguageString.Language.Code], msg[err-1]);
                return;
            }
            var ip = Encoding.ASCII.GetBytes(txt_ip.Text);
            var mask = Encoding.ASCII.GetBytes(txt_mask.Text);
            var getway = Encoding.ASCII.GetBytes(txt_gateway.Text);
            var net = new NetCfgInfo(ip, mask, getway);
            // Copies all 8 bytes of the saved buffer into the new config's MAC field.
            Array.Copy(_macAddr, net.ncMac, _macAddr.Length);
            // The credentials are always sent as the Admin user type, whatever account name is
            // typed.
            var modNetInfo = new UserInfo_t(eUserType.Admin, txt_user.Text, txt_pwd.Password);
            var modNetConf = new ModNetConf(net,modNetInfo);
            // The packed ModNetConf is passed with the INFO_OCX_NETCFG type. The dialog closes
            // right after the call returns, and nothing here reads a result.
            DevManager.ModNetConfig(EInfoType.INFO_OCX_NETCFG, DataPack.ToBytes(modNetConf));
            Close();
        }

        /// <summary>
        /// 关闭当前对话框
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs" /> instance containing the event data.</param>
        private void Btn_close_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Public so the labels can be refreshed after the language changes. It is also called once
        /// by the constructor.
        /// </summary>
        public void LanguageChanged()
        {
            lbl_netModify.Content = LanguageString.Language.StrNetCfg[LanguageString.Language.Code];
            lbl_gateway.Content = LanguageString.Language.StrGateway[LanguageString.Language.Code];
            lbl_ipadd.Content = LanguageString.Language.StrIpAddress[LanguageString.Language.Code];
            lbl_pwd.Content = LanguageString.Language.StrPwd[LanguageString.Language.Code];
            lbl_subnet.Content = LanguageString.Language.StrSubnet[LanguageString.Language.Code];
            lbl_username.Content = LanguageString.Language.StrUserName[LanguageString.Language.Code];
            btn_apply.Content = LanguageString.Language.StrApply[LanguageString.Language.Code];
        }
    }
}
