/*
 * Draws the combined frequency response of a set of peaking filter bands over the base diagram and
 * lets the user drag the bands' control points. Band settings arrive as a "freq,gain,q;..." string
 * through Filter and FilterNum, or one band at a time through the UpdateBand methods, and are kept
 * in m_bpFilter. On each render UpdateCurve samples frequencies, adds up every band's dB response
 * from UpdateBiquad, and Draw fills the area between that curve and the 0 dB line. A left press
 * runs HitTest to pick a band and point, mouse moves then edit that band, and each edit is copied
 * into afcParamList.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;
using Tiger.bas.DspParams;
using System.Linq;

namespace VelteTor.Diagram
{
    public class BiquadsDiagram : BaseDiagram
    {

        #region properties
        /// <summary>
        /// dbArray backs the Gain property; its first and eleventh entries become MinDb and MaxDb
        /// when Gain is set.
        /// </summary>
        public float[] dbArray = new float[] { -24, -21, -18, -15, -12, -9, -6, -3, 0, 3, 6 };
        public int[] FArray = new int[] { 0, 20, 30, 40, 50, 60, 70, 80, 90, 100, 200, 300, 400, 500, 600, 700, 800, 900, 1000, 2000, 3000, 4000, 5000, 6000, 7000, 8000, 9000, 10000, 20000 };
        public int[] FTextArray = new int[] { 20, 50, 100, 200, 500, 1000, 2000, 5000, 10000, 20000 };

        private const double MaxF = 3.69897000433602;
        private const int MaxPointCount = 30;
        private Point[] m_ptCurve = new Point[2];
        /// <summary>
        /// Starts with five null slots, so OnRender draws only the grid until every slot holds a
        /// band.
        /// </summary>
        private BiquadParam[] m_bpFilter = new BiquadParam[5];
        private string m_sFilter = "";
        private int m_filterNum = 24;
        /// <summary>
        /// Index of the selected band; Draw and HitTest index m_bpFilter with it directly, so it
        /// must stay below m_bpFilter.Length.
        /// </summary>
        private int m_activedFilter = 0;
        public List<Filter> afcParamList;

        /// <summary>
        /// Holds the HitTest result of the last left press: band index in the low seven bits, plus
        /// 0x80 or 0x100 for the left or right width point, or -1 when nothing was hit; a press on
        /// empty space sets it back to -1.
        /// </summary>
        private int m_typeHit = -1;
        #endregion

        public BiquadsDiagram()
        {
            // The vertical axis spans -24 to +6 dB in 3 dB marks; the Gain setter can change this
            // span later.
            MinDb = -24;
            MaxDb = 6;
            VerMarkValues = new float[] { -24, -21, -18, -15, -12, -9, -6, -3, 0, 3, 6 };
            HorMarkValues = new float[] { 0, 20, 50, 100, 200, 500, 1000, 2000, 5000, 10000, 20000 };
        }

        #region Event OnRender

        protected override void OnRender(DrawingContext e)
        {
            DrawEqBase(e);
            // An empty band slot stops rendering after the grid, because UpdateCurve and Draw read
            // every band.
            for (int i = 0; i < m_bpFilter.Length; i++)
            {
                if (m_bpFilter[i] == null)
                    return;
            }
            Draw(e);
        }

        public string Filter
        {
            get
            {
                return m_sFilter;
            }
            set
            {
                // Each ';' piece is one band as freq,gain,q; a piece without exactly three fields
                // keeps the BiquadParam defaults of 1000 Hz, 0 dB and q 2, and pieces past
                // m_filterNum are ignored.
                string[] bands = value.Split(';');
                for (int i = 0; i < bands.Length && i < m_filterNum; i++)
                {
                    string[] fields = bands[i].Split(',');
                    m_bpFilter[i] = new BiquadParam();
                    if (fields.Length == 3)
                    {
                        m_bpFilter[i].freq = Convert.ToDouble(fields[0]);
                        m_bpFilter[i].gain = Convert.ToDouble(fields[1]);
                        m_bpFilter[i].q = Convert.ToDouble(fields[2]);
                    }
                }
                // The raw string is stored so that a later FilterNum change can parse it again.
                m_sFilter = value;
            }
        }

        public int FilterNum
        {
            get
            {
                return m_filterNum;
            }
            set
            {
                m_filterNum = value;
                // Rebuilds the array at the new size from the stored Filter string; slots past the
                // string's bands get 100 Hz, 0 dB and q 20. With an empty string, Split yields one
                // empty piece, so band 0 keeps the 1000 Hz defaults and every other band gets 100
                // Hz.
                m_bpFilter = new BiquadParam[m_filterNum];
                string[] bands = m_sFilter.Split(';');
                for (int i = 0; i < m_filterNum; i++)
                {
                    m_bpFilter[i] = new BiquadParam();
                    if (i < bands.Length)
                    {
                        string[] fields = bands[i].Split(',');
                        if (fields.Length == 3)
                        {
                            m_bpFilter[i].freq = Convert.ToDouble(fields[0]);
                            m_bpFilter[i].gain = Convert.ToDouble(fields[1]);
                            m_bpFilter[i].q = Convert.ToDouble(fields[2]);
                        }
                    }
                    else
                    {
                        m_bpFilter[i].freq = 100;
                        m_bpFilter[i].gain = 0;
                        m_bpFilter[i].q = 20;
                    }
                }
            }
        }

        public int ActivedFilter
        {
            get
            {
                return m_activedFilter;
            }
            set
            {
                m_activedFilter = value;
            }
        }

        /// <summary>
        /// Settings of one band; bandwidth starts as 1/q, but the curve, the control points and
        /// hit-testing all read q.
        /// </summary>
        class BiquadParam
        {
            public System.Windows.Media.Color clrCircle = Color.FromArgb(0xFF, 0xFF, 0x00, 0x00);
            public double gain;
            public double q;
            public double freq;
            public double bandwidth;
            public BiquadParam()
            {
                gain = 0;
                q = 2.0;
                freq = 1000.0;
                bandwidth = 1 / q;
            }
        }

        protected void UpdateCurve()
        {
            long x, i;
            long step = 1; //最小精度为1像素
            // One sample per pixel column of the plot plus one slot per band; e.g. a 600 px wide
            // plot with 24 bands gives 624 samples.
            int cxb = (int)Math.Ceiling((ActualWidth - BgMargin.Left - BgMargin.Right) / step);
            cxb += m_filterNum;
            double[] ax = new double[cxb];		// x频率
            double[] ay = new double[cxb];		// y增益

            //根据步长生成x坐标集合
            for (i = 0; i < m_filterNum; i++)
            {
                // Sampling each band's exact centre frequency makes the curve reach the full peak
                // instead of missing it between pixel columns.
                ax[i] = m_bpFilter[i].freq;//记录每个波段的中心频率
            }
            // i carries on from m_filterNum, so the pixel samples fill the remaining slots;
            // columns past the 20 kHz position are clamped to it so the curve never runs further
            // right.
            for (x = BgMargin.Left; i < cxb; x += step, i++)
            {
                if (x > GetX(20000))
                    x = (long)GetX(20000);
                ax[i] = GetF(x);
            }

            // Sorting puts the band centres among the pixel samples in rising frequency so the
            // polyline runs left to right; ay is computed after the sort, so the two arrays stay
            // paired.
            Array.Sort(ax);//对频率进行排序,否则曲线画不好

            //复位增益还需加0db线
            for (i = 0; i < ay.Length; i++)
            {
                ay[i] = 0;
            }
            //根据Q值和中心频率计算带宽,然后计算每个点叠加后的增益.
            for (i = 0; i < m_bpFilter.Length; i++)
            {
                // Each band adds its dB response at every sample; e.g. two +3 dB bands at the same
                // frequency show +6 dB there.
                UpdateBiquad(m_bpFilter[i].freq, m_bpFilter[i].gain, m_bpFilter[i].q, ax, ref ay);
            }

            //变成界面坐标
            m_ptCurve = new Point[cxb];
            for (i = 0; i < ay.Length; i++)
            {
                m_ptCurve[i].X = (int)GetX(ax[i]);
                // Points are truncated to whole pixels, and Y is clamped into the plot so large
                // boosts or cuts flatten at the top or bottom edge.
                m_ptCurve[i].Y = (int)GetY(ay[i]);
                if (m_ptCurve[i].Y < BgMargin.Top)
                    m_ptCurve[i].Y = BgMargin.Top;
                if (m_ptCurve[i].Y > ActualHeight - BgMargin.Bottom)
                    m_ptCurve[i].Y = ActualHeight - BgMargin.Bottom;
            }
        }

        //这是一个频域滤波器
        protected void UpdateBiquad(double fc, double gain, double q, double[] ax, ref double[] ay)
        {
            // Adds, at every frequency in ax, the dB magnitude of the analog peaking filter H(s) =
            // (s² + s·A·w0/q + w0²) / (s² + s·w0/(A·q) + w0²), where A = sqrtA = 10^(gain/40) and
            // a2 = A².
            double w0 = 2 * Math.PI * fc;
            double w02 = w0 * w0;
            double w03 = w0 * w02;
            double sqrtA = Math.Pow(10, gain / 40);
            double a2 = sqrtA * sqrtA;
            double q2 = q * q;
            // k2 is (w0/q)², so powerk below is (w0·w/q)², the squared imaginary part of the
            // numerator before it is scaled by A.
            double k2 = w02 / q2;
            double k = (a2 - 1) / (sqrtA * q);
            double w2, w3, w4;
            double fi, ar, im, power, powerk;
            double f1;

            for (long i = 0; i < ax.Length; i++)
            {
                f1 = ax[i];
                // w3 holds the square and w4 the cube of this angular frequency; the 2π factor
                // cancels in the final ratio.
                w2 = 2 * Math.PI * f1;
                w3 = w2 * w2;
                w4 = w2 * w3;

                // fi is (w0² − w²)², the squared real part that the numerator and denominator
                // share.
                fi = (w02 - w3);
                fi *= fi;
                powerk = k2 * w3;
                power = fi + powerk;

                // The numerator times the conjugate of the denominator has real part power and
                // imaginary part k·w0·w·(w0² − w²), which becomes im.
                ar = (w03 * w2 - (w0 * w4));
                im = k * ar;

                // ar becomes |denominator|², so the logged value is |H|. At f1 = fc, fi is 0 and
                // the ratio equals a2, which gives exactly gain dB (6 dB gives a2 ≈ 1.995). Far
                // from fc the ratio tends to 1 and the band adds 0 dB.
                ar = fi + powerk / a2;
                ay[i] += 20 * Math.Log10(Math.Sqrt(power * power + im * im) / ar);
            }
        }

        protected void Draw(DrawingContext g)
        {
            StreamGeometry fillPath = new StreamGeometry();// 填充的几何形状 （折线与Xgrid直接的组成区域）
            Rect rcbg = new Rect(BgMargin.Left, BgMargin.Top, ActualWidth - BgMargin.Left - BgMargin.Right, ActualHeight - BgMargin.Top - BgMargin.Bottom);

            // The curve is rebuilt on every draw, so it follows the current band values and
            // control size.
            UpdateCurve();

            using (StreamGeometryContext lineGeometryContext = fillPath.Open())
            {
                // The closed figure runs along the curve, drops to the 0 dB line at the 20 kHz
                // position, runs back to the left margin and closes at the first point, so the
                // fill covers the area between the curve and 0 dB.
                lineGeometryContext.BeginFigure(m_ptCurve.First(), true /* is filled */, true /* is closed */);
                lineGeometryContext.PolyLineTo(m_ptCurve.ToList(), true, true);
                lineGeometryContext.LineTo(new Point(GetX(20000), GetY(0)), false, true);
                lineGeometryContext.LineTo(new Point(BgMargin.Left, GetY(0)), false, true);
                lineGeometryContext.LineTo(m_ptCurve.First(), false, true);
            }

            //绘制填充区域和边框区域
            g.DrawGeometry(new SolidColorBrush(FillPathColor), new Pen(ConnectLineColor, 1), fillPath);

            for (int i = 0; i < m_bpFilter.Length; i++)
            {
                // 绘制每段的主控制点
                g.DrawEllipse(Brushes.Transparent, new Pen(new SolidColorBrush(m_bpFilter[i].clrCircle), 2), new Point(GetX(m_bpFilter[i].freq) - 2, GetY(m_bpFilter[i].gain) - 2), 4, 4);
            }
            // Width points of the selected band: the right one sits at freq·(1 + 1/q), e.g. 1000
            // Hz with q 2 gives 1500 Hz, and the left one is the same pixel distance left of the
            // centre; HitTest uses the same positions.
            double g2, fc = m_bpFilter[m_activedFilter].freq * (1 + 1 / m_bpFilter[m_activedFilter].q);	//定义副控制点频率
            float yt = GetY(m_bpFilter[m_activedFilter].gain);
            if (fc > 0)
            {
                g2 = fc;
                float xt = GetX(g2) - 2;
                if (xt < ActualWidth - rcbg.Right - 4)	// 绘制副控制点
                    g.DrawEllipse(Brushes.Transparent, new Pen(new SolidColorBrush(Color.FromArgb(0xC0, 0xFF, 0xFF, 0x00)), 2), new Point(xt, yt - 2), 4, 4);

                g2 = 2 * GetX(m_bpFilter[m_activedFilter].freq) - GetX(g2) - 2;	// 绘制副控制点
                // The left width point is drawn only while it lies to the right of the left
                // margin.
                if (g2 > BgMargin.Left)
                    g.DrawEllipse(Brushes.Transparent, new Pen(new SolidColorBrush(Color.FromArgb(0xC0, 0xFF, 0xFF, 0x00)), 2), new Point(g2, yt - 2), 4, 4);
            }
        }
        #endregion

        #region  Get/Set Function
        /// <summary>
        /// The getter writes each dbArray value followed by a comma, e.g. "-24,-21,...,6,"; the
        /// setter splits that string back, and the trailing empty piece falls past dbArray's eleven
        /// entries, so it is skipped.
        /// </summary>
        public string Gain
        {
            get
            {
                string str = "";
                for (int i = 0; i < dbArray.GetLength(0); i++)
                    str = str + Convert.ToString(dbArray[i]) + ",";

                return str;
            }
            set
            {
                string[] values = value.Split(',');
                for (int i = 0; i < values.GetLength(0) && i < dbArray.GetLength(0); i++)
                    dbArray[i] = (float)Convert.ToDouble(values[i]);

                // Only the first and eleventh values set the axis range, rounded to whole dB.
                MinDb = Convert.ToInt32(dbArray[0]);
                MaxDb = Convert.ToInt32(dbArray[10]);
            }
        }
        #endregion

        /// <summary>
        /// Checks bands in index order, using a 6 × 6 box around each main point; a band's main
        /// point wins over its own width points, and only the selected band's width points can be
        /// hit. Callers mask the result with 0x7F for the band and 0x180 for the point type; -1
        /// masks to 384.
        /// </summary>
        protected int HitTest(Point pt)
        {
            for (int i = 0; i < m_bpFilter.Length; i++)
            {
                // 检测主控制点
                Rect rc = new Rect((int)GetX(m_bpFilter[i].freq) - 3, (int)GetY(m_bpFilter[i].gain) - 3, 6, 6);
                if (rc.Contains(pt))	// 拖动的应该是主控制点
                {
                    return i;
                }

                if (i == m_activedFilter)
                {
                    double d = m_bpFilter[i].freq * (1 + 1 / m_bpFilter[i].q);	//定义副控制点频率

                    if (d > 0)
                    {
                        //检测副控制点2
                        Rect rb = new Rect((int)(2 * GetX(m_bpFilter[i].freq) - GetX(d)) - 3, rc.Top, rc.Width, rc.Height);
                        //检测副控制点1
                        Rect ra = new Rect((int)GetX(d) - 3, rc.Top, rc.Width, rc.Height);
                        if (ra.Contains(pt))	// 拖动的应该是副控制点1
                        {
                            return i + 0x100;
                        }
                        else if (rb.Contains(pt))	// 拖动的应该是副控制点2
                        {
                            return i + 0x80;
                        }
                    }
                }
            }

            return -1;
        }

        #region Event

        protected override void OnPreviewMouseMove(MouseEventArgs e)
        {
            // Nothing is edited until afcParamList has entries, since every drag is copied into
            // that list.
            if (afcParamList == null || afcParamList.Count == 0)
                return;

            Point pt = e.GetPosition(this);

            // With no grabbed point, a move only sets the cursor: Arrow over empty space, SizeWE
            // over a width point, SizeAll over a main point.
            if (m_typeHit == -1)
            {
                int type = HitTest(pt);
                switch (type & 0x180)	// 设置鼠标指针形状
                {
                    case 384:
                        Cursor = Cursors.Arrow;
                        break;
                    case 128:
                    case 256:
                        Cursor = Cursors.SizeWE;
                        break;
                    case 0:
                        Cursor = Cursors.SizeAll;
                        break;
                }
            }
            else if (e.LeftButton == MouseButtonState.Pressed)	// 拖动控制点
            {
                Focus();
                double nv;
                int type = m_typeHit;
                switch (type & 0x180)
                {
                    case 384:// forbid drag
                        break;
                    case 128:
                        // Dragging the left width point mirrors the pointer x about the band
                        // centre, and the relative distance from the centre frequency becomes 1/q;
                        // e.g. 1500 Hz from 1000 Hz gives 0.5, so q is 2. The 0.02 to 4 clamp
                        // keeps q between 0.25 and 50.
                        nv = (GetF(2 * GetX(m_bpFilter[type & 0x7F].freq) - pt.X) - m_bpFilter[type & 0x7F].freq) / m_bpFilter[type & 0x7F].freq;
                        if (nv < 0.02) nv = 0.02; else if (nv > 4) nv = 4;
                        m_bpFilter[type & 0x7F].q = (1 / nv);
                        break;
                    case 256:
                        // The right width point uses the pointer's frequency directly, with the
                        // same clamp.
                        nv = (GetF(pt.X) - m_bpFilter[type & 0x7F].freq) / m_bpFilter[type & 0x7F].freq;
                        if (nv < 0.02) nv = 0.02; else if (nv > 4) nv = 4;
                        m_bpFilter[type & 0x7F].q = (1 / nv);
                        break;
                    case 0:
                        // Dragging a main point holds the position inside the plot, then y becomes
                        // the gain and x the frequency.
                        double x = pt.X;
                        double y = pt.Y;
                        if (y < BgMargin.Top)
                            y = BgMargin.Top;
                        else if (y > ActualHeight - BgMargin.Top)
                            y = ActualHeight - BgMargin.Top;
                        if (x < BgMargin.Left)
                            x = BgMargin.Left;
                        else if (x > ActualWidth - BgMargin.Right - BgMargin.Left)
                            x = ActualWidth - BgMargin.Right - BgMargin.Left;

                        m_bpFilter[type & 0x7F].gain = GetD2(y);
                        m_bpFilter[type & 0x7F].freq = GetF(x);
                        break;
                }
                //还要发给下位机
                if (afcParamList != null)
                {
                    // Copies the band to its afcParamList entry: gain truncated to whole dB and
                    // then multiplied by 100 (5.7 dB gives 500), freq as an unsigned 16-bit value,
                    // and 1/q times 100 (q 2 gives 50).
                    if ((type & 0x7F) < afcParamList.Count)
                    {
                        afcParamList[type & 0x7F].Gain.Value = (int)(m_bpFilter[type & 0x7F].gain) * 100;
                        afcParamList[type & 0x7F].Freq.Value = (ushort)(m_bpFilter[type & 0x7F].freq);
                        afcParamList[type & 0x7F].QValue.Value = (int)(1 / m_bpFilter[type & 0x7F].q * 100);
                    }
                }
                InvalidateVisual();
            }
        }

        //从上位机直接更新批量值
        public void UpdateBandGain(int idx, float g)
        {
            // Out-of-range indexes are ignored, but the control is redrawn either way.
            if (idx >= 0 && idx < m_filterNum)
                m_bpFilter[idx].gain = g;
            InvalidateVisual();
        }
        public void UpdateBandFreq(int idx, float f)
        {
            if (idx >= 0 && idx < m_filterNum)
                m_bpFilter[idx].freq = f;
            InvalidateVisual();
        }
        public void UpdateBandBW(int idx, float bw)
        {
            if (idx >= 0 && idx < m_filterNum)
            {
                m_bpFilter[idx].bandwidth = bw;
                // q becomes the reciprocal of the new bandwidth, e.g. 0.5 gives q 2, since the
                // curve reads q.
                m_bpFilter[idx].q = 1.0f / bw;
            }
            InvalidateVisual();
        }

        public void UpdateBand(int idx, float g, float f, float bw)
        {
            if (idx >= 0 && idx < m_filterNum)
            {
                m_bpFilter[idx].gain = g;
                m_bpFilter[idx].freq = f;
                // Unlike UpdateBandBW, this leaves q unchanged, so the drawn width does not follow
                // bw.
                m_bpFilter[idx].bandwidth = bw;
            }
            InvalidateVisual();
        }

        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            if (afcParamList == null || afcParamList.Count == 0)
                return;

            if (e.LeftButton == MouseButtonState.Pressed)	// 点击鼠标左键
            {
                // A hit selects its band so Draw shows that band's width points; capturing the
                // mouse keeps move events coming while the pointer is dragged outside the control.
                m_typeHit = HitTest(e.GetPosition(this));
                if ((m_typeHit & 0x180) == 384)	// 未命中任何控制点
                {
                }
                else
                {
                    m_activedFilter = (m_typeHit & 0x7F);
                    InvalidateVisual();
                    CaptureMouse();	// 捕获鼠标
                }
            }
        }

        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            ReleaseMouseCapture();	// 释放鼠标
        }

        #endregion
    }
}
