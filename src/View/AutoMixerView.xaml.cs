/*
 * Runs the automatic-mixer screen: it builds 32 channel strips, where the first 16 are local
 * inputs and the last 16 are Dante inputs, and binds them to an AutoMixerViewData model along with
 * the gain, response and slope knobs, text boxes, bypass toggles and per-output mix buttons.
 * Assigning ViewData unhooks change handlers from the old model, then UpdataParamer re-hooks them,
 * sizes the view and pushes every value into the controls. After that, any hooked model change
 * re-runs SetValueChanged. The local and Dante radio buttons pick which half of the strips is
 * shown, limited by the module's input counts. The view's width and the scroll area are computed
 * from the strip width, the strip margin and AfcAecAnsModeWid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;

using Tiger.bas.NetData;
using Tiger.bas;
using Tiger.bas.DspParams;

using VelteTor.CustomControl;
using VelteTor.LanguageString;
using VelteTor.ThemeControl;
using VelteTor.Dialogs;


namespace VelteTor.View
{
    /// <summary>
    /// AutoMixerView.xaml 的交互逻辑
    /// </summary>
    public partial class AutoMixerView : BaseView
    {
        /// <summary>
        /// InitializeComponent must run before init, because init uses the XAML-named controls
        /// (pnl_autoMixer, chk_outMix1 and the rest) that it creates.
        /// </summary>
        public AutoMixerView()
        {
            InitializeComponent();
            init();
        }

        /// <summary>
        /// Public flag that follows the pointer as it enters and leaves scrollViewer; it is set
        /// only by the two handlers wired in init.
        /// </summary>
        public bool IsMouseOnScroview = false;
        /// <summary>
        /// Strips 0 to 15 pair with ChanList[0..15], the local inputs, and strips 16 to 31 pair
        /// with ChanList[16..31], the Dante inputs; UpdataParamer relies on this fixed offset of
        /// 16.
        /// </summary>
        private List<AutoChnnMixer> autoChnnMixers = new List<AutoChnnMixer>();
        /// <summary>
        /// The strip width and margin drive the width math in UpdataView: each strip occupies 65 +
        /// 2*2 = 69 pixels.
        /// </summary>
        private int autoChnnWid = 65;
        private int chnnMargin = 2;
        private List<CustomControl.customTextBox> customTextBoxes;
        private List<CheckedButton> outMixers;
        private List<CheckedButton> danteMixers;
        private void init()
        {
            // All 32 strips are created up front and only the first 16 start visible; later
            // visibility changes hide or show strips but never add or remove them.
            for (int i = 0; i < 32; i++)
            {
                AutoChnnMixer autoChnnMixer = new AutoChnnMixer();
                autoChnnMixer.Width = autoChnnWid;
                autoChnnMixer.Visibility = i < 16 ? Visibility.Visible : Visibility.Collapsed;
                autoChnnMixer.Margin = new Thickness(chnnMargin);
                autoChnnMixers.Add(autoChnnMixer);
                // Strips are added to the panel in list order, so a strip's list index is also its
                // position in the panel.
                pnl_autoMixer.Children.Add(autoChnnMixer);

                // Any change on a strip re-evaluates which output mix buttons are enabled, through
                // AutoChnnMixer_ValueChanged.
                autoChnnMixer.ValueChanged += AutoChnnMixer_ValueChanged;
            }

            // Button index i is bound to OutputMixerValues[i], and in the next list to
            // DanteOutMixerValues[i], so both lists must stay at 16 entries in output order.
            outMixers = new List<CheckedButton>() { chk_outMix1 ,chk_outMix2
                , chk_outMix3 , chk_outMix4 , chk_outMix5 , chk_outMix6 , chk_outMix7 , chk_outMix8
                , chk_outMix9 , chk_outMix10 , chk_outMix11 , chk_outMix12 , chk_outMix13 , chk_outMix14
                ,chk_outMix15,chk_outMix16};

            danteMixers = new List<CheckedButton>() { chk_danteMix1, chk_danteMix2
                , chk_danteMix3 , chk_danteMix4 , chk_danteMix5 , chk_danteMix6 , chk_danteMix7 , chk_danteMix8
                , chk_danteMix9 , chk_danteMix10 , chk_danteMix11 , chk_danteMix12 , chk_danteMix13 , chk_danteMix14
                ,  chk_danteMix15, chk_danteMix16};

            // The checked and unchecked texts are both set to the number, so the 1-based label
            // stays the same when a button toggles.
            for (int i = 0; i < outMixers.Count; i++)
            {
                outMixers[i].Content = (i + 1).ToString();
                outMixers[i].CheckedText = (i + 1).ToString();
                outMixers[i].UnCheckedText = (i + 1).ToString();
            }
            for (int i = 0; i < danteMixers.Count; i++)
            {
                danteMixers[i].Content = (i + 1).ToString();
                danteMixers[i].CheckedText = (i + 1).ToString();
                danteMixers[i].UnCheckedText = (i + 1).ToString();
            }

            // Txt_ValueChanged tells these boxes apart by identity and copies the value to the
            // matching knob.
            customTextBoxes = new List<CustomControl.customTextBox>() { txt_slope, txt_response, txt_gain };
            // Both radios share one handler hooked to Checked only, so it runs when a radio
            // becomes checked and not when it is cleared.
            rad_dante.Checked += SwichDisplayChnn_EventHandle;
            rad_local.Checked += SwichDisplayChnn_EventHandle;
            chk_bypass.ValueIsInvert = true;
            chk_outMixerBypass.ValueIsInvert = true;
            foreach (var item in customTextBoxes)
            {
                item.ValueChanged += Txt_ValueChanged;
            }
          
            // The reset is hooked to the preview press rather than a click, so the confirmation
            // appears on mouse-down.
            btn_reset.PreviewMouseLeftButtonDown += Btn_reset_PreviewMouseLeftButtonDown;
            scrollViewer.MouseLeave += ScrollViewer_MouseLeave;
            scrollViewer.MouseEnter += ScrollViewer_MouseEnter;
            IsVisibleChanged += AutoMixerView_IsVisibleChanged;
        }

        /// <summary>
        /// Checks this view's own Visibility property: while it is Visible, each strip's
        /// isChangedMeter follows that strip's visibility, and otherwise every strip's flag is
        /// cleared.
        /// </summary>
        private void AutoMixerView_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            for (int i = 0; i < autoChnnMixers.Count; i++)
            {
                if (Visibility == Visibility.Visible)
                {
                    autoChnnMixers[i].isChangedMeter = autoChnnMixers[i].Visibility == Visibility.Visible ? true : false;
                }
                else
                {
                    autoChnnMixers[i].isChangedMeter = false;
                }
            }
        }

        private void ScrollViewer_MouseEnter(object sender, MouseEventArgs e)
        {
            IsMouseOnScroview = true;
        }

        private void ScrollViewer_MouseLeave(object sender, MouseEventArgs e)
        {
            IsMouseOnScroview = false;
        }

        /// <summary>
        /// After the user confirms, the model is reset as the AmAncDucker view type and only the
        /// local output buttons are unchecked; the Dante buttons are left as they are.
        /// </summary>
        private void Btn_reset_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (DialogHelper.ResetMsgBox())
            {
                AutoMixerData.Reset(View.ViewData.EViewType.AmAncDucker);
                foreach (var item in outMixers)
                {
                    item.IsChecked = false;
                }
            }
        }
        /// <summary>
        /// Writes the typed value into the Value object held by the matching knob, which
        /// SetValueChanged points at the model's GainOut, Response or Slope parameter.
        /// </summary>
        private void Txt_ValueChanged(object sender, EventArgs e)
        {
            customTextBox txt = (customTextBox)sender;
            if (txt.Equals(txt_gain))
            {
                turn_gain.Value.Value = txt.Value;
            }
            else if (txt.Equals(txt_response))
            {
                turn_response.Value.Value = txt.Value;
            }
            else if (txt.Equals(txt_slope))
            {
                turn_slope.Value.Value = txt.Value;
            }
        }

        /// <summary>
        /// Example: in Dante mode with InDigitChnNum = 8, only strips 16 to 23 are shown (i - 16
        /// &lt; 8). In local mode with InChnnNum = 12, strips 0 to 11 are shown and everything from
        /// 16 up is hidden.
        /// </summary>
        private void SwichDisplayChnn_EventHandle(object sender, RoutedEventArgs e)
        {
            // iStart is the first index of the selected half and iAll is its end; each branch uses
            // only one of the two.
            int iStart = rad_local.IsChecked.Value ? 0 : 16;
            int iAll = rad_local.IsChecked.Value ? 16 : 32;
            for (int i = 0; i < autoChnnMixers.Count; i++)
            {
                if (rad_local.IsChecked.Value)
                {
                    if (i < iAll)
                        autoChnnMixers[i].Visibility = (i < Tiger.bas.Configuration.BasicConfig.ModuleConfig.ModuleInfo.InChnnNum) ? Visibility.Visible : Visibility.Collapsed;
                    else
                        autoChnnMixers[i].Visibility = Visibility.Collapsed;
                }
                else
                {
                    if (i >= iStart)
                        autoChnnMixers[i].Visibility = (i - iStart < Tiger.bas.Configuration.BasicConfig.ModuleConfig.ModuleInfo.InDigitChnNum) ? Visibility.Visible : Visibility.Collapsed;
                    else
                        autoChnnMixers[i].Visibility = Visibility.Collapsed;
                }
                // The meter flag follows visibility so hidden strips are not marked; UpdataView
                // then resizes the view, because its width depends on the mode's channel count.
                autoChnnMixers[i].isChangedMeter = autoChnnMixers[i].Visibility == Visibility.Visible ? true : false;

            }
            UpdataView();
        }

        public VelteTor.View.ViewData.AutoMixerViewData AutoMixerData { get; set; }
        private int MaxMeterValue { get; set; }
        private int MinMeterValue { get; set; }
        private Dictionary<int, BitmapSource> btmSource { get; set; }
        public override ViewData.IViewData ViewData
        {
            get { return AutoMixerData; }
            set
            {
                // Handlers are detached from the outgoing model before it is replaced, so the old
                // model's events stop driving this view; assigning null leaves the controls as
                // they were.
                if (AutoMixerData != null)
                    UnRegisterHandle();
                AutoMixerData = (ViewData.AutoMixerViewData)value;
                if (AutoMixerData != null)
                {
                    UpdataParamer();
                }
            }
        }
        /// <summary>
        /// Requires AutoMixerData to be non-null; null entries in either mixer array are skipped.
        /// </summary>
        public void UnRegisterHandle()
        {
            AutoMixerData.AutoMixerParam.ByPass.PropertyChanged -= Value_PropertyChanged;
            AutoMixerData.AutoMixerParam.GainOut.PropertyChanged -= Value_PropertyChanged;
            AutoMixerData.AutoMixerParam.Response.PropertyChanged -= Value_PropertyChanged;
            AutoMixerData.AutoMixerParam.Slope.PropertyChanged -= Value_PropertyChanged;
            for (int i = 0; i < AutoMixerData.OutputMixerValues.Length; i++)
            {
                if (AutoMixerData.OutputMixerValues[i] != null)
                    AutoMixerData.OutputMixerValues[i].PropertyChanged -= Value_PropertyChanged;
            }

            for (int i = 0; i < AutoMixerData.DanteOutMixerValues.Length; i++)
            {
                if (AutoMixerData.DanteOutMixerValues[i] != null)
                    AutoMixerData.DanteOutMixerValues[i].PropertyChanged -= Value_PropertyChanged;
            }
        }
        /// <summary>
        /// Every hooked value sends its changes to Value_PropertyChanged, which refreshes all the
        /// shared controls through SetValueChanged.
        /// </summary>
        public void RegisterHandle()
        {
            AutoMixerData.AutoMixerParam.ByPass.PropertyChanged += Value_PropertyChanged;
            AutoMixerData.AutoMixerParam.GainOut.PropertyChanged += Value_PropertyChanged;
            AutoMixerData.AutoMixerParam.Response.PropertyChanged += Value_PropertyChanged;
            AutoMixerData.AutoMixerParam.Slope.PropertyChanged += Value_PropertyChanged;
            for (int i = 0; i < AutoMixerData.OutputMixerValues.Length; i++)
            {
                if (AutoMixerData.OutputMixerValues[i] != null)
                    AutoMixerData.OutputMixerValues[i].PropertyChanged += Value_PropertyChanged;
            }
            for (int i = 0; i < AutoMixerData.DanteOutMixerValues.Length; i++)
            {
                if (AutoMixerData.DanteOutMixerValues[i] != null)
                    AutoMixerData.DanteOutMixerValues[i].PropertyChanged += Value_PropertyChanged;
            }
        }

        private void Value_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            SetValueChanged();
        }
        public override void UpdataParamer()
        {
            // Removing the handlers before adding them keeps one subscription per value even when
            // UpdataParamer runs repeatedly; removing a handler that was never added does nothing.
            UnRegisterHandle();
            RegisterHandle();
            UpdataView();
            chk_outMixerBypass.Value = AutoMixerData.UsbMixerValue2;
            // The text-box limits come from the model parameters, so typed values are held to the
            // same range as the knobs.
            txt_gain.MaxValue = AutoMixerData.AutoMixerParam.GainOut.max;
            txt_gain.MinValue = AutoMixerData.AutoMixerParam.GainOut.min;
            txt_response.MaxValue = AutoMixerData.AutoMixerParam.Response.max;
            txt_response.MinValue = AutoMixerData.AutoMixerParam.Response.min;
            txt_slope.MaxValue = AutoMixerData.AutoMixerParam.Slope.max;
            txt_slope.MinValue = AutoMixerData.AutoMixerParam.Slope.min;

            uint chnnNum = Tiger.bas.Configuration.BasicConfig.ModuleConfig.ModuleInfo.InChnnNum;
            // Each pass configures one local strip, i, and its Dante partner, i + 16. The Dante
            // strip receives a name and a parameter only when IsDante1616 is true.
            for (int i = 0; i < 16; i++)
            {
                autoChnnMixers[i].InputChanName = AutoMixerData.InputChanName[i];
                autoChnnMixers[i].CamParam = AutoMixerData.AutoMixerParam.ChanList[i];

                // The meter bitmap is built once, from channel 0's MixInMeter range with integer
                // division by 100 (for example -6000 becomes -60), and is then shared by every
                // strip.
                if (btmSource == null)
                {
                    MaxMeterValue = AutoMixerData.AutoMixerParam.ChanList[i].MixInMeter.max / 100;
                    MinMeterValue = AutoMixerData.AutoMixerParam.ChanList[i].MixInMeter.min / 100;
                    btmSource = BaseView.SetMeterSource(MaxMeterValue, MinMeterValue, true);
                }
                // Both strips of each pair receive the bitmap, even when the Dante strips stay
                // hidden.
                autoChnnMixers[i].SetMeterSource(btmSource);
                autoChnnMixers[i + 16].SetMeterSource(btmSource);

                // Local strips show only in local mode and only up to the local input count.
                autoChnnMixers[i].Visibility = (rad_local.IsChecked.Value && i < chnnNum) ? Visibility.Visible : Visibility.Collapsed;
                outMixers[i].Value = AutoMixerData.OutputMixerValues[i];

                // Dante strips are shown only when the Dante radio is checked and the module
                // reports IsDante1616.
                autoChnnMixers[i + 16].Visibility = (rad_dante.IsChecked.Value && Tiger.bas.Configuration.BasicConfig.ModuleConfig.ModuleInfo.IsDante1616) ? Visibility.Visible : Visibility.Collapsed;
                danteMixers[i].Visibility = Tiger.bas.Configuration.BasicConfig.ModuleConfig.ModuleInfo.IsDante1616 ? Visibility.Visible : Visibility.Collapsed;
                if (Tiger.bas.Configuration.BasicConfig.ModuleConfig.ModuleInfo.IsDante1616)
                {
                    autoChnnMixers[i + 16].InputChanName = AutoMixerData.DanteInputChanName[i];
                    autoChnnMixers[i + 16].CamParam = AutoMixerData.AutoMixerParam.ChanList[i + 16];

                    danteMixers[i].Value = AutoMixerData.DanteOutMixerValues[i];
                }
            }
            // Values are pushed first, then every strip is invalidated so it redraws with its new
            // CamParam and name.
            SetValueChanged();

            foreach (var item in autoChnnMixers)
            {
                item.InvalidateVisual();
            }
        }

        public override void SetValueChanged()
        {
            // The knobs receive the model parameter objects themselves, while the text boxes
            // receive only copies of the current numbers.
            turn_gain.Value = AutoMixerData.AutoMixerParam.GainOut;
            turn_response.Value = AutoMixerData.AutoMixerParam.Response;
            turn_slope.Value = AutoMixerData.AutoMixerParam.Slope;
            txt_slope.Value = AutoMixerData.AutoMixerParam.Slope.Value;
            txt_response.Value = AutoMixerData.AutoMixerParam.Response.Value;
            txt_gain.Value = AutoMixerData.AutoMixerParam.GainOut.Value;
            chk_bypass.Value = AutoMixerData.AutoMixerParam.ByPass;

            if (AutoMixerData != null)
            {
                // The query is lazy, so each Any call re-reads every channel's AutoMix flag. All
                // mix buttons share one outcome: if no channel has AutoMix on, every button and
                // the REC toggle are disabled.
                IEnumerable<NotifyValue<bool>> ChnnList = AutoMixerData.AutoMixerParam.ChanList.Select(d => d.AutoMix);
                chk_outMixerBypass.IsEnabled = ChnnList.Any(d => d.Value);
                for (int i = 0; i < outMixers.Count; i++)
                {
                    outMixers[i].IsEnabled = ChnnList.Any(d => d.Value);
                }
                for (int i = 0; i < danteMixers.Count; i++)
                {
                    danteMixers[i].IsEnabled = ChnnList.Any(d => d.Value);
                }
            }
            if (AutoMixerData != null)
            {
                // While bypass is off, router outputs 0 to 3 are set to 0, 1, 0, 1 on every call;
                // while bypass is on, the router is left untouched.
                if (!AutoMixerData.AutoMixerParam.ByPass.Value)
                {
                    //数字硬件需要路由同一通道
                    AutoMixerData.AutoMixerDuckerRouter.RouterOuterArray[0].Value = 0;
                    AutoMixerData.AutoMixerDuckerRouter.RouterOuterArray[1].Value = 1;
                    AutoMixerData.AutoMixerDuckerRouter.RouterOuterArray[2].Value = 0;
                    AutoMixerData.AutoMixerDuckerRouter.RouterOuterArray[3].Value = 1; 
                }
            }
        }

        /// <summary>
        /// Uses the same enable rule as SetValueChanged but runs on strip edits, so the buttons
        /// react without waiting for a model event.
        /// </summary>
        private void AutoChnnMixer_ValueChanged(object sender, EventArgs e)
        {
            if (AutoMixerData != null)
            {
                IEnumerable<NotifyValue<bool>> ChnnList = AutoMixerData.AutoMixerParam.ChanList.Select(d => d.AutoMix);
                chk_outMixerBypass.IsEnabled = ChnnList.Any(d => d.Value);
                for (int i = 0; i < outMixers.Count; i++)
                {
                    outMixers[i].IsEnabled = ChnnList.Any(d => d.Value);
                }
                for (int i = 0; i < danteMixers.Count; i++)
                {
                    danteMixers[i].IsEnabled = ChnnList.Any(d => d.Value);
                }
            }
        }

        /// <summary>
        /// Two layouts are handled here. When IsDisplayAMAFCANSAECToMixer is true, the side grids
        /// are collapsed and the width fits every channel of the selected mode. Otherwise the width
        /// fits a fixed scroll window of 4 or 8 strips next to two side panels.
        /// </summary>
        private void UpdataView()
        {
            grid_local.Width = this.AfcAecAnsModeWid;
            grid_dante.Width = this.AfcAecAnsModeWid;
            grid_local.Visibility = Configuration.DeviceConfig.SysConfig.IsDisplayAMAFCANSAECToMixer ? Visibility.Collapsed : Visibility.Visible;
            if (Configuration.DeviceConfig.SysConfig.IsDisplayAMAFCANSAECToMixer)
            {
                grid_dante.Visibility = Visibility.Collapsed;
                chk_outMixerBypass.Visibility = Visibility.Collapsed;
            }
            else
            {
                chk_outMixerBypass.Visibility = Tiger.bas.Configuration.BasicConfig.ModuleConfig.ModuleInfo.IsHaveUSB
                                                ? Visibility.Visible : Visibility.Collapsed;
                grid_dante.Visibility = Tiger.bas.Configuration.BasicConfig.ModuleConfig.ModuleInfo.IsDante1616 ? Visibility.Visible : Visibility.Collapsed;
            }
            pnl_sel.Visibility = Tiger.bas.Configuration.BasicConfig.ModuleConfig.ModuleInfo.IsDante1616 ? Visibility.Visible : Visibility.Collapsed;
            if (Configuration.DeviceConfig.SysConfig.IsDisplayAMAFCANSAECToMixer)
            {
                uint chnnNum = rad_local.IsChecked.Value ? Tiger.bas.Configuration.BasicConfig.ModuleConfig.ModuleInfo.InChnnNum
                                                         : Tiger.bas.Configuration.BasicConfig.ModuleConfig.ModuleInfo.InDigitChnNum;
                // Example: with 8 local channels the result is 69 * 8 + W + 5 = 557 + W, where W
                // is AfcAecAnsModeWid. Multiplying an int by a uint yields a long here.
                long widthview = (autoChnnWid + chnnMargin*2) * chnnNum + this.AfcAecAnsModeWid + 5;//添加通道间距
                this.MinWidth = widthview;
                Width =widthview + (Tiger.bas.Configuration.BasicConfig.ModuleConfig.ModuleInfo.IsDante1616 ? pnl_sel.Width : 0);
            }
            else
            {
                // Example: 4 or fewer inputs give 69 * 4 + 2W = 276 + 2W; more than 4 inputs give
                // 552 + 2W.
                int width = (autoChnnWid + chnnMargin*2) * 4 + AfcAecAnsModeWid * 2;
                if (Tiger.bas.Configuration.BasicConfig.ModuleConfig.ModuleInfo.InChnnNum > 4)
                {
                    width = (autoChnnWid + chnnMargin*2) * 8 + AfcAecAnsModeWid * 2;
                }

                this.MinWidth = width;
                // The Dante layout adds room for one more side panel plus the selector panel, but
                // MinWidth keeps the value without it.
                this.Width = width + (Tiger.bas.Configuration.BasicConfig.ModuleConfig.ModuleInfo.IsDante1616 ? (AfcAecAnsModeWid + pnl_sel.Width) : 0);
            }
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            if (Configuration.DeviceConfig.SysConfig.IsDisplayAMAFCANSAECToMixer)
                return;
            // Subtracting the fixed panels from the Width set in UpdataView leaves the scroll
            // area: for example, 552 + 2W minus 2W gives 552, which is exactly 8 strips.
            double noScrollWidth = this.AfcAecAnsModeWid * 2;
            if (Tiger.bas.Configuration.BasicConfig.ModuleConfig.ModuleInfo.IsDante1616)
                noScrollWidth += (this.AfcAecAnsModeWid + pnl_sel.Width);
            scrollViewer.MaxWidth = this.Width - noScrollWidth;
        }
        /// <summary>
        /// The largest horizontal move, in pixels, that one wheel notch or one drag event can
        /// produce.
        /// </summary>
        double moveWidth = 20;//控制滚动平滑度
        private void ScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (Configuration.DeviceConfig.SysConfig.IsDisplayAMAFCANSAECToMixer)
                return;
            ScrollViewer scrollViewer = sender as ScrollViewer;
            if (scrollViewer == null) return;

            // Any wheel-up moves 20 pixels left and any wheel-down moves 20 pixels right, whatever
            // the delta's size. Marking the event handled stops the default vertical scroll.
            scrollViewer.ScrollToHorizontalOffset(scrollViewer.HorizontalOffset - (e.Delta > 0 ? moveWidth : -moveWidth));
            e.Handled = true;
        }
        /// <summary>
        /// Set on press and on release and never updated during a move, so drag offsets are
        /// measured from the press point.
        /// </summary>
        Point CurrCursonPoint;
        private void ScrollViewer_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (Configuration.DeviceConfig.SysConfig.IsDisplayAMAFCANSAECToMixer)
                return;
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                Point temPoint = e.GetPosition(this);
                // Only drags within the band from y = 24 to y = 48, relative to this view, scroll
                // the strips.
                Rect pnl_rect = new Rect(0,24 , this.ActualWidth, 24);//在鼠标事件中处理横向滚动条 24为工具条高度
                if (!pnl_rect.Contains(temPoint))
                    return;
                // Example: press at x = 100 and hold at x = 150 gives an offset of 50, clamped to
                // 20, so each move event shifts the content 20 pixels for as long as the pointer
                // stays right of the press point.
                double offset = temPoint.X - CurrCursonPoint.X;
                //控制滚动平滑度
                if (Math.Abs(offset) > moveWidth)
                {
                    offset = offset > 0 ? moveWidth : -moveWidth;
                }
                scrollViewer.ScrollToHorizontalOffset(scrollViewer.HorizontalOffset - offset);
            }
        }

        private void ScrollView_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            CurrCursonPoint = e.GetPosition(this);
        }

        private void ScrollView_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            CurrCursonPoint = e.GetPosition(this);
        }


        /// <summary>
        /// All texts are read from the language tables indexed by Language.Code. The REC toggle
        /// uses the same text in both states, and each strip updates its own texts.
        /// </summary>
        public override void LanguageChanged()
        {
            TitleName = LanguageString.Language.StrAutoMixer[LanguageString.Language.Code];
            lbl_gain.Text = LanguageString.Language.StrGain[LanguageString.Language.Code] + "(dB)";
            rad_local.Content = LanguageString.Language.StrLocal[LanguageString.Language.Code];
            lbl_response.Text = LanguageString.Language.StrResponse[LanguageString.Language.Code] + "(ms)";
            lbl_slope.Text = LanguageString.Language.StrSlope[LanguageString.Language.Code];

            lbl_local_output.Text = LanguageString.Language.StrLocalOutput[LanguageString.Language.Code];
            lbl_dante_output.Text = LanguageString.Language.StrDanteOutput[LanguageString.Language.Code];
            btn_reset.Content = LanguageString.Language.StrReset[LanguageString.Language.Code];
            chk_bypass.Content = LanguageString.Language.StrBypass[LanguageString.Language.Code];
            chk_bypass.UnCheckedText = LanguageString.Language.StrBypass[LanguageString.Language.Code];
            chk_bypass.CheckedText = LanguageString.Language.StrAction[LanguageString.Language.Code];

            chk_outMixerBypass.Content = LanguageString.Language.StrRec[LanguageString.Language.Code];
            chk_outMixerBypass.CheckedText = LanguageString.Language.StrRec[LanguageString.Language.Code];
            chk_outMixerBypass.UnCheckedText = LanguageString.Language.StrRec[LanguageString.Language.Code];

            foreach (var item in autoChnnMixers)
            {
                item.LanguageChanged();
            }
        }
    }
}
