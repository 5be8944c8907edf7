/*
 * Shows and edits a channel's delay, as a time and a distance, plus a bypass switch, for the
 * DelayViewData assigned through ViewData. Assigning data detaches handlers from the previous
 * data. UpdataParamer then reattaches them to the new data's parameters, copies their limits into
 * the text boxes and fills the controls. From then on, a PropertyChanged on the channel name,
 * time, distance or bypass reruns SetValueChanged, which redraws the title and controls from the
 * data. Text box edits are written back through the turn controls, and the context menu raises the
 * base view's copy and paste events.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel;
using VelteTor.CustomControl;
using VelteTor.View.ViewData;
using VelteTor.Dialogs;
using VelteTor.LanguageString;

namespace VelteTor.View
{
    /// <summary>
    /// DelayView.xaml 的交互逻辑
    /// </summary>

    public partial class DelayView : BaseView
    {
        public DelayView()
        {
            InitializeComponent();
            init();
        }

        private void init()
        {
            // Inverts the check box's value mapping; LanguageChanged labels the checked state
            // Action and the unchecked state Bypass.
            chk_bypass.ValueIsInvert = true;
            txt_dic.ValueChanged += new EventHandler(Txt_ValueChanged);
            txt_time.ValueChanged += new EventHandler(Txt_ValueChanged);
            btn_reset.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(Btn_reset_PreviewMouseLeftButtonDown);

            item_copy.Click += new RoutedEventHandler(Item_Click);
            item_paste.Click += new RoutedEventHandler(Item_Click);
        }

        #region Sample Gap Distance Turn
        void Btn_reset_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Resets the data with EViewType.Out only when the user confirms the reset dialog; a
            // declined dialog leaves everything unchanged.
            if (DialogHelper.ResetMsgBox())
                DelayData.Reset(EViewType.Out);
        }

        /// <summary>
        /// Shared by both text boxes: the distance box updates turn_dic, and any other sender is
        /// treated as the time box. The value is written into the parameter object that
        /// SetValueChanged assigned to the turn control.
        /// </summary>
        void Txt_ValueChanged(object sender, EventArgs e)
        {
            customTextBox txt = (customTextBox)sender;
            if (txt.Equals(txt_dic))
                turn_dic.Value.Value = txt.Value;
            else
                turn_time.Value.Value = txt.Value;
        }
        #endregion

        public DelayViewData DelayData { get; set; }

        public override IViewData ViewData
        {
            get
            {
                return DelayData;
            }
            set
            {
                // Handlers must come off the old data before it is replaced, or changes to that
                // data would keep refreshing this view.
                if (DelayData != null)
                    UnRegisterHandle();
                DelayData = (DelayViewData)value;
                // Assigning null leaves the controls showing the last values, with no handlers
                // attached.
                if (DelayData != null)
                    UpdataParamer();
            }
        }

        public void UnRegisterHandle()
        {
            DelayData.ChannelName.PropertyChanged -= Value_PropertyChanged;
            DelayData.DelayParam.TotalUSec.PropertyChanged -= Value_PropertyChanged;
            DelayData.DelayParam.TotalMeter.PropertyChanged-=Value_PropertyChanged;
            DelayData.ChannelName.PropertyChanged -= Value_PropertyChanged;
            DelayData.DelayParam.ByPass.PropertyChanged -= Value_PropertyChanged;
        }

        public void RegisterHandle()
        {
            DelayData.ChannelName.PropertyChanged -= Value_PropertyChanged;
            DelayData.DelayParam.ByPass.PropertyChanged += Value_PropertyChanged;
            DelayData.DelayParam.TotalUSec.PropertyChanged += Value_PropertyChanged;
            DelayData.DelayParam.TotalMeter.PropertyChanged += Value_PropertyChanged;
            DelayData.ChannelName.PropertyChanged += Value_PropertyChanged;
        }

        private void Value_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            SetValueChanged();
        }

        public override void UpdataParamer()
        {
            // Removing before adding keeps a repeated call from subscribing the same handler
            // twice, because removing a handler that is not attached does nothing.
            UnRegisterHandle();
            RegisterHandle();
            // The limits are applied before SetValueChanged pushes the values into the text boxes.
            txt_time.MaxValue = DelayData.DelayParam.TotalUSec.max;
            txt_time.MinValue = DelayData.DelayParam.TotalUSec.min;
            txt_dic.MaxValue = DelayData.DelayParam.TotalMeter.max;
            txt_dic.MinValue = DelayData.DelayParam.TotalMeter.min;
            SetValueChanged();
        }

        public override void SetValueChanged()
        {
            TitleName = LanguageString.Language.StrDelay[LanguageString.Language.Code] + " - " + DelayData.ChannelName.Value;
            // The turn controls receive the parameter objects themselves, while the text boxes
            // receive only their numeric values.
            turn_time.Value = DelayData.DelayParam.TotalUSec;
            turn_dic.Value = DelayData.DelayParam.TotalMeter;
            txt_time.Value = DelayData.DelayParam.TotalUSec.Value;
            txt_dic.Value = DelayData.DelayParam.TotalMeter.Value;
            chk_bypass.Value = DelayData.DelayParam.ByPass;
        }

        public override void LanguageChanged()
        {
            // The labels are set before any device's data arrives, when there is no channel name.
            TitleName = LanguageString.Language.StrDelay[LanguageString.Language.Code] + " - " + DelayData?.ChannelName.Value;
            lbl_delatTime.Text = LanguageString.Language.StrDELAYTime[LanguageString.Language.Code];
            lbl_delay_dic.Text = LanguageString.Language.StrDELAYDic[LanguageString.Language.Code];
            btn_reset.Content = LanguageString.Language.StrReset[LanguageString.Language.Code];
            chk_bypass.Content = LanguageString.Language.StrBypass[LanguageString.Language.Code];
            chk_bypass.UnCheckedText = LanguageString.Language.StrBypass[LanguageString.Language.Code];
            chk_bypass.CheckedText = LanguageString.Language.StrAction[LanguageString.Language.Code];
            item_copy.Header = LanguageString.Language.StrCopy[LanguageString.Language.Code];
            item_paste.Header = LanguageString.Language.StrPaste[LanguageString.Language.Code];
        }

        /// <summary>
        /// Raises CopyEvent or PasteEvent depending on the clicked item, passing FlowViewData as
        /// the sender; any other item does nothing.
        /// </summary>
        void Item_Click(object sender, RoutedEventArgs e)
        {
            MenuItem item = (MenuItem)sender;
            if (item.Equals(item_copy))
                CopyEvent?.Invoke(FlowViewData, null);
            else if (item.Equals(item_paste))
                PasteEvent?.Invoke(FlowViewData, null);
        }

    }
}
