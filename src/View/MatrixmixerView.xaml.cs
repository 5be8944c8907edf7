/*
 * Builds and runs an audio mixer matrix editor: output channels are rows, input channels plus
 * optional processing and playback sources are columns, and each cell is a toggle that routes an
 * input to an output. UpdataView rebuilds the whole canvas from MatrixViewData. GetInRealIndex and
 * GetOutRealIndex translate display positions into matrix indexes, so the cell buttons, the gain
 * popup and the data handlers all address the same MixMatrixValues and MixMatrixGain entries.
 * Selecting an output title opens a popup of sliders and text boxes, one pair per column, that
 * edit that row's gains. ViewData must be assigned before any of this can run, because every step
 * reads MatrixData.
 */
using Tiger.bas.Configuration;
using Tiger.bas.Manager;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;
using System.ComponentModel;
using VelteTor.Configuration;
using VelteTor.View.ViewData;
using VelteTor.CustomControl;
using VelteTor.Service;
using VelteTor.Core;
using VelteTor.LanguageString;

namespace VelteTor.View
{
    /// <summary>
    /// MatrixMixerView.xaml 的交互逻辑
    /// </summary>
    public partial class MatrixMixerView : BaseView
    {
        /// <summary>
        /// Not read or written anywhere in this class.
        /// </summary>
        public MatrixParm CurMatrixParm;
        /// <summary>
        /// The output title button that is currently selected. The gain popup edits its row, and
        /// ShowGain positions the popup under it.
        /// </summary>
        public MixerCheckButton CurrOutTitle { get; set; }
        /// <summary>
        /// The "clear" corner button. It acts as a momentary control: its handler resets the whole
        /// matrix and then unchecks it again.
        /// </summary>
        public MixerCheckButton ClearMixBtn { get; set; }
        /// <summary>
        /// The cell the pointer was last over. PreviewMouseMove uses it to skip re-highlighting
        /// while the pointer stays inside the same cell.
        /// </summary>
        private MixerCheckButton currMix { get; set; }

        /// <summary>
        /// When true, analog and Dante channels are shown one kind at a time, chosen with the radio
        /// buttons. When false, both kinds are laid out side by side in one wide matrix.
        /// </summary>
        private bool IsFlexedChnn = true;

        #region 数据集合
        /// <summary>
        /// 自定义增益兰
        /// </summary>
        private List<customTextBox> customTextBoxes = new List<customTextBox>();
        /// <summary>
        /// 自定义滑动条
        /// </summary>
        private List<SliderEx> sliderIces = new List<SliderEx>();
        /// <summary>
        /// 输入节点列表
        /// </summary>
        private List<MixerCheckButton> inputTitle = new List<MixerCheckButton>();
        /// <summary>
        /// 输出节点列表
        /// </summary>
        private List<MixerCheckButton> outputTitle = new List<MixerCheckButton>();
        /// <summary>
        /// 所有混音按钮列表
        /// </summary>
        private List<MixerCheckButton> listMixerBtns = new List<MixerCheckButton>();
        /// <summary>
        /// AFC ANS AEC AM 通道索引字典
        /// </summary>
        private Dictionary<int, int> AFC_NS_AEX_AM_USB_Index = new Dictionary<int, int>();
        #endregion

        /// <summary>
        /// When false, the clear button is still created and wired, but it is not placed on the
        /// canvas.
        /// </summary>
        public bool IsShowClearRec = true;
        /// <summary>
        /// Set while a topology is being downloaded and cleared once its analysis finishes. Nothing
        /// else in this class reads it.
        /// </summary>
        private bool _isInSelChange = false;
        /// <summary>
        /// A fixed 34×34 grid of per-cell state, indexed [row][column]. Value_PropertyChanged
        /// indexes it with display row and column, so RowCount and ColCount must stay at or below
        /// 34.
        /// </summary>
        readonly List<List<VirtualButton>> _listVirtualButtons = new List<List<VirtualButton>>();
        /// <summary>
        /// Defaults only. UpdataView replaces both counts with the outputs and inputs currently
        /// shown, plus any extra processing or USB lines.
        /// </summary>
        private int RowCount = 17;// Total number of rows
        private int ColCount = 21;// Total number of columns
        /// <summary>
        /// The output title column and the cell columns are both 65 wide. Popup and title alignment
        /// rely on these two values being equal.
        /// </summary>
        private double OutBtnWid = 65; // outtitle btn width
        private double mixWid = 65; // btn width
        /// <summary>
        /// Recomputed by UpdataView from the view's actual height, so every row fits vertically.
        /// </summary>
        private double mixHeight = 20; // btn height
        /// <summary>
        /// Which channel kind the radio buttons currently select for each side. These only matter
        /// while IsFlexedChnn is true.
        /// </summary>
        private bool IsAnalogInpChnn = true;
        private bool IsAnalogOutpChnn = true;
        /// <summary>
        /// 拼接空隙
        /// </summary>
        private int dicSpace = 1;

        #region 绘制参数
        /// <summary>
        /// Running drawing cursor for canvas placement. UpdataView resets it before each pass.
        /// </summary>
        private double startX = 2;
        private double startY = 0;
        #endregion

        #region D80 相关
        /// <summary>
        /// 当前选中的通道
        /// </summary>
        public List<int> CurViList = new List<int>();
        /// <summary>
        /// 是否是16*16的机头
        /// </summary>
        private bool isD1616 = true;
        #endregion

        /// <summary>
        /// Default matrix input indexes of the AFC, ANS, AEC and auto-mixer sources. UpdataParamer
        /// overwrites them from MatrixData.
        /// </summary>
        private int afcIndex = 16;
        private int ansIndex = 17;
        private int aecIndex = 18;
        private int amIndex = 19;

