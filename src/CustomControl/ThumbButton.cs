/*
 * A Thumb that allows interaction only when BaseView.IsAdminUserType is true, and shares hover
 * state with SliderEx through BaseView.IsMouseOnSliderControl. Entering sets that flag. Leaving
 * clears it unless an admin press is in progress, which _isCanChanged tracks from mouse down to
 * mouse up, so wheel steps keep working during a drag. Accepted mouse moves are at least 10 ms
 * apart, and a double click toggles IsDoubleClickThumb.
 */
namespace VelteTor.CustomControl
{
    using System;
    using System.Windows;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using System.Windows.Media;
    using VelteTor.View;

    /// <summary>
    /// 容器按键控件
    /// </summary>
    public class ThumbButton : Thumb
    {
        /// <summary>
        /// 布尔值点击更改
        /// </summary>
        public static readonly DependencyProperty IsDoubleClickThumbProperty;
        /// <summary>
        /// 反色
        /// </summary>
        public static readonly DependencyProperty GroupColorProperty;

        /// <summary>
        /// 布尔值是否刷新
        /// </summary>
        private bool _isCanChanged = false;

        /// <summary>
        /// 时间值
        /// </summary>
        private int _tickCount = 0;

        /// <summary>
        /// 初始化容器按键控件类的新实例
        /// </summary>
        public ThumbButton()
        {
            // Handlers are attached per instance here; the static constructor below has already
            // registered the dependency properties, since it runs before any instance is created.
            this.MouseDoubleClick += this.ThumbButton_MouseDoubleClick;
            this.PreviewMouseDown += this.ThumbButton_PreviewMouseDown;
            this.PreviewMouseUp += this.ThumbButton_PreviewMouseUp;
            this.PreviewMouseMove += this.ThumbButton_PreviewMouseMove;
        }

        /// <summary>
        /// 预览鼠标移动事件
        /// </summary>
        /// <param name="sender">颜色状态点击控件</param>
        /// <param name="e">鼠标事件参数</param>
        private void ThumbButton_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            // Masking with int.MaxValue drops the sign bit, so the difference stays non-negative
            // when TickCount wraps. E.g. last 1000 and now 1005 gives 5, and the move is
            // swallowed; last 2147483645 and a masked now of 3 gives 6.
            if ((((Environment.TickCount & int.MaxValue) - this._tickCount) & int.MaxValue) < 10)
            {
                e.Handled = true;
                return;
            }

            // Only accepted moves update the timestamp, so swallowed moves do not extend the wait.
            this._tickCount = Environment.TickCount & int.MaxValue;
        }

        /// <summary>
        /// 预览鼠标释放事件
        /// </summary>
        /// <param name="sender">点击状态库控件</param>
        /// <param name="e">鼠标事件参数</param>
        private void ThumbButton_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Ends the press started in ThumbButton_PreviewMouseDown, so the next mouse leave
            // clears the hover flag again.
            this._isCanChanged = false;
        }

        /// <summary>
        /// 重写鼠标进入控件事件
        /// </summary>
        /// <param name="e">鼠标事件参数</param>
        protected override void OnMouseEnter(MouseEventArgs e)
        {
            // The base handler is not called; this flag is one of the two conditions that enable
            // SliderEx wheel steps.
            BaseView.IsMouseOnSliderControl = true;
        }

        /// <summary>
        /// 重写鼠标离开控件
        /// </summary>
        /// <param name="e">鼠标事件参数</param>
        protected override void OnMouseLeave(MouseEventArgs e)
        {
            // During an admin press the pointer can leave the thumb while dragging; keeping the
            // flag set lets the slider still take wheel input.
            if (this._isCanChanged)
            {
                return;
            }

            BaseView.IsMouseOnSliderControl = false;
        }

        /// <summary>
        /// 预览按键按下
        /// </summary>
        /// <param name="sender">喇叭图片对象</param>
        /// <param name="e">鼠标按下事件参数</param>
        private void ThumbButton_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (!BaseView.IsAdminUserType)
            {
                // Handling the preview press keeps non-admin users from starting a drag on the
                // thumb.
                e.Handled = true;
            }
            else
            {
                this._isCanChanged = true;
            }
        }

        /// <summary>
        /// 初始化静态类的设置
        /// </summary>
        static ThumbButton()
        {
            IsDoubleClickThumbProperty = DependencyProperty.Register(
                    nameof(IsDoubleClickThumb),
                    typeof(bool),
                    typeof(ThumbButton),
                    new PropertyMetadata(false, new PropertyChangedCallback(IsDoubleClickThumbChanged)));

            // Both properties use IsDoubleClickThumbChanged as their change callback.
            GroupColorProperty =
                DependencyProperty.Register(
                    nameof(GroupColor),
                    typeof(SolidColorBrush),
                    typeof(ThumbButton),
                    new PropertyMetadata(Brushes.Transparent, new PropertyChangedCallback(IsDoubleClickThumbChanged)));

            // Points the default style lookup at ThumbButton, so its template comes from a style
            // keyed by this type rather than by Thumb.
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(ThumbButton),
                new FrameworkPropertyMetadata(typeof(ThumbButton)));
        }

        /// <summary>
        /// 鼠标双击事件
        /// </summary>
        /// <param name="sender">选中状态按键控件对象</param>
        /// <param name="e">鼠标按键事件参数</param>
        private void ThumbButton_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Flips the property on each double click; each flip runs the registered change
            // callback.
            if (this.IsDoubleClickThumb)
            {
                this.IsDoubleClickThumb = false;
            }
            else
            {
                this.IsDoubleClickThumb = true;
            }
        }

        #region 属性名称

        /// <summary>
        /// 获取或设置容器反色
        /// </summary>
        public SolidColorBrush GroupColor
        {
            get => (SolidColorBrush)GetValue(GroupColorProperty);
            set => SetValue(GroupColorProperty, value);
        }

        /// <summary>
        /// 获取或设置是否双击容器
        /// </summary>
        public bool IsDoubleClickThumb
        {
            get => (bool)GetValue(IsDoubleClickThumbProperty);
            set => SetValue(IsDoubleClickThumbProperty, value);
        }

        /// <summary>
        /// 更改容器状态事件
        /// </summary>
        /// <param name="d">DependencyObject依赖项对象</param>
        /// <param name="e">DependencyPropertyChangedEventArgs前后属性事件</param>
        private static void IsDoubleClickThumbChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!BaseView.IsAdminUserType)
            {
                return;
            }
        }
        #endregion
    }
}
