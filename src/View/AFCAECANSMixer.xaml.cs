/*
 * Shows and edits the AFC, AEC and ANS routing of a DSP module as a grid of toggle buttons, along
 * with the AFC filter bands and the AEC and ANS level selectors. UpdataParamer drives a refresh.
 * GetViewData fetches three view-data objects, binds each grid button and editor to a device value
 * and re-attaches change handlers. UpdataView then rebuilds the canvas from the module's
 * capabilities. User edits flow from button, text-box and combo events into those values, and
 * Btn_save_Click sends the filter values to the device. Value changes coming back update the
 * buttons and call InvalidateVisual, and OnRender calls UpdataView, so each render pass rebuilds
 * the grid.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using VelteTor.Service;
using Tiger.bas.Manager;
using Tiger.bas.NetData;
using Tiger.bas.Configuration;
using VelteTor.CustomControl;
using System.Threading;
using VelteTor.LanguageString;
using VelteTor.Configuration;
using static VelteTor.Configuration.DeviceConfig;

namespace VelteTor.View
{
    /// <summary>
    /// AFCAECANSMixer.xaml 的交互逻辑
    /// </summary>
    public partial class AFCAECANSMixer : BaseView
    {
        /// <summary>
        /// When true, the local and Dante buttons of a row share InIndex 0 to 15 and the grid shows
        /// one side at a time. When false, Dante buttons take InIndex 16 to 31 and both sides are
        /// stacked as rows. init reads it from config before any button is built.
        /// </summary>
        private bool IsFlexedChnn = true;

        #region AFC
        /// <summary>
        /// Per-band editors for the AFC filter list. Index i in each list matches EQFilter[i] and
        /// carries i in its Tag. Each list holds 16 controls.
        /// </summary>
        List<customTextBox> freqs;
        List<customTextBox> gains;
        List<customTextBox> qValues;
        List<ComboxBase> comboBoxes;
        /// <summary>
        /// Maps a mode combo's SelectedIndex to the FType value written to the filter, so index 1
        /// writes 0. GetViewData searches it in reverse, so a stored 32 selects index 2.
        /// </summary>
        private short[] _modeData = new short[] { 16, 0, 32 };
        #endregion
        #region AEC
        /// <summary>
        /// Value written to AecLevel for each comboBox_level index; for example, index 2 writes
        /// 500. The combo's item order must match this list.
        /// </summary>
        List<short> AecLevel = new List<short>() { 160, 300, 500 };

        /// <summary>
        /// Shared by comboBox_ns_level and comboBox_ans_level: index 3 writes 18 to AecNsLevel or
        /// to AnsLevel, depending on which combo fired.
        /// </summary>
        List<short> AecNsLevel = new List<short>() { 0, 6, 12, 18, 24, 30 };
        #endregion
        #region AFC/AEC/ANS MIXER
        /// <summary>
        /// Starting values only; UpdataView recomputes both from module info before each layout.
        /// </summary>
        int ColCount = 4;
        int RowCount = 16;
        /// <summary>
        /// 按钮宽度
        /// </summary>
        double OutBtnWid = 65;

        /// <summary>
        /// 按钮高度
        /// </summary>
        double mixHeight = 20;

        /// <summary>
        /// In the flexed layout, these choose whether rows show local (true) or Dante (false)
        /// buttons and names. Dante_analog_Checked sets them from the radio buttons.
        /// </summary>
        bool IsAnalogInpChnn = true;
        bool IsAnalogOutpChnn = true;

        /// <summary>
        /// 行列之间的距离
        /// </summary>
        int dicSpace = 1;
        /// <summary>
        /// 按钮坐标开始求X
        /// </summary>
        double startX = 2;

        /// <summary>
        /// 按钮坐标开始求Y
        /// </summary>
        double startY = 0;
        #region 按钮实现类型
        /// <summary>
        /// AEC本地按钮集合[1,*]
        /// </summary>
        List<MixerCheckButton> aec_localInputs = new List<MixerCheckButton>();

        /// <summary>
        /// AEC DANTE按钮集合[1,*]
        /// </summary>
        List<MixerCheckButton> aec_danteInputs = new List<MixerCheckButton>();

        /// <summary>
        /// AEC远端按钮集合[2,*]
        /// </summary>
        List<MixerCheckButton> aec_remoteInputs = new List<MixerCheckButton>();

        /// <summary>
        /// AEC远端Dante按钮集合[2,*]
        /// </summary>
        List<MixerCheckButton> aec_remoteDanteInputs = new List<MixerCheckButton>();

        /// <summary>
        /// ANS本地按钮集合[3,*]
        /// </summary>
        List<MixerCheckButton> ans_localInputs = new List<MixerCheckButton>();

        /// <summary>
        /// ANS Dante按钮集合[3,*]
        /// </summary>
        List<MixerCheckButton> ans_danteInputs = new List<MixerCheckButton>();

        /// <summary>
        /// AFC本地按钮集合[0,*]
        /// </summary>
        List<MixerCheckButton> afc_localInputs = new List<MixerCheckButton>();

        /// <summary>
        /// AFC Dante按钮集合[0,*]
        /// </summary>
        List<MixerCheckButton> afc_danteInputs = new List<MixerCheckButton>();
        #endregion
        #region 标题/Output标题
        /// <summary>
        /// Four column headers, one per OutIndex 0 to 3. LanguageChanged sets their text and
        /// UpdataView sets their visibility.
        /// </summary>
        List<MixerCheckButton> inputTitle = new List<MixerCheckButton>();

        /// <summary>
        /// Sixteen row labels for the side currently shown. ChangedOutTitle overwrites their
        /// initial text with channel names.
        /// </summary>
        List<MixerCheckButton> outputTitle = new List<MixerCheckButton>();

        /// <summary>
        /// Sixteen Dante row labels, used for the lower rows of the stacked layout.
        /// </summary>
        List<MixerCheckButton> danteTitle = new List<MixerCheckButton>();
        #endregion
        #endregion
        /// <summary>
        /// InitializeComponent must run before init, because init attaches handlers to controls
        /// declared in XAML.
        /// </summary>
        public AFCAECANSMixer()
        {
            InitializeComponent();
            init();
        }

        /// <summary>
        /// Builds every grid button once and wires all control events; later layouts only resize
        /// and move these same objects.
        /// </summary>
        private void init()
        {
            // Read before the loop because it decides the InIndex given to every Dante button.
            IsFlexedChnn = DeviceConfig.SysConfig.IsFlexedMixerChnn;
            // All three level combos share one handler, which tells them apart by sender.
            comboBox_ans_level.SelectionChanged += ComboBox_level_SelectionChanged;
            comboBox_level.SelectionChanged += ComboBox_level_SelectionChanged;
            comboBox_ns_level.SelectionChanged += ComboBox_level_SelectionChanged;
            rad_inp_analog.Checked += Dante_analog_Checked;
            rad_inp_dante.Checked += Dante_analog_Checked;
            rad_outp_analog.Checked += Dante_analog_Checked;
            rad_outp_dante.Checked += Dante_analog_Checked;
            #region 初始化按钮集合
            // Each pass creates one button for each of the eight routing lists at row i, with
            // OutIndex 0 for AFC, 1 for AEC local, 2 for AEC remote and 3 for ANS, plus the row
            // labels. For example, with IsFlexedChnn false, pass 2 gives the local buttons InIndex
            // 2 and the Dante buttons InIndex 18.
            for (int i = 0; i < 16; i++)
            {
                #region AFC本地输入
                MixerCheckButton btn = GetMixBtn(i, 0, string.Empty, true);
                btn.IsShowText = false;
                btn.CheckedColor = new SolidColorBrush(
                          (Color)ColorConverter.ConvertFromString("#0BEACE"));
                // Every routing button in all eight lists uses Afc_CheckedChanged, which writes
                // the button's state to its bound value.
                btn.CheckedChanged += Afc_CheckedChanged;
                afc_localInputs.Add(btn);
                #endregion
                #region Dante输入
                MixerCheckButton danteBtn = GetMixBtn(IsFlexedChnn?i:(i+16), 0, string.Empty, true);
                danteBtn.IsShowText = false;
                danteBtn.CheckedColor = new SolidColorBrush(
                          (Color)ColorConverter.ConvertFromString("#0BEACE"));
                danteBtn.CheckedChanged += Afc_CheckedChanged;
                afc_danteInputs.Add(danteBtn);
                #endregion
                #region 本地回采输入
                MixerCheckButton btnAEC = GetMixBtn(i, 1, string.Empty, true);
                btnAEC.IsShowText = false;
                btnAEC.CheckedColor = new SolidColorBrush(
                          (Color)ColorConverter.ConvertFromString("#FF8080"));
                btnAEC.CheckedChanged += Afc_CheckedChanged;
                aec_localInputs.Add(btnAEC);
                #endregion
                #region Dante回采输入
                MixerCheckButton danteAECBtn = GetMixBtn(IsFlexedChnn ? i : (i + 16), 1, string.Empty, true);
                danteAECBtn.IsShowText = false;
                danteAECBtn.CheckedColor = new SolidColorBrush(
                          (Color)ColorConverter.ConvertFromString("#FF8080"));
                danteAECBtn.CheckedChanged += Afc_CheckedChanged;
                aec_danteInputs.Add(danteAECBtn);
                #endregion
                #region 远端回采输入
                MixerCheckButton remoteBtnAEC = GetMixBtn(i, 2, string.Empty, true);
                remoteBtnAEC.IsShowText = false;
                remoteBtnAEC.CheckedColor = new SolidColorBrush(
                          (Color)ColorConverter.ConvertFromString("#FF8080"));
                remoteBtnAEC.CheckedChanged += Afc_CheckedChanged;
                aec_remoteInputs.Add(remoteBtnAEC);
                #endregion
                #region 远端Dante回采输入
                MixerCheckButton remoteDanteAECBtn = GetMixBtn(IsFlexedChnn ? i : (i + 16), 2, string.Empty, true);
                remoteDanteAECBtn.IsShowText = false;
                remoteDanteAECBtn.CheckedColor = new SolidColorBrush(
                          (Color)ColorConverter.ConvertFromString("#FF8080"));
                remoteDanteAECBtn.CheckedChanged += Afc_CheckedChanged;
                aec_remoteDanteInputs.Add(remoteDanteAECBtn);
                #endregion
                #region 本地ANS
                MixerCheckButton btnANS = GetMixBtn(i, 3, string.Empty, true);
                btnANS.IsShowText = false;
                btnANS.CheckedColor = new SolidColorBrush(
                          (Color)ColorConverter.ConvertFromString("#A2EF7D"));
                btnANS.CheckedChanged += Afc_CheckedChanged;
                ans_localInputs.Add(btnANS);
                #endregion
                #region DanteANS
                MixerCheckButton danteANSBtn = GetMixBtn(IsFlexedChnn ? i : (i + 16), 3, string.Empty, true);
                danteANSBtn.IsShowText = false;
                danteANSBtn.CheckedColor = new SolidColorBrush(
                          (Color)ColorConverter.ConvertFromString("#A2EF7D"));
                danteANSBtn.CheckedChanged += Afc_CheckedChanged;
                ans_danteInputs.Add(danteANSBtn);
                #endregion
                #region 按钮标题集合
                // Row labels get InIndex and OutIndex -1, so their indexes match no routing column
                // or channel row.
                MixerCheckButton label = GetMixBtn(-1, -1, IsAnalogInpChnn ? LanguageString.Language.StrInput[LanguageString.Language.Code] + (i + 1).ToString() : "Dante " + (i + 1).ToString(), true);
                label.TextColor = Brushes.White;
                label.DefaultColor = Brushes.Gray;
                label.CheckedColor = Brushes.Gray;
                label.ToolTip = label.Text;
                outputTitle.Add(label);
                #endregion
                #region DANTE按钮标题集合
                MixerCheckButton dantelabel = GetMixBtn(-1, -1, "Dante " + (i + 1).ToString(), true);
                dantelabel.TextColor = Brushes.White;
                dantelabel.DefaultColor = Brushes.Gray;
                dantelabel.CheckedColor = Brushes.Gray;
                dantelabel.ToolTip = dantelabel.Text;
                danteTitle.Add(dantelabel);
                #endregion
                #region 输入按钮标题集合
                // There is one header per processing column, so only the first four passes create
                // one.
                if (i < 4)
                {
                    MixerCheckButton intitle = GetMixBtn(-1, -1, string.Empty, false);
                    intitle.TextColor = Brushes.White;
                    intitle.DefaultColor = Brushes.Gray;
                    inputTitle.Add(intitle);
                }
                #endregion
            }
            #endregion
            btn_save.Click += Btn_save_Click;
            btn_clear.Click += Btn_clear_Click;
            #region AFC
            // The four lists are filled in the same band order, so index i in each refers to band
            // i.
            freqs = new List<customTextBox>() { txt_freq1, txt_freq2, txt_freq3, txt_freq4, txt_freq5, txt_freq6, txt_freq7, txt_freq8, txt_freq9, txt_freq10, txt_freq11, txt_freq12, txt_freq13, txt_freq14, txt_freq15, txt_freq16 };
            gains = new List<customTextBox>() { txt_gain1, txt_gain2, txt_gain3, txt_gain4, txt_gain5, txt_gain6, txt_gain7, txt_gain8, txt_gain9, txt_gain10, txt_gain11, txt_gain12, txt_gain13, txt_gain14, txt_gain15, txt_gain16 };
            qValues = new List<customTextBox>() { txt_bw1, txt_bw2, txt_bw3, txt_bw4, txt_bw5, txt_bw6, txt_bw7, txt_bw8, txt_bw9, txt_bw10, txt_bw11, txt_bw12, txt_bw13, txt_bw14, txt_bw15, txt_bw16 };
            comboBoxes = new List<ComboxBase>() { cobox_mode1, cobox_mode2, cobox_mode3, cobox_mode4, cobox_mode5, cobox_mode6, cobox_mode7, cobox_mode8, cobox_mode9, cobox_mode10, cobox_mode11, cobox_mode12, cobox_mode13, cobox_mode14, cobox_mode15, cobox_mode16 };
            for (int i = 0; i < comboBoxes.Count; i++)
            {
                // The Tag holds the band index, which the ValueChanged handlers parse back to pick
                // EQFilter[i].
                freqs[i].Tag = i;
                freqs[i].DecimalOffset = 0;
                freqs[i].ReserveNum = 0;
                freqs[i].ValueChanged += TextFreq_ValueChanged;
                gains[i].Tag = i;
                // Gain and bandwidth get DecimalOffset 2 while frequency gets 0. In the same way,
                // EQ_PropertyChanged divides raw gain and Q by 100 before drawing but passes
                // frequency unchanged.
                gains[i].DecimalOffset = 2;
                gains[i].ReserveNum = 1;
                gains[i].ValueChanged += TextGain_ValueChanged;
                qValues[i].Tag = i;
                qValues[i].DecimalOffset = 2;
                qValues[i].ReserveNum = 2;
                qValues[i].ValueChanged += TextOct_ValueChanged;
                comboBoxes[i].Tag = i;
                comboBoxes[i].SelectionChanged += AFCAECANSMixer_Mode_SelectionChanged;
            }
            #endregion
            // The AFC filter grid starts collapsed.
            grid_afc.Visibility = System.Windows.Visibility.Collapsed;
            // Hover-highlight hooks. The handlers iterate Canvas_Mixbtn.Children as
            // MixerCheckButton, which holds because UpdataView adds only those.
            Canvas_Mixbtn.PreviewMouseMove += Canvas_Mixbtn_PreviewMouseMove;
            Canvas_Mixbtn.MouseLeave += Canvas_Mixbtn_MouseLeave;
        }

        #region AFC值改变事件
        /// <summary>
        /// The text box's Tag selects the band. The value is narrowed to ushort, so it must lie
        /// between 0 and 65535.
        /// </summary>
        private void TextFreq_ValueChanged(object sender, EventArgs e)
        {
            customTextBox cus = (customTextBox)sender;
            int i = int.Parse(cus.Tag.ToString());
            InAfcViewData.EQFilter[i].Freq.Value = (ushort)cus.Value;
        }

        /// <summary>
        /// The cast to int drops any fractional part of the box's value; for example, 3.7 becomes
        /// 3.
        /// </summary>
        private void TextGain_ValueChanged(object sender, EventArgs e)
        {
            customTextBox cus = (customTextBox)sender;
            int i = int.Parse(cus.Tag.ToString());
            InAfcViewData.EQFilter[i].Gain.Value = (int)cus.Value;
        }

        /// <summary>
        /// Same path as gain, but for the band's QValue.
        /// </summary>
        private void TextOct_ValueChanged(object sender, EventArgs e)
        {
            customTextBox cus = (customTextBox)sender;
            int i = int.Parse(cus.Tag.ToString());
            InAfcViewData.EQFilter[i].QValue.Value = (int)cus.Value;
        }

        /// <summary>
        /// SelectedIndex indexes _modeData directly, so the combo must list exactly its three modes
        /// in that order. This also fires when GetViewData sets SelectedIndex, which writes the
        /// stored FType back unchanged.
        /// </summary>
        private void AFCAECANSMixer_Mode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cus = (ComboBox)sender;
            int i = int.Parse(cus.Tag.ToString());
            InAfcViewData.EQFilter[i].FType.Value = _modeData[cus.SelectedIndex];
        }
        #endregion
        #region Afc windows事件
        /// <summary>
        /// Resets the bands from last to first, setting gain to 0 and then frequency to 20. It
        /// sleeps 10 ms after each write on the calling thread, so 16 bands take about 320 ms.
        /// Nothing happens before data has been loaded.
        /// </summary>
        private void Btn_clear_Click(object sender, RoutedEventArgs e)
        {
            if (InAfcViewData != null)
            {
                for (int i = 0; i < InAfcViewData.EQFilter.Count; i++)
                {
                    InAfcViewData.EQFilter[InAfcViewData.EQFilter.Count - 1 - i].Gain.Value = 0;
                    Thread.Sleep(10);
                    InAfcViewData.EQFilter[InAfcViewData.EQFilter.Count - 1 - i].Freq.Value = (ushort)(20);
                    Thread.Sleep(10);
                }
            }
        }

        /// <summary>
        /// Sends the four parameters of each band to the device in the order gain, frequency, Q and
        /// type, starting with band 0. Nothing is sent when no AFC data has been loaded.
        /// </summary>
        private void Btn_save_Click(object sender, RoutedEventArgs e)
        {
            if (InAfcViewData == null) return;
            for (int i = 0; i < InAfcViewData.EQFilter.Count; i++)
            {
                VertexCollection.SendValueToDevice(InAfcViewData.EQFilter[i].Gain);
                VertexCollection.SendValueToDevice(InAfcViewData.EQFilter[i].Freq);
                VertexCollection.SendValueToDevice(InAfcViewData.EQFilter[i].QValue);
                VertexCollection.SendValueToDevice(InAfcViewData.EQFilter[i].FType);
            }
        } 
        #endregion
        #region AEC窗口值改变事件
        /// <summary>
        /// Writes the level for whichever combo fired. The final branch handles comboBox_ans_level
        /// and reads that combo's index directly.
        /// </summary>
        private void ComboBox_level_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboxBase com = (ComboxBase)sender;
            if (com.Equals(comboBox_level))
                InAecData.AecLevel.Value = AecLevel[com.SelectedIndex];
            else if (com.Equals(comboBox_ns_level))
                InAecData.AecNsLevel.Value = AecNsLevel[com.SelectedIndex];
            else
                InAnsViewData.AnsLevel.Value = AecNsLevel[comboBox_ans_level.SelectedIndex];
        }
        #endregion
        #region Mixer窗口
        /// <summary>
        /// Restores the arrow cursor and clears every hover background once the pointer leaves the
        /// canvas.
        /// </summary>
        void Canvas_Mixbtn_MouseLeave(object sender, MouseEventArgs e)
        {
            this.Cursor = Cursors.Arrow;
            foreach (MixerCheckButton item in Canvas_Mixbtn.Children)
                item.IsMouseOverBkg = false;
        }

        /// <summary>
        /// The button last highlighted. PreviewMouseMove uses it to skip redoing the highlight
        /// while the pointer stays on the same button.
        /// </summary>
        MixerCheckButton currMix
        {
            get;
            set;
        }

        /// <summary>
        /// While IsDraging is set, the event is marked handled and nothing else runs. Otherwise the
        /// button under the pointer, every button in its row (same InIndex) and every button in its
        /// column (same OutIndex) get the hover background. For example, hovering AEC remote on row
        /// 3 lights column OutIndex 2 and row InIndex 3. Over empty space, every highlight is
        /// cleared.
        /// </summary>
        void Canvas_Mixbtn_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (IsDraging)
            {
                e.Handled = true;
                return;
            }
            this.Cursor = Cursors.Hand;
            Point p = e.GetPosition(Canvas_Mixbtn);
            // Hit testing uses LocationRect, which UpdataView sets only on routing buttons as it
            // places them.
            MixerCheckButton item = GetVaildMixBtn(p);
            if (item==null)
            {
                foreach (MixerCheckButton it in Canvas_Mixbtn.Children)
                    it.IsMouseOverBkg = false;
            }
            else
            {
                //防止反复刷新
                if (item.Equals(currMix))
                    return;
                // Remembered only when a new button is found, so repeated moves over it return
                // early.
                currMix = item;
                foreach (MixerCheckButton it in Canvas_Mixbtn.Children)
                    it.IsMouseOverBkg = it.OutIndex == item.OutIndex || it.InIndex == item.InIndex;
            }
            Thread.Sleep(1);
        }

        /// <summary>
        /// Returns the first child, in canvas order, whose recorded rectangle contains the point,
        /// or null when none does.
        /// </summary>
        private MixerCheckButton GetVaildMixBtn(Point p)
        {
            foreach (MixerCheckButton item in Canvas_Mixbtn.Children)
                if (item.LocationRect.Contains(p))
                    return item;
            return null;
        }

        /// <summary>
        /// Handles a toggle of any routing button. For AEC, the local and remote buttons of the
        /// same row exclude each other: checking local row 5 greys out and disables remote row 5,
        /// and unchecking re-enables it. The Dante pair works the same way. The new state is then
        /// written to the bound device value when one is bound.
        /// </summary>
        private void Afc_CheckedChanged(object sender, EventArgs e)
        {
            MixerCheckButton btn = (MixerCheckButton)sender;
            bool b = btn.IsChecked;
            int index = btn.InIndex;
            if (aec_localInputs.Contains(btn))
            {
                // Find matches by InIndex within the partner list. Each list has one button per
                // InIndex, so the match is the button on the same row.
                var mBtn = aec_remoteInputs.Find(vv => vv.InIndex == btn.InIndex);
                mBtn.DefaultColor = b ? Brushes.DarkGray : Brushes.White;
                mBtn.IsEnabled = !b;
            }
            else if (aec_remoteInputs.Contains(btn))
            {
                var mBtn = aec_localInputs.Find(vv => vv.InIndex == btn.InIndex);
                mBtn.DefaultColor = b ? Brushes.DarkGray : Brushes.White;
                mBtn.IsEnabled = !b;
            }
            else if(aec_danteInputs.Contains(btn))
            {
                var mBtn = aec_remoteDanteInputs.Find(vv => vv.InIndex == btn.InIndex);
                mBtn.DefaultColor = b ? Brushes.DarkGray : Brushes.White;
                mBtn.IsEnabled = !b;
            }
            else if (aec_remoteDanteInputs.Contains(btn))
            {
                var mBtn = aec_danteInputs.Find(vv => vv.InIndex == btn.InIndex);
                mBtn.DefaultColor = b ? Brushes.DarkGray : Brushes.White;
                mBtn.IsEnabled = !b;
            }
            // A button whose data entry was null in GetViewData has no bound value, so its state
            // changes only on screen.
            if (btn.Value != null)
                btn.Value.Value = b;
            // Keeps the hover background on the toggled button.
            btn.IsMouseOverBkg = true;
        }
        #region Dante/Analog
        /// <summary>
        /// Runs when any of the four radio buttons becomes checked. Both flags are re-read from the
        /// radios, the rows are relabelled and the grid is rebuilt.
        /// </summary>
        private void Dante_analog_Checked(object sender, RoutedEventArgs e)
        {
            IsAnalogInpChnn = (bool)rad_outp_analog.IsChecked;
            IsAnalogOutpChnn = (bool)rad_inp_analog.IsChecked;
            ChangedOutTitle();
            UpdataView();
        }
        #endregion
        /// <summary>
        /// Lays out the grid. The work is queued with BeginInvoke, so it runs later on the UI
        /// thread and reads ActualHeight at that moment. Headers sit in the top row starting right
        /// of the labels, and each routing column starts one row down and steps down one row per
        /// channel. With all three features present, headers and columns land at x 67, 133, 199 and
        /// 265.
        /// </summary>
        private void UpdataView()
        {
            this.Dispatcher.BeginInvoke(
                        new Action(() =>
            {
                inputTitle[0].Visibility = BasicConfig.ModuleInfo.IsHaveAFC ? Visibility.Visible : Visibility.Collapsed;
                inputTitle[1].Visibility = BasicConfig.ModuleInfo.IsHaveAEC ? Visibility.Visible : Visibility.Collapsed;
                inputTitle[2].Visibility = BasicConfig.ModuleInfo.IsHaveAEC ? Visibility.Visible : Visibility.Collapsed;
                inputTitle[3].Visibility = BasicConfig.ModuleInfo.IsHaveANS ? Visibility.Visible : Visibility.Collapsed;
                pnl_sel_outp.Visibility = BasicConfig.ModuleInfo.IsHaveDoubleDsp ? Visibility.Visible : Visibility.Collapsed;
                pnl_sel_inp.Visibility = Visibility.Collapsed;
                // The level panel appears when either AEC or ANS exists. It also widens the
                // control by 130 below.
                var aecOranshow = BasicConfig.ModuleInfo.IsHaveAEC || BasicConfig.ModuleInfo.IsHaveANS;
                grid_Level.Visibility = aecOranshow ? Visibility.Visible : Visibility.Collapsed;
                bor_ans.Visibility = BasicConfig.ModuleInfo.IsHaveANS ? Visibility.Visible : Visibility.Collapsed;
                bor_aec.Visibility = BasicConfig.ModuleInfo.IsHaveAEC ? Visibility.Visible : Visibility.Collapsed;
                // In the flexed layout, the row count is the channel count of the side chosen.
                // Each button list holds 16 entries, so these counts must not exceed 16.
                RowCount = (int)(IsAnalogInpChnn ? BasicConfig.ModuleInfo.InChnnNum : BasicConfig.ModuleInfo.InDigitChnNum);
                ColCount = 0;
                if (BasicConfig.ModuleInfo.IsHaveAFC) ColCount++;
                // AEC takes two columns, one for local and one for remote.
                if (BasicConfig.ModuleInfo.IsHaveAEC) ColCount += 2;
                if (BasicConfig.ModuleInfo.IsHaveANS) ColCount++;
                double ROWSpace = 1.5;
                // The stacked layout shows local rows, then Dante rows, in tighter spacing; for
                // example, 8 local and 8 digital channels give 16 rows.
                if (!IsFlexedChnn)//多通道显示的处理
                {
                    ROWSpace = 1.1;
                    pnl_sel_outp.Visibility = System.Windows.Visibility.Collapsed;
                    RowCount = (int)(BasicConfig.ModuleInfo.InChnnNum + BasicConfig.ModuleInfo.InDigitChnNum);
                }
                // Splits the height, minus 24, among the rows plus the header row, less a gap. For
                // example, ActualHeight 600 with 16 rows gives 576 / 17 - 1.5, or about 32.4.
                // Before the first layout ActualHeight is 0, the result is negative, and 20 is
                // used instead.
                mixHeight = (this.ActualHeight - 24) / (RowCount + 1) - dicSpace * ROWSpace;
                if (mixHeight < 0)
                    mixHeight = 20;
                // Width covers the label column plus ColCount columns, each 65 + 2 wide; with four
                // columns that is 67 * 5 = 335. It grows by 40 for the visible output selector and
                // by 130 for the level panel.
                double wid = (OutBtnWid + dicSpace * 2) * (ColCount + 1);
                if (BasicConfig.ModuleInfo.IsHaveDoubleDsp && pnl_sel_outp.Visibility == System.Windows.Visibility.Visible)
                    wid += 40;
                if (aecOranshow)
                    wid += 130;
                double space = 2;
                startX = OutBtnWid + space;
                startY = 0;
                // Clearing before re-adding is needed because a WPF element can have only one
                // visual parent, and the same button objects are reused on every rebuild.
                Canvas_Mixbtn.Children.Clear();
                #region 初始化显示AFC/AEC/ANS的标题
                for (int i = 0; i < inputTitle.Count; i++)
                {
                    MixerCheckButton btn = inputTitle[i];
                    btn.Width = OutBtnWid;
                    btn.Height = mixHeight;
                    // Hidden headers are skipped without advancing startX, so the shown headers
                    // pack left just as the shown columns do.
                    if (btn.Visibility == System.Windows.Visibility.Visible)
                    {
                        Canvas.SetLeft(btn, startX);
                        Canvas.SetTop(btn, startY);
                        Canvas_Mixbtn.Children.Add(btn);
                        startX += OutBtnWid + dicSpace;
                    }
                }
                #endregion
                startX = space;
                startY = mixHeight;
                // Rows below this count come from the local lists; in the stacked layout, later
                // rows come from the Dante lists at offset i minus this count.
                int analogNum = (int)BasicConfig.ModuleInfo.InChnnNum;
                for (int i = 0; i < RowCount; i++)
                {
                    // In the stacked layout, rows at or past the local channel count take their
                    // title from the Dante list, offset by InChnnNum. In the flexed layout the
                    // rows are the selected side's channels, whose names outputTitle holds.
                    MixerCheckButton btn = i < analogNum || IsFlexedChnn ? outputTitle[i] : danteTitle[i - analogNum];
                    btn.Width = OutBtnWid;
                    btn.Height = mixHeight;
                    Canvas.SetLeft(btn, startX);
                    Canvas.SetTop(btn, startY);
                    Canvas_Mixbtn.Children.Add(btn);
                    startY += mixHeight + dicSpace;
                }
                #region AFC通道
                startX = space;
                startY = mixHeight;
                // The AFC column sits at 2 + 65 = 67. Without AFC, startX stays at 2 and the AEC
                // column lands at 68.
                if (BasicConfig.ModuleConfig.ModuleInfo.IsHaveAFC)
                {
                    startX += OutBtnWid;
                    startY = mixHeight;
                    for (int i = 0; i < RowCount; i++)
                    {
                        // Stacked example: with 8 local channels, row 10 takes afc_danteInputs[2],
                        // whose InIndex is 18.
                        MixerCheckButton btn = IsFlexedChnn ? (IsAnalogInpChnn ? afc_localInputs[i] : afc_danteInputs[i]) : (i < analogNum ? afc_localInputs[i] : afc_danteInputs[i - analogNum]);
                        btn.Height = mixHeight;
                        Canvas.SetLeft(btn, startX);
                        Canvas.SetTop(btn, startY);
                        btn.IsMouseOverBkg = false;
                        // This rectangle is what GetVaildMixBtn tests the pointer against, so it
                        // must follow the button's placement.
                        btn.LocationRect = new Rect(startX, startY, OutBtnWid, mixHeight);
                        Canvas_Mixbtn.Children.Add(btn);
                        startY += mixHeight + dicSpace;
                    }
                }
                #endregion
                #region AEC通道
                if (BasicConfig.ModuleConfig.ModuleInfo.IsHaveAEC)
                {
                    startY = mixHeight;
                    startX += OutBtnWid + dicSpace;
                    for (int i = 0; i < RowCount; i++)
                    {
                        MixerCheckButton btn = IsFlexedChnn ? (IsAnalogInpChnn ? aec_localInputs[i] : aec_danteInputs[i]) : (i < analogNum ? aec_localInputs[i] : aec_danteInputs[i - analogNum]);
                        btn.Height = mixHeight;
                        Canvas.SetLeft(btn, startX);
                        Canvas.SetTop(btn, startY);
                        btn.IsMouseOverBkg = false;
                        btn.LocationRect = new Rect(startX, startY, OutBtnWid, mixHeight);
                        Canvas_Mixbtn.Children.Add(btn);
                        startY += mixHeight + dicSpace;
                    }
                    // The second AEC column holds the remote buttons, one column further right,
                    // row for row with the local ones.
                    startY = mixHeight;
                    startX += OutBtnWid + dicSpace;
                    for (int i = 0; i < RowCount; i++)
                    {
                        MixerCheckButton btn = IsFlexedChnn ? (IsAnalogInpChnn ?
                            aec_remoteInputs[i] : aec_remoteDanteInputs[i]) 
                            : (i < analogNum ? aec_remoteInputs[i] : aec_remoteDanteInputs[i - analogNum]);
                        btn.Height = mixHeight;
                        Canvas.SetLeft(btn, startX);
                        Canvas.SetTop(btn, startY);
                        btn.IsMouseOverBkg = false;
                        btn.LocationRect = new Rect(startX, startY, OutBtnWid, mixHeight);
                        Canvas_Mixbtn.Children.Add(btn);
                        startY += mixHeight + dicSpace;
                    }
                }
                #endregion
                #region ANS通道
                if (BasicConfig.ModuleConfig.ModuleInfo.IsHaveANS)
                {
                    startY = mixHeight;
                    startX += OutBtnWid + dicSpace;
                    for (int i = 0; i < RowCount; i++)
                    {
                        MixerCheckButton btn = IsFlexedChnn ? (IsAnalogInpChnn ? ans_localInputs[i] : ans_danteInputs[i]) : (i < analogNum ? ans_localInputs[i] : ans_danteInputs[i - analogNum]);
                        btn.Height = mixHeight;
                        Canvas.SetLeft(btn, startX);
                        Canvas.SetTop(btn, startY);
                        btn.IsMouseOverBkg = false;
                        btn.LocationRect = new Rect(startX, startY, OutBtnWid, mixHeight);
                        Canvas_Mixbtn.Children.Add(btn);
                        startY += mixHeight + dicSpace;
                    }
                }
                #endregion
                // Applies the computed width to the whole control.
                this.Width = wid;
            }));
        }

        #endregion

        #region 语言切换
        /// <summary>
        /// Rebuilds the title from the present feature names joined by slashes, then cuts the
        /// trailing slash; AFC and ANS give the AFC name, a slash and the ANS name. With no
        /// features the string stays empty and LastIndexOf returns -1, so nothing is cut. It then
        /// relabels the headers, radios and level items in the current language code.
        /// </summary>
        public override void LanguageChanged()
        {
            base.LanguageChanged();
            string title = string.Empty;
            if (BasicConfig.ModuleConfig.ModuleInfo.IsHaveAFC) title += LanguageString.Language.StrAFC[LanguageString.Language.Code] + '/';
            if (BasicConfig.ModuleConfig.ModuleInfo.IsHaveAEC) title += LanguageString.Language.StrAEC[LanguageString.Language.Code] + '/';
            if (BasicConfig.ModuleConfig.ModuleInfo.IsHaveANS) title += LanguageString.Language.StrANS[LanguageString.Language.Code] + '/';
            int index = title.LastIndexOf("/");
            if (index > 0)
                title = title.Substring(0, index);
            TitleName = title;
            // The headers exist only after init has run, so this guard guarantees all four indexes
            // below are present.
            if (inputTitle.Count >= 4)
            {
                inputTitle[0].Text = LanguageString.Language.StrAFC_Input[LanguageString.Language.Code];
                inputTitle[1].Text = LanguageString.Language.StrAEC_Local[LanguageString.Language.Code];
                inputTitle[2].Text = LanguageString.Language.StrAEC_Remote[LanguageString.Language.Code];
                inputTitle[3].Text = LanguageString.Language.StrANS_Input[LanguageString.Language.Code];
            }
            rad_outp_analog.Content = LanguageString.Language.StrAnalog[LanguageString.Language.Code];
            rad_inp_analog.Content = LanguageString.Language.StrLocal[LanguageString.Language.Code];
            rad_inp_dante.Content = LanguageString.Language.StrRemoteInput2[LanguageString.Language.Code];
            lbl_aec.Content = LanguageString.Language.StrAEC[LanguageString.Language.Code];
            lbl_ans.Content = LanguageString.Language.StrANS[LanguageString.Language.Code];
            txt_aec_ans_level.Text = LanguageString.Language.StrANSLevel[LanguageString.Language.Code];
            txt_aec_level.Text = LanguageString.Language.StrAECLevel[LanguageString.Language.Code];
            txt_ans_level.Text = LanguageString.Language.StrANSLevel[LanguageString.Language.Code];
            item_small.Content = LanguageString.Language.StrSmallRoom[LanguageString.Language.Code];
            item_medium.Content = LanguageString.Language.StrMidRoom[LanguageString.Language.Code];
            item_large.Content = LanguageString.Language.StrBigRoom[LanguageString.Language.Code];
            item_close.Content = LanguageString.Language.StrAnsClose[LanguageString.Language.Code];
            item_weaker.Content = LanguageString.Language.StrWeaker[LanguageString.Language.Code];
            item_weak.Content = LanguageString.Language.StrWeak[LanguageString.Language.Code];
            item_strong.Content = LanguageString.Language.StrStrong[LanguageString.Language.Code];
            item_stronger.Content = LanguageString.Language.StrStronger[LanguageString.Language.Code];
            item_strongest.Content = LanguageString.Language.StrStrongest[LanguageString.Language.Code];
            item_close_ans.Content = LanguageString.Language.StrAnsClose[LanguageString.Language.Code];
            item_weaker_ans.Content = LanguageString.Language.StrWeaker[LanguageString.Language.Code];
            item_weak_ans.Content = LanguageString.Language.StrWeak[LanguageString.Language.Code];
            item_strong_ans.Content = LanguageString.Language.StrStrong[LanguageString.Language.Code];
            item_stronger_ans.Content = LanguageString.Language.StrStronger[LanguageString.Language.Code];
            item_strongest_ans.Content = LanguageString.Language.StrStrongest[LanguageString.Language.Code];
        }
        #endregion
        #region 改变Output的显示

        /// <summary>
        /// 改变Ouput等标题
        /// </summary>
        private void ChangedOutTitle()
        {
            // Names each row label from InputChanName: index i when the local side is shown, and i
            // + 16 otherwise, so Dante row 3 reads entry 19. Dante labels always read i + 16 and
            // keep their old text when that entry is out of range or null.
            for (int i = 0; i < outputTitle.Count; i++)
            {
                outputTitle[i].Text = InAfcViewData.InputChanName[IsAnalogInpChnn ? i : i + 16].Value;
                outputTitle[i].ToolTip = outputTitle[i].Text;
                if (i + 16 < InAfcViewData.InputChanName.Length && InAfcViewData.InputChanName[i + 16] != null)
                {
                    danteTitle[i].Text = InAfcViewData.InputChanName[i + 16].Value;
                    danteTitle[i].ToolTip = danteTitle[i].Text;
                }
            }
        }
        #endregion
        /// <summary>
        /// Rebuilds the grid on each render pass, including passes triggered by InvalidateVisual in
        /// the value handler. The layout itself runs later through UpdataView's BeginInvoke.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            UpdataView();
            base.OnRender(drawingContext);
        }

        #region 数据获取

        /// <summary>
        /// 获取混音器按钮
        /// </summary>
        /// <param name="j">输入索引</param>
        /// <param name="i">输出索引</param>
        /// <param name="text">按钮文本</param>
        /// <param name="isEnabled">是否可以操作</param>
        /// <returns></returns>
        private MixerCheckButton GetMixBtn(int j, int i, string text, bool isEnabled)
        {
            // Size comes from the fields at call time, so buttons made in init start at 65 by 20
            // until UpdataView resizes them.
            MixerCheckButton btn = new MixerCheckButton();
            btn.InIndex = j;
            btn.OutIndex = i;
            btn.Width = OutBtnWid;
            btn.Height = mixHeight;
            btn.Text = text;
            btn.IsEnabled = isEnabled;
            return btn;
        }

        #endregion
        #region 注册/注销界面事件
        /// <summary>
        /// 注销界面事件
        /// </summary>
        public void UnRegisterHandle()
        {
            #region AFC
            // Mirrors RegisterHandle list by list. In C#, removing a handler that is not attached
            // has no effect, so the first call changes nothing. Channel-name entries are used
            // without a null check.
            for (int i = 0; i < InAfcViewData.InputChanName.Length; i++)
                InAfcViewData.InputChanName[i].PropertyChanged -= AFCAECANSMixer_PropertyChanged;
            for (int i = 0; i < InAfcViewData.MixerValues.Length; i++)
                if (InAfcViewData.MixerValues[i] != null)
                    InAfcViewData.MixerValues[i].PropertyChanged -= AFCAECANSMixer_ValuePropertyChanged;
            for (int i = 0; i < InAfcViewData.DanteMixerValues.Length; i++)
                if (InAfcViewData.DanteMixerValues[i] != null)
                    InAfcViewData.DanteMixerValues[i].PropertyChanged -= AFCAECANSMixer_ValuePropertyChanged;
            #endregion
            #region AEC
            for (int i = 0; i < InAecData.LocalMixerValues.Length; i++)
                if (InAecData.LocalMixerValues[i] != null)
                    InAecData.LocalMixerValues[i].PropertyChanged -= AFCAECANSMixer_ValuePropertyChanged;
            for (int i = 0; i < InAecData.DanteMixerValues.Length; i++)
                if (InAecData.DanteMixerValues[i] != null)
                    InAecData.DanteMixerValues[i].PropertyChanged -= AFCAECANSMixer_ValuePropertyChanged;
            for (int i = 0; i < InAecData.RemoteMixerValues.Length; i++)
                if (InAecData.RemoteMixerValues[i] != null)
                    InAecData.RemoteMixerValues[i].PropertyChanged -= AFCAECANSMixer_ValuePropertyChanged;
            for (int i = 0; i < InAecData.DanteRemoteMixerValues.Length; i++)
                if (InAecData.DanteRemoteMixerValues[i] != null)
                    InAecData.DanteRemoteMixerValues[i].PropertyChanged -= AFCAECANSMixer_ValuePropertyChanged;
            #endregion
            #region ANS
            for (int i = 0; i < InAnsViewData.MixerValues.Length; i++)
                if (InAnsViewData.MixerValues[i] != null)
                    InAnsViewData.MixerValues[i].PropertyChanged -= AFCAECANSMixer_ValuePropertyChanged;
            for (int i = 0; i < InAnsViewData.DanteMixerValues.Length; i++)
                if (InAnsViewData.DanteMixerValues[i] != null)
                    InAnsViewData.DanteMixerValues[i].PropertyChanged -= AFCAECANSMixer_ValuePropertyChanged;
            #endregion
        }
        /// <summary>
        /// Finds the button bound to the changed value in each of the eight lists and copies the
        /// value's bool state to IsChecked. It then calls InvalidateVisual, which leads to OnRender
        /// and a rebuild. The cast needs nv.Value to hold a bool.
        /// </summary>
        void AFCAECANSMixer_ValuePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            INotifyValue nv = (INotifyValue)sender;
            var aec_localmBtn = aec_localInputs.Find(v => v.Value != null && v.Value.Equals(nv));
            var aec_danteBtn = aec_danteInputs.Find(v => v.Value != null && v.Value.Equals(nv));
            var aec_remoteBtn = aec_remoteInputs.Find(v => v.Value != null && v.Value.Equals(nv));
            var aec_dantem = aec_remoteDanteInputs.Find(v => v.Value != null && v.Value.Equals(nv));
            var ans_localmBtn = ans_localInputs.Find(v => v.Value != null && v.Value.Equals(nv));
            var ans_danteBtn = ans_danteInputs.Find(v => v.Value != null && v.Value.Equals(nv));
            var afc_localBtn = afc_localInputs.Find(v => v.Value != null && v.Value.Equals(nv));
            var afc_danteBtn = afc_danteInputs.Find(v => v.Value != null && v.Value.Equals(nv));
            if (aec_localmBtn != null)
                aec_localmBtn.IsChecked = (bool)nv.Value;
            if (aec_danteBtn != null)
                aec_danteBtn.IsChecked = (bool)nv.Value;
            if (aec_remoteBtn != null)
                aec_remoteBtn.IsChecked = (bool)nv.Value;
            if (aec_dantem != null)
                aec_dantem.IsChecked = (bool)nv.Value;
            if (ans_localmBtn != null)
                ans_localmBtn.IsChecked = (bool)nv.Value;
            if (ans_danteBtn != null)
                ans_danteBtn.IsChecked = (bool)nv.Value;
            if (afc_localBtn != null)
                afc_localBtn.IsChecked = (bool)nv.Value;
            if (afc_danteBtn != null)
                afc_danteBtn.IsChecked = (bool)nv.Value;
            this.InvalidateVisual();
        }
        /// <summary>
        /// 注册界面事件
        /// </summary>
        public void RegisterHandle()
        {
            #region AFC
            // Channel-name changes relabel the rows, and mixer value changes update the buttons.
            // The value arrays may contain null entries, which are skipped.
            for (int i = 0; i < InAfcViewData.InputChanName.Length; i++)
                InAfcViewData.InputChanName[i].PropertyChanged += AFCAECANSMixer_PropertyChanged;
            for (int i = 0; i < InAfcViewData.MixerValues.Length; i++)
                if (InAfcViewData.MixerValues[i] != null)
                    InAfcViewData.MixerValues[i].PropertyChanged += AFCAECANSMixer_ValuePropertyChanged;
            for (int i = 0; i < InAfcViewData.DanteMixerValues.Length; i++)
                if (InAfcViewData.DanteMixerValues[i] != null)
                    InAfcViewData.DanteMixerValues[i].PropertyChanged += AFCAECANSMixer_ValuePropertyChanged;
            #endregion
            #region AEC
            for (int i = 0; i < InAecData.LocalMixerValues.Length; i++)
                if (InAecData.LocalMixerValues[i] != null)
                    InAecData.LocalMixerValues[i].PropertyChanged += AFCAECANSMixer_ValuePropertyChanged;
            for (int i = 0; i < InAecData.DanteMixerValues.Length; i++)
                if (InAecData.DanteMixerValues[i] != null)
                    InAecData.DanteMixerValues[i].PropertyChanged += AFCAECANSMixer_ValuePropertyChanged;
            for (int i = 0; i < InAecData.RemoteMixerValues.Length; i++)
                if (InAecData.RemoteMixerValues[i] != null)
                    InAecData.RemoteMixerValues[i].PropertyChanged += AFCAECANSMixer_ValuePropertyChanged;
            for (int i = 0; i < InAecData.DanteRemoteMixerValues.Length; i++)
                if (InAecData.DanteRemoteMixerValues[i] != null)
                    InAecData.DanteRemoteMixerValues[i].PropertyChanged += AFCAECANSMixer_ValuePropertyChanged;
            #endregion
            #region ANS
            for (int i = 0; i < InAnsViewData.MixerValues.Length; i++)
                if (InAnsViewData.MixerValues[i] != null)
                    InAnsViewData.MixerValues[i].PropertyChanged += AFCAECANSMixer_ValuePropertyChanged;
            for (int i = 0; i < InAnsViewData.DanteMixerValues.Length; i++)
                if (InAnsViewData.DanteMixerValues[i] != null)
                    InAnsViewData.DanteMixerValues[i].PropertyChanged += AFCAECANSMixer_ValuePropertyChanged;
            #endregion
        }
        void AFCAECANSMixer_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ChangedOutTitle();
        }

        #endregion

        #region IPageUpData 成员
        /// <summary>
        /// GetViewData runs first, so both handler passes act on the newly fetched objects.
        /// Unregistering before registering keeps each handler attached only once when the service
        /// returns the same objects again. The title is then built as in LanguageChanged, and the
        /// grid is rebuilt.
        /// </summary>
        public override void UpdataParamer()
        {
            GetViewData();
            UnRegisterHandle();
            RegisterHandle();
            string title = string.Empty;
            if (BasicConfig.ModuleConfig.ModuleInfo.IsHaveAFC) title += LanguageString.Language.StrAFC[LanguageString.Language.Code] + '/';
            if (BasicConfig.ModuleConfig.ModuleInfo.IsHaveAEC) title += LanguageString.Language.StrAEC[LanguageString.Language.Code] + '/';
            if (BasicConfig.ModuleConfig.ModuleInfo.IsHaveANS) title += LanguageString.Language.StrANS[LanguageString.Language.Code] + '/';
            int index = title.LastIndexOf("/");
            if (index > 0)
                title = title.Substring(0, index);
            TitleName = title;
            UpdataView();
        }
        #endregion
        #region 数据获取
        /// <summary>
        /// Set only by GetViewData. They are null until the first UpdataParamer, and only the clear
        /// and save buttons check for that.
        /// </summary>
        public ViewData.InAfcMixerViewData InAfcViewData { get; set; }
        public ViewData.AecViewData InAecData { get; set; }
        public ViewData.InAnsMixerViewData InAnsViewData { get; set; }

        /// <summary>
        /// Fetches the three view-data objects, then for rows 0 to 15 binds each routing button to
        /// its value and copies the value's state. A null entry leaves that button's earlier
        /// binding as it was.
        /// </summary>
        private void GetViewData()
        {
            InAfcViewData = (ViewData.InAfcMixerViewData)ViewDataService.GetViewData(typeof(ViewData.InAfcMixerViewData));
            InAecData = (ViewData.AecViewData)ViewDataService.GetViewData(typeof(ViewData.AecViewData));
            InAnsViewData = (ViewData.InAnsMixerViewData)ViewDataService.GetViewData(typeof(ViewData.InAnsMixerViewData));
            // Each mixer value array must hold at least 16 entries, one per button.
            for (int i = 0; i < 16; i++)
            {
                if (InAfcViewData.MixerValues[i] != null)
                {
                    afc_localInputs[i].Value = InAfcViewData.MixerValues[i];
                    afc_localInputs[i].IsChecked = InAfcViewData.MixerValues[i].Value;
                }
                if (InAfcViewData.DanteMixerValues[i] != null)
                {
                    afc_danteInputs[i].Value = InAfcViewData.DanteMixerValues[i];
                    afc_danteInputs[i].IsChecked = InAfcViewData.DanteMixerValues[i].Value;
                }
                if (InAecData.LocalMixerValues[i] != null)
                {
                    aec_localInputs[i].Value = InAecData.LocalMixerValues[i];
                    aec_localInputs[i].IsChecked = InAecData.LocalMixerValues[i].Value;
                }
                if (InAecData.DanteMixerValues[i] != null)
                {
                    aec_danteInputs[i].Value = InAecData.DanteMixerValues[i];
                    aec_danteInputs[i].IsChecked = InAecData.DanteMixerValues[i].Value;
                }
                if (InAecData.RemoteMixerValues[i] != null)
                {
                    aec_remoteInputs[i].Value = InAecData.RemoteMixerValues[i];
                    aec_remoteInputs[i].IsChecked = InAecData.RemoteMixerValues[i].Value;
                }
                if (InAecData.DanteRemoteMixerValues[i] != null)
                {
                    aec_remoteDanteInputs[i].Value = InAecData.DanteRemoteMixerValues[i];
                    aec_remoteDanteInputs[i].IsChecked = InAecData.DanteRemoteMixerValues[i].Value;
                }
                if (InAnsViewData.MixerValues[i] != null)
                {
                    ans_localInputs[i].Value = InAnsViewData.MixerValues[i];
                    ans_localInputs[i].IsChecked = InAnsViewData.MixerValues[i].Value;
                }
                if (InAnsViewData.DanteMixerValues[i] != null)
                {
                    ans_danteInputs[i].Value = InAnsViewData.DanteMixerValues[i];
                    ans_danteInputs[i].IsChecked = InAnsViewData.DanteMixerValues[i].Value;
                }
            }
            #region AFC
            // Filter setup runs only when bands exist. The band count must not exceed 16, the
            // number of editors in each list.
            if (InAfcViewData.EQFilter.Count > 0)
            {
                // The diagram receives the filter list itself plus its count, so it draws the same
                // band objects the editors change.
                biquadsDiagram1.afcParamList = InAfcViewData.EQFilter;
                biquadsDiagram1.FilterNum = InAfcViewData.EQFilter.Count;
                for (int i = 0; i < InAfcViewData.EQFilter.Count; i++)
                {
                    // Removing and then adding keeps exactly one EQ_PropertyChanged attached to
                    // each value across repeated loads.
                    InAfcViewData.EQFilter[i].Gain.PropertyChanged -= EQ_PropertyChanged;
                    InAfcViewData.EQFilter[i].Freq.PropertyChanged -= EQ_PropertyChanged;
                    InAfcViewData.EQFilter[i].QValue.PropertyChanged -= EQ_PropertyChanged;
                    InAfcViewData.EQFilter[i].Gain.PropertyChanged += EQ_PropertyChanged;
                    InAfcViewData.EQFilter[i].Freq.PropertyChanged += EQ_PropertyChanged;
                    InAfcViewData.EQFilter[i].QValue.PropertyChanged += EQ_PropertyChanged;
                    // Each editor gets its band's limits first, then its current value.
                    freqs[i].MaxValue = InAfcViewData.EQFilter[i].Freq.max;
                    freqs[i].MinValue = InAfcViewData.EQFilter[i].Freq.min;
                    freqs[i].Value = InAfcViewData.EQFilter[i].Freq.Value;
                    gains[i].MaxValue = InAfcViewData.EQFilter[i].Gain.max;
                    gains[i].MinValue = InAfcViewData.EQFilter[i].Gain.min;
                    gains[i].Value = InAfcViewData.EQFilter[i].Gain.Value;
                    qValues[i].MaxValue = InAfcViewData.EQFilter[i].QValue.max;
                    qValues[i].MinValue = InAfcViewData.EQFilter[i].QValue.min;
                    qValues[i].Value = InAfcViewData.EQFilter[i].QValue.Value;
                    // Reverse lookup of FType in _modeData. An FType with no match leaves the
                    // combo's selection unchanged.
                    for (int j = 0; j < _modeData.Length; j++)
                    {
                        if (_modeData[j] == InAfcViewData.EQFilter[i].FType.Value)
                        {
                            comboBoxes[i].SelectedIndex = j;
                            break;
                        }
                    }
                    // Called with a null argument so the editors and the diagram show the current
                    // values straight away.
                    EQ_PropertyChanged(InAfcViewData.EQFilter[i].Freq, null);
                    EQ_PropertyChanged(InAfcViewData.EQFilter[i].Gain, null);
                    EQ_PropertyChanged(InAfcViewData.EQFilter[i].QValue, null);
                }
                // Threshold, DecTime and bypass take their limits and values from the same AFC
                // data object.
                txt_threshold.MaxValue = InAfcViewData.Threshold.max;
                txt_threshold.MinValue = InAfcViewData.Threshold.min;
                txt_threshold.Value = InAfcViewData.Threshold.Value;
                txt_moveFreq.MaxValue = InAfcViewData.DecTime.max;
                txt_moveFreq.MinValue = InAfcViewData.DecTime.min;
                txt_moveFreq.Value = InAfcViewData.DecTime.Value;
                chk_bypass.Value = InAfcViewData.ByPass;
            }
            #endregion
            #region Aec
            // Setting an index that differs from the current one fires
            // ComboBox_level_SelectionChanged, which writes the matching list value back. A stored
            // level not in the list selects index 0, so the list's first value is written if the
            // index changes.
            comboBox_ans_level.SelectedIndex = GetAecLevelIndex(InAnsViewData.AnsLevel.Value, AecNsLevel);
            comboBox_ns_level.SelectedIndex = GetAecLevelIndex(InAecData.AecNsLevel.Value, AecNsLevel);
            comboBox_level.SelectedIndex = GetAecLevelIndex(InAecData.AecLevel.Value, AecLevel);
            #endregion

            ChangedOutTitle();
        }

        /// <summary>
        /// Returns the position of the first entry equal to value, or 0 when none matches; in
        /// AecLevel, 300 gives 1 and 250 gives 0.
        /// </summary>
        private int GetAecLevelIndex(short value, List<short> lst)
        {
            for (int i = 0; i < lst.Count; i++)
                if (lst[i].Equals(value))
                    return i;
            return 0;
        }

        /// <summary>
        /// Finds which band and parameter the sender is by reference comparison, then updates that
        /// band's editor and its curve in the diagram. Gain and Q reach the diagram divided by 100,
        /// so a raw 350 becomes 3.5; frequency passes unchanged. A sender not found among the bands
        /// is ignored.
        /// </summary>
        void EQ_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (sender is INotifyValue)
            {
                INotifyValue SingleParam = sender as INotifyValue;
                for (int j = 0; j < InAfcViewData.EQFilter.Count; j++)
                {
                    if (SingleParam == InAfcViewData.EQFilter[j].Gain)
                    {
                        gains[j].Value = Convert.ToDouble(SingleParam.Value);
                        // The value is cast to int before the float division, so it must hold an
                        // int or the cast throws.
                        biquadsDiagram1.UpdateBandGain(j, (int)SingleParam.Value / 100f);
                        break;
                    }
                    else if (SingleParam == InAfcViewData.EQFilter[j].Freq)
                    {
                        freqs[j].Value = Convert.ToDouble(SingleParam.Value);
                        biquadsDiagram1.UpdateBandFreq(j, (ushort)SingleParam.Value);
                        break;
                    }
                    else if (SingleParam == InAfcViewData.EQFilter[j].QValue)
                    {
                        qValues[j].Value = Convert.ToDouble(SingleParam.Value);
                        biquadsDiagram1.UpdateBandBW(j, (int)SingleParam.Value / 100f);
                        break;
                    }
                }
            }
        }
        #endregion
    }
}
