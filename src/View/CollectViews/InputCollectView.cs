/*
 * Hosts a horizontally scrolling row of input channel strips (InputView), one per analog plus
 * digital input, and keeps a set of aggregate quick toggles in step with them. InitChnnView
 * rebuilds the strips from configuration and view data, binds each strip's seven quick values to
 * ChnnQuickValue_PropertyChanged, then calls UpdateQuickDic and UpCollectView. Quick values flow
 * both ways, gated by the shared public flag isAllChanged: while the flag is false, a strip change
 * recomputes the matching aggregate, and an aggregate change reaches every strip only when a
 * caller set the flag to true first. Selection, keyboard nudging of faders, copy/paste forwarding
 * and drag or wheel scrolling are handled through preview events on scrollView.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows;
using System.Windows.Media.Animation;
using VelteTor.Core;
using VelteTor.View.CollectViews;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using VelteTor.Configuration;
using Tiger.bas.NetData;
using VelteTor.View;
using Tiger.bas.Manager;
using static VelteTor.Configuration.DeviceConfig;
using static Tiger.bas.Configuration.BasicConfig;
using Tiger.bas.Configuration;
using VelteTor.CustomControl;

namespace VelteTor.View.CollectViews
{
    /// <summary>
    /// InputCollectView.xaml 的交互逻辑
    /// </summary>
    public partial class InputCollectView : UserControl
    {
        /// <summary>
        /// Meter images built once in the constructor and handed to every strip in InitChnnView, so
        /// all strips share the same dictionary instance.
        /// </summary>
        private Dictionary<int, BitmapSource> btmSource { get; set; }
        /// <summary>
        /// Raised by UpCollectView with a boxed bool as sender, true when all strips fit in
        /// ActualWidth; the event args are always null.
        /// </summary>
        public event EventHandler ShowLeftRightBtnEvent;
        /// <summary>
        /// Raised with null sender and args after ChnnQuickValue_PropertyChanged handles a strip's
        /// quick value change.
        /// </summary>
        public event EventHandler QucikValueChanged;
        /// <summary>
        /// Raised once per strip on every selection change, with that strip as sender, whether or
        /// not that strip's state changed.
        /// </summary>
        public event EventHandler ChnnSelected;
        public event EventHandler CopyEvent;
        public event EventHandler PasteEvent;
        /// <summary>
        /// Gate shared by the two quick-value handlers. A caller sets it to true before assigning
        /// one aggregate; QuickValue_PropertyChanged then pushes the value to all strips and resets
        /// it to false, and ChnnQuickValue_PropertyChanged ignores strip changes for as long as it
        /// is true.
        /// </summary>
        public bool isAllChanged = false;
        /// <summary>
        /// Aggregate quick toggles. Mute, ShowTip and Phant are true when any strip has the value
        /// set; the four bypass aggregates are true when any strip has that stage not bypassed, so
        /// they read inverted against the strips' own bypass values.
        /// </summary>
        public NotifyValue<bool> Phant = new NotifyValue<bool>(false);
        public NotifyValue<bool> Mute = new NotifyValue<bool>(false);
        public NotifyValue<bool> ShowTip = new NotifyValue<bool>(false);
        public NotifyValue<bool> AgcBypass = new NotifyValue<bool>(true);
        public NotifyValue<bool> ExpanderBypass = new NotifyValue<bool>(true);
        public NotifyValue<bool> CommpressBypass = new NotifyValue<bool>(true);
        public NotifyValue<bool> EqualizerBypass = new NotifyValue<bool>(true);
        /// <summary>
        /// Inclusive range of data indices treated as Dante inputs when the module has Dante on a
        /// single DSP; see IsDanteChnn.
        /// </summary>
        private readonly int _danteEndIndex = 15;
        private readonly int _danteStartIndex = 8;

        public InputCollectView()
        {
            InitializeComponent();
            scrollView.PreviewKeyDown += new KeyEventHandler(ScrollView_PreviewKeyDown);
            scrollView.MouseLeave += new MouseEventHandler(ScrollView_MouseLeave);
            DevManager.DeviceLogoff += new EventHandler<NetEventArgs>(DevManager_DeviceLogoff);
            // InMeterConf is a comma-separated list of integers; after sorting, the first entry is
            // the lowest and the last the highest meter value. For "0,-60,12" the sorted list is
            // -60,0,12, so SetMeterSource receives 12 and -60. An entry that is not an integer
            // makes int.Parse throw here.
            string[] arrayMeterList = DeviceConfig.SysConfig.InMeterConf.ToString().Split(',');
            List<int> meterList = new List<int>();
            for (int i = 0; i < arrayMeterList.Length; i++)
            {
                meterList.Add(int.Parse(arrayMeterList[i]));
            }
            meterList.Sort();
            btmSource = BaseView.SetMeterSource(meterList[meterList.Count - 1], meterList[0], true);
        }
        void ScrollView_MouseLeave(object sender, MouseEventArgs e)
        {
        }
        /// <summary>
        /// Rebuilds every strip from scratch and needs the SysConfig colors as "R,G,B" byte triples
        /// and the BasicConfig.ModuleInfo channel counts already set. Old strips that have view
        /// data get UnRegisterEvent before the list and panel are cleared.
        /// </summary>
        public void InitChnnView()
        {
            string[] mainstr = DeviceConfig.SysConfig.MainColor.ToString().Split(',');
            string[] selectedstr = DeviceConfig.SysConfig.SelectedColor.ToString().Split(',');
            if (InputViewLists.Count > 0)
            {
                foreach (InputView item in InputViewLists)
                {
                    if (item.ViewData != null)
                        item.UnRegisterEvent();
                }
            }

            InputViewLists.Clear();
            pnl_list.Children.Clear();


            string[] str = DeviceConfig.SysConfig.InViewColor.ToString().Split(',');

            // Strip count is analog plus digital inputs; position i in InputViewLists and pnl_list
            // is the display order, which can differ from the data index.
            for (int i = 0; i < BasicConfig.ModuleInfo.InChnnNum + BasicConfig.ModuleInfo.InDigitChnNum; i++)
            {
                InputView inputView = new InputView();
                inputView.unSelBorder = new SolidColorBrush(Color.FromArgb(255, byte.Parse(mainstr[0].ToString()), byte.Parse(mainstr[1]), byte.Parse(mainstr[2])));
                inputView.SelBorder = new SolidColorBrush(Color.FromArgb(255, byte.Parse(selectedstr[0].ToString()), byte.Parse(selectedstr[1]), byte.Parse(selectedstr[2])));
                inputView.Margin = new Thickness(2, 0, 2, 0);
                inputView.FlowViewData = new FlowViewData();
                inputView.FlowViewData.ViewText = ViewTextKey.InputChnn;
                inputView.CopyEvent += inputView_CopyEvent;
                inputView.PasteEvent += inputView_PasteEvent;
                if (BasicConfig.ModuleInfo.IsHaveDante && BasicConfig.ModuleInfo.IsHaveDoubleDsp)
                {
                    // With Dante on a double DSP, digital strips map to data indices starting at
                    // 16: with InChnnNum 8, position 8 gets index 8 + (16 - 8) = 16 and position 9
                    // gets 17. Dante display is decided here by position rather than by
                    // IsDanteChnn.
                    inputView.ViewData = (View.ViewData.InputViewData)VelteTor.Service.ViewDataService.GetViewData(typeof(View.ViewData.InputViewData), i < BasicConfig.ModuleInfo.InChnnNum ? i : (int)(i + (16 - BasicConfig.ModuleInfo.InChnnNum)));
                    inputView.DisplayDanteChnn(i >= BasicConfig.ModuleInfo.InChnnNum);
                }
                else
                {
                    inputView.ViewData = (View.ViewData.InputViewData)VelteTor.Service.ViewDataService.GetViewData(typeof(View.ViewData.InputViewData), i);
                    // Otherwise the data index equals the position and IsDanteChnn decides the
                    // Dante display, e.g. positions 8 to 15 on a single-DSP Dante module.
                    inputView.DisplayDanteChnn(IsDanteChnn(i));
                }
                inputView.BtmSource = btmSource;
                inputView.SelectedChanged += new System.EventHandler(InputView_SelectedChanged);
                inputView.Background = new SolidColorBrush(Color.FromArgb(255, byte.Parse(str[0].ToString()), byte.Parse(str[1]), byte.Parse(str[2])));
                pnl_list.Children.Add(inputView);
                InputViewLists.Add(inputView);
                // Removing before adding keeps at most one subscription per value if the same
                // value objects come back on a later rebuild.
                inputView.InputData.Mute.PropertyChanged -= ChnnQuickValue_PropertyChanged;
                inputView.InputData.ShowTip.PropertyChanged -= ChnnQuickValue_PropertyChanged;
                inputView.InputData.Phant.PropertyChanged -= ChnnQuickValue_PropertyChanged;
                inputView.InputData.ExpanderBypass.PropertyChanged -= ChnnQuickValue_PropertyChanged;
                inputView.InputData.EqualizerBypass.PropertyChanged -= ChnnQuickValue_PropertyChanged;
                inputView.InputData.CommpressBypass.PropertyChanged -= ChnnQuickValue_PropertyChanged;
                inputView.InputData.AgcBypass.PropertyChanged -= ChnnQuickValue_PropertyChanged;
                inputView.InputData.Mute.PropertyChanged += ChnnQuickValue_PropertyChanged;
                inputView.InputData.ShowTip.PropertyChanged += ChnnQuickValue_PropertyChanged;
                inputView.InputData.Phant.PropertyChanged += ChnnQuickValue_PropertyChanged;
                inputView.InputData.ExpanderBypass.PropertyChanged += ChnnQuickValue_PropertyChanged;
                inputView.InputData.EqualizerBypass.PropertyChanged += ChnnQuickValue_PropertyChanged;
                inputView.InputData.CommpressBypass.PropertyChanged += ChnnQuickValue_PropertyChanged;
                inputView.InputData.AgcBypass.PropertyChanged += ChnnQuickValue_PropertyChanged;
            }
            // Aggregates are recomputed only after every strip exists, then the layout is
            // refreshed for the new strip count.
            UpdateQuickDic();
            UpCollectView();
        }

        #region 视图的一些其他处理事件

        /// <summary>
        /// When the strips fit, spreads them over ActualWidth; otherwise it uses fixed margins and
        /// leaves scrolling to the left/right buttons the event reports on. Runs on every render
        /// through OnRender.
        /// </summary>
        private void UpCollectView()
        {
            scrollView.MaxWidth = ActualWidth;
            // Before InitChnnView (no device yet) there are no strips to lay out.
            if (InputViewLists.Count == 0) return;
            // Each strip takes MinWidth plus 4 for its 2-pixel side margins.
            double totalWidth = InputViewLists.Count * (InputViewLists[0].MinWidth + 4);
            if (totalWidth <= ActualWidth)//通道数个数统计乘以不带间隔的宽度,如果总宽度小于当前可添加的宽度则不需要左右移动按钮。
            {//当调整窗口变小,此时多余的宽度为负数,增大窗口则为对应的值
                // Example: ActualWidth 1000 and 8 strips of MinWidth 100 give totalWidth 832, so
                // each strip gets (125 - 100) / 2 = 12.5 on both sides and fills exactly 125.
                double margin = (ActualWidth / InputViewLists.Count - InputViewLists[0].MinWidth) / 2;
                foreach (var item in InputViewLists)
                {
                    item.Margin = new Thickness(margin, 0, margin, 0);
                }
            }
            else
            {
                foreach (var item in InputViewLists)
                {
                    // Overflowing strips fall back to the 2-pixel margins that totalWidth assumes.
                    item.Margin = new Thickness(2, 0, 2, 0);
                }
            }
            // The sender carries the result as a boxed bool, true meaning no scroll buttons are
            // needed.
            ShowLeftRightBtnEvent?.Invoke(totalWidth <= ActualWidth, null);
        }


        #endregion

        #region 全局按键按下

        /// <summary>
        /// Only admin users get copy/paste and keyboard fader nudging; for others the keys reach
        /// the ScrollViewer unchanged.
        /// </summary>
        void ScrollView_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (BaseView.IsAdminUserType)
            {
                // Copy and paste act on the strip of channel BaseView.CurrentInputIndex (a data
                // index: Dante channels on a double DSP count from 16).
                if ((e.KeyboardDevice.Modifiers == ModifierKeys.Control) && (e.Key == Key.C))
                    CopyEvent(InputViewLists.Find(v => v.InputData.ChanNumber == BaseView.CurrentInputIndex).FlowViewData, null);
                else if ((e.KeyboardDevice.Modifiers == ModifierKeys.Control) && (e.Key == Key.V))
                    PasteEvent(InputViewLists.Find(v => v.InputData.ChanNumber == BaseView.CurrentInputIndex).FlowViewData, null);
                else
                {
                    // Arrow keys adjust the selected strip's fader only when the mouse is over
                    // both this view and that strip's slider; otherwise they fall through to
                    // normal ScrollViewer handling.
                    var chnn = InputViewLists.Find(v => v.IsSelected == true);
                    if (chnn != null && chnn.IsMouseOnSlider() && this.IsMouseOver)//判断，当鼠标在选中的通道里的Slider控件有用
                    {
                        if (BaseView.IsMouseOnSliderControl)
                        {
                            if (e.Key == Key.Left || e.Key == Key.Down)
                                chnn.KeyLeftDownEvent(e.Key);
                            else if (e.Key == Key.Right || e.Key == Key.Up)
                                chnn.KeyRightUpEvent(e.Key);

                            // Handled is set for every key in this state, not only arrows, which
                            // stops the ScrollViewer from also scrolling on the arrow keys.
                            e.Handled = true;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Forwards a strip's copy or paste request with the strip's own sender, so listeners see
        /// which strip raised it.
        /// </summary>
        void inputView_CopyEvent(object sender, System.EventArgs e)
        {
            CopyEvent?.Invoke(sender, null);
        }

        void inputView_PasteEvent(object sender, System.EventArgs e)
        {
            PasteEvent?.Invoke(sender, null);
        }

        #endregion

        #region 快捷调整通道设置，只能操作UI的方式了
        /// <summary>
        /// 更新通道快捷的dic
        /// </summary>
        public void UpdateQuickDic()
        {
            // The aggregate handler is detached while aggregates are recomputed, so these
            // assignments never push values back to the strips, even if isAllChanged happens to be
            // true.
            Mute.PropertyChanged -= QuickValue_PropertyChanged;
            ShowTip.PropertyChanged -= QuickValue_PropertyChanged;
            Phant.PropertyChanged -= QuickValue_PropertyChanged;
            ExpanderBypass.PropertyChanged -= QuickValue_PropertyChanged;
            EqualizerBypass.PropertyChanged -= QuickValue_PropertyChanged;
            CommpressBypass.PropertyChanged -= QuickValue_PropertyChanged;
            AgcBypass.PropertyChanged -= QuickValue_PropertyChanged;
            // Any-of checks: with an empty strip list each aggregate becomes false. Phant ignores
            // Dante strips, and each bypass aggregate is true when at least one strip has that
            // stage active.
            Mute.Value = InputViewLists.Find(inp => inp.InputData.Mute.Value) != null;
            ShowTip.Value = InputViewLists.Find(inp => inp.InputData.ShowTip.Value) != null;
            Phant.Value = InputViewLists.Find(inp => inp.InputData.Phant.Value && !inp.IsDanteChnn) != null;
            ExpanderBypass.Value = InputViewLists.Find(inp => !inp.InputData.ExpanderBypass.Value) != null;
            EqualizerBypass.Value = InputViewLists.Find(inp => !inp.InputData.EqualizerBypass.Value) != null;
            CommpressBypass.Value = InputViewLists.Find(inp => !inp.InputData.CommpressBypass.Value) != null;
            AgcBypass.Value = InputViewLists.Find(inp => !inp.InputData.AgcBypass.Value) != null;
            Mute.PropertyChanged += QuickValue_PropertyChanged;
            ShowTip.PropertyChanged += QuickValue_PropertyChanged;
            Phant.PropertyChanged += QuickValue_PropertyChanged;
            ExpanderBypass.PropertyChanged += QuickValue_PropertyChanged;
            EqualizerBypass.PropertyChanged += QuickValue_PropertyChanged;
            CommpressBypass.PropertyChanged += QuickValue_PropertyChanged;
            AgcBypass.PropertyChanged += QuickValue_PropertyChanged;
        }

        /// <summary>
        /// 通道发生变化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ChnnQuickValue_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // A bulk push from QuickValue_PropertyChanged makes every strip fire this handler;
            // returning then avoids recomputing the aggregate once per strip.
            if (isAllChanged)
                return;
            // The changed value is matched by Equals against each strip's seven values to learn
            // which aggregate it belongs to; only that aggregate is recomputed.
            INotifyValue nv = (INotifyValue)sender;
            if (InputViewLists.Find(inp => inp.InputData.Mute.Equals(nv)) != null)
                Mute.Value = InputViewLists.Find(inp => inp.InputData.Mute.Value) != null;
            if (InputViewLists.Find(inp => inp.InputData.ShowTip.Equals(nv)) != null)
                ShowTip.Value = InputViewLists.Find(inp => inp.InputData.ShowTip.Value) != null;
            if (InputViewLists.Find(inp => inp.InputData.Phant.Equals(nv)) != null)
                Phant.Value = InputViewLists.Find(inp => inp.InputData.Phant.Value && !inp.IsDanteChnn) != null;
            if (InputViewLists.Find(inp => inp.InputData.ExpanderBypass.Equals(nv)) != null)
                ExpanderBypass.Value = InputViewLists.Find(inp => !inp.InputData.ExpanderBypass.Value) != null;
            if (InputViewLists.Find(inp => inp.InputData.EqualizerBypass.Equals(nv)) != null)
                EqualizerBypass.Value = InputViewLists.Find(inp => !inp.InputData.EqualizerBypass.Value) != null;
            if (InputViewLists.Find(inp => inp.InputData.CommpressBypass.Equals(nv)) != null)
                CommpressBypass.Value = InputViewLists.Find(inp => !inp.InputData.CommpressBypass.Value) != null;
            if (InputViewLists.Find(inp => inp.InputData.AgcBypass.Equals(nv)) != null)
                AgcBypass.Value = InputViewLists.Find(inp => !inp.InputData.AgcBypass.Value) != null;
            // Raised after any strip quick value change, even one that leaves the aggregates as
            // they were. Change events from the aggregate assignments above reach
            // QuickValue_PropertyChanged, which returns at once because isAllChanged is false, so
            // one strip's change never spreads to the others.
            QucikValueChanged?.Invoke(null, null);
        }
        private void DevManager_DeviceLogoff(object sender, NetEventArgs e)
        {
            // Setting the flag makes the ShowTip change push false to every strip.
            // QuickValue_PropertyChanged resets the flag itself, and the reset below covers the
            // case where no change event is raised.
            isAllChanged = true;
            ShowTip.Value = false;
            isAllChanged = false;
        }

        /// <summary>
        /// 快捷设置发生改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void QuickValue_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Acts only when a caller armed isAllChanged before changing an aggregate; an
            // aggregate recomputed by ChnnQuickValue_PropertyChanged stops here.
            if (!isAllChanged)
                return;
            // Only the first matching aggregate is applied, then the flag is cleared, so each
            // arming of isAllChanged covers one aggregate change.
            INotifyValue nv = (INotifyValue)sender;
            if (nv.Equals(Mute))
            {
                foreach (var item in InputViewLists)
                {
                    item.InputData.Mute.Value = Mute.Value;
                }
            }
            else if (nv.Equals(ShowTip))
            {
                foreach (var item in InputViewLists)
                {
                    item.InputData.ShowTip.Value = ShowTip.Value;
                }
            }
            else if (nv.Equals(Phant))
            {
                foreach (var item in InputViewLists)
                {
                    // With IsHaveChangeSound set, phantom power goes only to non-Dante strips
                    // whose data index is below 12; otherwise it goes to every non-Dante strip.
                    if (!DeviceConfig.SysConfig.IsHaveChangeSound)
                    {
                        if (!item.IsDanteChnn)
                            item.InputData.Phant.Value = Phant.Value;
                    }
                    else
                    {
                        if (!item.IsDanteChnn && item.InputData.ChanNumber < 12)
                            item.InputData.Phant.Value = Phant.Value;
                    }
                }
            }
            else if (nv.Equals(ExpanderBypass))
            {
                foreach (var item in InputViewLists)
                {
                    // Bypass aggregates are inverted against the strips: setting ExpanderBypass to
                    // false bypasses the expander on every strip, and setting it to true
                    // un-bypasses it.
                    item.InputData.ExpanderBypass.Value = !ExpanderBypass.Value;
                }
            }
            else if (nv.Equals(EqualizerBypass))
            {
                foreach (var item in InputViewLists)
                {
                    item.InputData.EqualizerBypass.Value = !EqualizerBypass.Value;
                }
            }
            else if (nv.Equals(CommpressBypass))
            {
                foreach (var item in InputViewLists)
                {
                    item.InputData.CommpressBypass.Value = !CommpressBypass.Value;
                }
            }
            else if (nv.Equals(AgcBypass))
            {
                foreach (var item in InputViewLists)
                {
                    item.InputData.AgcBypass.Value = !AgcBypass.Value;
                }
            }
            // Cleared at the end whichever branch ran, including when none matched.
            isAllChanged = false;
        }
        #endregion

        #region 选中状态改变，包括修改子控件内数据
        /// <summary>
        /// Marks as selected the strips whose data index equals the clicked view's ChanNumber,
        /// clears the rest and raises ChnnSelected for each strip.
        /// </summary>
        void InputView_SelectedChanged(object sender, System.EventArgs e)
        {
            InputView view = (InputView)sender;
            for (int i = 0; i < InputViewLists.Count; i++)
            {
                int pos = i;
                // When the clicked strip is Dante on a Dante1616 module, positions are shifted to
                // data indices before comparing: with InChnnNum 8 and a clicked ChanNumber of 17,
                // position 9 gives 9 + 16 - 8 = 17 and is selected. For a non-Dante click the
                // position is compared directly.
                if (view.IsDanteChnn & ModuleConfig.ModuleInfo.IsDante1616)
                    pos = pos + 16 - (int)ModuleConfig.ModuleInfo.InChnnNum;
                bool flag = (pos == view.InputData.ChanNumber);

                InputViewLists[i].IsSelected = flag;
                InputViewLists[i].Selected_Changed();
                ChnnSelected?.Invoke(InputViewLists[i], null);
                // BaseView.CurrentInputIndex is written only for the matching strip and only when
                // it differs.
                if (flag && (BaseView.CurrentInputIndex != view.InputData.ChanNumber))
                    BaseView.CurrentInputIndex = view.InputData.ChanNumber;
            }
        }
        #endregion

        #region 重载事件
        /// <summary>
        /// Layout is redone on every render, so margins follow the current ActualWidth.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            UpCollectView();
        }

        #endregion


        #region 滚动条控制
        /// <summary>
        /// Cursor position and horizontal offset captured on mouse down; PreviewMouseMove scrolls
        /// relative to them while dragging.
        /// </summary>
        private Point CurrCursonPoint;
        double hoff = 1;
        double moveWidth = 20;//设置滚动条左右移动的步进值

        private void ScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            ScrollViewer sv = (sender as ScrollViewer);
            if (sv == null)
                return;
            if (BaseView.IsMouseOnSliderControl)
                return;
            // Wheel up (positive Delta) moves the offset 20 pixels left and wheel down moves it 20
            // pixels right; when the mouse is on a slider, the wheel is left to the slider.
            sv.ScrollToHorizontalOffset(sv.HorizontalOffset - (e.Delta > 0 ? moveWidth : -moveWidth));
            e.Handled = true;
        }

        private void ScrollViewer_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // A drag that starts on a text box or thumb button is left to that control.
                if (e.OriginalSource is customTextBox || e.OriginalSource is ThumbButton)
                    return;
                // While BaseView.CurrentUIElement is a LevelTrackBar, an admin's drag moves that
                // fader using the pointer position relative to it instead of scrolling.
                if (BaseView.CurrentUIElement is LevelTrackBar && BaseView.IsAdminUserType)
                {
                    LevelTrackBar lt = (LevelTrackBar)BaseView.CurrentUIElement;
                    Point p = e.GetPosition(lt);
                    lt.ChangeLocation(p);
                }
                else
                {
                    Point p = e.GetPosition(scrollView);
                    // Drag scrolling: starting at offset 100 and dragging 50 pixels left gives 100
                    // + (50) = 150, so the content follows the pointer.
                    scrollView.ScrollToHorizontalOffset(hoff + (CurrCursonPoint.X - p.X));
                }
            }
        }
        private void ScrollView_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Pressing inside a strip selects it before the drag start is recorded.
            if (e.Source is InputView)
            {
                InputView SelView = (InputView)e.Source;
                InputView_SelectedChanged(SelView,null);
            }
            // Recorded on every press, so each drag scrolls from where its own press began.
            CurrCursonPoint = e.GetPosition(scrollView);
            hoff = scrollView.HorizontalOffset;
        }


        private void ScrollView_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // The fader pressed last is let go, so later drags scroll again.
            BaseView.CurrentUIElement = null;
        }
        /// <summary>
        /// 当使用移动按钮时调用此方法，使用动画实现平滑滚动
        /// </summary>
        /// <param name="ToValue">变化值</param>
        public void SetScrollViewAnimation(double ToValue)
        {
            // Animates from the current offset to the offset minus ToValue, so a positive ToValue
            // moves left. ScrollViewer.HorizontalOffset is read-only in WPF, so the storyboard
            // targets the attached ScrollViewerBehavior.HorizontalOffsetProperty; the 1 ms
            // duration makes the change nearly immediate.
            DoubleAnimation aniTreeView = new DoubleAnimation();
            //set from and to properties
            aniTreeView.From = scrollView.HorizontalOffset;
            aniTreeView.To = scrollView.HorizontalOffset - ToValue;
            //set time
            aniTreeView.Duration = TimeSpan.FromMilliseconds(1);
            //create a storyboard
            Storyboard story = new Storyboard();
            story.Children.Add(aniTreeView);
            Storyboard.SetTarget(aniTreeView, scrollView);
            //create new propperty path and bind storyboard
            Storyboard.SetTargetProperty(aniTreeView, new PropertyPath(ScrollViewerBehavior.HorizontalOffsetProperty));
            story.Begin();
        }
        #endregion

        /// <summary>
        /// Decides Dante display from a data index: on a single-DSP Dante module, indices 8 to 15
        /// inclusive are Dante; on a double-DSP Dante module, every index from 16 up; without
        /// Dante, none. Example: index 12 is Dante on a single DSP but not on a double DSP.
        /// </summary>
        public bool IsDanteChnn(int ChnnIndex)
        {
            bool isDanteChnn = false;
            if (BasicConfig.ModuleInfo.IsHaveDante && !BasicConfig.ModuleInfo.IsHaveDoubleDsp)
            {
                if (ChnnIndex >= _danteStartIndex && ChnnIndex <= _danteEndIndex)
                {
                    isDanteChnn = true;
                }
                else
                {
                    isDanteChnn = false;
                }
            }
            else if (BasicConfig.ModuleInfo.IsHaveDante && BasicConfig.ModuleInfo.IsHaveDoubleDsp)
            {
                if (ChnnIndex >= 16)
                {
                    isDanteChnn = true;
                }
                else
                {
                    isDanteChnn = false;
                }
            }
            return isDanteChnn;
        }

        /// <summary>
        /// Strips in display order, filled only by InitChnnView; the handlers here walk it by
        /// position and match channels by InputData.ChanNumber.
        /// </summary>
        public List<InputView> InputViewLists = new List<InputView>();
        /// <summary>
        /// Passes a language change on to every current strip.
        /// </summary>
        public void LanguageChanged()
        {
            foreach (InputView item in InputViewLists)
            {
                item.LanguageChanged();
            }
        }
    }
}
