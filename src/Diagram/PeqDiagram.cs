/*
 * Draws a parametric-equaliser response graph as a WPF control and lets the user drag each band's
 * control point to change its frequency and gain. Setting PeqParam unhooks the previous parameter
 * set, copies the new band list, allocates three control points per band and hooks every band
 * value so that any change invalidates the control. On each render, GetEqLines builds one
 * frequency per pixel column and adds up every active band's magnitude (dB) and phase (degrees) at
 * those frequencies. It then turns the sums into de-duplicated screen points and draws them as a
 * cubic-spline line. OnRender then places and draws the control points and the filled area or
 * phase line. An optional group filter list, indexed by the same band numbers, adds a second set
 * of responses to the same sums.
 */
#region Using directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using System.Windows;
using Tiger.bas.DspParams;
using System.Windows.Input;
using System.ComponentModel;
using Tiger.bas.NetData;
using Tiger.bas;
using Tiger.bas.Core;

#endregion
namespace VelteTor.Diagram
{
    public class PeqDiagram : BaseDiagram
    {
        #region 字段
        /// <summary>
        /// DrawCtrlPoint compares each main point with this one to highlight it and, when
        /// IsShowSubCtrlPoint is on, to draw its two side points and the line between them.
        /// </summary>
        protected EqCircularPointS CurrentMidEq = null;
        /// <summary>
        /// Cleared at the end of every response computation in GetEqLines.
        /// </summary>
        protected bool ChangeAll = false;
        /// <summary>
        /// Copied from ParamByPassAll in GetCtrlPoints and cleared again in GetEqLines, so its
        /// value depends on where in the render pass it is read.
        /// </summary>
        protected bool BypassAll = false;
        /// <summary>
        /// Three entries per band: index 3k is band k's main point, 3k+1 its left side point and
        /// 3k+2 its right side point, so any entry's band is index / 3.
        /// </summary>
        protected EqCircularPointS[] EqCircularPointList = null;
        /// <summary>
        /// Same three-per-band layout as EqCircularPointList, sized from GroupFilterList when that
        /// list is assigned.
        /// </summary>
        protected EqCircularPointS[] GroupPointList = null;
        /// <summary>
        /// Pixel offsets that MergeEqLines adds to the magnitude curve; when null or empty the
        /// curve is left as computed.
        /// </summary>
        protected Point[] LinePoints = null;
        protected EqCircularPointS MouseEq = null;
        /// <summary>
        /// Reassigned from the current parameter set in InitEqCircularPointList; GetCtrlPoints
        /// reads its Value on every render.
        /// </summary>
        public NotifyValue<bool> ParamByPassAll = null;//是否全部旁路，如果为True则PEQ值默认为0
        protected int TickCount = 0;
        /// <summary>
        /// Selected band, used directly as an index into FilterParamList and PeqParam.EQFilter.
        /// </summary>
        private int _gdCurrentEqIndex;
        /// <summary>
        /// Starts as an empty parameter set, so no bands are drawn until PeqParam is given a
        /// different instance.
        /// </summary>
        private Equalizer_P _peqParam = new Equalizer_P();
        private SolidColorBrush subColor = Brushes.Orange;//辅助点的颜色
        private bool _IsShowSubCtrlPoint = false;
        private bool _isDrawText = true;
        private List<SolidColorBrush> CtrlPointColor = new List<SolidColorBrush>(//主点画刷默认颜色
        );
        /// <summary>
        /// Screen points (EqLinePoint) of the summed magnitude curve, rebuilt by GetEqLines on
        /// every render and read by MergeEqLines, RefreshGraph and DrawCurve.
        /// </summary>
        public readonly ArrayList _pointsCur = new ArrayList();
        /// <summary>
        /// Screen points of the summed phase curve, rebuilt alongside _pointsCur and drawn by
        /// DrawCurve when IsShowPhase is set.
        /// </summary>
        public readonly ArrayList _pointsPhaseCur = new ArrayList();
        /// <summary>
        /// Number of spline sub-steps RefreshGraph draws between two neighbouring curve points;
        /// with 1, each step ends exactly on the next point.
        /// </summary>
        private readonly int _precision = 1;//图像平滑精度，考虑到速度而设定
        /// <summary>
        /// Indexed by band number in UpdateCtrlPoints, so it needs at least as many entries as
        /// there are bands; the constructor supplies fifteen.
        /// </summary>
        public List<System.Windows.Media.Color> EqColorList = new List<System.Windows.Media.Color>();//颜色组
        /// <summary>
        /// Holds the same Filter references as PeqParam.EQFilter, so edits made through either list
        /// are seen by both.
        /// </summary>
        public List<Filter> FilterParamList = new List<Filter>();
        /// <summary>
        /// Read at each band index of FilterParamList in GetEqLines and UpdateCtrlPoints, so a
        /// non-empty list needs at least as many entries as there are bands.
        /// </summary>
        private List<Filter> _GroupFilterList = new List<Filter>();//组参数列表
        /// <summary>
        /// Passed to GetMultiple to convert between the stored integer gain and the real dB value,
        /// in both directions.
        /// </summary>
        protected int LevelDecimalOffset = 2;//主点中心Y坐标处X小数点位置
        /// <summary>
        /// Passed to GetMultiple to convert the stored integer Q value into the real value used by
        /// GetCtrlPoints and the peaking curve.
        /// </summary>
        protected int QValueDecimalOffset = 2;//主点中心Y坐标处X小数点位置
        /// <summary>
        /// Size of each side point; GetCtrlPoints subtracts it from the side point's centre to get
        /// its top-left Location.
        /// </summary>
        protected int SidePointRadius = 4;//辅助点直径
        public bool _isDrawGroup = false;//是否绘制组图像
        /// <summary>
        /// The group response is added to the curve only while this value is true and the group
        /// band itself is not bypassed.
        /// </summary>
        public NotifyValue<bool> GroupByPassAll = new NotifyValue<bool>(false, true, true);//是否组图像全部BAYPASS
        /// <summary>
        /// When false, OnRender still computes the response but skips merging, clipping and all
        /// curve and control-point drawing.
        /// </summary>
        public bool isGraph = true;    //是否显示图形
        /// <summary>
        /// Holds z^-1 at the frequency being evaluated; reset in GetEqLines and overwritten for
        /// each frequency in UpdatePoints.
        /// </summary>
        public Complex cpxA = new Complex(0, 0);
        /// <summary>
        /// Holds z^-2 at the frequency being evaluated, updated together with cpxA.
        /// </summary>
        public Complex cpxB = new Complex(0, 0);

        #endregion
        #region Public Event
        /// <summary>
        /// Raised with null event arguments on every set of GdCurrentEqIndex, including when the
        /// value does not change.
        /// </summary>
        public event EventHandler CurrentEQIndexChanged;

        #endregion
        #region Construction
        public PeqDiagram()
        {
            // Vertical grid marks every 3 dB across the ±18 dB range set just below.
            VerMarkValues = new float[] { -18.0f, -15.0f, -12.0f, -9.0f, -6.0f, -3, 0, 3, 6, 9, 12.0f, 15.0f, 18.0f };
            // Logarithmic horizontal marks from 20 Hz to 20 kHz.
            HorMarkValues = new float[] { 20, 50, 100, 200, 500, 1000, 2000, 5000, 10000, 20000 };
            MaxDb = 18;
            MinDb = -18;
            CtrlPointRadius = 7.5;
            // Fifteen band colours; the last five repeat entries six to ten.
            EqColorList = new List<System.Windows.Media.Color>() { 
                System.Windows.Media.Color.FromArgb(255, 220, 20, 60),//crimson
                System.Windows.Media.Color.FromArgb(255, 0, 0, 255),//blue
                System.Windows.Media.Color.FromArgb(255, 255, 255, 0),//yellow
                System.Windows.Media.Color.FromArgb(255, 0, 255, 255),//cyan
                System.Windows.Media.Color.FromArgb(255, 255, 0, 255),//fuchsia
                System.Windows.Media.Color.FromArgb(255, 255, 105, 180),//hotpink
                System.Windows.Media.Color.FromArgb(255, 112, 128, 144),//slategray
                System.Windows.Media.Color.FromArgb(255, 65, 105, 225),//royalblue
                System.Windows.Media.Color.FromArgb(255, 218, 165, 32),//goldenrod
                System.Windows.Media.Color.FromArgb(255, 139, 69, 19),//saddlebrown

                System.Windows.Media.Color.FromArgb(255, 255, 105, 180),//hotpink
                System.Windows.Media.Color.FromArgb(255, 112, 128, 144),//slategray
                System.Windows.Media.Color.FromArgb(255, 65, 105, 225),//royalblue
                System.Windows.Media.Color.FromArgb(255, 218, 165, 32),//goldenrod
                System.Windows.Media.Color.FromArgb(255, 139, 69, 19),//saddlebrown
         
            };

        }


