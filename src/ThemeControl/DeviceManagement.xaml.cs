/*
 * Shows and edits the current device's name and network settings, and can ask the device to reset.
 * The constructor localises the labels, subscribes to the DevManager events and then loads the
 * alias and requests the network config. The reply arrives through GetNetCfged, which fills the
 * address boxes and records the _old* baseline values. Apply compares the boxes against that
 * baseline: it sends a rename only when the name differs, and a new config only when an address
 * differs and NetHelper accepts it. Results come back through SetAliased and SetNetCfged, and
 * UnBindEvent detaches these handlers from DevManager.
 */
using Tiger.bas.Core;
using static Tiger.bas.Core.Protocal;
using Tiger.bas.Helper;
using Tiger.bas.Manager;
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using VelteTor.Dialogs;
using VelteTor.LanguageString;

namespace VelteTor.ThemeControl
{
    public partial class DeviceManagement : UserControl
    {
        /// <summary>
        /// Baseline values that Btn_apply_Click compares the boxes against to decide what to send;
        /// they stay empty until the first GetNetCfged reply, so a non-empty address typed before
        /// then counts as a change.
        /// </summary>
        private  string _oldGateway="";
        private  string _oldIp="";
        private  string _oldMask="";
        private  string _oldName="";

       public NetCfgInfo NetcfgInfo;

        public DeviceManagement()
        {
            InitializeComponent();
            LanguageChanged();
            // Handlers are subscribed before Loaddata calls GetNetConfig, so a GetNetCfged raised
            // for that request finds DevManager_GetNetCfged attached.
            InitEventHandle();
            Loaddata();         
        }
        /// <summary>
        /// 初始化一些设备数据
        /// </summary>
        private void Loaddata()
        {
            if (DevManager.CurrentDevice != null)
            {
                // Round-trips the alias through UTF-8 to turn each line-feed byte (10) into a
                // space (32); multi-byte UTF-8 sequences never contain byte 10, so other
                // characters are kept.
                byte[] tempbytes = System.Text.Encoding.UTF8.GetBytes(DevManager.CurrentDevice.DevInfo.MainCtrlInfo.MainCtrlAlias);
                for (int i = 0; i < tempbytes.Length; i++)
                {
                    if (tempbytes[i] == 10)
                    {
                        tempbytes[i] = 32;
                    }
                }
                string curAlias=System.Text.Encoding.UTF8.GetString(tempbytes);
                // TrimEnd with an empty array strips trailing whitespace, then ReplaceEndChar cuts
                // at the first NUL; e.g. "Gate\0\0 " becomes "Gate\0\0" and then "Gate".
                var name = ReplaceEndChar(curAlias.TrimEnd(new char[0]).ToString());
                _dNameBox.Text = name;
                // Stored after the same cleaning used in Apply, so an untouched name is not sent
                // again as a rename.
                _oldName = name;
                // Only sends the request; the boxes are filled later by DevManager_GetNetCfged.
                DevManager.GetNetConfig();
            }
            
        }

        public void UnBindEvent()
        {
            // Removes the three DevManager subscriptions made in InitEventHandle; the button Click
            // handlers are not detached here.
            DevManager.GetNetCfged -= new EventHandler<NetEventArgs>(DevManager_GetNetCfged);
            DevManager.SetNetCfged -= new EventHandler<NetEventArgs>(DevManager_SetNetCfged);
            DevManager.SetAliased-= new EventHandler<NetEventArgs>(SetAliased_Handle);
        }

        private void InitEventHandle()
        {
            DevManager.GetNetCfged += new EventHandler<NetEventArgs>(DevManager_GetNetCfged);
            DevManager.SetNetCfged += new EventHandler<NetEventArgs>(DevManager_SetNetCfged);
            DevManager.SetAliased += new EventHandler<NetEventArgs>(SetAliased_Handle);
            btn_apply.Click += new RoutedEventHandler(Btn_apply_Click);
            btn_reboot.Click += new RoutedEventHandler(Btn_reboot_Click);
        }

