/*
 * Button for a flow view that is opened or closed by a double click and can be selected by a
 * single press only while open. A double click toggles IsOpen and sets IsSelected to match; a left
 * press on an open button selects it, and both paths raise SelectedChanged with null event args.
 * Changes to IsOpen, IsSelected or either border brush repaint the control, and OnRender picks the
 * border brush from IsSelected. Disabling paints the background gray, and enabling restores
 * CurrentBkg.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using VelteTor.Core;
using System.Windows.Media.Media3D;

namespace VelteTor.CustomControl
{
    /// <summary>
    /// 流视图中的按钮
    /// </summary>
   public class FlowButton : Button
    {
        public FlowViewData FlowViewData { get; set; }

        /// <summary>
        /// Raised with null event args, so handlers must not read them.
        /// </summary>
        public event EventHandler SelectedChanged;

       public FlowButton()
        {
            this.PreviewMouseDoubleClick += new MouseButtonEventHandler(FlowButton_PreviewMouseDoubleClick);
            this.PreviewMouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler( FlowButton_PreviewMouseLeftButtonDown);
            this.IsEnabledChanged += new DependencyPropertyChangedEventHandler(FlowButton_IsEnabledChanged);
        }

       private void FlowButton_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.IsEnabled)
            {
                // With no CurrentBkg set the current background is kept, so a button coming back
                // from disabled stays gray.
                if(CurrentBkg != null) this.Background = CurrentBkg;
            }
            else this.Background = Brushes.Gray;
        }

        private void FlowButton_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Closed buttons ignore single presses; the event is raised after IsSelected is set.
            if (IsOpen)
            {
                IsSelected = true;
                if (SelectedChanged != null)
                    SelectedChanged(this, null);

            }
        }

        /// <summary>
        /// 设置当前背景色
        /// </summary>
       public SolidColorBrush CurrentBkg { get; set; }

        private void FlowButton_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            IsOpen = !IsOpen;
            // SelectedChanged fires here before IsSelected is updated, so handlers see the
            // previous selection while IsOpen already holds the new state.
            if (SelectedChanged != null)
                SelectedChanged(this, null);
            if(IsOpen)
                IsSelected = true;
            else
                IsSelected = false;

        }

        #region 依赖属性

        /// <summary>
        /// Both default to false; their change callback only repaints.
        /// </summary>
        public static readonly DependencyProperty IsOpenProperty = DependencyProperty.Register("IsOpen", typeof(bool), typeof(FlowButton), new PropertyMetadata(false, DependencyPropertyChanged));
        public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register("IsSelected", typeof(bool), typeof(FlowButton), new PropertyMetadata(false, DependencyPropertyChanged));

        /// <summary>
        /// 流图按钮选中边框颜色
        /// </summary>
        public SolidColorBrush SelectedBorderColor
        {
            set { SetValue(SelectedBorderColorProperty, value); }
            get { return (SolidColorBrush)GetValue(SelectedBorderColorProperty); }
        }

        /// <summary>
        /// 流图按钮默认边框颜色
        /// </summary>
        public SolidColorBrush DefaultBorderColor
        {
            set { SetValue(DefaultBorderColorProperty, value); }
            get { return (SolidColorBrush)GetValue(DefaultBorderColorProperty); }
        }

        /// <summary>
        /// 是否激活
        /// </summary>
        public bool IsOpen
        {
            set { SetValue(IsOpenProperty, value); }
            get { return (bool)GetValue(IsOpenProperty); }
        }

        /// <summary>
        /// 是否选中
        /// </summary>
        public bool IsSelected
        {
            set { SetValue(IsSelectedProperty, value); }
            get { return (bool)GetValue(IsSelectedProperty); }
        }

        /// <summary>
        /// Defaults are red for a selected border and black for an unselected one.
        /// </summary>
        public static readonly DependencyProperty SelectedBorderColorProperty = DependencyProperty.Register("SelectedBorderColor", typeof(SolidColorBrush), typeof(FlowButton), new PropertyMetadata(Brushes.Red, DependencyPropertyChanged));

        public static readonly DependencyProperty DefaultBorderColorProperty = DependencyProperty.Register("DefaultBorderColor", typeof(SolidColorBrush), typeof(FlowButton), new PropertyMetadata(Brushes.Black, DependencyPropertyChanged));

        /// <summary>
        /// 依赖属性更新处理方法
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        static void DependencyPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FlowButton fb = (FlowButton)d;
            fb.InvalidateVisual();
        }

        #endregion
    
        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            // The brush is chosen at render time, after InvalidateVisual from any of the four
            // properties; for example, IsSelected true with the default metadata gives a red
            // border.
            this.BorderBrush = IsSelected ? SelectedBorderColor : DefaultBorderColor;

        }
    }
}
