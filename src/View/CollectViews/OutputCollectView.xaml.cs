/*
 * Hosts a horizontally scrolling row of output-channel strips, one OutputView per analog and
 * digital output, and keeps seven summary switches (mute, tips, invert, limiter, crossover,
 * equalizer and delay bypass) in step with the per-channel values. InitChnnView builds the strips
 * from device config and ViewDataService data, then refreshes the summaries and the layout. A
 * channel change recomputes its summary in ChnnQuickValue_PropertyChanged; a summary change is
 * copied to every channel by QuickValue_PropertyChanged only while isAllChanged is set, and that
 * flag also makes channel handlers ignore the copy. Mouse and keyboard handlers drag-scroll the
 * row, move faders, select a strip and forward copy and paste.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using Tiger.bas.Configuration;
using Tiger.bas.Manager;
using Tiger.bas.NetData;
using VelteTor.Core;
using VelteTor.CustomControl;
using VelteTor.Service;
using VelteTor.View.ViewData;

namespace VelteTor.View.CollectViews
{
	public partial class OutputCollectView : UserControl
	{
		/// <summary>
		/// Cursor position in scrollView at the last mouse press; with hoff it is the start point
		/// for drag-scrolling in ScrollViewer_PreviewMouseMove.
		/// </summary>
		private Point CurrCursonPoint;

		public event EventHandler ShowLeftRightBtnEvent;

		public event EventHandler CopyEvent;

		public event EventHandler PasteEvent;

		public event EventHandler QucikValueChanged;

		public event EventHandler ChnnSelected;

		/// <summary>
		/// Meter images built once in the constructor and shared by every strip through BtmSource.
		/// </summary>
		private Dictionary<int, BitmapSource> btmSource { get; set; }

		/// <summary>
		/// When true, the next summary change is copied to all channels and channel-change handlers
		/// skip their recompute; QuickValue_PropertyChanged clears it again. Set it just before
		/// assigning a summary value.
		/// </summary>
		public bool isAllChanged = false;

		public NotifyValue<bool> Mute = new NotifyValue<bool>(false);

		public NotifyValue<bool> ShowTip = new NotifyValue<bool>(false);

		/// <summary>
		/// The bypass summaries are inverted: true means at least one channel is not bypassed.
		/// </summary>
		public NotifyValue<bool> DelayBypass = new NotifyValue<bool>(true);

		public NotifyValue<bool> XoverBypass = new NotifyValue<bool>(true);

		public NotifyValue<bool> EqualizerBypass = new NotifyValue<bool>(true);

		public NotifyValue<bool> InvertDisable = new NotifyValue<bool>(false);

		public NotifyValue<bool> LimitBypass = new NotifyValue<bool>(true);

		/// <summary>
		/// Inclusive range of Dante channel indexes used by IsDanteChnn when the device has Dante
		/// but no second DSP.
		/// </summary>
		private readonly int _danteEndIndex = 15;

		private readonly int _danteStartIndex = 8;

		public List<OutputView> OutputViewLists = new List<OutputView>();

		/// <summary>
		/// Horizontal offset of scrollView at the last mouse press.
		/// </summary>
		private double hoff = 1.0;

		/// <summary>
		/// Offset step in device-independent units for one mouse-wheel notch.
		/// </summary>
		private double moveWidth = 20.0;

		public OutputCollectView()
		{

			InitializeComponent();
			scrollView.PreviewKeyDown += new KeyEventHandler(ScrollView_PreviewKeyDown);
			DevManager.DeviceLogoff += new EventHandler<NetEventArgs>(DevManager_DeviceLogoff);
            // OutMeterConf is a comma-separated list of integers; after sorting, the largest and
            // smallest go to SetMeterSource. For example "-60,0,-30" sorts to -60,-30,0, giving 0
            // and -60. Any entry that is not an integer makes int.Parse throw, and an empty list
            // leaves no element to index.
            string[] array = VelteTor.Configuration.DeviceConfig.SysConfig.OutMeterConf.ToString().Split(new char[]
			{
				','
			});
			List<int> list = new List<int>();
			for (int i = 0; i < array.Length; i++)
			{
				list.Add(int.Parse(array[i]));
			}
			list.Sort();
			btmSource = BaseView.SetMeterSource(list[list.Count - 1], list[0], true);
		}

		public void InitChnnView()
		{
            // MainColor and SelectedColor are "r,g,b" strings, used for the unselected and
            // selected strip borders; each part must parse as a byte (0 to 255).
            string[] array = VelteTor.Configuration.DeviceConfig.SysConfig.MainColor.ToString().Split(new char[]
			{
				','
			});
            string[] array2 = VelteTor.Configuration.DeviceConfig.SysConfig.SelectedColor.ToString().Split(new char[]
			{
				','
			});
			// Old strips drop their event subscriptions before removal, so a rebuilt view leaves
			// no handlers on data objects that outlive it.
			if (this.OutputViewLists.Count > 0)
			{
				foreach (OutputView current in this.OutputViewLists)
				{
					if (current.ViewData != null)
					{
						current.UnRegisterEvent();
					}
				}
			}
			this.pnl_list.Children.Clear();
			this.OutputViewLists.Clear();
            // Background colour of every strip, in the same "r,g,b" form.
            string[] array3 = VelteTor.Configuration.DeviceConfig.SysConfig.OutViewColor.ToString().Split(new char[]
			{
				','
			});
			// One strip per output channel, analog and digital.
			for (int i = 0; i < BasicConfig.ModuleInfo.OutChnnNum + BasicConfig.ModuleInfo.OutDigitChnNum; i++)
			{
				OutputView outputView = new OutputView();
				outputView.unSelBorder = new SolidColorBrush(Color.FromArgb(255, byte.Parse(array[0].ToString()), byte.Parse(array[1]), byte.Parse(array[2])));
				outputView.SelBorder = new SolidColorBrush(Color.FromArgb(255, byte.Parse(array2[0].ToString()), byte.Parse(array2[1]), byte.Parse(array2[2])));
				outputView.Margin = new Thickness(2.0, 0.0, 2.0, 0.0);
				outputView.FlowViewData = new FlowViewData();
				outputView.FlowViewData.ViewText = ViewTextKey.OutputChnn;
				outputView.CopyEvent += new EventHandler(outputView_CopyEvent);
				outputView.PasteEvent += new EventHandler(outputView_PasteEvent);
				// With Dante and two DSPs, data indexes jump after the analog outputs: Dante
				// channels start at 16. With OutChnnNum 8, strip 8 takes data index 8 + (16 - 8) =
				// 16 and strip 9 takes 17.
				if (BasicConfig.ModuleInfo.IsHaveDante && BasicConfig.ModuleInfo.IsHaveDoubleDsp)
				{
					outputView.ViewData = (OutputViewData)ViewDataService.GetViewData(typeof(OutputViewData), i < BasicConfig.ModuleInfo.OutChnnNum ? i : (i + (int)(16u - BasicConfig.ModuleInfo.OutChnnNum)));
					outputView.DisplayDanteChnn(i >= BasicConfig.ModuleInfo.OutChnnNum);
				}
				else
				{
					outputView.ViewData = (OutputViewData)ViewDataService.GetViewData(typeof(OutputViewData), i);
					// Without a second DSP, strip position and data index are the same, and
					// IsDanteChnn decides the Dante look from that index.
					outputView.DisplayDanteChnn(this.IsDanteChnn(i));
				}
				outputView.BtmSource = this.btmSource;
				outputView.SelectedChanged += new EventHandler(this.OutputView_SelectedChanged);
				outputView.Background = new SolidColorBrush(Color.FromArgb(255, byte.Parse(array3[0].ToString()), byte.Parse(array3[1]), byte.Parse(array3[2])));
				pnl_list.Children.Add(outputView);
				OutputViewLists.Add(outputView);
				// Removing before adding keeps one subscription per channel value even if these
				// data objects were already hooked by an earlier build.
				outputView.OutputData.Mute.PropertyChanged -= new PropertyChangedEventHandler(ChnnQuickValue_PropertyChanged);
				outputView.OutputData.ShowTip.PropertyChanged -= new PropertyChangedEventHandler(ChnnQuickValue_PropertyChanged);
				outputView.OutputData.Delay_bypass.PropertyChanged -= new PropertyChangedEventHandler(ChnnQuickValue_PropertyChanged);
				outputView.OutputData.Limit_bypass.PropertyChanged -= new PropertyChangedEventHandler(ChnnQuickValue_PropertyChanged);
				outputView.OutputData.Xover_bypass.PropertyChanged -= new PropertyChangedEventHandler(ChnnQuickValue_PropertyChanged);
				outputView.OutputData.Equalizer_bypass.PropertyChanged -= new PropertyChangedEventHandler(ChnnQuickValue_PropertyChanged);
				outputView.OutputData.Invert_disable.PropertyChanged -= new PropertyChangedEventHandler(ChnnQuickValue_PropertyChanged);
				outputView.OutputData.Mute.PropertyChanged += new PropertyChangedEventHandler(ChnnQuickValue_PropertyChanged);
				outputView.OutputData.ShowTip.PropertyChanged += new PropertyChangedEventHandler(ChnnQuickValue_PropertyChanged);
				outputView.OutputData.Delay_bypass.PropertyChanged += new PropertyChangedEventHandler(ChnnQuickValue_PropertyChanged);
				outputView.OutputData.Limit_bypass.PropertyChanged += new PropertyChangedEventHandler(ChnnQuickValue_PropertyChanged);
				outputView.OutputData.Xover_bypass.PropertyChanged += new PropertyChangedEventHandler(ChnnQuickValue_PropertyChanged);
				outputView.OutputData.Equalizer_bypass.PropertyChanged += new PropertyChangedEventHandler(ChnnQuickValue_PropertyChanged);
				outputView.OutputData.Invert_disable.PropertyChanged += new PropertyChangedEventHandler(ChnnQuickValue_PropertyChanged);
			}
			// Summaries are computed only after all strips exist, so they reflect every channel.
			this.UpdateQuickDic();
			this.UpCollectView();
		}

		private void UpCollectView()
		{
			this.scrollView.MaxWidth = base.ActualWidth;            
			// Each strip needs MinWidth plus the 4 units of its default margin. When every strip
			// fits, the spare width is split into equal side margins. For example, with
			// ActualWidth 800, 4 strips and MinWidth 100, each side margin is (200 - 100) / 2 =
			// 50. Before InitChnnView (no device yet) there are no strips to lay out.
			if (this.OutputViewLists.Count == 0) return;
			double num = (double)this.OutputViewLists.Count * (this.OutputViewLists[0].MinWidth + 4.0);
			bool arg = num <= base.ActualWidth;
			if (arg)
			{
				double num2 = (base.ActualWidth / (double)this.OutputViewLists.Count - this.OutputViewLists[0].MinWidth) / 2.0;
				foreach (OutputView current in this.OutputViewLists)
				{
					current.Margin = new Thickness(num2, 0.0, num2, 0.0);
				}                
			}
			else
			{
				foreach (OutputView current2 in this.OutputViewLists)
				{
					current2.Margin = new Thickness(2.0, 0.0, 2.0, 0.0);
				}
			}
			// The handler's sender is the boxed bool: true when every strip fits without
			// scrolling.
			EventHandler handler = this.ShowLeftRightBtnEvent;
            if (handler != null)
			{
				handler(arg, null);
			}
		}

		private void ScrollView_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			// Keyboard shortcuts work only for admin users; other users' keys pass through
			// untouched.
			if (BaseView.IsAdminUserType)
			{
				if (e.KeyboardDevice.Modifiers == ModifierKeys.Control && e.Key == Key.C)
				{
					// The event is raised without a null check, so the copy or paste needs a
					// subscriber. It acts on the strip of channel CurrentOutputIndex (a data
					// index: Dante channels on a double DSP count from 16).
					this.CopyEvent(this.OutputViewLists.Find(v => v.OutputData.ChanNumber == BaseView.CurrentOutputIndex).FlowViewData, null);
				}
				else
				{
					if (e.KeyboardDevice.Modifiers == ModifierKeys.Control && e.Key == Key.V)
					{
						this.PasteEvent(this.OutputViewLists.Find(v => v.OutputData.ChanNumber == BaseView.CurrentOutputIndex).FlowViewData, null);
					}
					else
					{
						// Arrow keys step the slider of the selected strip only while the mouse is
						// over that slider; marking the event handled keeps the ScrollViewer from
						// also scrolling.
						OutputView outputView = this.OutputViewLists.Find((OutputView v) => v.IsSelected);
                        if (outputView != null && outputView.IsMouseOnSlider() && BaseView.IsMouseOnSliderControl)
						{
							if (e.Key == Key.Left || e.Key == Key.Down)
							{
								outputView.KeyLeftDownEvent(e.Key);
							}
							else
							{
								if (e.Key == Key.Right || e.Key == Key.Up)
								{
									outputView.KeyRightUpEvent(e.Key);
								}
							}
							e.Handled = true;
						}
					}
				}
			}
		}

		/// <summary>
		/// Forwards a strip's copy request, keeping the strip's sender so subscribers know the
		/// source.
		/// </summary>
		private void outputView_CopyEvent(object sender, EventArgs e)
		{
			EventHandler handler = this.CopyEvent;
			if (handler != null)
			{
				handler(sender, null);
			}
		}

		private void outputView_PasteEvent(object sender, EventArgs e)
		{
			EventHandler handler = this.PasteEvent;
			if (handler != null)
			{
				handler(sender, null);
			}
		}

		/// <summary>
		/// Recomputes every summary from the strips. Handlers are detached during the assignments
		/// so nothing is copied back to the channels even if isAllChanged is set. Mute, ShowTip and
		/// InvertDisable are true if any channel has them on; each bypass summary is true if any
		/// channel is not bypassed. With no strips all seven become false.
		/// </summary>
		public void UpdateQuickDic()
		{
			this.Mute.PropertyChanged -= new PropertyChangedEventHandler(this.QuickValue_PropertyChanged);
			this.ShowTip.PropertyChanged -= new PropertyChangedEventHandler(this.QuickValue_PropertyChanged);
			this.InvertDisable.PropertyChanged -= new PropertyChangedEventHandler(this.QuickValue_PropertyChanged);
			this.EqualizerBypass.PropertyChanged -= new PropertyChangedEventHandler(this.QuickValue_PropertyChanged);
			this.XoverBypass.PropertyChanged -= new PropertyChangedEventHandler(this.QuickValue_PropertyChanged);
			this.DelayBypass.PropertyChanged -= new PropertyChangedEventHandler(this.QuickValue_PropertyChanged);
			this.LimitBypass.PropertyChanged -= new PropertyChangedEventHandler(this.QuickValue_PropertyChanged);
			this.Mute.Value = (this.OutputViewLists.Find((OutputView inp) => inp.OutputData.Mute.Value) != null);
			this.ShowTip.Value = (this.OutputViewLists.Find((OutputView inp) => inp.OutputData.ShowTip.Value) != null);
			this.InvertDisable.Value = (this.OutputViewLists.Find((OutputView inp) => inp.OutputData.Invert_disable.Value) != null);
			this.LimitBypass.Value = (this.OutputViewLists.Find((OutputView inp) => !inp.OutputData.Limit_bypass.Value) != null);
			this.EqualizerBypass.Value = (this.OutputViewLists.Find((OutputView inp) => !inp.OutputData.Equalizer_bypass.Value) != null);
			this.DelayBypass.Value = (this.OutputViewLists.Find((OutputView inp) => !inp.OutputData.Delay_bypass.Value) != null);
			this.XoverBypass.Value = (this.OutputViewLists.Find((OutputView inp) => !inp.OutputData.Xover_bypass.Value) != null);
			this.Mute.PropertyChanged += new PropertyChangedEventHandler(this.QuickValue_PropertyChanged);
			this.ShowTip.PropertyChanged += new PropertyChangedEventHandler(this.QuickValue_PropertyChanged);
			this.InvertDisable.PropertyChanged += new PropertyChangedEventHandler(this.QuickValue_PropertyChanged);
			this.EqualizerBypass.PropertyChanged += new PropertyChangedEventHandler(this.QuickValue_PropertyChanged);
			this.XoverBypass.PropertyChanged += new PropertyChangedEventHandler(this.QuickValue_PropertyChanged);
			this.DelayBypass.PropertyChanged += new PropertyChangedEventHandler(this.QuickValue_PropertyChanged);
			this.LimitBypass.PropertyChanged += new PropertyChangedEventHandler(this.QuickValue_PropertyChanged);
		}

		/// <summary>
		/// Runs when one channel value changes. The sender is matched by Equals against each
		/// strip's values to find which summary to recompute; the new summary assignment reaches
		/// QuickValue_PropertyChanged, which does nothing because isAllChanged is false here.
		/// </summary>
		private void ChnnQuickValue_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Skipped during a fan-out, so copying a summary to N channels does not recompute it N
			// times.
			if (this.isAllChanged)
			{
				return;
			}
			INotifyValue nv = (INotifyValue)sender;

			if (OutputViewLists.Find((OutputView inp) => inp.OutputData.Mute.Equals(nv)) != null)
            {
                Mute.Value = (OutputViewLists.Find((OutputView inp) => inp.OutputData.Mute.Value) != null);
            }
            if (OutputViewLists.Find((OutputView inp) => inp.OutputData.ShowTip.Equals(nv)) != null)
            {
                ShowTip.Value = (OutputViewLists.Find((OutputView inp) => inp.OutputData.ShowTip.Value) != null);
            }
            if (OutputViewLists.Find((OutputView inp) => inp.OutputData.Invert_disable.Equals(nv)) != null)
            {
                InvertDisable.Value = (OutputViewLists.Find((OutputView inp) => inp.OutputData.Invert_disable.Value) != null);
            }
            if (OutputViewLists.Find((OutputView inp) => inp.OutputData.Limit_bypass.Equals(nv)) != null)
            {
                LimitBypass.Value = (OutputViewLists.Find((OutputView inp) => !inp.OutputData.Limit_bypass.Value) != null);
            }
            if (OutputViewLists.Find((OutputView inp) => inp.OutputData.Xover_bypass.Equals(nv)) != null)
            {
                XoverBypass.Value = (OutputViewLists.Find((OutputView inp) => !inp.OutputData.Xover_bypass.Value) != null);
            }
            if (OutputViewLists.Find((OutputView inp) => inp.OutputData.Delay_bypass.Equals(nv)) != null)
            {
                DelayBypass.Value = (OutputViewLists.Find((OutputView inp) => !inp.OutputData.Delay_bypass.Value) != null);
            }
            if (OutputViewLists.Find((OutputView inp) => inp.OutputData.Equalizer_bypass.Equals(nv)) != null)
            {
                EqualizerBypass.Value = (OutputViewLists.Find((OutputView inp) => !inp.OutputData.Equalizer_bypass.Value) != null);
            }

			// Raised with a null sender after any channel change, even one that matched no
			// summary.
			EventHandler handler = this.QucikValueChanged;
            if (handler != null)
			{
				handler(null, null);
			}
		}

		/// <summary>
		/// Setting the flag first lets the ShowTip change reach every channel through
		/// QuickValue_PropertyChanged. The flag is cleared again afterwards in case no change event
		/// fires and the handler never clears it.
		/// </summary>
		private void DevManager_DeviceLogoff(object sender, NetEventArgs e)
		{
			this.isAllChanged = true;
			this.ShowTip.Value = false;
			this.isAllChanged = false;
		}

		/// <summary>
		/// Copies a changed summary to every channel, but only when isAllChanged was set before the
		/// change; ordinary recomputes from ChnnQuickValue_PropertyChanged stop at the first check.
		/// </summary>
		private void QuickValue_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (!this.isAllChanged)
			{
				return;
			}
			INotifyValue nv = (INotifyValue)sender;
			if (nv.Equals(this.Mute))
			{
				foreach (OutputView current in this.OutputViewLists)
				{
					current.OutputData.Mute.Value = this.Mute.Value;
				}
			}
			else if (nv.Equals(this.ShowTip))
			{
				foreach (OutputView current2 in this.OutputViewLists)
				{
					current2.OutputData.ShowTip.Value = this.ShowTip.Value;
				}
			}
			else if (nv.Equals(this.InvertDisable))
			{
				foreach (OutputView current3 in this.OutputViewLists)
				{
					current3.OutputData.Invert_disable.Value = this.InvertDisable.Value;
				}
			}
			else if (nv.Equals(this.LimitBypass))
			{
				foreach (OutputView current4 in this.OutputViewLists)
				{
					// Bypass summaries are inverted, so a summary of true writes false (not
					// bypassed) to every channel.
					current4.OutputData.Limit_bypass.Value = !this.LimitBypass.Value;
				}
			}
			else if (nv.Equals(this.EqualizerBypass))
			{
				foreach (OutputView current5 in this.OutputViewLists)
				{
					current5.OutputData.Equalizer_bypass.Value = !this.EqualizerBypass.Value;
				}
			}
			else if (nv.Equals(this.XoverBypass))
			{
				foreach (OutputView current6 in this.OutputViewLists)
				{
					current6.OutputData.Xover_bypass.Value = !this.XoverBypass.Value;
				}
			}
			else if (nv.Equals(this.DelayBypass))
			{
				foreach (OutputView current7 in this.OutputViewLists)
				{
					current7.OutputData.Delay_bypass.Value = !this.DelayBypass.Value;
				}
			}
			// Clearing the flag makes one set-and-assign copy exactly one summary.
			this.isAllChanged = false;
		}

		/// <summary>
		/// Selects only the strip whose channel number matches the sender's and deselects the rest,
		/// raising ChnnSelected for every strip. For a Dante strip on a Dante1616 module, list
		/// position is shifted to a data index: with OutChnnNum 8, position 8 becomes 8 + 8 = 16.
		/// </summary>
		private void OutputView_SelectedChanged(object sender, EventArgs e)
		{
			OutputView outputView = (OutputView)sender;
			for (int i = 0; i < OutputViewLists.Count; i++)
			{
				int num = i;
				if (outputView.IsDanteChnn && BasicConfig.ModuleConfig.ModuleInfo.IsDante1616)
				{
					num += 16 - (int)BasicConfig.ModuleConfig.ModuleInfo.OutChnnNum;
				}
				bool isSelected = num == outputView.OutputData.ChanNumber;
				OutputViewLists[i].IsSelected = isSelected;
				OutputViewLists[i].Selected_Changed();
				if (ChnnSelected != null)
				{
					ChnnSelected(OutputViewLists[i], null);
				}
				// CurrentOutputIndex is written only when it differs, so reselecting the same
				// strip leaves it untouched.
				if (isSelected && BaseView.CurrentOutputIndex != outputView.OutputData.ChanNumber)
				{
					BaseView.CurrentOutputIndex = outputView.OutputData.ChanNumber;
				}
			}
		}

		/// <summary>
		/// Layout is redone on every render, so strip margins and the scroll-button state follow
		/// size changes.
		/// </summary>
		protected override void OnRender(DrawingContext drawingContext)
		{
			base.OnRender(drawingContext);
			this.UpCollectView();
		}

		private void ScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
		{
			ScrollViewer scrollViewer = (ScrollViewer)sender;
			if (scrollViewer == null)
			{
				return;
			}
			// While the mouse is on a slider the wheel is left to the slider and the row does not
			// scroll.
			if (BaseView.IsMouseOnSliderControl)
			{
				return;
			}
			// A positive Delta (wheel up) lowers the offset by moveWidth, scrolling left by 20; a
			// negative one scrolls right by 20.
			scrollViewer.ScrollToHorizontalOffset(scrollViewer.HorizontalOffset - ((e.Delta > 0) ? this.moveWidth : (-this.moveWidth)));                        
			e.Handled = true;
		}

		private void ScrollViewer_PreviewMouseMove(object sender, MouseEventArgs e)
		{

            // Dragging with the left button either moves the fader pressed last or scrolls the
            // row.
            if (e.LeftButton == MouseButtonState.Pressed)
            {

                // Text boxes and thumb buttons keep their own drag handling.
                if ((e.OriginalSource is customTextBox || e.OriginalSource is ThumbButton))
                {
                    return;
                }
                if (BaseView.CurrentUIElement is LevelTrackBar && BaseView.IsAdminUserType)
                {
                    LevelTrackBar lbar = (LevelTrackBar)BaseView.CurrentUIElement;

                    Point currentPosition = e.GetPosition(lbar);
                    lbar.ChangeLocation(currentPosition);
                }
                else
                {
                    Point position = e.GetPosition(this.scrollView);
                    // The offset follows the cursor from the press point. For example, a press at
                    // X 300 with offset 100, then a move to X 250, gives offset 100 + (300 - 250)
                    // = 150.
                    this.scrollView.ScrollToHorizontalOffset(this.hoff + (this.CurrCursonPoint.X - position.X));
                }
            }
		}

		/// <summary>
		/// Pressing directly on a strip selects it; the press point and current offset are always
		/// stored as the start of a possible drag.
		/// </summary>
		private void ScrollView_PreviewMouseDown(object sender, MouseButtonEventArgs e)
		{
			if (e.Source is OutputView)
			{
				OutputView outputView = (OutputView)e.Source;
				this.OutputView_SelectedChanged(outputView, null);
			}
			this.CurrCursonPoint = e.GetPosition(this.scrollView);
			this.hoff = this.scrollView.HorizontalOffset;
		}

		private void ScrollView_PreviewMouseUp(object sender, MouseButtonEventArgs e)
		{
			// The fader pressed last is let go, so later drags scroll again.
			BaseView.CurrentUIElement = null;
		}

		/// <summary>
		/// Moves the offset by ToValue through the attached ScrollViewerBehavior property; a
		/// positive value scrolls left. The 1 ms duration makes it act almost as a jump.
		/// </summary>
		public void SetScrollViewAnimation(double ToValue)
		{
			DoubleAnimation doubleAnimation = new DoubleAnimation();
			doubleAnimation.From = new double?(scrollView.HorizontalOffset);
			doubleAnimation.To = new double?(scrollView.HorizontalOffset - ToValue);
			doubleAnimation.Duration = TimeSpan.FromMilliseconds(1.0);
			Storyboard storyboard = new Storyboard();
			storyboard.Children.Add(doubleAnimation);
			Storyboard.SetTarget(doubleAnimation, this.scrollView);
			Storyboard.SetTargetProperty(doubleAnimation, new PropertyPath(ScrollViewerBehavior.HorizontalOffsetProperty));
			storyboard.Begin();
		}

		/// <summary>
		/// Without a second DSP, indexes 8 to 15 inclusive are Dante channels; with two DSPs, every
		/// index from 16 up is. Without Dante the result is always false.
		/// </summary>
		public bool IsDanteChnn(int ChnnIndex)
		{
			bool result = false;
			if (BasicConfig.ModuleInfo.IsHaveDante && !BasicConfig.ModuleInfo.IsHaveDoubleDsp)
			{
				if (ChnnIndex >= this._danteStartIndex && ChnnIndex <= this._danteEndIndex)
				{
					result = true;
				}
				else
				{
					result = false;
				}
			}
			else
			{
				if (BasicConfig.ModuleInfo.IsHaveDante && BasicConfig.ModuleInfo.IsHaveDoubleDsp)
				{
					if (ChnnIndex >= 16)
					{
						result = true;
					}
					else
					{
						result = false;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Passes a language switch on to every strip so each can refresh its texts.
		/// </summary>
		public void LanguageChanged()
		{
			foreach (OutputView current in OutputViewLists)
			{
				current.LanguageChanged();
			}
		}
	}
}
