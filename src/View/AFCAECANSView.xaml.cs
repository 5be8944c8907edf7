/*
 * Shows up to three child views side by side inside one host view. Each child is shown or hidden
 * by a module flag, gets its view data from ViewDataService and shares the host's FlowViewData.
 * The host then sets its own width to fit the visible children.
 */
using System.Windows.Controls;
using VelteTor.Service;
using VelteTor.View.ViewData;

namespace VelteTor.View
{
    /// <summary>
    /// AFC，AEC，ANS集合的View
    /// </summary>
    public partial class AFCAECANSView : BaseView
    {
        public AFCAECANSView()
        {
            InitializeComponent();
        }



        /// <summary>
        /// Each update refreshes the children's visibility, data and width from the current
        /// configuration.
        /// </summary>
        public override void UpdataParamer()
        {
            UpdataView();
        }

        private void UpdataView()
        {
            double width = 0.0;
            this.afcview.Visibility = Tiger.bas.Configuration.BasicConfig.ModuleConfig.ModuleInfo.IsHaveAFC ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            this.aecview.Visibility = Tiger.bas.Configuration.BasicConfig.ModuleConfig.ModuleInfo.IsHaveAEC ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            this.ansview.Visibility =  Tiger.bas.Configuration.BasicConfig.ModuleConfig.ModuleInfo.IsHaveANS?System.Windows.Visibility.Visible: System.Windows.Visibility.Collapsed;
            this.afcview.ViewData = (InAfcMixerViewData)ViewDataService.GetViewData(typeof(InAfcMixerViewData));
            this.aecview.ViewData = (AecViewData)ViewDataService.GetViewData(typeof(AecViewData));
            this.ansview.ViewData = (InAnsMixerViewData)ViewDataService.GetViewData(typeof(InAnsMixerViewData));
            
            // The children get the host's FlowViewData as it is at call time, so a later change
            // reaches them only on the next update.
            this.afcview.FlowViewData = this.FlowViewData;
            this.aecview.FlowViewData = this.FlowViewData;
            this.ansview.FlowViewData = this.FlowViewData;
            // Only visible children add width. For example, AFC at 200 and ANS at 300 give 500,
            // and no modules give 0.
            if (Tiger.bas.Configuration.BasicConfig.ModuleConfig.ModuleInfo.IsHaveAFC) width += this.afcview.Width;
            if (Tiger.bas.Configuration.BasicConfig.ModuleConfig.ModuleInfo.IsHaveAEC) width += this.aecview.Width;
            if (Tiger.bas.Configuration.BasicConfig.ModuleConfig.ModuleInfo.IsHaveANS) width += this.ansview.Width;
            this.Width = width;
        }

        public override void LanguageChanged()
        {
            // Forwarded to all three children, including collapsed ones.
            this.afcview.LanguageChanged();
            this.aecview.LanguageChanged();
            this.ansview.LanguageChanged();
        }
    }
}
