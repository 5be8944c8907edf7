/*
 * Code-behind for a crossover editor view that binds to a XoverViewData and redraws a crossover
 * diagram from its low and high corner filters. Assigning ViewData swaps the bound data: handlers
 * on the old data are removed, and for non-null data UpdataParamer re-subscribes every watched
 * value, hands each corner to its filter control and redraws. Any later change to a watched value
 * runs SetValueChanged, which rebuilds the title, the bypass box and the diagram settings. Reset,
 * copy and paste come from a button and two menu items, and copy and paste are passed on as events
 * carrying the view's FlowViewData.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Tiger.bas;
using VelteTor.View.ViewData;
using VelteTor.Dialogs;
using VelteTor.LanguageString;
using VelteTor.ThemeControl;

using VelteTor.Diagram;

namespace VelteTor.View
{
    /// <summary>
    /// XoverView.xaml 的交互逻辑
    /// </summary>
    public partial class XoverView : BaseView
    {
        public XoverView()
        {
            InitializeComponent();
            chk_bypass.ValueIsInvert = true;
            // Reset hooks the preview mouse-down rather than Click, and both menu items share one
            // handler that tells them apart by reference.
            this.btn_reset.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(Btn_reset_PreviewMouseLeftButtonDown);
            item_copy.Click += Item_Click;
            item_paste.Click += Item_Click;

        }
        private void Btn_reset_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Reset runs only after the user confirms the dialog, and it passes EViewType.Out.
            if (DialogHelper.ResetMsgBox())
                XoverData.Reset(EViewType.Out);
        }
        public ViewData.XoverViewData XoverData 
        { get; set; }
        public override ViewData.IViewData ViewData 
        {
            get
            {
                return this.XoverData;
            }
            set 
            {
                // Null is accepted here and skips the refresh; the handlers on the previous data
                // are removed either way.
                if (this.XoverData != null)
                    this.UnRegisterHandle();
                // The setter casts the value, so it must be a XoverViewData or null.
                this.XoverData = (ViewData.XoverViewData)value;
                if (this.XoverData != null)
                    this.UpdataParamer();
            }
        }
     
        /// <summary>
        /// Removes the same handlers RegisterHandle adds, including the crossover bypass, and
        /// XoverData must not be null here.
        /// </summary>
        public void UnRegisterHandle()
        {
            this.XoverData.ChannelName.PropertyChanged -= Value_PropertyChanged;
            this.XoverData.XoverParam.HighCorner.Freq.PropertyChanged -= Value_PropertyChanged;
            this.XoverData.XoverParam.HighCorner.FType.PropertyChanged -= Value_PropertyChanged;
            this.XoverData.XoverParam.HighCorner.FOrder.PropertyChanged -= Value_PropertyChanged;
            this.XoverData.XoverParam.HighCorner.ByPass.PropertyChanged -= Value_PropertyChanged;

            this.XoverData.XoverParam.LowCorner.Freq.PropertyChanged -= Value_PropertyChanged;
            this.XoverData.XoverParam.LowCorner.FType.PropertyChanged -= Value_PropertyChanged;
            this.XoverData.XoverParam.LowCorner.FOrder.PropertyChanged -= Value_PropertyChanged;
            this.XoverData.XoverParam.LowCorner.ByPass.PropertyChanged -= Value_PropertyChanged;

            this.XoverData.XoverParam.ByPass.PropertyChanged -= Value_PropertyChanged;
        
        }
        /// <summary>
        /// Every watched value gets the same handler, so a change to the name, a frequency, a type,
        /// an order or any bypass leads to a full SetValueChanged redraw.
        /// </summary>
        public void RegisterHandle()
        {
            this.XoverData.XoverParam.ByPass.PropertyChanged += Value_PropertyChanged;

            this.XoverData.ChannelName.PropertyChanged += Value_PropertyChanged;
            this.XoverData.XoverParam.HighCorner.Freq.PropertyChanged += Value_PropertyChanged;
            this.XoverData.XoverParam.HighCorner.FType.PropertyChanged += Value_PropertyChanged;
            this.XoverData.XoverParam.HighCorner.FOrder.PropertyChanged += Value_PropertyChanged;
            this.XoverData.XoverParam.HighCorner.ByPass.PropertyChanged += Value_PropertyChanged;

            this.XoverData.XoverParam.LowCorner.Freq.PropertyChanged += Value_PropertyChanged;
            this.XoverData.XoverParam.LowCorner.FType.PropertyChanged += Value_PropertyChanged;
            this.XoverData.XoverParam.LowCorner.FOrder.PropertyChanged += Value_PropertyChanged;
            this.XoverData.XoverParam.LowCorner.ByPass.PropertyChanged += Value_PropertyChanged;
        }
        void Value_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.SetValueChanged();
        }
        public override void UpdataParamer()
        {
            // Unsubscribing first keeps a value from holding the handler twice when UpdataParamer
            // runs again on the same data.
            UnRegisterHandle();
            RegisterHandle();

            // Each filter control gets its corner along with a flag, true for the high corner and
            // false for the low.
            this.high_filter.initParam(this.XoverData.XoverParam.HighCorner, true);
            this.low_filter.initParam(this.XoverData.XoverParam.LowCorner, false);

            // SetValueChanged runs once here so the title and diagram show the new data without
            // waiting for a change event.
            SetValueChanged();
         

        }
        public override void SetValueChanged()
        {
            // Nothing is redrawn while no data is bound.
            if (this.XoverData != null)
            {
                // The title is the localized crossover label joined to the channel name with " -
                // ".
                this.TitleName = LanguageString.Language.StrXover[LanguageString.Language.Code] + " - " + this.XoverData.ChannelName.Value;
                this.chk_bypass.Value = this.XoverData.XoverParam.ByPass;
    
                // The diagram reads the filter controls' parameters rather than XoverData. FType
                // 0, 1 and 2 select Butterworth, Bessel and Linkwitz-Riley, and any other value
                // leaves the previous diagram type in place.
                switch (this.low_filter.MonoFilterParam.FType.Value)
                {
                    case 0:
                        this.dsp_xover.LFilterType = XoverDiagram.FilterType.Butterworth;
                        break;
                    case 1:
                        this.dsp_xover.LFilterType = XoverDiagram.FilterType.Bessel;
                        break;
                    case 2:
                        this.dsp_xover.LFilterType = XoverDiagram.FilterType.LinkwitzRiley;
                        break;
                }
                this.dsp_xover.LowFrep = this.low_filter.MonoFilterParam.Freq.Value;
                // The diagram's order is one above the stored index; for example, a stored FOrder
                // of 0 draws as 1, and 3 draws as 4.
                this.dsp_xover.LowOct = this.low_filter.MonoFilterParam.FOrder.Value+1;
                // The diagram flag is the negation of the bypass value, so a bypassed corner
                // (true) is passed as false.
                this.dsp_xover.LBypass = !this.low_filter.MonoFilterParam.ByPass.Value;


                switch (this.high_filter.MonoFilterParam.FType.Value)
                {
                    case 0:
                        this.dsp_xover.HFilterType = XoverDiagram.FilterType.Butterworth;
                        break;
                    case 1:
                        this.dsp_xover.HFilterType = XoverDiagram.FilterType.Bessel;
                        break;
                    case 2:
                        this.dsp_xover.HFilterType = XoverDiagram.FilterType.LinkwitzRiley;
                        break;
                }
                this.dsp_xover.HighFrep = this.high_filter.MonoFilterParam.Freq.Value;
                this.dsp_xover.HighOct = this.high_filter.MonoFilterParam.FOrder.Value+1;
                this.dsp_xover.HBypass = !this.high_filter.MonoFilterParam.ByPass.Value;
            
            }
        }
        /// <summary>
        /// All texts follow the current language code, and the filter controls relabel themselves
        /// through LanguagedChanged. With no data bound, the title ends in the separator alone,
        /// because ?. yields null and a null string concatenates as empty.
        /// </summary>
        public override void LanguageChanged()
        {
            // The labels are set before any device's data arrives, when there is no channel name.
            this.TitleName = LanguageString.Language.StrXover[LanguageString.Language.Code] + " - " + this.XoverData?.ChannelName.Value;
            this.btn_reset.Content = LanguageString.Language.StrReset[LanguageString.Language.Code];

            this.chk_bypass.Content = LanguageString.Language.StrBypass[LanguageString.Language.Code];
            // The bypass box shows the action text when checked and the bypass text when
            // unchecked.
            this.chk_bypass.CheckedText = LanguageString.Language.StrAction[LanguageString.Language.Code];
            this.chk_bypass.UnCheckedText = LanguageString.Language.StrBypass[LanguageString.Language.Code];

            this.high_filter.LanguagedChanged();
            this.low_filter.LanguagedChanged();

            this.item_copy.Header = LanguageString.Language.StrCopy[LanguageString.Language.Code];
            this.item_paste.Header = LanguageString.Language.StrPaste[LanguageString.Language.Code];
        }

        private void Item_Click(object sender, RoutedEventArgs e)
        {
            // The cast expects only the two menu items wired in the constructor. A click on one
            // invokes the matching event if it has subscribers, passing FlowViewData as the sender
            // and null as the arguments.
            MenuItem item = (MenuItem)sender;
            if (item.Equals(this.item_copy))
                this.CopyEvent?.Invoke(this.FlowViewData, null);
            else if (item.Equals(this.item_paste))
                this.PasteEvent?.Invoke(this.FlowViewData, null);
        }
    }
}