        /// <summary>
        /// Sets up everything that does not depend on device data: radio handlers, slider and text
        /// box pools, topology listeners, the virtual grid and the hover handlers. Drawing waits
        /// for ViewData and rendering.
        /// </summary>
        public MatrixMixerView()
        {
            InitializeComponent();
            // Read once here. Changing the setting later does not resize the slider and text box
            // pools built below.
            IsFlexedChnn = DeviceConfig.SysConfig.IsFlexedMixerChnn;
            // 为RadioButton添加选中事件的响应函数
            rad_inp_analog.Checked += Dante_analog_Checked;
            // All four radio buttons share one handler, which reads both groups' states and
            // redraws.
            rad_inp_dante.Checked += Dante_analog_Checked;
            rad_outp_analog.Checked += Dante_analog_Checked;
            rad_outp_dante.Checked += Dante_analog_Checked;

            // define col count; 
            if (!IsFlexedChnn) ColCount = 37;
            // Pools one slider and one text box per possible column: 21 in flexed mode, 37 when
            // analog and Dante are combined. SetGainPopup takes its columns from these pools, so
            // the displayed column count must not exceed the pool size.
            for (int i = 0; i < ColCount; i++)
            {
                sliderIces.Add(GetSlider());
                customTextBoxes.Add(GetCusTextBox());
            }

            //  监听 加载布局模板 事件
            DevManager.TopoDownLoaded += PresetManager_TopoDownLoaded;
            //  监听 调整矩阵布局事件 事件
            DevManager.TopoAnalysised += DevManager_TopoAnalysised;

            // 创建虚拟点位表按钮列表
            _listVirtualButtons.Clear();
            // 34×34 covers the largest combined channel layout. Each entry starts Enabled and is
            // reused on every redraw.
            for (int i = 0; i < 34; i++)
            {
                List<VirtualButton> listVirtualButton = new List<VirtualButton>();
                for (int j = 0; j < 34; j++)
                {
                    VirtualButton vb = new VirtualButton();
                    listVirtualButton.Add(vb);
                }
                _listVirtualButtons.Add(listVirtualButton);
            }

            // Hover tracking is done on the whole canvas by hit-testing LocationRect, not through
            // handlers on each cell.
            Canvas_Mixbtn.PreviewMouseMove += Canvas_Mixbtn_PreviewMouseMove;
            Canvas_Mixbtn.MouseLeave += Canvas_Mixbtn_MouseLeave;
        }

        private void Canvas_Mixbtn_MouseLeave(object sender, MouseEventArgs e)
        {
            // Removes the row/column highlight left over from the last hover when the pointer
            // exits the matrix.
            this.Cursor = Cursors.Arrow;
            foreach (var btn in listMixerBtns)
                btn.IsMouseOverBkg = false;
        }

        /// <summary>
        /// 加载新文件时候 切换通道
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PresetManager_TopoDownLoaded(object sender, NetEventArgs e)
        {
            // Marks the start of a topology download. DevManager_TopoAnalysised clears the flag
            // again.
            _isInSelChange = true;
        }

        /// <summary>
        /// 加载完成布局变更
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DevManager_TopoAnalysised(object sender, NetEventArgs e)
        {
            _isInSelChange = false;
        }

        /// <summary>
        /// 创建滑动条
        /// </summary>
        /// <returns></returns>
        private SliderEx GetSlider()
        {
            // Every slider in the pool shares this handler. Which gain cell a slider edits is
            // decided later by the int[] that OutMix_CheckedChanged stores in its DataContext.
            SliderEx Slider = new SliderEx();
            Slider.Style = sliderMode.Style;
            Slider.Orientation = Orientation.Vertical;
            Slider.Width = 16;
            Slider.Height = 120;
            Slider.VerticalAlignment = System.Windows.VerticalAlignment.Top;
            Slider.Margin = new Thickness(0, 2, 0, 2);
            Slider.HorizontalAlignment = HorizontalAlignment.Center;
            Slider.ValueChanged += Slider_ValueChanged;
            return Slider;
        }

        /// <summary>
        /// 创建文本框
        /// </summary>
        /// <returns></returns>
        private customTextBox GetCusTextBox()
        {
            // Two decimal offset places with one kept digit, matching the (value, 2, 1) formatting
            // that GetGainText uses for cell captions.
            customTextBox cusTextBox = new customTextBox();
            cusTextBox.Width = 40;
            cusTextBox.Height = 22;
            cusTextBox.DecimalOffset = 2;
            cusTextBox.ReserveNum = 1;
            cusTextBox.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
            cusTextBox.Margin = new Thickness(0, 0, 0, 2);
            cusTextBox.ValueChanged += CustomText_ValueChanged;
            cusTextBox.HorizontalAlignment = HorizontalAlignment.Center;
            cusTextBox.Style = cusTextMode.Style;
            return cusTextBox;
        }

        /// <summary>
        /// 自定义文本框事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void CustomText_ValueChanged(object sender, EventArgs e)
        {
            // DataContext holds {matrix input index, matrix output index}. It is null until an
            // output title has been selected, and the handler ignores changes until then.
            customTextBox cus = (customTextBox)sender;
            if (cus.DataContext == null) return;
            int[] xy = (int[])cus.DataContext;

            // Finds the slider bound to the same cell and copies the value into it, so both
            // controls in a popup column agree.
            for (int i = 0; i < sliderIces.Count; i++)
            {
                var sliders = (int[])sliderIces[i].DataContext;
                if (sliders[0] == xy[0] && sliders[1] == xy[1])
                {
                    sliderIces[i].Value = cus.Value;
                    break;
                }
            }

            //数据更新
            MatrixData.MixMatrixGain[xy[0], xy[1]].Value = Convert.ToInt16(cus.Value);
            var canvasBtn = listMixerBtns.Find(d => d.InIndex == xy[0] & d.OutIndex == xy[1]);
            canvasBtn.Text = GetGainText(xy[0], xy[1]);//赋值增益值
        }

        /// <summary>
        /// Formats a cell's stored gain for display. A value that formats as "0.0" gives an empty
        /// string, so cells with zero gain show no caption.
        /// </summary>
        public string GetGainText(int inIndex, int outIndex)
        {
            var str = ScrollViewerBehavior.TextFormatString(MatrixData.MixMatrixGain[inIndex, outIndex].Value, 2, 1);
            if (str.Equals("0.0")) str = string.Empty;
            return str;
        }

        /// <summary>
        /// 自定义滑动条的值change事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Mirror of CustomText_ValueChanged: syncs the matching text box, writes the Int16
            // gain and refreshes the cell caption.
            SliderEx slider = (SliderEx)sender;
            if (slider.DataContext == null) return;
            int[] xy = (int[])slider.DataContext;

            for (int i = 0; i < customTextBoxes.Count; i++)
            {
                var txt = (int[])customTextBoxes[i].DataContext;
                if (txt[0] == xy[0] && txt[1] == xy[1])
                {
                    customTextBoxes[i].Value = slider.Value;
                    break;
                }
            }

            //数据更新
            MatrixData.MixMatrixGain[xy[0], xy[1]].Value = Convert.ToInt16(slider.Value);
            var canvasBtn = listMixerBtns.Find(d => d.InIndex == xy[0] & d.OutIndex == xy[1]);
            canvasBtn.Text = GetGainText(xy[0], xy[1]);//赋值增益值
        }