        private void Btn_reboot_Click(object sender, RoutedEventArgs e)
        {
            if (DevManager.CurrentDevice != null)
            {
                // Sends a system-reset request to the current device's IP; without a current
                // device nothing is sent.
                Protocal.SendData(DevManager.CurrentDevice.Ip, 0, EInfoType.InfoSystemReset, 0);
            }
        }
        /// <summary>
        /// 截断字符串末尾字符
        /// </summary>
        private  string ReplaceEndChar(string str)
        {
            // Keeps only the text before the first NUL; with no NUL (index -1) or a NUL at
            // position 0 the string is returned unchanged.
            var index=str.IndexOf('\0');
            if(index>0)
            str = str.Substring(0, index );
            return str;
        }
        private void Btn_apply_Click(object sender, RoutedEventArgs e)
        {
            string ip = ipTextBoxEx_IP.Text;
            string _mask = ipTextBoxEx_Mask.Text;
            string _gateway = ipTextBoxEx_Gateway.Text;
            
            // True when any of gateway, mask or IP differs from its baseline; e.g. only the mask
            // edited gives !(true && false) || false = true.
            bool isChanged = !(_oldGateway.Equals(_gateway) && _oldMask.Equals(_mask)) || !_oldIp.Equals(ip);
            if (DevManager.CurrentDevice != null)
            {
                var devName = ReplaceEndChar(_dNameBox.Text.TrimEnd(new char[0]).ToString());

                // An empty name ends the whole apply, so any address change is not sent either.
                if (devName.Equals(string.Empty))
                {
                    return;
                }

                // A rename disables Apply until SetAliased_Handle runs.
                btn_apply.IsEnabled = _oldName.Equals(devName);
                if (!_oldName.Equals(devName))
                    Protocal.ModifyDevName(DevManager.CurrentDevice.Ip, devName);
            }

            // The address check runs whether or not a rename was just sent.
            if (!isChanged)
                return;
            int resultCode = NetHelper.IsValidIp(ip, _mask, _gateway);
            string[] strErrorMsag = { 
                                        LanguageString.Language.NetCfgErrorMsg1[LanguageString.Language.Code], 
                                        LanguageString.Language.NetCfgErrorMsg2[LanguageString.Language.Code], 
                                        LanguageString.Language.NetCfgErrorMsg3[LanguageString.Language.Code], 
                                        LanguageString.Language.NetCfgErrorMsg4[LanguageString.Language.Code], 
                                        LanguageString.Language.NetCfgErrorMsg5[LanguageString.Language.Code], 
                                        LanguageString.Language.NetCfgErrorMsg6[LanguageString.Language.Code], 
                                        LanguageString.Language.NetCfgErrorMsg7[LanguageString.Language.Code], 
                                        LanguageString.Language.NetCfgErrorMsg8[LanguageString.Language.Code] };
            // Zero means valid; codes 1 to 8 show the localized message at index resultCode - 1
            // (e.g. code 3 shows NetCfgErrorMsg3), and codes above 8 show nothing.
            if (resultCode != 0)
            {
                if (resultCode <= 8)
                    DialogHelper.MsgBoxHelper(LanguageString.Language.StrNetCfg[LanguageString.Language.Code], strErrorMsag[resultCode - 1]);
            }
            else
            {
                // Addresses travel as their ASCII text, the same form DevManager_GetNetCfged
                // decodes.
                byte[] saIP = Encoding.ASCII.GetBytes(ip);
                byte[] saNetMask = Encoding.ASCII.GetBytes(_mask);
                byte[] saGateway = Encoding.ASCII.GetBytes(_gateway);
                NetCfgInfo netCfg = new NetCfgInfo(saIP, saNetMask, saGateway);
                DevManager.SetNetConfig(netCfg);
            }   
        }


        void SetAliased_Handle(object sender, NetEventArgs e)
        {
            // Re-enables Apply after the rename reply without checking its result.
            btn_apply.IsEnabled = true;
        }
        void DevManager_SetNetCfged(object sender, NetEventArgs e)
        {
            // Only StrCode.Success gives the success text; every other result shows the failure
            // text.
            string strResult = e.Result==StrCode.Success?LanguageString.Language.StrSetNetCfgSuccess[LanguageString.Language.Code]:LanguageString.Language.StrSetNetCfgFailure[LanguageString.Language.Code];

            DialogHelper.MsgBoxHelper(LanguageString.Language.StrDevManagement[LanguageString.Language.Code], strResult);
        }
        void DevManager_GetNetCfged(object sender, NetEventArgs e)
        {
            NetCfgInfo netCfg = (NetCfgInfo)e.Obj;
            // Each baseline copies the box text right after it is set, so Apply compares against
            // exactly what was displayed.
            ipTextBoxEx_IP.Text = Encoding.ASCII.GetString(netCfg.ncIP).Trim();
            this._oldIp = ipTextBoxEx_IP.Text;
            ipTextBoxEx_Mask.Text = Encoding.ASCII.GetString(netCfg.ncNetMask);
            this._oldMask = ipTextBoxEx_Mask.Text;
            ipTextBoxEx_Gateway.Text = Encoding.ASCII.GetString(netCfg.ncGateWay).Trim();
            this._oldGateway = ipTextBoxEx_Gateway.Text;
        }

        public void LanguageChanged()
        {
            // Reads Language.Code on every call, so calling this again relabels the control in the
            // current language.
            btn_reboot.Content = LanguageString.Language.StrReboot[LanguageString.Language.Code];
            lbl_gateway.Content = LanguageString.Language.StrGateway[LanguageString.Language.Code];
            lbl_ipadd.Content = LanguageString.Language.StrIpAddress[LanguageString.Language.Code];
            lbl_subnet.Content = LanguageString.Language.StrSubnet[LanguageString.Language.Code];
            lbl_devName.Content = LanguageString.Language.StrDeviceName[LanguageString.Language.Code];
            btn_apply.Content = LanguageString.Language.StrApply[LanguageString.Language.Code];
        }
    }
}
