/*
 * A custom-drawn integer slider, vertical by default, whose background track, thumb image and
 * group-colour stripe are all painted in OnRender from plain fields rather than dependency
 * properties. Values map to pixels through the DividedPoints ruler: the track is split into
 * equal-length segments, one per pair of adjacent points, each linear between its two values. So a
 * ruler such as {-72,-24,0,12} gives a 48-unit span and a 12-unit span the same length.
 * GetButtonRect places the thumb via GetValueLocationOnMark, and ChangeLocation turns a pointer
 * position back into a value via GetPointValueOnMark. Wheel and key methods step Value by
 * MyStepValue, and pointer-hover state is shared with BaseView's static flags.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Controls;
using VelteTor.View;

namespace VelteTor.CustomControl
{
    public class LevelTrackBar : UserControl
    {
        #region 私有变量
        /// <summary>
        /// 滑块默认宽度
        /// </summary>
        private Size _ButtonImage = new Size(16, 34);

        /// <summary>
        /// 水平类型
        /// </summary>
        private orientation _Orientation = orientation.Vertical;

        /// <summary>
        /// 各个分割点均等细分后，的绝对值
        /// </summary>
        private int[] _dividedPoints = new[] { -72, 12 };

        /// <summary>
        /// 最大值
        /// </summary>
        private int _Maximum = 12;

        /// <summary>
        /// 最小值
        /// </summary>
        private int _Minimum = -72;

        /// <summary>
        /// 初始值
        /// </summary>
        private int _Value = 0;

        //组号
        private int _GroupID = 0;

        /// <summary>
        /// Brush for a 4 px stripe drawn across the middle of the thumb; setting a different brush
        /// redraws.
        /// </summary>
        private SolidColorBrush _GroupColor = Brushes.Transparent;

        /// <summary>
        /// 步进值
        /// </summary>
        private int _myStepValue = 10;

        //获取或设置是否可以键盘中PagaUp||PageDown||Left||Down||Up||Right
        private bool _IsCanKeyLeftRightDownUp = true;
        #endregion

        //鼠标进入,不是直接触发事件，而是进行了一系列操作才产生事件
        public bool _IsMouseOver = false;

        /// <summary>
        /// MaxAstrict starts equal to Maximum. The Maximum setter keeps them equal, but it can also
        /// be set on its own to cap values chosen by vertical ChangeLocation.
        /// </summary>
        public LevelTrackBar()
        {
            MaxAstrict = _Maximum;
        }

        /// <summary>
        /// Raised by the Value setter, with null event args, only when the value actually changes.
        /// </summary>
        public event EventHandler ValueChanged;

        /// <summary>  
        /// 获取或设置Numeric GroupID 属性  
        /// </summary>
        public int GroupID
        {
            get { return _GroupID; }
            set
            {
                if (_GroupID != value)
                    _GroupID = value;
            }
        }

        /// <summary>
        /// 滑块图片的来源
        /// </summary>
        public ImageSource ThumbImageSource { get; set; }

        /// <summary>
        /// 滑块底板图
        /// </summary>
        public ImageSource BackImageSource { get; set; }

        /// <summary>
        /// 步幅值
        /// </summary>
        public int MyStepValue { get { return _myStepValue; } set { _myStepValue = value; } }

        /// <summary>
        /// 滑块图的大小
        /// </summary>
        private Size ButtonImageSize
        {
            get { return _ButtonImage; }
            set
            {
                // Redraws only when the size actually differs.
                if (_ButtonImage != value)
                {
                    _ButtonImage = value;
                    InvalidateVisual();
                }
            }
        }

        /// <summary>
        /// MAIN与SUB分开
        /// </summary>
        public SolidColorBrush GroupColor
        {
            get { return _GroupColor; }
            set
            {
                if (_GroupColor != value)
                {
                    _GroupColor = value;
                    InvalidateVisual();
                }
            }
        }

        /// <summary>
        /// 获取或设置滑块值的最大限制
        /// </summary>
        public int Maximum
        {
            get { return _Maximum; }
            set
            {
                if (_Maximum != value)
                {  //最大值
                    _Maximum = value;
                    MaxAstrict = value;
                    // Writes the new maximum into the last slot of the current ruler array in
                    // place, so an array previously assigned to DividedPoints is itself modified.
                    DividedPoints[DividedPoints.Length - 1] = value;
                }
            }
        }

        /// <summary>
        /// 最小值
        /// </summary>
        public int Minimum
        {
            get { return _Minimum; }
            set
            {
                if (_Minimum != value)
                {
                    _Minimum = value;
                    // Writes the new minimum into slot 0 of the current ruler array in place.
                    DividedPoints[0] = value;
                }
            }
        }

        public int MaxAstrict { get; set; }

        /// <summary>
        /// Value //此处只限定整数,初始值
        /// </summary>
        public int Value
        {
            get { return _Value; }
            set
            {
                // The setter does no range check. Values outside the ruler draw the thumb at the
                // track ends, because GetValueLocationOnMark returns 0 or the full length for
                // them.
                if (_Value != value)
                {
                    _Value = value;
                    if (ValueChanged != null)
                    {
                        //触发值改变事件，外界可以拿到这个数值
                        ValueChanged(this, null);
                    }
                    InvalidateVisual();
                }
            }
        }

        /// <summary>
        /// 均等分割点
        /// </summary>
        public int[] DividedPoints
        {
            get
            {
                return _dividedPoints;
            }
            set
            {
                // A null ruler, one with fewer than two points, or one whose first point is not
                // below its last is ignored, and the previous ruler stays in use.
                if (value != null && value.Length >= 2 && value[0] < value[value.Length - 1])
                {
                    _dividedPoints = value;
                    InvalidateVisual();
                }
            }
        }

        /// <summary>
        /// 方向,只能是横竖两种
        /// </summary>
        public orientation Orientation
        {
            get { return _Orientation; }
            set
            {
                if (_Orientation != value)
                {
                    _Orientation = value;
                    //改变方向，重置按钮大小
                    ButtonImageSize = new Size(34, 16);
                    InvalidateVisual();
                }
            }
        }

        /// <summary>  
        /// 获取或设置是否可以键盘中PagaUp||PageDown||Left||Down||Up||Right  
        /// </summary>
        public bool IsCanKeyLeftRightDownUp
        {
            get { return _IsCanKeyLeftRightDownUp; }
            set
            {
                if (_IsCanKeyLeftRightDownUp != value)
                    _IsCanKeyLeftRightDownUp = value;
            }
        }


        /// <summary>
        /// 方向
        /// </summary>
        public enum orientation
        {
            Horizontal,
            Vertical,
        }

        /// <summary>
        /// 获取当前渲染区域
        /// </summary>
        /// <returns></returns>
        private Rect GetDisplayRect()
        {
            // Drawing area is the control's own rendered size inset by its Margin on each side.
            return new Rect(Margin.Left, Margin.Top, ActualWidth - Margin.Left - Margin.Right, ActualHeight - Margin.Top - Margin.Bottom);
        }


        /// <summary>
        /// 获取滑块区域
        /// </summary>
        /// <returns></returns>
        public Rect GetButtonRect()
        {
            // Vertical: the travel length is the display height minus the thumb height, and the
            // offset is measured up from the bottom, so Y = top + length - offset. For example,
            // height 200 and thumb 34 give length 166; on the default ruler {-72,12}, value 0
            // gives offset (int)(166 / 84 * 72) = 142, so Y = top + 24. Horizontal measures the
            // offset from the left. In both cases the thumb is centred across the track.
            Rect displayRect = GetDisplayRect();
            Point buttonLocation = displayRect.Location;
            var ruler = DividedPoints;
            if (ruler == null) ruler = new[] { Minimum, Maximum };
            if (Orientation == orientation.Vertical)
            {
                int length = (int)(displayRect.Height - ButtonImageSize.Height);
                int offSetHeight = GetValueLocationOnMark(length, Value, ruler);
                //同时设置了滑块的Y值
                buttonLocation.Y += length - offSetHeight;//因为Knob是从下往上画，所以要用（总长-偏移量）：即长度略去偏移量
            }
            else
            {   //Math.Abs(Minimum - Maximum)//直接取绝对值的方法只可以用来求非均等分的
                buttonLocation.X += GetValueLocationOnMark((int)(displayRect.Width - ButtonImageSize.Width), Value, ruler);
            }
            Rect buttonRect = new Rect();
            if (Orientation == orientation.Vertical)
                buttonRect = new Rect(displayRect.X + (displayRect.Width - ButtonImageSize.Width) / 2, buttonLocation.Y, ButtonImageSize.Width, ButtonImageSize.Height);
            else
                buttonRect = new Rect(buttonLocation.X, displayRect.Y + (displayRect.Height - ButtonImageSize.Height) / 2, ButtonImageSize.Width, ButtonImageSize.Height);
            return buttonRect;
        }
        /// <summary>
        /// 根据给定的点坐标，改变滑块值。规定时间范围内最大30次
        /// </summary>
        /// <param name="point"></param>
        public void ChangeLocation(Point point)
        {
            // The work is queued on the Dispatcher. Calls within 20 ms of the last accepted one
            // are dropped, and masking with Int32.MaxValue keeps the tick values non-negative and
            // the difference correct when Environment.TickCount wraps.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                if ((((Environment.TickCount & Int32.MaxValue) - _tickCount) & Int32.MaxValue) < 20) return;
                _tickCount = Environment.TickCount & Int32.MaxValue;
                Rect displayRect = GetDisplayRect();
                var ruler = DividedPoints;
                if (ruler == null) ruler = new[] { Minimum, Maximum };
                if (Orientation == orientation.Vertical)
                {
                    //滑动区域总长度
                    int length = (int)(displayRect.Height - ButtonImageSize.Height);
                    //将鼠标点转成对应的滑块Y坐标
                    int y; if (point.Y <= ButtonImageSize.Height / 2 - _pointDeff) y = length;
                    if (point.Y >= displayRect.Bottom - ButtonImageSize.Height / 2 + _pointDeff) y = 0;
                    else y = (int)(displayRect.Height - ButtonImageSize.Height / 2 - point.Y + _pointDeff);
                    // y is the thumb centre's distance above the track bottom. For example, height
                    // 200, thumb 34, point.Y 100 and _pointDeff 0 give y = 200 - 17 - 100 = 83 in
                    // a length of 166; on the default ruler that maps to -72 + (int)(84 / 166 *
                    // 83) = -30, which is then capped at MaxAstrict.
                    int value = GetPointValueOnMark(length, y, ruler);
                    Value = MaxAstrict >= value ? value : MaxAstrict;
                }
                else
                {
                    // Horizontal: the pointer X becomes the thumb's left-edge offset from the
                    // display start, then the value at that offset.
                    Value = GetPointValueOnMark((int)(displayRect.Width - ButtonImageSize.Width), (int)(point.X - displayRect.X - ButtonImageSize.Width / 2 - _pointDeff), ruler);
                }
            }));

        }

        //拖动时，设置事件发生的时间间隔
        private int _tickCount;
        //当前点的差异
        private int _pointDeff;

        /// <summary>
        /// 获取某个数值所在的偏移位置
        /// </summary>
        /// <param name="loatWidth">渲染长度</param>
        /// <param name="value" >要计算的数值</param>
        /// <param name="dividedPoint">标尺点:按百分比游标值变化坐标点</param>
        /// <returns></returns>
        public int GetValueLocationOnMark(int loatWidth, int value, int[] dividedPoint)
        {
            // Each segment gets loatWidth / (points - 1) pixels, interpolated and truncated to
            // int. For example, width 300 with ruler {-72,-24,0,12} gives 100 px per segment;
            // value -12 falls in -24..0, so 100 / 24 * 12 = 50 and the result is 150. A value on a
            // shared boundary matches the earlier segment first, which gives the same pixel.
            if (dividedPoint == null || dividedPoint.Length < 2 || value < dividedPoint[0]) return 0;
            if (value > dividedPoint[dividedPoint.Length - 1]) return loatWidth;
            float eachDistance = (float)loatWidth / (dividedPoint.Length - 1);
            for (int index = 0; index < dividedPoint.Length - 1; index++)
            {
                if (value >= dividedPoint[index] && value <= dividedPoint[index + 1])
                {
                    var a = (int)(eachDistance / (dividedPoint[index + 1] - dividedPoint[index]) * (value - dividedPoint[index]));
                    var ret = (int)(eachDistance * index + a);
                    return ret;
                }
            }
            return 0;
        }

        /// <summary>
        /// Inverse of GetValueLocationOnMark, using a segment length truncated to whole pixels;
        /// leftover pixels past the last full segment map to the last point. For example, width
        /// 300, ruler {-72,-24,0,12} and point 150 give segment 1 and offset (int)(24 / 100 * 50) =
        /// 12, so the result is -12.
        /// </summary>
        public int GetPointValueOnMark(int loatWidth, int point, int[] dividedPoint)
        {
            if (point <= 0) return dividedPoint[0];
            if (point >= loatWidth) return dividedPoint[dividedPoint.Length - 1];
            int eachDistance = loatWidth / (dividedPoint.Length - 1);  //值域段的长度--像素值
            int index = point / eachDistance;                         //在第几值域段,即point值属于第index个区间          
            if (index >= dividedPoint.Length - 1) return dividedPoint[dividedPoint.Length - 1];
            int offset = (int)((float)(dividedPoint[index + 1] - dividedPoint[index]) / eachDistance * (point % eachDistance));//在当前值域内的增减值
            var ret = dividedPoint[index] + offset;//最终返回
            return ret;
        }

        #region 重写Silder事件


        /// <summary>
        /// Only records this control as BaseView.CurrentUIElement; it does not call the base
        /// handler and changes no value.
        /// </summary>
        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            BaseView.CurrentUIElement = this;
        }

        /// <summary>
        /// Hover is flagged, and the cursor switched to a hand, only when the pointer enters over
        /// the thumb rectangle; entering elsewhere on the track leaves the flags unset.
        /// </summary>
        protected override void OnMouseEnter(MouseEventArgs e)
        {
            Point point = e.GetPosition(this);
            if (GetButtonRect().Contains(point))
            {
                _IsMouseOver = true;
                BaseView.IsMouseOnSliderControl = true;
                Cursor = Cursors.Hand;

            }
        }

        /// <summary>
        /// Leaving clears both the local flag and BaseView's shared slider flag.
        /// </summary>
        protected override void OnMouseLeave(MouseEventArgs e)
        {
            BaseView.IsMouseOnSliderControl = false;
            _IsMouseOver = false;

        }

        /// <summary>
        /// Without a back image, draws a 2 px grey line along the centre of the track. The thumb
        /// image and its GroupColor stripe, 4 px tall and centred in the thumb's height, are drawn
        /// on top.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            //绘制背景
            Rect displayRect = GetDisplayRect();
            if (BackImageSource == null)
            {
                if (Orientation == orientation.Vertical)
                {   //             设置颜色、指针、线的起始点、线的直径
                    drawingContext.DrawRectangle(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#5C5C5C")), new Pen(Brushes.Transparent, 1), new Rect(displayRect.Left + ((displayRect.Width - 2) / 2), displayRect.Top, 2, displayRect.Height));
                }
                else
                {
                    drawingContext.DrawRectangle(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#5C5C5C")), new Pen(Brushes.Transparent, 1), new Rect(displayRect.Left, displayRect.Top + ((displayRect.Height - 2) / 2), displayRect.Width, 2));
                }
            }
            else
            {
                drawingContext.DrawImage(BackImageSource, displayRect);
            }
            //绘制滑动按钮
            Rect myButtonRect = GetButtonRect();
            drawingContext.DrawImage(ThumbImageSource, myButtonRect);
            drawingContext.DrawRectangle(GroupColor, new Pen(Brushes.Transparent, 1), new Rect(myButtonRect.Left + 1, myButtonRect.Top + ((myButtonRect.Height - 4) / 2), myButtonRect.Width - 1, 4));
        }

        /// <summary>
        /// Acts only while BaseView reports the pointer over a slider. Wheel up (positive Delta)
        /// lowers Value by MyStepValue and wheel down raises it, with no clamping.
        /// </summary>
        protected override void OnPreviewMouseWheel(MouseWheelEventArgs e)
        {
            if (BaseView.IsMouseOnSliderControl)
            {
                if (e.Delta > 0)
                    Value -= MyStepValue;
                else
                    Value += MyStepValue;
            }
        }
        #endregion

        /// <summary>
        /// 按键改变KNOB
        /// </summary>
        /// <param name="key"></param>
        public void KeyRightUpEvent(Key key)
        {
            // The key argument is not used. It steps only when keyboard stepping is enabled and
            // the pointer entered over the thumb.
            if (!IsCanKeyLeftRightDownUp || !_IsMouseOver) return;
            Value += MyStepValue;
        }

        /// <summary>
        /// 按键改变KNOB
        /// </summary>
        /// <param name="key"></param>
        public void KeyLeftDownEvent(Key key)
        {
            // Same conditions as KeyRightUpEvent, stepping Value down by MyStepValue.
            if (!IsCanKeyLeftRightDownUp || !_IsMouseOver) return;
            Value -= MyStepValue;
        }
    }
}
