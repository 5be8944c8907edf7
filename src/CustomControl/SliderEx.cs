/*
 * A Slider whose mouse wheel moves the value by a fixed step, MyStepValue (10 by default). The
 * wheel works only while BaseView.IsMouseOnSliderControl, which ThumbButton sets on hover, and
 * BaseView.IsAdminUserType are both true. Three dependency properties are added: changing
 * GroupColor or GroupID forces a redraw, and any change of IsDoubleClickThumb raises
 * ThumbDoubleClick.
 */
namespace VelteTor.CustomControl
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using System.Windows.Media;
    using VelteTor.View;

    /// <summary>
    /// 音量控制控件
    /// </summary>
    public class SliderEx : Slider
    {
        /// <summary>
        /// 容器属性笔刷
        /// </summary>
        public static readonly DependencyProperty GroupColorProperty;
        public SolidColorBrush GroupColor
        {
            get => (SolidColorBrush)GetValue(GroupColorProperty);
            set => SetValue(GroupColorProperty, value);
        }

        /// <summary>
        /// 布尔值容器双触拨线
        /// </summary>
        public static readonly DependencyProperty IsDoubleClickThumbProperty;
        public bool IsDoubleClickThumb
        {
            get => (bool)GetValue(IsDoubleClickThumbProperty);
            set => SetValue(IsDoubleClickThumbProperty, value);
        }

        /// <summary>
        /// 组编号属性
        /// </summary>
        public static readonly DependencyProperty GroupIDProperty;
        public int GroupID        {
            get { return (int)GetValue(GroupIDProperty); }
            set { SetValue(GroupIDProperty, value); }
        }
        /// <summary>
        /// 滚动数据
        /// </summary>
        private int _myStepValue = 10;

        /// <summary>
        /// 初始化静态属性
        /// </summary>
        static SliderEx()
        {
            // The default is transparent; the change callback only calls InvalidateVisual.
            GroupColorProperty =
                DependencyProperty.Register(
                    nameof(GroupColor),
                    typeof(SolidColorBrush),
                    typeof(SliderEx),
                    new PropertyMetadata(Brushes.Transparent, DependencyPropertyChanged));

            // The callback fires on every change, true to false as well as false to true, so
            // ThumbDoubleClick signals a toggle rather than a set.
            IsDoubleClickThumbProperty =
                DependencyProperty.Register(
                    nameof(IsDoubleClickThumb),
                    typeof(bool),
                    typeof(SliderEx),
                    new PropertyMetadata(false, IsDoubleClickThumbChanged));

            GroupIDProperty =
                DependencyProperty.Register(
                    nameof(GroupID),
                    typeof(int),
                    typeof(SliderEx),
                    new PropertyMetadata(
                        0,
                        DependencyPropertyChanged));

            // Points the default style lookup at SliderEx, so its look comes from a theme style
            // keyed by this type rather than by Slider.
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(SliderEx),
                new FrameworkPropertyMetadata(typeof(SliderEx)));
        }
        public SliderEx()
        {
        }

        /// <summary>
        /// 自定义事件
        /// </summary>
        public event EventHandler ThumbDoubleClick;
        private static void DependencyPropertyChanged(
            DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            SliderEx sliderEx = d as SliderEx;
            sliderEx.InvalidateVisual();
        }
        private static void IsDoubleClickThumbChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SliderEx sliderEx = d as SliderEx;
            sliderEx.IsDoubleClickThumbChanged();
        }

        /// <summary>
        /// 容器双击线接合点
        /// </summary>
        private void IsDoubleClickThumbChanged()
        {
            // Raised with a null sender and null args, so a handler cannot tell which slider fired
            // and must keep its own reference.
            this.ThumbDoubleClick?.Invoke(null, null);
        }

        #region 细分属性

        /// <summary>
        /// 获取set细分属性
        /// </summary>
        public int MyStepValue
        {
            get => _myStepValue;
            // Not validated: a step of zero makes the wheel do nothing, and a negative step
            // reverses its direction.
            set => _myStepValue = value;
        }

        /// <summary>
        /// 滚动鼠标数值按键预览重样
        /// </summary>
        /// <param name="e">鼠标滚动事件参数</param>
        protected override void OnPreviewMouseWheel(MouseWheelEventArgs e)
        {
            //重写鼠标滚动值
            if (BaseView.IsMouseOnSliderControl && BaseView.IsAdminUserType)
            {
                // Wheel up (positive Delta) lowers the value and wheel down raises it; e.g. with
                // the default step, Value 50 becomes 40 on one upward notch. RangeBase coerces the
                // result into Minimum..Maximum. When either flag is false the wheel does nothing
                // here.
                if (e.Delta > 0)
                    Value = Value - MyStepValue;
                else
                    Value = Value + MyStepValue;
            }
        }

        #endregion
    }
}
