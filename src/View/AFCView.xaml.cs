/*
 * Code-behind for the WPF panel titled with the AFC string: it shows routing buttons for local,
 * Dante and USB paths and a table of up to 16 EQ filter rows with threshold, DecTime and bypass
 * controls. Assigning ViewData drives the flow. The setter detaches handlers from the previous
 * data object, then UpdataParamer re-attaches PropertyChanged handlers, lays out and fills the
 * controls, and binds each routing button to its model value. User edits go the other way, from
 * text boxes and combo boxes into the EQFilter values, while model changes call SetValueChanged or
 * EQ_PropertyChanged to refresh the controls.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using static Tiger.bas.Configuration.BasicConfig;
using Tiger.bas.Manager;
using Tiger.bas.NetData;
using static VelteTor.Configuration.DeviceConfig;
using VelteTor.CustomControl;
using VelteTor.Diagram;
using VelteTor.LanguageString;
using VelteTor.View.ViewData;
using static Tiger.bas.Configuration.BasicConfig.ModuleConfig;

namespace VelteTor.View
{
    /// <summary>
    /// AFCView.xaml 的交互逻辑
    /// </summary>
    public partial class AFCView :BaseView
    {
        /// <summary>
        /// Gates every EQ-table step in UpdataView: while false, the diagram, filter rows,
        /// threshold, DecTime and bypass controls are not filled, no EQ_PropertyChanged handlers
        /// are attached, and the width gets no extra 1000.
        /// </summary>
        private bool IsShowAfcAlg = false;
        /// <summary>
        /// InitializeComponent runs first so the named XAML controls exist before init collects
        /// them into lists.
        /// </summary>
        public AFCView()
        {
            InitializeComponent();
            init();
        }

        /// <summary>
        /// The four routing lists each hold 16 buttons in channel order, so index i is channel i+1.
        /// SetValueChanged binds each button to the entry with the same index in the matching mixer
        /// value array.
        /// </summary>
        List<CheckedButton> localInputs;
        List<CheckedButton> localOutputs;
        List<CheckedButton> danteInputs;
        List<CheckedButton> danteOutputs;
        /// <summary>
        /// Per-row filter controls: index i edits EQFilter[i]. The same index is stored in each
        /// control's Tag so the shared handlers can find the row.
        /// </summary>
        List<customTextBox> txtFreqs;
        List<customTextBox> txtGains;
        List<customTextBox> txtBWs;
        List<ComboxBase> coboxModes;

        /// <summary>
        /// Maps combo box index to the FType value written to the model: index 0 gives 16, index 1
        /// gives 0, index 2 gives 32. GetFtypeIndex does the reverse lookup, so both depend on this
        /// order.
        /// </summary>
        short[] _modeData = { 16, 0, 32 };

        /// <summary>
        /// Only wires controls to handlers. No data object exists yet, so every handler attached
        /// here reads InAfcMixerData later, when its event fires.
        /// </summary>
        private void init()
        {
            
            localInputs = new List<CheckedButton> { chk_local_inp1, chk_local_inp2, chk_local_inp3, chk_local_inp4, chk_local_inp5, chk_local_inp6, chk_local_inp7, chk_local_inp8, chk_local_inp9, chk_local_inp10, chk_local_inp11, chk_local_inp12, chk_local_inp13, chk_local_inp14, chk_local_inp15, chk_local_inp16 };
            localOutputs = new List<CheckedButton> { chk_local_outp1, chk_local_outp2, chk_local_outp3, chk_local_outp4, chk_local_outp5, chk_local_outp6, chk_local_outp7, chk_local_outp8, chk_local_outp9, chk_local_outp10, chk_local_outp11, chk_local_outp12, chk_local_outp13, chk_local_outp14, chk_local_outp15, chk_local_outp16 };
            danteInputs = new List<CheckedButton> { chk_dante_inp1, chk_dante_inp2, chk_dante_inp3, chk_dante_inp4, chk_dante_inp5, chk_dante_inp6, chk_dante_inp7, chk_dante_inp8, chk_dante_inp9, chk_dante_inp10, chk_dante_inp11, chk_dante_inp12, chk_dante_inp13, chk_dante_inp14, chk_dante_inp15, chk_dante_inp16 };
            danteOutputs = new List<CheckedButton> { chk_dante_outp1, chk_dante_outp2, chk_dante_outp3, chk_dante_outp4, chk_dante_outp5, chk_dante_outp6, chk_dante_outp7, chk_dante_outp8, chk_dante_outp9, chk_dante_outp10, chk_dante_outp11, chk_dante_outp12, chk_dante_outp13, chk_dante_outp14, chk_dante_outp15, chk_dante_outp16 };

            txtFreqs = new List<customTextBox> { txt_freq1, txt_freq2, txt_freq3, txt_freq4, txt_freq5, txt_freq6, txt_freq7, txt_freq8, txt_freq9, txt_freq10, txt_freq11, txt_freq12, txt_freq13, txt_freq14, txt_freq15, txt_freq16 };
            txtGains = new List<customTextBox> { txt_gain1, txt_gain2, txt_gain3, txt_gain4, txt_gain5, txt_gain6, txt_gain7, txt_gain8, txt_gain9, txt_gain10, txt_gain11, txt_gain12, txt_gain13, txt_gain14, txt_gain15, txt_gain16 };
            txtBWs = new List<customTextBox> { txt_bw1, txt_bw2, txt_bw3, txt_bw4, txt_bw5, txt_bw6, txt_bw7, txt_bw8, txt_bw9, txt_bw10, txt_bw11, txt_bw12, txt_bw13, txt_bw14, txt_bw15, txt_bw16 };
            coboxModes = new List<ComboxBase> { cobox_mode1, cobox_mode2, cobox_mode3, cobox_mode4, cobox_mode5, cobox_mode6, cobox_mode7, cobox_mode8, cobox_mode9, cobox_mode10, cobox_mode11, cobox_mode12, cobox_mode13, cobox_mode14, cobox_mode15, cobox_mode16 };

            // All four lists have 16 entries, so bounding by danteOutputs.Count covers each of
            // them. Content, CheckedText and UnCheckedText are all the channel number, so a button
            // shows the same label in both states and only CheckedColor marks it as on.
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
                localInputs[i].CheckedColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#0BEACE"));
                localOutputs[i].CheckedColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#0BEACE"));
                danteInputs[i].CheckedColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#0BEACE"));
                danteOutputs[i].CheckedColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#0BEACE"));
            }
            // Tag stores the row index as a boxed int. The handlers read it back with
            // int.Parse(Tag.ToString()), so Tag must keep a value whose text is the index.
            for (int i = 0; i < txtFreqs.Count; i++)
            {
                txtFreqs[i].Tag = i;
                txtFreqs[i].ValueChanged += AFCView_ValueChanged;
                txtGains[i].Tag = i;
                txtGains[i].ValueChanged += AFCView_ValueChanged;
                txtBWs[i].Tag = i;
                txtBWs[i].ValueChanged += AFCView_ValueChanged;
                coboxModes[i].Tag = i;
                coboxModes[i].SelectionChanged += AFCView_SelectionChanged;
            }
            txt_threshold.ValueChanged += Txt_threshold_ValueChanged;
            txt_moveFreq.ValueChanged += Txt_moveFreq_ValueChanged;
            // Both buttons act on the preview mouse-down, so the action runs when the mouse button
            // is pressed rather than on a completed click.
            btn_clear.PreviewMouseLeftButtonDown += Btn_clear_PreviewMouseLeftButtonDown;
            btn_save.PreviewMouseLeftButtonDown += Btn_save_PreviewMouseLeftButtonDown;
            chk_bypass.ValueIsInvert = true;
            // The AFC grid starts collapsed, and no code in this class makes it visible.
            grid_afc.Visibility = System.Windows.Visibility.Collapsed;
        }

        /// <summary>
        /// Pushes each filter's values by passing the value objects to
        /// VertexCollection.SendValueToDevice, in the order Gain, Freq, QValue, FType for each
        /// filter, with filters in list order. Nothing is sent when no data is assigned.
        /// </summary>
        private void Btn_save_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (InAfcMixerData == null)
                return;
            for (int i = 0; i < InAfcMixerData.EQFilter.Count; i++)
            {
                VertexCollection.SendValueToDevice(InAfcMixerData.EQFilter[i].Gain);
                VertexCollection.SendValueToDevice(InAfcMixerData.EQFilter[i].Freq);
                VertexCollection.SendValueToDevice(InAfcMixerData.EQFilter[i].QValue);
                VertexCollection.SendValueToDevice(InAfcMixerData.EQFilter[i].FType);
            }
        }

        /// <summary>
        /// Resets filters from last to first. With 5 filters, i = 0 touches index 4 and i = 4
        /// touches index 0. Each filter gets Gain 0 and Freq 20. The thread sleeps 10 ms after each
        /// write, so this handler blocks the UI thread for 20 ms per filter (100 ms for 5). QValue
        /// and FType are left unchanged.
        /// </summary>
        private void Btn_clear_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (InAfcMixerData != null)
            {
                for (int i = 0; i < InAfcMixerData.EQFilter.Count; i++)
                {
                    InAfcMixerData.EQFilter[InAfcMixerData.EQFilter.Count - 1 - i].Gain.Value = 0;
                    System.Threading.Thread.Sleep(10);
                    InAfcMixerData.EQFilter[InAfcMixerData.EQFilter.Count - 1 - i].Freq.Value = 20;
                    System.Threading.Thread.Sleep(10);
                }
            }
        }
        /// <summary>
        /// Writes the box value into DecTime through Convert.ToInt16. A fractional value is rounded
        /// to an integer, and a value outside the short range throws OverflowException.
        /// </summary>
        private void Txt_moveFreq_ValueChanged(object sender, EventArgs e)
        {
            InAfcMixerData.DecTime.Value = Convert.ToInt16(txt_moveFreq.Value);
        }

        /// <summary>
        /// Uses the same Int16 conversion as the DecTime handler, but writes into Threshold.
        /// </summary>
        private void Txt_threshold_ValueChanged(object sender, EventArgs e)
        {
            InAfcMixerData.Threshold.Value = Convert.ToInt16(txt_threshold.Value);
        }

        /// <summary>
        /// The row comes from the Tag set in init, and the selected index picks the FType through
        /// _modeData. For example, selecting index 2 in row 3 sets EQFilter[3].FType to 32. The
        /// handler expects SelectedIndex to be 0, 1 or 2.
        /// </summary>
        private void AFCView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox comboBox = (ComboBox)sender;
            int selTag = int.Parse(comboBox.Tag.ToString());
            InAfcMixerData.EQFilter[selTag].FType.Value = _modeData[comboBox.SelectedIndex];
        }

        /// <summary>
        /// Shared by all 48 row text boxes. The row comes from Tag, and the column from whichever
        /// list holds the box. Freq is converted to UInt16, and Gain and QValue to Int32. These
        /// match the types EQ_PropertyChanged unboxes them as.
        /// </summary>
        private void AFCView_ValueChanged(object sender, EventArgs e)
        {
            customTextBox txtBox = (customTextBox)sender;
            int selTag = int.Parse(txtBox.Tag.ToString());
            if (txtFreqs.Contains(txtBox))//Freq
                InAfcMixerData.EQFilter[selTag].Freq.Value = Convert.ToUInt16(txtBox.Value);            
            else if (txtGains.Contains(txtBox))//Gain
                InAfcMixerData.EQFilter[selTag].Gain.Value = Convert.ToInt32(txtBox.Value);
            else if (txtBWs.Contains(txtBox))//Bw Qvalue
                InAfcMixerData.EQFilter[selTag].QValue.Value = Convert.ToInt32(txtBox.Value);
        }

        /// <summary>
        /// The data object shown, null until ViewData is assigned. Save, clear and
        /// IsOutButtonEnabledd check it for null, while the other handlers expect it to be set.
        /// </summary>
        public InAfcMixerViewData InAfcMixerData { get; set; }

        /// <summary>
        /// The setter detaches every handler from the old data object first, so the replaced object
        /// no longer calls into this view. Assigning null leaves the view with no data and skips
        /// the refresh. A value of another IViewData type fails the cast.
        /// </summary>
        public override IViewData ViewData
        {
            get { return InAfcMixerData; }
            set
            {
                if (InAfcMixerData != null)
                    UnRegisterHandle();
                InAfcMixerData = (InAfcMixerViewData)value;
                if (InAfcMixerData != null)
                    UpdataParamer();
            }
        }

        /// <summary>
        /// Handlers are removed before they are added, so calling this more than once never
        /// subscribes the same handler twice. UpdataView fills layout and EQ rows, then
        /// SetValueChanged binds the routing buttons and recomputes enabled states.
        /// </summary>
        public override void UpdataParamer()
        {
            UnRegisterHandle();
            RegisterHandle();
            UpdataView();
            SetValueChanged();
        }

        /// <summary>
        /// Null entries in the mixer arrays are skipped. EQ filter values are detached here even
        /// though RegisterHandle does not attach them, because UpdataView attaches
        /// EQ_PropertyChanged separately. Removing a handler that is not attached has no effect.
        /// </summary>
        public void UnRegisterHandle()
        {
            for (int i = 0; i < InAfcMixerData.MixerValues.Length; i++)
            {
                if (InAfcMixerData.MixerValues[i] != null)
                    InAfcMixerData.MixerValues[i].PropertyChanged -= Value_PropertyChanged;
            }
            for (int i = 0; i < InAfcMixerData.LocalOutMixerValues.Length; i++)
            {
                if (InAfcMixerData.LocalOutMixerValues[i] != null)
                    InAfcMixerData.LocalOutMixerValues[i].PropertyChanged -= Value_PropertyChanged;
            }
            for (int i = 0; i < InAfcMixerData.DanteMixerValues.Length; i++)
            {
                if (InAfcMixerData.DanteMixerValues[i] != null)
                    InAfcMixerData.DanteMixerValues[i].PropertyChanged -= Value_PropertyChanged;
            }
            for (int i = 0; i < InAfcMixerData.DanteOutMixerValues.Length; i++)
            {
                if (InAfcMixerData.DanteOutMixerValues[i] != null)
                    InAfcMixerData.DanteOutMixerValues[i].PropertyChanged -= Value_PropertyChanged;
            }
            for (int i = 0; i < InAfcMixerData.EQFilter.Count; i++)
            {
                InAfcMixerData.EQFilter[i].Gain.PropertyChanged -= EQ_PropertyChanged;
                InAfcMixerData.EQFilter[i].Freq.PropertyChanged -= EQ_PropertyChanged;
                InAfcMixerData.EQFilter[i].QValue.PropertyChanged -= EQ_PropertyChanged;
            }
        }

        /// <summary>
        /// Attaches Value_PropertyChanged to each non-null routing value. After that, any routing
        /// change rebinds all buttons and recomputes which outputs are enabled.
        /// </summary>
        public void RegisterHandle()
        {
            for (int i = 0; i < InAfcMixerData.MixerValues.Length; i++)
            {
                if (InAfcMixerData.MixerValues[i] != null)
                    InAfcMixerData.MixerValues[i].PropertyChanged += Value_PropertyChanged;
            }
            for (int i = 0; i < InAfcMixerData.LocalOutMixerValues.Length; i++)
            {
                if (InAfcMixerData.LocalOutMixerValues[i] != null)
                    InAfcMixerData.LocalOutMixerValues[i].PropertyChanged += Value_PropertyChanged;
            }
            for (int i = 0; i < InAfcMixerData.DanteMixerValues.Length; i++)
            {
                if (InAfcMixerData.DanteMixerValues[i] != null)
                    InAfcMixerData.DanteMixerValues[i].PropertyChanged += Value_PropertyChanged;
            }
            for (int i = 0; i < InAfcMixerData.DanteOutMixerValues.Length; i++)
            {
                if (InAfcMixerData.DanteOutMixerValues[i] != null)
                    InAfcMixerData.DanteOutMixerValues[i].PropertyChanged += Value_PropertyChanged;
            }
        }

        private void Value_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            SetValueChanged();
        }
        /// <summary>
        /// Indexes 0 to 15 of all four arrays, so each array needs at least 16 entries even when
        /// fewer channels are visible. Each button's Value receives the model object itself, not a
        /// copy of its state.
        /// </summary>
        public override void SetValueChanged()
        {
            for (int i = 0; i < 16; i++)
            {
                localInputs[i].Value = InAfcMixerData.MixerValues[i];
                localOutputs[i].Value = InAfcMixerData.LocalOutMixerValues[i];
                danteInputs[i].Value = InAfcMixerData.DanteMixerValues[i];
                danteOutputs[i].Value = InAfcMixerData.DanteOutMixerValues[i];
            }
            chk_usb.Value = InAfcMixerData.UsbMixerValue;
            IsOutButtonEnabledd();
        }

        /// <summary>
        /// Layout depends on SysConfig.IsDisplayAMAFCANSAECToMixer. When true, the local column,
        /// USB button and second Dante column are hidden and MinWidth is one column. When false,
        /// MinWidth is two columns, so a column width of 200 gives MinWidth 400.
        /// </summary>
        private void UpdataView()
        {
            grid_local.Width = AfcAecAnsModeWid;
            this.MinWidth = AfcAecAnsModeWid * (SysConfig.IsDisplayAMAFCANSAECToMixer ? 1 : 2);
            grid_local.Visibility = SysConfig.IsDisplayAMAFCANSAECToMixer ? Visibility.Collapsed : Visibility.Visible;
            if (SysConfig.IsDisplayAMAFCANSAECToMixer)
            {
                chk_usb.Visibility = Visibility.Collapsed;
                grid_dante2.Visibility = Visibility.Collapsed;
            }
            else
            {
                // USB shows only when the module has USB and the app is not in TPS mode.
                chk_usb.Visibility = Tiger.bas.Configuration.BasicConfig.ModuleConfig.ModuleInfo.IsHaveUSB && !SysConfig.IsAppTPS ? Visibility.Visible : Visibility.Collapsed;
                grid_dante2.Visibility = Tiger.bas.Configuration.BasicConfig.ModuleConfig.ModuleInfo.IsHaveDoubleDsp ? Visibility.Visible : Visibility.Collapsed;
            }
            // The first Dante column follows IsHaveDoubleDsp in both layouts. The second Dante
            // column also requires the display flag to be false.
            grid_dante1.Visibility = Tiger.bas.Configuration.BasicConfig.ModuleConfig.ModuleInfo.IsHaveDoubleDsp ? Visibility.Visible : Visibility.Collapsed;

            grid_dante1.Width = AfcAecAnsModeWid;
            grid_dante2.Width = AfcAecAnsModeWid;
            if(IsShowAfcAlg)
                biquadsDiagram1.afcParamList = InAfcMixerData.EQFilter;
            // The diagram holds 5 band slots but counts 24 until it is given the band count, so
            // UpdateBand* would fail; the mixer view sets it the same way.
            if(IsShowAfcAlg)
                biquadsDiagram1.FilterNum = InAfcMixerData.EQFilter.Count;
            // Zero-based channel i is visible only when i is below the module's channel count. For
            // example, with InChnnNum 8, input buttons 1 to 8 show and 9 to 16 collapse.
            for (int i = 0; i < 16; i++)
            {
                localInputs[i].Visibility = i < Tiger.bas.Configuration.BasicConfig.ModuleConfig.ModuleInfo.InChnnNum ? Visibility.Visible : Visibility.Collapsed;
                localOutputs[i].Visibility = i < Tiger.bas.Configuration.BasicConfig.ModuleConfig.ModuleInfo.OutChnnNum ? Visibility.Visible : Visibility.Collapsed;

                danteInputs[i].Visibility = i < Tiger.bas.Configuration.BasicConfig.ModuleConfig.ModuleInfo.InDigitChnNum ? Visibility.Visible : Visibility.Collapsed;
                danteOutputs[i].Visibility = i < Tiger.bas.Configuration.BasicConfig.ModuleConfig.ModuleInfo.OutDigitChnNum ? Visibility.Visible : Visibility.Collapsed;
            }
            // Removing then adding each handler keeps exactly one subscription per value across
            // repeated refreshes. The three direct calls with null args push the current Gain,
            // Freq and QValue into the text boxes and the diagram without waiting for a change.
            if(IsShowAfcAlg)
                for (int i = 0; i < InAfcMixerData.EQFilter.Count; i++)
            {
                InAfcMixerData.EQFilter[i].Gain.PropertyChanged -= EQ_PropertyChanged;
                InAfcMixerData.EQFilter[i].Freq.PropertyChanged -= EQ_PropertyChanged;
                InAfcMixerData.EQFilter[i].QValue.PropertyChanged -= EQ_PropertyChanged;
                InAfcMixerData.EQFilter[i].Gain.PropertyChanged += EQ_PropertyChanged;
                InAfcMixerData.EQFilter[i].Freq.PropertyChanged += EQ_PropertyChanged;
                InAfcMixerData.EQFilter[i].QValue.PropertyChanged += EQ_PropertyChanged;
                EQ_PropertyChanged(InAfcMixerData.EQFilter[i].Gain,null);
                EQ_PropertyChanged(InAfcMixerData.EQFilter[i].Freq, null);
                EQ_PropertyChanged(InAfcMixerData.EQFilter[i].QValue, null);

                // Each box takes its limits from its own value's min and max, and the limits are
                // set before Value.
                txtFreqs[i].MaxValue = InAfcMixerData.EQFilter[i].Freq.max;
                txtFreqs[i].MinValue = InAfcMixerData.EQFilter[i].Freq.min;
                

                txtFreqs[i].Value = InAfcMixerData.EQFilter[i].Freq.Value;
                txtGains[i].MaxValue = InAfcMixerData.EQFilter[i].Gain.max;
                txtGains[i].MinValue = InAfcMixerData.EQFilter[i].Gain.min;
                txtGains[i].Value = InAfcMixerData.EQFilter[i].Gain.Value;
                
                txtBWs[i].MaxValue = InAfcMixerData.EQFilter[i].QValue.max;
                txtBWs[i].MinValue = InAfcMixerData.EQFilter[i].QValue.min;
                txtBWs[i].Value = InAfcMixerData.EQFilter[i].QValue.Value;
                
                // An FType that is not in _modeData selects index 0.
                coboxModes[i].SelectedIndex = GetFtypeIndex(InAfcMixerData.EQFilter[i].FType.Value);

            }
            if (IsShowAfcAlg)
            {
                txt_threshold.MaxValue = InAfcMixerData.Threshold.max;
                txt_threshold.MinValue = InAfcMixerData.Threshold.min;
                txt_threshold.Value = InAfcMixerData.Threshold.Value;

                txt_moveFreq.MaxValue = InAfcMixerData.DecTime.max;
                txt_moveFreq.MinValue = InAfcMixerData.DecTime.min;
                txt_moveFreq.Value = InAfcMixerData.DecTime.Value;
                chk_bypass.Value = InAfcMixerData.ByPass;
            }
            // Final width adds the extra columns for a double-DSP module and 1000 for the EQ
            // table. Example with column width 200, flag false, double DSP and IsShowAfcAlg false:
            // MinWidth is 400 and Width is 400 + 400 = 800.
            var count=SysConfig.IsDisplayAMAFCANSAECToMixer ? 1 : 2;
            this.Width = this.MinWidth + (Tiger.bas.Configuration.BasicConfig.ModuleConfig.ModuleInfo.IsHaveDoubleDsp ? AfcAecAnsModeWid * count : 0) + (IsShowAfcAlg?1000:0);
        }

        /// <summary>
        /// Linear search of _modeData: 16 gives 0, 0 gives 1 and 32 gives 2. Any other value falls
        /// back to 0, which maps to 16 if the selection is written back.
        /// </summary>
        private int GetFtypeIndex(short v)
        {
            for (int i = 0; i < _modeData.Length; i++)
            {
                if (_modeData[i].Equals(v))
                    return i;
            }
            return 0;
        }

        /// <summary>
        /// Finds the changed value by reference among each filter's Gain, Freq and QValue and stops
        /// at the first match. Gain and QValue are unboxed as int and passed to the diagram divided
        /// by 100, so a stored 350 becomes 3.5. Senders that are not INotifyValue are ignored.
        /// </summary>
        private void EQ_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (sender is INotifyValue)
            {
                INotifyValue n = sender as INotifyValue;
                for (int i = 0; i < InAfcMixerData.EQFilter.Count; i++)
                {
                    if (n == InAfcMixerData.EQFilter[i].Gain)
                    {
                        txtGains[i].Value = (int)n.Value;
                        biquadsDiagram1.UpdateBandGain(i,(int)n.Value/100f);
                        break;
                    }
                    else if (n == InAfcMixerData.EQFilter[i].Freq)
                    {
                        // Freq holds a ushort, which unboxes only as a ushort.
                        txtFreqs[i].Value = (ushort)n.Value;
                        // Frequency goes to the diagram unscaled, while gain and bandwidth are
                        // divided by 100.
                        biquadsDiagram1.UpdateBandFreq(i, (ushort)n.Value);
                        break;
                    }
                    else if (n == InAfcMixerData.EQFilter[i].QValue)
                    {
                        txtBWs[i].Value = (int)n.Value;
                        biquadsDiagram1.UpdateBandBW(i, (int)n.Value/100f);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// The title is re-read from the language table on every render and centred. For example,
        /// ActualWidth 400 and text width 100 place it at x = 150, vertically centred within
        /// TitleHeight. A 1-pixel border then outlines the whole control.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            TitleName = LanguageString.Language.StrAFC[LanguageString.Language.Code];
            var formattedText = DrawText(TitleName);
            drawingContext.DrawText(formattedText, new Point((this.ActualWidth - formattedText.Width) / 2, (TitleHeight - formattedText.Height) / 2));
            drawingContext.DrawRectangle(Brushes.Transparent, new Pen(unSelBorder, 1), new Rect(0, 0, this.ActualWidth, this.ActualHeight));
        }

        /// <summary>
        /// Outputs are enabled when any routed input is on: any of the first InChnnNum local
        /// inputs, any of the first InDigitChnNum Dante inputs (checked only when that count is
        /// nonzero), or the ducker or SPL value. GetRange needs each count to be no larger than its
        /// array's length.
        /// </summary>
        private void IsOutButtonEnabledd()
        {
            if (InAfcMixerData != null)
            {
                bool isDInNotAllOff = false;
                if (Tiger.bas.Configuration.BasicConfig.ModuleInfo.InDigitChnNum != 0)
                    isDInNotAllOff = InAfcMixerData.DanteMixerValues.ToList().GetRange(0, (int)Tiger.bas.Configuration.BasicConfig.ModuleInfo.InDigitChnNum).Exists(d => d.Value);
                bool isOut = InAfcMixerData.MixerValues.ToList().GetRange(0, (int)Tiger.bas.Configuration.BasicConfig.ModuleInfo.InChnnNum).Exists(d => d.Value) || isDInNotAllOff || (InAfcMixerData.DuckerMixerValues.Value )
                                || InAfcMixerData.SplMixerValues.Value;
                for (int i = 0; i < localOutputs.Count; i++)
                    localOutputs[i].IsEnabled = isOut;
                // With no input routed, IsSendToDevice is set on the current vertex, and the first
                // OutChnnNum local outputs are cleared through their bound model values. Dante
                // outputs and USB are only disabled, not cleared.
                if (!isOut)
                {
                    if (DevManager.CurrentVertex != null)
                        DevManager.CurrentVertex.IsSendToDevice = true;
                    for (int i = 0; i < Tiger.bas.Configuration.BasicConfig.ModuleInfo.OutChnnNum; i++)
                        localOutputs[i].Value.Value = false;
                }
                for (int i = 0; i < danteOutputs.Count; i++)
                    danteOutputs[i].IsEnabled = isOut;
                chk_usb.IsEnabled = isOut;
            }
        }

        /// <summary>
        /// Each string table is indexed by Language.Code, and unit suffixes are appended as fixed
        /// text. The bypass box shows the action string when checked and the bypass string when
        /// unchecked. TitleName is reset here too, and OnRender reads it again on the next render.
        /// </summary>
        public override void LanguageChanged()
        {
            TitleName = LanguageString.Language.StrAFC[LanguageString.Language.Code];
            lbl_local_input.Text = LanguageString.Language.StrLocalInput[LanguageString.Language.Code];
            lbl_local_output.Text = LanguageString.Language.StrLocalOutput[LanguageString.Language.Code];
            lbl_dante_input.Text = LanguageString.Language.StrDanteInput[LanguageString.Language.Code];
            lbl_dante_output.Text = LanguageString.Language.StrDanteOutput[LanguageString.Language.Code];
            chk_usb.Content=chk_usb.CheckedText = chk_usb.UnCheckedText = LanguageString.Language.StrRec[LanguageString.Language.Code];
            chk_bypass.Content = LanguageString.Language.StrBypass[LanguageString.Language.Code];
            chk_bypass.CheckedText = LanguageString.Language.StrAction[LanguageString.Language.Code];
            chk_bypass.UnCheckedText = LanguageString.Language.StrBypass[LanguageString.Language.Code];
            lbl_freq.Content = LanguageString.Language.StrFreq[LanguageString.Language.Code] + "(Hz)";
            lbl_gain.Content = LanguageString.Language.StrGain[LanguageString.Language.Code] + "(dB)";
            lbl_bw.Content = LanguageString.Language.StrOct[LanguageString.Language.Code] + "(Oct)";
            lbl_mode.Content = LanguageString.Language.StrMode[LanguageString.Language.Code];
            lbl_threshold.Content =LanguageString.Language.StrThreshold[LanguageString.Language.Code] + "(dB)";
            lbl_moveFreq.Content=LanguageString.Language.StrFreqSize[LanguageString.Language.Code];
            btn_clear.Content = LanguageString.Language.StrClear[LanguageString.Language.Code];
            btn_save.Content=LanguageString.Language.StrSave[LanguageString.Language.Code];            
        }
    }
}