        #endregion

        #region Property

        /// <summary>
        /// UpdateCtrlPoints copies this brush's RGB with alpha forced to 255 for side points, and
        /// DrawEQCircularPoint fills side points with it directly.
        /// </summary>
        public SolidColorBrush SubColor
        {
            get
            {
                return subColor;
            }
            set
            {
                subColor = value;
                this.InvalidateVisual();
            }
        }

        /// <summary>
        /// Side points and their connecting line are drawn only for the point equal to
        /// CurrentMidEq, and only while this is true.
        /// </summary>
        public bool IsShowSubCtrlPoint
        {
            get
            {
                return _IsShowSubCtrlPoint;
            }
            set
            {
                _IsShowSubCtrlPoint = value;
                this.InvalidateVisual();
            }
        }

        /// <summary>
        /// When false, every point is drawn as an outline only; when true, main points get their
        /// band number and side points are filled.
        /// </summary>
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

        public bool IsDrawGroup
        {
            get
            {
                return _isDrawGroup;
            }
            set
            {
                _isDrawGroup = value;
                this.InvalidateVisual();
            }
        }

        /// <summary>
        /// No range check is made, so callers must keep the value below the band count: GetEqLines
        /// indexes FilterParamList with it on every render.
        /// </summary>
        public int GdCurrentEqIndex
        {
            get
            {
                return _gdCurrentEqIndex;
            }
            set
            {
                _gdCurrentEqIndex = value;
                if (CurrentEQIndexChanged != null)
                    CurrentEQIndexChanged(this, null);
            }
        }

        public Equalizer_P PeqParam
        {
            get
            {
                return _peqParam;
            }
            set
            {
                // Assigning the same instance again does nothing, so handlers are not hooked
                // twice.
                if (_peqParam != value)
                {
                    // Unhooks the old filters before they are replaced, so they no longer trigger
                    // redraws of this control.
                    UnBindToParam();
                    _peqParam = value;
                    // Must run before the index check and before BindToParam, because both rely on
                    // the rebuilt band list.
                    InitEqCircularPointList();
                    // Keeps the selection valid for the new band count; for example, index 9 with
                    // a new set of 8 bands becomes 0 and raises CurrentEQIndexChanged.
                    if (_gdCurrentEqIndex >= FilterParamList.Count)
                        GdCurrentEqIndex = 0;
                    BindToParam();
                    this.InvalidateVisual();
                }
            }
        }

        /// <summary>
        /// Copies the band references and allocates three fresh control points per band, for
        /// example 30 points for 10 bands; an empty band list gives empty arrays, and OnRender then
        /// stops early.
        /// </summary>
        protected void InitEqCircularPointList()
        {
            ParamByPassAll = _peqParam.ByPassAll;
            FilterParamList.Clear();
            for (int i = 0; i < PeqParam.EQFilter.Count; i++)
                FilterParamList.Add(PeqParam.EQFilter[i]);
            EqCircularPointList = new EqCircularPointS[FilterParamList.Count * 3];
            for (int i = 0; i < EqCircularPointList.Length; i++)
                EqCircularPointList[i] = new EqCircularPointS();            
        }

        public List<Filter> GroupFilterList
        {
            get
            {
                return _GroupFilterList;
            }
            set
            {
                _GroupFilterList = value;
                // Assigning null leaves GroupPointList and the existing handlers as they were; the
                // setter itself does not redraw.
                if (_GroupFilterList != null)
                {
                    // Allocates three points per group band, in the same layout as
                    // EqCircularPointList.
                    GroupPointList = new EqCircularPointS[_GroupFilterList.Count * 3];
                    for (int i = 0; i < GroupPointList.Length; i++)
                        GroupPointList[i] = new EqCircularPointS();
                    //为所有组参数绑定事件
                    for (int i = 0; i < _GroupFilterList.Count; i++)
                    {
                        Filter fp = _GroupFilterList[i];
                        // Each handler is removed before it is added, so assigning the same
                        // filters again does not make the number of handlers grow.
                        fp.ByPass.PropertyChanged -= PEQ_PropertyChanged;
                        fp.Freq.PropertyChanged -= PEQ_PropertyChanged;
                        fp.Gain.PropertyChanged -= PEQ_PropertyChanged;
                        fp.QValue.PropertyChanged -= PEQ_PropertyChanged;
                        fp.ByPass.PropertyChanged -= PEQ_PropertyChanged;
                        fp.SubType.PropertyChanged -= PEQ_PropertyChanged;

                        fp.ByPass.PropertyChanged += PEQ_PropertyChanged;
                        fp.Freq.PropertyChanged += PEQ_PropertyChanged;
                        fp.Gain.PropertyChanged += PEQ_PropertyChanged;
                        fp.QValue.PropertyChanged += PEQ_PropertyChanged;
                        fp.ByPass.PropertyChanged += PEQ_PropertyChanged;
                        fp.SubType.PropertyChanged += PEQ_PropertyChanged;
                    }

                }
            }

        }
        #endregion

        #region Data

        /// <summary>
        /// Reverses BindToParam for the current parameter set and for GroupByPassAll; the PeqParam
        /// setter calls it before replacing the set.
        /// </summary>
        private void UnBindToParam()
        {
            if (_peqParam != null)
            {
                GroupByPassAll.PropertyChanged -= PEQ_PropertyChanged;
                _peqParam.ByPassAll.PropertyChanged -= PEQ_PropertyChanged;
                foreach (Filter fp in _peqParam.EQFilter)
                {
                    fp.ByPass.PropertyChanged -= PEQ_PropertyChanged;
                    fp.Freq.PropertyChanged -= PEQ_PropertyChanged;
                    fp.Gain.PropertyChanged -= PEQ_PropertyChanged;
                    fp.QValue.PropertyChanged -= PEQ_PropertyChanged;
                    fp.ByPass.PropertyChanged -= PEQ_PropertyChanged;
                    fp.SubType.PropertyChanged -= PEQ_PropertyChanged;
                }

            }
        }

        /// <summary>
        /// Hooks the global bypass flag, the group bypass flag and every band value to
        /// PEQ_PropertyChanged, so any change redraws the graph.
        /// </summary>
        private void BindToParam()
        {
            if (_peqParam != null)
            {
                GroupByPassAll.PropertyChanged += PEQ_PropertyChanged;
                _peqParam.ByPassAll.PropertyChanged += PEQ_PropertyChanged;

                for (int i = 0; i < _peqParam.EQFilter.Count; i++)
                {
                    _peqParam.EQFilter[i].ByPass.PropertyChanged += PEQ_PropertyChanged;
                    _peqParam.EQFilter[i].Freq.PropertyChanged += PEQ_PropertyChanged;
                    _peqParam.EQFilter[i].Gain.PropertyChanged += PEQ_PropertyChanged;
                    _peqParam.EQFilter[i].QValue.PropertyChanged += PEQ_PropertyChanged;
                    _peqParam.EQFilter[i].ByPass.PropertyChanged += PEQ_PropertyChanged;
                    _peqParam.EQFilter[i].SubType.PropertyChanged += PEQ_PropertyChanged;
                }
            }
        }
        #endregion


        #region 鼠标事件

