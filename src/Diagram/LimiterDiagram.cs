/*
 * Draws a limiter's transfer curve and lets the user drag its knee to change the threshold. The
 * curve is a line from the bottom-left corner of the value area up to a knee at (threshold,
 * threshold), then a flat line to the right edge. When the limiter is not bypassed, the area is
 * filled as well. Assigning LimitParam moves the PropertyChanged subscriptions to the new Limiter,
 * so later parameter changes repaint the control. OnRender refreshes the knee's hit rectangle,
 * which the mouse handlers use for hit testing, so dragging depends on at least one prior render.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using Tiger.bas.DspParams;

namespace VelteTor.Diagram
{
    public class LimiterDiagram : BaseDiagram
    {
        /// <summary>
        /// The setter only rebinds when a different object is assigned. Handlers are detached from
        /// the old Limiter first, so the old Limiter stops repainting this control.
        /// </summary>
        public Limiter LimitParam
        {
            get { return _limitParam; }
            set
            {
                if (!object.ReferenceEquals(_limitParam, value))
                {
                    UnBindToParam();
                    _limitParam = value;
                    BindToParam();
                    this.InvalidateVisual();
                }
            }
        }

        #region 成员变量
        /// <summary>
        /// The same offset scales the threshold both when rendering and when dragging. Changing it
        /// in one place only would break the round trip between screen position and the stored
        /// integer.
        /// </summary>
        private int ThresHoldDecimalOffset = 2;
        private Limiter _limitParam = new Limiter();
        /// <summary>
        /// Holds the knee's screen position and its hit rectangle, both recomputed on every render.
        /// </summary>
        private PointParam pointParam_Threshold = new PointParam();
        /// <summary>
        /// Holds the control point chosen by the last left-button press. The mouse move handler
        /// compares it with pointParam_Threshold.
        /// </summary>
        private PointParam pointParam_CurrCtrlPoint = new PointParam();
        #endregion

        #region -=绘图=-
        protected override void OnRender(DrawingContext drawingContext)
        {
            LinePoints = new Point[3];

            // Both branches use nine marks spaced 6 dB apart: the dBu scale runs from +18 to -30,
            // the other from 0 to -48.
            if (this.IsdBuThreshold)
            {
                HorMarkValues = new float[] { 18, 12, 6, 0, -6, -12, -18, -24, -30 };
                VerMarkValues = new float[] { -30, -24, -18, -12, -6, 0, 6, 12, 18 };
            }
            else
            {
                HorMarkValues = new float[] { 0, -6, -12, -18, -24, -30, -36, -42, -48 };
                VerMarkValues = new float[] { -48, -42, -36, -30, -24, -18, -12, -6, 0 };
            }
            InitCoordRange(VerMarkValues, VerMarkValues, HorMarkValues);

            //画背景图
            if (IsDrawMarkLineAndCtrlPoint)
                DrawBase(drawingContext);

            // When marks and the control point are not drawn, the curve spans the whole control.
            Rect valueRct = new Rect(0, 0, this.ActualWidth, this.ActualHeight);
            if (IsDrawMarkLineAndCtrlPoint)
                valueRct = GetValueDrawRect();

            // The threshold is stored as an integer and divided here to get its float dB value.
            float Threshold = (float)_limitParam.LThresHold.Value / GetMultiple(ThresHoldDecimalOffset);

            // For example, with the threshold at -12 the points are: bottom-left corner, the knee
            // at (-12, -12), and the right edge at the knee's height.
            LinePoints[0] = new Point(valueRct.Left, valueRct.Top + valueRct.Height);
            LinePoints[1] = GetPointByFreqGain(Threshold, Threshold);
            LinePoints[2] = new Point(valueRct.Left + valueRct.Width, LinePoints[1].Y);

            //画限制区域的填充区域
            if (_limitParam.Bypass.Value == false)
                drawingContext.DrawGeometry(new SolidColorBrush(FillPathColor), new Pen(Brushes.Transparent, 1),
                GetFillPathGeometry(valueRct));

            // The hit rectangle is a square of side 2 × CtrlPointRadius centred on the knee.
            pointParam_Threshold.Point = LinePoints[1];
            pointParam_Threshold.Rect = new Rect(LinePoints[1].X - CtrlPointRadius, LinePoints[1].Y - CtrlPointRadius, 2 * CtrlPointRadius, 2 * CtrlPointRadius);

            drawingContext.DrawLine(new Pen(ConnectLineColor, 1), LinePoints[0], LinePoints[1]);
            drawingContext.DrawLine(new Pen(ConnectLineColor, 1), LinePoints[1], LinePoints[2]);

            if (IsDrawMarkLineAndCtrlPoint)
                drawingContext.DrawEllipse(CtrlPointFillColor, new Pen(CtrlPointBorderLineColor, 1),
                LinePoints[1], CtrlPointRadius, CtrlPointRadius);
        }
        #endregion

        #region -=绑定和事件=-
        private void UnBindToParam()
        {
            if (_limitParam != null)
            {
                _limitParam.Bypass.PropertyChanged -= Limiter_PropertyChanged;
                _limitParam.LThresHold.PropertyChanged -= Limiter_PropertyChanged;
            }
        }
        private void BindToParam()
        {
            if (_limitParam != null)
            {
                _limitParam.Bypass.PropertyChanged += Limiter_PropertyChanged;
                _limitParam.LThresHold.PropertyChanged += Limiter_PropertyChanged;
            }
        }
        private void Limiter_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.InvalidateVisual();
        }

        #endregion

        #region -=鼠标事件=-
        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            if (IsDrawMarkLineAndCtrlPoint == false)
                return;

            IsMouseDown = true;
            Point CurrentPiont = e.GetPosition(this);
            // If the press misses the knee, pointParam_CurrCtrlPoint is cleared, so a later drag
            // does not move the threshold.
            if (pointParam_Threshold.Rect.Contains(CurrentPiont))
                pointParam_CurrCtrlPoint = pointParam_Threshold;
            else
                pointParam_CurrCtrlPoint = new PointParam();

            this.CaptureMouse();
        }
        /// <summary>
        /// Releasing always ends dragging and restores the arrow cursor, even if the press returned
        /// early.
        /// </summary>
        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            IsMouseDown = false;
            this.Cursor = Cursors.Arrow;
            this.ReleaseMouseCapture();
        }
        protected override void OnPreviewMouseMove(MouseEventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(delegate // public delegate void Action：封装一个方法,该方法不具有参数并且不返回值。
            {
                // The checks run inside the queued delegate, so they are evaluated when the
                // dispatcher runs it.
                if (VelteTor.View.BaseView.IsAdminUserType == false)
                    return; //只允许工程模式下操作

                if (IsDrawMarkLineAndCtrlPoint == false)
                    return;

                System.Windows.Point CurrentPiont = e.GetPosition(this);

                if (pointParam_Threshold.Rect.Contains(CurrentPiont))
                {
                    this.Cursor = Cursors.SizeAll;
                }
                else
                {
                    this.Cursor = Cursors.Arrow;
                }

                if (IsMouseDown)
                {
                    // Masking with int.MaxValue keeps both tick values non-negative, and the
                    // difference is taken modulo 2^31. For example, a previous value of 100 and a
                    // current one of 130 give 30; moves arriving sooner than MinTickNum apart are
                    // dropped.
                    int SpanTickNum = ((Environment.TickCount & int.MaxValue) - this._tickCount) & int.MaxValue;
                    if (SpanTickNum < MinTickNum) return;
                    _tickCount = Environment.TickCount & int.MaxValue;

                    this.Cursor = Cursors.SizeAll;
                    if (pointParam_CurrCtrlPoint.Equals(pointParam_Threshold))
                    {
                        // Only the horizontal position is used, because the knee lies on the
                        // diagonal where both coordinates equal the threshold.
                        _limitParam.LThresHold.Value = Convert.ToInt32(GetFreqByHorizontalPoint((int)CurrentPiont.X) * GetMultiple(ThresHoldDecimalOffset));
                    }
                }
            }), new object[0]); // Dispatcher 表示一个对象，该对象管理线程的工作项队列。
        }
        #endregion

    }
}
