/*
 * Base UserControl for diagrams: style properties that redraw on change, grid painters and two
 * value-to-pixel mappings. GetX, GetY, GetPhaseY and their inverses GetF, GetD and GetD2 use a
 * log-frequency axis and the MinDb..MaxDb range, and they serve DrawEqBase. The other mapping is
 * table driven. InitCoordRange stores the mark arrays and builds evenly spaced pixel positions for
 * them. GetPointByFreqGain and GetFreqByHorizontalPoint then interpolate linearly between
 * neighbouring marks. The position arrays are null until InitCoordRange runs and depend on the
 * size at that moment. LinePoints is filled by a derived class and read by both geometry builders.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;


namespace VelteTor.Diagram
{
    public class BaseDiagram : UserControl
    {
        #region 枚举类型
        /// <summary>
        /// Byte-backed, so each value fits in one byte.
        /// </summary>
        public enum EqFilterType : byte
        {
            peq,
            lowshelf6db,
            lowshelf12db,
            highshelf6db,
            highshelf12db,
            AP1ST,
            AP2ST,
            BPF,
            HPF,
            LPF,
            LS,
            HS,
        }
        #endregion
        #region 自定义所有图标依赖的数据
        public double q_factor;
        public double omega_3;
        public double denom;
        public double omega_c;
        public double sin_omega_c;
        public double cos_omega_c;
        public double gain_lin;
        public double fs = 48000;
        public double TWO_PI = 2 * Math.PI;
        public int graphHeight;
        public int graphWidth;
        public double equ1;
        public double equ2;
        public double res;   // scratch storage
        public double res2;
        public double a0;
        public double a1;
        public double a2;
        public double b0;
        public double b1;
        public double b2;
        public double real1;
        public double imag1;
        public double real2;
        public double imag2;
        /// <summary>
        /// Set by a derived control on mouse down and cleared on button up; it gates drag edits.
        /// </summary>
        public bool IsMouseDown = false;
        /// <summary>
        /// GetY and GetD2 place MaxDb at the top of the drawing rectangle and MinDb at the bottom.
        /// </summary>
        public int MinDb = -18;//下限分贝数
        public int MaxDb = 18;//上限分贝数
        /// <summary>
        /// Masked Environment.TickCount of the last accepted drag step.
        /// </summary>
        public int _tickCount = 0;//更新鼠标定位时间节点
        /// <summary>
        /// Milliseconds, since Environment.TickCount counts milliseconds. The field is static, so a
        /// change affects every diagram.
        /// </summary>
        public static int MinTickNum = 20;//最小更新时间
        private bool _IsdBuThreshold = false;//是否阈值分贝值为负
        /// <summary>
        /// 网格四周距边缘的间距
        /// </summary>
        private System.Windows.Forms.Padding _bgMargin = new System.Windows.Forms.Padding(30, 30, 30, 30);
        /// <summary>
        /// DrawBase draws the last entry on the top edge and the first on the bottom edge.
        /// </summary>
        public float[] VerMarkValues = 
        { -18, -15, -12, -6, 0, 6, 12, 15, 18 };
        /// <summary>
        /// Degrees; GetPhaseY puts the last entry at the top and the first at the bottom.
        /// </summary>
        public float[] VerMarkValues2 = 
        { -180, -120, -60, 0, 60, 120, 180 };
        public float[] HorMarkValues = 
        { 20, 50, 100, 200, 500, 1000, 2000, 5000, 10000, 20000 };
        /// <summary>
        /// VerticalBisectrixPoints_Feqr starts out referring to this same static array, so writing
        /// into either changes both.
        /// </summary>
        public static float[] Feqr_MarkValue_Points = new float[]
        { 20, 30, 50, 100, 200, 300, 500, 1000, 2000, 3000, 5000, 10000, 20000 };
        /// <summary>
        /// Divisor in GetX and multiplier in GetF; the two must share it to stay inverse to each
        /// other.
        /// </summary>
        private const double MaxF = 3.698970004336020;
        private float[] VerticalBisectrixPoints_Feqr = Feqr_MarkValue_Points;
        /// <summary>
        /// 存储绘制的线的端点
        /// </summary>
        public Point[] LinePoints;//用于for 循环 的图
        private SolidColorBrush _GridLineColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#3c3c3c"));
        private SolidColorBrush _ConnectLineColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#04dee9"));
        private SolidColorBrush _CtrlPointBorderLineColor = Brushes.Red;
        /// <summary>
        /// An alpha of 125 out of 255 lets the grid show through the fill.
        /// </summary>
        private Color fillPathColor = Color.FromArgb(125, 0, 95, 130);
        private SolidColorBrush _GridBackColor = Brushes.Black;
        #endregion
        #region  限幅器属性
        /// <summary>
        /// 是否绘制标记的线以及控制点
        /// </summary>
        private bool isDrawMarkLineAndCtrlPoint = true;
        /// <summary>
        /// 控制点的半径
        /// </summary>
        private double ctrlPointRadius = 6;
        /// <summary>
        /// 控制点的填充颜色
        /// </summary>
        private SolidColorBrush _ctrlPointFillColor = Brushes.Transparent;
        #endregion
        /// <summary>
        /// Every label size flows from this through DrawText, MeasureTextWidth and
        /// MeasureTextHeight.
        /// </summary>
        public BaseDiagram()
        {
            FontSize = 10;
        }

        #region 属性成员
        /// <summary>
        /// 中间线的颜色
        /// </summary>
        private SolidColorBrush _MidLineColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#04dee9"));

        private bool isShowPhase  = false;
        private byte _diaphaneity = 125;
        public byte Diaphaneity
        {
            get { return _diaphaneity; }
            // Unlike the other style setters, this does not call InvalidateVisual, so a new value
            // shows at the next redraw.
            set { _diaphaneity = value;}
        }
        public SolidColorBrush MidLineColor
        {
            get
            {
                return _MidLineColor;
            }
            set
            {
                if (_MidLineColor != value)
                {
                    _MidLineColor = value;
                }
                // Invalidates even when the value is unchanged.
                InvalidateVisual();
            }
        }
        
        /// <summary>
        /// Chooses between the gain grid and the phase grid in DrawEqBase.
        /// </summary>
        public bool IsShowPhase 
        { 
            get
			{
				return isShowPhase ;
			}
			set
            {
                isShowPhase = value;
                InvalidateVisual();
			}
        }
        /// <summary>
        /// 返回真正绘制的范围
        /// </summary>
        /// <returns></returns>
        public Rect GetValueDrawRect()
        {
            // Origin is the top-left margin, and both width and height come from ActualHeight
            // minus margins. A 300-high control with 30 margins gives 240 by 240 at (30, 30). A
            // height below the summed margins makes a negative size, which Rect rejects with an
            // exception.
            return new Rect(BgMargin.Left, BgMargin.Top,
        this.ActualHeight - BgMargin.Left - BgMargin.Right, this.ActualHeight - BgMargin.Top - BgMargin.Bottom);
        }
        /// <summary>
        /// 控制点的填充颜色
        /// </summary>
        public SolidColorBrush CtrlPointFillColor
        {
            get
            {
                return _ctrlPointFillColor;
            }
            set
            {
                if (_ctrlPointFillColor != value)
                {
                    _ctrlPointFillColor = value;
                    InvalidateVisual();
                }
            }
        }

        /// <summary>
        /// 控制点的半径
        /// </summary>
        public double CtrlPointRadius
        {
            get
            {
                return ctrlPointRadius;
            }
            set
            {
                if (ctrlPointRadius != value)
                {
                    ctrlPointRadius = value;
                    InvalidateVisual();
                }
            }
        }

        /// <summary>
        /// 是否绘制标记的线以及控制点
        /// </summary>
        public bool IsDrawMarkLineAndCtrlPoint
        {
            get
            {
                return isDrawMarkLineAndCtrlPoint;
            }
            set
            {
                if (isDrawMarkLineAndCtrlPoint != value)
                {
                    isDrawMarkLineAndCtrlPoint = value;
                    InvalidateVisual();
                }
            }
        }

        /// <summary>
        /// 控制点的边界线的颜色
        /// </summary>
        public SolidColorBrush CtrlPointBorderLineColor
        {
            get
            {
                return _CtrlPointBorderLineColor;
            }
            set
            {
                if (_CtrlPointBorderLineColor != value)
                {
                    _CtrlPointBorderLineColor = value;
                    InvalidateVisual();
                }
            }
        }

        /// <summary>
        /// 绘制坐标系区域的填充色,非透明色
        /// </summary>
        public Color FillPathColor
        {
            get
            {
                return fillPathColor;
            }
            set
            {
                if (fillPathColor != value)
                {
                    fillPathColor = value;
                    InvalidateVisual();
                }
            }
        }

        /// <summary>
        /// 坐标系背景色 
        /// </summary>
        public SolidColorBrush GridBackColor
        {
            get
            {
                return _GridBackColor;
            }
            set
            {
                if (_GridBackColor != value)
                {
                    _GridBackColor = value;
                    InvalidateVisual();
                }
            }
        }

        /// <summary>
        /// 控制线颜色
        /// </summary>
        public SolidColorBrush ConnectLineColor
        {
            get
            {
                return _ConnectLineColor;
            }
            set
            {
                if (_ConnectLineColor != value)
                {
                    _ConnectLineColor = value;
                    InvalidateVisual();
                }
            }
        }

        /// <summary>
        /// 网格线的颜色
        /// </summary>
        public SolidColorBrush GridLineColor
        {
            get
            {
                return _GridLineColor;
            }
            set
            {
                if (_GridLineColor != value)
                {
                    _GridLineColor = value;

                    InvalidateVisual();
                }
            }
        }

        /// <summary>
        /// 网格四周距边缘的间距
        /// </summary>
        public System.Windows.Forms.Padding BgMargin
        {
            get
            {
                return _bgMargin;
            }

            set
            {
                // Padding is a struct, so != compares the four sides by value.
                if (_bgMargin != value)
                {
                    _bgMargin = value;
                    InvalidateVisual();
                }
            }
        }

        /// <summary>
        /// 阈值是否为负
        /// </summary>
        public bool IsdBuThreshold
        {
            get
            {
                return _IsdBuThreshold;
            }
            set
            {
                if (_IsdBuThreshold != value)
                {
                    _IsdBuThreshold = value;
                    InvalidateVisual();
                }
            }
        }

        #endregion

        #region 绘图相关

        /// <summary>
        /// 给定一个点的集合points，且points是连续而未有交错的，要求出封闭区域轮廓的几何描述
        /// 将该点的集合，变换到坐标系区域，再求其几何描述
        /// </summary>
        /// <param name="myRec"></param>
        /// <returns></returns>
        public PathGeometry GetFillPathGeometry(Rect myRec)
        {
            // Traces LinePoints in order, then the bottom-right corner of myRec; the first
            // segment, to LinePoints[0] itself, has zero length. The figure is left open, and
            // WPF's fill joins the last point back to the start. That closes the area along the
            // bottom when LinePoints[0] is the bottom-left corner.
            PathFigure pathFigure = new PathFigure();
            pathFigure.StartPoint = LinePoints[0];
            for (int i = 0; i < LinePoints.Length; i++)
            {
                LineSegment lineSegment = new LineSegment();

                lineSegment.Point = LinePoints[i];

                pathFigure.Segments.Add(lineSegment);
            }
            Point rightBottom = new Point(myRec.Right, myRec.Bottom);
            LineSegment rightBottomlineSegment = new LineSegment();

            rightBottomlineSegment.Point = rightBottom;

            pathFigure.Segments.Add(rightBottomlineSegment);
            PathFigureCollection figures = new PathFigureCollection();
            figures.Add(pathFigure);
            PathGeometry pathGeometry = new PathGeometry(figures);
            return pathGeometry;
        }

        public PathGeometry GetConnectLineGeometry()
        {
            // Same path without the corner, giving an open polyline for stroking.
            PathFigure pathFigure = new PathFigure();
            pathFigure.StartPoint = LinePoints[0];
            for (int i = 0; i < LinePoints.Length; i++)
            {
                LineSegment lineSegment = new LineSegment();

                lineSegment.Point = LinePoints[i];

                pathFigure.Segments.Add(lineSegment);
            }
            PathFigureCollection figures = new PathFigureCollection();
            figures.Add(pathFigure);
            
            PathGeometry pathGeometry = new PathGeometry(figures);
            return pathGeometry;
        }
        /// <summary>
        /// 单位是HZ 对频率在该坐标系下对应的横轴坐标
        /// </summary>
        public float GetX(double frequen)
        {
            // Takes log10 of the frequency minus 1 as a fraction of MaxF across the width past the
            // left margin. 10 lands on the left margin and 100 lands 1/MaxF of the way across.
            // Zero gives negative infinity and negatives give NaN through Math.Log.
            return (float)((Math.Log(frequen) / Math.Log(10) - 1) / MaxF * (ActualWidth - BgMargin.Left)) + BgMargin.Left;
        }
        public float GetY(double db)
        {
            // Linear, with MaxDb at the top margin: with the defaults and a 240-high rectangle, 0
            // dB gives 30 + 120 = 150.
            return (float)((MaxDb - db) / (MaxDb - MinDb) * GetValueDrawRect().Height) + BgMargin.Top;
        }

        public float GetPhaseY(double db)
        {
            // Same idea over VerMarkValues2 with the last entry on top: for -180..180 and height
            // 240, 0 degrees gives 150.
            return (float)((VerMarkValues2[VerMarkValues2.Length-1] - db) / (VerMarkValues2[VerMarkValues2.Length - 1]-VerMarkValues2[0]) * GetValueDrawRect().Height) + BgMargin.Top;
        }

        /// <summary>
        /// 给定横轴的坐标，求出其对应的频率，单位是HZ
        /// 该函数和GetX函数，应该互逆
        /// 注意：X坐标是可以带小数点的
        /// </summary>
        public float GetF(double X)
        {
            // Undoes GetX: X on the left margin gives 10^1 = 10.
            return (float)Math.Pow(10, ((X - BgMargin.Left) * MaxF / (ActualWidth - BgMargin.Left) + 1));
        }

        /// <summary>
        /// 给定纵轴的坐标，求出其对应的分贝
        /// 该函数和GetY函数，应该互逆
        /// </summary>
        public float GetD(double Y)
        {
            // The top margin gives -MinDb and the bottom gives -MaxDb. This matches GetY's inverse
            // only when MinDb = -MaxDb, as with the defaults -18 and 18.
            return (float)-((Y - BgMargin.Top) / GetValueDrawRect().Height * (MaxDb - MinDb) + MinDb);
        }
        /// <summary>
        /// 给定纵轴的坐标，求出其对应的分贝,适用于 已知MaxDb为上线 MinDb为下线
        /// </summary>
        /// <param name="Y"></param>
        /// <returns></returns>
        public float GetD2(double Y)
        {
            // Inverts GetY for any range: Y 150 in a 240 rectangle at top 30 gives 18 - 0.5 * 36 =
            // 0.
            return (float)(MaxDb - (Y - BgMargin.Top) / GetValueDrawRect().Height * (MaxDb - MinDb));
        }
        public FormattedText DrawText(string s)
        {

            // Uses a fixed en-us culture, the default font family, and the control's FontSize and
            // Foreground.
            FormattedText formatText = new FormattedText(s,
                                    new CultureInfo("en-us"), FlowDirection.LeftToRight, new Typeface(new FontFamily(),
                                    FontStyles.Normal, FontWeights.Normal, new FontStretch()), FontSize, Foreground);
            return formatText;
        }
        /// <summary>
        /// 绘制基础图表内容
        /// </summary>
        /// <param name="g"></param>
        public void DrawBase(DrawingContext g)
        {
            //绘制网格
            Rect myRec = new Rect(BgMargin.Left, BgMargin.Top, this.ActualHeight - BgMargin.Left - BgMargin.Right, this.ActualHeight - BgMargin.Top - BgMargin.Bottom);
            // The grid rectangle is the same square that GetValueDrawRect returns.
            g.DrawRectangle(GridBackColor, new Pen(Brushes.Transparent, 1), myRec);
            //纵坐标单格高度
            double cellHeight = myRec.Height / Math.Abs(VerMarkValues[0] - VerMarkValues[VerMarkValues.Length - 1]);
            // Cells are pixels per unit of mark value: -42..18 over 240 px is 4 px per unit.
            double cellWidth = myRec.Width / Math.Abs(HorMarkValues[0] - HorMarkValues[HorMarkValues.Length - 1]);
            //绘制纵坐标线和文字
            for (int i = 0; i < VerMarkValues.Length; i++)
            {
                string text = VerMarkValues[i].ToString();

                double TextHeight = MeasureTextHeight();
                // The row is the distance from the last mark, so the last value sits on the top
                // edge. With 4 px per unit and a last value of 18, -42 lands 240 px down.
                double yPoint = BgMargin.Top + cellHeight * Math.Abs(VerMarkValues[i] - VerMarkValues[VerMarkValues.Length - 1]);
                g.DrawLine(new Pen(GridLineColor, 1), new Point(BgMargin.Left, yPoint), new Point(BgMargin.Left + myRec.Width, yPoint));

                // Centred horizontally in the left margin and vertically on its line.
                g.DrawText(DrawText(text), new Point((BgMargin.Left - MeasureTextWidth(text)) / 2, yPoint - TextHeight / 2));
            }
            //绘制横坐标的线和文字
            for (int i = 0; i < HorMarkValues.Length; i++)
            {
                string text = HorMarkValues[i].ToString();
                double TextWidth = MeasureTextWidth(text);
                // The last horizontal mark sits at the left edge, so AgcDiagram's descending
                // 18..-42 puts -42 at the left and 18 at the right.
                double xPoint = BgMargin.Left + cellWidth * Math.Abs(HorMarkValues[i] - HorMarkValues[HorMarkValues.Length - 1]);
                g.DrawLine(new Pen(GridLineColor, 1), new Point(xPoint, BgMargin.Top), new Point(xPoint, BgMargin.Top + myRec.Height));
                // Labels sit half a text height below the grid.
                g.DrawText(DrawText(text), new Point(xPoint - TextWidth / 2, BgMargin.Top + myRec.Height + MeasureTextHeight() / 2));
            }
        }
        /// <summary>
        /// 绘制均衡器基础坐标图
        /// </summary>
        /// <param name="g"></param>
        public void DrawEqBase(DrawingContext g)
        {
            Rect myrec = new Rect(BgMargin.Left, BgMargin.Top, this.ActualWidth - BgMargin.Left - BgMargin.Right, this.ActualHeight-BgMargin.Top -BgMargin.Bottom);
            // The background spans only from the left margin to GetX(20000), the rightmost
            // frequency line.
            g.DrawRectangle(GridBackColor, new Pen(Brushes.Transparent, 1), new Rect(BgMargin.Left, BgMargin.Top, GetX(20000) - BgMargin.Left, GetValueDrawRect().Height));//20k代表最大显示的频率
            // Plot size in whole pixels, kept in public fields.
            graphHeight = (int)(this.ActualHeight - BgMargin.Bottom - BgMargin.Top);
            graphWidth = (int)(this.ActualWidth - BgMargin.Left - BgMargin.Right);

            long i;
            long y = (long)GetY(0);
            float x;
            // Gain marks go through GetY over MinDb..MaxDb; with IsShowPhase, the degree marks in
            // VerMarkValues2 go through GetPhaseY instead.
            if (!IsShowPhase)
            {
                for (i = 0; i < VerMarkValues.Length; i++) //VerMarkValues
                {
                    float ycoord = GetY(VerMarkValues[i]);

                    g.DrawLine(new Pen(GridLineColor, 1), new Point(BgMargin.Left, ycoord), new Point(GetX(20000), ycoord));

                    string text = VerMarkValues[i].ToString();
                    double width = MeasureTextWidth(text);
                    //水平标线上变换根据dsp带宽变化，标线间隔要一致
                    g.DrawText(DrawText(text), new Point(BgMargin.Left - width - 2, ycoord - MeasureTextHeight() / 2));
                }
            }
            else
            {
                for (i = 0; i < VerMarkValues2.Length; i++)//VerMarkValues2
                {
                    float ycoord = GetPhaseY(VerMarkValues2[i]);

                    g.DrawLine(new Pen(GridLineColor, 1), new Point(BgMargin.Left, ycoord), new Point(GetX(20000), ycoord));

                    string text = VerMarkValues2[i] + "°";
                    double width = MeasureTextWidth(text);
                    //水平标线上变换根据dsp带宽变化，标线间隔要一致
                    g.DrawText(DrawText(text), new Point(BgMargin.Left - width - 2, ycoord - MeasureTextHeight() / 2));
                }
            }

            // Draw Vertical Line(Bisectrix) Bold Mark 

            for (i = 0; i < HorMarkValues.Length; i++)
            {
                // Zero cannot pass through the log in GetX, so it is pinned to the left margin and
                // gets no label.
                x = (HorMarkValues[i] == 0) ? BgMargin.Left : GetX(HorMarkValues[i]);

                g.DrawLine(new Pen(GridLineColor, 1), new Point(x, BgMargin.Top),
                    new Point(x, GetValueDrawRect().Height + BgMargin.Top));

                // 1000 and above are labelled in thousands: 2000 becomes 2K and 20000 becomes 20K.
                string text = (HorMarkValues[i] >= 1000) ? (HorMarkValues[i] / 1000).ToString() + "K" : HorMarkValues[i].ToString();
                double width = MeasureTextWidth(text);

                if (HorMarkValues[i] != 0)
                    g.DrawText(DrawText(text), new Point(x - width / 2, GetValueDrawRect().Height + BgMargin.Top + 2));

            }

        }
        #region 增益,相位标线文字宽和高

        public double MeasureTextWidth(string text)
        {
            FormattedText textBlock = new FormattedText(
                    text,
                    CultureInfo.InvariantCulture,
                    FlowDirection.LeftToRight,
                    new Typeface(""),
                    FontSize,
                    Foreground);
            // Includes trailing whitespace, and the callers use it to right-align or centre
            // labels.
            return textBlock.WidthIncludingTrailingWhitespace;
        }

        public double MeasureTextHeight()
        {
            FontFamily font = new FontFamily();
            double emSize = FontSize;
            // Height comes from the default family's line spacing times FontSize, rounded up, not
            // from any text. A spacing of 1.2 at size 10 would give 12.
            double height = Math.Ceiling(emSize * font.LineSpacing);
            return height;
        }

        #endregion
        /// <summary>
        /// 根据小数位数求出对应的倍数
        /// </summary>
        /// <param name="decimalOffset"></param>
        /// <returns></returns>
        public int GetMultiple(int decimalOffset)
        {
            // Builds 1 followed by decimalOffset zeros: 2 gives 100 and 0 gives 1. Above 9 the
            // digits exceed int and int.Parse throws OverflowException. Below -1, PadRight throws
            // ArgumentOutOfRangeException.
            return int.Parse("1".PadRight(decimalOffset + 1, '0'));
        }

        public Point GetPointByFreqGain(float freq, float gain)
        {
            // X comes from the vertical-line table and Y from the horizontal-line table, so
            // InitCoordRange must run first. freq is whatever unit that table holds, such as a dB
            // level in AgcDiagram.
            Point point = new Point(GetVerticalPointByFreq(freq), GetHorizontalPointByGain(gain));
            return point;
        }

        private float GetHorizontalPointByGain(float gain)
        {
            // Looks up gain in HorMarkValues, whose positions run from top to bottom.
            float y = GetPointByValue(gain, HorMarkValues, HorizontalBisectrixPoints_Position);
            return y;
        }
        /// <summary>
        /// 根据数据传入强制转换成标准的坐标
        /// </summary>
        /// <param name="value"></param>
        /// <param name="valueRegion"></param>
        /// <param name="PointRegion"></param>
        /// <returns></returns>
        private float GetPointByValue(float value, float[] valueRegion, float[] PointRegion)
        {
            // Min and max come from the two ends, so ascending and descending tables both work.
            // The input is clamped into that span, so -70 against -60..0 is treated as -60.
            float max = Math.Max(valueRegion[0], valueRegion[valueRegion.Length - 1]);
            float min = Math.Min(valueRegion[0], valueRegion[valueRegion.Length - 1]);
            // Tables of different lengths give 0 instead of an interpolation.
            if (valueRegion.Length != PointRegion.Length)
            {
                return 0;/*默认为左边起始*/
            }
            value = Math.Max(min, Math.Min(value, max));//数据约束
            // Handled here because GetValueRegionIndex matches a value equal to only the first
            // element of a pair.
            if (value == valueRegion[valueRegion.Length - 1])/*插值的边界*/
                return PointRegion[valueRegion.Length - 1];

            int valueLocaltialIndex = GetValueRegionIndex(value, valueRegion);

            if (valueLocaltialIndex != -1)
            {
                float baseChangeingStartPoint = PointRegion[valueLocaltialIndex];
                float baseChangeingEndPoint = PointRegion[valueLocaltialIndex + 1];

                float baseStartValue = valueRegion[valueLocaltialIndex];
                float baseEndValue = valueRegion[valueLocaltialIndex + 1];

                float baseDiffValue = value - baseStartValue;
                // Linear within one interval: positions 78 and 102 for -48 and -42 map -45 to 78 +
                // 24 / 6 * 3 = 90.
                float converterPoint = baseChangeingStartPoint +
                                 (baseChangeingEndPoint - baseChangeingStartPoint)
                                 / (baseEndValue - baseStartValue) * baseDiffValue;
                return converterPoint;
            }

            // Reached for a NaN input, which passes through the clamp unchanged.
            return 0;
        }

        private float GetVerticalPointByFreq(float freq)
        {
            // Looks up freq in VerticalBisectrixPoints_Feqr, whose positions run from left to
            // right.
            float x = GetPointByValue(freq, VerticalBisectrixPoints_Feqr, VerticalBisectrixPoints_Position);
            return x;
        }
        /// <summary>
        /// 给定一个坐标系内数据，要求判断它位于划分区间的哪个范围之间，返回索引值
        /// 从所有区间范围的最大值到最小值的集合，且范围相邻的token.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="valueRegion"></param>
        /// <returns></returns>
        private int GetValueRegionIndex(float value, float[] valueRegion)
        {
            // Returns the first i whose pair strictly contains value or whose first element equals
            // it; the pair may be in either order. A value equal only to the last element gives
            // -1.
            for (int i = 0; i < valueRegion.Length - 1; i++)
            {
                float max = Math.Max(valueRegion[i], valueRegion[i + 1]);
                float min = Math.Min(valueRegion[i], valueRegion[i + 1]);
                if (min < value && value < max || value == valueRegion[i])
                {
                    return i;
                }
            }
            return -1;
        }

        #region 涉及前台数据和布局相关

        /// <summary>
        /// 初始化坐标轴的相关数据
        /// </summary>
        public void InitCoordRange(float[] verticalMarkValuePoints, float[] verticalBisectrixPoints_Feqr, float[] horizontalMarkValuePoints)
        {
            // Arrays are stored by reference, so the caller's arrays become the diagram's tables.
            HorMarkValues = horizontalMarkValuePoints;
            VerMarkValues = verticalMarkValuePoints;
            this.VerticalBisectrixPoints_Feqr = verticalBisectrixPoints_Feqr;
            // Positions come from the current ActualHeight and margins, so this must follow layout
            // and run again after a resize.
            UpdateBisectrixPoints();
        }

        /// <summary>
        /// 更新四分之一线点坐标的参数（垂直线条坐标点，水平线条坐标点）
        /// </summary>
        private void UpdateBisectrixPoints()
        {
            UpdateVerticalBisectrixPoints();
            UpdateHorizontalBisectrixPoints();
        }

        private void UpdateVerticalBisectrixPoints()
        {
            // Same square as GetValueDrawRect.
            Rect myRec = new Rect(BgMargin.Left, BgMargin.Top, this.ActualHeight - BgMargin.Left - BgMargin.Right, this.ActualHeight - BgMargin.Top - BgMargin.Bottom);
            VerticalBisectrixPoints_Position = new float[VerticalBisectrixPoints_Feqr.Length];
            for (int i = 0; i < VerticalBisectrixPoints_Feqr.Length; i++)
            {
                // Marks are spread evenly whatever their values, which makes a piecewise scale:
                // the 13 frequency marks 20..20000 each get one twelfth of the width.
                VerticalBisectrixPoints_Position[i] = (float)myRec.Left + ((float)myRec.Width / (VerticalBisectrixPoints_Feqr.Length - 1)) * i;
            }
            VerticalMarkValuePoints_Position = new float[VerMarkValues.Length];
            for (int i = 0; i < VerMarkValues.Length; i++)
            {
                // When the mark and lookup arrays are the same, as in AgcDiagram, each mark lands
                // exactly on its own evenly spaced position.
                VerticalMarkValuePoints_Position[i] = GetVerticalPointByFreq(VerMarkValues[i]);
            }
        }
        private void UpdateHorizontalBisectrixPoints()
        {
            Rect myRec = GetValueDrawRect();
            HorizontalBisectrixPoints_Position = new float[HorMarkValues.Length];
            for (int i = 0; i < HorMarkValues.Length; i++)
            {
                // First entry at the top edge, last at the bottom, so 18..-42 puts 18 at the top.
                HorizontalBisectrixPoints_Position[i] = (float)myRec.Top + ((float)myRec.Height / (HorMarkValues.Length - 1)) * i;
            }
        }
        #endregion

        /// <summary>
        /// 根据水平位置计算此时的频率
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        public float GetFreqByHorizontalPoint(int x)
        {
            // Calls GetPointByValue with the tables swapped, pixels in and values out, inverting
            // GetVerticalPointByFreq. x is clamped to the plotted span first.
            float freq = GetPointByValue(x, VerticalBisectrixPoints_Position, VerticalBisectrixPoints_Feqr);
            return freq;
        }
        /// <summary>
        /// Pixel positions match HorMarkValues entry for entry; null until InitCoordRange runs.
        /// </summary>
        private float[] HorizontalBisectrixPoints_Position;
        /// <summary>
        /// Pixel positions match VerticalBisectrixPoints_Feqr entry for entry; null until
        /// InitCoordRange runs.
        /// </summary>
        private float[] VerticalBisectrixPoints_Position;
        private float[] VerticalMarkValuePoints_Position;
        #endregion


    }
}
