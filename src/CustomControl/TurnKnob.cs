using System;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.ComponentModel;
using System.Windows.Input;

using Tiger.bas.NetData;

namespace VelteTor.CustomControl
{
    /// <summary>
    /// Rotary knob over MinValue..MaxValue. The turn image sweeps from 0 to 270 degrees, linearly
    /// or, after InitTurnKnob, piecewise between breakpoints.
    /// </summary>
    public class TurnKnob : UserControl
    {
        /// <summary>
        /// Starts equal to the default MinValue, so the constructor's first ChangeLocation draws
        /// the knob at 0 degrees.
        /// </summary>
        private int _mValue = -200;

        public int MaxValue = -100;

        public int MinValue = -200;

        private bool _isStepChangeValue;
        private bool _isMouseDown;
        private bool _isCustChangeValue;
        private int _decimalOffset;
        private int _lastX;
        private int _lastY;
        private int _lastTime;
        private int _lastTime1;
        //旋变控件默认为整数类型，不可调节
        public bool IsCustom = true;
        //用于记录旋变控件的属性是否自定义，不可调节旋变控件才可以设置度
        public int CustomVaule = 1;

        //默认细步进
        private int _stepValue = 10;
        //默认步变精度
        private int _myStepValue = 1;
        //默认步数
        private int _stepCount = 60;

        /// <summary>
        /// Breakpoints from InitTurnKnob. The first is the minimum and the last the maximum; each
        /// adjacent pair gets an equal share of the 270-degree sweep, so they must be strictly
        /// ascending.
        /// </summary>
        int[] _dividedPoint;

        private INotifyValue _value;

        public static readonly DependencyProperty BaseImageProperty;

        public static readonly DependencyProperty TurnImageProperty;

        //是否可以用键盘上下左右箭头改变值,鼠标是否抓住此控件
        private bool IsCanKeyLeftRightDownUp = false;

        public event EventHandler ValueChanged;

        public bool IsStepChangeVale
        {
            get { return _isStepChangeValue; }
            set { _isStepChangeValue = value; }
        }

        /// <summary>
        /// 细步进
        /// </summary>
        public int StepValue
        {
            get { return _stepValue; }
            set { _stepValue = value; }
        }

        /// <summary>
        /// 设置可执行自定义值变换
        /// </summary>
        public bool IsCustChangeValue
        {
            get { return _isCustChangeValue; }
            set { _isCustChangeValue = value; }
        }

        /// <summary>
        /// 步变精度,是不是可以理解 + - 1 ，+-10，+-100,具体看自定义的数据精度
        /// </summary>
        public int MyStepValue
        {
            get { return _myStepValue; }
            set { _myStepValue = value; }
        }

        /// <summary>
        /// 数值偏移量
        /// </summary>
        public int DecimalOffset
        {
            get { return _decimalOffset; }
            set
            {
                // Negative offsets are ignored and the previous offset stays.
                if (value < 0)
                { return; }
                _decimalOffset = value;
            }
        }

        /// <summary>
        /// 步数
        /// </summary>
        public int StepCount
        {
            get { return _stepCount; }
            set
            {
                if (_stepCount == value)
                { return; }
                _stepCount = value;
            }
        }


        public INotifyValue Value
        {
            get { return _value; }
            set
            {
                if (_value != null)
                { _value.PropertyChanged -= Value_Changed; }
                _value = value;
                if (value != null)
                {
                    // The range is copied before subscribing, so the value pulled by Value_Changed
                    // is clamped into the new range.
                    MaxValue = Convert.ToInt32(value.Max);
                    MinValue = Convert.ToInt32(value.Min);

                    if (_value != null)
                    {
                        // Removing before adding keeps a single handler when the same object is
                        // assigned again.
                        _value.PropertyChanged -= Value_Changed;
                        _value.PropertyChanged += Value_Changed;
                        // Pulls the device value at once; the null arguments are never read.
                        Value_Changed(null, null);
                    }

                    if (!_isStepChangeValue)
                    {
                        // Integer division, e.g. a range of -200..0 with 60 steps gives 3 per drag
                        // step. StepCount must not be zero here.
                        StepValue = (MaxValue - MinValue) / StepCount;
                    }
                }
            }
        }

        public int CurrentValue
        {
            get { return _mValue; }
            set
            {
                // Clamps the value, e.g. -50 with a range of -200..-100 becomes -100.
                value = Math.Max(MinValue, Math.Min(MaxValue, value));

                // An unchanged value raises nothing, so writing the same value back from the
                // device ends the round trip.
                if (_mValue == value)
                { return; }
                _mValue = value;
                CurrentValue_Changed();
                if (ValueChanged != null)
                {
                    ValueChanged(this, EventArgs.Empty);
                }
            }
        }

