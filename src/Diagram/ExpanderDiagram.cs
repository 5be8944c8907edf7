/*
 * Draws an expander transfer curve on a level-versus-level grid and lets the user drag its two
 * control points to edit the threshold and ratio of the bound parameter object. The ExpParam
 * setter moves PropertyChanged subscriptions from the old parameter object to the new one, so that
 * a change to bypass, threshold or ratio schedules a redraw. OnRender places the threshold knee on
 * the unity diagonal and drops a line from it, whose slope comes from the ratio, to the bottom
 * edge. It stores both points and their hit rectangles in fields. The mouse handlers read those
 * fields and write new integer values back into the parameter, so they depend on a render having
 * already run.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Input;
using DspParams = Tiger.bas.DspParams;
using VelteTor.View;

namespace VelteTor.Diagram
{
    public class ExpanderDiagram : BaseDiagram
    {
        private DspParams.Expander _expParam = new DspParams.Expander();
        /// <summary>
        /// Assigning a new parameter unsubscribes from the previous instance before subscribing to
        /// the new one, so a discarded parameter no longer redraws this diagram; a value that
        /// compares equal to the current one is ignored.
        /// </summary>
        public DspParams.Expander ExpParam
        {
            get { return _expParam; }
            set
            {
                if (_expParam != value)
                {
                    this.UnBindToParam();
                    _expParam = value;
                    this.BindToParam();
                    this.InvalidateVisual();
                }
            }
        }

        /// <summary>
        /// Removal works with a freshly built delegate because delegates compare by method and
        /// target, so it matches the one added in BindToParam.
        /// </summary>
        private void UnBindToParam()
        {
            if (_expParam != null)
            {
                _expParam.Bypass.PropertyChanged -= new PropertyChangedEventHandler(Expander_PropertyChanged);
                _expParam.EThresHold.PropertyChanged -= new PropertyChangedEventHandler(Expander_PropertyChanged);
                _expParam.ERatio.PropertyChanged -= new PropertyChangedEventHandler(Expander_PropertyChanged);
            }
        }

        private void BindToParam()
        {
            if (_expParam != null)
            {
                _expParam.Bypass.PropertyChanged += new PropertyChangedEventHandler(Expander_PropertyChanged);
                _expParam.EThresHold.PropertyChanged += new PropertyChangedEventHandler(Expander_PropertyChanged);
                _expParam.ERatio.PropertyChanged += new PropertyChangedEventHandler(Expander_PropertyChanged);
            }
        }

        /// <summary>
        /// Only schedules a redraw; the new values are read in OnRender.
        /// </summary>
        void Expander_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.InvalidateVisual();
        }

        void ExpanderStyle_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.InvalidateVisual();
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            // Rebuilt on every render; the ratio drag in OnPreviewMouseMove uses LinePoints[1]
            // from the last render.
            LinePoints = new Point[3];
            //界面显示初始化
            Rect valueDrawRect = new Rect(0, 0, ActualWidth, ActualHeight);
            // With marks and control points shown, the curve is confined to the base class's value
            // rectangle; otherwise it fills the whole control.
            if (IsDrawMarkLineAndCtrlPoint) valueDrawRect = GetValueDrawRect();

            //水平线
            float[] verticalBisectrixPointsGain = new float[] { 18, 12, 6, 0f, -6, -12, -18, -24, -30, -36, -42, -48, -54 };
            // Each scale has 13 levels 6 dB apart, from 18 down to -54 when IsdBuThreshold is set
            // and from 0 down to -72 otherwise, so the grid has 12 equal intervals.
            float[] verticalBisectrixPointsFeqFixed_Threshold = new float[] { 18, 12, 6, 0f, -6, -12, -18, -24, -30, -36, -42, -48, -54 };

            if (!IsdBuThreshold)
            {
                verticalBisectrixPointsGain = new float[] { 0f, -6, -12, -18, -24, -30, -36, -42, -48, -54, -60, -66, -72 };
                verticalBisectrixPointsFeqFixed_Threshold = new float[] { 0f, -6, -12, -18, -24, -30, -36, -42, -48, -54, -60, -66, -72 };
            }


            float[] verticalBisectrixPointsFeqFixed_Ratio = new float[] { 18, 12, 6, 0f, -6, -12, -18, -24, -30, -36, -42, -48, -54 };
            if (!IsdBuThreshold) verticalBisectrixPointsFeqFixed_Ratio = new float[] { 0f, -6, -12, -18, -24, -30, -36, -42, -48, -54, -60, -66, -72 };

            float[] horizontalBisectrixPointsPosition = new float[verticalBisectrixPointsGain.Length];
            float[] verticalBisectrixPointsPosition = new float[verticalBisectrixPointsFeqFixed_Threshold.Length];
            //垂直线
            HorMarkValues = new float[] { 18, 12, 6, 0f, -6, -12, -18, -24, -30, -42, -48, -54 };
            VerMarkValues = new float[] { -54, -48, -42, -36, -30, -24, -18, -12, -6, 0f, 6, 12, 18 };

            if (!IsdBuThreshold)
            {
                HorMarkValues = new float[] { 0f, -6, -12, -18, -24, -30, -36, -42, -48, -54, -60 };
                VerMarkValues = new float[] { -60, -54, -48, -42, -36, -30, -24, -18, -12, -6, 0f };
            }


            InitCoordRange(VerMarkValues, VerMarkValues, HorMarkValues);


            // Level i sits at Top + i·Height/12, so the highest level is at the top edge; with Top
            // 0 and Height 240, index 3 (0 on the first scale) lands at y 60.
            for (int i = 0; i < verticalBisectrixPointsGain.Length; i++)
                horizontalBisectrixPointsPosition[i] = (float)(valueDrawRect.Top + (float)valueDrawRect.Height / (verticalBisectrixPointsGain.Length - 1) * i);

            // Level i sits at Right − i·Width/12, so levels fall from right to left. Because x and
            // y share the same values, equal input and output levels lie on the diagonal from
            // top-right to bottom-left.
            for (int i = 0; i < verticalBisectrixPointsFeqFixed_Threshold.Length; i++)
                verticalBisectrixPointsPosition[i] = (float)(valueDrawRect.Right - (float)valueDrawRect.Width / (verticalBisectrixPointsFeqFixed_Threshold.Length - 1) * i);


            // Stored values are integers scaled by GetMultiple of the decimal offset; dividing
            // turns them back into levels.
            float thresholdLevel = (float)_expParam.EThresHold.Value / (float)GetMultiple(ThresHoldDecimalOffset);
            float rateLevel = (float)_expParam.ERatio.Value / (float)GetMultiple(RatioDecimalOffset);

            LinePoints[0] = new Point(valueDrawRect.Right, valueDrawRect.Top);
            // Using the threshold for both coordinates puts the knee on the diagonal, where output
            // equals input.
            LinePoints[1] = GetPointByFreqGain2(thresholdLevel, thresholdLevel, verticalBisectrixPointsFeqFixed_Ratio, verticalBisectrixPointsPosition, verticalBisectrixPointsGain, horizontalBisectrixPointsPosition);
            // The horizontal run is drop / rateLevel · Width/Height, rounded to whole pixels.
            // Example with a 240×240 rect at the origin and the knee at (180, 60): the drop is
            // 180, and ratio 2 gives X = 180 − 90 = 90 at the bottom edge. A rateLevel of zero
            // gives an infinite or NaN quotient, which Convert.ToInt32 rejects with an
            // OverflowException.
            LinePoints[2] = new Point(LinePoints[1].X - Convert.ToInt32((valueDrawRect.Bottom - LinePoints[1].Y) / rateLevel / ((float)valueDrawRect.Height / (float)valueDrawRect.Width)), valueDrawRect.Bottom);
            // Pinning X to the left edge makes the last segment end at the bottom-left corner
            // instead of keeping its slope.
            if (LinePoints[2].X < valueDrawRect.Left) LinePoints[2].X = valueDrawRect.Left;

            // Hit rectangles are squares of side 2·CtrlPointRadius centred on each point, and the
            // mouse handlers test against them.
            pointParam_Threshold.Point = LinePoints[1];
            pointParam_Threshold.Rect = new Rect(LinePoints[1].X - CtrlPointRadius, LinePoints[1].Y - CtrlPointRadius, 2 * CtrlPointRadius, 2 * CtrlPointRadius);

            pointParam_Ratio.Point = LinePoints[2];
            pointParam_Ratio.Rect = new Rect(LinePoints[2].X - CtrlPointRadius, LinePoints[2].Y - CtrlPointRadius, 2 * CtrlPointRadius, 2 * CtrlPointRadius);

            //绘制坐标轴等
            if (IsDrawMarkLineAndCtrlPoint) DrawBase(drawingContext);

            
            // Only the fill is skipped in bypass; the curve lines below are still drawn.
            if (!_expParam.Bypass.Value) //bypass 时不画
            {
                drawingContext.DrawGeometry(new SolidColorBrush(FillPathColor), new Pen(Brushes.Transparent, 1), GetFillPathGeometry(valueDrawRect));//填充
            }
            drawingContext.DrawLine(new Pen(ConnectLineColor, 1), LinePoints[0], LinePoints[1]);
            drawingContext.DrawLine(new Pen(ConnectLineColor, 1), LinePoints[1], LinePoints[2]);
            if (IsDrawMarkLineAndCtrlPoint)
            {
                drawingContext.DrawEllipse(CtrlPointFillColor, new Pen(CtrlPointBorderLineColor, 1), LinePoints[2], CtrlPointRadius, CtrlPointRadius);
                // The threshold circle is drawn last, so it is on top when the points overlap,
                // which matches the mouse-down preference for the threshold.
                drawingContext.DrawEllipse(CtrlPointFillColor, new Pen(CtrlPointBorderLineColor, 1), LinePoints[1], CtrlPointRadius, CtrlPointRadius);
            }
        }


        /// <summary>
        /// X comes from the first value/position pair and Y from the second; OnRender passes the
        /// same level scale for both.
        /// </summary>
        public Point GetPointByFreqGain2(float freq, float gain, float[] _verticalBisectrixPointsFeqr, float[] _verticalBisectrixPointsPosition, float[] _horizontalMarkValuePoints, float[] _horizontalBisectrixPointsPosition)
        {
            return new Point(GetVerticalPointByFreq(freq, _verticalBisectrixPointsFeqr, _verticalBisectrixPointsPosition),
                             GetHorizontalPointByGain(gain, _horizontalMarkValuePoints, _horizontalBisectrixPointsPosition));
        }

        public float GetVerticalPointByFreq(float freq, float[] _verticalBisectrixPointsFeqr, float[] _verticalBisectrixPointsPosition)
        {
            float point = GetPointByValue(freq, _verticalBisectrixPointsFeqr, _verticalBisectrixPointsPosition);
            return point;
        }

        public float GetHorizontalPointByGain(float gain, float[] _horizontalMarkValuePoints, float[] _horizontalBisectrixPointsPosition)
        {
            float point = GetPointByValue(gain, _horizontalMarkValuePoints, _horizontalBisectrixPointsPosition);
            return point;
        }

        /// <summary>
        /// Converts a level to a pixel by linear interpolation between matching entries of two
        /// parallel arrays. The value is clamped to the end values first, and the method returns 0
        /// when the lengths differ or no segment holds the value. Example on the 18…-54 scale: -3
        /// falls in segment 3 (0 to -6) with diff -3, giving the point halfway between positions 3
        /// and 4.
        /// </summary>
        public float GetPointByValue(float value, float[] valueRegion, float[] pointRegion)
        {
            float valueMax = Math.Max(valueRegion[0], valueRegion[valueRegion.Length - 1]);
            float valueMin = Math.Min(valueRegion[0], valueRegion[valueRegion.Length - 1]);


            //不是一个坐标范围  不能计算返回
            if (valueRegion.Length != pointRegion.Length) return 0;

            value = Math.Max(valueMin, Math.Min(value, valueMax));  //限制value的最小最大值

            // The last entry needs its own case because GetValueRegionIndex matches equality only
            // at the left end of a segment.
            if (value == valueRegion[valueRegion.Length - 1]) return pointRegion[valueRegion.Length - 1];

            int index = GetValueRegionIndex(value, valueRegion);
            if (index != -1)
            {
                //存在value可以在z坐标中找到对应的位置
                float topPoint = pointRegion[index];
                float bottomPoint = pointRegion[index + 1];
                float topValue = valueRegion[index];
                float bottomValue = valueRegion[index + 1];
                float diff = value - topValue;
                float point = (float)topPoint + ((float)(bottomPoint - topPoint) / (float)(bottomValue - topValue)) * diff;
                return point;
            }
            else
            {
                //不存在 返回0
                return 0;
            }
        }

        /// <summary>
        /// Returns the first segment index whose open interval contains the value or whose left
        /// entry equals it. Using each pair's min and max makes it work on ascending or descending
        /// arrays. Returns -1 when nothing matches, as for NaN.
        /// </summary>
        public int GetValueRegionIndex(float value, float[] valueRegion)
        {
            //注意:必须保证valueRegion排序排序 带找的value值可以valueRegion区域内
            for (int i = 0; i < valueRegion.Length - 1; i++)
            {
                float valueMax = Math.Max(valueRegion[i], valueRegion[i + 1]);
                float valueMin = Math.Min(valueRegion[i], valueRegion[i + 1]);
                if ((valueMin < value && value < valueMax) || (value == valueRegion[i]))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// When the press lands in both rectangles, the threshold wins. The mouse is captured even
        /// on a miss, but IsMouseDown is set only on a hit.
        /// </summary>
        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            if (!IsDrawMarkLineAndCtrlPoint) return;
            Point p = e.GetPosition(this);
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
            this.CaptureMouse();
        }

        /// <summary>
        /// Ends any drag and releases the capture taken on button down.
        /// </summary>
        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            IsMouseDown = false;
            Cursor = Cursors.Arrow;
            this.ReleaseMouseCapture();
        }

        protected override void OnPreviewMouseMove(MouseEventArgs e)
        {
            // The work is queued on the dispatcher and runs after this handler returns.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                // Cursor feedback and dragging apply only to admin users.
                if (!BaseView.IsAdminUserType) return;
                if (!IsDrawMarkLineAndCtrlPoint) return;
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
                    // Masking keeps both ticks non-negative and makes the subtraction survive
                    // wraparound. Example: stored 2147483600 and now 50 give 98 elapsed
                    // milliseconds.
                    int diff = ((Environment.TickCount & Int32.MaxValue) - _tickCount) & Int32.MaxValue;
                    // Throttles edits; moves arriving sooner than MinTickNum after the last
                    // accepted one are dropped.
                    if (diff < MinTickNum) return;

                    _tickCount = Environment.TickCount & Int32.MaxValue;
                    Cursor = Cursors.SizeAll;

                    if (pointParam_CurrCtrlPoint.Equals(pointParam_Threshold))
                    {
                        // The knee lies on the diagonal, so x alone fixes the level; it is scaled
                        // back to the stored integer form.
                        int value = Convert.ToInt32(GetFreqByHorizontalPoint((int)p.X) * GetMultiple(ThresHoldDecimalOffset));
                        _expParam.EThresHold.Value = value;
                    }
                    else if (pointParam_CurrCtrlPoint.Equals(pointParam_Ratio))
                    {
                        Rect valueDrawRect = GetValueDrawRect();
                        // This inverts the render formula: ratio = drop / run · Width/Height. A
                        // run of 90 for a drop of 180 in a square rect gives 2, before scaling. A
                        // pointer at or right of the knee sets the maximum ratio.
                        if (p.X < LinePoints[1].X)
                            _expParam.ERatio.Value = Convert.ToInt32(((valueDrawRect.Bottom - LinePoints[1].Y) / (float)(LinePoints[1].X - p.X) * ((float)valueDrawRect.Width / (float)valueDrawRect.Height)) * GetMultiple(RatioDecimalOffset));
                        else
                            _expParam.ERatio.Value = _expParam.ERatio.max;
                    }
                }
            }));
        }

        /// <summary>
        /// Hit areas and positions refreshed on each render; pointParam_CurrCtrlPoint records which
        /// point the current drag edits.
        /// </summary>
        PointParam pointParam_Threshold = new PointParam();
        PointParam pointParam_Ratio = new PointParam();
        PointParam pointParam_CurrCtrlPoint = new PointParam();
        /// <summary>
        /// Decimal offsets passed to GetMultiple when converting between stored integers and
        /// displayed levels.
        /// </summary>
        public int ThresHoldDecimalOffset = 2;
        public int RatioDecimalOffset = 2;
    }
}
