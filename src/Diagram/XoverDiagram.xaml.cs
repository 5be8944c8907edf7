/*
 * Draws a crossover response chart. On each render it samples one frequency per pixel column,
 * designs the high-pass and low-pass filters from the current order, cutoff and type as cascaded
 * second-order sections, and sums their dB magnitudes and phases into one curve. OnRender calls
 * DrawXLine, which calls UpdateXCurve. UpdateXCurve sends each branch whose HBypass or LBypass
 * flag is true through freqz_xover (flt_design, then freqz for magnitude) and
 * IIR_spectrum_curve_band_complex_calculator (for phase), then turns the results into pixel
 * points. Section coefficients travel in a float[5,6] array with one row per section, laid out b0,
 * b1, b2, a0, a1, a2. Every property setter invalidates the visual, so any change is fully
 * recomputed on the next render.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using PointZ = System.Windows.Media.Media3D.Point3D;
using VectorZ = System.Windows.Media.Media3D.Vector3D;
using Size = System.Windows.Size;
using Point = System.Windows.Point;
using Rect = System.Windows.Rect;
using Color = System.Windows.Media.Color;
using Pen = System.Windows.Media.Pen;
using DList = System.Collections.Generic.List<double>;
using Window = System.Windows.Window;
using System.Windows.Forms;

using VelteTor.View;

using VelteTor.View.ViewData;
using bqPrame = VelteTor.View.ViewData.Filters2.DigitalBiQuadFilterParam;
using TBQType = VelteTor.View.ViewData.Filters2.TBQType;
using System.Windows.Media.Animation;
using System.Runtime.InteropServices.ComTypes;


namespace VelteTor.Diagram
{
    /// <summary>
    /// Renders on top of BaseDiagram's grid using the inherited GetX, GetF, GetY and GetPhaseY
    /// mappings and margins, and keeps the last computed curve in pixel form.
    /// </summary>
    public class XoverDiagram : BaseDiagram
    {
        /// <summary>
        /// 滤波器类型枚举类型
        /// </summary>
        public enum FilterType : int
        {
            /// <summary>
            /// These enum values are not passed to the designers directly: UpdateXCurve maps
            /// Butterworth to code 1, LinkwitzRiley to 2 and Bessel to 3 before calling
            /// freqz_xover.
            /// </summary>
            Butterworth = 0,  //巴特沃斯
            Bessel,           //贝塞尔
            LinkwitzRiley     //巴特沃斯 x 两次
        }

        /// <summary>
        /// Filter family per branch, read once per render in UpdateXCurve to choose the design
        /// code.
        /// </summary>
        private FilterType _hFilterType;
        private FilterType _lFilterType;
        /// <summary>
        /// Cutoff in Hz; truncated to int when the filter is designed, so 1234.7 is designed as
        /// 1234.
        /// </summary>
        private double _highFrep;
        /// <summary>
        /// Order handed to the design routine: butters holds at most 8 poles, linkwitzs has damping
        /// values only for 2, 4, 6, 8 and 10, and the Bessel coefficient arrays hold order 8 at
        /// most.
        /// </summary>
        private int _highOct;
        private bool _allBypass;
        private bool _lBypass;
        private double _lowFrep;
        private int _lowOct;
        /// <summary>
        /// Magnitude curve as EqLinePoint pixel coordinates, cleared and refilled by every
        /// UpdateXCurve; points whose X equals the 20 kHz position are left out.
        /// </summary>
        public readonly ArrayList _pointsCur = new ArrayList();
        /// <summary>
        /// Phase curve with the same X values as _pointsCur; stroked by DrawXLine when IsShowPhase
        /// is set.
        /// </summary>
        public readonly ArrayList _pointsPhaseCur = new ArrayList();
        /// <summary>
        /// Replaced by UpdateXCurve with one point per sampled column; DrawXLine builds the filled
        /// magnitude area from it.
        /// </summary>
        private Point[] _mPtCurve = new Point[2];
        /// <summary>
        /// Extra sample columns added to the pixel count; with 0 the count is exactly
        /// ceil(graphWidth).
        /// </summary>
        private int _mFilterNum = 0;

        // Z域系数
        public Complex cpxA = new Complex(0, 0);
        /// <summary>
        /// Both are reset to zero at the start of each UpdateXCurve.
        /// </summary>
        public Complex cpxB = new Complex(0, 0);

        /// <summary>
        /// Single-precision pi used in the tan(pi*fc/fs) bilinear prewarp of every design routine.
        /// </summary>
        private float pi = (float)Math.PI;

        /// <summary>
        /// Sampling rate fs used for the prewarp and for the digital frequency 2*pi*f/fs in both
        /// response calculators.
        /// </summary>
        public int Sample_rate = 48000;

        //存放贝塞尔滤波器计算数据的数组
        private readonly int[] _bhn = new int[9];
        /// <summary>
        /// Nine slots, so GetHBessel/GetLBessel accept order 8 at most; a larger order writes past
        /// the end and throws.
        /// </summary>
        private readonly int[] _bln = new int[9];
        /// <summary>
        /// The high-pass branch starts enabled and the low-pass branch (_lBypass false) starts
        /// disabled, so a fresh control shows only the high-pass response.
        /// </summary>
        private bool _hBypass = true;

        #region 计算参数数据代码

        /// <summary>
        /// Minimal complex number for pole arithmetic in the design routines; see cmul and cadd.
        /// </summary>
        struct complex_float
        {
            public float re;
            public float im;
        }

        /// <summary>
        /// Poles grouped by order 1 to 8, with order n taking n consecutive entries from index
        /// n(n-1)/2 (36 entries in total). Each odd-order group starts with its real pole (im 0),
        /// followed by conjugate pairs at adjacent indices. bessels relies on that layout.
        /// </summary>
        complex_float[] poles = new complex_float[] { new complex_float() {  re=-1.0f,        im= 0.0f },
                                             new complex_float() {  re=-0.8660254f,   im= 0.5f },
                                             new complex_float() {  re=-0.8660254f,   im=-0.5f },
                                             new complex_float() {  re=-0.9416f,      im= 0.0f },
                                             new complex_float() {  re=-0.7456404f,   im=-0.71136665f },
                                             new complex_float() {  re=-0.7456404f,   im= 0.71136665f },
                                             new complex_float() {  re=-0.6572112f,   im=-0.83016145f },
                                             new complex_float() {  re=-0.6572112f,   im= 0.83016145f },
                                             new complex_float() {  re=-0.9047588f,   im=-0.27091873f },
                                             new complex_float() {  re=-0.9047588f,   im= 0.27091873f },
                                             new complex_float() {  re=-0.9264421f,   im= 0.0f },
                                             new complex_float() {  re=-0.8515536f,   im=-0.44271746f },
                                             new complex_float() {  re=-0.8515536f,   im= 0.44271746f },
                                             new complex_float() {  re=-0.59057593f,  im=-0.9072068f },
                                             new complex_float() {  re=-0.59057593f,  im= 0.9072068f },
                                             new complex_float() {  re=-0.9093907f,   im=-0.18569644f },
                                             new complex_float() {  re=-0.9093907f,   im= 0.18569644f },
                                             new complex_float() {  re=-0.7996542f,   im=-0.56217176f },
                                             new complex_float() {  re=-0.7996542f,   im= 0.56217176f },
                                             new complex_float() {  re=-0.5385527f,   im=-0.9616877f },
                                             new complex_float() {  re=-0.5385527f,   im= 0.9616877f },
                                             new complex_float() {  re=-0.9194872f,   im= 0.0f },
                                             new complex_float() {  re=-0.8800029f,   im=-0.3216653f },
                                             new complex_float() {  re=-0.8800029f,   im= 0.3216653f },
                                             new complex_float() {  re=-0.75273556f,  im=-0.6504696f },
                                             new complex_float() {  re=-0.75273556f,  im= 0.6504696f },
                                             new complex_float() {  re=-0.49669173f,  im=-1.0025085f },
                                             new complex_float() {  re=-0.49669173f,  im= 1.0025085f },
                                             new complex_float() {  re=-0.90968317f,  im=-0.1412438f },
                                             new complex_float() {  re=-0.90968317f,  im= 0.1412438f },
                                             new complex_float() {  re=-0.8473251f,   im=-0.42590174f },
                                             new complex_float() {  re=-0.8473251f,   im= 0.42590174f },
                                             new complex_float() {  re=-0.7111382f,   im=-0.7186517f },
                                             new complex_float() {  re=-0.7111382f,   im= 0.7186517f },
                                             new complex_float() {  re=-0.46217403f,  im=-1.0343887f },
                                             new complex_float() {  re=-0.46217403f,  im= 1.0343887f }   };
        /// <summary>
        /// Sets axis marks for a ±18 dB range in 3 dB steps and a frequency axis labelled up to 20
        /// kHz.
        /// </summary>
        public XoverDiagram()
        {
            VerMarkValues = new[] { -18.0f, -15.0f, -12.0f, -9.0f, -6.0f, -3.0f, 0.0f, 3.0f, 6.0f, 9.0f, 12, 15.0f, 18.0f };
            HorMarkValues = new[] { 0.0f, 20, 50, 100, 200, 500, 1000.0f, 2000.0f, 5000.0f, 10000.0f, 20000.0f };

            // Keeps the dB range consistent with the vertical marks so GetY maps ±18 dB to the
            // plot edges.
            MaxDb = 18;
            MinDb = -18;
        }


        /// <summary>
        /// Every setter below stores the value and calls InvalidateVisual, so OnRender recomputes
        /// the whole curve; setting several values costs only one recomputation per render pass.
        /// </summary>
        public int LowOct
        {
            get { return _lowOct; }
            set { _lowOct = value; InvalidateVisual(); }
        }

        public double LowFrep
        {
            get { return _lowFrep; }
            set { _lowFrep = value; InvalidateVisual(); }
        }

        public int HighOct
        {
            get { return _highOct; }
            set { _highOct = value; InvalidateVisual(); }
        }

        public double HighFrep
        {
            get { return _highFrep; }
            set { _highFrep = value; InvalidateVisual(); }
        }

        public FilterType HFilterType
        {
            get { return _hFilterType; }
            set { _hFilterType = value; InvalidateVisual(); }
        }

        public FilterType LFilterType
        {
            get { return _lFilterType; }
            set { _lFilterType = value; InvalidateVisual(); }
        }

        public bool AllBypass
        {
            get { return _allBypass; }
            set { _allBypass = value; InvalidateVisual(); }
        }

        public bool HBypass
        {
            get { return _hBypass; }
            set { _hBypass = value; InvalidateVisual(); }
        }

        public bool LBypass
        {
            get { return _lBypass; }
            set { _lBypass = value; InvalidateVisual(); }
        }
        #endregion
        /// <summary>
        /// The grid and control points are drawn first so the curve is painted over them.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            if (IsDrawMarkLineAndCtrlPoint)
                DrawEqBase(drawingContext);
            DrawXLine(drawingContext);
        }

        // 绘制曲线
        protected virtual void DrawXLine(DrawingContext g)
        {
            _mPtCurve[0] = new Point(BgMargin.Left, GetY(0.0));
            _mPtCurve[1] = new Point(BgMargin.Left + graphWidth, GetY(0.0));


            // UpdateXCurve must run before the figure is built, because it replaces _mPtCurve and
            // refills both point lists used below.
            var mStreamGeometryCurve = new StreamGeometry();

            UpdateXCurve();
            using (var ctx = mStreamGeometryCurve.Open())
            {
                // The figure is filled and closed so the region between the curve and the bottom
                // edge can be shaded.
                ctx.BeginFigure(_mPtCurve.First(), true, true);
                ctx.PolyLineTo(_mPtCurve.ToList(), true, true);
                // These three segments are not stroked: they drop to the bottom at the 20 kHz x
                // position, run left along the bottom edge, and return to the first curve point,
                // closing the shaded area without drawing its outline.
                ctx.LineTo(new Point(GetX(20000), BgMargin.Top + graphHeight), false, true);
                ctx.LineTo(new Point(BgMargin.Left, BgMargin.Top + graphHeight), false, true);
                ctx.LineTo(_mPtCurve.First(), false, true);
            }


            // The magnitude area is filled with FillPathColor at Diaphaneity alpha and a
            // transparent pen; in phase mode only the red phase line is drawn.
            if (!IsShowPhase)
                g.DrawGeometry(new SolidColorBrush(Color.FromArgb(Diaphaneity, FillPathColor.R, FillPathColor.G, FillPathColor.B)), new Pen(System.Windows.Media.Brushes.Transparent, 1), mStreamGeometryCurve);
            else if (_pointsPhaseCur.Count > 0)
                g.DrawGeometry(Brushes.Transparent, new Pen(System.Windows.Media.Brushes.Red, 1), PathGeometry(_pointsPhaseCur));
        }

        /// <summary>
        /// Turns a list of EqLinePoint into one open polyline figure: the first point becomes the
        /// start and each following point a straight segment. The list must hold at least one
        /// element.
        /// </summary>
        private PathGeometry PathGeometry(ArrayList pointF)
        {
            var myPathFigure = new PathFigure();
            myPathFigure.StartPoint = new Point(((EqLinePoint)pointF[0]).X, ((EqLinePoint)pointF[0]).Y);

            for (int i = 1; i < pointF.Count; i++)
            {
                var myLineSegment = new LineSegment();
                myLineSegment.Point = new Point(((EqLinePoint)pointF[i]).X, ((EqLinePoint)pointF[i]).Y);
                myPathFigure.Segments.Add(myLineSegment);
            }

            var myPathFigureCollection = new PathFigureCollection();
            myPathFigureCollection.Add(myPathFigure);
            var myPathGeometry = new PathGeometry(myPathFigureCollection);
            return myPathGeometry;
        }

        /// <summary>
        /// Recomputes the whole response for the current settings: one frequency per pixel column,
        /// the magnitude and phase of each enabled branch, their sums, and then the pixel points in
        /// _mPtCurve, _pointsCur and _pointsPhaseCur.
        /// </summary>
        private void UpdateXCurve()
        {
            long i2, i3;
            //一个像素移动的采样点
            long c = 1;

            // With one column per sample, a plot 600.3 pixels wide gives 601 frequencies plus
            // _mFilterNum.
            int transNum = (int)Math.Ceiling(graphWidth / (double)c);
            transNum = transNum + _mFilterNum;


            float[] mFreq = new float[transNum];
            for (i2 = BgMargin.Left, i3 = 0; i3 < transNum; i2 += c, i3++)
            {
                // Columns past the right edge are pinned to it, so any extra columns repeat the
                // right-edge frequency.
                if (i2 > BgMargin.Left + graphWidth)
                    i2 = BgMargin.Left + graphWidth;
                mFreq[i3] = GetF(i2);
            }
            // Sorting puts the frequencies, and so the points built later, in increasing frequency
            // order.
            Array.Sort(mFreq);

            float[] _Temp = new float[transNum];
            for (i3 = 0; i3 < transNum; i3++)
            {
                _Temp[i3] = 0;
            }


            int mMarginLeftHighPos = (int)Math.Ceiling((GetX(_highFrep) - BgMargin.Left) / c);
            double px = 0, py = 0;

            // Fills _bhn and _bln for the current orders; these feed GetHy and GetLy.
            GetHBessel(HighOct);
            GetLBessel(LowOct);

            cpxA = new Complex(0, 0);
            cpxB = new Complex(0, 0);


            int lftype = 0, type = 0, freq;
            int section;


            #region 计算传递函数

            // Five rows allow up to five second-order sections, enough for a tenth-order
            // Linkwitz-Riley design.
            float[,] sosh = new float[5, 6];
            float[,] sosl = new float[5, 6];

            // The magnitude and phase arrays start at zero because freqz and the phase calculator
            // add into them; a disabled branch leaves 0 dB and 0 degrees.
            float[] yh = new float[mFreq.Length];
            float[] yl = new float[mFreq.Length];

            float[] phaseh = new float[mFreq.Length];
            float[] phasel = new float[mFreq.Length];




            if (HBypass)
            {
                // Only one of these three conditions matches a defined enum value, so lftype is
                // reassigned here even after the high branch set it.
                if (HFilterType == FilterType.Butterworth) lftype = 1;
                if (HFilterType == FilterType.LinkwitzRiley) lftype = 2;
                if (HFilterType == FilterType.Bessel) lftype = 3;

                type = HighOct;
                // The int cast drops the fractional part of the cutoff before design.
                freq = (int)HighFrep;

                // In flt_design, 1 selects the high-pass order (HighOct) and the high-pass
                // coefficient formulas.
                int callType = 1;//当Hp，Lp都是旁通时要传1，默认0

                // Designs the sections into sosh and adds the cascade's dB magnitude at every
                // frequency into yh; the returned section count limits the phase pass to the rows
                // actually designed.
                section = freqz_xover(lftype, callType, freq, Sample_rate, mFreq, yh, transNum, sosh);
                IIR_spectrum_curve_band_complex_calculator(_Temp.Length, sosh, section, mFreq, phaseh);
            }

            if (LBypass)
            {
                if (LFilterType == FilterType.Butterworth) lftype = 1;
                if (LFilterType == FilterType.LinkwitzRiley) lftype = 2;
                if (LFilterType == FilterType.Bessel) lftype = 3;

                type = LowOct;
                freq = (int)_lowFrep;

                // 2 selects LowOct and the low-pass formulas in flt_design.
                int callType = 2;//当Hp，Lp都是旁通时要传2，默认0

                section = freqz_xover(lftype, callType, freq, Sample_rate, mFreq, yl, transNum, sosl);
                IIR_spectrum_curve_band_complex_calculator(_Temp.Length, sosl, section, mFreq, phasel);
            }

            for (i3 = 0; i3 < transNum; i3++)
            {
                // Adding dB values multiplies the two magnitudes, which is the response of the
                // high-pass and low-pass in cascade.
                _Temp[i3] = (float)(yh[i3] + yl[i3]);

                //多个频率下的高低通滤波器的相位而已。

                phasel[i3] = (float)(phaseh[i3] + phasel[i3]);
                // Subtracting whole turns leaves a value in (-360, 360): 450 becomes 90, and -400
                // becomes -40.
                phasel[i3] = phasel[i3] - (int)(phasel[i3] / 360) * 360;//0 - 360

                // Folds into [-180, 180]: 270 gives -180 + (270 - 180) = -90, and -270 gives 180 +
                // (-270 + 180) = 90.
                if (phasel[i3] > 180)
                    phasel[i3] = -180 + (phasel[i3] - (int)(phasel[i3] / 180) * 180);//0-180
                else if (phasel[i3] < -180)
                    phasel[i3] = 180 + (phasel[i3] - (int)(phasel[i3] / 180) * 180);//0-180
            }


            #endregion





            _mPtCurve = new Point[transNum];

            _pointsCur.Clear();
            _pointsPhaseCur.Clear();
            // Pixel x of 20 kHz, used both as the right-hand clamp and as the marker for points
            // that are left out of the lists.
            var _endv = GetX(20000);
            for (i3 = 0; i3 < _Temp.Length; i3++)
            {
                // Columns beyond 20 kHz are pinned to that x; the others are truncated to whole
                // pixels.
                if ((int)GetX(mFreq[i3]) > GetX(20000))
                    _mPtCurve[i3].X = GetX(20000);
                else
                    _mPtCurve[i3].X = (int)(GetX(mFreq[i3]));


                // Y is clamped to the plot area so that deep stopband attenuation does not draw
                // outside the chart.
                _mPtCurve[i3].Y = (int)GetY(_Temp[i3]);
                if (_mPtCurve[i3].Y < BgMargin.Top)
                {
                    _mPtCurve[i3].Y = BgMargin.Top;
                }

                if (_mPtCurve[i3].Y > ActualHeight - BgMargin.Bottom)
                {
                    _mPtCurve[i3].Y = ActualHeight - BgMargin.Bottom;
                }

                // Points sitting exactly on the 20 kHz x are skipped, so the exported lists stop
                // short of the right edge while _mPtCurve keeps them for the fill.
                if (_mPtCurve[i3].X != _endv)
                {
                    EqLinePoint ep = new EqLinePoint();
                    ep.X = Convert.ToInt64(_mPtCurve[i3].X);
                    ep.Y = Convert.ToInt64(_mPtCurve[i3].Y);
                    _pointsCur.Add(ep);
                }

                if (_mPtCurve[i3].X != _endv)
                {
                    EqLinePoint eop = new EqLinePoint();
                    eop.X = Convert.ToInt64(_mPtCurve[i3].X);
                    // Phase Y comes from GetPhaseY and is not clamped, unlike the magnitude Y.
                    eop.Y = Convert.ToInt64(GetPhaseY(phasel[i3]));

                    _pointsPhaseCur.Add(eop);
                }
            }

        }


        /// <summary>
        /// Adds, in degrees, the phase of each of the first q sections at every frequency into py;
        /// because cascade phases add, the caller must zero py first. A pass-through row
        /// (1,0,0,1,0,0) gives ki = 1, ks = 0, kp = 1, kio = 0 and adds atan2(0,1) = 0.
        /// </summary>
        private void IIR_spectrum_curve_band_complex_calculator(int outLen, float[,] sos, float q, float[] freq, float[] py)
        {
            int i, n, k;
            // Radians per sample per Hz; at 48000 Hz, 1 kHz maps to about 0.1309 rad.
            float nfreq = (float)(2 * Math.PI / Sample_rate);
            float kt, ki, ks, kp, kio, rt1, rt2;
            float[] s1 = new float[3];
            float[] p1 = new float[3];

            for (k = 0; k < q; k++)
            {
                s1[0] = sos[k, 0];
                s1[1] = sos[k, 1];
                s1[2] = sos[k, 2];
                p1[0] = sos[k, 3];
                p1[1] = sos[k, 4];
                p1[2] = sos[k, 5];
                for (i = 0; i < outLen; i++)
                {
                    // For each section, numerator and denominator are evaluated at e^(-j·n·w):
                    // ki/ks hold the real/imaginary part of b0 + b1e^(-jw) + b2e^(-2jw), and
                    // kp/kio hold the same for a0..a2.
                    kt = freq[i] * nfreq;
                    ki = s1[0];
                    ks = 0;
                    kp = p1[0];
                    kio = 0;
                    for (n = 1; n < 3; n++)
                    {
                        rt1 = (float)Math.Cos((double)(-n) * kt);
                        rt2 = (float)Math.Sin((double)(-n) * kt);
                        ki = ki + s1[n] * rt1;
                        ks = ks + s1[n] * rt2;

                        kp = kp + p1[n] * rt1;
                        kio = kio + p1[n] * rt2;
                    }
                    // Complex division N/D written as N·conj(D)/|D|²; only the angle of the result
                    // is kept.
                    float cpxAa = (ki * kp + ks * kio) / (kp * kp + kio * kio);
                    float cpxBa = (ks * kp - ki * kio) / (kp * kp + kio * kio);
                    // 57.29577951308232 is 180/pi, converting atan2's radians into degrees before
                    // accumulation.
                    py[i] = (float)(py[i] + Math.Atan2(cpxBa, cpxAa) * 57.29577951308232);
                }
            }
        }

        /// <summary>
        /// 高,低通滤波器传递函数。
        /// </summary>
        /// <param name="lftype">butterwoths:1,  LINKWITZ_RILEY: 2, Bessel: 3</param>
        /// <param name="lptype">High:1, Low:2</param>
        /// <param name="lfreq">频率。</param>
        /// <param name="Sample_rate">采样率</param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="N">输出的频率数量，重要参数，影响性能，SPL表里面要动态绘制。</param>
        /// <param name="sos">返回滤波器的参数。x， y，z域</param>
        /// <returns>返回计算出来的section(滤波器阶数的一半。除2)</returns>
        private int freqz_xover(int lftype, int lptype, int lfreq, int Sample_rate, float[] x, float[] y, int N, float[,] sos)
        {
            // The section count returned by flt_design is the number of sos rows freqz and the
            // phase calculator read; an unmatched type or branch code gives 0, so nothing is added
            // and the branch stays at 0 dB.
            int _section = flt_design(lftype, lptype, lfreq, Sample_rate, 1, sos);
            freqz(sos, _section, Sample_rate, x, y, N);
            return _section;
        }


        /// <summary>
        /// Clears sos, then dispatches on family code (1 Butterworth, 2 Linkwitz-Riley, 3 Bessel)
        /// and branch code (1 high, 2 low). The branch code also picks HighOct or LowOct, so the
        /// freq argument is the only per-call cutoff.
        /// </summary>
        private int flt_design(int ftype, int lhtype, int freq, int Sample_rate, int gain, float[,] sos)
        {
            var section = 0;
            var type = 0;

            // Rows 0–3 become pass-through sections (b = 1,0,0 and a = 1,0,0) with unit magnitude
            // and zero phase; row 4 is not reset and is written only by a five-section design.
            for (int i = 0; i < 4; i++) //清零
            {
                sos[i, 0] = 1.0f;
                sos[i, 1] = 0;
                sos[i, 2] = 0;
                sos[i, 3] = 1.0f;
                sos[i, 4] = 0;
                sos[i, 5] = 0;
            }

            switch (ftype)
            {
                /* 巴特沃斯 */
                case 1:
                    if (lhtype == 1)
                    {
                        // Each designer receives 0 for its gain, which becomes 10^(0/20) = 1, so
                        // the first section is not rescaled.
                        type = butters(HighOct, freq, Sample_rate, lhtype, sos, 0);
                    }
                    else if (lhtype == 2)
                    {
                        type = butters(LowOct, freq, Sample_rate, lhtype, sos, 0);
                    }
                    break;
                /* 巴特沃斯×两次 */
                case 2:
                    if (lhtype == 1)
                    {
                        type = linkwitzs(HighOct, freq, Sample_rate, lhtype, sos, 0);
                    }
                    else if (lhtype == 2)
                    {
                        type = linkwitzs(LowOct, freq, Sample_rate, lhtype, sos, 0);
                    }
                    break;
                /* 贝塞尔 */
                case 3:
                    if (lhtype == 1)
                    {
                        // Bessel sections come from Filters2.bessels with the TBQType pass value
                        // rather than from the local bessels.
                        type = Filters2.bessels(HighOct, freq, Sample_rate, TBQType.bqHighPass, 0, sos);
                    }
                    else if (lhtype == 2)
                    {
                        type = Filters2.bessels(LowOct, freq, Sample_rate, TBQType.bqLowPass, 0, sos);
                    }
                    break;
            }

            return type;
        }
        /// <summary>
        /// Per-order frequency scale factors used by bessels at index n-1; 1.0 for first order
        /// leaves wd unchanged.
        /// </summary>
        private static float[] constant = { 1.0f, 1.272f, 1.413f, 1.533f, 1.613f, 1.735f, 1.804f, 1.956f };
        /// <summary>
        /// Bilinear Butterworth design: n analog poles on a circle of radius wd are paired into m =
        /// ceil(n/2) sections. Type 2 gives low-pass numerators (b0 = b1 or wd²·[1,2,1]) and type 1
        /// high-pass numerators (wd·[1,-1] or wd²·[1,-2,1]). Returns m.
        /// </summary>
        private int butters(int n, int fc, int fs, int type, float[,] sos, float g)
        {
            int i, m;
            float rd, a0r;
            complex_float[] q = new complex_float[8];
            complex_float ffs, scs;

            // Prewarped cutoff tan(pi·fc/fs); for fc = 1000 and fs = 48000 this is tan(0.06545) ≈
            // 0.06554.
            float wd = (float)Math.Tan((pi * fc / fs));//W*
            // Section count; for n = 3 it is 2, one second-order and one first-order.
            m = (n + 1) / 2;
            for (i = 0; i < n; i++)
            {
                // Pole angles between 90 and 270 degrees; for n = 2 they are 135 and 225 degrees,
                // giving q = wd·(-0.707 ± 0.707j).
                rd = pi * (n + 2 * i + 1) / (2 * n);
                q[i].re = (float)(wd * Math.Cos(rd));
                q[i].im = (float)(wd * Math.Sin(rd));
            }
            if (type == 2)
            {
                for (i = 0; i < m; i++)
                {
                    // Only odd n reaches this case, at i = (n-1)/2 where the angle is exactly 180
                    // degrees and the pole is the real value -wd; it becomes a first-order section
                    // in the last row.
                    if (i == n - i - 1)
                    {
                        a0r = 1.0f - q[i].re;
                        // With IsShowPhase the division by a0r is undone, leaving a0 = a0r instead
                        // of 1. Because every coefficient in the row gets the same factor, freqz's
                        // magnitude ratio and the phase calculator's N/D are unchanged.
                        sos[i, 0] = wd / a0r * (IsShowPhase ? a0r : 1);
                        sos[i, 1] = wd / a0r * (IsShowPhase ? a0r : 1);
                        sos[i, 2] = 0;
                        sos[i, 3] = 1.0f * (IsShowPhase ? a0r : 1);
                        sos[i, 4] = (-q[i].re - 1) / a0r * (IsShowPhase ? a0r : 1);
                        sos[i, 5] = 0;
                    }
                    else
                    {
                        // q[i] and q[n-i-1] are conjugates, so ffs.re is |q|² = wd² and scs.re is
                        // twice the real part; for n = 2 the low-pass a0r is 1 + 1.414·wd + wd².
                        ffs = cmul(q[i], q[n - i - 1]);
                        scs = cadd(q[i], q[n - i - 1]);
                        a0r = 1.0f - scs.re + ffs.re;
                        sos[i, 0] = wd * wd / a0r * (IsShowPhase ? a0r : 1);
                        sos[i, 1] = 2 * wd * wd / a0r * (IsShowPhase ? a0r : 1);
                        sos[i, 2] = wd * wd / a0r * (IsShowPhase ? a0r : 1);
                        sos[i, 3] = 1.0f * (IsShowPhase ? a0r : 1);
                        sos[i, 4] = (2 * ffs.re - 2) / a0r * (IsShowPhase ? a0r : 1);
                        sos[i, 5] = (ffs.re + scs.re + 1) / a0r * (IsShowPhase ? a0r : 1);
                    }
                }
            }
            else if (type == 1)
            {
                for (i = 0; i < m; i++)
                {
                    if (i == n - i - 1)
                    {
                        a0r = wd * wd - q[i].re;
                        sos[i, 0] = wd / a0r * (IsShowPhase ? a0r : 1);
                        sos[i, 1] = -wd / a0r * (IsShowPhase ? a0r : 1);
                        sos[i, 2] = 0;
                        sos[i, 3] = 1.0f * (IsShowPhase ? a0r : 1);
                        sos[i, 4] = (wd * wd + q[i].re) / a0r * (IsShowPhase ? a0r : 1);
                        sos[i, 5] = 0;
                    }
                    else
                    {
                        ffs = cmul(q[i], q[n - i - 1]);
                        scs = cadd(q[i], q[n - i - 1]);
                        a0r = wd * wd * wd * wd - scs.re * wd * wd + ffs.re;
                        sos[i, 0] = wd * wd / a0r * (IsShowPhase ? a0r : 1);
                        sos[i, 1] = -2 * wd * wd / a0r * (IsShowPhase ? a0r : 1);
                        sos[i, 2] = wd * wd / a0r * (IsShowPhase ? a0r : 1);
                        sos[i, 3] = 1.0f * (IsShowPhase ? a0r : 1);
                        sos[i, 4] = (2 * wd * wd * wd * wd - 2 * ffs.re) / a0r * (IsShowPhase ? a0r : 1);
                        sos[i, 5] = (wd * wd * wd * wd + scs.re * wd * wd + ffs.re) / a0r * (IsShowPhase ? a0r : 1);
                    }
                }
            }
            // Converts the dB gain to a linear factor applied only to the first section's
            // numerator; g = 0 gives 1.
            g = (float)Math.Pow(10, g / 20);
            sos[0, 0] *= g;
            sos[0, 1] *= g;
            sos[0, 2] *= g;

            // Callers use this count to read rows 0..m-1; orders above 8 overrun the q buffer
            // first.
            return m;
        }
        /* n为阶数为偶数 */
        private int linkwitzs(int n, int fc, int fs, int type, float[,] sos, float g)
        {
            // Linkwitz-Riley sections: n/2 second-order sections, each with denominator 1 + d·wd +
            // wd², where d comes from the per-order table below; type 2 is low-pass, type 1
            // high-pass.
            float[] sosp = new float[5];
            float wd = (float)Math.Tan((pi * fc / fs));
            int section;
            int m = n / 2;

            // Only orders 2, 4, 6, 8 and 10 fill sosp; any other order keeps d = 0 for every
            // section, and an order above 10 overruns sosp and sos.
            switch (n)
            {
                case 2:
                    sosp[0] = 2;
                    break;
                case 4:
                    sosp[0] = 1.4084507f;
                    sosp[1] = 1.4084507f;
                    break;
                case 6:
                    sosp[0] = 2f;
                    sosp[1] = 1f;
                    sosp[2] = 1f;
                    break;
                case 8:
                    sosp[0] = 1.8518518f;
                    sosp[1] = 0.74626863f;
                    sosp[2] = 1.8518518f;
                    sosp[3] = 0.74626863f;
                    break;
                case 10:
                    sosp[0] = 2f;
                    sosp[1] = 1.6129032f;
                    sosp[2] = 0.61728394f;
                    sosp[3] = 1.6129032f;
                    sosp[4] = 0.61728394f;
                    break;
            }
            float a0r;
            if (type == 2)
            {
                for (section = 0; section < m; section++)
                {
                    // For n = 2, d = 2, so a0r = 1 + 2·wd + wd² = (1 + wd)².
                    a0r = 1 + sosp[section] * wd + wd * wd;
                    // Low-pass numerator wd²·[1,2,1]/a0r; at DC its sum is 4wd²/a0r, which equals
                    // the denominator sum, giving 0 dB.
                    sos[section, 0] = wd * wd / a0r * (IsShowPhase ? a0r : 1);
                    sos[section, 1] = 2 * wd * wd / a0r * (IsShowPhase ? a0r : 1);
                    sos[section, 2] = wd * wd / a0r * (IsShowPhase ? a0r : 1);
                    sos[section, 3] = 1.0f * (IsShowPhase ? a0r : 1);
                    sos[section, 4] = (2 * wd * wd - 2) / a0r * (IsShowPhase ? a0r : 1);
                    sos[section, 5] = (wd * wd - sosp[section] * wd + 1) / a0r * (IsShowPhase ? a0r : 1);
                }
            }
            else if (type == 1)
            {
                for (section = 0; section < m; section++)
                {
                    a0r = 1 + sosp[section] * wd + wd * wd;
                    // High-pass numerator [1,-2,1]/a0r, zero at DC; the denominator is the same as
                    // in the low-pass branch.
                    sos[section, 0] = 1 / a0r * (IsShowPhase ? a0r : 1);
                    sos[section, 1] = -2 / a0r * (IsShowPhase ? a0r : 1);
                    sos[section, 2] = 1 / a0r * (IsShowPhase ? a0r : 1);
                    sos[section, 3] = 1.0f * (IsShowPhase ? a0r : 1);
                    sos[section, 4] = (2 * wd * wd - 2) / a0r * (IsShowPhase ? a0r : 1);
                    sos[section, 5] = (wd * wd - sosp[section] * wd + 1) / a0r * (IsShowPhase ? a0r : 1);
                }
            }
            // Gain handling matches butters: g = 0 gives 1, and only the first numerator is
            // scaled.
            g = (float)Math.Pow(10.0f, (float)(g / 20));
            sos[0, 0] *= g;
            sos[0, 1] *= g;
            sos[0, 2] *= g;

            return m;
        }

        /* 滤波器类型type, freq截止频率, n滤波器阶数, g理论上应为衰减的值
         * n为奇数, 第一节特殊处理为一阶
         */
        private int bessels(int n, int fc, int fs, int type, float[,] sos, float g)
        {
            // The section count is ceil(n/2), and for odd n the first section is first order.
            // Q takes the n poles of the order, whose block starts at index (n-1)*n/2 (index 3
            // for n = 3).
            int section = (n + 1) / 2;
            // Same bilinear prewarp as butters, then scaled per order by constant[n-1] in each
            // branch below.
            float wd = (float)Math.Tan((pi * fc / fs));
            complex_float[] Q = new complex_float[n];
            for (int i = 0; i < Q.Length; i++)
            {
                Q[i] = poles[(n - 1) * n / 2 + i];//以阶数计算
            }
            complex_float ffs, scs;
            int i1 = 0;
            float a0r;

            // High-pass: wd is divided by the order's constant, and the poles are mapped through
            // 1/s, so the numerators are [1,-1] and [1,-2,1].
            if (type == 1)
            {
                wd /= constant[n - 1]; //计算不同阶数的衰减
                // For odd n, Q[0] is the group's real pole and goes to row 0 as a first-order
                // section; i1 = 1 then serves as the next pole index and the next row.
                if ((n & 1) == 1)//奇数阶的
                {
                    a0r = wd - Q[0].re;
                    sos[i1, 0] = 1 / a0r * (IsShowPhase ? a0r : 1);
                    sos[i1, 1] = -1 / a0r * (IsShowPhase ? a0r : 1);
                    sos[i1, 2] = 0;
                    sos[i1, 3] = 1.0f * (IsShowPhase ? a0r : 1);
                    sos[i1, 4] = (Q[0].re + wd) / a0r * (IsShowPhase ? a0r : 1);
                    sos[i1, 5] = 0;
                    i1 = 1;
                }
                // Pairs Q[i] and Q[i+1], which are conjugates in the table, into one section per
                // step, writing rows in order; for n = 5 the rows are 0 (first order), 1 and 2.
                for (int i = i1; i < n; i += 2)
                {
                    ffs = cmul(Q[i], Q[i + 1]);
                    scs = cadd(Q[i], Q[i + 1]);

                    a0r = wd * wd - scs.re * wd + ffs.re;
                    sos[i1, 0] = 1 / a0r * (IsShowPhase ? a0r : 1);
                    sos[i1, 1] = -2 / a0r * (IsShowPhase ? a0r : 1);
                    sos[i1, 2] = 1 / a0r * (IsShowPhase ? a0r : 1);
                    sos[i1, 3] = 1.0f * (IsShowPhase ? a0r : 1);
                    sos[i1, 4] = (2 * wd * wd - 2 * ffs.re) / a0r * (IsShowPhase ? a0r : 1);
                    sos[i1, 5] = (wd * wd + scs.re * wd + ffs.re) / a0r * (IsShowPhase ? a0r : 1);
                    i1++;
                }

            }
            else if (type == 2)
            {
                // Low-pass: wd is multiplied by the same constant, and the numerators become
                // wd·[1,1] and wd²·[1,2,1].
                wd *= constant[n - 1];
                if ((n & 1) == 1)
                {
                    a0r = 1.0f - Q[0].re * wd;
                    sos[i1, 0] = wd / a0r * (IsShowPhase ? a0r : 1);
                    sos[i1, 1] = wd / a0r * (IsShowPhase ? a0r : 1);
                    sos[i1, 2] = 0;
                    sos[i1, 3] = 1.0f * (IsShowPhase ? a0r : 1);
                    sos[i1, 4] = (-Q[0].re * wd - 1) / a0r * (IsShowPhase ? a0r : 1);
                    sos[i1, 5] = 0;
                    i1 = 1;
                }

                for (int i = i1; i < n; i += 2)
                {
                    ffs = cmul(Q[i], Q[i + 1]);
                    scs = cadd(Q[i], Q[i + 1]);

                    a0r = 1.0f - scs.re * wd + ffs.re * wd * wd;
                    sos[i1, 0] = wd * wd / a0r * (IsShowPhase ? a0r : 1);
                    sos[i1, 1] = 2 * wd * wd / a0r * (IsShowPhase ? a0r : 1);
                    sos[i1, 2] = wd * wd / a0r * (IsShowPhase ? a0r : 1);
                    sos[i1, 3] = 1.0f * (IsShowPhase ? a0r : 1);
                    sos[i1, 4] = (2 * ffs.re * wd * wd - 2) / a0r * (IsShowPhase ? a0r : 1);
                    sos[i1, 5] = (ffs.re * wd * wd + scs.re * wd + 1) / a0r * (IsShowPhase ? a0r : 1);
                    i1++;
                }

            }
            // Returns ceil(n/2), matching the rows written; n must be 1–8 because the pole table
            // and constant hold eight orders.
            g = (float)Math.Pow(10, g / 20);
            sos[0, 0] *= g;
            sos[0, 1] *= g;
            sos[0, 2] *= g;

            return section;
        }


        /* section:二阶节数量
         * f 频率值
         * N 曲线长度，gain滤波器传递函数 
         * sos[n,6] 二阶滤波器系数
        */
        void freqz(float[,] sos, int section, int fs, float[] f, float[] gain, int N)
        {
            // Adds the cascade's magnitude in dB at each of the first N frequencies into gain; the
            // caller must start from zero.
            for (int i = 0; i < N; i++)
            {
                double b11, b12, b13, a11, a12, a13;
                // The magnitude uses only cos(w), with 2cos²(w) - 1 standing in for cos(2w).
                double cos = Math.Cos(2 * Math.PI * f[i] / fs);
                double numResult, denResult;
                double resutlt = 1;

                for (int j = 0; j < section; j++)
                {
                    b11 = sos[j, 0];
                    b12 = sos[j, 1];
                    b13 = sos[j, 2];
                    a11 = sos[j, 3];
                    a12 = sos[j, 4];
                    a13 = sos[j, 5];

                    // |b0 + b1e^(-jw) + b2e^(-2jw)|² expanded into real terms. At f = 0, cos = 1
                    // and this reduces to (b0+b1+b2)².
                    numResult = b11 * b11 + b12 * b12 + b13 * b13 + 2 * b11 * b12 * cos + 2 * b12 * b13 * cos + 2 * b11 * b13 * (2 * cos * cos - 1);
                    denResult = a11 * a11 + a12 * a12 + a13 * a13 + 2 * a11 * a12 * cos + 2 * a12 * a13 * cos + 2 * a11 * a13 * (2 * cos * cos - 1);

                    // Multiplying linear magnitudes across sections gives the cascade response; a
                    // pass-through row contributes 1.
                    resutlt *= Math.Sqrt(numResult / denResult);
                }

                // A product of 1 adds 0 dB; a section count of 0 leaves the product at 1.
                gain[i] += (20 * (float)Math.Log10(resutlt));
            }
        }


        /// <summary>
        /// Computes n! iteratively in a long; 0! and negative n return 1, and results are exact
        /// only up to 20!.
        /// </summary>
        static long Fact(int n)
        {
            long ret = 1;
            for (int i = 1; i <= n; ++i)
                ret *= i;
            return ret;
        }
        /// <summary>
        /// Fills _bln[0..n] with (2n-k)!/((n-k)!·k!·2^(n-k)). For n = 2 this gives 24/8 = 3, 6/2 =
        /// 3 and 2/2 = 1, that is [3,3,1]; index 0 holds the polynomial's value at zero.
        /// </summary>
        private void GetLBessel(int n)
        {
            // 分子 (2n - k)!
            // 分母 (n - k)! k! 2^(n - k)

            for (int i = 0; i < n + 1; i++)
            {
                long ln1 = Fact(2 * n - i);
                long ln2 = Fact(n - i);
                long ln3 = Fact(i);
                long l3 = (long)(Math.Pow(2, n - i));
                // The division is exact for these coefficients; 2n stays within 20! because the
                // arrays cap n at 8.
                long ln = ln1 / (ln2 * ln3 * l3);
                _bln[i] = (int)ln;
            }

        }
        /// <summary>
        /// Same coefficient formula as GetLBessel, written into _bhn for the high-pass order.
        /// </summary>
        private void GetHBessel(int n)
        {

            for (int i = 0; i < n + 1; i++)
            {
                long hn1 = Fact(2 * n - i);
                long hn2 = Fact(n - i);
                long hn3 = Fact(i);
                long h3 = (long)(Math.Pow(2, n - i));
                long hn = hn1 / (hn2 * hn3 * h3);
                _bhn[i] = (int)hn;
            }
        }

        /// <summary>
        /// Closed-form low-pass attenuation in dB (negative below the passband) at frequency frep
        /// for cutoff cFrep; x = frep/cFrep. The Bessel case reads _bln, so GetLBessel must already
        /// hold the same order.
        /// </summary>
        private double GetLy(double frep, double cFrep, int n, FilterType ftype)
        {
            double e = 2.0;
            double b = 1 / e;
            double d = n * 2.0;
            // Integer division rounds n down to even, so for order 4 the exponent is 4 and for
            // order 5 it is also 4.
            if (ftype == FilterType.LinkwitzRiley)
                d = n / 2 * 2;
            double fvscf = (frep / cFrep);
            double a = 0.0;
            double ac = 0.0;
            double kd1 = 0.0;
            double kd2 = 0.0;
            switch (ftype)
            {
                case FilterType.Bessel:
                    // The ratio is rounded to three decimals before the polynomial is evaluated.
                    fvscf = Math.Round(frep / cFrep, 3);
                    double i2 = 0.0;
                    double i3 = 0.0;
                    // Evaluates the Bessel polynomial at s = jx: even powers are real with signs
                    // +,-,+ for k = 0, 2, 4, and odd powers are imaginary with signs + for k = 1,
                    // 5 and - for k = 3, 7.
                    for (int i1 = 0; i1 <= n; i1 += 2)
                        i2 = i1 % 4 == 0 ? i2 + (_bln[i1] * Math.Pow(fvscf, i1)) : i2 - (_bln[i1] * Math.Pow(fvscf, i1));//赋值给分母
                    for (int i1 = 1; i1 <= n; i1 += 2)
                        i3 = (i1 - 1) % 4 == 0 ? i3 + (_bln[i1] * Math.Pow(fvscf, i1)) : i3 - (_bln[i1] * Math.Pow(fvscf, i1));//赋值给分子
                    double zi3 = 0.0, zi4 = 0.0, zi5 = 0.0;
                    zi3 = Math.Pow(i2, 2) + Math.Pow(i3, 2);//分子平方
                    zi4 = Math.Sqrt(zi3);//分子开平方
                    // Dividing by _bln[0] normalises to 0 dB at x = 0. For n = 2 and x = 1: real
                    // part 3 - 1 = 2, imaginary part 3, magnitude √13 ≈ 3.606, ratio 1.202, result
                    // -1.60 dB.
                    zi5 = zi4 / _bln[0];//这边求表的衰减参考值。
                    ac = Math.Log(zi5, 10);//求参考值衰减分贝

                    a = (-20) * ac;
                    break;
                case FilterType.Butterworth:
                    // a = -20·log10(√(1 + x^d)); at x = 1 this is -3.01 dB for any order, and for
                    // order 2 at x = 2 it is -20·log10(√17) ≈ -12.3 dB.
                    kd1 = 1.0 + Math.Pow(fvscf, d);
                    kd2 = Math.Pow(kd1, b);
                    ac = Math.Log(kd2, 10);
                    a = (-20) * ac;
                    break;
                case FilterType.LinkwitzRiley:
                    kd1 = 1.0 + Math.Pow(fvscf, d);
                    kd2 = Math.Pow(kd1, b);
                    ac = Math.Log(kd2, 10);
                    // The Linkwitz-Riley value is doubled, so order 4 at x = 1 gives -6.02 dB.
                    a = (-20) * ac * 2;
                    break;
            }
            return a;
        }
        /// <summary>
        /// High-pass counterpart of GetLy with x = cFrep/frep, so attenuation grows as frep falls
        /// below the cutoff; the Bessel case reads _bhn.
        /// </summary>
        private double GetHy(double frep, double cFrep, int n, FilterType ftype)
        {
            double e = 2.0;
            double b = 1 / e;
            double d = n * 2.0;
            if (ftype == FilterType.LinkwitzRiley)
                d = n / 2 * 2;
            double fvscf = (cFrep / frep);
            double a = 0.0;
            double ac = 0.0;
            double kd1 = 0.0;
            double kd2 = 0.0;
            switch (ftype)
            {
                case FilterType.Bessel:
                    // Here the ratio is rounded to four decimals rather than three.
                    fvscf = Math.Round(cFrep / frep, 4);
                    double i2 = 0.0;
                    double i3 = 0.0;
                    for (int i1 = 0; i1 <= n; i1 += 2)
                        i2 = i1 % 4 == 0 ? i2 + (_bhn[i1] * Math.Pow(fvscf, i1)) : i2 - (_bhn[i1] * Math.Pow(fvscf, i1));//赋值给分母
                    for (int i1 = 1; i1 <= n; i1 += 2)
                        i3 = (i1 - 1) % 4 == 0 ? i3 + (_bhn[i1] * Math.Pow(fvscf, i1)) : i3 - (_bhn[i1] * Math.Pow(fvscf, i1));//赋值给分子
                    double zi3 = 0.0, zi4 = 0.0, zi5 = 0.0;
                    zi3 = Math.Pow(i2, 2) + Math.Pow(i3, 2);//分子平方
                    zi4 = Math.Sqrt(zi3);//分子开平方
                    zi5 = zi4 / _bhn[0];
                    ac = Math.Log(zi5, 10);

                    a = (-20) * ac;
                    break;
                case FilterType.Butterworth:
                    kd1 = 1.0 + Math.Pow(fvscf, d);
                    kd2 = Math.Pow(kd1, b);
                    ac = Math.Log(kd2, 10);
                    a = (-20) * ac;
                    break;
                case FilterType.LinkwitzRiley:
                    kd1 = 1.0 + Math.Pow(fvscf, d);
                    kd2 = Math.Pow(kd1, b);
                    ac = Math.Log(kd2, 10);
                    a = (-20) * ac * 2;
                    //2 * 20lg((1 + (FC / fc)^N)^(1/n))
                    break;
            }
            return a;
        }


        /// <summary>
        /// Complex product; for a conjugate pair a·conj(a) the real part is |a|² and the imaginary
        /// part is 0.
        /// </summary>
        private static complex_float cmul(complex_float a, complex_float b)
        {
            complex_float c = new complex_float();
            c.re = a.re * b.re - a.im * b.im;
            c.im = a.im * b.re + a.re * b.im;
            return c;
        }
        /// <summary>
        /// Complex sum; for a conjugate pair the real part is twice the shared real part and the
        /// imaginary part is 0.
        /// </summary>
        private static complex_float cadd(complex_float a, complex_float b)
        {
            complex_float c = new complex_float();
            c.re = a.re + b.re;
            c.im = a.im + b.im;
            return c;
        }
    }
}
