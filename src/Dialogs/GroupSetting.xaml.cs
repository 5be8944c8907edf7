/*
 * Builds a modal dialog that assigns channels to DCA groups, either input channels or output
 * channels, and edits each group's color. init reads the DCA parameter list and module channel
 * counts and lays out two canvases of MixerCheckButton grids, with one row per DCA group and one
 * column per channel, then loads the saved assignments into them. Clicks keep one group per
 * channel and track which rows are in use on each side, and UpMixBtns disables rows claimed by the
 * other side. Apply writes the checks back into each DcaViewData and raises GroupApplyEvent. Group
 * label buttons open a color popup, and the color is stored back into BaseView.groupColorList when
 * the label is unchecked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using VelteTor.CustomControl;
using VelteTor.View.ViewData;
using Tiger.bas.DspParams;
using Tiger.bas.Manager;
using VelteTor.View;
using VelteTor.Service;
using static Tiger.bas.Configuration.BasicConfig;

namespace VelteTor.Dialogs
{
    /// <summary>
    /// GroupSetting.xaml 的交互逻辑
    /// </summary>
    public partial class GroupSetting : winbase
    {
        /// <summary>
        /// 颜色输入框
        /// </summary>
        private List<TextBox> textBoxes;

        /// <summary>
        /// 颜色滑块
        /// </summary>
        private List<Slider> sliders;

        /// <summary>
        /// Backing field of CurrentGroupColor, the color the popup is editing; it starts null until
        /// a group label is first checked.
        /// </summary>
        private SolidColorBrush _CurrentGroupColor;

        /// <summary>
        /// 当前选中的分组颜色按钮
        /// </summary>
        private MixerCheckButton GroupMix { get; set; }

        /// <summary>
        /// Canvas的坐标点
        /// </summary>
        double startX = 0;

        /// <summary>
        /// startX and startY together act as a layout cursor that init moves across the header row,
        /// down the label column and through the grid cells.
        /// </summary>
        double startY = 0;

        /// <summary>
        /// 代表通道混音行数量
        /// </summary>
        int RowCount = 16;

        /// <summary>
        /// 代表通道混音列数量(可根据具体实例修改)
        /// </summary>
        int ColCount = 32;

        /// <summary>
        /// 输出分组混音列数量
        /// </summary>
        int OutColCount = 0;

        /// <summary>
        /// 输出按钮的固定宽度(可根据具体实例修改)
        /// </summary>
        double OutBtnWid = 80;

        /// <summary>
        /// 静态区域混音按钮固定宽度
        /// </summary>
        double mixWid = 46;

        /// <summary>
        /// 静态区域混音按钮固定高度
        /// </summary>
        double mixHeight = 24;

        /// <summary>
        /// 混音按钮的距离间隔(由于混音器的Crossover显示需要,定义为1即可)
        /// </summary>
        int dicSpace = 1;

        /// <summary>
        /// 输入组混音按钮控件
        /// </summary>
        List<MixerCheckButton> listMixerBtns_inpGroup = new List<VelteTor.CustomControl.MixerCheckButton>();

        /// <summary>
        /// 输出模块混音按钮对象
        /// </summary>
        List<MixerCheckButton> listMixerBtns_outpGroup = new List<VelteTor.CustomControl.MixerCheckButton>();

        /// <summary>
        /// DCA分组混音按钮控件
        /// </summary>
        List<MixerCheckButton> inpGroupColorMix = new List<VelteTor.CustomControl.MixerCheckButton>();

        /// <summary>
        /// Group label buttons on the output canvas, built in step with inpGroupColorMix so that
        /// index i in both lists is group i + 1.
        /// </summary>
        List<MixerCheckButton> outpGroupColorMix = new List<VelteTor.CustomControl.MixerCheckButton>();

        ///<summary>
        ///输入模块分组索引列表
        ///</summary>

        List<int> inpGroupIndex = new List<int>();

        ///<summary>
        ///输出模块分组索引列表
        ///</summary>

        List<int> outGroupIndex = new List<int>();

        /// <summary>
        /// Static, so any listener can learn that group assignments were applied; it is raised with
        /// a null sender and null args.
        /// </summary>
        public static event EventHandler GroupApplyEvent;

        /// <summary>
        /// InitializeComponent must run first because init reads named XAML controls;
        /// initEventHandle must follow init because it subscribes the sliders list that init
        /// creates.
        /// </summary>
        public GroupSetting()
        {
            InitializeComponent();
            init();

            //事件处理
            initEventHandle();
        }

        /// <summary>
        /// Each caption is picked from a language table indexed by the current language code; the
        /// cancel button shows the Clear text because its handler clears every assignment rather
        /// than closing.
        /// </summary>
        void LanguageChanged()
        {
            rad_input.Content = LanguageString.Language.StrInput[LanguageString.Language.Code];
            rad_output.Content = LanguageString.Language.StrOutput[LanguageString.Language.Code];
            btn_ok.Content = LanguageString.Language.StrApply[LanguageString.Language.Code];
            btn_cancel.Content = LanguageString.Language.StrClear[LanguageString.Language.Code];
            lbl_tip.Content = LanguageString.Language.StrGroupSet[LanguageString.Language.Code];
        }

        /// <summary>
        /// 确定按钮前触发事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_ok_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {       
            // Apply runs in three passes: rows used as input groups, rows used as output groups,
            // then every row in neither list, which is reset to no channels.
            for (int i = 0; i < inpGroupIndex.Count;i++)
            {               
                int index = inpGroupIndex[i];
                DcaViewData dca = (DcaViewData)ViewDataService.GetViewData(typeof(DcaViewData), index);
                // ChanType marks which grid the row's channel flags refer to; UpdateGroup reads
                // the same 2 and 3 codes when reloading.
                dca.DcAerParam.ChanType.Value = 2; // 2 == input;
                for (int j = 0; j < ColCount; j++)
                {
                    // Cells are matched by channel (InIndex, the column) and group row (OutIndex),
                    // so ChanValueList[j] receives the check state of column j in that row.
                    MixerCheckButton array = listMixerBtns_inpGroup.Find(v => v.InIndex == j && v.OutIndex == index);                  
                    dca.DcAerParam.ChanValueList[j].Value = array.IsChecked;              
                }                
            }

            for (int i = 0; i < outGroupIndex.Count; i++)
            {
                int index = outGroupIndex[i];
                DcaViewData dca = (DcaViewData)ViewDataService.GetViewData(typeof(DcaViewData), index);
                dca.DcAerParam.ChanType.Value = 3; // 3 == output;
                for (int j = 0; j < OutColCount; j++)
                {
                    MixerCheckButton array = listMixerBtns_outpGroup.Find(v => v.InIndex == j && v.OutIndex == index);
                    dca.DcAerParam.ChanValueList[j].Value = array.IsChecked;
                }      
            }

            // Rows that no longer appear in either index list had all their cells unchecked or
            // cleared, so their whole channel list is set to false to drop stale assignments.
            for (int i = 0; i < RowCount; i++)
            {             
                DcaViewData dca = (DcaViewData)ViewDataService.GetViewData(typeof(DcaViewData), i);
                if ((!inpGroupIndex.Contains(i)) && (!outGroupIndex.Contains(i)))
                {                    
                    for (int j = 0; j < dca.DcAerParam.ChanValueList.Count; j++)
                        dca.DcAerParam.ChanValueList[j].Value = false;
                }                
            }

            // The event is raised only after every DcaViewData has been updated, so listeners see
            // the final state.
            GroupApplyEvent?.Invoke(null, null);

            // Setting DialogResult on a window shown with ShowDialog closes it and returns true to
            // the caller.
            this.DialogResult = true;
        }

        /// <summary>
        /// 取消按钮前触发事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_cancel_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Clear unchecks both grids and empties both index lists, so a later Apply resets
            // every DCA row through the third pass.
            foreach (MixerCheckButton mix in listMixerBtns_inpGroup)
            {
                mix.IsChecked = false;
            }

            foreach (MixerCheckButton mix in listMixerBtns_outpGroup)
            {
                mix.IsChecked = false;
            }

            inpGroupIndex.Clear();
            outGroupIndex.Clear();

            // With both index lists empty, this re-enables every row on both canvases.
            UpMixBtns();
        }

        /// <summary>
        /// 初始化界面
        /// </summary>
        public void init()
        {
            LanguageChanged();

            textBoxes = new List<TextBox>() { txt_a, txt_b, txt_g, txt_r, txtGroupColor };
            sliders = new List<Slider>() { slider_a, slider_g, slider_r, slider_b };

            // The number of DCA parameter entries fixes RowCount, so there is one grid row per DCA
            // group.
            List<BaseParam> dic = DevManager.CurrentVertex.DspParamDic["DCA"];        

            // rad_input starts checked in XAML, so this always takes the input channel count at
            // construction. The output grid is built with OutColCount columns.
            ColCount = (int)((bool)rad_input.IsChecked ? (ModuleConfig.ModuleInfo.InChnnNum + ModuleConfig.ModuleInfo.InDigitChnNum) : (ModuleConfig.ModuleInfo.OutChnnNum + ModuleConfig.ModuleInfo.OutDigitChnNum));
            // Output columns always come from the output channel counts, so the output canvas has
            // a fixed width whichever radio button is checked.
            OutColCount = (int)(ModuleConfig.ModuleInfo.OutChnnNum + ModuleConfig.ModuleInfo.OutDigitChnNum);
            int maxColCount = Math.Max(ColCount, OutColCount);
            // RowCount is also the range of DCA indexes that Apply and UpdateGroup read through
            // ViewDataService.
            RowCount = dic.Count;

            // Cell width shrinks to fit the primary screen. Example: width 1920 with 32 columns
            // gives (1920 − 80 − 20) / 32 − 1 = 55.875, which is not below 46, so 46 stays; with
            // 48 columns it gives 36.9, so cells become 36 wide.
            double dWid = SystemParameters.PrimaryScreenWidth;
            double nWid = (dWid - OutBtnWid - 20) / maxColCount - dicSpace;
            if (nWid < mixWid)
            {
                mixWid = (int)nWid;
            }

            // The window is sized to the widest grid. Example: 32 columns of 46 give 80 + 32 × 47
            // + 20 = 1604; 16 rows give a height of 17 × 25 + 120 = 545. Min and max height are
            // pinned to the same value, so the height cannot be resized.
            Width = OutBtnWid + maxColCount * (mixWid + dicSpace) + 20;
            Height = (RowCount + 1) * (mixHeight + dicSpace) + 120;
            this.MinHeight = (RowCount + 1) * (mixHeight + dicSpace) + 120;
            this.MaxHeight = (RowCount + 1) * (mixHeight + dicSpace) + 120;
            this.MaxWidth = OutBtnWid + maxColCount * (mixWid + dicSpace) + 20;

            // The header row starts just right of the label column; each header button shows a
            // channel name as text and tooltip.
            startX = OutBtnWid + dicSpace;
            startY = dicSpace;
            //开始创建混音按钮
            for (int i = 0; i < maxColCount; i++)
            {
                // Header buttons are created for every column up to maxColCount but added only to
                // the canvas whose column count covers them; columns past ColCount get empty text
                // and no view-data lookup.
                MixerCheckButton array = GetMixBtn(-1, -1, true, true, i < ColCount ? ((InputViewData)ViewDataService.GetViewData(typeof(InputViewData), i)).ChanName.Value : string.Empty);
                array.DefaultColor = Brushes.WhiteSmoke;
                array.CheckedColor = Brushes.WhiteSmoke;
                array.ToolTip = array.Text;
                Canvas.SetLeft(array, startX);
                Canvas.SetTop(array, startY);
                array.LocationRect = new Rect(startX, startY, mixWid, mixHeight);

                MixerCheckButton out_array = GetMixBtn(-1, -1, true, true, i < OutColCount ? ((OutputViewData)ViewDataService.GetViewData(typeof(OutputViewData), i)).ChanName.Value : string.Empty);
                out_array.DefaultColor = Brushes.WhiteSmoke;
                out_array.CheckedColor = Brushes.WhiteSmoke;
                out_array.ToolTip = out_array.Text;
                Canvas.SetLeft(out_array, startX);
                Canvas.SetTop(out_array, startY);
                out_array.LocationRect = new Rect(startX, startY, mixWid, mixHeight);

                // For the input canvas, the header names come from InputViewData for the first
                // ColCount indexes; for the output canvas, from OutputViewData.
                if (i < ColCount)
                    Canvas_InputGroup.Children.Add(array);
                if (i < OutColCount)
                    Canvas_OutputGroup.Children.Add(out_array);

                startX = startX + (int)(mixWid + dicSpace);
            }
            // The label column sits at x = 0 and starts below the header row; with height 24 and
            // spacing 1, the first row is at y = 26 and each next row is 25 lower.
            startX = 0;
            startY = mixHeight + dicSpace * 2;
            for (int i = 0; i < RowCount; i++)
            {
                // Label buttons carry OutIndex i + 1, so their group numbers and groupColorList
                // slots are one-based, while grid cells use zero-based rows.
                MixerCheckButton first_out_array = GetMixBtn(0, i + 1, true, true, LanguageString.Language.StrGroup2[LanguageString.Language.Code] + (i + 1).ToString());
                first_out_array.Width = OutBtnWid;
                first_out_array.DefaultColor = Brushes.WhiteSmoke;
                Canvas.SetLeft(first_out_array, startX);
                Canvas.SetTop(first_out_array, startY);
                first_out_array.LocationRect = new Rect(startX, startY, mixWid, mixHeight);
                first_out_array.IsShowGroupColor = true;
                // Each label shows the group color stored at the same one-based slot it later
                // writes back to in ShowColorSetGroup.
                first_out_array.GroupColor = BaseView.groupColorList[i + 1];
                inpGroupColorMix.Add(first_out_array);
                first_out_array.CheckedChanged += ColorMix_CheckedChanged;

                // A second label is built for the output canvas because a WPF element can have
                // only one parent.
                MixerCheckButton first_ot_array = GetMixBtn(0, i + 1, true, true, LanguageString.Language.StrGroup2[LanguageString.Language.Code] + (i + 1).ToString());
                first_ot_array.Width = OutBtnWid;
                first_ot_array.DefaultColor = Brushes.WhiteSmoke;
                Canvas.SetLeft(first_ot_array, startX);
                Canvas.SetTop(first_ot_array, startY);
                first_ot_array.IsShowGroupColor = true;
                outpGroupColorMix.Add(first_ot_array);
                first_ot_array.GroupColor = BaseView.groupColorList[i + 1];
                first_ot_array.LocationRect = new Rect(startX, startY, mixWid, mixHeight);
                first_ot_array.CheckedChanged += ColorMix_CheckedChanged;

                Canvas_InputGroup.Children.Add(first_out_array);
                Canvas_OutputGroup.Children.Add(first_ot_array);

                startY = startY + (int)(mixHeight + dicSpace);
            }

            // Grid cells use the same column and row steps as the header and labels, so
            // LocationRect matches the painted position that mouse hit-testing relies on.
            startX = OutBtnWid + dicSpace;
            for (int i = 0; i < maxColCount; i++)
            {
                startY = mixHeight + dicSpace * 2;
                for (int j = 0; j < RowCount; j++)
                {
                    // Each position gets a button on each canvas whose column count covers it, so
                    // input and output assignments are kept separately.
                    if (i < ColCount)
                    {
                        // InIndex is the channel column and OutIndex is the zero-based DCA row;
                        // Apply, UpdateGroup and Mixer_CheckedChanged all look cells up by this
                        // pair.
                        MixerCheckButton in_mix = GetMixBtn(i, j, true, false, string.Empty);
                        Canvas.SetLeft(in_mix, startX);
                        Canvas.SetTop(in_mix, startY);
                        in_mix.LocationRect = new Rect(startX, startY, mixWid, mixHeight);
                        this.listMixerBtns_inpGroup.Add(in_mix);
                        // Tag records which side the cell belongs to.
                        in_mix.Tag = 2; // 2 == input;
                        Canvas_InputGroup.Children.Add(in_mix);
                    }

                    if (i < OutColCount)
                    {
                        MixerCheckButton out_mix = GetMixBtn(i, j, true, false, string.Empty);
                        Canvas.SetLeft(out_mix, startX);
                        Canvas.SetTop(out_mix, startY);
                        out_mix.LocationRect = new Rect(startX, startY, mixWid, mixHeight);
                        out_mix.Tag = 3; // 3 == Output;
                        this.listMixerBtns_outpGroup.Add(out_mix);
                        Canvas_OutputGroup.Children.Add(out_mix);
                    }

                    startY = startY + mixHeight + dicSpace;
                }

                startX = startX + mixWid + dicSpace;
            }   

            // Saved assignments are loaded before UpMixBtns so the disabled state reflects rows
            // already in use; the index lists it reads are filled only through
            // Mixer_CheckedChanged.
            UpdateGroup();
            UpMixBtns();
        }

        /// <summary>
        /// 多功能混音器
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ColorMix_CheckedChanged(object sender, EventArgs e)
        {
            // Group labels act as a single-choice set across both canvases: checking one unchecks
            // the previously selected label.
            var mix = (MixerCheckButton)sender;

            //选中一个时去掉另一个的选中状态
            if (GroupMix != null && GroupMix.IsChecked && !mix.Equals(GroupMix))
            {
                // GroupMix is reassigned on uncheck too, so the popup logic below always works on
                // the label that just changed.
                GroupMix.IsChecked = false;
            }

            //置当前选中的混音按钮
            GroupMix = mix;

            //显示颜色配置
            ShowColorSetGroup();
        }

        /// <summary>
        /// 颜色配置显示框
        /// </summary>
        private void ShowColorSetGroup()
        {
            // The popup opens to the right of the label whose color is being edited.
            popup.PlacementTarget = GroupMix;
            popup.Placement = PlacementMode.Right;

            //取消选中时把背景色赛回去
            if (!GroupMix.IsChecked)
            {
                // The twin label on the hidden canvas is found by the same InIndex and OutIndex,
                // so both canvases show the new color.
                var outColor = rad_input.IsChecked.Value
                    ? outpGroupColorMix.Find(
                        v => v.InIndex == GroupMix.InIndex && v.OutIndex == GroupMix.OutIndex)
                    : inpGroupColorMix.Find(v => v.InIndex == GroupMix.InIndex && v.OutIndex == GroupMix.OutIndex);
                if (outColor != null)
                    outColor.GroupColor = CurrentGroupColor;
                GroupMix.GroupColor = CurrentGroupColor;

                // Unchecking commits the edited color into the shared one-based color table at the
                // label's group number.
                BaseView.groupColorList[GroupMix.OutIndex] = CurrentGroupColor;
            }
            else //在选中时把背景色取出来
            {
                // Checking loads the label's color into the editor, which also moves the sliders
                // and text box through the CurrentGroupColor setter.
                CurrentGroupColor = GroupMix.GroupColor;
            }

            // The popup stays open only while a label is checked; committing happens when the
            // label is unchecked.
            popup.IsOpen = GroupMix.IsChecked;
        }

        /// <summary>
        /// CurrentMainColor的颜色值会变化textBox的值
        /// </summary>
        public SolidColorBrush CurrentGroupColor
        {
            get { return _CurrentGroupColor; }
            set
            {
                // The comparison is by reference, so any newly built brush counts as a change even
                // if its color is the same.
                if (_CurrentGroupColor != value)
                {
                    _CurrentGroupColor = value;
                    borGroupColor.Background = value; //刷新颜色
                    Color currentColor = value.Color;
                    // Each slider assignment can raise Sl_ValueChanged, which builds a brush from
                    // all four sliders and calls this setter again.
                    slider_a.Value = currentColor.A;
                    slider_r.Value = currentColor.R;
                    slider_g.Value = currentColor.G;
                    slider_b.Value = currentColor.B;
                    // Color.ToString gives the #AARRGGBB form, which is the nine-character shape
                    // Txt_KeyDown accepts.
                    txtGroupColor.Text = currentColor.ToString(); //代码更新时赋值
                }
            }
        }

        /// <summary>
        /// Removes the first occurrence of index from the list; if it is absent, nothing happens.
        /// </summary>
        private void RemoveIndex(int index, List<int> list)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i] == index)
                {
                    list.Remove(index);
                    return;
                }
            }
        }

        /// <summary>
        /// 更新Group状态
        /// </summary>
        private void UpdateGroup()
        {
            // Loads saved assignments into the grids: a row's ChanType selects which grid its
            // channel flags go to, and rows with other ChanType values are left unchecked.
            if (RowCount > 0)
            {
                for (int i = 0; i < RowCount; i++)
                {      
                    DcaViewData dca = (DcaViewData)ViewDataService.GetViewData(typeof(DcaViewData), i);
                    // Gain limits are set on every DCA row each time the dialog opens, before any
                    // assignment is read.
                    dca.DcAerParam.Gain.max = 1200;
                    dca.DcAerParam.Gain.min = -7200;

                    if (dca.DcAerParam.ChanType.Value == 2)
                    {
                        for (int j = 0; j < dca.DcAerParam.ChanValueList.Count; j++)
                        {
                            // Channels beyond the grid's column count find no cell, and the null
                            // check skips them.
                            MixerCheckButton array = listMixerBtns_inpGroup.Find(d => d.InIndex == j && d.OutIndex == i);
                            if (array != null)
                                array.IsChecked = dca.DcAerParam.ChanValueList[j].Value;                                    
                        }
                    }
                    else if (dca.DcAerParam.ChanType.Value == 3)
                    {
                        for (int j = 0; j < dca.DcAerParam.ChanValueList.Count; j++)
                        {                            
                            MixerCheckButton array = listMixerBtns_outpGroup.Find(d => d.InIndex == j && d.OutIndex == i);                                                    
                            if (array != null)
                                array.IsChecked = dca.DcAerParam.ChanValueList[j].Value;  
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 混音器按钮
        /// </summary>
        /// <param name="inIndex"></param>
        /// <param name="outIndex"></param>
        /// <param name="isenabled"></param>
        /// <param name="isshowText"></param>
        /// <param name="text"></param>
        /// <returns></returns>
        public MixerCheckButton GetMixBtn(int inIndex, int outIndex, bool isenabled, bool isshowText, string text)
        {
            // Builds one grid, header or label button at the shared cell size; only the layout
            // code in init positions it.
            MixerCheckButton btnmix = new MixerCheckButton();
            btnmix.IsEnabled = isenabled;
            btnmix.Margin = new Thickness(2);
            btnmix.InIndex = inIndex;
            btnmix.OutIndex = outIndex;
            btnmix.Text = isshowText ? text : string.Empty;
            btnmix.Width = this.mixWid;
            btnmix.Height = this.mixHeight;
            // Every enabled button gets the cell handler, including header and label buttons,
            // which that handler ignores.
            if (isenabled) btnmix.CheckedChanged += Mixer_CheckedChanged;
            return btnmix;
        }

        /// <summary>
        /// 混音按钮选中状态改变，同一通道只保留一个分组，并更新分组索引
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Mixer_CheckedChanged(object sender, EventArgs e)
        {
            MixerCheckButton mix = (MixerCheckButton)sender;
            // The side is decided by list membership, not by Tag, so the right index list is
            // updated for either canvas.
            bool isInput = listMixerBtns_inpGroup.Contains(mix);
            // Header and group-label buttons are in neither grid: they are no cells.
            if (!isInput && !listMixerBtns_outpGroup.Contains(mix)) return;
            List<MixerCheckButton> mixList = isInput ? listMixerBtns_inpGroup : listMixerBtns_outpGroup;
            List<int> groupIndex = isInput ? inpGroupIndex : outGroupIndex;

            //选中时去掉同一通道其他分组的选中状态
            if (mix.IsChecked)
            {
                // One group per channel: checking channel 3 in row 5 unchecks channel 3 in every
                // other row of the same grid.
                foreach (MixerCheckButton other in mixList)
                {
                    if (other.InIndex == mix.InIndex && other.OutIndex != mix.OutIndex)
                        other.IsChecked = false;
                }
            }

            // Row 5 is added to the index list on its first change; on later changes it is removed
            // only when no cell in row 5 stays checked.
            if (!groupIndex.Contains(mix.OutIndex))
            {
                groupIndex.Add(mix.OutIndex);
            }
            else
            {
                //该分组已没有选中的通道时移除索引
                MixerCheckButton checkedMix = mixList.Find(d => d.OutIndex == mix.OutIndex && d.IsChecked);
                if (checkedMix == null)
                    RemoveIndex(mix.OutIndex, groupIndex);
            }
        }

        /// <summary>
        /// 当前混音按钮对象
        /// </summary>
        MixerCheckButton currMix { get; set; }

        /// <summary>
        /// 鼠标离开表面时
        /// </summary>
        private void Canvas_Mixbtn_MouseLeave(object sender, MouseEventArgs e)
        {
            // Clears the row and column highlight on the visible grid when the pointer leaves the
            // canvas.
            this.Cursor = System.Windows.Input.Cursors.Arrow;

            if (rad_input.IsChecked.Value)
            {
                foreach (MixerCheckButton element in listMixerBtns_inpGroup)
                    element.IsMouseOverBkg = false;
            }
            else
            {
                foreach (MixerCheckButton element in listMixerBtns_outpGroup)
                    element.IsMouseOverBkg = false;
            }
        }

        /// <summary>
        /// 鼠标在路由表面移动产生阴影效果
        /// </summary>
        private void Canvas_Mixbtn_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            this.Cursor = System.Windows.Input.Cursors.Hand;

            bool isinput = rad_input.IsChecked.Value;
            // The pointer position is taken relative to the visible canvas, so it can be compared
            // directly with each cell's LocationRect.
            var p = e.GetPosition(isinput ? Canvas_InputGroup : Canvas_OutputGroup);
            MixerCheckButton btn = isinput
                ? listMixerBtns_inpGroup.Find(v => v.LocationRect.Contains(p))
                : listMixerBtns_outpGroup.Find(v => v.LocationRect.Contains(p));
            if (btn == null)
            {
                foreach (MixerCheckButton element in isinput ? listMixerBtns_inpGroup : listMixerBtns_outpGroup)
                    element.IsMouseOverBkg = false;
            }
            else
            {
                // currMix caches the last hovered cell, so repeated moves within one cell skip
                // re-highlighting the grid.
                if (btn.Equals(currMix))
                    return;
                currMix = btn;
                // Highlights a crosshair: every cell that shares the hovered cell's row or column.
                foreach (MixerCheckButton element in isinput ? listMixerBtns_inpGroup : listMixerBtns_outpGroup)
                    element.IsMouseOverBkg = element.OutIndex == btn.OutIndex || element.InIndex == btn.InIndex;
            }
        }

        /// <summary>
        /// 动态区域路由按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Mixer_ShowSameRowOrColColorEvent(object sender, EventArgs e)
        {
            // Same crosshair highlight as the mouse-move handler, driven by a button sender
            // instead of a hit test.
            MixerCheckButton mix = (MixerCheckButton)sender;
            foreach (MixerCheckButton mix1 in rad_input.IsChecked.Value ? listMixerBtns_inpGroup : listMixerBtns_outpGroup)
            {
                mix1.IsMouseOverBkg = mix1.OutIndex == mix.OutIndex || mix1.InIndex == mix.InIndex;
            }
        }

        /// <summary>
        /// 事件订阅
        /// </summary>
        private void initEventHandle()
        {
            // Preview handlers on the buttons fire before the button's own click handling.
            btn_cancel.PreviewMouseLeftButtonDown += Btn_cancel_PreviewMouseLeftButtonDown;
            btn_ok.PreviewMouseLeftButtonDown += Btn_ok_PreviewMouseLeftButtonDown;
            btnClose.PreviewMouseLeftButtonDown += BtnClose_PreviewMouseLeftButtonDown;
            rad_input.Checked += Rad_Group_Checked;
            rad_output.Checked += Rad_Group_Checked;
            Canvas_InputGroup.PreviewMouseMove += Canvas_Mixbtn_PreviewMouseMove;
            Canvas_InputGroup.MouseLeave += Canvas_Mixbtn_MouseLeave;
            Canvas_OutputGroup.PreviewMouseMove += Canvas_Mixbtn_PreviewMouseMove;
            Canvas_OutputGroup.MouseLeave += Canvas_Mixbtn_MouseLeave;
            SizeChanged += GroupSetting_SizeChanged;
            txtGroupColor.KeyDown += Txt_KeyDown;
            foreach (Slider sl in sliders)
                sl.ValueChanged += Sl_ValueChanged;
        }

        /// <summary>
        /// textboxargb回车，color值改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Txt_KeyDown(object sender, KeyEventArgs e)
        {
            // Only Enter commits the typed color; other keys just edit the text.
            if (e.Key == Key.Enter)
            {
                TextBox textBox = (TextBox)sender;

                    if (textBox.Equals(txtGroupColor))
                    {
                        // Input is trimmed and upper-cased, then must have exactly nine
                        // characters, such as #FF00FF00; otherwise the current color is shown
                        // again.
                        textBox.Text = textBox.Text.Trim().ToString().ToUpper();
                        if (textBox.Text.Length != 9)
                        {
                            textBox.Text = CurrentGroupColor.Color.ToString();
                            return;
                        }
                    try
                    {
                        // ColorConverter throws FormatException on bad hex digits, and the catch
                        // restores the text to the current color.
                        CurrentGroupColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString(textBox.Text));
                    }
                    catch (FormatException)
                    {
                        textBox.Text = CurrentGroupColor.Color.ToString();
                    }
                    }
            }
        }

        /// <summary>
        /// 滑块的值改变后，color值改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Sl_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The brush is rebuilt from all four sliders; each slider value is cast to a byte
            // channel.
            CurrentGroupColor = new SolidColorBrush(
                Color.FromArgb((byte)slider_a.Value, (byte)slider_r.Value, (byte)slider_g.Value, (byte)slider_b.Value));
        }

        /// <summary>
        /// 当拉伸面板时，当控件超过可视范围，让他们隐藏
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void GroupSetting_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Collapses any button whose right edge would extend past the window's current width
            // and shows it again once it fits.
            foreach (MixerCheckButton mcb in Canvas_InputGroup.Children)
            {
                mcb.Visibility = (mcb.LocationRect.X + mixWid) > this.ActualWidth
                    ? Visibility.Collapsed
                    : Visibility.Visible;
            }
            foreach (MixerCheckButton mcb in Canvas_OutputGroup.Children)
            {
                mcb.Visibility = (mcb.LocationRect.X + mixWid) > this.ActualWidth
                    ? Visibility.Collapsed
                    : Visibility.Visible;
            }
        }

        /// <summary>
        /// 重新切换layer时，调用这个方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Rad_Group_Checked(object sender, RoutedEventArgs e)
        {
            //清空选中状态
            if (GroupMix != null)
                GroupMix.IsChecked = false;

            ColCount = (int)(rad_input.IsChecked.Value ? (ModuleConfig.ModuleInfo.InChnnNum + ModuleConfig.ModuleInfo.InDigitChnNum) : (ModuleConfig.ModuleInfo.InChnnNum + ModuleConfig.ModuleInfo.InDigitChnNum));
            // Only one canvas is shown at a time; UpMixBtns then refreshes the disabled state of
            // both grids.
            Canvas_InputGroup.Visibility = rad_input.IsChecked.Value ? Visibility.Visible : Visibility.Collapsed;
            Canvas_OutputGroup.Visibility = rad_output.IsChecked.Value ? Visibility.Visible : Visibility.Collapsed;

            UpMixBtns();
        }

        /// <summary>
        /// 根据属性设置变化对应的色彩
        /// </summary>
        private void UpMixBtns()
        {
            // A row claimed on the output side is grayed and disabled on the input grid, and vice
            // versa, so a DCA group holds only one kind of channel.
            foreach (MixerCheckButton element in listMixerBtns_inpGroup)
            {
                bool ishascolor = outGroupIndex.Contains(element.OutIndex);
                element.DefaultColor = ishascolor ? Brushes.DarkGray : Brushes.White;
                element.IsEnabled = !ishascolor;
            }
            foreach (MixerCheckButton element in listMixerBtns_outpGroup)
            {
                bool ishascolor = inpGroupIndex.Contains(element.OutIndex);
                element.DefaultColor = ishascolor ? Brushes.DarkGray : Brushes.White;
                element.IsEnabled = !ishascolor;
            }
        }

        /// <summary>
        /// 关闭窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnClose_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Closing returns false and writes nothing back to the DCA data.
            this.DialogResult = false;
        }
    }
}
