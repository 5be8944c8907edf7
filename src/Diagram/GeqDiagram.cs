/*
 * Renders a graphic equalizer as a WPF diagram. Each gain of the bound Equalizer_G becomes a
 * Filter at a fixed frequency from FreqMarkS, and the summed magnitude response of all bands is
 * plotted as a filled curve with numbered control points that can be dragged. Setting GeqParam
 * moves the change subscriptions to the new object, rebuilds the filter list and the control-point
 * slots, and redraws. Later changes to gains, bandwidth, bypass or flatten copy values into the
 * filters and redraw. OnRender works out the response per pixel column with UpdateBiquad, thins
 * and offsets those points, joins them with RefreshGraph, fills beneath with DrawCurve, then
 * places and draws the control points. Mouse handlers hit-test the rectangles from the last render
 * to pick a band and, while the button is held, write the gain under the cursor back to both the
 * filter and the parameter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;
using Tiger.bas.NetData;
using Tiger.bas.DspParams;
using VelteTor.View;

namespace VelteTor.Diagram
{
    public class GeqDiagram : BaseDiagram
    {
        protected EqCircularPointS CurrentMidEq;
        //是否全部改变
        protected bool ChangeAll;

        //Bypass全部
        protected bool BypassAll;

        /// <summary>
        /// Three slots per band, built in InitGeqCircularPointList: index i*3 is the band's main
        /// point, and i*3+1 and i*3+2 are its left and right side points.
        /// </summary>
        protected EqCircularPointS[] EqCircularPointList;
        /// <summary>
        /// When set, MergeEqLines adds each of these points' offset from the 0 dB line to the
        /// computed curve, starting at the curve point whose X matches the first entry.
        /// </summary>
        protected Point[] LinePoints;
        protected EqCircularPointS MouseEq;

        protected int TickCount;

        /// <summary>
        /// Colour of the side points and of their fill when text drawing is on; setting it redraws
        /// the diagram.
        /// </summary>
        private SolidColorBrush subColor = Brushes.Orange;
        public SolidColorBrush SubColor
        {
            get { return subColor; }
            set
            {
                subColor = value;
                this.InvalidateVisual();
            }
        }

        private bool _IsShowSubCtrlPoint = false;
        public bool IsShowSubCtrlPoint
        {
            get { return _IsShowSubCtrlPoint; }
            set
            {
                _IsShowSubCtrlPoint = value;
                this.InvalidateVisual();
            }
        }

        /// <summary>
        /// EqLinePoint screen points of the response curve, rebuilt on each render by DrawEqLineNew
        /// and read by RefreshGraph and DrawCurve.
        /// </summary>
        private readonly ArrayList _pointsCur = new ArrayList();
        private List<SolidColorBrush> CtrlPointColor = new List<SolidColorBrush>();
        /// <summary>
        /// Number of spline steps per curve segment in RefreshGraph; with 1, each segment is
        /// evaluated only at its end point.
        /// </summary>
        private readonly int _precision = 1;
        public List<Color> EqColorList = new List<Color>();
        private bool _isDrawText = true;
        public bool IsDrawText
        {
            get
            {
                return _isDrawText;
            }
            set
            {
                _isDrawText = value;
                this.InvalidateVisual();
            }
        }

        public NotifyValue<bool> ParamByPassAll;

        /// <summary>
        /// Zero-based band index that the mouse handlers edit; DrawEqLineNew reads it to index
        /// FilterParamList.
        /// </summary>
        int _gdCurrentEqIndex = 0;
        public int GdCurrentEqIndex
        {
            get { return _gdCurrentEqIndex; }
            set
            {
                // The event is raised on every assignment, even when the value is unchanged, with
                // null sender and arguments.
                _gdCurrentEqIndex = value;
                if (CurrentEQIndexChanged != null)
                {
                    CurrentEQIndexChanged(null, null);
                }
            }
        }

        protected List<Filter> FilterParamList = new List<Filter>();
        public Equalizer_G geqParam = new Equalizer_G();
        public Equalizer_G GeqParam
        {
            get { return geqParam; }
            set
            {
                // The old object is unsubscribed before replacement so that its changes no longer
                // redraw this diagram.
                UnBindToParam();
                geqParam = value;
                BindToParam();

                InitGeqCircularPointList();
                // The rebuilt list may be shorter than before, so an index past its end is reset
                // to band 0.
                if (_gdCurrentEqIndex >= FilterParamList.Count)
                {
                    GdCurrentEqIndex = 0;
                }
                this.InvalidateVisual();
            }
        }

        /// <summary>
        /// 31 third-octave centre frequencies in Hz; InitGeqCircularPointList assigns them to bands
        /// by position, cast to ushort, so 31.5 becomes 31.
        /// </summary>
        public double[] FreqMarkS = {
                                        20,25,31.5,40,50,63,
                                        80,100,125,160,200,250,
                                        315,400,500,630,800,1000,
                                        1250,1600,2000,2500,3150,4000,
                                        5000,6300,8000,10000,12500,16000,
                                        20000,
                                    };

        public EventHandler CurrentEQIndexChanged;

        protected int LevelDecimalOffset = 2;
        protected int QValueDecimalOffset = 2;

        /// <summary>
        /// Until GeqParam is set through the property, FilterParamList stays empty and OnRender
        /// draws only the base. The field initializer alone does not build the list.
        /// </summary>
        public GeqDiagram()
        {
            // Vertical marks run from -18 to +18 dB in 3 dB steps, matching MinDb and MaxDb below.
            VerMarkValues = new float[]{-18F, -15F, -12F, -9F, -6F, -3F, 0F, 3F, 6F, 9F, 12F, 15F, 18F};
            HorMarkValues = new float[]{20, 50f, 100f, 200f, 500f, 1000f, 2000, 5000, 10000, 20000};

            MaxDb = 18;
            MinDb = -18;

            this.CtrlPointRadius = 7.5;

            // One outline colour per band, indexed by band in UpdateCtrlPoints: the first ten
            // colours repeat three times, then a 31st entry follows, so there are as many as
            // FreqMarkS has bands.
            this.EqColorList = new List<Color>() 
            { 
                Color.FromArgb(255,220,20,60),
                Color.FromArgb(255,0,0,255),
                Color.FromArgb(255,255,255,0),
                Color.FromArgb(255,0,255,255),
                Color.FromArgb(255,255,0,255),
                Color.FromArgb(255,255,105,180),
                Color.FromArgb(255,112,128,144),
                Color.FromArgb(255,65,105,225),
                Color.FromArgb(255,218,165,32),
                Color.FromArgb(255,139,69,19),
                Color.FromArgb(255,220,20,60),
                Color.FromArgb(255,0,0,255),
                Color.FromArgb(255,255,255,0),
                Color.FromArgb(255,0,255,255),
                Color.FromArgb(255,255,0,255),
                Color.FromArgb(255,255,105,180),
                Color.FromArgb(255,112,128,144),
                Color.FromArgb(255,65,105,225),
                Color.FromArgb(255,218,165,32),
                Color.FromArgb(255,139,69,19),
                Color.FromArgb(255,220,20,60),
                Color.FromArgb(255,0,0,255),
                Color.FromArgb(255,255,255,0),
                Color.FromArgb(255,0,255,255),
                Color.FromArgb(255,255,0,255),
                Color.FromArgb(255,255,105,180),
                Color.FromArgb(255,112,128,144),
                Color.FromArgb(255,65,105,225),
                Color.FromArgb(255,218,165,32),
                Color.FromArgb(255,139,69,19),
                Color.FromArgb(255,255,105,180)
            };
        }

        protected int SidePointRadius = 4;

        /// <summary>
        /// Builds one Filter per entry of GEQGain. GEQGain.Count must not exceed the 31 entries of
        /// FreqMarkS or EqColorList, since both are indexed by band.
        /// </summary>
        protected void InitGeqCircularPointList()
        {
            FilterParamList.Clear();
            ParamByPassAll = GeqParam.ByPassAll;

            for (int i = 0; i < GeqParam.GEQGain.Count; i++)
            {
                var filter = new Filter();
                filter.Freq.Min = 20;
                filter.Freq.Max = 20000;
                filter.Freq.Value = (ushort)this.FreqMarkS[i];
                filter.Gain = GeqParam.GEQGain[i];
                filter.QValue.max = 400;
                filter.QValue.min = 0;
                // Bandwidth is scaled by 100 into QValue, whose range is set to 0–400 just above.
                filter.QValue.Value = (GeqParam.Bandwidth.Value) * 100;
                filter.ByPass.Value = GeqParam.ByPassAll.Value;
                FilterParamList.Add(filter);
            }

            // The point objects are created empty here; their positions and colours are set on
            // each render by UpdateCtrlPoints.
            EqCircularPointList = new EqCircularPointS[FilterParamList.Count * 3];
            for (int i = 0; i < EqCircularPointList.Length; i++)
            {
                EqCircularPointList[i] = new EqCircularPointS();
            }
        }

        protected void UnBindToParam()
        {
            if (geqParam != null)
            {
                // Every handler removed here must match one added in BindToParam, or the old
                // object would keep redrawing this diagram.
                for (int i = 0; i < geqParam.GEQGain.Count; i++)
                {
                    geqParam.GEQGain[i].PropertyChanged -= new PropertyChangedEventHandler(GEQ_PropertyChanged);
                }
                geqParam.ByPassAll.PropertyChanged -= new PropertyChangedEventHandler(GEQ_PropertyChanged);
                geqParam.Bandwidth.PropertyChanged -= new PropertyChangedEventHandler(GEQ_PropertyChanged);
                geqParam.FlattenAll.PropertyChanged -= new PropertyChangedEventHandler(GEQ_PropertyChanged);
            }
        }

        protected void BindToParam()
        {
            if (geqParam != null)
            {
                for (int i = 0; i < geqParam.GEQGain.Count; i++)
                {
                    geqParam.GEQGain[i].PropertyChanged += new PropertyChangedEventHandler(GEQ_PropertyChanged);
                }
                geqParam.ByPassAll.PropertyChanged += new PropertyChangedEventHandler(GEQ_PropertyChanged);
                geqParam.Bandwidth.PropertyChanged += new PropertyChangedEventHandler(GEQ_PropertyChanged);
                geqParam.FlattenAll.PropertyChanged += new PropertyChangedEventHandler(GEQ_PropertyChanged);
            }
        }

        /// <summary>
        /// Any bound property change copies all gains and the shared bandwidth into the filters,
        /// then redraws. The loop indexes GEQGain by filter position, so it relies on the two lists
        /// keeping the same length.
        /// </summary>
        void GEQ_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (this.FilterParamList.Count > 0)
            {
                for (int i = 0; i < this.FilterParamList.Count; i++)
                {
                    this.FilterParamList[i].Gain.Value = this.geqParam.GEQGain[i].Value;
                    this.FilterParamList[i].QValue.Value = (this.GeqParam.Bandwidth.Value) * 100;
                }
            }
            this.InvalidateVisual();
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            // Drawing order matters. DrawEqLineNew fills _pointsCur before DrawCurve reads it, and
            // UpdateCtrlPoints must set positions before DrawCtrlPoint draws them and before the
            // mouse handlers hit-test them.
            if (IsDrawMarkLineAndCtrlPoint)
                DrawEqBase(drawingContext);

            if (FilterParamList.Count == 0) { return; }

            //eq线，包括切角（最简）
            DrawEqLineNew(drawingContext);

            // DrawEqLineNew pushes a clip to the plot area without popping it, so the fill and the
            // control points drawn next are clipped too.
            UpdateCtrlPoints();
            DrawCurve(drawingContext);

            //控制点
            if (IsDrawMarkLineAndCtrlPoint)
                DrawCtrlPoint(drawingContext);
        }

        /// <summary>
        /// 3、画eq线，包括切角（稍微快一点）
        /// </summary>
        public void DrawEqLineNew(DrawingContext g)
        {
            // Samples one frequency per pixel column from GetX(10 Hz) to GetX(20 kHz), capped at
            // 2048 columns. Columns left unfilled keep frequency 0, which ends the point loop
            // below.
            int minFreq = 10;
            int maxFreq = 20000;
            int spectrumSize = 2048;

            double[] arrMags = new double[spectrumSize];
            double[] arrFreq = new double[spectrumSize];

            //计算X来源于原系统的IIR公式
            int xSrc = (int)GetX(minFreq);
            int xEnd = (int)GetX(maxFreq);

            int yValueCenter = (int)GetY(0);

            //过滤前的坐标
            for (int i = 0; i < xEnd - xSrc && i < spectrumSize; i++)
            {
                //得到相应的频率
                arrFreq[i] = GetF(xSrc + i);
            }

            double[] ax = new double[2];

            int currentFilterFCValue;
            float currentGainValue, currentQValue1;
            currentFilterFCValue = FilterParamList[GdCurrentEqIndex].Freq.Value;
            currentGainValue = TransferValueToRealValue(FilterParamList[GdCurrentEqIndex].Gain.Value, this.LevelDecimalOffset);
            currentQValue1 = TransferValueToRealValue(FilterParamList[GdCurrentEqIndex].QValue.Value, this.QValueDecimalOffset);
            // The real Q is truncated to an integer and small values are widened. For example, 1.5
            // truncates to 1 and becomes 0.4, while values of 3 or more pass through unchanged.
            switch ((int)currentQValue1)
            {
                case 0:
                    currentQValue1 = 0.2f;
                    break;
                case 1:
                    currentQValue1 = 0.4f;
                    break;
                case 2:
                    currentQValue1 = 0.6f;
                    break;
            }
            bool currentBypass = FilterParamList[GdCurrentEqIndex].ByPass.Value;
            // When all bands are bypassed, no band is added, so every magnitude stays 0 dB and the
            // curve is a flat line at the centre.
            if (!GeqParam.ByPassAll.Value)
            {
                for (int i = 0; i < FilterParamList.Count; i++)
                {
                    ax[0] = i;
                    ax[1] = FilterParamList[i].Freq.Value;
                    ax[1] = TransferValueToRealValue(FilterParamList[i].Gain.Value, this.LevelDecimalOffset);

                    float gainValue = TransferValueToRealValue(FilterParamList[i].Gain.Value, this.LevelDecimalOffset);
                    //将q值转成内部真时的值

                    float qValue = TransferValueToRealValue(FilterParamList[i].QValue.Value, this.QValueDecimalOffset);
                    switch ((int)qValue)
                    {
                        case 0:
                            qValue = 0.2f;
                            break;
                        case 1:
                            qValue = 0.4f;
                            break;
                        case 2:
                            qValue = 0.6f;
                            break;
                    }
                    ax[1] = 1f / qValue;
                    ax[1] = FilterParamList[i].ByPass.Value ? 0 : 1;

                    // The reciprocal of the adjusted Q is passed as the biquad's q. With qValue
                    // 0.4, UpdateBiquad gets 2.5. Each call adds its band's dB into arrMags, so
                    // the result is the sum of all bands.
                    UpdateBiquad(FilterParamList[i].Freq.Value, gainValue, 1f / qValue, arrFreq, ref arrMags);
                }

                ChangeAll = false;
                BypassAll = false;
            }

            this._pointsCur.Clear();
            var p = new List<Point>();
            EqLinePoint pre_pt = new EqLinePoint();

            // Builds the screen curve. When two samples land in the same pixel column, only the
            // more extreme one is kept: above the 0 dB line the smaller Y (higher peak), below it
            // the larger Y.
            for (int i = 0; i < arrMags.Length; i++)
            {
                if (arrFreq[i] == 0) { break; }

                EqLinePoint newPt = new EqLinePoint((int)GetX(arrFreq[i]), (int)GetY(arrMags[i]));

                //竖方向的切点处理
                if (newPt.X == pre_pt.X)
                {
                    // yValueCenter is the screen Y of 0 dB; a smaller Y means the point sits above
                    // it.
                    if (newPt.Y < yValueCenter)
                    {
                        if (newPt.Y < pre_pt.Y)
                        {
                            _pointsCur.RemoveAt(_pointsCur.Count - 1);
                            _pointsCur.Add(newPt);
                            p.Add(new Point((int)newPt.X, (int)newPt.Y));
                        }
                    }
                    else
                    {
                        if (newPt.Y > pre_pt.Y)
                        {
                            _pointsCur.RemoveAt(_pointsCur.Count - 1);
                            _pointsCur.Add(newPt);
                            p.Add(new Point((int)newPt.X, (int)newPt.Y));
                        }
                    }
                }
                else
                {
                    _pointsCur.Add(newPt);
                    p.Add(new Point((int)newPt.X, (int)newPt.Y));
                }

                pre_pt = newPt;
            }

            // The offsets from LinePoints are applied after thinning, so they shift the points
            // that survived the same-column filter.
            this.MergeEqLines();

            //裁切文本显示区域
            Geometry clip = new RectangleGeometry(new Rect(BgMargin.Left, BgMargin.Top, ActualWidth - BgMargin.Left - BgMargin.Right, ActualHeight - BgMargin.Top - BgMargin.Bottom));
            g.PushClip(clip);

            RefreshGraph(g);
        }

        //画曲线
        protected void DrawCurve(DrawingContext g)
        {
            // Fills the area under the curve. Each Y is clamped into the plot rectangle, and the
            // closed figure runs along the curve, drops to the bottom edge at GetX(20000), goes
            // back to the left margin and closes at the first point.
            if (_pointsCur.Count == 0) { return; }
            Rect canvasRect = GetValueDrawRect();

            StreamGeometry sg = new StreamGeometry();
            Point[] p = new Point[_pointsCur.Count];
            for (int i = 0; i < _pointsCur.Count; i++)
            {
                int yVal = (int)((EqLinePoint)_pointsCur[i]).Y;
                if (yVal < this.BgMargin.Top)
                    yVal = (int)this.BgMargin.Top;
                else if (yVal > this.BgMargin.Top + GetValueDrawRect().Height)
                    yVal = (int)(this.BgMargin.Top + GetValueDrawRect().Height);

                p[i] = new Point((int)((EqLinePoint)_pointsCur[i]).X, yVal);
            }

            using (StreamGeometryContext c = sg.Open())
            {
                c.BeginFigure(p.First(), true /* is filled */, true /* is closed */);
                c.PolyLineTo(p.ToList(), true /* is stroked */, true /* is smooth join */);
                c.LineTo(new Point(GetX(20000), BgMargin.Top + GetValueDrawRect().Height), false /* is stroked */, true /* is smooth join */);
                c.LineTo(new Point(BgMargin.Left, BgMargin.Top + GetValueDrawRect().Height), false /* is stroked */, true /* is smooth join */);
                c.LineTo(p.First(), false /* is stroked */, true /* is smooth join */);
            }

            // The transparent pen means only the fill is visible; the outline of the curve comes
            // from RefreshGraph.
            g.DrawGeometry(new SolidColorBrush(FillPathColor), new Pen(Brushes.Transparent, 1), sg);
        }

        /// <summary>
        /// Places each band's main point at its frequency and gain, and its two side points with
        /// the shared SubColor. The fourth argument marks main (0), left (-1) and right (1) points.
        /// </summary>
        protected void UpdateCtrlPoints()
        {
            for (int i = 0; i < FilterParamList.Count; i++)
            {
                var param = FilterParamList[i];
                var points = GetCtrlPoints(param, i);

                EqCircularPointList[i * 3].SetMainCtrlPoint((int)this.CtrlPointRadius, this.EqColorList[i], i, 0, points[0]);
                EqCircularPointList[i * 3 + 1].SetSubCtrlPoint(SidePointRadius, Color.FromArgb(255, this.SubColor.Color.R, this.SubColor.Color.G, this.SubColor.Color.B),
                    i, -1, points[1]);
                EqCircularPointList[i * 3 + 2].SetSubCtrlPoint(SidePointRadius, Color.FromArgb(255, this.SubColor.Color.R, this.SubColor.Color.G, this.SubColor.Color.B),
                    i, 1, points[2]);
            }
        }

        protected void DrawCtrlPoint(DrawingContext g)
        {
            if (EqCircularPointList != null)
            {
                // Only the main entries are drawn with a band label, where (i/3)+1 gives a 1-based
                // band number: entry 6 is labelled 3. Side points, and a white line joining their
                // centres, are drawn only for CurrentMidEq when IsShowSubCtrlPoint is on.
                for (int i = 0; i < this.EqCircularPointList.Length; i++)
                {
                    var p = EqCircularPointList[i];

                    if (p.Ismidnumber == 0)
                    {
                        Pen pen = new Pen(Brushes.White, 1);

                        if (p == CurrentMidEq && IsShowSubCtrlPoint)
                        {

                            // The side points are read at i+1 and i+2, which relies on the
                            // three-slot layout set up in UpdateCtrlPoints.
                            int circle_r = EqCircularPointList[i + 1].Diameter / 2;
                            g.DrawLine(pen, new Point(EqCircularPointList[i + 1].Location.X + circle_r, EqCircularPointList[i + 1].Location.Y + circle_r),
                                new Point(EqCircularPointList[i + 2].Location.X + circle_r, EqCircularPointList[i + 2].Location.Y + circle_r));

                            DrawEQCircularPoint(g, EqCircularPointList[i + 1], false, null, true);
                            DrawEQCircularPoint(g, EqCircularPointList[i + 2], false, null, true);
                        }

                        DrawEQCircularPoint(g, p, true, ((i / 3) + 1).ToString(), p == CurrentMidEq);

                    }
                }
            }
        }

        /// <summary>
        /// 画eq控制点
        /// </summary>
        private void DrawEQCircularPoint(DrawingContext g, EqCircularPointS con, bool isDrawText, string text, bool isCur)
        {
            // Each ellipse is centred at Location plus Diameter, with Diameter as its radius, and
            // outlined in the point's MainCtrlColor. When text is enabled, a main point gets its
            // label and a side point is filled with SubColor.
            if (!IsDrawMarkLineAndCtrlPoint) { return; }
            if (!IsDrawText)
            {
                g.DrawEllipse(Brushes.Transparent, new Pen(new SolidColorBrush(con.MainCtrlColor), 1d), new Point(con.Location.X + con.Diameter, con.Location.Y + con.Diameter), con.Diameter, con.Diameter);
            }
            else
            {
                g.DrawEllipse(Brushes.Transparent, new Pen(new SolidColorBrush(con.MainCtrlColor), 1d), new Point(con.Location.X + con.Diameter, con.Location.Y + con.Diameter), con.Diameter, con.Diameter);
                if (isDrawText)
                {
                    // A one-character label is moved right by half its measured width to centre
                    // it. Longer labels start 2 pixels in from the point's location.
                    g.DrawText(DrawText(text), new Point(text.Length < 2 ? con.Location.X + MeasureTextWidth(text) / 2d + 2d : con.Location.X + 2d, con.Location.Y + 1d));
                }
                else
                {
                    g.DrawEllipse(SubColor, new Pen(SubColor, 1), new Point(con.Location.X + con.Diameter, con.Location.Y + con.Diameter), con.Diameter, con.Diameter);
                }
            }
        }

        /// <summary>
        /// Turns a stored integer into a real value by dividing it by the factor GetMultiple
        /// returns for the given decimal offset.
        /// </summary>
        protected float TransferValueToRealValue(int transfer, int decimalOffset)
        {
            float multiple = GetMultiple(decimalOffset);
            return transfer / multiple;
        }

        /// <summary>
        /// IIR算法
        /// </summary>
        protected void UpdateBiquad(double fc, double gain, double q, double[] ax, ref double[] ay)
        {
            //fc所代表的角频率
            double wc = 2 * Math.PI * fc;
            // Computes the magnitude of a peaking band for each frequency in ax and adds it in dB
            // to the same index of ay. The ref array is only added into, never replaced.
            double wc2 = wc * wc;
            double wc3 = wc * wc2;

            // This is the square root of the linear gain: A = 10^(gain/40), so A² is the band's
            // full linear gain.
            double earg1 = Math.Pow(10, gain / 40d);

            //V02按V0乘积预先计算
            double earg2 = earg1 * earg1;

            //Q有关的值预先计算保存
            double pargfiltsq = q * q;
            //角频率平方除以Q值平方
            double parg1 = wc2 / pargfiltsq;
            // This factor scales the phase-like term pd. It is zero when gain is 0 dB (A = 1), and
            // then the band adds 0 dB everywhere.
            double earg3 = (earg2 - 1) / (earg1 * q);
            double f, w, w2, w3, k1, k2, arg5, pd, den;

            //计算系数
            for (long j = 0; j < ax.Length; j++)
            {
                //读入数据
                f = ax[j];

                //2*pi*频率=角频率
                w = f * 2 * Math.PI;
                // Tracing the formula at the centre frequency: w = wc makes k1 and pd zero, so the
                // ratio is k2 / (k2/A²) = A². 20·log10(A²) then equals the gain in dB. Far from
                // wc, k1 dominates and the ratio tends to 1, which is 0 dB.
                w2 = w * w;
                w3 = w * w2;
                k1 = wc2 - w2;
                k1 *= k1;
                k2 = parg1 * w2;
                arg5 = k1 + k2;
                pd = earg3 * (wc3 * w - wc * w3);
                den = k1 + k2 / earg2;
                // A frequency of 0, as in unfilled columns, gives arg5 = den = wc⁴ and adds
                // exactly 0 dB.
                ay[j] += 20d * Math.Log10(Math.Sqrt((arg5 * arg5) + (pd * pd)) / den);
            }
        }

        /// <summary>
        /// Joins the curve points with a natural cubic spline. The second derivatives k are solved
        /// for the interior points, and the two end values stay at zero.
        /// </summary>
        private void RefreshGraph(DrawingContext g)
        {
            Pen LastPen, LP, LP2;

            LP = new Pen(ConnectLineColor, 1);
            LP2 = new Pen(ConnectLineColor, 1);
            LastPen = new Pen(ConnectLineColor, 1);

            Pen curLine = null;

            Pen curPen = LP;
            //记录收到的点的数量
            int n = _pointsCur.Count;

            float[] _y = new float[n];
            float[] _x = new float[n];

            float x1, y1;

            float px1 = 0, py1 = 0;
            int nn = n * _precision;

            // With no points nothing is drawn, and with one point only its coordinates are copied.
            if (n > 0)
            {
                for (int i = 0; i < n; i++)
                {
                    EqLinePoint pt = (EqLinePoint)_pointsCur[i];
                    _x[i] = pt.X;
                    _y[i] = pt.Y;
                }
                if (n > 1)
                {
                    //绘制所有曲线
                    float[] k = new float[n];
                    float x, xtemp;

                    float[] h = new float[n];
                    // h[i] is the pixel width of segment i. Repeated X values are avoided by the
                    // same-column filter in DrawEqLineNew.
                    for (int i = 1; i <= n - 1; i++)
                        h[i] = _x[i] - _x[i - 1];

                    if (n > 2)
                    {
                        float[] a = new float[n - 1];
                        float[] b = new float[n - 1];
                        float[] c = new float[n - 1];
                        for (int i = 1; i <= n - 2; i++)
                        {
                            b[i] = (h[i] + h[i + 1]) / 3;
                            c[i] = h[i + 1] / 6;
                            a[i] = h[i] / 6;
                            k[i] = (_y[i + 1] - _y[i]) / h[i + 1] - (_y[i] - _y[i - 1]) / h[i];

                        }
                        // Only rows 1 to n-2 are solved, in place inside k, so k[0] and k[n-1]
                        // keep their zero end conditions.
                        SolveTridiag(a, b, c, ref k, n - 2);
                    }

                    px1 = _x[0];
                    py1 = _y[0];
                    try
                    {
                        // A zero-length line at the first point starts the curve before the
                        // segment loop.
                        g.DrawLine(curPen, new Point(px1, py1), new Point(px1, py1));
                    }
                    catch (Exception err)
                    {
                        Console.WriteLine(err.Message + " x1={0} y1={1} x2={0} y2={1}", px1, py1);
                    }

                    for (int i = 1; i <= n - 1; i++)
                    {
                        for (int j = 1; j <= _precision; j++)
                        {
                            // With _precision 1, x equals h[i] and xtemp is 0, so y1 reduces to
                            // _y[i]. Each segment is then a straight line to the next data point.
                            x = h[i] * j / _precision;
                            xtemp = h[i] - x;
                            y1 = (((-k[i - 1] / 6f * (xtemp + h[i]) * x) + _y[i - 1]) * xtemp +
                                 (-k[i] / 6f * (x + h[i]) * xtemp + _y[i]) * x) / h[i];
                            x1 = _x[i - 1] + x;

                            // The two pens alternate segment by segment. Both are built with the
                            // same colour and width, so they look the same.
                            if (curLine == null || curLine == LP)
                                curPen = LP2;
                            else
                                curPen = LP;
                            curLine = curPen;

                            try
                            {
                                g.DrawLine(curPen, new Point(px1, py1), new Point(x1, y1));
                            }
                            catch (Exception err)
                            {
                                Console.WriteLine(err.Message + " x1={0} y1={1} x2={2} y2={3}", px1, py1, x1, y1);
                            }

                            px1 = x1;
                            py1 = y1;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The first curve point whose X equals LinePoints[0].X becomes the start, or index 0 if
        /// none matches. Each later point gets LinePoints[i - start].Y minus the 0 dB line added to
        /// its Y.
        /// </summary>
        private void MergeEqLines()
        {
            if (LinePoints == null || LinePoints.Length == 0) { return; }

            int yValueCenter = (int)GetY(0);
            int firstEqIndex = 0;
            for (int i = 0; i < _pointsCur.Count; i++)
                if (LinePoints[0].X == ((EqLinePoint)_pointsCur[i]).X)
                {
                    firstEqIndex = i;
                    break;
                }

            int count = _pointsCur.Count;

            // count is the smaller of the two lengths and is used as an index limit into
            // _pointsCur, so points at or beyond it are left unchanged.
            if (_pointsCur.Count > LinePoints.Length)
                count = LinePoints.Length;

            //按偏移后的eq_nonint值进行变化
            for (int i = firstEqIndex; i < count; i++)
                ((EqLinePoint)_pointsCur[i]).Y = (long)(((EqLinePoint)_pointsCur[i]).Y + LinePoints[i - firstEqIndex].Y - yValueCenter);

        }

        /// <summary>
        /// Thomas algorithm over rows 1..n with sub-, main and super-diagonals. It overwrites b
        /// with the solution and also changes sub and diag, so the caller's arrays are not reusable
        /// afterwards.
        /// </summary>
        private void SolveTridiag(float[] sub, float[] diag, float[] sup, ref float[] b, int n)
        {
            for (int i = 2; i <= n; i++)
            {
                sub[i] = sub[i] / diag[i - 1];
                diag[i] = diag[i] - sub[i] * sup[i - 1];
                b[i] = b[i] - sub[i] * b[i - 1];
            }
            b[n] = b[n] / diag[n];

            for (int i = n - 1; i >= 1; i--)
                b[i] = (b[i] - sup[i] * b[i + 1]) / diag[i];
        }



        /// <summary>
        /// Returns the top-left corners of the main point and of its left and right side points.
        /// </summary>
        Point[] GetCtrlPoints(Tiger.bas.DspParams.Filter filterParam, int index)
        {
            Point start_count = new Point((int)GetX(20), (int)GetY(0));
            var drawRect = GetValueDrawRect();
            var points = new Point[3];

            int currentFilterFCValue;
            float currentGainValue, currentQValue;

            currentFilterFCValue = filterParam.Freq.Value;
            currentGainValue = TransferValueToRealValue(filterParam.Gain.Value, this.LevelDecimalOffset);
            currentQValue = TransferValueToRealValue(filterParam.QValue.Value, this.QValueDecimalOffset);

            points[0] = new Point((int)GetX(currentFilterFCValue), (int)GetY(currentGainValue));
            double start_2 = start_count.Y - (start_count.Y - points[0].Y) / 2;
            // Side points sit level with the main point, Q·10 + 20 pixels to either side. A real Q
            // of 0.5 places them 25 pixels away.
            points[1] = new Point(points[0].X - (int)(currentQValue * 10) - 20, points[0].Y);
            points[2] = new Point(points[0].X + (int)(currentQValue * 10) + 20, points[0].Y);

            //更新主控制点
            points[0] = new Point(points[0].X - this.CtrlPointRadius, points[0].Y - this.CtrlPointRadius);

            // ParamByPassAll is set only in InitGeqCircularPointList, so this runs only after
            // GeqParam has been assigned through its property.
            BypassAll = ParamByPassAll.Value;
            //更新辅助点
            if (filterParam.ByPass.Value)
            {
                // A bypassed band has its side points dropped to the 0 dB line, while its main
                // point still shows the stored gain.
                points[1] = new Point(points[1].X - this.SidePointRadius, start_count.Y - SidePointRadius);
                points[2] = new Point(points[2].X - this.SidePointRadius, start_count.Y - SidePointRadius);
            }
            else
            {
                points[1] = new Point(points[1].X - this.SidePointRadius, points[1].Y - SidePointRadius);
                points[2] = new Point(points[2].X - this.SidePointRadius, points[2].Y - SidePointRadius);
            }

            return points;
        }

        //鼠标操作
        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            // Picks the band whose main or side rectangle contains the click. The entry index
            // divided by 3 gives the band, so entry 7 selects band 2. The mouse is captured even
            // when nothing is hit.
            if (EqCircularPointList != null)
            {
                if (!IsDrawMarkLineAndCtrlPoint) { return; }
                
                Point mousePoint = e.GetPosition(this);
                for (int i = 0; i < EqCircularPointList.Length; i++)
                {
                    if (EqCircularPointList[i].MainRect.Contains(mousePoint))
                    {
                        IsMouseDown = true;
                        GdCurrentEqIndex = i / 3;
                        break;
                    }
                }
                CaptureMouse();
            }
        }

        /// <summary>
        /// Ends any drag and releases the capture taken on button down.
        /// </summary>
        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            IsMouseDown = false;
            this.Cursor = Cursors.Arrow;
            ReleaseMouseCapture();
        }

        protected override void OnPreviewMouseMove(MouseEventArgs e)
        {
            // The work is deferred to the dispatcher. Only admin users can drag or see the resize
            // cursor, and nothing happens while the control points are hidden.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                if (!BaseView.IsAdminUserType)
                    return;
                if (!IsDrawMarkLineAndCtrlPoint) { return; }

                if (EqCircularPointList == null) { return; }

                Point mousePoint = e.GetPosition(this);
                if (IsMouseDown)
                {

                    //计算是否到时间了  
                    int num = ((System.Environment.TickCount & Int32.MaxValue) - _tickCount) & Int32.MaxValue;

                    // The elapsed milliseconds are masked to 31 bits so they stay correct across
                    // the TickCount wrap. From 2147483640 to 5, (5 - 2147483640) & Int32.MaxValue
                    // gives 13. Moves that arrive sooner than MinTickNum are dropped.
                    if (num < MinTickNum)
                        return;

                    _tickCount = (System.Environment.TickCount & Int32.MaxValue);

                    this.Cursor = Cursors.SizeAll;
                    // The cursor's dB is stored times 100 and truncated. It is written to both the
                    // filter and the parameter, and GEQ_PropertyChanged, subscribed to each gain,
                    // is the handler that redraws on a change.
                    FilterParamList[GdCurrentEqIndex].Gain.Value = (int)(GetD(mousePoint.Y) * 100);
                    GeqParam.GEQGain[GdCurrentEqIndex].Value = (int)(GetD(mousePoint.Y) * 100);
                }
                else
                {
                    // For hovering, the cursor shows SizeAll on the first hit and stops there.
                    // Every miss before a hit, or all of them, leaves it as Arrow.
                    for (int i = 0; i < EqCircularPointList.Length; i++)
                    {
                        if (EqCircularPointList[i].MainRect.Contains(mousePoint))
                        {
                            this.Cursor = Cursors.SizeAll;
                            break;
                        }
                        else
                        {
                            this.Cursor = Cursors.Arrow;
                        }
                    }
                }
            }));
        }
    }
}
