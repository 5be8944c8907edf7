/*
 * Code-behind for a panel of echo-cancellation routing toggles. It gathers six banks of 16 buttons
 * from the XAML and shows them against the per-channel mixer values of an AecViewData. Assigning
 * ViewData drops the handlers on the old data and stores the new one. If that data is not null, it
 * then registers handlers again, lays out the panel and pushes the values into the buttons. From
 * then on, any change to a watched mixer value refreshes the whole panel. That refresh also makes
 * local and remote input picks exclusive and enables the outputs only while something feeds them.
 * The two level combo boxes write back through fixed lookup tables.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Media;
using System.Windows.Media;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Tiger.bas.Configuration;
using VelteTor.Configuration;
using VelteTor.CustomControl;
using VelteTor.LanguageString;
using Tiger.bas.Manager;
using Tiger.bas.NetData;
using VelteTor.View.ViewData;

namespace VelteTor.View
{	
    /// <summary>
    /// AECView.xaml 的交互逻辑
    /// </summary>
    public partial class AECView : BaseView
    {
        /// <summary>
        /// Each bank holds 16 buttons in channel order. Index i of a bank is paired with index i of
        /// the matching AecData collection in SetValueChanged.
        /// </summary>
        private List<CheckedButton> localInputs;
        private List<CheckedButton> danteInputs;
        private List<CheckedButton> remoteInputs;
        private List<CheckedButton> remoteDanteInputs;

        private List<CheckedButton> localOutputs;
        private List<CheckedButton> danteOutputs;

        /// <summary>
        /// The AEC level combo's SelectedIndex indexes this table in both directions: index 1 is
        /// written as 300, and a stored 300 is shown as index 1. The list order must therefore
        /// match the combo's item order.
        /// </summary>
        private List<Int16> AecLevel = new List<short>() { 160, 300, 500 };
        /// <summary>
        /// The noise-suppression table works the same way for comboBox_ns_level: index 2 maps to
        /// 12, and a stored 12 maps back to index 2.
        /// </summary>
        private List<Int16> AecNsLevel = new List<short>() { 0, 6, 12, 18, 24, 30 };

        public AECView()
        {
            // init reads the named controls that InitializeComponent creates, so it has to run
            // second; before that those fields are still null.
            InitializeComponent();
            init();
        }

        void init()
        {
            localInputs = new List<CheckedButton>() {
                chk_local_inp1, 
                chk_local_inp2, 
                chk_local_inp3, 
                chk_local_inp4, 
                chk_local_inp5, 
                chk_local_inp6, 
                chk_local_inp7, 
                chk_local_inp8, 
                chk_local_inp9, 
                chk_local_inp10, 
                chk_local_inp11, 
                chk_local_inp12, 
                chk_local_inp13, 
                chk_local_inp14, 
                chk_local_inp15, 
                chk_local_inp16 
            };

            danteInputs = new List<CheckedButton>() {
                chk_dante_inp1, 
                chk_dante_inp2, 
                chk_dante_inp3, 
                chk_dante_inp4, 
                chk_dante_inp5, 
                chk_dante_inp6, 
                chk_dante_inp7, 
                chk_dante_inp8, 
                chk_dante_inp9, 
                chk_dante_inp10, 
                chk_dante_inp11, 
                chk_dante_inp12, 
                chk_dante_inp13, 
                chk_dante_inp14, 
                chk_dante_inp15, 
                chk_dante_inp16 
            };

            remoteInputs = new List<CheckedButton>() {
                chk_remote_inp1,
                chk_remote_inp2, 
                chk_remote_inp3, 
                chk_remote_inp4, 
                chk_remote_inp5, 
                chk_remote_inp6, 
                chk_remote_inp7, 
                chk_remote_inp8, 
                chk_remote_inp9, 
                chk_remote_inp10, 
                chk_remote_inp11, 
                chk_remote_inp12, 
                chk_remote_inp13, 
                chk_remote_inp14, 
                chk_remote_inp15, 
                chk_remote_inp16 
            };
            remoteDanteInputs = new List<CheckedButton>() {
                chk_remote_dante_inp1, 
                chk_remote_dante_inp2, 
                chk_remote_dante_inp3, 
                chk_remote_dante_inp4, 
                chk_remote_dante_inp5, 
                chk_remote_dante_inp6, 
                chk_remote_dante_inp7, 
                chk_remote_dante_inp8, 
                chk_remote_dante_inp9, 
                chk_remote_dante_inp10, 
                chk_remote_dante_inp11, 
                chk_remote_dante_inp12, 
                chk_remote_dante_inp13, 
                chk_remote_dante_inp14, 
                chk_remote_dante_inp15, 
                chk_remote_dante_inp16 
            };

            localOutputs = new List<CheckedButton>() {
                chk_local_outp1,
                chk_local_outp2, 
                chk_local_outp3, 
                chk_local_outp4, 
                chk_local_outp5, 
                chk_local_outp6, 
                chk_local_outp7, 
                chk_local_outp8, 
                chk_local_outp9, 
                chk_local_outp10, 
                chk_local_outp11, 
                chk_local_outp12, 
                chk_local_outp13, 
                chk_local_outp14, 
                chk_local_outp15, 
                chk_local_outp16
            };

            danteOutputs = new List<CheckedButton>() {
                chk_dante_outp1,
                chk_dante_outp2, 
                chk_dante_outp3, 
                chk_dante_outp4, 
                chk_dante_outp5, 
                chk_dante_outp6, 
                chk_dante_outp7, 
                chk_dante_outp8, 
                chk_dante_outp9, 
                chk_dante_outp10, 
                chk_dante_outp11, 
                chk_dante_outp12, 
                chk_dante_outp13, 
                chk_dante_outp14, 
                chk_dante_outp15, 
                chk_dante_outp16
            };

            // The loop bound comes from danteOutputs, but it indexes all six banks. This works
            // only because every bank has exactly 16 buttons. Each button shows its 1-based
            // channel number whether it is checked or not.
            for (int p = 0; p < danteOutputs.Count; p++)
            {
                localInputs[p].Content = (p + 1).ToString();
                localInputs[p].CheckedText = (p + 1).ToString();
                localInputs[p].UnCheckedText = (p + 1).ToString();

                localOutputs[p].Content = (p + 1).ToString();
                localOutputs[p].CheckedText = (p + 1).ToString();
                localOutputs[p].UnCheckedText = (p + 1).ToString();

                danteInputs[p].Content = (p + 1).ToString();
                danteInputs[p].CheckedText = (p + 1).ToString();
                danteInputs[p].UnCheckedText = (p + 1).ToString();

                danteOutputs[p].Content = (p + 1).ToString();
                danteOutputs[p].CheckedText = (p + 1).ToString();
                danteOutputs[p].UnCheckedText = (p + 1).ToString();

                remoteInputs[p].Content = (p + 1).ToString();
                remoteInputs[p].CheckedText = (p + 1).ToString();
                remoteInputs[p].UnCheckedText = (p + 1).ToString();

                remoteDanteInputs[p].Content = (p + 1).ToString();
                remoteDanteInputs[p].CheckedText = (p + 1).ToString();
                remoteDanteInputs[p].UnCheckedText = (p + 1).ToString();

                // A new brush is built for each button, and every bank uses the same checked
                // color.
                localInputs[p].CheckedColor = new SolidColorBrush(
                    (Color)ColorConverter.ConvertFromString("#FF8080"));
                localOutputs[p].CheckedColor = new SolidColorBrush(
                    (Color)ColorConverter.ConvertFromString("#FF8080"));
                danteInputs[p].CheckedColor = new SolidColorBrush(
                    (Color)ColorConverter.ConvertFromString("#FF8080"));
                danteOutputs[p].CheckedColor = new SolidColorBrush(
                    (Color)ColorConverter.ConvertFromString("#FF8080"));
                remoteInputs[p].CheckedColor = new SolidColorBrush(
                    (Color)ColorConverter.ConvertFromString("#FF8080"));
                remoteDanteInputs[p].CheckedColor = new SolidColorBrush(
                    (Color)ColorConverter.ConvertFromString("#FF8080"));
            }

            // Both combo boxes share one handler, which tells them apart by comparing the sender.
            comboBox_level.SelectionChanged += new SelectionChangedEventHandler(ComboBox_level_SelectionChanged);
            comboBox_ns_level.SelectionChanged += new SelectionChangedEventHandler(ComboBox_level_SelectionChanged);
        }


        /// <summary>
        /// A selection is turned into a stored value by indexing the matching table with
        /// SelectedIndex. A SelectedIndex of -1 would make that indexing throw. SetValueChanged
        /// also sets SelectedIndex, so a stored value that is not in the table shows as index 0. If
        /// that changes the index, this handler writes the first table value back. For example, a
        /// stored AEC level of 250 becomes index 0, and so 160.
        /// </summary>
        private void ComboBox_level_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboxBase box = (ComboxBase)sender;
            if (box.Equals(comboBox_level))
                AecData.AecLevel.Value = AecLevel[box.SelectedIndex];
            else
                AecData.AecNsLevel.Value = AecNsLevel[box.SelectedIndex];
        }

        #region Property
        /// <summary>
        /// Setting this property directly skips handler management. Only the ViewData setter
        /// unsubscribes from the previous data first.
        /// </summary>
        public AecViewData AecData
        {
            get;
            set;

        }
        public override IViewData ViewData
        {
            get
            {
                return AecData;

            }
            set
            {
                // The old data's items must stop calling Value_PropertyChanged before the
                // reference is replaced. After the swap they can no longer be reached to
                // unsubscribe.
                UnRegisterHandle();
                AecData = (AecViewData)value;
                // A null assignment leaves the controls showing whatever they last displayed.
                if (AecData != null)
                    UpdataParamer();
            }
        }
        #endregion
        #region method
        /// <summary>
        /// Unsubscribing before subscribing keeps exactly one handler on each item, even when this
        /// runs more than once for the same data. Layout comes before values, so the visibility and
        /// enablement are set on controls that are already arranged. SetValueChanged dereferences
        /// AecData without a null check.
        /// </summary>
        public override void UpdataParamer()
        {
            UnRegisterHandle();
            RegisterHandle();
            UpdataView();
            SetValueChanged();
        }

        /// <summary>
        /// Removal works with a new delegate because delegates compare equal by target and method.
        /// Null entries in any collection are skipped, matching what RegisterHandle attaches.
        /// </summary>
        public void UnRegisterHandle()
        {

            if (AecData != null)
            {
                var locals = from o in AecData.LocalMixerValues
                             where (o != null)
                             select o;
                foreach (var item in locals)
                {
                    item.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(Value_PropertyChanged);
                }
                var remote = from o in AecData.RemoteMixerValues
                             where (o != null)
                             select o;
                foreach (var item in remote)
                {
                    item.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(Value_PropertyChanged);
                }
                var danteMixerValue = from o in AecData.DanteMixerValues
                                      where (o != null)
                                      select o;
                foreach (var item in danteMixerValue)
                {
                    item.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(Value_PropertyChanged);
                }
                var danteRemoteMixerValues = from o in AecData.DanteRemoteMixerValues
                                             where (o != null)
                                             select o;
                foreach (var item in danteRemoteMixerValues)
                {
                    item.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(Value_PropertyChanged);
                }
                var localOutMixerValues = from o in AecData.LocalOutMixerValues
                                          where (o != null)
                                          select o;
                foreach (var item in localOutMixerValues)
                {
                    item.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(Value_PropertyChanged);
                }
                var danteOutMixerValues = from o in AecData.DanteOutMixerValues
                                          where (o != null)
                                          select o;
                foreach (var item in danteOutMixerValues)
                {
                    item.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(Value_PropertyChanged);
                }
            }
        }
        /// <summary>
        /// Only the six per-channel collections are watched here. Changes to UsbMixerValue, the
        /// level values, DuckerMixerValues or SplMixerValues do not trigger a refresh through this
        /// path.
        /// </summary>
        public void RegisterHandle()
        {

            if (AecData != null)
            {
                var locals = from o in AecData.LocalMixerValues
                             where (o != null)
                             select o;
                foreach (var item in locals)
                {
                    item.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(Value_PropertyChanged);
                }
                var remote = from o in AecData.RemoteMixerValues
                             where (o != null)
                             select o;
                foreach (var item in remote)
                {
                    item.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(Value_PropertyChanged);
                }
                var danteMixerValue = from o in AecData.DanteMixerValues
                                      where (o != null)
                                      select o;
                foreach (var item in danteMixerValue)
                {
                    item.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(Value_PropertyChanged);
                }
                var danteRemoteMixerValues = from o in AecData.DanteRemoteMixerValues
                                             where (o != null)
                                             select o;
                foreach (var item in danteRemoteMixerValues)
                {
                    item.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(Value_PropertyChanged);
                }
                var localOutMixerValues = from o in AecData.LocalOutMixerValues
                                          where (o != null)
                                          select o;
                foreach (var item in localOutMixerValues)
                {
                    item.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(Value_PropertyChanged);
                }
                var danteOutMixerValues = from o in AecData.DanteOutMixerValues
                                          where (o != null)
                                          select o;
                foreach (var item in danteOutMixerValues)
                {
                    item.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(Value_PropertyChanged);
                }
            }

        }
        /// <summary>
        /// Any property change on any watched item rebuilds the whole panel rather than just the
        /// affected button.
        /// </summary>
        void Value_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            SetValueChanged();
        }


        /// <summary>
        /// The loop always runs 16 times, so every AecData collection used here needs at least 16
        /// entries. The ordering matters: the combos are synced before the exclusivity rule, and
        /// that rule clears values before the output check reads them.
        /// </summary>
        public override void SetValueChanged()
        {
            for (int i = 0; i < 16; i++)
            {
                // The button receives the mixer value object itself. IsOutButtonEnabledd later
                // changes the underlying state through Value.Value.
                localInputs[i].Value = AecData.LocalMixerValues[i];
                danteInputs[i].Value = AecData.DanteMixerValues[i];
                remoteInputs[i].Value = AecData.RemoteMixerValues[i];
                remoteDanteInputs[i].Value = AecData.DanteRemoteMixerValues[i];
                localOutputs[i].Value = AecData.LocalOutMixerValues[i];
                danteOutputs[i].Value = AecData.DanteOutMixerValues[i];
            }

            chk_usb.Value = AecData.UsbMixerValue;

            comboBox_level.SelectedIndex = GetAecLevelIndex(AecData.AecLevel.Value, AecLevel);
            comboBox_ns_level.SelectedIndex = GetAecLevelIndex(AecData.AecNsLevel.Value, AecNsLevel);
            IsMyCheckButtonApEnable();
            IsOutButtonEnabledd();
        }

        /// <summary>
        /// This does a linear search for the first entry equal to value and falls back to 0 when
        /// none match. For example, 18 in AecNsLevel gives 3, and 7 gives 0.
        /// </summary>
        private int GetAecLevelIndex(Int16 value, List<Int16> lst)
        {
            for (int i = 0; i < lst.Count; i++)
            {
                if (lst[i].Equals(value))
                    return i;
            }
            return 0;
        }
        /// <summary>
        /// 设定输出选择有效性
        /// </summary>
        /// 
        private void IsOutButtonEnabledd()
        {
            // Outputs are usable when at least one source is checked: a visible local input among
            // the first InChnnNum, or one of the first InDigitChnNum Dante inputs. The ducker or
            // SPL flag also counts. For example, with InChnnNum 8, a checked local input at index
            // 10 is not counted. GetRange throws if either count exceeds the collection's size.
            if (AecData != null)
            {
                bool anyDantMixerValueIsChecked = false;
                // Dante inputs are considered only when InChnnNum is nonzero. Otherwise
                // anyDantMixerValueIsChecked stays false.
                if (BasicConfig.ModuleInfo.InChnnNum != 0)
                {
                    anyDantMixerValueIsChecked = AecData.DanteMixerValues.ToList().GetRange(0, (int)BasicConfig.ModuleInfo.InDigitChnNum).Exists((d) => d.Value);
                }
                bool ok = ((AecData.LocalMixerValues.ToList().GetRange(0, (int)BasicConfig.ModuleInfo.InChnnNum).Exists((d) => d.Value) || anyDantMixerValueIsChecked ||AecData.DuckerMixerValues.Value) || AecData.SplMixerValues.Value);

                for (int i = 0; i < localOutputs.Count; i++)
                {
                    localOutputs[i].IsEnabled = ok;
                }

                for (int i = 0; i < danteOutputs.Count; i++)
                {
                    danteOutputs[i].IsEnabled = ok;
                }
                // When nothing feeds the outputs, the current vertex is flagged with
                // IsSendToDevice if there is one. Then the first OutChnnNum local output values
                // are cleared. The Dante output values are left unchanged here, though their
                // buttons are disabled.
                if (!ok)
                {

                    if (DevManager.CurrentVertex != null)
                        DevManager.CurrentVertex.IsSendToDevice = true;
                    for (uint i = 0; i < BasicConfig.ModuleInfo.OutChnnNum; i++)
                    {

                        localOutputs[(int)i].Value.Value = false;
                    }
                }
                // The USB button follows the same enable rule as the output banks.
                chk_usb.IsEnabled = ok;
            }
        }

        private void IsMyCheckButtonApEnable()
        {
            // For each input channel, a local pick and a remote pick exclude each other. If both
            // are checked, the local one wins and the remote value is cleared. A checked side's
            // own button is not re-enabled here, but it was never disabled by this method either.
            // Once both sides are unchecked, both buttons are enabled again.
            for (int i = 0; i < BasicConfig.ModuleConfig.ModuleInfo.InChnnNum; i++)
            {
                bool localChecked = AecData.LocalMixerValues[i].Value;
                bool remoteChecked = AecData.RemoteMixerValues[i].Value;
                if (localChecked || remoteChecked)
                {
                    if (localChecked)
                    {
                        AecData.RemoteMixerValues[i].Value = false;
                        remoteInputs[i].IsEnabled = false;
                    }
                    else
                    {
                        AecData.LocalMixerValues[i].Value = false;
                        localInputs[i].IsEnabled = false;
                    }
                }
                else
                {
                    remoteInputs[i].IsEnabled = true;
                    localInputs[i].IsEnabled = true;
                }
            }
        }

        private void UpdataView()
        {
            // Every column grid gets the same width, AfcAecAnsModeWid, which the size formulas
            // below depend on.
            grid_local.Width = AfcAecAnsModeWid;
            grid_dante1.Width = AfcAecAnsModeWid;
            grid_dante2.Width = AfcAecAnsModeWid;
            grid_dante3.Width = AfcAecAnsModeWid;
            grid_dante1.Visibility = BasicConfig.ModuleConfig.ModuleInfo.IsHaveDoubleDsp ? Visibility.Visible : Visibility.Collapsed;

            grid_dante2.Visibility = BasicConfig.ModuleConfig.ModuleInfo.IsHaveDoubleDsp ? Visibility.Visible : Visibility.Collapsed;
            // With IsDisplayAMAFCANSAECToMixer set, the local column, the third Dante column and
            // the USB button are hidden. The minimum then covers three columns instead of four.
            grid_local.Visibility = DeviceConfig.SysConfig.IsDisplayAMAFCANSAECToMixer ? Visibility.Collapsed : Visibility.Visible;
            this.MinWidth = AfcAecAnsModeWid * (DeviceConfig.SysConfig.IsDisplayAMAFCANSAECToMixer ? 3 : 4);
            if (DeviceConfig.SysConfig.IsDisplayAMAFCANSAECToMixer)
            {
                grid_dante3.Visibility = Visibility.Collapsed;
                chk_usb.Visibility = Visibility.Collapsed;
            }
            else
            {
                // Without that flag, the third Dante column still needs double DSP. The USB button
                // needs USB hardware and must not be in TPS mode.
                grid_dante3.Visibility = BasicConfig.ModuleConfig.ModuleInfo.IsHaveDoubleDsp ? Visibility.Visible : Visibility.Collapsed;
                chk_usb.Visibility = BasicConfig.ModuleConfig.ModuleInfo.IsHaveUSB && !DeviceConfig.SysConfig.IsAppTPS ? Visibility.Visible : Visibility.Collapsed;

            }
            // A channel button is visible only while its index is below the matching count. Remote
            // inputs follow InDigitChnNum, and remote Dante inputs follow OutDigitChnNum.
            for (int i = 0; i < 16; i++)
            {
                localInputs[i].Visibility = i < BasicConfig.ModuleConfig.ModuleInfo.InChnnNum ? Visibility.Visible : Visibility.Collapsed;
                localOutputs[i].Visibility = i < BasicConfig.ModuleConfig.ModuleInfo.OutChnnNum ? Visibility.Visible : Visibility.Collapsed;
                danteInputs[i].Visibility = i < BasicConfig.ModuleConfig.ModuleInfo.InDigitChnNum ? Visibility.Visible : Visibility.Collapsed;
                danteOutputs[i].Visibility = i < BasicConfig.ModuleConfig.ModuleInfo.OutDigitChnNum ? Visibility.Visible : Visibility.Collapsed;

                remoteInputs[i].Visibility = i < BasicConfig.ModuleConfig.ModuleInfo.InDigitChnNum ? Visibility.Visible : Visibility.Collapsed;
                remoteDanteInputs[i].Visibility = i < BasicConfig.ModuleConfig.ModuleInfo.OutDigitChnNum ? Visibility.Visible : Visibility.Collapsed;

            }
            // Double DSP adds two or three extra columns beyond MinWidth. For example, with a
            // column width of 100, the flag off and double DSP present: MinWidth is 400 and Width
            // is 400 + 300 = 700. With the flag on, they are 300 and 300 + 200 = 500.
            int deltCount = DeviceConfig.SysConfig.IsDisplayAMAFCANSAECToMixer ? 2 : 3;
            this.Width = MinWidth + (BasicConfig.ModuleConfig.ModuleInfo.IsHaveDoubleDsp ? AfcAecAnsModeWid * deltCount : 0);

        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            // The title is re-read from the current language code on every render, so a language
            // switch shows up on the next redraw.
            TitleName = LanguageString.Language.StrAEC[LanguageString.Language.Code];
            FormattedText t = DrawText(TitleName);
            // The title is centred horizontally across the full width and vertically within the
            // TitleHeight strip. A 1-pixel border is then drawn around the whole panel.
            drawingContext.DrawText(t, new Point((ActualWidth - t.Width) / 2, (TitleHeight - t.Height) / 2));
            drawingContext.DrawRectangle(Brushes.Transparent, new Pen(unSelBorder, 1), new Rect(0, 0, ActualWidth, ActualHeight));
        }
        /// <summary>
        /// Every label is looked up by the current Language.Code, so each string table needs an
        /// entry for that code. The USB button shows the same text whether it is checked or not.
        /// </summary>
        public override void LanguageChanged()
        {
            TitleName = LanguageString.Language.StrAEC[LanguageString.Language.Code];
            lbl_local_input.Text = LanguageString.Language.StrLocalInput[LanguageString.Language.Code];
            lbl_local_output.Text = LanguageString.Language.StrLocalOutput[LanguageString.Language.Code];
            lbl_dante_input.Text = LanguageString.Language.StrDanteInput[LanguageString.Language.Code];
            lbl_dante_output.Text = LanguageString.Language.StrDanteOutput[LanguageString.Language.Code];
            chk_usb.Content = LanguageString.Language.StrRec[LanguageString.Language.Code];
            chk_usb.CheckedText = LanguageString.Language.StrRec[LanguageString.Language.Code];
            chk_usb.UnCheckedText = LanguageString.Language.StrRec[LanguageString.Language.Code];
            lbl_remote_input.Text = LanguageString.Language.StrRemoteInput[LanguageString.Language.Code];
            lbl_dante_remote_input.Text = LanguageString.Language.StrDanteRemoteInput[LanguageString.Language.Code];
            lbl_aec_level.Text = LanguageString.Language.StrAECLevel[LanguageString.Language.Code];
            lbl_ans_level.Text = LanguageString.Language.StrANSLevel[LanguageString.Language.Code];
            item_small.Content = LanguageString.Language.StrSmallRoom[LanguageString.Language.Code];
            item_medium.Content = LanguageString.Language.StrMidRoom[LanguageString.Language.Code];
            item_large.Content = LanguageString.Language.StrBigRoom[LanguageString.Language.Code];
            item_close.Content = LanguageString.Language.StrAnsClose[LanguageString.Language.Code];
            item_weaker.Content = LanguageString.Language.StrWeaker[LanguageString.Language.Code];
            item_weak.Content = LanguageString.Language.StrWeak[LanguageString.Language.Code];
            item_strong.Content = LanguageString.Language.StrStrong[LanguageString.Language.Code];
            item_stronger.Content = LanguageString.Language.StrStronger[LanguageString.Language.Code];
            item_strongest.Content = LanguageString.Language.StrStrongest[LanguageString.Language.Code];
        }
        #endregion
    }
}
