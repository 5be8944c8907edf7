/*
 * Code-behind for a five-band parametric EQ panel that keeps knobs, text boxes, bypass buttons and
 * filter-type combo boxes in step with an EqViewData object. Setting ViewData detaches from the
 * old data, then UpdataParamer copies value ranges, subscribes to every filter property and calls
 * SetValueChanged, which pushes model values into the controls. Edits travel the other way: text
 * boxes write into their knob's value, and combo boxes write the filter sub-type. Each control's
 * Tag holds its band index, which the handlers use to find the matching filter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.ComponentModel;
using Tiger.bas.Core;
using VelteTor.CustomControl;
using VelteTor.View.ViewData;
using VelteTor.Diagram;
using VelteTor.View;
using VelteTor.LanguageString;
using VelteTor.Dialogs;
using Lang = VelteTor.LanguageString.Language;

namespace VelteTor.View
{
    /// <summary>
    /// EQView.xaml 的交互逻辑
    /// </summary>
    public partial class EQView : BaseView
    {
        #region 私有变量

        /// <summary>
        /// Parallel per-band lists filled in init; position i in every list belongs to band i and
        /// to EQFilter[i].
        /// </summary>
        private List<TurnKnob> turn_freqs;
        private List<TurnKnob> turn_gains;
        private List<TurnKnob> turn_qVlaues;

        private List<customTextBox> txt_freqs;
        private List<customTextBox> txt_gains;
        private List<customTextBox> txt_qValues;

        private List<ComboBox> cobox_Types;
        private List<CheckedButton> chk_byasses;
        /// <summary>
        /// Maps combo-box item index to filter type; its order must match the five items that
        /// LanguageChanged labels, or a selection would set the wrong type.
        /// </summary>
        private List<TBQ_Type> TBQ_Types;

        #endregion

        #region 构造函数

        public EQView()
        {
            InitializeComponent();

            init();
        }

        #endregion

        #region 私有函数

        private void init()
        {
            turn_freqs = new List<TurnKnob>() { turn_freq1, turn_freq2, turn_freq3, turn_freq4, turn_freq5 };
            turn_gains = new List<TurnKnob>() { turn_gain1, turn_gain2, turn_gain3, turn_gain4, turn_gain5 };
            turn_qVlaues = new List<TurnKnob>() { turn_qValue1, turn_qValue2, turn_qValue3, turn_qValue4, turn_qValue5 };

            txt_freqs = new List<customTextBox>() { txt_freq1, txt_freq2, txt_freq3, txt_freq4, txt_freq5 };
            txt_gains = new List<customTextBox>() { txt_gain1, txt_gain2, txt_gain3, txt_gain4, txt_gain5 };
            txt_qValues = new List<customTextBox>() { txt_qValue1, txt_qValue2, txt_qValue3, txt_qValue4, txt_qValue5 };

            chk_byasses = new List<CheckedButton>() { chk_bypass1, chk_bypass2, chk_bypass3, chk_bypass4, chk_bypass5 };
            cobox_Types = new List<ComboBox>() { cobox_type1, cobox_type2, cobox_type3, cobox_type4, cobox_type5 };
            chk_BypassAll.ValueIsInvert = true;

            TBQ_Types = new List<TBQ_Type>() { TBQ_Type.TBQtPeaking, TBQ_Type.TBQtLowshelf, TBQ_Type.TBQtHighshelf, TBQ_Type.TBQtLowpass, TBQ_Type.TBQtHighpass };

            // Each control's Tag gets its band index so the shared handlers can parse it back and
            // address the right filter.
            for (int i = 0; i < cobox_Types.Count; i++)
            {
                turn_freqs[i].Tag = i;
                turn_gains[i].Tag = i;
                turn_qVlaues[i].Tag = i;
                txt_freqs[i].Tag = i;
                txt_gains[i].Tag = i;
                txt_qValues[i].Tag = i;

                chk_byasses[i].Tag = i;
                cobox_Types[i].Tag = i;

                // Only the text boxes are hooked here; knobs are bound straight to the model
                // values in SetValueChanged.
                txt_freqs[i].ValueChanged += new EventHandler(EQView_ValueChanged);
                txt_gains[i].ValueChanged += new EventHandler(EQView_ValueChanged);
                txt_qValues[i].ValueChanged += new EventHandler(EQView_ValueChanged);
                chk_byasses[i].ValueIsInvert = true;

                // Starts every band on the first type before any data is bound.
                cobox_Types[i].SelectedIndex = 0;
                cobox_Types[i].SelectionChanged += new SelectionChangedEventHandler(EQView_SelectionChanged);

                turn_gains[i].MyStepValue = 10;
                turn_qVlaues[i].MyStepValue = 100;
            }

            btn_reset.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(Btn_reset_PreviewMouseLeftButtonDown);
            item_copy.Click += new RoutedEventHandler(Item_Click);
            item_paste.Click += new RoutedEventHandler(Item_Click);
        }

        void Btn_reset_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The data is reset only when the dialog confirms, but the controls are refreshed from
            // EqData either way.
            if (DialogHelper.ResetMsgBox())
                EqData.Reset(View.ViewData.EViewType.In);
            UpdataParamer();
        }

        void EQView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboxBase box = (ComboxBase)sender;
            // Tag was set to the band index in init; for example, Tag 2 addresses EQFilter[2].
            int i = int.Parse(box.Tag.ToString());
            // Translates the chosen item through TBQ_Types; index 3 stores TBQtLowpass.
            EqData.EqParam.EQFilter[i].SubType.Value = TBQ_Types[box.SelectedIndex];
        }

        void EQView_ValueChanged(object sender, EventArgs e)
        {
            customTextBox box = (customTextBox)sender;
            int i = int.Parse(box.Tag.ToString());
            // Writes the typed number into the value object the knob is bound to, so the model
            // changes through the knob's binding; the list the box belongs to decides which
            // parameter it is.
            if (txt_freqs.Contains(box)) turn_freqs[i].Value.Value = box.Value;
            else if (txt_gains.Contains(box)) turn_gains[i].Value.Value = box.Value;
            else if (txt_qValues.Contains(box)) turn_qVlaues[i].Value.Value = box.Value;
        }

        #endregion

        #region 重载函数

        /// <summary>
        ///  Eq 数据
        /// </summary>
        public EqViewData EqData { get; set; }

        /// <summary>
        /// 绑定数据
        /// </summary>
        public override IViewData ViewData
        {
            get { return EqData; }
            set
            {
                // Detaches from the previous data first so its property changes no longer refresh
                // this view.
                if (EqData != null)
                    UnRegisterHandle();
                EqData = (EqViewData)value;
                // A null value leaves the view unbound and its controls as they were.
                if (EqData != null)
                    UpdataParamer();
            }
        }

        public void UnRegisterHandle()
        {
            EqData.ChannelName.PropertyChanged -= new PropertyChangedEventHandler(EqData_PropertyChanged);
            EqData.EqParam.ByPassAll.PropertyChanged -= new PropertyChangedEventHandler(EqData_PropertyChanged);
            // Removes exactly the handlers RegisterHandle adds, property by property.
            for (int i = 0; i < EqData.EqParam.EQFilter.Count; i++)
            {
                EqData.EqParam.EQFilter[i].Freq.PropertyChanged -= new PropertyChangedEventHandler(EqData_PropertyChanged);
                EqData.EqParam.EQFilter[i].Gain.PropertyChanged -= new PropertyChangedEventHandler(EqData_PropertyChanged);
                EqData.EqParam.EQFilter[i].QValue.PropertyChanged -= new PropertyChangedEventHandler(EqData_PropertyChanged);
                EqData.EqParam.EQFilter[i].ByPass.PropertyChanged -= new PropertyChangedEventHandler(EqData_PropertyChanged);
                EqData.EqParam.EQFilter[i].SubType.PropertyChanged -= new PropertyChangedEventHandler(EqData_PropertyChanged);
            }
        }

        /// <summary>
        /// Every watched property routes to one handler, so any single change refreshes the whole
        /// panel.
        /// </summary>
        public void RegisterHandle()
        {
            EqData.ChannelName.PropertyChanged += new PropertyChangedEventHandler(EqData_PropertyChanged);
            EqData.EqParam.ByPassAll.PropertyChanged += new PropertyChangedEventHandler(EqData_PropertyChanged);
            for (int i = 0; i < EqData.EqParam.EQFilter.Count; i++)
            {
                EqData.EqParam.EQFilter[i].Freq.PropertyChanged += new PropertyChangedEventHandler(EqData_PropertyChanged);
                EqData.EqParam.EQFilter[i].Gain.PropertyChanged += new PropertyChangedEventHandler(EqData_PropertyChanged);
                EqData.EqParam.EQFilter[i].QValue.PropertyChanged += new PropertyChangedEventHandler(EqData_PropertyChanged);
                EqData.EqParam.EQFilter[i].ByPass.PropertyChanged += new PropertyChangedEventHandler(EqData_PropertyChanged);
                EqData.EqParam.EQFilter[i].SubType.PropertyChanged += new PropertyChangedEventHandler(EqData_PropertyChanged);
            }
        }

        void EqData_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            SetValueChanged();
        }

        public override void SetValueChanged()
        {
            // Title reads the localized EQ label, " - ", then the channel name.
            TitleName = Lang.StrPEQ[Lang.Code] + " - " + EqData.ChannelName.Value;
            // EQFilter may hold at most five filters, since each index addresses the five-element
            // control lists.
            for (int i = 0; i < EqData.EqParam.EQFilter.Count; i++)
            {
                // The knob gets the value object itself, while the text box gets only a copy of
                // the number.
                turn_freqs[i].Value = EqData.EqParam.EQFilter[i].Freq;
                txt_freqs[i].Value = EqData.EqParam.EQFilter[i].Freq.Value;

                turn_gains[i].Value = EqData.EqParam.EQFilter[i].Gain;
                txt_gains[i].Value = EqData.EqParam.EQFilter[i].Gain.Value;

                turn_qVlaues[i].Value = EqData.EqParam.EQFilter[i].QValue;
                txt_qValues[i].Value = EqData.EqParam.EQFilter[i].QValue.Value;

                chk_byasses[i].Value = EqData.EqParam.EQFilter[i].ByPass;
                // When this changes the index, SelectionChanged fires and writes the matching type
                // back to the filter.
                cobox_Types[i].SelectedIndex = GetSubTypeIndex(EqData.EqParam.EQFilter[i].SubType.Value);
                // Low-pass (3) and high-pass (4) hide gain; peaking (0) and the two shelves keep
                // it.
                turn_gains[i].Visibility = txt_gains[i].Visibility = cobox_Types[i].SelectedIndex == 3 || cobox_Types[i].SelectedIndex == 4 ? Visibility.Hidden : Visibility.Visible;
                // Q is shown only for peaking; for example, low-shelf (1) shows frequency and gain
                // but hides Q, and low-pass (3) shows frequency alone.
                turn_qVlaues[i].Visibility = txt_qValues[i].Visibility = cobox_Types[i].SelectedIndex == 0 ? Visibility.Visible : Visibility.Hidden;
            }
            chk_BypassAll.Value = EqData.EqParam.ByPassAll;
        }

        /// <summary>
        /// 根据滤波器类型获得类型
        /// </summary>
        public int GetSubTypeIndex(TBQ_Type type)
        {
            // A type not in TBQ_Types falls back to index 0, the peaking entry.
            int index = 0;
            for (int i = 0; i < TBQ_Types.Count; i++)
            {
                if (TBQ_Types[i] == type)
                {
                    index = i;
                    break;
                }
            }
            return index;
        }

        public override void UpdataParamer()
        {
            // Removing first keeps repeated calls from stacking duplicate handlers on the same
            // properties.
            UnRegisterHandle();
            RegisterHandle();
            for (int i = 0; i < EqData.EqParam.EQFilter.Count; i++)
            {
                // Text-box limits come from each parameter's own min and max, so typed values
                // follow the model's range.
                txt_freqs[i].MaxValue = EqData.EqParam.EQFilter[i].Freq.max;
                txt_freqs[i].MinValue = EqData.EqParam.EQFilter[i].Freq.min;

                txt_gains[i].MaxValue = EqData.EqParam.EQFilter[i].Gain.max;
                txt_gains[i].MinValue = EqData.EqParam.EQFilter[i].Gain.min;

                txt_qValues[i].MaxValue = EqData.EqParam.EQFilter[i].QValue.max;
                txt_qValues[i].MinValue = EqData.EqParam.EQFilter[i].QValue.min;
            }
            // Hands the whole parameter set to the diagram control before the control values are
            // refreshed.
            dsp_eq.PeqParam = EqData.EqParam;
            SetValueChanged();
        }

        public override void LanguageChanged()
        {
            // The labels are set before any device's data arrives, when there is no channel name.
            TitleName = Lang.StrPEQ[Lang.Code] + " - " + EqData?.ChannelName.Value;

            // Axis labels carry fixed unit suffixes after the localized names.
            lbl_filtype.Text = Lang.StrFilterType[Lang.Code];

            chk_BypassAll.Content = Lang.StrBypassAll[Lang.Code];
            // Checked and unchecked captions are swapped relative to the content, matching the
            // inverted value set in init.
            chk_BypassAll.CheckedText = Lang.StrActionAll[Lang.Code];
            chk_BypassAll.UnCheckedText = Lang.StrBypassAll[Lang.Code];

            lbl_freq.Text = Lang.StrFreq[Lang.Code] + "(Hz)";
            lbl_gain.Text = Lang.StrGain[Lang.Code] + "(dB)";
            lbl_oct.Text = Lang.StrOct[Lang.Code] + "(Oct)";

            foreach (CheckedButton chk in chk_byasses)
            {
                chk.Content = Lang.StrBypass[Lang.Code];
                chk.CheckedText = Lang.StrAction[Lang.Code];
                chk.UnCheckedText = Lang.StrBypass[Lang.Code];
            }

            btn_reset.Content = Lang.StrReset[Lang.Code];

            item_copy.Header = Lang.StrCopy[Lang.Code];
            item_paste.Header = Lang.StrPaste[Lang.Code];

            // Relabels items by position; each combo box must hold at least five ComboBoxItem
            // entries in TBQ_Types order.
            foreach (ComboBox box in cobox_Types)
            {
                (box.Items[0] as ComboBoxItem).Content = Lang.StrFilType_EQ[Lang.Code];
                (box.Items[1] as ComboBoxItem).Content = Lang.StrFilType_LS[Lang.Code];
                (box.Items[2] as ComboBoxItem).Content = Lang.StrFilType_HS[Lang.Code];
                (box.Items[3] as ComboBoxItem).Content = Lang.StrFilType_LPF[Lang.Code];
                (box.Items[4] as ComboBoxItem).Content = Lang.StrFilType_HPF[Lang.Code];
            }
        }

        /// <summary>
        /// Copy and paste share this handler; the clicked item decides which event is raised, with
        /// FlowViewData passed as sender.
        /// </summary>
        private void Item_Click(object sender, RoutedEventArgs e)
        {
            MenuItem item = (MenuItem)sender;
            // Each event is raised only when it has at least one subscriber.
            if (item.Equals(item_copy))
                if (CopyEvent != null) CopyEvent(FlowViewData, null);
            if (item.Equals(item_paste))
                if (PasteEvent != null) PasteEvent(FlowViewData, null);
        }

        #endregion
    }
}
