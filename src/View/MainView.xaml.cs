/*
 * Builds the signal-flow screen: a row of colored stage buttons joined by arrows, above a
 * sideways-scrolling strip of parameter panels. There is one panel per button, plus Play and Rec
 * panels that have no button. A layout string is parsed into FlowViewData records, and each record
 * gets a FlowButton and a BaseView; flowViewDatas, flowButtons and baseViews are the lists every
 * handler walks. Selecting a button or a panel keeps the other's selection and visibility in step.
 * Panel data comes from ViewDataService for the current channel and can be copied and pasted per
 * panel or per channel side.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;

using VelteTor.Core;
using VelteTor.View.ViewData;
using VelteTor.Service;
using Tiger.bas.Configuration;
using BasicConfig = Tiger.bas.Configuration.BasicConfig;
using VelteTor.Configuration;
using VelteTor.CustomControl;

namespace VelteTor.View
{
    /// <summary>
    /// MainView.xaml 的交互逻辑
    /// </summary>
    public partial class MainView : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Clipboard for copy and paste, keyed by a panel's FlowViewData and holding that panel's
        /// ViewData object. A single-panel copy leaves one entry, and a channel copy leaves one
        /// entry per panel on that side. Every successful copy clears it first.
        /// </summary>
        public Dictionary<FlowViewData, IViewData> PasteViewDataList = new Dictionary<FlowViewData, IViewData>();//复制粘贴数据集合
        /// <summary>
        /// These three flags are recomputed together in View_IsVisibleChanged: any panel visible,
        /// any visible panel with InOrOut 0, and any with InOrOut 1. Panels with other side values,
        /// such as 3 or 4 in the built-in layout, count only toward IsHaveViewOpen.
        /// </summary>
        public bool IsHaveInputOpen = false;
        public bool IsHaveOutputOpen = false;
        public bool IsHaveViewOpen = false;

        /// <summary>
        /// flowViewDatas and flowButtons are filled in step by FlowConfigCovert, so index i of one
        /// matches index i of the other. AddColumToGird relies on this to pair a button with its
        /// record.
        /// </summary>
        public List<FlowViewData> flowViewDatas = new List<FlowViewData>();//布局集合
        public List<FlowButton> flowButtons = new List<FlowButton>();
        /// <summary>
        /// Every panel in the order it was added to pnl_views: Play and Rec first, then one per
        /// layout record, with the ducker just before the auto mixer. Play and Rec have no flow
        /// button, so indexes here do not line up with flowButtons.
        /// </summary>
        public List<BaseView> baseViews = new List<BaseView>();
        /// <summary>
        /// Raised with a null sender and null arguments after each panel visibility change, once
        /// the open-state flags are updated, so listeners read the flags rather than the arguments.
        /// </summary>
        public event EventHandler ChangedOpenViewStated = null;
        #region 构造函数及初始化
        /// <summary>
        /// Mouse-down point relative to scrollViewer; a strip drag measures the cursor's travel
        /// from here.
        /// </summary>
        private Point CurrCursonPoint;//当前坐标
        /// <summary>
        /// Horizontal offset of scrollViewer when a drag starts; the drag adds the cursor's travel
        /// to it.
        /// </summary>
        private double hoff = 1.0;

        /// <summary>
        /// Pixels scrolled per mouse-wheel notch, in either direction.
        /// </summary>
        private double moveWidth = 20.0;
        public MainView()
        {
            // InitializeComponent must run first, because InitSysConfig fills the named XAML
            // elements grid_flow, pnl_views, grid_flowbtn and lbl_processor.
            InitializeComponent();
            InitSysConfig();
            // These are static events on BaseView, so a channel change from any panel reaches this
            // view, and the static event keeps a reference to this instance while subscribed.
            BaseView.InputChnnChanged += BaseView_InputChnnChanged;
            BaseView.OutputChnnChanged += BaseView_OutputChnnChanged;
            // Shortcuts are read in the tunneling preview phase at the scroll viewer, so they fire
            // before the focused element inside any panel handles the key.
            this.scrollViewer.PreviewKeyDown += BaseView_PreviewKeyDown;

        }

        /// <summary>
        /// When the current input channel changes, every panel with InOrOut 0, Play included,
        /// reloads its data for the new channel.
        /// </summary>
        void BaseView_InputChnnChanged(object sender, EventArgs e)
        {
            foreach (BaseView bsv in baseViews)
                if (bsv.FlowViewData.InOrOut == 0)
                    UpdataViewData(bsv);
        }

        /// <summary>
        /// Output counterpart: every panel with InOrOut 1, Rec included, reloads for the new output
        /// channel.
        /// </summary>
        void BaseView_OutputChnnChanged(object sender, EventArgs e)
        {
            foreach (BaseView bsv in baseViews)
                if (bsv.FlowViewData.InOrOut == 1)
                    UpdataViewData(bsv);
        }

        /// <summary>
        /// 语言有变化
        /// </summary>
        public void LanguageChanged()
        {
            // Rewrites each button caption in the current language, several of them with a
            // bracketed letter appended, such as "[E]" for Exp. Keys without a case here keep
            // whatever caption they had.
            foreach (FlowButton btn in flowButtons)
            {
                switch (btn.FlowViewData.ViewText)
                {
                    case ViewTextKey.Input:
                        btn.Content = LanguageString.Language.StrInput[LanguageString.Language.Code];
                        break;
                    case ViewTextKey.Exp:
                        btn.Content = LanguageString.Language.StrExp[LanguageString.Language.Code]+"[E]";
                        break;
                    case ViewTextKey.EQ:
                        btn.Content = LanguageString.Language.StrPEQ[LanguageString.Language.Code] + "[Q]";
                        break;
                    case ViewTextKey.COMP:
                        btn.Content = LanguageString.Language.StrComp[LanguageString.Language.Code] + "[C]";
                        break;
                    case ViewTextKey.AGC:
                        btn.Content = LanguageString.Language.StrAgc[LanguageString.Language.Code] + "[G]";
                        break;
                    case ViewTextKey.AM:
                        btn.Content = LanguageString.Language.StrAutoMixer[LanguageString.Language.Code];
                        break;
                    case ViewTextKey.Ducker:
                        btn.Content = LanguageString.Language.StrDucker[LanguageString.Language.Code];
                        break;
                    case ViewTextKey.AFCAECANS:
                        // The caption joins the names of the modules present, each followed by a
                        // slash, then cuts the last slash: with AFC and ANS present, "AFC/ANS/"
                        // becomes "AFC/ANS". With none present LastIndexOf gives -1 and the
                        // caption is set empty.
                        string sAFCAECANS = string.Empty;
                        if (BasicConfig.ModuleConfig.ModuleInfo.IsHaveAFC)
                            sAFCAECANS += LanguageString.Language.StrAFC[LanguageString.Language.Code] + "/";
                        if (BasicConfig.ModuleConfig.ModuleInfo.IsHaveAEC)
                            sAFCAECANS += LanguageString.Language.StrAEC[LanguageString.Language.Code] + "/";
                        if (BasicConfig.ModuleConfig.ModuleInfo.IsHaveANS)
                            sAFCAECANS += LanguageString.Language.StrANS[LanguageString.Language.Code] + "/";
                        int i = sAFCAECANS.LastIndexOf("/");
                        if (i > 0) sAFCAECANS = sAFCAECANS.Substring(0, i);
                        btn.Content = sAFCAECANS;
                        break;
                    case ViewTextKey.AllMixer:
                        btn.Content = LanguageString.Language.StrMatrix[LanguageString.Language.Code];
                        break;
                    case ViewTextKey.Delay:
                        btn.Content = LanguageString.Language.StrDelay[LanguageString.Language.Code] + "[D]";
                        break;
                    case ViewTextKey.XOVER:
                        btn.Content = LanguageString.Language.StrXover[LanguageString.Language.Code] + "[X]";
                        break;
                    case ViewTextKey.GEQ:
                        btn.Content = LanguageString.Language.StrGEQ[LanguageString.Language.Code] + "[Q]";
                        break;
                    case ViewTextKey.LIM:
                        btn.Content = LanguageString.Language.StrLimit[LanguageString.Language.Code] + "[L]";
                        break;
                    case ViewTextKey.Output:
                        btn.Content = LanguageString.Language.StrOutput[LanguageString.Language.Code];
                        break;
                }
            }
            // Each panel then translates its own labels.
            foreach (BaseView bsv in baseViews)
                bsv.LanguageChanged();
        }

        /// <summary>
        /// 初始系统
        /// </summary>
        private void InitSysConfig()
        {
            // These config colors are comma-separated red, green and blue strings; each part must
            // parse as a byte or byte.Parse throws.
            var inpColor = DeviceConfig.SysConfig.InViewColor.ToString().Split(',');
            var outpColor = DeviceConfig.SysConfig.OutViewColor.ToString().Split(',');
            var flowColor = DeviceConfig.SysConfig.FlowViewColor.ToString().Split(',');
            // The flow area background is always fully opaque (alpha 255).
            grid_flow.Background = new SolidColorBrush(Color.FromArgb(255, byte.Parse(flowColor[0].ToString()), byte.Parse(flowColor[1]), byte.Parse(flowColor[2])));

            // Play and Rec are created before the layout panels, so they sit first in pnl_views
            // and in baseViews.
            GetPlay_Rec_View(inpColor, outpColor);
            ConfigCovert();
            // Subscribed only after both creation steps, so every panel made at startup reports
            // visibility changes; a panel added later would need its own subscription.
            foreach (BaseView bsv in baseViews)
                bsv.IsVisibleChanged += View_IsVisibleChanged;
            // Any exception while loading the picture is caught and ignored, leaving the label as
            // it was.
            try
            {
                // A main.png in the company config folder replaces the label's text with that
                // picture, scaled uniformly; without it, the label shows MainViewName when that is
                // set.
                string mainPic = DeviceConfig.CompanyConfigDicFullPath + "\\main.png";
                if (File.Exists(mainPic))
                {
                    lbl_processor.Content = string.Empty;
                    lbl_processor.Background = new ImageBrush
                    {
                        ImageSource = new BitmapImage(new Uri(mainPic, UriKind.RelativeOrAbsolute)),
                        Stretch = Stretch.Uniform
                    };
                }
                else
                {
                    if (!string.IsNullOrEmpty(DeviceConfig.SysConfig.MainViewName))
                        lbl_processor.Content = DeviceConfig.SysConfig.MainViewName;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// 有面板被打开
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void View_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The flags are rebuilt from a scan of every panel, not from the one that changed, so
            // they stay correct whatever order panels open and close in.
            bool isViewOpen = false, isInputViewOpen = false, isOutViewOpen = false;
            foreach (BaseView bsv in baseViews)
            {
                if (bsv.Visibility == Visibility.Visible)
                {
                    if (!isViewOpen) isViewOpen = true;//有面板是打开的
                    if (bsv.FlowViewData.InOrOut == 0 && !isInputViewOpen)//打开的面板是输入通道
                    {
                        isInputViewOpen = true;
                    }
                    else if (bsv.FlowViewData.InOrOut == 1 && !isOutViewOpen)//打开的面板是输出通道
                    {
                        isOutViewOpen = true;
                    }
                }
            }
            IsHaveViewOpen = isViewOpen;
            IsHaveInputOpen = isInputViewOpen;
            IsHaveOutputOpen = isOutViewOpen;

            // The processor label fills the area only while no panel is open.
            lbl_processor.Visibility = !isViewOpen ? Visibility.Visible : Visibility.Collapsed;
            if (ChangedOpenViewStated != null)
                ChangedOpenViewStated(null, null);
        }
        /// <summary>
        /// 初始PlayView RecView 状态
        /// </summary>
        private void GetPlay_Rec_View(string[] inpColor, string[] outpColor)
        {
            // Play and Rec get sides 0 and 1, so channel-change handlers reload them along with
            // the input and output panels, while the open-all helpers skip them by key.
            PlayView playView = new PlayView();
            RecView recView = new RecView();
            playView.TitleName = LanguageString.Language.StrPlay[LanguageString.Language.Code];
            recView.TitleName = LanguageString.Language.StrRec[LanguageString.Language.Code];    
            playView.FlowViewData = new FlowViewData { InOrOut = 0, ColorKey = inpColor, ViewText = (ViewTextKey)Enum.Parse(typeof(ViewTextKey), "Play"), ViewIndex = 0x10 };
            recView.FlowViewData = new FlowViewData { InOrOut = 1, ColorKey = outpColor, ViewText = (ViewTextKey)Enum.Parse(typeof(ViewTextKey), "Rec"), ViewIndex = 0x11 };
            playView.viewStyle = BaseView.ViewStyle.View;
            recView.viewStyle = BaseView.ViewStyle.View;
            playView.Visibility = Visibility.Collapsed;
            recView.Visibility = Visibility.Collapsed;
            // These two are not made through GetBaseView, so they get no copy or paste handlers,
            // no selection border and no flow button; only selection changes are wired.
            playView.SelectedChanged += BaseView_SelectedChanged;
            recView.SelectedChanged += BaseView_SelectedChanged;
            playView.Margin = new Thickness(2, 0, 2, 2);
            recView.Margin = new Thickness(2, 0, 2, 2);
            pnl_views.Children.Add(playView);
            pnl_views.Children.Add(recView);
            baseViews.Add(playView);
            baseViews.Add(recView);
        }

        /// <summary>
        /// 界面布局配置转换
        /// </summary>
        private void ConfigCovert()
        {
            var inpColor = DeviceConfig.SysConfig.InViewColor.ToString().Split(',');
            var outpColor = DeviceConfig.SysConfig.OutViewColor.ToString().Split(',');
            // Only a null MainViewConfig falls back to the built-in layout. Each comma-separated
            // record has six dash-separated fields: view name, side, colon-separated color,
            // ViewTextKey name, view-data name and ViewIndex.
            string ConfigString = DeviceConfig.SysConfig.MainViewConfig ??
                "InputSourceView-0-12:80:116-Input-InputSourceViewData-1,ExpanderView-0-12:80:116-Exp-ExpanderViewData-2,EqView-0-12:80:116-EQ-EqViewData-3,CompressView-0-12:80:116-COMP-CompressViewData-4,AgcView-0-12:80:116-AGC-AgcViewData-5,AutoMixerView_AncView_DuckerView-3-12:80:116-AM-AutoMixerViewData_AncViewData_DuckerViewData-6,InAfcMixerView_AecView_InAnsMixerView-3-12:80:116-AFCAECANS-InAfcMixerViewData_AecViewData_InAnsMixerViewData-7,MatrixMixerView-4-12:80:116-AllMixer-MatrixMixerViewData-8,DelayView-1-12:80:116-Delay-DelayViewData-9,XoverView-1-12:80:116-XOVER-XoverViewData-10,GeqView-1-12:80:116-GEQ-GeqViewData-11,LimiterView-1-12:80:116-LIM-LimiterViewData-12,OutputSensitivityView-1-12:80:116-Output-OutputSensitivityViewData-13";
            FlowConfigCovert(ConfigString);
        }
        /// <summary>
        /// 布局配置集合转换为界面面板
        /// </summary>
        /// <param name="configString"></param>
        private void FlowConfigCovert(string configString)
        {
            // Empty records from doubled or trailing commas are dropped.
            string[] couples = configString.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);//分割出界面
            foreach (string item in couples)
            {
                // Empty fields are dropped too, which shifts the later fields left.
                string[] couple = item.Split(new char[] { '-' }, StringSplitOptions.RemoveEmptyEntries);//分割出界面参数
                // Only fields 1, 2, 3 and 5 are read. A record with fewer than six fields throws
                // IndexOutOfRangeException, and a field 3 that is not a ViewTextKey name makes
                // Enum.Parse throw. A color "12:80:116" becomes { "12", "80", "116" } for
                // ColorToBruesh.
                FlowViewData flow = new FlowViewData
                {
                    InOrOut = int.Parse(couple[1]),
                    ColorKey = couple[2].Trim().ToString().Split(':'),
                    ViewText =(ViewTextKey)Enum.Parse(typeof(ViewTextKey),couple[3]),
                    ViewIndex = int.Parse(couple[5].Trim().ToString())
                };
                // An AM record also yields a Ducker record with the same side, color and
                // ViewIndex, added before the AM one, so the ducker's button and panel come just
                // ahead of the auto mixer's. The built-in 13 records thus give 14 buttons.
                if (flow.ViewText == ViewTextKey.AM)
                {
                    FlowViewData flow2 = new FlowViewData
                    {
                        InOrOut = int.Parse(couple[1]),
                        ColorKey = couple[2].Trim().ToString().Split(':'),
                        ViewText = ViewTextKey.Ducker,
                        ViewIndex = int.Parse(couple[5].Trim().ToString())
                    };
                    flowViewDatas.Add(flow2);
                    FlowButton flowButton2 = GetFlowButton(flow2);
                    flowButtons.Add(flowButton2);
                    BaseView baseView2 = GetBaseView(flow2);
                    baseView2.SelectedChanged += BaseView_SelectedChanged;
                    pnl_views.Children.Add(baseView2);
                    baseViews.Add(baseView2);
                }
                flowViewDatas.Add(flow);
                FlowButton flowButton = GetFlowButton(flow);
                flowButtons.Add(flowButton);

                BaseView baseView = GetBaseView(flow);
                baseView.SelectedChanged += BaseView_SelectedChanged;
                pnl_views.Children.Add(baseView);
                baseViews.Add(baseView);
            }
            // The row is laid out only after all buttons exist, because each column step must know
            // whether its button is the last.
            UpdataGridFlowbtn();
        }

        /// <summary>
        /// 更新界面参数
        /// </summary>
        public void UpdataParamer()
        {
            // The button row is rebuilt first, so stages whose modules are now absent get
            // zero-width columns and have their panels closed before the data reload.
            UpdataGridFlowbtn();
            #region 参数界面初始
            // Then every panel, Play and Rec included, reloads its data for the current channels.
            foreach (BaseView bsv in baseViews)
            {
                UpdataViewData(bsv);
            }

            // Same caption logic as in LanguageChanged, so the combined button follows module
            // changes without a language change.
            string sAFCAECANS = string.Empty;
            if (BasicConfig.ModuleConfig.ModuleInfo.IsHaveAFC)
                sAFCAECANS += LanguageString.Language.StrAFC[LanguageString.Language.Code] + "/";
            if (BasicConfig.ModuleConfig.ModuleInfo.IsHaveAEC)
                sAFCAECANS += LanguageString.Language.StrAEC[LanguageString.Language.Code] + "/";
            if (BasicConfig.ModuleConfig.ModuleInfo.IsHaveANS)
                sAFCAECANS += LanguageString.Language.StrANS[LanguageString.Language.Code] + "/";
            int i = sAFCAECANS.LastIndexOf("/");
            if (i > 0) sAFCAECANS = sAFCAECANS.Substring(0, i);
            FlowButton val = flowButtons.Find(v => v.FlowViewData.ViewText == ViewTextKey.AFCAECANS);
            if (val != null)
                val.Content = sAFCAECANS;

            #endregion
        }

        /// <summary>
        /// 更新ButtonGrid布局
        /// </summary>
        public void UpdataGridFlowbtn()
        {
            // Both children and column definitions are cleared, so repeated calls rebuild the row
            // instead of appending to it.
            grid_flowbtn.Children.Clear();
            grid_flowbtn.ColumnDefinitions.Clear();
            // Example: 14 buttons give 27 columns, with buttons in even columns 0 to 26 and arrows
            // in odd columns 1 to 25.
            for (int i = 0; i < flowButtons.Count; i++)
            {
                AddColumToGird(i);
            }
        }

        /// <summary>
        /// 列表添加列
        /// </summary>
        /// <param name="columnIndex"></param>
        private void AddColumToGird(int columnIndex)
        {
            // Each button gets a 60-star column, followed by a 25-star arrow column unless it is
            // the last. A stage whose module is absent gets 0 for both, so it and the arrow after
            // it take no width.
            ColumnDefinition gridColumn = new ColumnDefinition();
            ColumnDefinition gridColumn2 = new ColumnDefinition();
            FlowButton flowButton = flowButtons[columnIndex];
            FlowViewData flow = flowViewDatas[columnIndex];
            bool visbility = true;
            // Only AM, Ducker and AFCAECANS depend on modules; every other stage is always shown.
            if (flow.ViewText == ViewTextKey.AM)
                visbility = BasicConfig.ModuleConfig.ModuleInfo.IsHaveAutoMixer;
            else if (flow.ViewText == ViewTextKey.Ducker)
                visbility = BasicConfig.ModuleConfig.ModuleInfo.IsHaveDuck;
            else if (flow.ViewText == ViewTextKey.AFCAECANS)
                visbility = BasicConfig.ModuleConfig.ModuleInfo.IsHaveAFC || BasicConfig.ModuleConfig.ModuleInfo.IsHaveAEC || BasicConfig.ModuleConfig.ModuleInfo.IsHaveANS;

            gridColumn.Width = new GridLength(visbility ? 60 : 0, GridUnitType.Star);
            gridColumn2.Width = new GridLength(visbility ? 25 : 0, GridUnitType.Star);
            grid_flowbtn.ColumnDefinitions.Add(gridColumn);
            flowButton.SetValue(Grid.ColumnProperty, columnIndex * 2);
            // Hiding a stage also deselects and closes its button and deselects and collapses its
            // panel, so nothing stays open behind a zero-width column.
            if (!visbility)
            {
                flowButton.IsSelected = false;
                flowButton.IsOpen = false;
                BaseView bsv = baseViews.Find(v => v.FlowViewData.ViewText == flow.ViewText);
                if (bsv != null)
                {
                    bsv.IsSelected = false;
                    bsv.Visibility = Visibility.Collapsed;
                }
            }
            grid_flowbtn.Children.Add(flowButton);
            // The arrow column is added right after the button column, which keeps even indexes
            // for buttons and odd indexes for arrows.
            if (columnIndex < flowButtons.Count - 1)
            {
                grid_flowbtn.ColumnDefinitions.Add(gridColumn2);
                Image image = GetArrowImg();
                image.SetValue(Grid.ColumnProperty, 2 * columnIndex + 1);
                grid_flowbtn.Children.Add(image);
            }
        }

        /// <summary>
        /// 获取流程按钮FlowButton
        /// </summary>
        /// <param name="flowViewData"></param>
        /// <returns></returns>
        public FlowButton GetFlowButton(FlowViewData flowViewData)
        {
            // Copies the style of the template button flow_mode. The record's color serves as both
            // Background and CurrentBkg, and the selected border comes from SelectedColor in the
            // config.
            FlowButton flowButton = new FlowButton();
            flowButton.Style = flow_mode.Style;
            flowButton.Background = ColorToBruesh(flowViewData.ColorKey);
            flowButton.CurrentBkg = ColorToBruesh(flowViewData.ColorKey);
            flowButton.SelectedBorderColor = ColorToBruesh(DeviceConfig.SysConfig.SelectedColor.ToString().Split(','));
            flowButton.FlowViewData = flowViewData;
            // Clicks reach FlowButton_SelectedChanged, which opens, closes and selects the
            // matching panels.
            flowButton.SelectedChanged += FlowButton_SelectedChanged;
            return flowButton;
        }

        /// <summary>
        /// 获取面板BaseView
        /// </summary>
        /// <param name="flowViewData"></param>
        /// <returns></returns>
        public BaseView GetBaseView(FlowViewData flowViewData)
        {
            // Every ViewTextKey a layout record can carry needs a case here; for any other key
            // baseView stays null and the first member access below throws NullReferenceException.
            BaseView baseView = null;
            string[] mainColor = DeviceConfig.SysConfig.MainColor.ToString().Split(',');
            string[] selColor = DeviceConfig.SysConfig.SelectedColor.ToString().Split(',');
            switch (flowViewData.ViewText)
            {
                case ViewTextKey.Input://输入源
                    baseView = new InputSourceView();
                    break;
                case ViewTextKey.Exp://扩展器
                    baseView = new ExpanderView();
                    break;
                // EQ uses EQView on side 0 and EQView2 on any other side.
                case ViewTextKey.EQ://输入Eq
                    if (flowViewData.InOrOut == 0)
                        baseView = new EQView();
                    else
                        baseView = new EQView2();
                    break;
                case ViewTextKey.COMP:
                    baseView = new CompressView();
                    break;
                case ViewTextKey.AGC:
                    baseView = new AGCView();
                    break;
                case ViewTextKey.AM:
                    baseView = new AutoMixerView();
                    break;
                case ViewTextKey.Ducker:
                    baseView = new DuckerView();
                    break;
                case ViewTextKey.AFCAECANS:
                    // The config flag chooses between the matrix-style AFCAECANSMixer and
                    // AFCAECANSView for the combined stage.
                    if (DeviceConfig.SysConfig.IsAFCAECANSMatrixMixer)
                        baseView = new AFCAECANSMixer();
                    else
                        baseView = new AFCAECANSView();
                    break;
                case ViewTextKey.AllMixer:
                    baseView = new MatrixMixerView();
                    break;
                case ViewTextKey.Delay:
                    baseView = new DelayView();
                    break;
                case ViewTextKey.XOVER:
                    baseView = new XoverView();
                    break;
                case ViewTextKey.GEQ:
                    baseView = new GEQView();
                    break;
                case ViewTextKey.LIM:
                    baseView = new LimiterView();
                    break;
                case ViewTextKey.Output:
                    baseView = new OutputSourceView();
                    break;
            }
            // Copy and paste requests are wired only for side 0 and side 1 panels. Requests from
            // other panels, such as the auto mixer, ducker, combined stage and matrix in the
            // built-in layout, reach no handler here.
            if (flowViewData.InOrOut == 0 || flowViewData.InOrOut == 1)
            {
                baseView.CopyEvent += baseView_CopyEvent;
                baseView.PasteEvent += baseView_PasteEvent;
            }
            baseView.SelBorder = new SolidColorBrush(Color.FromArgb(255, byte.Parse(selColor[0].ToString()), byte.Parse(selColor[1]), byte.Parse(selColor[2])));
            baseView.viewStyle = BaseView.ViewStyle.View;
            baseView.Margin = new Thickness(2, 0, 2, 2);
            // Panels start collapsed and appear only when their button is opened or an open-all
            // helper shows them.
            baseView.Visibility = Visibility.Collapsed;
            baseView.FlowViewData = flowViewData;
            return baseView;
        }

        /// <summary>
        /// 快捷键复制粘贴
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void BaseView_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // While MainWindow.IsCtrlGetCapture is set, Left and Right are marked handled, so
            // later handlers of this key press do not act on it.
            if ((e.Key == Key.Left || e.Key == Key.Right) && MainWindow.IsCtrlGetCapture)
            {
                e.Handled = true;
            }
            else if (((e.KeyboardDevice.Modifiers == ModifierKeys.Control) & (e.Key == Key.C)))
            {
                BaseView baseView = baseViews.Find(bsv => bsv.IsSelected);
                if (baseView != null)
                    baseView_CopyEvent(baseView.FlowViewData, null);
            }
            else if (((e.KeyboardDevice.Modifiers == ModifierKeys.Control) & (e.Key == Key.V)))
            {
                BaseView baseView = baseViews.Find(bsv => bsv.IsSelected);
                if (baseView != null)
                    baseView_PasteEvent(baseView.FlowViewData, null);
            }
        }

        /// <summary>
        /// 复制数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void baseView_CopyEvent(object sender, EventArgs e)
        {
            // sender is the FlowViewData of the panel, not the panel itself; the shortcut path and
            // panel events both pass it this way.
            if (sender == null)
                return;
            FlowViewData flow = (FlowViewData)sender;
            // InputChnn and OutputChnn are channel-wide keys that copy every panel on that side,
            // Play or Rec included. Any other key copies only the panel whose record equals it,
            // and if none matches, the earlier clipboard is kept.
            if (flow.ViewText != ViewTextKey.InputChnn && flow.ViewText != ViewTextKey.OutputChnn)
            {
                BaseView baseView = baseViews.Find(v => v.FlowViewData.Equals(flow));
                if (baseView != null)
                {
                    // Cleared before adding, so only the most recent copy can be pasted.
                    PasteViewDataList.Clear();
                    PasteViewDataList.Add(flow, baseView.ViewData);
                }
            }
            else
            {
                // A channel copy clears the clipboard even before scanning, so a side with no
                // panels leaves it empty.
                PasteViewDataList.Clear();
                if (flow.ViewText == ViewTextKey.InputChnn)
                {
                    foreach (BaseView bsv in baseViews)
                    {
                        if (bsv.FlowViewData.InOrOut == 0)
                        {
                            PasteViewDataList.Add(bsv.FlowViewData, bsv.ViewData);
                        }
                    }
                }
                else if (flow.ViewText == ViewTextKey.OutputChnn)
                {
                    foreach (BaseView bsv in baseViews)
                    {
                        if (bsv.FlowViewData.InOrOut == 1)
                        {
                            PasteViewDataList.Add(bsv.FlowViewData, bsv.ViewData);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 粘贴数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void baseView_PasteEvent(object sender, EventArgs e)
        {
            if (sender == null)
                return;
            FlowViewData flow = (FlowViewData)sender;
            if (flow.ViewText != ViewTextKey.InputChnn && flow.ViewText != ViewTextKey.OutputChnn)
            {
                BaseView baseView = baseViews.Find(v => v.FlowViewData.Equals(flow));
                // Nothing is pasted when this panel was not copied (nothing copied yet, or another
                // panel copied since).
                if (baseView != null && PasteViewDataList.ContainsKey(flow))
                    baseView.ViewData.Paste(PasteViewDataList[flow]);
            }
            else
            {
                // A channel paste applies each stored entry to its own panel by key, whichever of
                // the two channel keys the sender holds, so the side that was copied is the side
                // that receives the values.
                foreach (FlowViewData key in PasteViewDataList.Keys)
                {
                    BaseView baseView = baseViews.Find(v => v.FlowViewData.Equals(key));
                    if (baseView != null)
                        baseView.ViewData.Paste(PasteViewDataList[key]);
                }
            }
        }

        /// <summary>
        /// 获取面板参数
        /// </summary>
        /// <param name="baseView"></param>
        public void UpdataViewData(BaseView baseView)
        {
            // The channel indexes shared by all panels go back to 0 once they reach InChnnNum plus
            // InDigitChnNum, or the output equivalents. With 8 and 4, index 12 becomes 0 and 11
            // stays.
            FlowViewData flowView = baseView.FlowViewData;
            if (BaseView.CurrentInputIndex >= BasicConfig.ModuleInfo.InChnnNum + BasicConfig.ModuleInfo.InDigitChnNum)
                BaseView.CurrentInputIndex = 0;
            if (BaseView.CurrentOutputIndex >= BasicConfig.ModuleInfo.OutChnnNum + BasicConfig.ModuleInfo.OutDigitChnNum)
                BaseView.CurrentOutputIndex = 0;
            // Each stage fetches data for the current input or output channel from ViewDataService
            // and casts it to its own data type, so the service must return that type for the key.
            switch (flowView.ViewText)
            {
                case ViewTextKey.Input://输入源
                    baseView.ViewData = (InputSourceViewData)ViewDataService.GetViewData(typeof(InputSourceViewData), BaseView.CurrentInputIndex, EViewType.In, 0);
                    break;
                case ViewTextKey.Exp://扩展器
                    baseView.ViewData = (ExpanderViewData)ViewDataService.GetViewData(typeof(ExpanderViewData), BaseView.CurrentInputIndex, EViewType.In, 0);
                    break;
                case ViewTextKey.EQ://输入Eq
                    if (flowView.InOrOut == 0)
                        baseView.ViewData = (EqViewData)ViewDataService.GetViewData(typeof(EqViewData), BaseView.CurrentInputIndex, EViewType.In, 0);
                    else
                        baseView.ViewData = (EqView2Data)ViewDataService.GetViewData(typeof(EqView2Data), BaseView.CurrentOutputIndex, EViewType.Out, 0);
                    break;
                case ViewTextKey.COMP:
                    baseView.ViewData = (CompressViewData)ViewDataService.GetViewData(typeof(CompressViewData), BaseView.CurrentInputIndex, EViewType.In, 0);
                    break;
                case ViewTextKey.AGC:
                    baseView.ViewData = (AgcViewData)ViewDataService.GetViewData(typeof(AgcViewData), BaseView.CurrentInputIndex, EViewType.In, 0);
                    break;
                case ViewTextKey.AM:
                    // Auto mixer and ducker data is fetched without a channel index.
                    baseView.ViewData = (AutoMixerViewData)ViewDataService.GetViewData(typeof(AutoMixerViewData));
                    break;
                case ViewTextKey.Ducker:
                    baseView.ViewData = (DuckerViewData)ViewDataService.GetViewData(typeof(DuckerViewData));
                    break;
                case ViewTextKey.AFCAECANS:
                    // The combined stage refreshes itself through the panel's own UpdataParamer
                    // rather than getting data assigned here.
                    baseView.UpdataParamer();
                    break;
                case ViewTextKey.AllMixer:
                    // The matrix passes the panel's current parameter and list instead of a
                    // channel index.
                    baseView.ViewData = (MatrixViewData)ViewDataService.GetViewData(typeof(MatrixViewData),
                        ((MatrixMixerView)baseView).CurMatrixParm, ((MatrixMixerView)baseView).CurViList);
                    break;
                case ViewTextKey.Delay:
                    baseView.ViewData = (DelayViewData)ViewDataService.GetViewData(typeof(DelayViewData), BaseView.CurrentOutputIndex, EViewType.Out, 0);
                    break;
                case ViewTextKey.XOVER:
                    baseView.ViewData = (XoverViewData)ViewDataService.GetViewData(typeof(XoverViewData), BaseView.CurrentOutputIndex, EViewType.Out, 0);
                    break;
                case ViewTextKey.GEQ:
                    baseView.ViewData = (GeqViewData)ViewDataService.GetViewData(typeof(GeqViewData), BaseView.CurrentOutputIndex, EViewType.Out, 0);
                    break;
                case ViewTextKey.LIM:
                    baseView.ViewData = (LimiterViewData)ViewDataService.GetViewData(typeof(LimiterViewData), BaseView.CurrentOutputIndex, EViewType.Out, 0);
                    break;
                case ViewTextKey.Output:
                    baseView.ViewData = (OutputSensitivityViewData)ViewDataService.GetViewData(typeof(OutputSensitivityViewData), BaseView.CurrentOutputIndex, EViewType.Out, 0);
                    break;
                case ViewTextKey.Play:
                    // Without a USB module, Play and Rec are collapsed here but their data is
                    // still loaded; this method never shows them again.
                    if (!BasicConfig.ModuleConfig.ModuleInfo.IsHaveUSB)
                        baseView.Visibility = Visibility.Collapsed;
                    // The index passed is 32 with IsHaveDoubleDsp and 16 otherwise, not the
                    // current channel.
                    baseView.ViewData = (PlayListViewData)ViewDataService.GetViewData(typeof(PlayListViewData), BasicConfig.ModuleConfig.ModuleInfo.IsHaveDoubleDsp ? 32 : 16, EViewType.In, 0);
                    break;
                case ViewTextKey.Rec:
                    if (!BasicConfig.ModuleConfig.ModuleInfo.IsHaveUSB)
                        baseView.Visibility = Visibility.Collapsed;
                    baseView.ViewData = (UsbRecViewData)ViewDataService.GetViewData(typeof(UsbRecViewData), BasicConfig.ModuleConfig.ModuleInfo.IsHaveDoubleDsp ? 32 : 16, EViewType.In, 0);
                    break;
            }
        }


        public MatrixViewData GetMatrixValues()
        {
            // Requires a matrix panel in the layout: without one the cast yields null and reading
            // CurMatrixParm throws. The values are fetched through ViewDataService, not read from
            // the panel's ViewData.
            BaseView baseView = baseViews.Find(bsv => bsv.FlowViewData.ViewText.Equals(ViewTextKey.AllMixer));
            return (MatrixViewData)ViewDataService.GetViewData(typeof(MatrixViewData), ((MatrixMixerView)baseView).CurMatrixParm, ((MatrixMixerView)baseView).CurViList);
        }

        #endregion

        /// <summary>
        /// 选中改变时，面板状态改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void BaseView_SelectedChanged(object sender, EventArgs e)
        {
            // If the changed panel is visible, only its own button stays selected, and only while
            // the panel itself is selected. If it is hidden, just its own button is deselected and
            // closed, and the other buttons are left alone.
            BaseView tmpBaseView = (BaseView)sender;
            foreach (FlowButton flow in flowButtons)
            {
                if (tmpBaseView.Visibility == Visibility.Visible)
                    flow.IsSelected = tmpBaseView.FlowViewData == flow.FlowViewData && tmpBaseView.IsSelected ? true : false;
                else
                {
                    if (tmpBaseView.FlowViewData == flow.FlowViewData)
                    {
                        flow.IsSelected = false;
                        flow.IsOpen = false;
                    }
                }
            }
            // A visible panel then becomes the only selected panel; a hidden one changes no panel
            // selection.
            if (tmpBaseView.Visibility == Visibility.Visible)
            {
                foreach (BaseView bsv in baseViews)
                    bsv.IsSelected = tmpBaseView.Equals(bsv);
            }
        }

        /// <summary>
        /// Play/Rec面板显示或者关闭
        /// </summary>
        /// <param name="key"></param>
        /// <param name="isVis"></param>
        public void PlayRecViewShow(ViewTextKey key, bool isVis)
        {
            // key is expected to be Play or Rec. When showing, the loop below reads bsv, so a key
            // with no panel throws once it reaches Play, Rec or the matrix.
            BaseView bsv = baseViews.Find(v => v.FlowViewData.ViewText.Equals(key));
            if (bsv != null)
            {
                bsv.IsSelected = isVis;
                bsv.Visibility = isVis ? Visibility.Visible : Visibility.Collapsed;
            }
            // Showing collapses every panel except Play, Rec and the matrix and selects only the
            // shown one. It then disables, deselects and closes every button except the matrix's,
            // so only the matrix stays reachable.
            if (isVis)
            {
                foreach (BaseView b in baseViews)
                {
                    if (b.FlowViewData.ViewText != ViewTextKey.Play && b.FlowViewData.ViewText != ViewTextKey.Rec && b.FlowViewData.ViewText != ViewTextKey.AllMixer)
                        b.Visibility = Visibility.Collapsed;
                    else
                        b.IsSelected = bsv.FlowViewData.ViewText == b.FlowViewData.ViewText;
                }
                foreach (FlowButton frb in flowButtons)
                {
                    if(frb.FlowViewData.ViewText!=ViewTextKey.AllMixer)
                    {
                        frb.IsEnabled = false;
                        frb.IsSelected = false;
                        frb.IsOpen = false;
                    }
                }
            }
            else
            {
                // While the other of Play and Rec stays open, closing Play re-enables only
                // buttons not on the output side, and closing Rec only the output-side ones; once
                // neither is open, every button is enabled again.
                bool otherOpen = baseViews.Exists(v => v.FlowViewData.ViewText == (key == ViewTextKey.Play ? ViewTextKey.Rec : ViewTextKey.Play) && v.Visibility == Visibility.Visible);
                // With a key other than Play or Rec, hiding only collapses that panel and leaves
                // every button as it is.
                if (key == ViewTextKey.Play)
                {
                    foreach (FlowButton frb in flowButtons)
                    {
                        if (frb.FlowViewData.InOrOut != 1 || !otherOpen)
                            frb.IsEnabled = true;
                    }
                }
                else if (key == ViewTextKey.Rec)
                {
                    foreach (FlowButton frb in flowButtons)
                    {
                        if (frb.FlowViewData.InOrOut == 1 || !otherOpen)
                            frb.IsEnabled = true;
                    }
                }
            }            
        }

        /// <summary>
        /// 按钮被选中，相应面板
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void FlowButton_SelectedChanged(object sender, EventArgs e)
        {
            // Selection is exclusive: the clicked button becomes the only selected one, and each
            // panel takes its button's selection and is shown or hidden by that button's IsOpen.
            // Play and Rec have no buttons and are left untouched.
            FlowButton tmpFlowBtn = (FlowButton)sender;
            foreach (FlowButton flow in flowButtons)
            {
                flow.IsSelected = flow.Equals(tmpFlowBtn);
                BaseView bsv = baseViews.Find(v => v.FlowViewData.Equals(flow.FlowViewData));
                if (bsv != null)
                {
                    bsv.IsSelected = flow.IsSelected;
                    bsv.Visibility = flow.IsOpen ? Visibility.Visible : Visibility.Collapsed;
                }
            }
            // Then scrolls the strip to the summed width of the panels before the chosen one.
            SetScrollViewAnimation(GetHorizontalOffset(tmpFlowBtn.FlowViewData));
        }

        /// <summary>
        /// 获取箭头
        /// </summary>
        /// <returns></returns>
        public Image GetArrowImg()
        {
            // Each arrow is a new Image sharing the template img_arrow's source, because one WPF
            // element can have only one parent and cannot fill several grid columns.
            Image image = new Image();
            image.Width = 20;
            image.Height = 30;
            image.Visibility = Visibility.Visible;
            image.Source = this.img_arrow.Source;
            image.Stretch = Stretch.Uniform;
            return image;
        }

        /// <summary>
        /// 颜色转换为面刷
        /// </summary>
        /// <param name="color"></param>
        /// <returns></returns>
        public SolidColorBrush ColorToBruesh(string[] color)
        {
            // Reads the first three entries as red, green and blue with alpha 255, so { "12",
            // "80", "116" } gives an opaque color. Fewer than three entries throws
            // IndexOutOfRangeException, and a value above 255 makes byte.Parse throw
            // OverflowException.
            return new SolidColorBrush(Color.FromArgb(255, byte.Parse(color[0].ToString()), byte.Parse(color[1]), byte.Parse(color[2])));
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            // On each render pass the scroll viewer is capped at this control's width and each
            // panel at the viewer's height less 4, so panels follow size changes of the control.
            this.scrollViewer.MaxWidth = this.ActualWidth;
            foreach (BaseView bv in baseViews)
                bv.MaxHeight = scrollViewer.ActualHeight - 4;
        }

        #region 屏幕拖动 Window_MouseMove_1

        /// <summary>
        /// 鼠标中键滚动鼠标，移动布局面板
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // The panel under the mouse keeps the wheel in two cases. One is an auto mixer panel
            // with the mouse on its own scroll area while IsDisplayAMAFCANSAECToMixer is off. The
            // other is while MainWindow.IsCtrlGetCapture is set or the mouse is on a slider.
            ScrollViewer scrollViewer = (ScrollViewer)sender;
            if (scrollViewer == null)
                return;
            if (e.Source is AutoMixerView && ((AutoMixerView)e.Source).IsMouseOnScroview && !DeviceConfig.SysConfig.IsDisplayAMAFCANSAECToMixer)
                return;
            if (MainWindow.IsCtrlGetCapture||BaseView.IsMouseOnSliderControl)
                return; 
            // Wheel up (positive Delta) scrolls left by moveWidth and wheel down scrolls right:
            // from offset 100, one notch up gives 80 and one down gives 120. Handled stops the
            // viewer's own wheel scrolling of the same notch.
            scrollViewer.ScrollToHorizontalOffset(scrollViewer.HorizontalOffset - (e.Delta > 0 ? moveWidth : -moveWidth));
            e.Handled = true;
        }

        /// <summary>
        /// 鼠标移动，布局面板移动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>

        private void ScrollViewer_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            // Dragging needs the left button held and a drag started by a press in the top band in
            // ScrollView_PreviewMouseDown.
            if (e.LeftButton == MouseButtonState.Pressed && BaseView.IsDraging)
            {
                // The scroll is queued on the dispatcher and reads the cursor when it runs. The
                // new offset is the start offset plus the cursor's leftward travel: with hoff 300,
                // a press at X 500 and the cursor now at 450, it scrolls to 350. Any open matrix
                // popup is closed.
                scrollViewer.Dispatcher.BeginInvoke(new Action(() =>
                {
                    Point p = e.GetPosition(this);
                    scrollViewer.ScrollToHorizontalOffset(hoff + (CurrCursonPoint.X - p.X));
                    CloseMixerPopup();
                }));
            }
            else if (BaseView.CurrentUIElement is LevelTrackBar)
            {
                LevelTrackBar UIElement = (LevelTrackBar)BaseView.CurrentUIElement;
                var point = e.GetPosition(UIElement);
                UIElement.ChangeLocation(point);
                e.Handled = true;
            }
        }

        /// <summary>
        /// 设置移动动画
        /// </summary>
        /// <param name="ToValue"></param>
        public void SetScrollViewAnimation(double ToValue)
        {
            // Animates from the current offset to ToValue over 5 ms, close to a jump.
            // ScrollViewer.HorizontalOffset is read-only in WPF, so the animation targets the
            // attached ScrollViewerBehavior.HorizontalOffsetProperty on the viewer instead.
            DoubleAnimation daAni = new DoubleAnimation();
            daAni.From = scrollViewer.HorizontalOffset;
            daAni.To = ToValue;
            daAni.Duration = TimeSpan.FromMilliseconds(5);
            Storyboard storyBoard = new Storyboard();
            storyBoard.Children.Add(daAni);
            Storyboard.SetTarget(daAni, scrollViewer);
            Storyboard.SetTargetProperty(daAni, new PropertyPath(ScrollViewerBehavior.HorizontalOffsetProperty));
            storyBoard.Begin();
        }

        /// <summary>
        /// PreviewMouseDown获取鼠标位置，拖动动作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ScrollView_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // A press whose source is one of the panels selects it through the same path as a
            // panel selection change. Any other source gives null here, which baseViews never
            // contains.
            BaseView bsv = e.Source as BaseView;
            if (baseViews.Contains(bsv))//点击面板，自动选中
                BaseView_SelectedChanged(bsv, null);
            // A press within the top 24 pixels, across the full width, starts a strip drag and
            // remembers the current offset as its base.
            CurrCursonPoint = e.GetPosition(scrollViewer);
            if (new Rect(0, 0, this.ActualWidth, 24).Contains(CurrCursonPoint))
            {
                BaseView.IsDraging = true;
                hoff = scrollViewer.HorizontalOffset;
            }
            // A press directly on a level fader makes it the element ScrollViewer_PreviewMouseMove
            // moves, and is marked handled so later handlers of this press do not act on it.
            if (e.OriginalSource is LevelTrackBar)
            {
                BaseView.CurrentUIElement = (LevelTrackBar)e.OriginalSource;
                e.Handled = true;
            }
        }

        /// <summary>
        /// PreviewMouseUp获取鼠标位置，拖动动作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ScrollView_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Releasing any mouse button ends a strip drag.
            BaseView.IsDraging = false;
            // The fader pressed last is let go, so moving the mouse no longer moves it.
            BaseView.CurrentUIElement = null;
        }

        /// <summary>
        /// 根据面板类型获取移动距离
        /// </summary>
        /// <param name="flowViewData"></param>
        /// <returns></returns>
        private double GetHorizontalOffset(FlowViewData flowViewData)
        {
            // Sums ActualWidth in baseViews order, the order panels were added to pnl_views, up to
            // the panel matching the record. Collapsed panels measure 0: with Play and Rec
            // collapsed and visible input and expander panels of 300 and 250, the EQ panel gives
            // 550. With no match, the total width is returned.
            double horiOffset = 0d;
            foreach (BaseView bsv in baseViews)
            {
                if (flowViewData.Equals(bsv.FlowViewData))
                    return horiOffset;
                horiOffset += bsv.ActualWidth;
            }
            return horiOffset;
        }
        #endregion

        #region ToggleButton弹出框
        /// <summary>
        /// 关闭矩阵弹出框
        /// </summary>
        public void CloseMixerPopup()
        {
            // Unchecks the matrix panel's current output title toggle, but only if the layout has
            // a matrix panel and that toggle is set.
            MatrixMixerView popup = (MatrixMixerView)baseViews.Find(v => v is MatrixMixerView);
            if (popup != null && popup.CurrOutTitle != null)
            {
                popup.CurrOutTitle.IsChecked = false;
            }
        }
        #endregion

        #region 打开/关闭所有面板
        /// <summary>
        /// 打开/关闭所有面板
        /// </summary>
        /// <param name="isOpenAll"></param>
        public void OpenCloseAllView(bool isOpenAll)
        {
            // true collapses every panel and closes its button. false opens every panel except
            // Play, Rec and stages whose module is absent, and opens the buttons of the panels it
            // shows.
            foreach (BaseView bsv in baseViews)
            {
                if (isOpenAll)
                {
                    bsv.Visibility = Visibility.Collapsed;
                    // Play and Rec have no buttons, so Find returns null for them.
                    FlowButton flowBtn = flowButtons.Find(d => d.FlowViewData == bsv.FlowViewData);
                    if (flowBtn != null)
                        flowBtn.IsOpen = false;
                }
                else
                {
                    bsv.Visibility = bsv.FlowViewData.ViewText == ViewTextKey.Play || bsv.FlowViewData.ViewText == ViewTextKey.Rec ? Visibility.Collapsed : Visibility.Visible;
                    if (!IsHave_AFC_AEC_ANS_AM(bsv))
                        bsv.Visibility = Visibility.Collapsed;
                    FlowButton flowBtn = flowButtons.Find(d => d.FlowViewData == bsv.FlowViewData);
                    if (flowBtn != null)
                    {
                        flowBtn.IsOpen = true;
                        if (!IsHave_AFC_AEC_ANS_AM(bsv))
                            flowBtn.IsOpen = false;
                    }
                }
            }
        }

        /// <summary>
        /// Tells whether a module-dependent stage may be shown; every stage without a module
        /// condition returns true.
        /// </summary>
        private bool IsHave_AFC_AEC_ANS_AM(BaseView bsv)
        {
            // The auto mixer and the ducker each follow their own module, as their buttons do.
            if ((bsv.FlowViewData.ViewText == ViewTextKey.AM && !BasicConfig.ModuleConfig.ModuleInfo.IsHaveAutoMixer) || (bsv.FlowViewData.ViewText == ViewTextKey.Ducker && !BasicConfig.ModuleConfig.ModuleInfo.IsHaveDuck))
                return false;
            else if (bsv.FlowViewData.ViewText == ViewTextKey.AFCAECANS && !BasicConfig.ModuleConfig.ModuleInfo.IsHaveAFC && !BasicConfig.ModuleConfig.ModuleInfo.IsHaveAEC && !BasicConfig.ModuleConfig.ModuleInfo.IsHaveANS)
                return false;
            return true;
        }

        /// <summary>
        /// 打开/关闭输入通道所有面板
        /// </summary>
        /// <param name="isOpenAll"></param>
        public void OpenCloseAllInpView(bool isOpenAll)
        {
            // Acts on side-0 panels plus the AM and AFCAECANS panels, whatever their side, and
            // never on Play or Rec. true collapses them and closes their buttons; false opens
            // those whose modules are present. The ducker and matrix panels are included only if
            // their own side is 0.
            foreach (BaseView bsv in baseViews)
            {
                if ((bsv.FlowViewData.InOrOut == 0 || bsv.FlowViewData.ViewText == ViewTextKey.AM || bsv.FlowViewData.ViewText == ViewTextKey.AFCAECANS)
                    && bsv.FlowViewData.ViewText != ViewTextKey.Play && bsv.FlowViewData.ViewText != ViewTextKey.Rec)//输入面板
                {
                    bsv.Visibility = !isOpenAll ? Visibility.Visible : Visibility.Collapsed;
                    if (!IsHave_AFC_AEC_ANS_AM(bsv))
                        bsv.Visibility = Visibility.Collapsed;
                    FlowButton flowBtn = flowButtons.Find(d => d.FlowViewData == bsv.FlowViewData);
                    if (flowBtn != null)
                    {
                        flowBtn.IsOpen = !isOpenAll;
                        if (!IsHave_AFC_AEC_ANS_AM(bsv))
                            flowBtn.IsOpen = false;
                    }
                }
            }
        }

        /// <summary>
        /// 打开/关闭输出通道所有面板
        /// </summary>
        /// <param name="isOpenAll"></param>
        public void OpenCloseAllOutpView(bool isOpenAll)
        {
            // Output counterpart for side-1 panels except Rec, with no module check: true
            // collapses them and closes their buttons, false opens both.
            foreach (BaseView bsv in baseViews)
            {
                if (bsv.FlowViewData.InOrOut == 1
                && bsv.FlowViewData.ViewText != ViewTextKey.Play && bsv.FlowViewData.ViewText != ViewTextKey.Rec)//输出面板
                {
                    bsv.Visibility = !isOpenAll ? Visibility.Visible : Visibility.Collapsed;
                    FlowButton flowBtn = flowButtons.Find(d => d.FlowViewData == bsv.FlowViewData);
                    if (flowBtn != null)
                        flowBtn.IsOpen = !isOpenAll;
                }
            }
        }
        #endregion
    }
}
