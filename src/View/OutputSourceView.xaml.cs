/*
 * Shows one output channel's name, mute and invert state in a compact view and keeps that display
 * current. Assigning ViewData detaches change handlers from the previous data object, then
 * UpdataParamer attaches them to the new one and refreshes the title and both toggles. Any later
 * change to ChannelName, MuteValue or InvertValue repeats that refresh through SetValueChanged.
 * The copy and paste menu items raise the base view's CopyEvent or PasteEvent with FlowViewData.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Tiger.bas.DspParams;
using Tiger.bas.Manager;
using VelteTor.Configuration;
using VelteTor.Service;
using VelteTor.View.ViewData;

namespace VelteTor.View
{
	/// <summary>
	/// OutputSourceView.xaml 的交互逻辑
	/// </summary>
	public partial class OutputSourceView : BaseView
	{
		public OutputSourceView()
		{
			this.InitializeComponent();
            item_copy.Click += new RoutedEventHandler(Item_Click);
            item_paste.Click += new RoutedEventHandler(Item_Click);
        }
        public OutputSensitivityViewData OutputSensitivityData { get; set; }
        public override IViewData ViewData 
        {
            get
            {
                return OutputSensitivityData;
            }
            set
            {
                if (OutputSensitivityData != null)
                    UnRegisterHandle();
                // The cast throws InvalidCastException for any IViewData that is not an
                // OutputSensitivityViewData. A null value leaves the view unsubscribed and still
                // showing its last values.
                OutputSensitivityData = (OutputSensitivityViewData)value;
                if (OutputSensitivityData != null)
                    UpdataParamer();
            }
        }
        /// <summary>
        /// 解除注册Dsp参数336字节字段
        /// </summary>
        public void UnRegisterHandle()
        {
            OutputSensitivityData.ChannelName.PropertyChanged -= Value_PropertyChanged;
            OutputSensitivityData.MuteValue.PropertyChanged -= Value_PropertyChanged;
            OutputSensitivityData.InvertValue.PropertyChanged -= Value_PropertyChanged;
        }
        /// <summary>
        /// 注册Dsp参数336字节字段
        /// </summary>
        public void RegisterHandle()
        {
            OutputSensitivityData.ChannelName.PropertyChanged += Value_PropertyChanged;
            OutputSensitivityData.MuteValue.PropertyChanged += Value_PropertyChanged;
            OutputSensitivityData.InvertValue.PropertyChanged += Value_PropertyChanged;
        }
        /// <summary>
        /// dsp参数发生变化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Value_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // A change to any of the three fields refreshes all of them, not just the one that
            // changed.
            SetValueChanged();
        }
        /// <summary>
        /// 重新注册参数并刷新视图
        /// </summary>
        public override void UpdataParamer()
        {
            // Removing first lets this run repeatedly without stacking handlers. Detaching a
            // handler that was never attached does nothing on a standard event, so each field ends
            // with exactly one subscription.
            UnRegisterHandle();
            RegisterHandle();
            SetValueChanged();
        }
        public override void SetValueChanged()
        {
            // Requires OutputSensitivityData to be set. The title joins the localized output label
            // for the current language code with the channel name.
            TitleName = LanguageString.Language.StrOutput[LanguageString.Language.Code] + " - " + OutputSensitivityData.ChannelName.Value;
            chk_invert.Value = OutputSensitivityData.InvertValue;
            chk_mute.Value = OutputSensitivityData.MuteValue;
        }
        /// <summary>
        /// 语言切换
        /// </summary>
        public override void LanguageChanged()
        {
            // The labels are set before any device's data arrives, when there is no channel name.
            TitleName = LanguageString.Language.StrOutput[LanguageString.Language.Code] +" - "+OutputSensitivityData?.ChannelName.Value;
            chk_invert.Content = LanguageString.Language.StrInvert[LanguageString.Language.Code] + "[V]";
            chk_invert.CheckedText = LanguageString.Language.StrInvert[LanguageString.Language.Code] + "[V]";
            chk_invert.UnCheckedText = LanguageString.Language.StrInvert[LanguageString.Language.Code] + "[V]";
            chk_mute.Content = LanguageString.Language.StrMute[LanguageString.Language.Code] + "[M]";
            chk_mute.CheckedText = LanguageString.Language.StrMute[LanguageString.Language.Code] + "[M]";
            chk_mute.UnCheckedText = LanguageString.Language.StrMute[LanguageString.Language.Code] + "[M]";
            item_copy.Header = LanguageString.Language.StrCopy[LanguageString.Language.Code];
            item_paste.Header = LanguageString.Language.StrPaste[LanguageString.Language.Code];
        }
        void Item_Click(object sender, RoutedEventArgs e)
        {
            // Both menu items share this handler, so the sender decides which event is raised. An
            // event with no subscribers is skipped.
            MenuItem item=(MenuItem)sender;
            if (item.Equals(item_copy))
            {
                if (CopyEvent != null)
                    CopyEvent(this.FlowViewData, null);
            }
            else if (item.Equals(item_paste))
            {
                if (PasteEvent != null)
                    PasteEvent(this.FlowViewData, null);
            }
        }
    }
}
