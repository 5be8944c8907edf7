/*
 * Draws a compressor's input/output curve and lets the user drag its threshold and ratio points.
 * CompParam holds the Compress object, and changes to its Bypass, CThresHold and CRatio trigger a
 * redraw through COMP_PropertyChanged. OnRender turns the stored integer values into a three-point
 * curve and records each control point's hit box. A mouse press picks a point from those boxes,
 * and throttled mouse moves write new integer values back into CompParam, which then redraws
 * through the same events.
 */
using Tiger.bas.DspParams;

using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace VelteTor.Diagram
{
    public class CompressDiagram : BaseDiagram
    {
        /// <summary>
        /// Used with GetMultiple to convert between the stored integer values and the shown
        /// threshold and ratio.
        /// </summary>
        public int ThresHoldDecimalOffset = 2;
        public int RatioDecimalOffset = 2;

        private PointParam pointParam_Threshold = new PointParam();
        private PointParam pointParam_Ratio = new PointParam();
        private PointParam pointParam_CurrCtrlPoint = new PointParam();

        private Compress _compParam = new Compress();
        public Compress CompParam
        {
            get
            {
                return _compParam;
            }
            set
            {
                // Replacing the object moves the PropertyChanged handlers from the old Bypass,
                // CThresHold and CRatio to the new ones, so only the current object's changes
                // redraw; assigning the same object again does nothing.
                if (_compParam != value)
                {
                    UnBindToParam();
                    _compParam = value;
                    BindToParam();

                    InvalidateVisual();
                }
            }
        }

        private void UnBindToParam()
        {
            if (_compParam != null)
            {
                _compParam.Bypass.PropertyChanged -= new PropertyChangedEventHandler(COMP_PropertyChanged);
                _compParam.CThresHold.PropertyChanged -= new PropertyChangedEventHandler(COMP_PropertyChanged);
                _compParam.CRatio.PropertyChanged -= new PropertyChangedEventHandler(COMP_PropertyChanged);
            }
        }

        private void BindToParam()
        {
            if (_compParam != null)
            {
                _compParam.Bypass.PropertyChanged += new PropertyChangedEventHandler(COMP_PropertyChanged);
                _compParam.CThresHold.PropertyChanged += new PropertyChangedEventHandler(COMP_PropertyChanged);
                _compParam.CRatio.PropertyChanged += new PropertyChangedEventHandler(COMP_PropertyChanged);
            }
        }

        private void COMP_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            InvalidateVisual();
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            // The marks depend on IsdBuThreshold: either 18 down to -30 or 0 down to -48, in 6 dB
            // steps, with the same set on both axes.
            LinePoints = new Point[3];
            if (IsdBuThreshold)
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
            if (IsDrawMarkLineAndCtrlPoint)
                DrawBase(drawingContext);

            // 绘制压
            Rect DrawRect = new Rect(0, 0, ActualWidth, ActualHeight);
            if (IsDrawMarkLineAndCtrlPoint)
                DrawRect = GetValueDrawRect();
            float ratio = (float)_compParam.CRatio.Value / (float)GetMultiple(RatioDecimalOffset);
            float threshold = (float)_compParam.CThresHold.Value / (float)GetMultiple(ThresHoldDecimalOffset);

            // The curve runs from the bottom-left corner up the 1:1 diagonal to the threshold
            // point, where input equals output.
            LinePoints[0] = new Point(DrawRect.Left, DrawRect.Top + DrawRect.Height);
            LinePoints[1] = GetPointByFreqGain(threshold, threshold);

            // Above the threshold the line rises by the remaining width divided by the ratio, e.g.
            // 200 px and ratio 4 give 50 px; at the maximum ratio it sits 4 px above the threshold
            // point instead.
            LinePoints[2] = new Point(DrawRect.Left + DrawRect.Width, _compParam.CRatio.Value == _compParam.CRatio.max ? LinePoints[1].Y - 4 : (int)(LinePoints[1].Y - (DrawRect.Left + DrawRect.Width - LinePoints[1].X) / ratio));

            // A point above the top edge is pulled down to 0 so it stays inside the control.
            if (LinePoints[2].Y < 0)
                LinePoints[2].Y = 0;

            // The fill is left out while the compressor is bypassed; the lines are drawn either
            // way.
            if (!_compParam.Bypass.Value)
                drawingContext.DrawGeometry(new SolidColorBrush(FillPathColor), new Pen(Brushes.Transparent, 1), GetFillPathGeometry(DrawRect));    // 绘制填充多边形边框和填充范围

            // Hit boxes are refreshed on every render, so mouse handling tests where the points
            // were last drawn.
            pointParam_Threshold.Point = LinePoints[1];
            pointParam_Threshold.Rect = new Rect(LinePoints[1].X - CtrlPointRadius, LinePoints[1].Y - CtrlPointRadius, 2 * CtrlPointRadius, 2 * CtrlPointRadius);

            pointParam_Ratio.Point = LinePoints[2];
            pointParam_Ratio.Rect = new Rect(LinePoints[2].X - CtrlPointRadius, LinePoints[2].Y - CtrlPointRadius, 2 * CtrlPointRadius, 2 * CtrlPointRadius);

            // 绘制控制点
            drawingContext.DrawLine(new Pen(ConnectLineColor, 1), LinePoints[0], LinePoints[1]);
            drawingContext.DrawLine(new Pen(ConnectLineColor, 1), LinePoints[1], LinePoints[2]);

            if (IsDrawMarkLineAndCtrlPoint)
            {
                drawingContext.DrawEllipse(CtrlPointFillColor, new Pen(CtrlPointBorderLineColor, 1), LinePoints[2], CtrlPointRadius, CtrlPointRadius);
                drawingContext.DrawEllipse(CtrlPointFillColor, new Pen(CtrlPointBorderLineColor, 1), LinePoints[1], CtrlPointRadius, CtrlPointRadius);
            }
        }

        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            if (!IsDrawMarkLineAndCtrlPoint)
                return;

            Point p = e.GetPosition(this);

            // When the two boxes overlap, the threshold point wins; a press on neither leaves
            // IsMouseDown false, but the mouse is still captured.
            if (pointParam_Ratio.Rect.Contains(p) && pointParam_Threshold.Rect.Contains(p))
            {
                IsMouseDown = true;
                pointParam_CurrCtrlPoint = pointParam_Threshold;
            }
            else
            {
                if (pointParam_Ratio.Rect.Contains(p))
                {
                    IsMouseDown = true;
                    pointParam_CurrCtrlPoint = pointParam_Ratio;
                }
                else if (pointParam_Threshold.Rect.Contains(p))
                {
                    IsMouseDown = true;
                    pointParam_CurrCtrlPoint = pointParam_Threshold;
                }
            }

            CaptureMouse();
        }

        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            IsMouseDown = false;
            Cursor = Cursors.Arrow;
            ReleaseMouseCapture();
        }

        protected override void OnPreviewMouseMove(MouseEventArgs e)
        {
            // The handling is queued on the dispatcher and runs only for an admin user and while
            // control points are shown.
            Dispatcher.BeginInvoke(new System.Action(() =>
            {
                if (!VelteTor.View.BaseView.IsAdminUserType)
                    return;

                if (!IsDrawMarkLineAndCtrlPoint)
                    return;

                Point p = e.GetPosition(this);

                if (pointParam_Ratio.Rect.Contains(p) || pointParam_Threshold.Rect.Contains(p))
                {
                    Cursor = Cursors.SizeAll;
                }
                else
                {
                    Cursor = Cursors.Arrow;
                }

                if (IsMouseDown)
                {
                    // Milliseconds since the last applied move; masking TickCount to non-negative
                    // values keeps the difference valid when the counter wraps, and moves closer
                    // together than MinTickNum are dropped.
                    int tickCount = ((System.Environment.TickCount & int.MaxValue) - _tickCount) & int.MaxValue;
                    if (tickCount < MinTickNum)
                        return;

                    _tickCount = System.Environment.TickCount & int.MaxValue;

                    Cursor = Cursors.SizeAll;
                    if (pointParam_CurrCtrlPoint.Equals(pointParam_Threshold))
                    {
                        // The threshold follows the pointer's x, scaled back to the stored
                        // integer.
                        _compParam.CThresHold.Value = System.Convert.ToInt32(GetFreqByHorizontalPoint((int)p.X) * GetMultiple(ThresHoldDecimalOffset));
                    }
                    else if (pointParam_CurrCtrlPoint.Equals(pointParam_Ratio))
                    {
                        Rect DrawRect = GetValueDrawRect();
                        // The ratio inverts the rendering formula: remaining width over the height
                        // above the threshold point, e.g. 200 px over 50 px gives 4. A pointer
                        // level with or below the threshold sets the maximum ratio, which avoids a
                        // zero or negative height.
                        if (p.Y >= LinePoints[1].Y)
                            _compParam.CRatio.Value = _compParam.CRatio.max;
                        else
                            _compParam.CRatio.Value = System.Convert.ToInt32((DrawRect.Right - LinePoints[1].X) * GetMultiple(RatioDecimalOffset) / (LinePoints[1].Y - p.Y));
                    }
                }
            }), new object[0]);
        }
    }
}