        public TurnKnob()
        {
            // Runs before any binding, so it draws with the default range.
            ChangeLocation();
            RegisterEvent();
        }

        //鼠标悬浮时会获得Ctrl键鼠标操作，响应上下左右箭头来改变值
        private void MainWindow_KeyRightUpEvent(object sender, EventArgs e)
        {
            // Arrow keys act only while the pointer is over this knob, as set in
            // TurnKnob_MouseEnter.
            if (!IsCanKeyLeftRightDownUp)
                return;
            CurrentValue += MyStepValue;
        }

        //鼠标悬浮时会获得Ctrl键鼠标操作，响应上下左右箭头来改变值
        private void MainWindow_KeyLeftDownEvent(object sender, EventArgs e)
        {
            if (!IsCanKeyLeftRightDownUp)
                return;
            CurrentValue -= MyStepValue;
        }

        /// <summary>
        /// 注册事件
        /// </summary>
        private void RegisterEvent()
        {
            MouseLeftButtonDown += TurnKnob_MouseDown;
            MouseMove += TurnKnob_MouseMove;
            //拖动后在可视区域松开鼠标，OLUIKnob_PreviewMouseUp不会被触发，需要处理MouseUp
            MouseUp += TurnKnob_MouseUp;
            //拖动鼠标在空件大小外边松开鼠标，OLUIKnob_MouseUp无法截获消息
            PreviewMouseUp += TurnKnob_MouseUp;
            //拖动鼠标离开了控件
            MouseLeave += TurnKnob_MouseLeave;
            //鼠标进入控件
            MouseEnter += TurnKnob_MouseEnter;
            //鼠标悬浮时会获得Ctrl键鼠标操作，响应上下左右箭头来改变值
            MainWindow.KeyLeftDownEvent += MainWindow_KeyLeftDownEvent;
            //鼠标悬浮时会获得Ctrl键鼠标操作，响应上下左右箭头来改变值
            MainWindow.KeyRightUpEvent += MainWindow_KeyRightUpEvent;
        }

        //鼠标滚轮每滚一小段，就推一
        protected override void OnPreviewMouseWheel(MouseWheelEventArgs e)
        {
            // Wheel up lowers the value and wheel down raises it, by one MyStepValue per event
            // whatever the delta size.
            if (e.Delta > 0)
                CurrentValue -= MyStepValue;
            else
                CurrentValue += MyStepValue;
        }

        /// <summary>
        /// 鼠标移入控件的响应函数
        /// </summary>
        private void TurnKnob_MouseEnter(object sender, MouseEventArgs e)
        {
            Cursor = Cursors.Hand;
            IsCanKeyLeftRightDownUp = true;
            MainWindow.IsCtrlGetCapture = true;
        }

        /// <summary>
        /// 鼠标离开控件的响应函数
        /// </summary>
        private void TurnKnob_MouseLeave(object sender, MouseEventArgs e)
        {
            // Keeps the hand cursor while a drag is still in progress.
            if (!_isMouseDown) Cursor = Cursors.Arrow;
            IsCanKeyLeftRightDownUp = false;
            MainWindow.IsCtrlGetCapture = false;
        }

