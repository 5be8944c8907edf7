/*
 * Two-state image button that fills its whole area with one of three images chosen from IsEnabled
 * and IsChecked, and toggles IsChecked on a left press. A bound NotifyValue<bool> receives each
 * toggle and pushes its own changes back through PropertyChanged. Presses and hover feedback are
 * ignored while IsCanClick is false, and presses also require BaseView.IsAdminUserType. Every
 * change to IsChecked, IsEnabled or an image property repaints the control.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Tiger.bas.NetData;
using System.ComponentModel;
using VelteTor.View;

namespace VelteTor.CustomControl
{
    /// <summary>
    /// 复选图片按钮
    /// </summary>
    public class ImageCheckedButton : UserControl
    {
        /// <summary>
        /// 取消选中图片
        /// </summary>
        public static readonly DependencyProperty UnCheckedBackImageProperty = DependencyProperty.Register("UnCheckedBackImage", typeof(ImageSource), typeof(ImageCheckedButton), new PropertyMetadata(null, DependencyPropertyChanged));

        /// <summary>
        /// 选中图片
        /// </summary>
        public static readonly DependencyProperty CheckedBackImageProperty = DependencyProperty.Register("CheckedBackImage", typeof(ImageSource), typeof(ImageCheckedButton), new PropertyMetadata(null, DependencyPropertyChanged));

        /// <summary>
        /// 不可用图片
        /// </summary>
        public static readonly DependencyProperty UnEnabledBackImageProperty = DependencyProperty.Register("UnEnabledBackImage", typeof(ImageSource), typeof(ImageCheckedButton), new PropertyMetadata(null, DependencyPropertyChanged));

        /// <summary>
        /// Assigning this field directly skips the subscription handling in the Value setter, so
        /// the control would not follow that value's changes.
        /// </summary>
        public NotifyValue<bool> _Value;
        bool _IsCanClick = true;
        bool _IsChecked = false;

        public ImageCheckedButton()
        {
            this.IsEnabledChanged += new DependencyPropertyChangedEventHandler(ImageCheckedButton_IsEnabledChanged);
            this.PreviewMouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(ImageCheckedButton_PreviewMouseLeftButtonDown);
            // Runs on MouseEnter despite its name; together with MouseLeave it gives hover
            // feedback of a hand cursor and 0.7 opacity.
            this.MouseEnter += new System.Windows.Input.MouseEventHandler(ImageCheckedButton_PreviewMouseMove);
            this.MouseLeave += new MouseEventHandler(ImageCheckedButton_MouseLeave);
        }

        void ImageCheckedButton_MouseLeave(object sender, MouseEventArgs e)
        {
            if (!IsCanClick) return;
            this.Cursor = Cursors.Arrow;
            this.Opacity = 1;

        }

        void ImageCheckedButton_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (!IsCanClick) return;
            this.Cursor = Cursors.Hand;
            this.Opacity = 0.7;
        }

        void ImageCheckedButton_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Non-admin users cannot toggle, even when IsCanClick is true.
            if (!IsCanClick || !BaseView.IsAdminUserType) return;
            IsChecked = !IsChecked;
            // The model is written after the local state, so if it reports the change back, the
            // IsChecked setter sees an equal value and does nothing.
            if (Value != null)
                Value.Value = IsChecked;
        }

        public bool IsCanClick
        {
            get { return _IsCanClick; }
            set
            {
                if (_IsCanClick != value)
                    _IsCanClick = value;
            }
        }

        public bool IsChecked
        {
            get { return _IsChecked; }
            set
            {
                // Only a real change repaints.
                if (_IsChecked != value)
                {
                    _IsChecked = value;
                    this.InvalidateVisual();
                }
            }
        }

        public NotifyValue<bool> Value
        {
            set{
                if (_Value != null)
                { _Value.PropertyChanged -= new PropertyChangedEventHandler(_Value_PropertyChanged); }
                _Value = value;
                if (_Value != null)
                {
                    _Value.PropertyChanged -= new PropertyChangedEventHandler(_Value_PropertyChanged);
                    // The check state is synced before subscribing, so the control shows the bound
                    // value at once.
                    IsChecked = value.Value;
                    _Value.PropertyChanged += new PropertyChangedEventHandler(_Value_PropertyChanged);
                }
            }
            get{return _Value;}
        }

        void _Value_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Model changes reach the screen through the IsChecked setter, which repaints only on
            // a difference.
            IsChecked = Value.Value;
        }

        void ImageCheckedButton_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // OnRender chooses the disabled image, so enabling or disabling needs a redraw.
            this.InvalidateVisual();
        }

        /// <summary>
        /// 取消选中图片
        /// </summary>
        public ImageSource UnCheckedBackImage
        {
            set { SetValue(UnCheckedBackImageProperty, value); }
            get { return (ImageSource)GetValue(UnCheckedBackImageProperty); }
        }

        /// <summary>
        /// 选中图片
        /// </summary>
        public ImageSource CheckedBackImage
        {
            set { SetValue(CheckedBackImageProperty, value); }
            get { return (ImageSource)GetValue(CheckedBackImageProperty); }
        }

        /// <summary>
        /// 不可用图片
        /// </summary>
        public ImageSource UnEnabledBackImage
        {
            set { SetValue(UnEnabledBackImageProperty, value); }
            get { return (ImageSource)GetValue(UnEnabledBackImageProperty); }
        }

        /// <summary>
        /// 依赖属性更新处理方法
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        static void DependencyPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // A change to any of the three image properties repaints with the new image.
            ImageCheckedButton fb = (ImageCheckedButton)d;
            fb.InvalidateVisual();
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            // A disabled control draws only UnEnabledBackImage and draws nothing here when that is
            // null; it never falls back to the other images.
            if (!this.IsEnabled)
            {
                if(UnEnabledBackImage != null)
                    drawingContext.DrawImage(UnEnabledBackImage, new Rect(0, 0, this.ActualWidth, this.ActualHeight));
            }
            else
            {
                // A checked button with no CheckedBackImage falls through to UnCheckedBackImage,
                // so a checked button with only the unchecked image set looks unchecked.
                if (IsChecked && CheckedBackImage != null)
                {
                    drawingContext.DrawImage(CheckedBackImage, new Rect(0, 0, this.ActualWidth, this.ActualHeight));
                }
                else
                {
                    if (UnCheckedBackImage != null)
                        drawingContext.DrawImage(UnCheckedBackImage, new Rect(0, 0, this.ActualWidth, this.ActualHeight));      
                }
            }
        }
    }
}
