/*
 * Shows and edits one device's serial port settings: baud rate, parity, data bits and stop bits.
 * The constructor fills the combo boxes from fixed lookup arrays and subscribes to
 * DevManager.GetSerialed. Choosing a UART number asks the device for its settings through
 * DevManager.GetSerial. The reply fills SerialInfo and selects the matching combo entries. Every
 * combo change then re-checks whether Apply should be enabled by comparing the selections with the
 * cached entry. Apply and Reset send settings through DevManager.SetSerialInfo, and UnBindEvent
 * detaches the reply handler.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using static Tiger.bas.Core.Protocal;
using Tiger.bas.Manager;

namespace VelteTor.ThemeControl
{
    /// <summary>
    /// SerialSetting.xaml 的交互逻辑
    /// </summary>
    public partial class SerialSetting : UserControl
    {
        /// <summary>
        /// Settings from the last GetSerialed reply, indexed by cmbUARTnum.SelectedIndex. It is
        /// null until the first reply, and ShowSerialInfo, Setbutton_SaveEnabel and reset treat
        /// null as "no data yet".
        /// </summary>
        public SerialInfo[] SerialInfo;
        /// <summary>
        /// Items are added in array order, so com_bandRate.SelectedIndex is a position in this
        /// array; for example, index 5 is 9600. Setbutton_SaveEnabel hard-codes these positions, so
        /// reordering or adding rates must be matched there.
        /// </summary>
        int[] baudRateDic = { 300, 600, 1200, 2400, 4800, 9600, 19200, 38400, 57600, 115200 };
        /// <summary>
        /// 串口数据验证位典 n-none  o-odd e-even
        /// </summary>
        string[] VerifyDic = { "NONE","ODD","EVEN" };
        /// <summary>
        /// com_data index i stands for DataDic[i], so 8 data bits is index 3; com_stop index 0 is 1
        /// stop bit and index 1 is 2.
        /// </summary>
        int[] DataDic = { 5,6,7,8 };
        int[] StopDic = { 1,2 };



        public SerialSetting()
        {
            InitializeComponent();
            // Labels are translated before any data arrives.
            LanguageChanged();
            // Handlers are attached before init, so a selection change made in init already
            // reaches CmbUARTnum_SelectionChanged.
            initEventHandle();
            init();
        }
        void init()
        {
            foreach (int i in baudRateDic)
                com_bandRate.Items.Add(i);
            foreach (string s in VerifyDic)
                com_verify.Items.Add(s);
            foreach (int i in DataDic)
                com_data.Items.Add(i);
            foreach (int i in StopDic)
                com_stop.Items.Add(i);
            // When this changes the selection, it raises SelectionChanged and, with a current
            // device, requests the first read.
            cmbUARTnum.SelectedIndex = 0;
        }
        public void UnBindEvent()
        {
            // Removes the handler attached in initEventHandle; after this, device replies no
            // longer update this control.
            DevManager.GetSerialed-=DevManager_GetSerialed;
        }
        private void initEventHandle()
        {
            btn_apply.Click += Btn_apply_Click;
            btn_reset.Click += Btn_reset_Click;
            DevManager.GetSerialed += DevManager_GetSerialed;
            cmbUARTnum.SelectionChanged += CmbUARTnum_SelectionChanged;
            // Baud rate and parity share one handler; all four combo handlers make the same
            // Apply-button recheck.
            com_bandRate.SelectionChanged += cmbParity_SelectedIndexChanged;
            com_verify.SelectionChanged += cmbParity_SelectedIndexChanged;
            com_data.SelectionChanged += cmbDateBit_SelectedIndexChanged;
            com_stop.SelectionChanged += cmbStopBit_SelectedIndexChanged;
        }

        private void CmbUARTnum_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // With no device, nothing is requested and the combos keep whatever was shown last.
            if(DevManager.CurrentDevice!=null)
                DevManager.GetSerial();
        }


        private void DevManager_GetSerialed(object sender, Tiger.bas.Manager.NetEventArgs e)
        {
            // e.Obj is cast to an array whose elements must all be SerialInfo, because Cast throws
            // on any other element. The whole cache is replaced.
            SerialInfo = ((Array)e.Obj).Cast<SerialInfo>().ToArray();
            ShowSerialInfo(cmbUARTnum.SelectedIndex);
        }

        /// <summary>
        /// Restores 9600 baud, parity 0 (NONE), 8 data bits and 1 stop bit. It edits the cached
        /// entry in place before sending, so it does nothing until SerialInfo holds a device reply.
        /// </summary>
        private void Btn_reset_Click(object sender, RoutedEventArgs e)
        {
            if (SerialInfo == null) return;
            SerialInfo[cmbUARTnum.SelectedIndex].Band = 9600;
            SerialInfo[cmbUARTnum.SelectedIndex].Parity = 0;
            SerialInfo[cmbUARTnum.SelectedIndex].Data = 8;
            SerialInfo[cmbUARTnum.SelectedIndex].Stop = 1;
            DevManager.SetSerialInfo(SerialInfo[cmbUARTnum.SelectedIndex]);
            ShowSerialInfo(cmbUARTnum.SelectedIndex);
        }

        /// <summary>
        /// Reads each setting from the lookup arrays by the selected index rather than from the
        /// item content.
        /// </summary>
        private void Btn_apply_Click(object sender, RoutedEventArgs e)
        {
            uint Band = (uint)Convert.ToInt32(baudRateDic[com_bandRate.SelectedIndex]);
            // Parity is sent as the combo index itself, so NONE, ODD and EVEN become 0, 1 and 2,
            // the same codes ShowSerialInfo maps back.
            byte  Parity = (byte)Convert.ToInt32(com_verify.SelectedIndex);
            byte Data = (byte)Convert.ToInt32(DataDic[com_data.SelectedIndex]);
            byte Stop = (byte)Convert.ToInt32(StopDic[com_stop.SelectedIndex]);
            // The UART number is the cmbUARTnum index, the same index used into SerialInfo.
            SerialInfo SI = new SerialInfo((uint)cmbUARTnum.SelectedIndex, Band, Parity, Data, Stop);
            DevManager.SetSerialInfo(SI);
            // Re-reading makes the GetSerialed reply refresh SerialInfo and the combos, so Apply
            // is re-checked against what the device now reports.
            DevManager.GetSerial();
        }
        /// <summary>
        /// 界面语言修改
        /// </summary>
        public void LanguageChanged()
        {
            // Each string table is indexed by the current language Code.
            lbl_rate.Content =LanguageString.Language.StrBaud[LanguageString.Language.Code];
            lbl_data.Content =LanguageString.Language.StrDataBit[LanguageString.Language.Code];
            lbl_stop.Content =LanguageString.Language.StrStopBit[LanguageString.Language.Code];
            lbl_vaild.Content= LanguageString.Language.StrParityBit[LanguageString.Language.Code];
            lbl_serial.Content= LanguageString.Language.StrSerial[LanguageString.Language.Code];
            btn_reset.Content= LanguageString.Language.StrReset[LanguageString.Language.Code];
            btn_apply.Content= LanguageString.Language.StrApply[LanguageString.Language.Code];
        }

        /// <summary>
        /// 显示
        /// </summary>
        /// <param name="serialNum"></param>
        public void ShowSerialInfo(int serialNum)
        {
            // A negative serialNum means no UART is selected.
            if (SerialInfo == null || serialNum < 0) return;
            // A Band missing from baudRateDic leaves com_bandRate unchanged. Likewise, parity,
            // data or stop values outside the handled codes keep their earlier selection.
            for (int i = 0; i < baudRateDic.Length; i++)
            {
                if (baudRateDic[i] == SerialInfo[serialNum].Band)
                {
                    com_bandRate.SelectedIndex = i;
                    break;
                }
            }
            if (SerialInfo[serialNum].Parity  == 0) com_verify.SelectedIndex =0;
            else if (SerialInfo[serialNum].Parity == 1) com_verify.SelectedIndex = 1;
            else if (SerialInfo[serialNum].Parity == 2) com_verify.SelectedIndex = 2;
            if (SerialInfo[serialNum].Data == 5) com_data.SelectedIndex = 0;
            else if(SerialInfo[serialNum].Data == 6) com_data.SelectedIndex = 1;
            else if (SerialInfo[serialNum].Data == 7) com_data.SelectedIndex = 2;
            else if (SerialInfo[serialNum].Data == 8) com_data.SelectedIndex = 3;
            if (SerialInfo[serialNum].Stop == 1) com_stop.SelectedIndex = 0;
            else if (SerialInfo[serialNum].Stop == 2) com_stop.SelectedIndex = 1;
            // Selecting items already raises SelectionChanged; this final call also covers the
            // case where no selection changed.
            Setbutton_SaveEnabel(serialNum);
        }

        /// <summary>
        /// Enables Apply only when some combo differs from the cached entry for serialNum. Fields
        /// are checked in the order baud, parity, data, stop, and the first mismatch enables the
        /// button. For example, a cached Band of 9600 with com_bandRate at index 7 (38400) enables
        /// Apply. A cached value with no branch here never enables it.
        /// </summary>
        private  void Setbutton_SaveEnabel(int serialNum)
        {
            if (SerialInfo == null) {
                btn_apply.IsEnabled = false;
            }
            else if (SerialInfo[serialNum].Band == 300 && com_bandRate.SelectedIndex != 0)
            {
                btn_apply.IsEnabled = true;
            }
            else if (SerialInfo[serialNum].Band == 600 && com_bandRate.SelectedIndex != 1)
            {
                btn_apply.IsEnabled = true;
            }
            else if (SerialInfo[serialNum].Band == 1200 && com_bandRate.SelectedIndex != 2)
            {
                btn_apply.IsEnabled = true;
            }
            else if (SerialInfo[serialNum].Band == 2400 && com_bandRate.SelectedIndex != 3)
            {
                btn_apply.IsEnabled = true;
            }
            else if (SerialInfo[serialNum].Band == 4800 && com_bandRate.SelectedIndex != 4)
            {
                btn_apply.IsEnabled = true;
            }
            else if (SerialInfo[serialNum].Band == 9600 && com_bandRate.SelectedIndex != 5)
            {
                btn_apply.IsEnabled = true;
            }
            else if (SerialInfo[serialNum].Band == 19200 && com_bandRate.SelectedIndex != 6)
            {
                btn_apply.IsEnabled = true;
            }
            else if (SerialInfo[serialNum].Band == 38400 && com_bandRate.SelectedIndex != 7)
            {
                btn_apply.IsEnabled = true;
            }
            else if (SerialInfo[serialNum].Band == 57600 && com_bandRate.SelectedIndex != 8)
            {
                btn_apply.IsEnabled = true;
            }
            else if (SerialInfo[serialNum].Band == 115200 && com_bandRate.SelectedIndex != 9)
            {
                btn_apply.IsEnabled = true;
            }
            else if (SerialInfo[serialNum].Parity == 0 && com_verify.SelectedIndex != 0)
            {
                btn_apply.IsEnabled = true;
            }
            else if (SerialInfo[serialNum].Parity == 1 && com_verify.SelectedIndex != 1)
            {
                btn_apply.IsEnabled = true;
            }
            else if (SerialInfo[serialNum].Parity == 2 && com_verify.SelectedIndex != 2)
            {
                btn_apply.IsEnabled = true;
            }
            else if (SerialInfo[serialNum].Data == 5 && com_data.SelectedIndex != 0)
            {
                btn_apply.IsEnabled = true;
            }
            else if (SerialInfo[serialNum].Data == 6 && com_data.SelectedIndex != 1)
            {
                btn_apply.IsEnabled = true;
            }
            else if (SerialInfo[serialNum].Data == 7 && com_data.SelectedIndex != 2)
            {
                btn_apply.IsEnabled = true;
            }
            else if (SerialInfo[serialNum].Data == 8 && com_data.SelectedIndex != 3)
            {
                btn_apply.IsEnabled = true;
            }
            else if (SerialInfo[serialNum].Stop == 1 && com_stop.SelectedIndex != 0)
            {
                btn_apply.IsEnabled = true;
            }
            else if (SerialInfo[serialNum].Stop == 2 && com_stop.SelectedIndex != 1)
            {
                btn_apply.IsEnabled = true;
            }
            else btn_apply.IsEnabled = false;
        }
        /// <summary>
        /// Also wired to the baud-rate combo.
        /// </summary>
        private void cmbParity_SelectedIndexChanged(object sender, SelectionChangedEventArgs e)
        {
            Setbutton_SaveEnabel(cmbUARTnum.SelectedIndex);
        }

        private void cmbBit_SelectedIndexChanged(object sender, SelectionChangedEventArgs e)
        {
            Setbutton_SaveEnabel(cmbUARTnum.SelectedIndex);
        }

        private void cmbDateBit_SelectedIndexChanged(object sender, SelectionChangedEventArgs e)
        {
            Setbutton_SaveEnabel(cmbUARTnum.SelectedIndex);
        }

        private void cmbStopBit_SelectedIndexChanged(object sender, SelectionChangedEventArgs e)
        {
            Setbutton_SaveEnabel(cmbUARTnum.SelectedIndex);
        }
    }
}
