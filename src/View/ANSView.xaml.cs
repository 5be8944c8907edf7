/*
 * A panel that shows which local, Dante and USB channels are routed into the ANS stage, and sets
 * the ANS level. Assigning ViewData unhooks the old data and stores the new one. UpdataParamer
 * then attaches PropertyChanged handlers to every non-null flag, lays out widths and visibility
 * from the module config, and pushes the flags into the buttons through SetValueChanged. After
 * that, any flag change runs SetValueChanged again. Each run also enables or disables the output
 * buttons depending on whether any input route is on. The constructor must run init first, because
 * every other method indexes the button lists it fills.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Tiger.bas.Configuration;
using Tiger.bas.Manager;
using Tiger.bas.NetData;
using VelteTor.Configuration;
using VelteTor.CustomControl;
using VelteTor.LanguageString;
using VelteTor.View.ViewData;

namespace VelteTor.View
{
    /// <summary>
    /// ansview.xaml 的交互逻辑
    /// </summary>
    public partial class ANSView : BaseView
    {
        /// <summary>
        /// Each list holds 16 buttons in channel order, so index i pairs with element i of the
        /// matching value array in InAnsMixerData.
        /// </summary>
        private List<CheckedButton> localInputs;
        private List<CheckedButton> danteInputs;
        private List<CheckedButton> localOutputs;
        private List<CheckedButton> danteOutputs;
        /// <summary>
        /// Combo box index i maps to level AecNsLevel[i], so index 2 means 12. The six entries line
        /// up with the six items labelled in LanguageChanged, from item_close to item_strongest.
        /// </summary>
        private List<short> AecNsLevel = new List<short> { 0, 6, 12, 18, 24, 30 };

        public ANSView()
        {
            InitializeComponent();
            init();
        }
        private void init()
        {
            comboBox_ansLevel.SelectionChanged += ComboBox_ansLevel_SelectionChanged;
            localInputs = new List<CheckedButton> { chk_local_inp1, chk_local_inp2, chk_local_inp3, chk_local_inp4, chk_local_inp5, chk_local_inp6, chk_local_inp7, chk_local_inp8, chk_local_inp9, chk_local_inp10, chk_local_inp11, chk_local_inp12, chk_local_inp13, chk_local_inp14, chk_local_inp15, chk_local_inp16 };
            danteInputs = new List<CheckedButton> { chk_dante_inp1, chk_dante_inp2, chk_dante_inp3, chk_dante_inp4, chk_dante_inp5, chk_dante_inp6, chk_dante_inp7, chk_dante_inp8, chk_dante_inp9, chk_dante_inp10, chk_dante_inp11, chk_dante_inp12, chk_dante_inp13, chk_dante_inp14, chk_dante_inp15, chk_dante_inp16 };
            localOutputs = new List<CheckedButton> { chk_local_outp1, chk_local_outp2, chk_local_outp3, chk_local_outp4, chk_local_outp5, chk_local_outp6, chk_local_outp7, chk_local_outp8, chk_local_outp9, chk_local_outp10, chk_local_outp11, chk_local_outp12, chk_local_outp13, chk_local_outp14, chk_local_outp15, chk_local_outp16 };
            danteOutputs = new List<CheckedButton> { chk_dante_outp1, chk_dante_outp2, chk_dante_outp3, chk_dante_outp4, chk_dante_outp5, chk_dante_outp6, chk_dante_outp7, chk_dante_outp8, chk_dante_outp9, chk_dante_outp10, chk_dante_outp11, chk_dante_outp12, chk_dante_outp13, chk_dante_outp14, chk_dante_outp15, chk_dante_outp16 };
            // The bound comes from danteOutputs, but all four lists hold 16 buttons, so the same
            // index is valid in each. CheckedText and UnCheckedText match Content, so a button
            // keeps its channel number and only its checked colour changes.
            for (int i = 0; i < danteOutputs.Count; i++)
            {
                localInputs[i].Content = (i + 1).ToString();
                localInputs[i].CheckedText = (i + 1).ToString();
                localInputs[i].UnCheckedText = (i + 1).ToString();
                localOutputs[i].Content = (i + 1).ToString();
                localOutputs[i].CheckedText = (i + 1).ToString();
                localOutputs[i].UnCheckedText = (i + 1).ToString();

                danteInputs[i].Content = (i + 1).ToString();
                danteInputs[i].CheckedText = (i + 1).ToString();
                danteInputs[i].UnCheckedText = (i + 1).ToString();
                danteOutputs[i].Content = (i + 1).ToString();
                danteOutputs[i].CheckedText = (i + 1).ToString();
                danteOutputs[i].UnCheckedText = (i + 1).ToString();
                localInputs[i].CheckedColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#A2EF7D"));
                localOutputs[i].CheckedColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#A2EF7D"));
                danteInputs[i].CheckedColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#A2EF7D"));
                danteOutputs[i].CheckedColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#A2EF7D"));
            }
        }

        private void ComboBox_ansLevel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SetValueChanged also sets SelectedIndex, and when that changes the index this
            // handler runs and writes back the table value. A stored level not in the table, such
            // as 7, maps to index 0 and is then written back as 0.
            InAnsMixerData.AnsLevel.Value = AecNsLevel[comboBox_ansLevel.SelectedIndex];
        }

        public InAnsMixerViewData InAnsMixerData { get; set; }
        public override IViewData ViewData
        {
            get { return InAnsMixerData; }
            set
            {
                // A null value clears the data without refreshing. The handlers are removed from
                // the previous data first.
                if (InAnsMixerData != null)
                    UnRegisterHandle();
                // A non-null value that is not an InAnsMixerViewData makes this cast throw
                // InvalidCastException.
                InAnsMixerData = (InAnsMixerViewData)value;
                if (InAnsMixerData != null)
                    UpdataParamer();
            }
        }
        public override void UpdataParamer()
        {
            // Unhooking before hooking keeps repeated calls from attaching the handler twice.
            // Removing a delegate that was never added is a no-op for C# events.
            UnRegisterHandle();
            RegisterHandle();
            UpdataView();
            chk_usb.Visibility = BasicConfig.ModuleConfig.ModuleInfo.IsHaveUSB ? Visibility.Visible : Visibility.Collapsed;
            SetValueChanged();
        }

        /// <summary>
        /// UsbMixerValue is not null-checked, so it must be set. Each of the four arrays needs at
        /// least 16 slots, though individual slots may be null.
        /// </summary>
        public void UnRegisterHandle()
        {
            InAnsMixerData.UsbMixerValue.PropertyChanged -= Value_PropertyChanged;
            for (int i = 0; i < 16; i++)
            {
                if (InAnsMixerData.MixerValues[i] != null)
                    InAnsMixerData.MixerValues[i].PropertyChanged -= Value_PropertyChanged;
                if (InAnsMixerData.DanteMixerValues[i] != null)
                    InAnsMixerData.DanteMixerValues[i].PropertyChanged -= Value_PropertyChanged;
                if (InAnsMixerData.LocalOutMixerValues[i] != null)
                    InAnsMixerData.LocalOutMixerValues[i].PropertyChanged -= Value_PropertyChanged;
                if (InAnsMixerData.DanteOutMixerValues[i] != null)
                    InAnsMixerData.DanteOutMixerValues[i].PropertyChanged -= Value_PropertyChanged;
            }
        }

        public void RegisterHandle()
        {
            InAnsMixerData.UsbMixerValue.PropertyChanged += Value_PropertyChanged;
            for (int i = 0; i < 16; i++)
            {
                if (InAnsMixerData.MixerValues[i] != null)
                    InAnsMixerData.MixerValues[i].PropertyChanged += Value_PropertyChanged;
                if (InAnsMixerData.DanteMixerValues[i] != null)
                    InAnsMixerData.DanteMixerValues[i].PropertyChanged += Value_PropertyChanged;
                if (InAnsMixerData.LocalOutMixerValues[i] != null)
                    InAnsMixerData.LocalOutMixerValues[i].PropertyChanged += Value_PropertyChanged;
                if (InAnsMixerData.DanteOutMixerValues[i] != null)
                    InAnsMixerData.DanteOutMixerValues[i].PropertyChanged += Value_PropertyChanged;
            }
        }
        /// <summary>
        /// Any change to any watched flag rebuilds the whole view from the data, not just the
        /// button that changed.
        /// </summary>
        void Value_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            SetValueChanged();
        }
        public override void SetValueChanged()
        {
            for (int i = 0; i < 16; i++)
            {
                // Each button gets the value object itself, not a copy of its bool, so later
                // changes through the button reach the shared data.
                localInputs[i].Value = InAnsMixerData.MixerValues[i];
                danteInputs[i].Value = InAnsMixerData.DanteMixerValues[i];
                localOutputs[i].Value = InAnsMixerData.LocalOutMixerValues[i];
                danteOutputs[i].Value = InAnsMixerData.DanteOutMixerValues[i];
            }
            comboBox_ansLevel.SelectedIndex = GetAecLevelIndex(InAnsMixerData.AnsLevel.Value, AecNsLevel);
            chk_usb.Value = InAnsMixerData.UsbMixerValue;
            IsOutButtonEnabledd();
        }
        private void IsOutButtonEnabledd()
        {
            // Dante inputs count only when the module has digital inputs. GetRange takes the first
            // N flags, so with InDigitChnNum 4 only flags 0–3 are checked. An N larger than the
            // array makes GetRange throw ArgumentException.
            bool isDanteEnabled = false;
            if (BasicConfig.ModuleInfo.InDigitChnNum != 0)
            {
                isDanteEnabled = InAnsMixerData.DanteMixerValues.ToList().GetRange(0, (int)BasicConfig.ModuleInfo.InDigitChnNum).Exists(d => d.Value);
            }
            // Only the first InChnnNum local flags count, matching the buttons UpdataView leaves
            // visible. The outputs are enabled when any counted input, the ducker flag or the SPL
            // flag is on.
            bool isChecked = InAnsMixerData.MixerValues.ToList().GetRange(0, (int)BasicConfig.ModuleInfo.InChnnNum).Exists(d => d.Value) || isDanteEnabled || InAnsMixerData.DuckerMixerValues.Value;
            isChecked = isChecked || InAnsMixerData.SplMixerValues.Value;
            for (int i = 0; i < localOutputs.Count; i++)
            {
                localOutputs[i].IsEnabled = isChecked;
            }
            for (int i = 0; i < danteOutputs.Count; i++)
            {
                danteOutputs[i].IsEnabled = isChecked;
            }

            // When nothing feeds the stage, the current vertex's IsSendToDevice is set to true,
            // then the first OutChnnNum local output flags are cleared. Dante outputs are only
            // disabled and keep their values.
            if (!isChecked)
            {
                if (DevManager.CurrentVertex != null) DevManager.CurrentVertex.IsSendToDevice = true;
                for (int i = 0; i < BasicConfig.ModuleInfo.OutChnnNum; i++)
                {
                    localOutputs[i].Value.Value = false;
                }
            }

            chk_usb.IsEnabled = isChecked;
        }

        private void UpdataView()
        {
            // The minimum width is two module widths in mixer display mode and three otherwise.
            // With AfcAecAnsModeWid = 200, that gives 400 or 600.
            this.MinWidth = AfcAecAnsModeWid * (DeviceConfig.SysConfig.IsDisplayAMAFCANSAECToMixer ? 2 : 3);

            grid_dante1.Visibility = BasicConfig.ModuleConfig.ModuleInfo.IsHaveDoubleDsp ? Visibility.Visible : Visibility.Collapsed;
            // 当为混音台时，不显示dante输出列表
            if (DeviceConfig.SysConfig.IsDisplayAMAFCANSAECToMixer)
            {
                grid_dante2.Visibility = Visibility.Collapsed;
                chk_usb.Visibility = Visibility.Collapsed;
            }
            else
            {
                grid_dante2.Visibility = BasicConfig.ModuleConfig.ModuleInfo.IsHaveDoubleDsp ? Visibility.Visible : Visibility.Collapsed;
                chk_usb.Visibility = BasicConfig.ModuleConfig.ModuleInfo.IsHaveUSB && !DeviceConfig.SysConfig.IsAppTPS ? Visibility.Visible : Visibility.Collapsed;
            }
            // Every button is collapsed first, then the first N of each group are shown. With
            // InChnnNum 8, input buttons 1–8 show and 9–16 stay collapsed. Counts of 16 or more
            // show all 16.
            for (int i = 0; i < 16; i++)
            {
                localInputs[i].Visibility = Visibility.Collapsed;
                localOutputs[i].Visibility = Visibility.Collapsed;
                danteInputs[i].Visibility = Visibility.Collapsed;
                danteOutputs[i].Visibility = Visibility.Collapsed;
                if (i < BasicConfig.ModuleConfig.ModuleInfo.InChnnNum)
                    localInputs[i].Visibility = Visibility.Visible;
                if (i < BasicConfig.ModuleConfig.ModuleInfo.OutChnnNum)
                    localOutputs[i].Visibility = Visibility.Visible;
                if (i < BasicConfig.ModuleConfig.ModuleInfo.InDigitChnNum)
                    danteInputs[i].Visibility = Visibility.Visible;
                if (i < BasicConfig.ModuleConfig.ModuleInfo.OutDigitChnNum)
                    danteOutputs[i].Visibility = Visibility.Visible;
            }
            grid_dante1.Width = AfcAecAnsModeWid;
            grid_dante2.Width = AfcAecAnsModeWid;
            grid_local.Width = AfcAecAnsModeWid;
            grid_local.Visibility = DeviceConfig.SysConfig.IsDisplayAMAFCANSAECToMixer ? Visibility.Collapsed : Visibility.Visible;
            // 控件显示的行数
            int lineNum = DeviceConfig.SysConfig.IsDisplayAMAFCANSAECToMixer ? 1 : 2;
            // With double DSP, the Dante grids add one column in mixer mode or two otherwise. With
            // a width of 200, that gives 400 + 200 = 600 or 600 + 400 = 1000. Without double DSP
            // the width equals MinWidth.
            this.Width = this.MinWidth + ((BasicConfig.ModuleConfig.ModuleInfo.IsHaveDoubleDsp) ? (AfcAecAnsModeWid * lineNum) : 0);
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            // The title is looked up on every render, so it follows the current language code even
            // if LanguageChanged has not run.
            TitleName = LanguageString.Language.StrANS[LanguageString.Language.Code];
            var tf = DrawText(TitleName);
            // The title is centred across the full width and inside the TitleHeight band, and a
            // 1-pixel border is drawn around the whole control.
            drawingContext.DrawText(tf, new Point((this.ActualWidth - tf.Width) / 2, (TitleHeight - tf.Height) / 2));
            drawingContext.DrawRectangle(Brushes.Transparent, new Pen(unSelBorder, 1), new Rect(0, 0, this.ActualWidth, this.ActualHeight));
        }

        /// <summary>
        /// A linear search returns the first matching index, so 12 gives 2. A value not in the list
        /// falls back to 0, the first level.
        /// </summary>
        private int GetAecLevelIndex(short value, List<short> lst)
        {
            for (int i = 0; i < lst.Count; i++)
            {
                if (lst[i].Equals(value)) return i;
            }
            return 0;
        }

        /// <summary>
        /// Every label comes from the string table indexed by the current language code. The three
        /// USB texts share one string, so its caption does not change with its checked state.
        /// </summary>
        public override void LanguageChanged()
        {
            TitleName = LanguageString.Language.StrANS[LanguageString.Language.Code];
            lbl_local_input.Text = LanguageString.Language.StrLocalInput[LanguageString.Language.Code];
            lbl_local_output.Text = LanguageString.Language.StrLocalOutput[LanguageString.Language.Code];
            lbl_dante_input.Text = LanguageString.Language.StrDanteInput[LanguageString.Language.Code];
            lbl_dante_output.Text = LanguageString.Language.StrDanteOutput[LanguageString.Language.Code];
            chk_usb.Content = LanguageString.Language.StrRec[LanguageString.Language.Code];
            chk_usb.CheckedText = LanguageString.Language.StrRec[LanguageString.Language.Code];
            chk_usb.UnCheckedText = LanguageString.Language.StrRec[LanguageString.Language.Code];
            lbl_ansLevel.Text = LanguageString.Language.StrANSLevel[LanguageString.Language.Code];
            item_close.Content = LanguageString.Language.StrAnsClose[LanguageString.Language.Code];
            item_weaker.Content = LanguageString.Language.StrWeaker[LanguageString.Language.Code];
            item_weak.Content = LanguageString.Language.StrWeak[LanguageString.Language.Code];
            item_strong.Content = LanguageString.Language.StrStrong[LanguageString.Language.Code];
            item_stronger.Content = LanguageString.Language.StrStronger[LanguageString.Language.Code];
            item_strongest.Content = LanguageString.Language.StrStrongest[LanguageString.Language.Code];
        }
    }
}
