/*
 * Draws an AGC transfer curve on a grid and lets the user drag its three handles to edit the AGC
 * parameter object. The AgcParam setter moves the PropertyChanged subscriptions from the old
 * parameter to the new one. After that, a change to Bypass, Ratio, Threshold or TargetLevel calls
 * InvalidateVisual. OnRender rebuilds the axis tables through InitCoordRange, computes LinePoints
 * and the handle hit rectangles, and then draws. The mouse handlers read those rectangles and
 * LinePoints from the last render. Parameter values are integers scaled by GetMultiple(2) = 100 in
 * both directions.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Tiger.bas.DspParams;
using VelteTor.View;

namespace VelteTor.Diagram
{
    public class AgcDiagram : BaseDiagram
    {
        #region Param属性和私有成员变量
        /// <summary>
        /// Starts as a fresh AGC with no handlers attached, because only the AgcParam setter
        /// subscribes. Changes on this first instance therefore do not redraw the control by
        /// themselves.
        /// </summary>
        private AGC _agcParam = new AGC();
        public AGC AgcParam
        {
            get
            {
                return _agcParam;
            }
            set
            {
                // This is a reference comparison, so assigning the same instance again skips
                // rebinding. A null value leaves no subscriptions because both helpers check for
                // null.
                if (_agcParam != value)
                {
                    // Unsubscribing before the swap keeps the replaced parameter from redrawing
                    // this control.
                    UnBindToParam();
                    _agcParam = value;
                    BindToParam();
                    // The handler ignores its arguments, so this null call just forces one redraw
                    // for the new values.
                    AGC_PropertyChanged(null, null);
                }
            }
        }
        /// <summary>
        /// 取消绑定AGC参数属性变化
        /// </summary>
        private void UnBindToParam()
        {
            if (_agcParam != null)
            {
                _agcParam.Bypass.PropertyChanged -= AGC_PropertyChanged;
                _agcParam.Ratio.PropertyChanged -= AGC_PropertyChanged;
                _agcParam.Threshold.PropertyChanged -= AGC_PropertyChanged;
                _agcParam.TargetLevel.PropertyChanged -= AGC_PropertyChanged;
            }
        }
        /// <summary>
        /// 绑定AGC参数属性变化
        /// </summary>
        private void BindToParam()
        {
            if (_agcParam != null)
            {
                _agcParam.Bypass.PropertyChanged += AGC_PropertyChanged;
                _agcParam.Ratio.PropertyChanged += AGC_PropertyChanged;
                _agcParam.Threshold.PropertyChanged += AGC_PropertyChanged;
                _agcParam.TargetLevel.PropertyChanged += AGC_PropertyChanged;
            }
        }
        /// <summary>
        /// Param中属性发生变化的处理函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AGC_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Which property changed does not matter, because OnRender recomputes the whole curve
            // from all four values.
            InvalidateVisual();
        }
        #endregion
        #region 绘图相关
        /// <summary>
        /// An offset of 2 gives GetMultiple(2) = 100, so a stored -2450 is drawn as -24.5.
        /// </summary>
        private readonly int _thresHoldDecimalOffset = 2;
        private readonly int _targetLevelDecimalOffset = 2;
        private readonly int _ratioDecimalOffset = 2;
        public AgcDiagram()
        {
        }
        private PointParam pointParam_Threshold = new PointParam();
        private PointParam pointParam_Ratio = new PointParam();
        private PointParam pointParam_TargetLevel = new PointParam();
        /// <summary>
        /// Holds the handle chosen on mouse down, compared by reference in OnPreviewMouseMove. The
        /// initial instance matches none of the three handles, so moves edit nothing until a press
        /// lands on one.
        /// </summary>
        private PointParam pointParam_CurrCtrlPoint = new PointParam();
        /// <summary>
        /// The tables are rebuilt on every render so the pixel positions follow the current size.
        /// The x axis spreads VerMarkValues evenly left to right and the y axis spreads
        /// HorMarkValues evenly top to bottom. A level passed as both coordinates therefore lands
        /// on the output-equals-input diagonal.
        /// </summary>
        protected override void OnRender(System.Windows.Media.DrawingContext drawingContext)
        {
            // 点数组
            LinePoints = new Point[4];
            //横轴刻度
            if (IsdBuThreshold)
            {
                HorMarkValues = new float[]
                { 18, 12, 6, 0, -6, -12, -18, -24, -30, -36, -42 };
                VerMarkValues = new float[]
                { -42, -36, -30, -24, -18, -12, -6, 0, 6, 12, 18 };
            }
            else
            {
                HorMarkValues = new float[] 
                { 0, -6, -12, -18, -24, -30, -36, -42, -48, -54, -60 };
                VerMarkValues = new float[]
                { -60, -54, -48, -42, -36, -30, -24, -18, -12, -6, 0 };
            }

            // VerMarkValues is passed twice: as the vertical marks and as the lookup table behind
            // GetVerticalPointByFreq, which here turns dB levels into x positions.
            InitCoordRange(VerMarkValues, VerMarkValues, HorMarkValues);
            if (IsDrawMarkLineAndCtrlPoint)
                DrawBase(drawingContext);
            Rect myRec = new Rect(0, 0, ActualWidth, ActualHeight);
            if (IsDrawMarkLineAndCtrlPoint)
                myRec = GetValueDrawRect();
            #region 计算对应的坐标位置
            //门控电平
            float threshold = (float)_agcParam.Threshold.Value / (float)GetMultiple(_thresHoldDecimalOffset);
            //目标电平
            float target_level = (float)_agcParam.TargetLevel.Value / (float)GetMultiple(_targetLevelDecimalOffset);
            //压缩比和绘制的比例是相反的
            float ratio = (float)_agcParam.Ratio.Value / (float)GetMultiple(_ratioDecimalOffset);

            // The curve starts at the bottom-left corner of the drawing rectangle.
            LinePoints[0] = new Point(myRec.Left, myRec.Bottom);

            LinePoints[1] = GetPointByFreqGain(threshold, threshold);
            Point target_level_point = GetPointByFreqGain(target_level, target_level);

            // This point lies straight above or below the threshold, offset so that a line of
            // slope 1/ratio from it passes through the target point. Example: threshold x 90,
            // target (150, 100) and ratio 2 give (90, 100 + 30) = (90, 130). Convert.ToInt32
            // rounds the offset to whole pixels, with halves going to even.
            LinePoints[2] = new Point(LinePoints[1].X, target_level_point.Y + Convert.ToInt32((target_level_point.X - LinePoints[1].X) / ratio));
            // Continues the same 1/ratio slope to the right edge; with Right 270 the example gives
            // 130 - 90 = 40.
            LinePoints[3] = new Point(myRec.Right, LinePoints[2].Y - Convert.ToInt32((myRec.Right - LinePoints[2].X) / ratio));
            // Clamped to the control's own top edge (y 0).
            if (LinePoints[3].Y < 0) LinePoints[3].Y = 0;
            #endregion
            #region 填充区域
            // Bypass hides only the filled area; the line and the handles are still drawn.
            if (!AgcParam.Bypass.Value)
                drawingContext.DrawGeometry(
               new SolidColorBrush(FillPathColor),
               new Pen(Brushes.Transparent, 1),
               GetFillPathGeometry(myRec));
            #endregion
            #region 控制点显示区域
            // Each hit rectangle is a square of side 2 * CtrlPointRadius centred on its handle.
            pointParam_Threshold.Point = LinePoints[1];
            pointParam_Threshold.Rect = new Rect(
                LinePoints[1].X - CtrlPointRadius,
                LinePoints[1].Y - CtrlPointRadius,
                2 * CtrlPointRadius,
                2 * CtrlPointRadius);
            pointParam_Ratio.Point = LinePoints[2];
            pointParam_Ratio.Rect = new Rect(
                LinePoints[2].X - CtrlPointRadius,
                LinePoints[2].Y - CtrlPointRadius,
                2 * CtrlPointRadius,
                2 * CtrlPointRadius);
            pointParam_TargetLevel.Point = target_level_point;
            pointParam_TargetLevel.Rect = new Rect(
                target_level_point.X - CtrlPointRadius,
                target_level_point.Y - CtrlPointRadius,
                2 * CtrlPointRadius,
                2 * CtrlPointRadius);
            #endregion
            #region  连接线绘制
            drawingContext.DrawGeometry(Brushes.Transparent,
                new Pen(ConnectLineColor, 1), GetConnectLineGeometry());
            #endregion
            #region  标记线和控制点绘制
            if (IsDrawMarkLineAndCtrlPoint)
            {
                // Threshold is drawn last, so it is on top where handles overlap.
                drawingContext.DrawEllipse(CtrlPointFillColor, new Pen(CtrlPointBorderLineColor, 1), LinePoints[2], CtrlPointRadius, CtrlPointRadius);
                drawingContext.DrawEllipse(CtrlPointFillColor, new Pen(CtrlPointBorderLineColor, 1), target_level_point, CtrlPointRadius, CtrlPointRadius);
                drawingContext.DrawEllipse(CtrlPointFillColor, new Pen(CtrlPointBorderLineColor, 1), LinePoints[1], CtrlPointRadius, CtrlPointRadius);
            }
            #endregion

        }
        /// <summary>
        /// When all three rectangles contain the press, threshold wins. Otherwise the order is
        /// ratio, then threshold, then target level.
        /// </summary>
        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            if (!IsDrawMarkLineAndCtrlPoint)
                return;
            Point point = e.GetPosition(this);
            if (pointParam_Ratio.Rect.Contains(point) && pointParam_Threshold.Rect.Contains(point) && pointParam_TargetLevel.Rect.Contains(point))
            {
                IsMouseDown = true;
                pointParam_CurrCtrlPoint = pointParam_Threshold;
            }
            else
            {
                if (pointParam_Ratio.Rect.Contains(point))
                {
                    IsMouseDown = true;
                    pointParam_CurrCtrlPoint = pointParam_Ratio;
                }
                else if (pointParam_Threshold.Rect.Contains(point))
                {
                    IsMouseDown = true;
                    pointParam_CurrCtrlPoint = pointParam_Threshold;
                }
                else if (pointParam_TargetLevel.Rect.Contains(point))
                {
                    IsMouseDown = true;
                    pointParam_CurrCtrlPoint = pointParam_TargetLevel;
                }
            }
            CaptureMouse();
        }
        /// <summary>
        /// Ends a drag; the chosen handle is kept, but with IsMouseDown false, moves no longer
        /// edit.
        /// </summary>
        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            IsMouseDown = false;
            Cursor = Cursors.Arrow;
            ReleaseMouseCapture();
        }
        protected override void OnPreviewMouseMove(MouseEventArgs e)
        {
            // The body runs later through BeginInvoke. Editing only happens when
            // BaseView.IsAdminUserType is true and the handles are shown.
            this.Dispatcher.BeginInvoke((Action)(() =>
            {
                if (!BaseView.IsAdminUserType)
                    return;
                if (!IsDrawMarkLineAndCtrlPoint)
                    return;
                Point point = e.GetPosition(this);
                if (pointParam_Ratio.Rect.Contains(point) || pointParam_TargetLevel.Rect.Contains(point) || pointParam_Threshold.Rect.Contains(point))
                {
                    Cursor = Cursors.SizeAll;
                }
                else
                {
                    Cursor = Cursors.Arrow;
                }
                if (IsMouseDown)
                {
                    // Masking keeps the ticks non-negative, and masking the difference gives the
                    // right elapsed time across a wrap. Example: last 2147483640 and now 5 give
                    // 13. Moves less than MinTickNum ms apart are dropped.
                    int tickCount = (Environment.TickCount & Int32.MaxValue);
                    if (((tickCount - _tickCount) & Int32.MaxValue) < MinTickNum)
                        return;
                    _tickCount = (Environment.TickCount & Int32.MaxValue);
                    Cursor = Cursors.SizeAll;
                    if (pointParam_CurrCtrlPoint.Equals(pointParam_Threshold))
                    {
                        // Only the x position counts: it is mapped back through OnRender's table,
                        // scaled by 100 and truncated. With 11 marks from -60 to 0 over 240 px
                        // starting at 30, x 90 gives -45, stored as -4500.
                        _agcParam.Threshold.Value = (int)(GetFreqByHorizontalPoint((int)point.X) * GetMultiple(_thresHoldDecimalOffset));
                    }
                    else if (pointParam_CurrCtrlPoint.Equals(pointParam_TargetLevel))
                    {
                        _agcParam.TargetLevel.Value = (int)(GetFreqByHorizontalPoint((int)point.X) * GetMultiple(_targetLevelDecimalOffset));
                    }
                    else if (pointParam_CurrCtrlPoint.Equals(pointParam_Ratio))
                    {

                        // The target position is recomputed from the parameter, not taken from the
                        // last render's handle.
                        float target_level = _agcParam.TargetLevel.Value / (float)GetMultiple(_targetLevelDecimalOffset);
                        Point target_level_point = GetPointByFreqGain(target_level, target_level);
                        // Inverts OnRender: ratio is the gap from threshold to target divided by
                        // how far the pointer sits below the target. Example: a 60 px gap with the
                        // pointer 30 px below gives 2, stored as 200. A pointer at or above the
                        // target row sets Ratio.max.
                        if (point.Y > target_level_point.Y)
                            _agcParam.Ratio.Value = Convert.ToInt32((target_level_point.X - LinePoints[1].X) / (float)(point.Y - target_level_point.Y) * GetMultiple(_ratioDecimalOffset));
                        else
                            _agcParam.Ratio.Value = _agcParam.Ratio.max;
                    }

                }
            }));
        }
        #endregion
    }
}