        private void Dante_analog_Checked(object sender, RoutedEventArgs e)
        {
            // Both radio groups are read on every check, so one handler serves input and output
            // switching alike.
            IsAnalogInpChnn = rad_inp_analog.IsChecked.Value;
            IsAnalogOutpChnn = rad_outp_analog.IsChecked.Value;
            UpdataView();
        }

        /// <summary>
        /// 界面刷新
        /// </summary>
        private void UpdataView()
        {
            // Queued on the dispatcher so layout sizes are valid. It also means callers such as
            // UpdataParamer finish before the rebuild runs. A view with zero actual size is
            // skipped.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (this.ActualWidth == 0 || this.ActualHeight == 0) return;
                // The analog/Dante switch panels are shown only on 16×16 units. Non-flexed mode
                // hides them again just below.
                pnl_sel_outp.Visibility = pnl_sel_inp.Visibility = isD1616 ? Visibility.Visible : Visibility.Collapsed;//如果不是16x16的机器隐藏切换analog/dante按钮
                double w = OutBtnWid;
                double lbl_width = 24;
                // In flexed mode only one channel kind per side is shown. For example, with Dante
                // inputs selected, inp becomes InDigitChnNum.
                int inp = (int)(IsAnalogInpChnn ? BasicConfig.ModuleInfo.InChnnNum : BasicConfig.ModuleInfo.InDigitChnNum);
                int outp = (int)(IsAnalogOutpChnn ? BasicConfig.ModuleInfo.OutChnnNum : BasicConfig.ModuleInfo.OutDigitChnNum);
                var target = 1.5;
                // Combined mode drops the label allowance and shrinks the height margin factor. It
                // counts analog plus Dante channels, for example 12 + 16 = 28 input columns.
                if (!IsFlexedChnn)
                {
                    lbl_width = 0; target = 1.1;
                    pnl_sel_outp.Visibility = pnl_sel_inp.Visibility = Visibility.Collapsed;
                    inp = (int)(BasicConfig.ModuleInfo.InChnnNum + BasicConfig.ModuleInfo.InDigitChnNum);
                    outp = (int)(BasicConfig.ModuleInfo.OutChnnNum + BasicConfig.ModuleInfo.OutDigitChnNum);
                }
                RowCount = outp;
                ColCount = inp;
                // Maps display column positions past the channel inputs to matrix input indexes.
                // Example: with 16 inputs and AFC plus ANS present, column 16 maps to afcIndex and
                // column 17 to ansIndex, and ColCount becomes 18.
                AFC_NS_AEX_AM_USB_Index.Clear();
                if (DeviceConfig.SysConfig.IsDisplayAMAFCANSAECToMixer)
                {
                    if (BasicConfig.ModuleInfo.IsHaveAFC)
                    {
                        AFC_NS_AEX_AM_USB_Index.Add(ColCount, afcIndex);
                        ColCount++;
                    }
                    if (BasicConfig.ModuleInfo.IsHaveANS)
                    {
                        AFC_NS_AEX_AM_USB_Index.Add(ColCount, ansIndex);
                        ColCount++;
                    }
                    if (BasicConfig.ModuleInfo.IsHaveAEC)
                    {
                        AFC_NS_AEX_AM_USB_Index.Add(ColCount, aecIndex);
                        ColCount++;
                    }
                    if (BasicConfig.ModuleInfo.IsHaveAutoMixer)
                    {
                        AFC_NS_AEX_AM_USB_Index.Add(ColCount, amIndex);
                        ColCount++;
                    }
                    // Duck uses amIndex, the same matrix source as the auto mixer. The title loop
                    // tells the two apart by the module flags.
                    if (BasicConfig.ModuleInfo.IsHaveDuck)
                    {
                        AFC_NS_AEX_AM_USB_Index.Add(ColCount, amIndex);
                        ColCount++;
                    }
                }
                // The USB line adds both a playback column and a record row. Its column maps to
                // matrix index 32 on 16×16 units and 21 otherwise.
                if (BasicConfig.ModuleInfo.IsHaveUSB && !DeviceConfig.SysConfig.IsAppTPS)
                {
                    AFC_NS_AEX_AM_USB_Index.Add(ColCount, isD1616 ? 32 : 21);
                    RowCount++;
                    ColCount++;
                }
                // Total width is the title column plus one 66-unit slot per column. Example: 18
                // columns gives 65 + 18 × 66 = 1253, plus 40 for the switch panel when it is
                // visible.
                w = w + ColCount * (mixWid + dicSpace);
                if (isD1616 && pnl_sel_outp.Visibility == Visibility.Visible) w += 40; //切换analog/dante按钮宽度
                grid_popup.Width = ColCount * (mixWid + dicSpace);
                // Splits the available height over the rows plus the input title row. Example:
                // height 600, 24 + 24 reserved, 17 rows gives 552 / 18 ≈ 30.67, minus 1.5 ≈ 29.17
                // per button.
                mixHeight = (this.ActualHeight - 24 - (isD1616 ? lbl_width : 0)) / (RowCount + 1) - dicSpace * target; //计算混音按钮整体高度
                // Every redraw discards all buttons and lists and recreates them. References to
                // old buttons, such as CurrOutTitle, then point at buttons no longer on the
                // canvas, which is why it is unchecked at the end.
                Canvas_Mixbtn.Children.Clear();
                listMixerBtns.Clear();
                inputTitle.Clear();
                outputTitle.Clear();

                //变量初始数值
                startY = 0;
                startX = 2;

                //清除按钮
                var ClearTitle = GetMixBtn(0, 0, LanguageString.Language.StrClear[LanguageString.Language.Code], true);
                ClearTitle.Width = OutBtnWid;
                ClearTitle.Height = mixHeight;
                ClearTitle.DefaultColor = Brushes.Gray;
                ClearTitle.TextColor = Brushes.White;
                Canvas.SetLeft(ClearTitle, startX);
                Canvas.SetTop(ClearTitle, startY);
                if (IsShowClearRec) Canvas_Mixbtn.Children.Add(ClearTitle);
                ClearMixBtn = ClearTitle;
                // A new clear button, and a new handler subscription, is created on each redraw.
                ClearMixBtn.CheckedChanged += ClearMixBtn_CheckedChanged;
                ClearMixBtn.Visibility = DeviceConfig.SysConfig.IsAppTPS ? Visibility.Hidden : Visibility.Visible;

                //依次加载输出端
                startY = mixHeight + dicSpace;
                var analogInpNum = (int)BasicConfig.ModuleConfig.ModuleInfo.InChnnNum;
                var analogOutNum = (int)BasicConfig.ModuleConfig.ModuleInfo.OutChnnNum;
                // Output titles get OutIndex set to their display row. OutMix_CheckedChanged later
                // converts that through GetOutRealIndex.
                for (int i = 0; i < RowCount; i++)
                {
                    MixerCheckButton outtitle = GetMixBtn(0, i, "OUT" + (i + 1), true);
                    outtitle.TextColor = Brushes.White;
                    // The row just past the channel outputs is the USB record row. It gets a fixed
                    // caption and is left out of outputTitle, so channel renames never overwrite
                    // it.
                    if (i == outp && BasicConfig.ModuleInfo.IsHaveUSB) //如果描述的是USB，那就输出为USB,不能修改
                    {
                        outtitle.Text = LanguageString.Language.StrRec[LanguageString.Language.Code];
                    }
                    else
                    {
                        if (IsFlexedChnn) outtitle.Text = IsAnalogOutpChnn ? MatrixData.OutputChanName[i].Value : MatrixData.DanteOutChanName[i].Value;
                        else outtitle.Text = i < analogOutNum ? MatrixData.OutputChanName[i].Value : MatrixData.DanteOutChanName[i - analogOutNum].Value;
                        outputTitle.Add(outtitle);
                    }
                    outtitle.ToolTip = outtitle.Text;
                    outtitle.DefaultColor = Brushes.Gray;
                    outtitle.CheckedColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#E7D990"));
                    outtitle.CheckedChanged += OutMix_CheckedChanged;
                    outtitle.Width = OutBtnWid;
                    outtitle.Height = mixHeight;
                    Canvas.SetLeft(outtitle, startX);
                    Canvas.SetTop(outtitle, startY);
                    // LocationRect is what PreviewMouseMove and ShowGain use for hit-testing and
                    // placement, so it must match the canvas position set above.
                    outtitle.LocationRect = new Rect(startX, startY, mixWid, mixHeight);
                    Canvas_Mixbtn.Children.Add(outtitle);
                    startY = startY + mixHeight + dicSpace;
                }

                //添加输入标题
                startX = OutBtnWid + dicSpace + 2;
                startY = 0;
                for (int i = 0; i < ColCount; i++)
                {
                    MixerCheckButton intitle = GetMixBtn(0, i, "IN" + (i + 1), true);
                    intitle.TextColor = Brushes.White;
                    // Columns past the channel inputs are processing or playback sources. Without
                    // the processing display setting, the only such column is the USB playback
                    // one.
                    if (!(i < inp)) //主机播放要放到最后一位
                    {
                        if (!DeviceConfig.SysConfig.IsDisplayAMAFCANSAECToMixer) intitle.Text = LanguageString.Language.StrPlay[LanguageString.Language.Code];
                        else
                        {
                            // Each extra column is labeled from the matrix index it maps to. Auto
                            // mixer and ducker share amIndex, so the module flags pick which
                            // caption is shown.
                            if (AFC_NS_AEX_AM_USB_Index.Keys.Contains(i))
                            {
                                intitle.IsAddDotToMaxString = false;
                                var index = AFC_NS_AEX_AM_USB_Index[i];
                                #region 判断mixer的239,240,241,242的状态
                                if (index == afcIndex) intitle.Text = LanguageString.Language.StrAFC[LanguageString.Language.Code];
                                else if (index == ansIndex) intitle.Text = LanguageString.Language.StrANS[LanguageString.Language.Code];
                                else if (index == aecIndex) intitle.Text = LanguageString.Language.StrAEC[LanguageString.Language.Code];
                                else if (index == amIndex && BasicConfig.ModuleInfo.IsHaveAutoMixer) intitle.Text = LanguageString.Language.StrAutoMixer2[LanguageString.Language.Code];
                                else if (index == amIndex && BasicConfig.ModuleInfo.IsHaveDuck) intitle.Text = LanguageString.Language.StrDucker[LanguageString.Language.Code];
                                else if (index == (isD1616 ? 32 : 21)) intitle.Text = LanguageString.Language.StrPlay[LanguageString.Language.Code];//主机播放固定在16x16的机型播放等于32；固定在8x8的机型主机播放等于21.
                                #endregion
                            }
                        }
                    }
                    else
                    {
                        if (IsFlexedChnn) intitle.Text = IsAnalogInpChnn ? MatrixData.InputChanName[i].Value : MatrixData.DanteInChanName[i].Value;
                        else intitle.Text = i < analogInpNum ? MatrixData.InputChanName[i].Value : MatrixData.DanteInChanName[i - analogInpNum].Value;
                        intitle.ToolTip = intitle.Text;
                        // Only channel input titles are collected, so ChannelName_PropertyChanged
                        // can index inputTitle by display column.
                        inputTitle.Add(intitle);
                    }
                    intitle.DefaultColor = Brushes.Gray;
                    intitle.CheckedColor = Brushes.Gray;
                    Canvas.SetLeft(intitle, startX);
                    Canvas.SetTop(intitle, startY);
                    Canvas_Mixbtn.Children.Add(intitle);
                    startX = startX + mixWid + dicSpace;
                }

                //加载混音按钮
                startY = mixHeight + dicSpace;
                startX = OutBtnWid + dicSpace + 2;
                // s is the display row and h the display column. Each cell button stores the
                // translated matrix indexes, so clicks and data updates address MixMatrixValues
                // directly.
                for (int s = 0; s < RowCount; s++)
                {
                    startX = OutBtnWid + dicSpace + 2;
                    for (int h = 0; h < ColCount; h++)
                    {
                        var j = h; var i = s;
                        #region 跳点做转换
                        j = GetInRealIndex(h);
                        i = GetOutRealIndex(s);
                        #endregion

                        //添加按钮
                        MixerCheckButton Mixbtn = GetMixBtn(j, i, GetGainText(j, i), true);

                        if (h == outp) Mixbtn.CheckedColor = Mixbtn.AfcColor;
                        else if (h == outp + 1) Mixbtn.CheckedColor = Mixbtn.AnsColor;
                        else if (h == outp + 2) Mixbtn.CheckedColor = Mixbtn.AecColor;
                        else if (h == outp + 3) Mixbtn.CheckedColor = Mixbtn.AmColor;

                        Canvas.SetLeft(Mixbtn, startX);
                        Canvas.SetTop(Mixbtn, startY);
                        Mixbtn.LocationRect = new Rect(startX, startY, mixWid, mixHeight);
                        Canvas_Mixbtn.Children.Add(Mixbtn);
                        startX = startX + mixWid + dicSpace;
                        // The cell's toggle state and backing value object come from the matrix at
                        // the translated indexes. Mix_CheckedChanged writes changes back to the
                        // same entry.
                        Mixbtn.Tag = MatrixData.MixMatrixValues[j, i].Value;
                        Mixbtn.IsChecked = MatrixData.MixMatrixValues[j, i].Value;
                        Mixbtn.Value = MatrixData.MixMatrixValues[j, i];
                        Mixbtn.CheckedChanged += Mix_CheckedChanged;
                        listMixerBtns.Add(Mixbtn);
                    }
                    startY = startY + mixHeight + dicSpace;
                }

                // The old selected title belongs to the discarded button set, so it is unchecked
                // before the popup columns are rebuilt.
                if (CurrOutTitle != null && CurrOutTitle.IsChecked) CurrOutTitle.IsChecked = false;
                SetGainPopup(ColCount);
                // Runs one refresh pass over the new buttons. With a null sender, that pass does
                // not call InvalidateVisual.
                Value_PropertyChanged(null, null);
                // The extra 10 units add a margin around the computed matrix width.
                this.Width = w + 10;
            }));
        }

        /// <summary>
        /// 混音按钮的鼠标划过事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Canvas_Mixbtn_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            // IsDraging suppresses hover highlighting while a gain slider is being dragged.
            // Marking the event handled keeps the canvas from reacting.
            if (IsDraging) //增益滑动条鼠标按下拖动时，不做混音按钮变换
            {
                e.Handled = true;
                return;
            }
            this.Cursor = Cursors.Hand;

            var pos = e.GetPosition(Canvas_Mixbtn);
            // Hit-tests the pointer against each cell's stored rectangle. Title buttons are never
            // in listMixerBtns, so they never highlight.
            var curBtn = listMixerBtns.Find(v => v.LocationRect.Contains(pos));
            #region 鼠标划过混音按钮十字方向白块显示 
            if (curBtn == null)
            {
                foreach (var btn in listMixerBtns)
                    btn.IsMouseOverBkg = false;
            }
            else
            {
                if (curBtn.Equals(currMix)) return;
                currMix = curBtn;
                foreach (var btn in listMixerBtns)
                {
                    // Highlights the full cross through the hovered cell. Buttons carry matrix
                    // indexes, so the comparison uses matrix in/out indexes rather than display
                    // positions.
                    btn.IsMouseOverBkg = btn.OutIndex == curBtn.OutIndex || btn.InIndex == curBtn.InIndex;
                }
            }
            #endregion 
            Thread.Sleep(1);
        }

        /// <summary>
        /// 清除按钮勾选事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ClearMixBtn_CheckedChanged(object sender, EventArgs e)
        {
            // Responds only to the checked transition. Unchecking the button below raises this
            // again with IsChecked false, and nothing further happens.
            if (ClearMixBtn != null && ClearMixBtn.IsChecked)
            {
                for (int i = 0; i < MatrixData.MixMatrixValues.GetLength(0); i++)
                {
                    for (int j = 0; j < MatrixData.MixMatrixValues.GetLength(1); j++)
                        if (MatrixData.MixMatrixValues[i, j] != null) MatrixData.MixMatrixValues[i, j].Value = false;
                }
                for (int i = 0; i < MatrixData.MixMatrixGain.GetLength(0); i++)
                {
                    for (int j = 0; j < MatrixData.MixMatrixGain.GetLength(1); j++)
                        if (MatrixData.MixMatrixGain[i, j] != null) MatrixData.MixMatrixGain[i, j].Value = 0x0000;
                }
                // Captions are cleared directly because all gains are now zero, which GetGainText
                // would also render as empty.
                for (int i = 0; i < listMixerBtns.Count; i++)
                    listMixerBtns[i].Text = string.Empty;
                ClearMixBtn.IsChecked = false;
                // Unchecking the current output title clears the state OutMix_CheckedChanged uses
                // to decide whether the gain popup is shown.
                if (CurrOutTitle != null) CurrOutTitle.IsChecked = false;
            }
        }

        #region 混音滑动条
        /// <summary>
        /// Rebuilds the popup grid with one star-sized column per matrix column. Each column holds
        /// a right-hand divider border, a pooled slider and a pooled text box. It indexes the
        /// constructor's pools directly, so colCount must not exceed their size.
        /// </summary>
        private void SetGainPopup(int colCount)
        {
            grid_popup.ColumnDefinitions.Clear();
            grid_popup.Children.Clear();
            for (int i = 0; i < colCount; i++)
            {
                var cd = new ColumnDefinition();
                cd.Width = new GridLength(mixWid, GridUnitType.Star);
                grid_popup.ColumnDefinitions.Add(cd);

                var slider = sliderIces[i];
                var text = customTextBoxes[i];

                var bd = new Border();
                bd.BorderThickness = new Thickness(0, 0, dicSpace, 0);
                bd.BorderBrush = Brushes.Black;

                bd.SetValue(Grid.ColumnProperty, i);
                slider.SetValue(Grid.ColumnProperty, i);
                text.SetValue(Grid.ColumnProperty, i);

                grid_popup.Children.Add(bd);
                grid_popup.Children.Add(slider);
                grid_popup.Children.Add(text);
            }
        }

        /// <summary>
        /// 单击输出端显示其输入端增益调整弹出框
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OutMix_CheckedChanged(object sender, EventArgs e)
        {
            // Output titles behave like radio buttons: selecting a new one unchecks the previous
            // one first.
            var title = (MixerCheckButton)sender;
            if (CurrOutTitle != null && !CurrOutTitle.Equals(title)) CurrOutTitle.IsChecked = false;
            CurrOutTitle = title;
            if (title.IsChecked)
            {
                // Column i of the popup is bound to the same matrix input as display column i.
                // Example: in flexed 16×16 mode with Dante inputs shown, column 3 binds to input
                // 19.
                for (int i = 0; i < ColCount; i++)
                {
                    var j = i; var l = title.OutIndex;
                    j = GetInRealIndex(i);
                    l = GetOutRealIndex(title.OutIndex);
                    var param = new int[] { j, l };
                    // The same int[] is shared by the slider and text box in a column. Their
                    // ValueChanged handlers use it to find each other and the gain cell.
                    sliderIces[i].DataContext = param;
                    customTextBoxes[i].DataContext = param;
                    // Setting these values can raise the controls' ValueChanged handlers, which
                    // write the same stored gain back.
                    sliderIces[i].Value = MatrixData.MixMatrixGain[j, l].Value;
                    customTextBoxes[i].Value = MatrixData.MixMatrixGain[j, l].Value;
                }
            }
            // Shows the popup when the title became checked and hides it when it was unchecked.
            ShowGain(CurrOutTitle.IsChecked);
        }

        /// <summary>
        /// 获取输入机头端真实的索引
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public int GetInRealIndex(int index)
        {
            // Translates a display column to a matrix input index. Dante channels start at matrix
            // index 16 on 16×16 units and 8 otherwise. Columns past the channels come from
            // AFC_NS_AEX_AM_USB_Index.
            var i2 = 0;
            var inp = (int)(IsAnalogInpChnn ? BasicConfig.ModuleInfo.InChnnNum : BasicConfig.ModuleInfo.InDigitChnNum);
            if (!IsFlexedChnn) inp = (int)(BasicConfig.ModuleInfo.InChnnNum + BasicConfig.ModuleInfo.InDigitChnNum);
            // Combined example on a 16×16 unit with 12 analog inputs: column 5 stays 5, and column
            // 14 becomes 14 − 12 + 16 = 18.
            if (index < inp)
            {
                if (!IsFlexedChnn)
                {
                    if (isD1616)
                        i2 = index < BasicConfig.ModuleInfo.InChnnNum ? index : index - (int)BasicConfig.ModuleInfo.InChnnNum + 16;
                    else
                        i2 = index < BasicConfig.ModuleInfo.InChnnNum ? index : index - (int)BasicConfig.ModuleInfo.InChnnNum + 8;
                }
                else
                {
                    if (!isD1616)
                        i2 = IsAnalogInpChnn ? index : index + 8;
                    else
                        i2 = IsAnalogInpChnn ? index : index + 16;
                }
            }
            else i2 = AFC_NS_AEX_AM_USB_Index[index];
            return i2;
        }

        /// <summary>
        /// 获取输出端真实的索引
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public int GetOutRealIndex(int index)
        {
            // Translates a display row to a matrix output index. Dante outputs start at 16 or 8,
            // and the row right after all shown channels is the record row. Indexes at or beyond
            // RowCount return 0.
            if (index < RowCount)
            {
                if (!IsFlexedChnn)
                {
                    if (isD1616)
                    {
                        // Combined 16×16 example with 16 + 16 outputs: row 32 is the record row
                        // and maps to 32. Row 20 maps to 20 − 16 + 16 = 20.
                        if (index == (BasicConfig.ModuleInfo.OutChnnNum + BasicConfig.ModuleInfo.OutDigitChnNum))
                            return 32;
                        else
                            return index < BasicConfig.ModuleInfo.OutChnnNum ? index : index - (int)BasicConfig.ModuleInfo.OutChnnNum + 16;
                    }
                    else
                    {
                        if (index == (BasicConfig.ModuleInfo.OutChnnNum + BasicConfig.ModuleInfo.OutDigitChnNum))
                            return 16;
                        else
                            return index < BasicConfig.ModuleInfo.OutChnnNum ? index : index - (int)BasicConfig.ModuleInfo.OutChnnNum + 8;
                    }
                }
                else
                {
                    if (!isD1616)
                    {
                        // In flexed layout the recording row sits right after the outputs of the
                        // kind being shown.
                        if (index == (IsAnalogOutpChnn ? BasicConfig.ModuleInfo.OutChnnNum : BasicConfig.ModuleInfo.OutDigitChnNum)) return 16;
                        // Flexed 8-channel example with analog shown and 8 outputs: row 8 maps to
                        // 16. With Dante shown, row 3 maps to 11.
                        return IsAnalogOutpChnn ? index : index + 8;
                    }
                    else
                    {
                        if (index == (IsAnalogOutpChnn ? BasicConfig.ModuleInfo.OutChnnNum : BasicConfig.ModuleInfo.OutDigitChnNum)) return 32;
                        return IsAnalogOutpChnn ? index : index + 16;
                    }
                }
            }
            return 0;
        }


        /// <summary>
        /// 显示弹出框
        /// </summary>
        /// <param name="isopen"></param>
        private void ShowGain(bool isopen)
        {
            // Popup height is 150 for the slider area, plus 24 for the text row, plus the switch
            // panel height. It opens just below the selected title.
            if (CurrOutTitle == null) return;
            var h = 150.0 + 24 + pnl_sel_inp.ActualHeight;
            var t = CurrOutTitle.LocationRect.Y + mixHeight + dicSpace;
            // Flips above the title when it would overflow. Example: view height 600, title at Y
            // 500, row 29, panel 24 gives t = 530 and h = 198. Since 728 > 600, t becomes 530 −
            // 179 = 351.
            if (t + h > this.ActualHeight) t -= 150 + mixHeight;
            // Left edge is title X + 65 + 1 = 68, so popup column i lines up under matrix column
            // i.
            Canvas.SetLeft(grid_popup, CurrOutTitle.LocationRect.X + OutBtnWid + dicSpace);
            Canvas.SetTop(grid_popup, t);
            popup.Visibility = isopen ? Visibility.Visible : Visibility.Collapsed;
        }
        #endregion

        #region 混音开关
        private void Mix_CheckedChanged(object sender, EventArgs e)
        {
            // The cell holds matrix indexes, so the toggle writes straight into MixMatrixValues.
            // The resulting data change then drives Value_PropertyChanged to refresh flags.
            var checkbtn = (MixerCheckButton)sender;
            //改变参数
            MatrixData.MixMatrixValues[checkbtn.InIndex, checkbtn.OutIndex].Value = checkbtn.IsChecked;
        }
        /// <summary>
        /// j is the matrix input and i the matrix output for cells. Title buttons instead pass 0
        /// and their display position.
        /// </summary>
        private MixerCheckButton GetMixBtn(int j, int i, string text, bool isEnabled)
        {
            var mixerCheckBtn = new MixerCheckButton();
            mixerCheckBtn.InIndex = j;
            mixerCheckBtn.OutIndex = i;
            mixerCheckBtn.Width = mixWid;
            mixerCheckBtn.Height = mixHeight;
            mixerCheckBtn.Text = text;
            mixerCheckBtn.IsEnabled = isEnabled;
            return mixerCheckBtn;
        }
        #endregion

        #region 非公开方法
        /// <summary>
        /// Every render refreshes the title and queues a full UpdataView rebuild. A data change
        /// that calls InvalidateVisual therefore leads to a complete redraw.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            TitleName = LanguageString.Language.StrMixer[LanguageString.Language.Code];
            UpdataView();
            base.OnRender(drawingContext);
        }
        #endregion

        #region 实现父类的方法

        public MatrixViewData MatrixData { get; set; }

        public override IViewData ViewData
        {
            get
            {
                return MatrixData;
            }
            // Detaches handlers from the previous data object before swapping, so old channel
            // names and matrix cells stop driving this view.
            set
            {
                if (MatrixData != null)
                    UnRegisterHandle();
                MatrixData = (MatrixViewData)value;

                if (MatrixData != null)
                    UpdataParamer();
            }
        }

        #region 监听事件
        public void UnRegisterHandle()
        {
            // Removes every handler RegisterHandle adds. UpdataParamer calls both in sequence, so
            // handlers are never attached twice to the same data.
            for (int i = 0; i < MatrixData.InputChanName.Length; i++)
                if (MatrixData.InputChanName[i] != null) MatrixData.InputChanName[i].PropertyChanged -= ChannelName_PropertyChanged;
            for (int i = 0; i < MatrixData.DanteInChanName.Length; i++)
                if (MatrixData.DanteInChanName[i] != null) MatrixData.DanteInChanName[i].PropertyChanged -= ChannelName_PropertyChanged;
            for (int i = 0; i < MatrixData.OutputChanName.Length; i++)
                if (MatrixData.OutputChanName[i] != null) MatrixData.OutputChanName[i].PropertyChanged -= ChannelName_PropertyChanged;
            for (int i = 0; i < MatrixData.DanteOutChanName.Length; i++)
                if (MatrixData.DanteOutChanName[i] != null) MatrixData.DanteOutChanName[i].PropertyChanged -= ChannelName_PropertyChanged;
            for (int i = 0; i < MatrixData.MixMatrixValues.GetLength(0); i++)
            {
                for (int j = 0; j < MatrixData.MixMatrixValues.GetLength(1); j++)
                    if (MatrixData.MixMatrixValues[i, j] != null) MatrixData.MixMatrixValues[i, j].PropertyChanged -= Value_PropertyChanged;
            }
            // The four ExtMixer arrays are indexed 0 to 3 and are read in Value_PropertyChanged as
            // AFC, ANS, AEC and auto-mixer enables per input.
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < MatrixData.ExtMixer[i].Length; j++)
                    if (MatrixData.ExtMixer[i][j] != null) MatrixData.ExtMixer[i][j].PropertyChanged -= Value_PropertyChanged;
            }
        }
        public void RegisterHandle()
        {
            // Channel name changes only relabel titles. Matrix and ExtMixer changes trigger the
            // full flag and caption refresh in Value_PropertyChanged.
            for (int i = 0; i < MatrixData.InputChanName.Length; i++)
                if (MatrixData.InputChanName[i] != null) MatrixData.InputChanName[i].PropertyChanged += ChannelName_PropertyChanged;
            for (int i = 0; i < MatrixData.DanteInChanName.Length; i++)
                if (MatrixData.DanteInChanName[i] != null) MatrixData.DanteInChanName[i].PropertyChanged += ChannelName_PropertyChanged;
            for (int i = 0; i < MatrixData.OutputChanName.Length; i++)
                if (MatrixData.OutputChanName[i] != null) MatrixData.OutputChanName[i].PropertyChanged += ChannelName_PropertyChanged;
            for (int i = 0; i < MatrixData.DanteOutChanName.Length; i++)
                if (MatrixData.DanteOutChanName[i] != null) MatrixData.DanteOutChanName[i].PropertyChanged += ChannelName_PropertyChanged;
            for (int i = 0; i < MatrixData.MixMatrixValues.GetLength(0); i++)
            {
                for (int j = 0; j < MatrixData.MixMatrixValues.GetLength(1); j++)
                    if (MatrixData.MixMatrixValues[i, j] != null) MatrixData.MixMatrixValues[i, j].PropertyChanged += Value_PropertyChanged;
            }
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < MatrixData.ExtMixer[i].Length; j++)
                    if (MatrixData.ExtMixer[i][j] != null) MatrixData.ExtMixer[i][j].PropertyChanged += Value_PropertyChanged;
            }
        }

        private void Value_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Queued on the dispatcher, so it can be raised from any thread. It walks every
            // displayed column and row and recomputes each cell's processing flags, check state
            // and caption.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                // AlgIndex selects an ExtMixer entry that is checked together with the per-input
                // entries when deciding the auto-mixer flag.
                var index = MatrixData.AlgIndex.Value;
                for (int c2 = 0; c2 < ColCount; c2++)
                {
                    for (int c = 0; c < RowCount; c++)
                    {
                        // Column c2 is an input and row c an output, mapped to their matrix
                        // indexes as UpdataView places the buttons.
                        var rInIndex = GetInRealIndex(c2); var rOutIndex = GetOutRealIndex(c);
                        var outColIndex = rInIndex;//数据第一个参数
                        var tmpColIndex1 = outColIndex;
                        var tmpColIndex2 = rOutIndex;//数据第二个参数
                        bool AfcValue = false, AnsValue = false, AecValue = false, AmValue = false;
                        #region 数据转换
                        // If a mapped output index falls outside the matrix, the whole refresh
                        // pass stops here, including the remaining cells.
                        if (tmpColIndex2 >= MatrixData.MixMatrixValues.GetLength(1)) return;
                        #endregion

                        // Auto-mixer flag: the input feeds the auto mixer (ExtMixer[3]) and the
                        // output receives either the auto-mixer source or an AFC/ANS/AEC source
                        // enabled at AlgIndex.
                        if (((MatrixData.ExtMixer[0][index].Value && MatrixData.MixMatrixValues[afcIndex, tmpColIndex2].Value) ||
                            (MatrixData.ExtMixer[1][index].Value && MatrixData.MixMatrixValues[ansIndex, tmpColIndex2].Value) ||
                            (MatrixData.ExtMixer[2][index].Value && MatrixData.MixMatrixValues[aecIndex, tmpColIndex2].Value)) &&
                            MatrixData.ExtMixer[3][outColIndex] != null && MatrixData.ExtMixer[3][outColIndex].Value)
                            AmValue = true;
                        if (MatrixData.ExtMixer[3][outColIndex] != null)
                            if (MatrixData.MixMatrixValues[amIndex, tmpColIndex2].Value && MatrixData.ExtMixer[3][outColIndex].Value)
                                AmValue = true;

                        // Each processing flag is set when the output receives that processor's
                        // source and this input is enabled for it. Example: the AFC source routed
                        // to output 2 plus ExtMixer[0][input] gives AfcValue for that cell.
                        if (MatrixData.MixMatrixValues[afcIndex, tmpColIndex2].Value && MatrixData.ExtMixer[0][tmpColIndex1].Value) AfcValue = true;
                        if (MatrixData.MixMatrixValues[aecIndex, tmpColIndex2].Value && MatrixData.ExtMixer[2][tmpColIndex1].Value) AecValue = true;
                        if (MatrixData.MixMatrixValues[ansIndex, tmpColIndex2].Value && MatrixData.ExtMixer[1][tmpColIndex1].Value) AnsValue = true;
                        var UncanEnabled = _listVirtualButtons[c][c2].Enabled;
                        var @is = MatrixData.ExtMixer[3][outColIndex] != null;
                        VirtualButton gr = _listVirtualButtons[c][c2];

                        // The virtual grid entry is disabled when any of those routing
                        // combinations applies. It is indexed by display row c and column c2.
                        gr.Enabled = !((MatrixData.MixMatrixValues[amIndex, tmpColIndex2].Value && @is && MatrixData.ExtMixer[3][outColIndex].Value) ||
                            (MatrixData.MixMatrixValues[afcIndex, tmpColIndex2].Value && MatrixData.ExtMixer[0][tmpColIndex1].Value) ||
                            (MatrixData.MixMatrixValues[ansIndex, tmpColIndex2].Value && MatrixData.ExtMixer[1][tmpColIndex1].Value) ||
                            (MatrixData.MixMatrixValues[aecIndex, tmpColIndex2].Value && MatrixData.ExtMixer[2][tmpColIndex1].Value) ||
                            ((MatrixData.ExtMixer[0][index].Value && MatrixData.MixMatrixValues[afcIndex, tmpColIndex2].Value) && @is && MatrixData.ExtMixer[3][outColIndex].Value) ||
                            ((MatrixData.ExtMixer[1][index].Value && MatrixData.MixMatrixValues[ansIndex, tmpColIndex2].Value) && @is && MatrixData.ExtMixer[3][outColIndex].Value) ||
                            ((MatrixData.ExtMixer[2][index].Value && MatrixData.MixMatrixValues[aecIndex, tmpColIndex2].Value) && @is && MatrixData.ExtMixer[3][outColIndex].Value));

                        var mixCur = listMixerBtns.Find(v => v.InIndex == rInIndex && v.OutIndex == rOutIndex);
                        if (mixCur != null)
                        {
                            mixCur.AfcValue = AfcValue;
                            mixCur.AecValue = AecValue;
                            mixCur.AnsValue = AnsValue;
                            mixCur.AmValue = AmValue;
                            mixCur.IsChecked = MatrixData.MixMatrixValues[rInIndex, rOutIndex].Value;
                            mixCur.Text = GetGainText(rInIndex, rOutIndex);
                            // A cell button is disabled only when all four processing flags are
                            // set at once.
                            mixCur.IsEnabled = !(AfcValue && AecValue && AnsValue && AmValue);
                        }
                    }
                }
                //重绘界面
                if (sender != null) this.InvalidateVisual();
            }));
        }

        #endregion

        /// <summary>
        /// 更新控件参数
        /// </summary>
        public override void UpdataParamer()
        {
            // Units with both Dante and a double DSP are treated as the 16×16 layout. That choice
            // sets the Dante index offset (16 versus 8) and the USB index (32 versus 21).
            isD1616 = BasicConfig.ModuleConfig.ModuleInfo.IsHaveDante && BasicConfig.ModuleConfig.ModuleInfo.IsHaveDoubleDsp;
            afcIndex = MatrixData.AfcIndex.Value;
            ansIndex = MatrixData.AnsIndex.Value;
            aecIndex = MatrixData.AecIndex.Value;
            amIndex = MatrixData.AmIndex.Value;
            // Unregister first, so repeated calls do not stack handlers on the same data.
            UnRegisterHandle();
            RegisterHandle();
            // UpdataView only queues its work, so the slider limits below are set before the
            // rebuild actually runs.
            UpdataView();
            for (int i = 0; i < sliderIces.Count; i++) //设置滑动条限制
            {
                // All gain controls take their range from cell [0,0], which assumes every gain
                // cell shares the same limits.
                sliderIces[i].Maximum = MatrixData.MixMatrixGain[0, 0].max;
                sliderIces[i].Minimum = MatrixData.MixMatrixGain[0, 0].min;
                customTextBoxes[i].MaxValue = MatrixData.MixMatrixGain[0, 0].max;
                customTextBoxes[i].MinValue = MatrixData.MixMatrixGain[0, 0].min;
            }
        }

        /// <summary>
        /// 通道名称的改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ChannelName_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            //修改输入端显示
            var count = (int)BasicConfig.ModuleConfig.ModuleInfo.OutChnnNum;
            var countanalog = (int)BasicConfig.ModuleConfig.ModuleInfo.InChnnNum;
            // inputTitle and outputTitle hold only channel titles, in display order. Display index
            // i therefore picks the same name source that UpdataView used.
            for (int i = 0; i < inputTitle.Count; i++)
            {
                inputTitle[i].Text = IsFlexedChnn ? (IsAnalogInpChnn ? MatrixData.InputChanName[i].Value : MatrixData.DanteInChanName[i].Value) :
                    (i < countanalog ? MatrixData.InputChanName[i].Value : MatrixData.DanteInChanName[i - countanalog].Value);
                inputTitle[i].ToolTip = inputTitle[i].Text;
            }
            for (int i = 0; i < outputTitle.Count; i++)
            {
                outputTitle[i].Text = IsFlexedChnn ? (IsAnalogOutpChnn ? MatrixData.OutputChanName[i].Value : MatrixData.DanteOutChanName[i].Value) :
                   (i < count ? MatrixData.OutputChanName[i].Value : MatrixData.DanteOutChanName[i - count].Value);
                outputTitle[i].ToolTip = outputTitle[i].Text;
            }
        }

        public override void LanguageChanged()
        {
            TitleName = LanguageString.Language.StrMixer[LanguageString.Language.Code];
            rad_outp_analog.Content = LanguageString.Language.StrAnalog[LanguageString.Language.Code];
            rad_inp_analog.Content = LanguageString.Language.StrAnalog[LanguageString.Language.Code];
            lbl_output.Text = LanguageString.Language.StrOutput[LanguageString.Language.Code];
            lbl_input.Text = LanguageString.Language.StrInput[LanguageString.Language.Code];
        }
        #endregion

        #region 打开文件改变通道
        /// <summary>
        /// 在混音矩阵界面添加虚点功能时，需增加的保存状态信息结构类
        /// </summary>
        public class VirtualButton
        {
            /// <summary>
            /// In this class, Value_PropertyChanged only reads Enabled and then overwrites it for
            /// each displayed cell. The other fields are not used here.
            /// </summary>
            public bool LastEnabled = false;//记录变色前的Enabled值
            public bool SaveValue = false;//“自动”“回避”被选中时，保存“播放”“会议”的值
            public bool Value = false;
            public bool Enabled = true;
            public List<Color> UnEnabledColors = new List<Color>();
        }
        #endregion
    }
}