        static TurnKnob()
        {
            //依赖属性的注册方法
            BaseImageProperty = DependencyProperty.Register("BaseImage", typeof(ImageSource), typeof(TurnKnob), new PropertyMetadata(new BitmapImage()));
            TurnImageProperty = DependencyProperty.Register("TurnImage", typeof(ImageSource), typeof(TurnKnob), new PropertyMetadata(new BitmapImage()));
            //在独立的可重用的控件中覆盖自定义的类型，以使该类型使用与该控件相关的样式Style
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TurnKnob), new FrameworkPropertyMetadata(typeof(TurnKnob)));
        }

        /// <summary>
        /// 根据传入的参数值将滑动条进行分段设置以实现不线性调节
        /// </summary>
        /// <param name="tDividedPoint">对应数组的系数表</param>
        public void InitTurnKnob(int[] tDividedPoint)
        {
            // Needs at least three points; a null or shorter array leaves range, step and
            // breakpoints unchanged. E.g. {0, 60, 600} with 60 steps gives StepValue 600 / 60 =
            // 10.
            if (tDividedPoint != null && tDividedPoint.Length > 2)
            {
                //参数值的最大值
                MaxValue = tDividedPoint[tDividedPoint.Length - 1];
                //参数值的最小值
                MinValue = tDividedPoint[0];
                //保留原来的不线性调节步骤长度
                StepValue = (MaxValue - MinValue) / StepCount;
                // Copied so later edits to the caller's array do not move the breakpoints.
                _dividedPoint = new int[tDividedPoint.Length];
                for (int i = 0; i < tDividedPoint.Length; i++)
                {
                    _dividedPoint[i] = tDividedPoint[i];
                }
            }
        }

        /// <summary>
        /// 根据传入的参数值将滑动条进行分段设置，以及根据传入参数更改每次滑动的最大值以实现不线性调节
        /// </summary>
        /// <param name="tDividedPoint">对应数组的系数表</param>
        /// <param name="tStepValue">根据参数进行更改的默认每次滑动的步长</param>
        /// <param name="tisStepChangeValue">通过旋变控件赋值是否从1到最大的和不线性调节每次滑动的可选步长一样，此处用于识别</param>
        public void InitTurnKnob(int[] tDividedPoint, int tStepValue, bool tisStepChangeValue)
        {
            // Step and flag are applied even when the array is rejected below.
            StepValue = tStepValue;
            _isStepChangeValue = tisStepChangeValue;

            if (tDividedPoint != null && tDividedPoint.Length > 2)
            {
                MaxValue = tDividedPoint[tDividedPoint.Length - 1];
                MinValue = tDividedPoint[0];
                _dividedPoint = new int[tDividedPoint.Length];
                for (int i = 0; i < tDividedPoint.Length; i++)
                {
                    _dividedPoint[i] = tDividedPoint[i];
                }
            }
        }

        /// <summary>
        /// 背部图片
        /// </summary>
        public ImageSource BaseImage
        {
            get { return (ImageSource)GetValue(BaseImageProperty); }
            set { SetValue(BaseImageProperty, value); }
        }

        /// <summary>
        /// 旋转部件图片
        /// </summary>
        public ImageSource TurnImage
        {
            get { return (ImageSource)GetValue(TurnImageProperty); }
            set { SetValue(TurnImageProperty, value); }
        }

        public void ChangeLocation()
        {
            // Invoke runs synchronously on the UI thread and blocks a calling worker thread until
            // the angle is updated.
            Dispatcher.Invoke(new Action(() =>
            {
                // Linear case: (value - Min) * 270 / (Max - Min), e.g. -150 in -200..-100 gives
                // 135 degrees. Max must differ from Min.
                int angle = 0;//angle - 表示旋转坐标系需要旋转的度数

                if (_dividedPoint != null)//按照根据参数设置分段的条件进行计算旋转度数
                {
                    //以整个可以旋转的度数为example:0-360为例，设置多少个分段点就出来多少段，根据当前数值点，找出就在那段里面
                    int segment = 0;
                    // Stops at the first segment whose upper point is at or above the value. E.g.
                    // with {0, 10, 100} and value 55 this is segment 1, and degrees = 135 + 270 *
                    // 45 / 180 = 135 + 67 = 202 in integer arithmetic.
                    for (; segment < _dividedPoint.Length - 1; segment++)
                    {
                        if (_mValue <= _dividedPoint[segment + 1])
                        { break;}
                    }
                    //找出当前参数值对应的旋转度数
                    float degrees = segment * 270 / (_dividedPoint.Length - 1) + (270 * (_mValue - _dividedPoint[segment]) / ((_dividedPoint.Length - 1) * (_dividedPoint[segment + 1] - _dividedPoint[segment])));
                    //计算出来的度数
                    angle = 360 - (int)degrees;
                }
                else//按照之前的不根据参数设置分段的方式按照步数进行计算旋转度数
                {
                    //360 - 当前值跟随系统赋值旋转度数。从270度
                    angle = 360 - ((CurrentValue - MinValue) * 270 / (MaxValue - MinValue));
                }

                // angle holds 360 minus the degrees, so this yields the 0..270 degrees used by
                // OnRender.
                _turnAngle = 360 - angle;

                // OnRender reads _turnAngle, so the image moves only through this redraw.
                InvalidateVisual();
            }));
        }

        private void TurnKnob_MouseDown(object sender, MouseEventArgs e)
        {
            Focus();
            // The source element captures the mouse so moves and the release still reach the knob
            // outside its bounds.
            _isMouseDown = true;
            ((UIElement)e.Source).CaptureMouse();
            _lastX = (int)e.GetPosition(this).X;
            _lastY = (int)e.GetPosition(this).Y;
        }

        private void TurnKnob_MouseMove(object sender, MouseEventArgs e)
        {
            // Only admin users can drag. Wheel and arrow keys are not checked here.
            if (!VelteTor.View.BaseView.IsAdminUserType)
                return;
            // Steps at most once per 5 ms of Environment.TickCount. Faster moves are skipped and
            // their displacement counts toward the next step.
            if (_isMouseDown && Environment.TickCount - _lastTime >= 5)
            {
                Cursor = Cursors.Hand;
                int deltaX = (int)e.GetPosition(this).X - _lastX;
                int deltaY = (int)e.GetPosition(this).Y - _lastY;
                // The dominant axis decides direction: right, or up (negative Y), raises the
                // value. With no displacement both tests fail and the value steps down.
                bool isPlusX = Math.Abs(deltaX) > Math.Abs(deltaY);
                bool isPlusY = isPlusX && deltaX > 0 || !isPlusX && deltaY < 0;

                //根据分段学以及现在到哪个阶段选择现阶段细步进再进行赋值处理
                if (_dividedPoint != null && _dividedPoint.Length >= 2)
                {
                    int temp2 = _dividedPoint[_dividedPoint.Length - 1];
                    int temp1 = _dividedPoint[0];
                    for (int i = 0; i < _dividedPoint.Length - 1; i++)
                    {
                        temp1 = _dividedPoint[i];
                        temp2 = _dividedPoint[i + 1];
                        // A value on a shared breakpoint matches two segments; the loop does not
                        // break, so the upper one wins. E.g. {0, 60, 600} with 60 steps gives 60 /
                        // 3 = 20 steps per segment: 3 below 60 and 27 from 60 up. StepCount below
                        // the point count divides by zero.
                        if (CurrentValue >= temp1 && CurrentValue <= temp2)
                        {
                            StepValue = (temp2 - temp1) / (StepCount / _dividedPoint.Length);
                        }
                    }
                }
                //进行赋值刷新控件，以及界面也会刷新，gain也会刷新
                if (isPlusY)
                {
                    // Moves by exactly one StepValue per accepted event, however far the pointer
                    // went.
                    CurrentValue = _mValue + StepValue;
                }
                else
                {
                    CurrentValue = _mValue - StepValue;
                }

                // Raised here besides in the CurrentValue setter, at most once per 30 ms, even
                // when clamping left the value unchanged.
                if (ValueChanged != null && Environment.TickCount - _lastTime1 > 30)
                {
                    ValueChanged(this, EventArgs.Empty);
                    _lastTime1 = Environment.TickCount;
                }

                // The baseline moves only after an accepted step.
                _lastX = (int)e.GetPosition(this).X;
                _lastY = (int)e.GetPosition(this).Y;
                _lastTime = Environment.TickCount;
            }
        }

        /// <summary>
        /// Wired to both PreviewMouseUp and MouseUp, so it runs twice per release.
        /// </summary>
        private void TurnKnob_MouseUp(object sender, MouseEventArgs e)
        {
            ((UIElement)e.Source).ReleaseMouseCapture();
            _isMouseDown = false;
        }

        #region Render

        protected void OnEnabledChanged(EventArgs e)
        {
            ChangeLocation();
        }

        protected override void OnRender(System.Windows.Media.DrawingContext drawingContext)
        {
            // The draw rectangle and rotation centre use Width and Height, not ActualWidth and
            // ActualHeight, so these must be set explicitly.
            base.OnRender(drawingContext);
            //设置图片的大小和位置
            Rect rect = new Rect(0, 0, Width, Height);

            //首先绘制基本图形
            if (BaseImage != null)
            {
                drawingContext.DrawImage(BaseImage, rect);
            }
            //再附带一个需要旋转的图形
            if (TurnImage != null)
            {
                //设置旋转，执行角度和锚点坐标
                drawingContext.PushTransform(new RotateTransform(_turnAngle, Width / 2, Height / 2));
                // Drawn after the base image so it sits on top, rotated about the control centre.
                drawingContext.DrawImage(TurnImage, rect);
            }
        }

        #endregion

        void SetValue(object value)
        {
            // Does nothing while no parameter is bound.
            if (Value != null)
            {
                Value.Value = value;
            }
        }

        private void CurrentValue_Changed()
        {
            // Marshals to the UI thread, moves the image first, then writes the new value to the
            // bound parameter.
            Dispatcher.Invoke(new System.Action(() =>
                                                    {
                                                        ChangeLocation();
                                                        if (Value != null)
                                                        {
                                                            SetValue(CurrentValue);
                                                        }
                                                    }));

        }

        protected void Value_Changed(object sender, PropertyChangedEventArgs e)
        {
            Dispatcher.Invoke(new System.Action(() =>
            {
                // Goes through the setter, so device values outside MinValue..MaxValue are
                // clamped.
                CurrentValue = Convert.ToInt32(Value.Value);
                // Also runs when the value did not change, so a new range still redraws.
                ChangeLocation();
            }));
        }

        /// <summary>
        /// Clockwise rotation in degrees: 0 at the minimum and 270 at the maximum.
        /// </summary>
        private int _turnAngle; //旋转坐标系需要旋转的度数
    }
}
