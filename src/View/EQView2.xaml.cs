/*
 * A WPF view for a ten-band parametric equalizer that keeps the controls of each band in step with
 * one EqView2Data model. init gathers the XAML knobs, text boxes, bypass buttons and type combo
 * boxes into parallel lists and tags each control with its band number. Assigning ViewData swaps
 * the model in, and UpdataParamer then rehooks change handlers on every filter field, copies value
 * ranges into the text boxes and binds the controls through SetValueChanged. After that, any model
 * change re-runs SetValueChanged, text box edits are pushed through the matching knob, and combo
 * selections write the filter subtype.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Tiger.bas.Core;
using VelteTor.CustomControl;
using VelteTor.Diagram;
using VelteTor.Dialogs;
using VelteTor.LanguageString;
using VelteTor.View.ViewData;

namespace VelteTor.View
{
    /// <summary>
    /// EQView2.xaml 的交互逻辑
    /// </summary>
    public partial class EQView2 : BaseView
    {
        /// <summary>
        /// The control lists are parallel, so index i in each one is band i; init fills them all in
        /// the same order, and reordering one list would pair controls of different bands.
        /// </summary>
        private List<TurnKnob> turn_freqs;
        private List<TurnKnob> turn_gains;
        private List<TurnKnob> turn_qVlaues;
        private List<customTextBox> txt_freqs;
        private List<customTextBox> txt_gains;
        private List<customTextBox> txt_qValues;
        private List<ComboxBase> cobox_Types;
        private List<CheckedButton> chk_byasses;
        /// <summary>
        /// Maps a combo box item index to a filter subtype, so its order must match the five items
        /// that LanguageChanged labels.
        /// </summary>
        private List<TBQ_Type> TBQ_Types;
        private IViewData _ViewData;

        public EQView2()
        {
            InitializeComponent();
            init();
        }

        private void init()
        {
            turn_freqs = new List<TurnKnob>() { turn_freq1, turn_freq2, turn_freq3, turn_freq4, turn_freq5,
            turn_freq6, turn_freq7, turn_freq8, turn_freq9, turn_freq10};
            turn_gains = new List<TurnKnob>() { turn_gain1, turn_gain2, turn_gain3, turn_gain4, turn_gain5,
            turn_gain6, turn_gain7, turn_gain8, turn_gain9, turn_gain10};
            turn_qVlaues = new List<TurnKnob>() { turn_qValue1, turn_qValue2, turn_qValue3, turn_qValue4, turn_qValue5,
            turn_qValue6, turn_qValue7, turn_qValue8, turn_qValue9, turn_qValue10};

            txt_freqs = new List<customTextBox>() { txt_freq1, txt_freq2, txt_freq3, txt_freq4, txt_freq5,
            txt_freq6, txt_freq7, txt_freq8, txt_freq9, txt_freq10};
            txt_gains = new List<customTextBox>() { txt_gain1, txt_gain2, txt_gain3, txt_gain4, txt_gain5,
            txt_gain6, txt_gain7, txt_gain8, txt_gain9, txt_gain10};
            txt_qValues = new List<customTextBox>() { txt_qValue1, txt_qValue2, txt_qValue3, txt_qValue4, txt_qValue5,
            txt_qValue6, txt_qValue7, txt_qValue8, txt_qValue9, txt_qValue10};

            chk_byasses = new List<CheckedButton>() { chk_bypass1, chk_bypass2, chk_bypass3, chk_bypass4, chk_bypass5,
            chk_bypass6, chk_bypass7, chk_bypass8, chk_bypass9, chk_bypass10};

            cobox_Types = new List<ComboxBase>() { cobox_type1,cobox_type2,cobox_type3,cobox_type4,cobox_type5,
            cobox_type6,cobox_type7,cobox_type8,cobox_type9,cobox_type10};

            chk_BypassAll.ValueIsInvert = true;

            TBQ_Types = new List<TBQ_Type>()
            {
                TBQ_Type.TBQtPeaking, TBQ_Type.TBQtLowshelf, TBQ_Type.TBQtHighshelf, TBQ_Type.TBQtLowpass, TBQ_Type.TBQtHighpass
            };

            // The loop bound is the combo box count of ten, so every other list must hold at least
            // as many controls.
            for (int i = 0; i < cobox_Types.Count; i++)
            {
                // Tag holds the band index, which the handlers read back with
                // int.Parse(Tag.ToString()).
                turn_freqs[i].Tag = i;
                turn_gains[i].Tag = i;
                turn_qVlaues[i].Tag = i;
                txt_freqs[i].Tag = i;
                txt_gains[i].Tag = i;
                txt_qValues[i].Tag = i;
                chk_byasses[i].Tag = i;
                cobox_Types[i].Tag = i;


                // Only the text boxes and combo boxes get handlers here; knobs and bypass buttons
                // are tied to the model by being handed its value objects in SetValueChanged.
                txt_freqs[i].ValueChanged += EQView_ValueChanged;
                txt_gains[i].ValueChanged += EQView_ValueChanged;
                txt_qValues[i].ValueChanged += EQView_ValueChanged;


                chk_byasses[i].ValueIsInvert = true;

                cobox_Types[i].SelectionChanged += EQView_SelectionChanged;

                turn_gains[i].MyStepValue = 10;
                turn_qVlaues[i].MyStepValue = 100;
            }

            btn_reset.PreviewMouseLeftButtonDown += Btn_reset_PreviewMouseLeftButtonDown;
            item_copy.Click += Item_Click;
            item_paste.Click += Item_Click;

        }

        /// <summary>
        /// The model is reset only when the dialog is confirmed, but UpdataParamer runs either way,
        /// rebinding and redrawing from whatever data is current.
        /// </summary>
        private void Btn_reset_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (DialogHelper.ResetMsgBox())
                Eq2Data.Reset(EViewType.Out);
            UpdataParamer();
        }

        private void EQView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The cast expects one of the type combo boxes as sender; its Tag selects the band.
            var t = (ComboxBase)sender;
            var i = int.Parse(t.Tag.ToString());

            // SelectedIndex is used as an index into TBQ_Types, so selecting item 2 stores
            // TBQtHighshelf on that band's filter.
            Eq2Data.EqParam.EQFilter[i].SubType.Value = TBQ_Types[t.SelectedIndex];

        }

        /// <summary>
        /// A text box edit is written through the knob of the same band, whose Value was set from
        /// that band's Freq, Gain or QValue field in SetValueChanged.
        /// </summary>
        private void EQView_ValueChanged(object sender, EventArgs e)
        {
            var t = (customTextBox)sender;
            var i = int.Parse(t.Tag.ToString());

            // The Contains checks find which parameter list the sending box belongs to, since the
            // band index alone cannot tell frequency, gain and Q apart.
            if (txt_freqs.Contains(t))
                turn_freqs[i].Value.Value = t.Value;
            else if (txt_gains.Contains(t))
                turn_gains[i].Value.Value = t.Value;
            else if (txt_qValues.Contains(t))
                turn_qVlaues[i].Value.Value = t.Value;
        }

        /// <summary>
        /// Setting Eq2Data directly skips the handler rewiring and refresh that the ViewData setter
        /// performs.
        /// </summary>
        public EqView2Data Eq2Data { get; set; }
        public override IViewData ViewData
        {
            get { return Eq2Data; }
            // Handlers are removed from the old model before it is replaced, so it no longer
            // refreshes this view; a null value clears the model without a refresh.
            set
            {
                // The setter stores into Eq2Data, which the getter returns.
                if (Eq2Data != null)
                    UnRegisterHandle();
                Eq2Data = (EqView2Data)value;
                if (Eq2Data != null)
                    UpdataParamer();
            }
        }
        /// <summary>
        /// Expects Eq2Data to be non-null. Removing a handler that was never added has no effect,
        /// which lets UpdataParamer call this before RegisterHandle.
        /// </summary>
        public void UnRegisterHandle()
        {
            Eq2Data.ChannelName.PropertyChanged -= Eq2Data_PropertyChanged;
            Eq2Data.EqParam.ByPassAll.PropertyChanged -= Eq2Data_PropertyChanged;

            for (int i = 0; i < Eq2Data.EqParam.EQFilter.Count; i++)
            {
                Eq2Data.EqParam.EQFilter[i].Freq.PropertyChanged -= Eq2Data_PropertyChanged;
                Eq2Data.EqParam.EQFilter[i].Gain.PropertyChanged -= Eq2Data_PropertyChanged;
                Eq2Data.EqParam.EQFilter[i].QValue.PropertyChanged -= Eq2Data_PropertyChanged;
                Eq2Data.EqParam.EQFilter[i].ByPass.PropertyChanged -= Eq2Data_PropertyChanged;
                Eq2Data.EqParam.EQFilter[i].SubType.PropertyChanged -= Eq2Data_PropertyChanged;
            }
        }


        public void RegisterHandle()
        {
            Eq2Data.ChannelName.PropertyChanged += Eq2Data_PropertyChanged;
            Eq2Data.EqParam.ByPassAll.PropertyChanged += Eq2Data_PropertyChanged;

            for (int i = 0; i < Eq2Data.EqParam.EQFilter.Count; i++)
            {
                Eq2Data.EqParam.EQFilter[i].Freq.PropertyChanged += Eq2Data_PropertyChanged;
                Eq2Data.EqParam.EQFilter[i].Gain.PropertyChanged += Eq2Data_PropertyChanged;
                Eq2Data.EqParam.EQFilter[i].QValue.PropertyChanged += Eq2Data_PropertyChanged;
                Eq2Data.EqParam.EQFilter[i].ByPass.PropertyChanged += Eq2Data_PropertyChanged;
                Eq2Data.EqParam.EQFilter[i].SubType.PropertyChanged += Eq2Data_PropertyChanged;
            }
        }

        /// <summary>
        /// A change to any watched field, including the channel name, redraws every band.
        /// </summary>
        private void Eq2Data_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            SetValueChanged();
        }

        /// <summary>
        /// Unhooking before hooking leaves exactly one subscription per field, however often this
        /// runs; Eq2Data must be non-null.
        /// </summary>
        public override void UpdataParamer()
        {
            UnRegisterHandle();
            RegisterHandle();
            for (int i = 0; i < Eq2Data.EqParam.EQFilter.Count; i++)
            {
                // Limits come from the model so typed values are bounded the same way as the
                // model's fields.
                txt_freqs[i].MaxValue = Eq2Data.EqParam.EQFilter[i].Freq.max;
                txt_freqs[i].MinValue = Eq2Data.EqParam.EQFilter[i].Freq.min;

                txt_gains[i].MaxValue = Eq2Data.EqParam.EQFilter[i].Gain.max;
                txt_gains[i].MinValue = Eq2Data.EqParam.EQFilter[i].Gain.min;

                txt_qValues[i].MaxValue = Eq2Data.EqParam.EQFilter[i].QValue.max;
                txt_qValues[i].MinValue = Eq2Data.EqParam.EQFilter[i].QValue.min;

                // A subtype whose enum value is above 4 is reset to value 0 before the combo box
                // shows it.
                if ((int)Eq2Data.EqParam.EQFilter[i].SubType.Value > 4)
                    Eq2Data.EqParam.EQFilter[i].SubType.Value = 0;
            }
            // The diagram control receives the whole parameter set.
            dsp_eq.PeqParam = Eq2Data.EqParam;

            SetValueChanged();
        }

        public override void SetValueChanged()
        {
            // The title joins the localized PEQ label and the channel name, for example "PEQ - "
            // followed by the name.
            TitleName = LanguageString.Language.StrPEQ[LanguageString.Language.Code] + " - " + Eq2Data.ChannelName.Value;
            for (int i = 0; i < Eq2Data.EqParam.EQFilter.Count; i++)
            {
                // Knobs and bypass buttons get the model's value objects, while text boxes get
                // only their numbers, which is why text edits are routed through
                // EQView_ValueChanged.
                turn_freqs[i].Value = Eq2Data.EqParam.EQFilter[i].Freq;
                txt_freqs[i].Value = Eq2Data.EqParam.EQFilter[i].Freq.Value;

                turn_gains[i].Value = Eq2Data.EqParam.EQFilter[i].Gain;
                txt_gains[i].Value = Eq2Data.EqParam.EQFilter[i].Gain.Value;

                turn_qVlaues[i].Value = Eq2Data.EqParam.EQFilter[i].QValue;
                txt_qValues[i].Value = Eq2Data.EqParam.EQFilter[i].QValue.Value;

                chk_byasses[i].Value = Eq2Data.EqParam.EQFilter[i].ByPass;

                // Setting SelectedIndex can raise SelectionChanged, which writes TBQ_Types[index]
                // back to the same filter.
                cobox_Types[i].SelectedIndex = GetSubTypeIndex(Eq2Data.EqParam.EQFilter[i].SubType.Value);

            }
            chk_BypassAll.Value = Eq2Data.EqParam.ByPassAll;
        }

        /// <summary>
        /// Linear search for the list position of a subtype; TBQtLowpass gives 3, and a type not in
        /// the list gives 0.
        /// </summary>
        public int GetSubTypeIndex(TBQ_Type type)
        {
            int resIndex = 0;
            for (int i = 0; i < TBQ_Types.Count; i++)
            {
                if (TBQ_Types[i] == type)
                {
                    resIndex = i;
                    break;
                }
            }
            return resIndex;
        }
        public override void LanguageChanged()
        {
            // The labels are set before any device's data arrives, when there is no channel name.
            TitleName = LanguageString.Language.StrPEQ[LanguageString.Language.Code] + " - " + Eq2Data?.ChannelName.Value;

            // Every label is read from the language tables at the current Language.Code index.
            lbl_filtype.Text = LanguageString.Language.StrFilterType[LanguageString.Language.Code];

            chk_BypassAll.Content = LanguageString.Language.StrBypassAll[LanguageString.Language.Code];
            chk_BypassAll.CheckedText = LanguageString.Language.StrActionAll[LanguageString.Language.Code];
            chk_BypassAll.UnCheckedText = LanguageString.Language.StrBypassAll[LanguageString.Language.Code];

            // Unit suffixes are appended as fixed text and are not translated.
            lbl_freq.Text = LanguageString.Language.StrFreq[LanguageString.Language.Code] + "(Hz)";
            lbl_gain.Text = LanguageString.Language.StrGain[LanguageString.Language.Code] + "(dB)";
            lbl_oct.Text = LanguageString.Language.StrOct[LanguageString.Language.Code] + "(Oct)";


            // Each band's bypass button gets the same three strings as the bypass-all button, but
            // in their per-band forms.
            foreach (var item in chk_byasses)
            {
                item.Content = LanguageString.Language.StrBypass[LanguageString.Language.Code];
                item.CheckedText = LanguageString.Language.StrAction[LanguageString.Language.Code];
                item.UnCheckedText = LanguageString.Language.StrBypass[LanguageString.Language.Code];
            }

            btn_reset.Content = LanguageString.Language.StrReset[LanguageString.Language.Code];
            item_copy.Header = LanguageString.Language.StrCopy[LanguageString.Language.Code];
            item_paste.Header = LanguageString.Language.StrPaste[LanguageString.Language.Code];


            // Each combo box is expected to hold five ComboBoxItem entries in the same order as
            // TBQ_Types.
            foreach (var item in cobox_Types)
            {
                (item.Items[0] as ComboBoxItem).Content = LanguageString.Language.StrFilType_EQ[LanguageString.Language.Code];
                (item.Items[1] as ComboBoxItem).Content = LanguageString.Language.StrFilType_LS[LanguageString.Language.Code];
                (item.Items[2] as ComboBoxItem).Content = LanguageString.Language.StrFilType_HS[LanguageString.Language.Code];
                (item.Items[3] as ComboBoxItem).Content = LanguageString.Language.StrFilType_LPF[LanguageString.Language.Code];
                (item.Items[4] as ComboBoxItem).Content = LanguageString.Language.StrFilType_HPF[LanguageString.Language.Code];
            }

        }

        #region copy,paste


        /// <summary>
        /// Copy and paste raise events with FlowViewData as sender and null arguments; this view
        /// does no copying itself.
        /// </summary>
        private void Item_Click(object sender, RoutedEventArgs e)
        {
            var s = (MenuItem)sender;
            if (s.Equals(item_copy))
                CopyEvent?.Invoke(FlowViewData, null);
            else if (s.Equals(item_paste))
                PasteEvent?.Invoke(FlowViewData, null);
        }

        #endregion
    }

}