        /// <summary>
        /// Selects the band whose point lies under the cursor and starts a drag; the mouse is
        /// captured even when nothing is hit and is released on button up.
        /// </summary>
        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            if (EqCircularPointList == null) return;
            if (!IsDrawMarkLineAndCtrlPoint) return;
            Point pos = e.GetPosition(this);
            // All three points of a band are hit-tested, so grabbing a side point also selects and
            // drags that band.
            for (int i = 0; i < EqCircularPointList.Length; i++)
            {
                if (EqCircularPointList[i].MainRect.Contains(pos))
                {
                    IsMouseDown = true;
                    // Converts the point index to its band, for example index 7 gives band 2.
                    GdCurrentEqIndex = i / 3;
                    break;
                }
            }
            this.CaptureMouse();
        }

        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            IsMouseDown = false;
            this.Cursor = Cursors.Arrow;
            this.ReleaseMouseCapture();
        }

        /// <summary>
        /// Runs later through the dispatcher; while dragging, it throttles updates and writes the
        /// cursor position back into the selected band's frequency and gain, and otherwise it only
        /// updates the cursor shape.
        /// </summary>
        protected override void OnPreviewMouseMove(MouseEventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                // Only admin users can drag or change the cursor.
                if (VelteTor.View.BaseView.IsAdminUserType == false)
                    return;
                if (!IsDrawMarkLineAndCtrlPoint) return;
                if (EqCircularPointList == null) return;
                System.Windows.Point p = e.GetPosition(this);
                if (this.IsMouseDown == true)
                {
                    // Masking with Int32.MaxValue keeps tick values non-negative across
                    // wrap-around.
                    int mouseTick = Environment.TickCount & Int32.MaxValue;
                    // Gives the elapsed time modulo 2^31; for example, a previous tick of
                    // 2147483640 and a current tick of 5 give 13.
                    int ticks = (mouseTick - _tickCount) & Int32.MaxValue;
                    // Moves that arrive less than MinTickNum ticks after the last accepted one are
                    // dropped, which limits how often parameters are rewritten.
                    if (ticks < (MinTickNum))
                    {
                        return;
                    }
                    else
                    {
                        _tickCount = mouseTick;
                    }
                    this.Cursor = Cursors.SizeAll;
                    // Writing the band values fires their PropertyChanged events, which invalidate
                    // the control, so the redraw follows from this assignment.
                    PeqParam.EQFilter[GdCurrentEqIndex].Freq.Value = (ushort)this.GetF(p.X);
                    // Converts the dB under the cursor back to the stored integer form, the
                    // reverse of TransferValueToRealValue.
                    PeqParam.EQFilter[GdCurrentEqIndex].Gain.Value = (int)(GetD(p.Y) * GetMultiple(LevelDecimalOffset));
                }
                else
                {
                    if (EqCircularPointList == null) return;
                    // The loop stops at the first hit; if nothing is hit, the cursor is left as
                    // Arrow.
                    for (int i = 0; i < EqCircularPointList.Length; i++)
                    {
                        if (EqCircularPointList[i].MainRect.Contains(p))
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
        #endregion

        #region 线与Arm生成

        /// <summary>
        /// Evaluates a second-order peaking response at each frequency in ax and adds its dB to ay
        /// and its phase in degrees to py, so calls for several bands add up. The q argument is
        /// used as the reciprocal of Q, which is what GetEqLines passes.
        /// </summary>
        protected void UpdateBiquad(double fc, double gain, double q, double[] ax, ref double[] ay, ref double[] py)
        {
            double wc = 2 * Math.PI * fc;
            double wc2 = wc * wc;
            double wc3 = wc2 * wc;
            // Amplitude factor 10^(gain/40); for example, gain 6 gives A ≈ 1.995 and A² ≈ 3.98.
            double A = Math.Pow(10, gain / 40);
            double A2 = A * A;
            double Q2 = q * q;
            double tmp2 = wc2 / Q2;
            // At zero gain A is 1, so this term and the phase are zero and num equals den, giving
            // 0 dB everywhere.
            double tmp4 = (A2 - 1) / (A * q);
            double f, w, w2, w3, num, num_sq, num_im;
            double den;
            for (int i = 0; i < ax.Length; ++i)
            {
                f = ax[i];
                w = 2 * Math.PI * f;
                w2 = w * w;
                w3 = w * w2;
                // At w = wc this term and num_im both vanish, so num/den = A² and the curve passes
                // exactly through the band's gain: with A² ≈ 3.98, 20·log10(3.98) ≈ 6 dB.
                num_sq = wc2 - w2;
                num_sq *= num_sq;
                num_im = tmp4 * (wc3 * w - wc * w3);
                num = num_sq + tmp2 * w2;
                den = num_sq + (tmp2 * w2) / A2;
                // Far from the centre frequency num_sq dominates both num and den, so the ratio
                // tends to 1 and the contribution to 0 dB.
                ay[i] += 20 * Math.Log10(Math.Sqrt(num * num + num_im * num_im) / den);
                py[i] += Math.Atan2(num_im, num) * 180 / Math.PI;
            }
        }

        /// <summary>
        /// Every bound band value and bypass flag routes here; any change simply redraws the whole
        /// graph.
        /// </summary>
        private void PEQ_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.InvalidateVisual();
        }

        /// <summary>
        /// Fills the area under the magnitude curve, or draws the phase curve in red when
        /// IsShowPhase is set; the magnitude line itself is drawn earlier by RefreshGraph.
        /// </summary>
        protected void DrawCurve(DrawingContext g)
        {
            if (_pointsCur.Count == 0) return;
            Rect rect = GetValueDrawRect();

            StreamGeometry str = new StreamGeometry();
            Point[] tem = new Point[_pointsCur.Count];
            for (int i = 0; i < _pointsCur.Count; i++)
            {
                // Clamps each point vertically into the value area so that the filled polygon
                // never extends above or below the plot.
                int YValue = (int)((EqLinePoint)_pointsCur[i]).Y;
                if (YValue < BgMargin.Top)
                    YValue = BgMargin.Top;
                else if (YValue > (BgMargin.Top + GetValueDrawRect().Height))
                    YValue = (int)(BgMargin.Top + GetValueDrawRect().Height);
                tem[i] = new Point((int)((EqLinePoint)_pointsCur[i]).X, YValue);
            }
            // Closes the polygon by dropping from the curve to the bottom edge at the 20 kHz
            // position and running back to the left margin.
            using (StreamGeometryContext ctx = str.Open())
            {
                ctx.BeginFigure(tem.First(), true, true);
                ctx.PolyLineTo(tem.ToList(), true, true);
                ctx.LineTo(new Point(GetX(20000), BgMargin.Top + GetValueDrawRect().Height), false, true);
                ctx.LineTo(new Point(BgMargin.Left, BgMargin.Top + GetValueDrawRect().Height), false, true);
                ctx.LineTo(tem.First(), false, true);
            }
            if (IsShowPhase)
                g.DrawGeometry(Brushes.Transparent, new Pen(Brushes.Red, 1), PathGeometry(_pointsPhaseCur));
            else
                g.DrawGeometry(new SolidColorBrush(FillPathColor), new Pen(Brushes.Transparent, 1), str);
        }

        /// <summary>
        /// Builds an open polyline through the given points in order; the list must not be empty
        /// because its first entry is read unconditionally.
        /// </summary>
        private PathGeometry PathGeometry(ArrayList pointF)
        {
            PathFigure figure = new PathFigure();
            figure.StartPoint = new System.Windows.Point((float)((EqLinePoint)pointF[0]).X, (float)((EqLinePoint)pointF[0]).Y);

            for (int i = 1; i < pointF.Count; i++)
            {
                LineSegment lineSegment = new LineSegment();
                lineSegment.Point = new System.Windows.Point((float)((EqLinePoint)pointF[i]).X, (float)((EqLinePoint)pointF[i]).Y);
                figure.Segments.Add(lineSegment);
            }
            PathFigureCollection pathFigureCollection = new PathFigureCollection();
            pathFigureCollection.Add(figure);

            return new PathGeometry(pathFigureCollection);
        }
        #endregion

        #region 渲染
        /// <summary>
        /// The order matters: the base and axes go first, then GetEqLines computes the curve,
        /// pushes the clip and draws the spline line, and only then are control points placed and
        /// drawn. The clip pushed in GetEqLines stays in effect for DrawCurve and DrawCtrlPoint.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            if (this.IsDrawMarkLineAndCtrlPoint)
                DrawEqBase(drawingContext);//绘制背景图和背景图对应的轴
            // Skips the response entirely when there are no bands, which also avoids indexing the
            // empty list with GdCurrentEqIndex.
            if (FilterParamList.Count == 0) return;//如果FilterParamList长度为0或为null则不绘制

            GetEqLines(drawingContext);
            if (isGraph)
            {
                UpdateCtrlPoints();//更新主点图像               
                DrawCurve(drawingContext);//绘制图像             
                if (this.IsDrawMarkLineAndCtrlPoint)
                    DrawCtrlPoint(drawingContext);//绘制控制点，如果IsDrawMarkLineAndCtrlPoint为true则绘制
            }
        }
        #endregion
        #region 图像处理和Arm算法
        /// <summary>
        /// Computes the summed response of all bands at one frequency per pixel column, turns it
        /// into screen points and, when graphing, merges LinePoints and draws the spline line.
        /// </summary>
        private void GetEqLines(System.Windows.Media.DrawingContext drawingContext)
        {
            int lowFreq = 10;
            int highFreq = 20000;
            int number = 2048;
            double[] mag = new double[number];
            double[] pha = new double[number];
            double[] freq = new double[number];
            double plotFs = 96000;
            // Frequencies are sampled one per pixel between the 10 Hz and 20 kHz positions, at
            // most 2048 of them; for example, positions 60 and 860 give 800 samples, and the
            // remaining entries stay 0.
            int firstPointX = (int)GetX(lowFreq);
            int lastPointX = (int)GetX(highFreq);
            // Y position of the 0 dB line, used below to choose which of several samples sharing
            // one pixel column to keep.
            int corX = (int)GetY(0);
            for (int i = 0; i < lastPointX - firstPointX && i < number; i++)
            {
                freq[i] = GetF(firstPointX + i);
            }
            double[] ax = new double[2];
            int tempFreq = FilterParamList[GdCurrentEqIndex].Freq.Value;
            float tempGain = TransferValueToRealValue(FilterParamList[GdCurrentEqIndex].Gain.Value, LevelDecimalOffset);
            float tempQValue = TransferValueToRealValue(FilterParamList[GdCurrentEqIndex].QValue.Value, QValueDecimalOffset);
            bool tempBypass = FilterParamList[GdCurrentEqIndex].ByPass.Value;

            // Clears the shared complex values before UpdatePoints overwrites them for each
            // frequency.
            cpxA = new Complex(0, 0);
            cpxB = new Complex(0, 0);

            // Each pass adds one band's contribution into the shared pha and mag arrays; pha
            // collects the magnitude in dB and mag the phase in degrees, following the argument
            // order of UpdateBiquad and UpdatePoints.
            for (int cm = 0; cm < FilterParamList.Count; cm++)
            {
                #region 算法
                // Treats the stored Q value as hundredths of an octave of bandwidth N and converts
                // it with sqrt(2^N)/(2^N−1); for example, 100 gives N = 1 and a Q of about 1.414.
                // A stored 0 makes the divisor zero and the result infinite.
                double filterQ = Math.Sqrt(Math.Pow(2, (double)FilterParamList[cm].QValue.Value / 100)) / (Math.Pow(2, (double)FilterParamList[cm].QValue.Value / 100) - 1);
                // A band is considered when it is active or when the group list has an active
                // entry at the same index.
                if (FilterParamList[cm].ByPass.Value == false || (GroupFilterList != null && GroupFilterList.Count > 0 && GroupFilterList[cm].ByPass.Value == false))
                {
                    ax[0] = cm;
                    ax[1] = FilterParamList[cm].Freq.Value;
                    ax[1] = TransferValueToRealValue(FilterParamList[cm].Gain.Value, LevelDecimalOffset);
                    float tempData = TransferValueToRealValue(FilterParamList[cm].Gain.Value, LevelDecimalOffset);
                    tempQValue = TransferValueToRealValue(FilterParamList[cm].QValue.Value, QValueDecimalOffset);

                    ax[1] = 1 / tempQValue;

                    ax[1] = FilterParamList[cm].ByPass.Value ? 0 : 1;
                    // For peaking bands, the band's own curve is added only when neither the band
                    // nor the whole set is bypassed; the group curve is governed separately by the
                    // conditions below.
                    if (FilterParamList[cm].SubType.Value == TBQ_Type.TBQtPeaking)//Peaking绘制方式为BiwardSign绘制
                    {
                        // The real Q is passed as its reciprocal because UpdateBiquad uses its q
                        // argument that way.
                        if (FilterParamList[cm].ByPass.Value == false && _peqParam.ByPassAll.Value == false)
                            UpdateBiquad(FilterParamList[cm].Freq.Value, tempData, 1 / tempQValue, freq, ref pha, ref mag);
                        if (IsDrawGroup && GroupFilterList != null && GroupFilterList.Count > 0 && GroupFilterList[cm].ByPass.Value == false && GroupByPassAll.Value == true)
                        {
                            // The group Q is read from band cm.
                            float tempQValue1 = TransferValueToRealValue(GroupFilterList[cm].QValue.Value, QValueDecimalOffset);
                            float tempGain1 = TransferValueToRealValue(GroupFilterList[cm].Gain.Value, LevelDecimalOffset);
                            UpdateBiquad(GroupFilterList[cm].Freq.Value, tempGain1, 1 / tempQValue1, freq, ref pha, ref mag);
                        }
                    }
                    else//其他绘制方式调用UpdatePoints
                    {
                        // Maps the band type to an UpdatePoints type code; any type not listed
                        // keeps 0, which selects UpdatePoints' default branch.
                        int filterType = 0;
                        switch (FilterParamList[cm].SubType.Value)
                        {
                            case TBQ_Type.TBQtLowpass:
                                filterType = 1;
                                break;
                            case TBQ_Type.TBQtHighpass:
                                filterType = 3;//HPF
                                break;
                            case TBQ_Type.TBQtHighshelf:
                                filterType = 11;
                                break;
                            case TBQ_Type.TBQtLowshelf:
                                filterType = 10;
                                break;
                        }
                        // Non-peaking bands use filterQ, the bandwidth-derived Q, rather than the
                        // real Q value.
                        if (FilterParamList[cm].ByPass.Value == false && _peqParam.ByPassAll.Value == false)
                            UpdatePoints(FilterParamList[cm].Freq.Value, tempData, filterQ, freq, ref pha, ref mag, filterType);
                        // Same group conditions as the peaking branch.
                        if (IsDrawGroup && GroupFilterList != null && GroupFilterList.Count > 0 && GroupFilterList[cm].ByPass.Value == false && GroupByPassAll.Value == true)
                        {
                            float tempQValue1 = TransferValueToRealValue(GroupFilterList[GdCurrentEqIndex].QValue.Value, QValueDecimalOffset);
                            float tempGain1 = TransferValueToRealValue(GroupFilterList[cm].Gain.Value, LevelDecimalOffset);
                            // The group curve uses this band's filterQ and filterType together
                            // with the group entry's frequency and gain.
                            UpdatePoints(GroupFilterList[cm].Freq.Value, tempGain1, filterQ, freq, ref pha, ref mag, filterType);
                        }
                    }
                }
                #endregion
            }
            // Both flags are reset after every computation, whatever their values were before.
            ChangeAll = false;
            BypassAll = false;

            #region 获得平滑曲线
            // Converts the sums into screen points; when consecutive samples fall on the same
            // integer X, only one is kept: above the 0 dB line the higher one (smaller Y), below
            // it the lower one.
            _pointsCur.Clear();
            _pointsPhaseCur.Clear();
            List<System.Windows.Point> PointList = new List<System.Windows.Point>();
            EqLinePoint tempEqLinePoint = new EqLinePoint();
            List<System.Windows.Point> PointPhaseList = new List<System.Windows.Point>();
            EqLinePoint tempPhaseEqLinePoint = new EqLinePoint();
            // Phase and magnitude points are collected in the same pass but de-duplicated
            // independently.
            for (int i = 0; i < pha.Length; i++)
            {
                // A zero frequency marks the first unfilled sample, so conversion stops there.
                if (freq[i] == 0)
                {
                    break;
                }
                // Phase is mapped with GetPhaseY from mag, which holds the accumulated degrees.
                EqLinePoint tempPhaseData = new EqLinePoint((int)GetX(freq[i]), (int)GetPhaseY(mag[i]));
                // For example, with corX 150 and two samples at X 100 with Y 80 and then 75, the
                // 80 point is replaced by the 75 point.
                if (tempPhaseData.X == tempPhaseEqLinePoint.X)
                {
                    if (tempPhaseData.Y < corX)
                    {
                        if (tempPhaseData.Y < tempPhaseEqLinePoint.Y)
                        {
                            if (_pointsPhaseCur.Count > 0)
                                _pointsPhaseCur.RemoveAt(_pointsPhaseCur.Count - 1);
                            _pointsPhaseCur.Add(tempPhaseData);
                            PointPhaseList.Add(new System.Windows.Point((int)tempPhaseData.X, (int)tempPhaseData.Y));
                        }
                    }
                    else
                    {
                        if (tempPhaseData.Y > tempPhaseEqLinePoint.Y)
                        {
                            if (_pointsPhaseCur.Count > 0)
                                _pointsPhaseCur.RemoveAt(_pointsPhaseCur.Count - 1);
                            _pointsPhaseCur.Add(tempPhaseData);
                            PointPhaseList.Add(new System.Windows.Point((int)tempPhaseData.X, (int)tempPhaseData.Y));
                        }
                    }
                }
                else
                {
                    _pointsPhaseCur.Add(tempPhaseData);
                    PointPhaseList.Add(new System.Windows.Point((int)tempPhaseData.X, (int)tempPhaseData.Y));
                }
                tempPhaseEqLinePoint = tempPhaseData;

                // Magnitude is mapped with GetY from pha, which holds the accumulated dB.
                EqLinePoint tempData = new EqLinePoint((int)GetX(freq[i]), (int)GetY(pha[i]));
                if (tempData.X == tempEqLinePoint.X)
                {
                    if (tempData.Y < corX)
                    {
                        if (tempData.Y < tempEqLinePoint.Y)
                        {
                            if (_pointsCur.Count > 0)
                                _pointsCur.RemoveAt(_pointsCur.Count - 1);
                            _pointsCur.Add(tempData);
                            PointList.Add(new System.Windows.Point((int)tempData.X, (int)tempData.Y));
                        }
                    }
                    else
                    {
                        if (tempData.Y > tempEqLinePoint.Y)
                        {
                            if (_pointsCur.Count > 0)
                                _pointsCur.RemoveAt(_pointsCur.Count - 1);
                            _pointsCur.Add(tempData);
                            PointList.Add(new System.Windows.Point((int)tempData.X, (int)tempData.Y));
                        }
                    }
                }
                else
                {
                    _pointsCur.Add(tempData);
                    PointList.Add(new System.Windows.Point((int)tempData.X, (int)tempData.Y));
                }
                tempEqLinePoint = tempData;
            }

            // MergeEqLines must run before RefreshGraph so that the drawn line includes the
            // LinePoints offset.
            if (isGraph)
            {
                MergeEqLines();
                // The clip is the control area minus the background margins, so curve parts beyond
                // the value range are cut off.
                Geometry p = new RectangleGeometry(new System.Windows.Rect(BgMargin.Left, BgMargin.Top, this.ActualWidth - BgMargin.Left - BgMargin.Right, this.ActualHeight - BgMargin.Top - BgMargin.Bottom));
                drawingContext.PushClip(p);//超过定位框的图像部分将会被截掉
                if (IsShowPhase == false)
                    RefreshGraph(drawingContext);
            }



            #endregion
        }

        /// <summary>
        /// Computes biquad coefficients for type code ftype into shared fields, then adds the
        /// response at each frequency in ax: magnitude into ay and phase in degrees into py. Codes
        /// 2 and 4 go through Filters2.iirfreqz, codes above 4 through a direct dB evaluation, and
        /// all other codes through the complex z^-1 path.
        /// </summary>
        protected void UpdatePoints(double fc, double gain, double Q, double[] ax, ref double[] ay, ref double[] py, int ftype)
        {
            int a;
            double b;
            float c = 0.0f;
            long d;
            #region 滤波器系数
            double A1 = Math.Pow(10, gain / 40);
            // Normalised angular frequency 2π·fc/fs, used by most coefficient branches and by the
            // final evaluation.
            omega_c = ((TWO_PI * fc) / fs);
            Complex tempcpx = new Complex(0, 0);
            double[,] coeffs = new double[6, 6];
            double BUTTER_Q = 0.71;
            double linGain = Math.Sqrt((Math.Pow(10, gain * 0.05)));
            // Half of omega_c; it feeds alpha and is used only by codes 2 and 4, together with the
            // fixed BUTTER_Q.
            double w0 = ((2 * Math.PI) * fc / 2) / fs;
            double alpha = ((Math.Sin(w0)) / (2 * BUTTER_Q));
            double cosw0 = 0;
            double A11 = 0;
            // Codes that GetEqLines passes are 0, 1, 3, 10 and 11; 0 falls into the default
            // branch.
            switch (ftype)
            {
                // First-order section with a fixed linear gain that does not depend on the gain
                // argument; the second-order terms are zeroed.
                case 1: // low Shelf系数
                    {
                        gain_lin = (float)Math.Pow(10, 0.3);
                        sin_omega_c = Math.Sin(omega_c);
                        cos_omega_c = Math.Cos(omega_c);
                        denom = sin_omega_c + cos_omega_c + 1;
                        a0 = 1.0;
                        a1 = (sin_omega_c - cos_omega_c - 1) / denom;
                        b0 = (gain_lin * sin_omega_c + cos_omega_c + 1) / denom;
                        b1 = (gain_lin * sin_omega_c - cos_omega_c - 1) / denom;
                        a2 = 0;
                        b2 = 0;
                        break;
                    }
                // Fills coeffs row 0 as three numerator and then three denominator coefficients,
                // which the iirfreqz branch below reads in that order.
                case 2: // High Shelf系数
                    {
                        A11 = Math.Pow(10, gain * 0.025);
                        double cosw0_11 = Math.Cos(w0);
                        double tq = Math.Sqrt(A11);
                        coeffs[0, 0] = A11 * ((A11 + 1) - ((A11 - 1) * cosw0_11) + (2 * tq * alpha));
                        coeffs[0, 1] = 2 * A11 * ((A11 - 1) - ((A11 + 1) * cosw0_11));
                        coeffs[0, 2] = A11 * ((A11 + 1) - ((A11 - 1) * cosw0_11) - (2 * tq * alpha));
                        coeffs[0, 3] = (A11 + 1) + ((A11 - 1) * cosw0_11) + (2 * tq * alpha);
                        coeffs[0, 4] = -2 * ((A11 - 1) + ((A11 + 1) * cosw0_11));
                        coeffs[0, 5] = (A11 + 1) + ((A11 - 1) * cosw0_11) - (2 * tq * alpha);
                        break;
                    }
                // Same first-order structure as code 1, with gain_lin applied to the cosine terms
                // instead of the sine terms.
                case 3: // 低切滤波器
                    {
                        gain_lin = (float)Math.Pow(10, 0.3);
                        sin_omega_c = Math.Sin(omega_c);
                        cos_omega_c = Math.Cos(omega_c);
                        denom = sin_omega_c + cos_omega_c + 1;
                        a0 = 1.0;
                        a1 = (sin_omega_c - cos_omega_c - 1) / denom;
                        b0 = (sin_omega_c + (gain_lin * cos_omega_c) + gain_lin) / denom;
                        b1 = (sin_omega_c - (gain_lin * cos_omega_c) - gain_lin) / denom;
                        a2 = 0;
                        b2 = 0;
                        break;
                    }
                // Same coefficient layout in coeffs as code 2, with the sign of the cosine terms
                // mirrored.
                case 4: //HighCut系数
                    {
                        A11 = Math.Pow(10, gain * 0.025);
                        double cosw0_1 = Math.Cos(w0);
                        double tr = Math.Sqrt(A11);
                        coeffs[0, 0] = A11 * ((A11 + 1) + ((A11 - 1) * cosw0_1) + (2 * tr * alpha));
                        coeffs[0, 1] = -2 * A11 * ((A11 - 1) + ((A11 + 1) * cosw0_1));
                        coeffs[0, 2] = A11 * ((A11 + 1) + ((A11 - 1) * cosw0_1) - (2 * tr * alpha));
                        coeffs[0, 3] = (A11 + 1) - ((A11 - 1) * cosw0_1) + (2 * tr * alpha);
                        coeffs[0, 4] = 2 * ((A11 - 1) - ((A11 + 1) * cosw0_1));
                        coeffs[0, 5] = (A11 + 1) - ((A11 - 1) * cosw0_1) - (2 * tr * alpha);
                        break;
                    }
                // First-order all-pass: numerator and denominator hold the same two values in
                // swapped order, so the magnitude is 1 and only the phase changes.
                case 5://Allpass系数
                    {
                        double ddxx = (Math.Tan(Math.PI * fc / (fs)) - 1) / (Math.Tan(Math.PI * fc / (fs)) + 1);
                        b0 = (ddxx);
                        b1 = (1);
                        b2 = (0);
                        a0 = (1);
                        a1 = (ddxx);
                        a2 = (0);
                        break;
                    }
                // Second-order all-pass: the numerator is the denominator reversed, so the
                // magnitude is 1 at every frequency.
                case 6: //Allpass系数
                    {
                        double dd = Math.Sin(omega_c) / (2 * Q);
                        b0 = 1 - dd;
                        b1 = -2 * Math.Cos(omega_c);
                        b2 = 1 + dd;
                        a0 = 1 + dd;
                        a1 = -2 * Math.Cos(omega_c);
                        a2 = 1 - dd;
                        break;
                    }
                // The gain is forced to 0 here, so the linear gain is 1 whatever the caller
                // passed.
                case 7: //allpass系数
                    {
                        double cosOmega = Math.Cos(omega_c);
                        double alphaQ = Math.Sin(omega_c) / (2 * Q);
                        gain = 0;
                        double linearGain = Math.Pow(10, gain * 0.05);
                        b0 = linearGain * alphaQ;
                        b1 = 0;
                        b2 = -linearGain * alphaQ;
                        a0 = 1 + alphaQ;
                        a1 = -2 * cosOmega;
                        a2 = 1 - alphaQ;
                    }
                    break;
                // Q is overwritten with 0.71 in this branch and in code 9, ignoring the argument.
                case 8: //high pass系数
                    {
                        Q = 0.71;
                        double alphaQ = Math.Sin(omega_c) / (2 * Q);
                        b0 = (1 + Math.Cos(omega_c)) / 2;
                        b1 = -(1 + Math.Cos(omega_c));
                        b2 = (1 + Math.Cos(omega_c)) / 2;
                        a0 = 1 + alphaQ;
                        a1 = -2 * Math.Cos(omega_c);
                        a2 = 1 - alphaQ;
                        break;
                    }
                // Low-pass counterpart of code 8, with the same fixed Q.
                case 9: //low pass系数
                    {
                        Q = 0.71;
                        double alphaQ = Math.Sin(omega_c) / (2 * Q);
                        b0 = (1 - Math.Cos(omega_c)) / 2;
                        b1 = 1 - Math.Cos(omega_c);
                        b2 = (1 - Math.Cos(omega_c)) / 2;
                        a0 = 1 + alphaQ;
                        a1 = -2 * Math.Cos(omega_c);
                        a2 = 1 - alphaQ;
                        break;
                    }
                // shelfA equals 10^(gain/40); at gain 0 it is 1 and the numerator and denominator
                // coefficients become equal, so the band adds 0 dB.
                case 10: //low shelf系数
                    {
                        double alphaQ = Math.Sin(omega_c) / (2 * Q);
                        double shelfA = Math.Sqrt(Math.Pow(10, gain / 20));
                        b0 = shelfA * ((shelfA + 1) - ((shelfA - 1) * Math.Cos(omega_c)) + 2 * Math.Sqrt(shelfA) * alphaQ);
                        b1 = 2 * shelfA * ((shelfA - 1) - ((shelfA + 1) * Math.Cos(omega_c)));
                        b2 = shelfA * ((shelfA + 1) - ((shelfA - 1) * Math.Cos(omega_c)) - 2 * Math.Sqrt(shelfA) * alphaQ);
                        a0 = (shelfA + 1) + ((shelfA - 1) * Math.Cos(omega_c)) + 2 * Math.Sqrt(shelfA) * alphaQ;
                        a1 = -2 * ((shelfA - 1) + (shelfA + 1) * Math.Cos(omega_c));
                        a2 = (shelfA + 1) + ((shelfA - 1) * Math.Cos(omega_c)) - 2 * Math.Sqrt(shelfA) * alphaQ;
                        break;
                    }
                // Mirror of code 10 with the signs of the cosine terms swapped; it also reduces to
                // 0 dB at zero gain.
                case 11: //high shelf系数
                    {
                        double alphaQ = Math.Sin(omega_c) / (2 * Q);
                        double shelfA = Math.Sqrt(Math.Pow(10, gain / 20));
                        b0 = shelfA * ((shelfA + 1) + ((shelfA - 1) * Math.Cos(omega_c)) + 2 * Math.Sqrt(shelfA) * alphaQ);
                        b1 = -2 * shelfA * ((shelfA - 1) + ((shelfA + 1) * Math.Cos(omega_c)));
                        b2 = shelfA * ((shelfA + 1) + ((shelfA - 1) * Math.Cos(omega_c)) - 2 * Math.Sqrt(shelfA) * alphaQ);
                        a0 = (shelfA + 1) - ((shelfA - 1) * Math.Cos(omega_c)) + 2 * Math.Sqrt(shelfA) * alphaQ;
                        a1 = 2 * ((shelfA - 1) - (shelfA + 1) * Math.Cos(omega_c));
                        a2 = (shelfA + 1) - ((shelfA - 1) * Math.Cos(omega_c)) - 2 * Math.Sqrt(shelfA) * alphaQ;
                    }
                    break;
                // Same coefficients as code 1; unmapped band types reach here through code 0.
                default:
                    {
                        gain_lin = (float)Math.Pow(10, 0.3);
                        sin_omega_c = Math.Sin(omega_c);
                        cos_omega_c = Math.Cos(omega_c);
                        denom = sin_omega_c + cos_omega_c + 1;
                        a0 = 1.0;
                        a1 = (sin_omega_c - cos_omega_c - 1) / denom;
                        b0 = (gain_lin * sin_omega_c + cos_omega_c + 1) / denom;
                        b1 = (gain_lin * sin_omega_c - cos_omega_c - 1) / denom;
                        a2 = 0;
                        b2 = 0;
                        break;
                    }
            }
            #endregion

            #region  获取幅频相频数据
            int i, j;
            double[] aa, bb, ww, cw;
            double pasd;
            double[] A;
            // Codes 2 and 4 pass the cosines of every normalised frequency, together with the six
            // coefficients and ay, to Filters2.iirfreqz.
            if (ftype == 2 || ftype == 4) //高切以及低切滤波器
            {
                j = 1;
                int N = ax.Length;
                aa = new double[3];
                bb = new double[3];
                ww = new double[N];
                cw = new double[N];
                pasd = (Math.Log10(fs / 2) - Math.Log10(10)) * (1.0 / N);
                for (i = 0; i < N; ++i)
                {
                    // Normalised angular frequency 2π·f/fs of each sample, as a cosine.
                    ww[i] = Math.Cos((TWO_PI * ax[i]) / fs);
                }
                bb[0] = coeffs[0, 0];
                bb[1] = coeffs[0, 1];
                bb[2] = coeffs[0, 2];
                aa[0] = coeffs[0, 3];
                aa[1] = coeffs[0, 4];
                aa[2] = coeffs[0, 5];
                // Numerator and denominator are taken from coeffs row 0 in the order the switch
                // wrote them.
                A = VelteTor.View.ViewData.Filters2.iirfreqz(bb, aa, N, ww, ay);
            }
            else
            {
                for (d = 0; d < ax.Length; d++)
                {
                    // Evaluates H(e^jω) = (b0 + b1·e^−jω + b2·e^−2jω)/(a0 + a1·e^−jω + a2·e^−2jω)
                    // at ω = 2π·f/fs and adds the true dB magnitude.
                    if (ftype > 4)//Allpass BiQuard系数的波特图
                    {
                        #region Allpass滤波器特殊计算
                        int numPoints = ax.Length;
                        double TWOPI = 2 * Math.PI;
                        double omegaStart = TWOPI / fs;
                        double[] aCoefs = new double[3];
                        double[] bCoefs = new double[3];
                        bCoefs[0] = b0;
                        bCoefs[1] = b1;
                        bCoefs[2] = b2;
                        aCoefs[0] = a0;
                        aCoefs[1] = a1;
                        aCoefs[2] = a2;
                        double omega = ax[d] * omegaStart;
                        double numSumR = bCoefs[0];
                        double numSumI = 0.0;
                        double denSumR = aCoefs[0];
                        double denSumI = 0.0;

                        // Sums the terms for k = 1 and 2 onto the k = 0 coefficients already
                        // placed in the real parts.
                        for (int j1 = 1; j1 < 3; j1++)
                        {
                            double currCos = (double)Math.Cos(((-j1) * omega));
                            double currSin = (double)Math.Sin(((-j1) * omega));
                            numSumR += bCoefs[j1] * currCos;
                            numSumI += bCoefs[j1] * currSin;
                            denSumR += aCoefs[j1] * currCos;
                            denSumI += aCoefs[j1] * currSin;
                        }
                        // Complex division by multiplying with the conjugate of the denominator.
                        double re = (numSumR * denSumR + numSumI * denSumI) / (denSumR * denSumR + denSumI * denSumI);
                        double im = (numSumI * denSumR - numSumR * denSumI) / (denSumR * denSumR + denSumI * denSumI);
                        ay[d] +=
                            (20 * Math.Log10(Math.Sqrt(re * re + im * im)));

                        py[d] += Math.Atan2(im, re) * 180 / Math.PI;
                        #endregion
                    }
                    else
                    {
                        // The frequency is truncated to whole hertz before it is normalised.
                        a = (int)ax[d];
                        c = (float)(TWO_PI * (double)a / fs);

                        // cpxA becomes e^−jc, that is z^-1 on the unit circle.
                        real1 = Math.Cos(c);
                        imag1 = -(Math.Sin(c));
                        cpxA.Real = real1;
                        cpxA.Imaginary = imag1;

                        // cpxB becomes e^−2jc, that is z^-2.
                        real2 = (Math.Cos(c * 2));
                        imag2 = -(Math.Sin(c * 2));
                        cpxB.Real = real2;
                        cpxB.Imaginary = imag2;

                        /*z^-1(cpxA)、z^-2(cpxB)*/
                        Complex cpxAA1 = new Complex(b0, 0);
                        Complex cpxBB1 = new Complex(b1, 0);
                        Complex cpxCC1 = new Complex(b2, 0);
                        cpxAA1.Real = b0;
                        cpxBB1.Real = b1;
                        cpxCC1.Real = b2;

                        Complex cpxAA2 = new Complex(a0, 0);
                        Complex cpxBB2 = new Complex(a1, 0);
                        Complex cpxCC2 = new Complex(a2, 0);
                        cpxAA2.Real = a0;
                        cpxBB2.Real = a1;
                        cpxCC2.Real = a2;
                        Complex cpxData1 = new Complex(0, 0);
                        Complex cpxData2 = new Complex(0, 0);
                        #region 传输函数求解

                        // Numerator and denominator of the transfer function evaluated at this
                        // frequency.
                        cpxData1 = cpxAA1 + cpxBB1 * cpxA + cpxCC1 * cpxB;
                        cpxData2 = cpxAA2 + cpxBB2 * cpxA + cpxCC2 * cpxB;

                        Complex tempcpxData = new Complex(0, 0);
                        tempcpxData = cpxData1 / cpxData2;
                        // This path does not add dB: it adds (|H| − 1) scaled by the gain
                        // argument, so for example |H| = 1.5 with gain 6 adds 3 to ay.
                        b = (tempcpxData.GetModul() - 1) * gain;
                        ay[d] += b;
                        //考虑多个滤波器情况相位处理
                        py[d] += Math.Atan2(tempcpxData.Imaginary, tempcpxData.Real) * 180 / Math.PI;
                        #endregion

                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// Recomputes the position and colour of every band's three points from the current
        /// parameters; each render calls it after GetEqLines.
        /// </summary>
        protected void UpdateCtrlPoints()
        {
            for (int i = 0; i < FilterParamList.Count; i++)
            {
                Filter fp = FilterParamList[i];
                Point[] points = GetCtrlPoints(fp, i);
                // The main point carries position code 0, and the two side points carry −1 and 1;
                // DrawCtrlPoint uses the code to tell main points from side points.
                EqCircularPointList[i * 3].SetMainCtrlPoint((int)CtrlPointRadius, EqColorList[i], i, 0, points[0]);
                // Side points take SubColor's RGB with alpha forced to fully opaque.
                EqCircularPointList[i * 3 + 1].SetSubCtrlPoint(SidePointRadius, System.Windows.Media.Color.FromArgb(255, SubColor.Color.R, SubColor.Color.G, SubColor.Color.B), i, -1, points[1]);
                EqCircularPointList[i * 3 + 2].SetSubCtrlPoint(SidePointRadius, System.Windows.Media.Color.FromArgb(255, SubColor.Color.R, SubColor.Color.G, SubColor.Color.B), i, 1, points[2]);
                // Group points are refreshed only while drawing the group; _GroupFilterList is
                // read at band index i.
                if (IsDrawGroup && _GroupFilterList != null && _GroupFilterList.Count > 0)
                {
                    Filter fp1 = _GroupFilterList[i];
                    Point[] points1 = GetCtrlPoints(fp1, i);
                    GroupPointList[i * 3].SetMainCtrlPoint((int)CtrlPointRadius, EqColorList[i], i, 0, points1[0]);
                    GroupPointList[i * 3 + 1].SetSubCtrlPoint(SidePointRadius, System.Windows.Media.Color.FromArgb(255, SubColor.Color.R, SubColor.Color.G, SubColor.Color.B), i, -1, points1[1]);
                    GroupPointList[i * 3 + 2].SetSubCtrlPoint(SidePointRadius, System.Windows.Media.Color.FromArgb(255, SubColor.Color.R, SubColor.Color.G, SubColor.Color.B), i, 1, points1[2]);
                }
            }
        }
        #endregion
        #region 绘图
        /// <summary>
        /// Draws every band's main point with its number; the side points at i+1 and i+2 are drawn
        /// only for the point equal to CurrentMidEq while IsShowSubCtrlPoint is on.
        /// </summary>
        protected void DrawCtrlPoint(DrawingContext g)
        {
            if (EqCircularPointList != null)
            {
                for (int i = 0; i < EqCircularPointList.Length; i++)
                {
                    EqCircularPointS con = EqCircularPointList[i];
                    // Only main points, code 0, start a band's drawing; side points are reached
                    // through i+1 and i+2.
                    if (con.Ismidnumber == 0)
                    {
                        Pen pen = new Pen(Brushes.White, 1);
                        if (con == CurrentMidEq && IsShowSubCtrlPoint)
                        {
                            //画线
                            int rad = EqCircularPointList[i + 1].Diameter / 2;
                            g.DrawLine(pen, new Point(EqCircularPointList[i + 1].Location.X + rad, EqCircularPointList[i + 1].Location.Y + rad), new Point(EqCircularPointList[i + 2].Location.X + rad, EqCircularPointList[i + 2].Location.Y + rad));
                            DrawEQCircularPoint(g, EqCircularPointList[i + 1], false, null, true);
                            DrawEQCircularPoint(g, EqCircularPointList[i + 2], false, null, true);
                        }
                        // Labels are one-based band numbers; for example, entry 6 is band 2 and is
                        // labelled "3".
                        DrawEQCircularPoint(g, con, true, ((i / 3) + 1).ToString(), con == CurrentMidEq);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the top-left Locations of a band's main point and two side points: the main
        /// point sits at the band's frequency and gain, and the side points sit horizontally on
        /// either side.
        /// </summary>
        private Point[] GetCtrlPoints(Filter filterParam, int index)
        {
            // Y of 0 dB, where side points of a bypassed band are placed.
            Point startPoint = new Point((int)GetX(20), (int)GetY(0));//0dB坐标
            Rect drawRect = GetValueDrawRect();
            Point[] points = new Point[3];
            int fc = filterParam.Freq.Value;//中心频率
            float gain = TransferValueToRealValue(filterParam.Gain.Value, LevelDecimalOffset);//增益
            float q = TransferValueToRealValue(filterParam.QValue.Value, QValueDecimalOffset);//Q值 

            // Centre of the main point before conversion to a top-left Location.
            points[0] = new Point((int)this.GetX(fc), (int)GetY(gain));
            double heightFix = startPoint.Y - (startPoint.Y - points[0].Y) / 2;
            // Side points move further apart as Q grows; for example, q = 2.0 and a main X of 300
            // give 260 and 340, which become 256 and 336 after SidePointRadius 4 is subtracted.
            points[1] = new Point(points[0].X - (int)(q * 10) - 20, points[0].Y);
            points[2] = new Point(points[0].X + (int)(q * 10) + 20, points[0].Y);


            // Main point Locations are top-left corners, offset by CtrlPointRadius from the
            // centre.
            points[0] = new Point(points[0].X - CtrlPointRadius, points[0].Y - CtrlPointRadius);
            // Copies the global bypass state for use elsewhere during this render.
            this.BypassAll = ParamByPassAll.Value;
            // For a bypassed band only the side points drop to the 0 dB line; the main point stays
            // at its gain.
            if (filterParam.ByPass.Value)
            {
                points[1] = new Point(points[1].X - SidePointRadius, startPoint.Y - SidePointRadius);
                points[2] = new Point(points[2].X - SidePointRadius, startPoint.Y - SidePointRadius);
            }
            else
            {
                points[1] = new Point(points[1].X - SidePointRadius, points[1].Y - SidePointRadius);
                points[2] = new Point(points[2].X - SidePointRadius, points[2].Y - SidePointRadius);
            }

            return points;
        }

        /// <summary>
        /// Converts a stored integer into its real value by dividing by GetMultiple(decimalOffset)
        /// in floating point.
        /// </summary>
        protected float TransferValueToRealValue(int transfer, int decimalOffset)
        {
            float multiple = GetMultiple(decimalOffset);
            return transfer / multiple;
        }
        #endregion

        #region 图像处理函数
        /// <summary>
        /// Shifts the magnitude curve by each LinePoints entry's distance from the 0 dB line,
        /// starting at the curve point whose X equals LinePoints[0].X.
        /// </summary>
        private void MergeEqLines()
        {
            // Without LinePoints the curve is left unchanged.
            if (LinePoints == null || LinePoints.Length == 0) return;

            // Reference Y of 0 dB; a LinePoints entry 5 pixels above this line moves the matching
            // curve point 5 pixels up.
            int o = (int)GetY(0);
            int begin = 0;
            // If no X matches, begin stays 0 and the offsets are applied from the first curve
            // point.
            for (int i = 0; i < _pointsCur.Count; i++)
                if (LinePoints[0].X == ((EqLinePoint)_pointsCur[i]).X)
                {
                    begin = i;
                    break;
                }
            // Stops at the shorter of the two lists.
            int end = _pointsCur.Count;
            if (_pointsCur.Count > LinePoints.Length)
                end = LinePoints.Length;
            // Only Y changes, so the one-point-per-X rule from GetEqLines still holds.
            for (int i = begin; i < end; i++)
                ((EqLinePoint)_pointsCur[i]).Y = (long)(((EqLinePoint)_pointsCur[i]).Y + LinePoints[i - begin].Y - o);
        }
        /// <summary>
        /// Draws the magnitude curve as a natural cubic spline through _pointsCur, stepping
        /// _precision times per interval from the previous end point.
        /// </summary>
        private void RefreshGraph(System.Windows.Media.DrawingContext g)
        {
            System.Windows.Media.Pen myPen = new System.Windows.Media.Pen(ConnectLineColor, 1);
            System.Windows.Media.Pen orangePen = new System.Windows.Media.Pen(ConnectLineColor, 1);
            System.Windows.Media.Pen red = new System.Windows.Media.Pen(ConnectLineColor, 1);
            System.Windows.Media.Pen pen = null;

            System.Windows.Media.Pen p = orangePen;
            // With one point nothing is drawn; with two the second derivatives stay 0 and the line
            // is straight.
            int n = _pointsCur.Count;//数组长度
            float[] x = new float[n];//X值点集合
            float[] y = new float[n];//Y值点集合
            float yp, xp;//画线的绘制的第一点
            float y0 = 0, x0 = 0;
            // Total number of interpolated points; it is not read further below.
            int z = n * _precision;//存储点集合的总个数
            if (n > 0)
            {
                for (int i = 0; i < n; i++)
                {
                    EqLinePoint pp = (EqLinePoint)_pointsCur[i];
                    x[i] = pp.X;
                    y[i] = pp.Y;
                }
                // The spline divides by the gaps between neighbouring X values, which GetEqLines
                // keeps non-zero by keeping only one point per X.
                if (n > 1)
                {
                    float[] b = new float[n];
                    float d_x1, d_x2;//前一段线，后一段线的长度
                    float[] u = new float[n];//U数组，U数组和L数组同在1位置一起变化，u[1]是小的端点
                    // u[i] is the X gap between points i−1 and i; u[0] is unused.
                    for (int i = 1; i <= n - 1; i++) u[i] = x[i] - x[i - 1];//计算X数组中相邻点间的差
                    // Second derivatives are solved only for interior points; b[0] and b[n−1] stay
                    // 0, which makes the spline natural at both ends.
                    if (n > 2)
                    {
                        float[] diag = new float[n - 1];//对角矩阵
                        float[] sup = new float[n - 1];//上矩阵
                        float[] sub = new float[n - 1];//下矩阵

                        // Builds the tridiagonal system for interior points 1…n−2, with the slope
                        // differences on the right-hand side.
                        for (int i = 1; i <= n - 2; i++)
                        {
                            diag[i] = (u[i] + u[i + 1]) / 3.0f;
                            sup[i] = u[i + 1] / 6.0f;
                            sub[i] = u[i] / 6.0f;
                            // Difference between the slope after point i and the slope before it.
                            b[i] = (y[i + 1] - y[i]) / u[i + 1] - (y[i] - y[i - 1]) / u[i];
                        }
                        // Solves in place, leaving the second derivatives in b.
                        SolveTridiag(sub, diag, sup, ref b, n - 2);
                    }

                    // Drawing starts at the first point, and each segment runs from the previous
                    // end point.
                    x0 = x[0];
                    y0 = y[0];

                    try
                    {
                        g.DrawLine(p, new System.Windows.Point(x0, y0), new System.Windows.Point(x0, y0));
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e.Message + " x1={0} y1={1} x2={0} y2={1}", x0, y0);
                    }
                    // For each interval, draws _precision sub-segments, each continuing from where
                    // the last one ended.
                    for (int i = 1; i <= n - 1; i++)
                    {
                        //计算每个控制向量的精细分隔

                        for (int j = 1; j <= _precision; j++)
                        {
                            // j1 is the distance travelled into the interval and j2 the distance
                            // still remaining.
                            float j1 = (u[i] * j) / _precision;
                            float j2 = u[i] - j1;
                            // Cubic-spline value at xp; with _precision 1, j1 = u[i] and j2 = 0,
                            // so yp reduces to y[i] and the step ends exactly on the next point.
                            yp = ((-b[i - 1] / 6 * (j2 + u[i]) * j1 + y[i - 1]) * j2 + (-b[i] / 6 * (j1 + u[i]) * j2 + y[i]) * j1) / u[i];
                            xp = x[i - 1] + j1;
                            if (pen == red || pen == null)
                                p = orangePen;
                            else
                                p = red;
                            //原始线集合
                            pen = p;
                            try
                            {
                                g.DrawLine(p, new System.Windows.Point(x0, y0), new System.Windows.Point(xp, yp));
                            }
                            catch (Exception e)
                            {
                                Console.WriteLine(e.Message + " x1={0} y1={1} x2={2} y2={3}", x0, y0, xp, yp);
                            }

                            x0 = xp;
                            y0 = yp;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 求解三对角线方程组算法
        /// </summary>
        private void SolveTridiag(float[] sub, float[] diag, float[] sup, ref float[] b, int n)
        {
            // Solves a tridiagonal system on indices 1…n in place, by forward elimination and then
            // back substitution, leaving the solution in b; index 0 is unused. For example, three
            // curve points give n = 1, the loop is skipped and b[1] becomes b[1]/diag[1].
            int i;
            // Removes the below-diagonal entries, updating each diagonal and right-hand-side value
            // from the row above.
            for (i = 2; i <= n; i++)                 //消去下对角线上的元素
            {
                sub[i] = sub[i] / diag[i - 1];
                diag[i] = diag[i] - sub[i] * sup[i - 1];
                b[i] = b[i] - sub[i] * b[i - 1];
            }
            // The last unknown follows directly once elimination is done.
            b[n] = b[n] / diag[n];                   //回代解方程组
            // Back-substitutes upward using the above-diagonal entries.
            for (i = n - 1; i >= 1; i--) b[i] = (b[i] - sup[i] * b[i + 1]) / diag[i];
        }



        /// <summary>
        /// Draws one point as a circle centred at Location plus Diameter with radius Diameter, then
        /// adds a label or a fill depending on the flags.
        /// </summary>
        private void DrawEQCircularPoint(System.Windows.Media.DrawingContext g, EqCircularPointS con, bool isDrawText, String text, bool isCur)
        {
            // Nothing is drawn while marks and control points are hidden.
            if (IsDrawMarkLineAndCtrlPoint == false) return;
            // In outline-only mode the label and fill flags are ignored.
            if (IsDrawText == false)
            {
                g.DrawEllipse(Brushes.Transparent, new Pen(new SolidColorBrush(con.MainCtrlColor), 1), new Point(con.Location.X + con.Diameter, con.Location.Y + con.Diameter), con.Diameter, con.Diameter);
            }
            else
            {
                g.DrawEllipse(Brushes.Transparent, new Pen(new SolidColorBrush(con.MainCtrlColor), 1), new Point(con.Location.X + con.Diameter, con.Location.Y + con.Diameter), con.Diameter, con.Diameter);
                // Main points are called with isDrawText true and get their band number; side
                // points are called with false and are filled instead.
                if (isDrawText)
                {
                    // A single-character label is moved right by half its measured width; longer
                    // labels start 2 pixels in.
                    g.DrawText(DrawText(text), new Point(text.Length < 2 ? con.Location.X + MeasureTextWidth(text) / 2 + 2 : con.Location.X + 2, con.Location.Y + 1));
                }
                else
                {
                    // Fills the side point with SubColor over the outline just drawn.
                    g.DrawEllipse(SubColor, new Pen(SubColor, 1), new Point(con.Location.X + con.Diameter, con.Location.Y + con.Diameter), con.Diameter, con.Diameter);
                }
            }
        }

        #endregion
    }
}
