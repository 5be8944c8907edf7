/*
 * Base WPF control for the processing panels. In View style it draws its own frame, title bar and
 * close icon, and it handles selection and closing with the mouse. In Channel style OnRender adds
 * nothing. Subclasses override the virtual hooks (ViewData, UpdataParamer, SetValueChanged,
 * LanguageChanged, GetBtmSource) to bind their data to their controls. Static members hold state
 * shared by every panel: the selected input and output channel with their change events, the drag
 * and admin flags, and a colour palette. OnRender computes the close box that the mouse handlers
 * later hit-test.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using VelteTor;
using VelteTor.CustomControl;
using static VelteTor.Configuration.DeviceConfig;
using System.Windows.Input;
using VelteTor.Core;

namespace VelteTor.View
{
// Channel = 0,代表最初设计界面中的outline
//View = 1,代表最初设计界面中的外层矩形
    public class BaseView : UserControl
    {
        public enum ViewStyle{ Channel=0, View=1 }
        /// <summary>
        /// Chooses whether OnRender draws the frame, title bar and close icon (View) or returns
        /// right after the base render (Channel).
        /// </summary>
        public ViewStyle viewStyle = ViewStyle.Channel;

        /// <summary>
        /// Height in pixels of the title bar. OnRender uses it for the bar, to centre the title,
        /// and to place the close box vertically at (24 - 16) / 2 = 4.
        /// </summary>
        public int TitleHeight = 24;

        public int AfcAecAnsModeWid = 120;

        /// <summary>
        /// Static, so one value is shared by all panels.
        /// </summary>
        public static UIElement CurrentUIElement { get; set; }//当前正在拖动的视图

        /// <summary>
        /// Raised by subclasses from their context menu, with FlowViewData as the sender and null
        /// arguments.
        /// </summary>
        public EventHandler CopyEvent;
        public EventHandler PasteEvent;

        /// <summary>
        /// When false, OnRender draws no close icon and the mouse handlers ignore the close box.
        /// </summary>
        public bool IsShowCloseBtn = true;
        public SolidColorBrush titleBkg = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#4E5F72"));
        public SolidColorBrush unSelBorder = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#184263"));
        public SolidColorBrush SelBorder = Brushes.Red;

        public virtual void UpdataParamer() { }

        public FormattedText DrawText(string s)
        {
            // Uses the control's FontSize with white glyphs and the en-us culture, so the title
            // text measured and drawn by OnRender matches the control's font size.
            FormattedText text = new FormattedText(s, new CultureInfo("en-us"), FlowDirection.LeftToRight,
                new Typeface(new FontFamily(), FontStyles.Normal, FontWeights.Normal, new FontStretch()), this.FontSize, Brushes.White);
            return text;
        }

        public double MeasureTextHeight()
        {
            FontFamily fontFamily = new FontFamily();
            double fontSize = this.FontSize;
            // The line height is FontSize times the default family's line spacing, rounded up to a
            // whole pixel.
            double height = Math.Ceiling(fontSize * fontFamily.LineSpacing);
            return height;
        }

        public double MeasureTextWidth(string text)
        {
            FormattedText formattedText = new FormattedText(text, CultureInfo.InvariantCulture, FlowDirection.LeftToRight,
                new Typeface(""), this.FontSize, this.Foreground);
            // The width includes trailing spaces, so "ab " measures wider than "ab".
            return formattedText.WidthIncludingTrailingWhitespace;
        }

        public SolidColorBrush ColorToBruesh(string[] color)
        {
            // Expects at least three decimal parts, red, green and blue, each 0 to 255. Alpha is
            // always 255. Fewer parts or a value out of range throws.
            return new SolidColorBrush(Color.FromArgb(255, byte.Parse(color[0]), byte.Parse(color[1]), byte.Parse(color[2])));
        }

        string _TitleName = string.Empty;
        /// <summary>
        /// 模块名
        /// </summary>
        public string TitleName
        {
            get { return _TitleName; }
            set
            {
                if (_TitleName != value)
                {
                    _TitleName = value;
                    // Redraws only on a real change, so OnRender paints the new title.
                    this.InvalidateVisual();
                }
            }
        }
        bool _IsSelected = false;
        /// <summary>
        /// Raised by OnMouseDown on every press, not only when IsSelected changes.
        /// </summary>
        public event EventHandler SelectedChanged;
        public bool IsSelected
        {
            get
            {
                return _IsSelected;
            }
            set
            {
                if (_IsSelected != value)
                {
                    _IsSelected = value;
                    // Triggers OnRender so the border switches between SelBorder and unSelBorder.
                    this.InvalidateVisual();
                }
            }
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            if (viewStyle != ViewStyle.View)
            {
                return;
            }

            // CloseRec is assigned only here, so the mouse handlers hit-test the box from the
            // latest View-style render. It is a 16×16 square that ends 4 pixels before the right
            // edge.
            CloseRec = new Rect(this.ActualWidth - 20, (TitleHeight - 16) / 2, 16, 16);
            // Both colour settings are read as comma-separated text "r,g,b" on every render and
            // turned into brushes by ColorToBruesh.
            string[] colorIn = SysConfig.InViewColor.ToString().Split(',');
            string[] colorOu = SysConfig.OutViewColor.ToString().Split(',');
            SolidColorBrush inputbkg = ColorToBruesh(colorIn);
            SolidColorBrush outbkg = ColorToBruesh(colorOu);
            FormattedText text = DrawText(TitleName);
            // The fill depends on FlowViewData.InOrOut (1 uses the output colour, any other value
            // the input colour), so FlowViewData must be set before a View-style panel renders.
            drawingContext.DrawRectangle(FlowViewData.InOrOut == 1 ? outbkg : inputbkg, new Pen(IsSelected ? SelBorder : unSelBorder, 1), new Rect(0, 0, this.ActualWidth, this.ActualHeight));
            drawingContext.DrawRectangle(titleBkg, new Pen(Brushes.Transparent, 0), new Rect(1, 1, this.ActualWidth - 2, TitleHeight));
            // Centres the title in the bar. With a 200-pixel-wide panel and 60-pixel-wide text, x
            // = (200 - 60) / 2 = 70.
            drawingContext.DrawText(text, new Point((this.ActualWidth - text.Width) / 2, (TitleHeight - text.Height) / 2));

            if (IsShowCloseBtn)
            {
                // The icon is loaded from the application's resources on each render.
                BitmapImage bmpImg = new BitmapImage(new Uri(ImgPath + "close_hot.png", UriKind.RelativeOrAbsolute));
                drawingContext.DrawImage(bmpImg, CloseRec);


            }
        }
        protected override void OnMouseLeave(System.Windows.Input.MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            // Resets the hand cursor that OnPreviewMouseMove may have set over the close box.
            this.Cursor = Cursors.Arrow;
        }
        public Rect CloseRec { get; set; }
        protected override void OnPreviewMouseMove(System.Windows.Input.MouseEventArgs e)
        {
            base.OnPreviewMouseMove(e);
            if (IsShowCloseBtn && CloseRec!=null)
            {
                Point p = e.GetPosition(this);
                // The cursor becomes a hand over the close box and an arrow anywhere else.
                if (CloseRec.Contains(p))
                    this.Cursor = Cursors.Hand;
                else
                    this.Cursor = Cursors.Arrow;
            }
        }
        /// <summary>
        /// Any mouse press outside a shown close box selects the panel. A press inside it hides the
        /// panel and deselects it. SelectedChanged is raised in both cases, even when IsSelected
        /// did not change.
        /// </summary>
        protected override void OnMouseDown(System.Windows.Input.MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);
            if (IsShowCloseBtn && CloseRec.Contains(e.GetPosition(this)))
            {
                this.Visibility = Visibility.Hidden;
                this.IsSelected = false;
            }
            else
                this.IsSelected = true;

            if (SelectedChanged != null)
                SelectedChanged(this, null);
        }

        public virtual void LanguageChanged() { }

        /// <summary>
        /// Static palette shared by all panels. Index 0 is Transparent, and Orange appears at both
        /// index 2 and index 14, so a colour does not map back to a single index.
        /// </summary>
        public static List<SolidColorBrush> groupColorList = new List<SolidColorBrush>()
        { 
            Brushes.Transparent
            ,Brushes.Red
            ,Brushes.Orange
            ,Brushes.Yellow
            ,Brushes.Green
            ,Brushes.Indigo
            ,Brushes.DeepPink
            ,Brushes.Blue
            
            ,Brushes.Orchid
            ,Brushes.Black
            , Brushes.BurlyWood
            ,Brushes.CadetBlue 
            ,Brushes.Chartreuse 
            ,Brushes.Chocolate 
            ,Brushes.Orange 
            ,Brushes.LightSeaGreen 
            ,Brushes.HotPink 
            ,Brushes.IndianRed
            ,Brushes.DeepSkyBlue 
            ,Brushes.Ivory 
            ,
            Brushes.Khaki 
            ,Brushes.Lavender 
            ,Brushes.LawnGreen 
            ,Brushes.LightCyan 
            ,Brushes.LightSalmon 
            ,Brushes.LightSlateGray
            ,Brushes.Lime 
            ,Brushes.Magenta 
            ,Brushes.Maroon 
            ,Brushes.MediumOrchid 
            ,Brushes.MediumPurple 
            ,Brushes.MediumSeaGreen 
            ,Brushes.MediumTurquoise 
        };

        /// <summary>
        /// Virtual, so each subclass can return and accept its own data type.
        /// </summary>
        public virtual ViewData.IViewData ViewData { get; set; }
        /// <summary>
        /// 当前选择输入通道改变通知事件
        /// </summary>
        public static event EventHandler InputChnnChanged;
        /// <summary>
        /// Static backing field, so all panels share one current input channel.
        /// </summary>
        static int _CurrentInputIndex = 0;
        /// <summary>
        /// 当前输入选择通道
        /// </summary>
        public static int CurrentInputIndex
        {
            get { return BaseView._CurrentInputIndex; }
            set
            {
                if (BaseView._CurrentInputIndex != value)
                {
                    BaseView._CurrentInputIndex = value;
                    // The event is raised only on a real change, with a null sender and null
                    // arguments. Listeners must read CurrentInputIndex themselves.
                    if (InputChnnChanged != null)
                        InputChnnChanged(null, null);
                }
            }
        }
        /// <summary>
        /// 当前选择输出通道改变通知事件
        /// </summary>
        public static event EventHandler OutputChnnChanged;
        static int _CurrentOutputIndex = 0;
        /// <summary>
        /// 当前输出选择通道
        /// </summary>
        public static int CurrentOutputIndex
        {
            get { return BaseView._CurrentOutputIndex; }
            set
            {
                if (BaseView._CurrentOutputIndex != value)
                {
                    BaseView._CurrentOutputIndex = value;
                    // Works like InputChnnChanged: it is raised only when the index changes, and
                    // the sender and arguments are null.
                    if (OutputChnnChanged != null)
                        OutputChnnChanged(null, null);
                }
            }
        }

        public virtual void SetValueChanged()
        {

        }
        /// <summary>
        /// 是否正在拖拽
        /// </summary>
        public static bool IsDraging = false;

        public static bool IsMouseOnSliderControl = false;

        public static bool IsAdminUserType = true;

        protected override void OnContextMenuOpening(ContextMenuEventArgs e)
        {
            if (!IsAdminUserType)
            {
                // For non-admin users the event is marked handled, so no context menu opens and
                // copy and paste cannot be reached from it.
                e.Handled = true;
            }
            else
            {
                base.OnContextMenuOpening(e);
            }
        }

        public virtual void KeyRightUpEvent(Key key)
        {

        }

        public virtual void KeyLeftDownEvent(Key key)
        {

        }




        public static bool FirstPacket = true;

        /// <summary>
        /// Pack URI prefix for images compiled into the application's resources.
        /// </summary>
        static string ImgPath = "pack://application:,,,/app;component/Resources/";

        public static Dictionary<int, BitmapSource> SetMeterSource(int maxValue, int minValue, bool isDownToUp)
        {
            Dictionary<int, BitmapSource> bs = new Dictionary<int, BitmapSource>();
            BitmapImage img1 = new BitmapImage(new Uri(ImgPath + "new_leverDownToUp.png", UriKind.RelativeOrAbsolute));
            BitmapImage img2 = new BitmapImage(new Uri(ImgPath + "new_leverUpToDown.png", UriKind.RelativeOrAbsolute));
            // Adds one entry per integer from minValue to maxValue, inclusive. If minValue is
            // greater than maxValue, the dictionary stays empty.
            for (int i = minValue; i <= maxValue; i++)
                bs.Add(i, GetVaildImg(maxValue, minValue, i, isDownToUp ? img1 : img2, isDownToUp));
            return bs;
        }
        private static BitmapSource GetVaildImg(int MaxValue, int MinValue, int Value, BitmapImage img, bool isDownToUp)
        {

            int dif = Math.Abs(MaxValue - MinValue);
            // Pixels per unit of value. A 100-pixel image over the range 0 to 10 gives 10 pixels
            // per unit.
            double aa = (double)img.PixelHeight / (double)dif;

            double showH = Math.Abs(Value - MinValue) * aa;

            // Tracing a 100-pixel image, range 0 to 10, value 3: showH = 30. Down-to-up crops y =
            // 70 with height 30, keeping the bottom strip. Up-to-down crops y = 0 with height 70,
            // keeping the top strip.
            int showY = isDownToUp ? (int)(img.PixelHeight - showH) : 0;
            int showHH = isDownToUp ? (int)showH : (int)(img.PixelHeight - showH);
            // A zero-height crop returns null. This happens for the minimum value when down-to-up
            // and for the maximum when up-to-down, so those dictionary entries hold null.
            if (showHH == 0)
                return null;
            else
            {
                // The offset and height are clamped to the image so the crop rectangle stays
                // inside the bitmap.
                return new CroppedBitmap(img
                    , new Int32Rect(0, showY > 0 ? showY : 0, img.PixelWidth
                        , showHH > img.PixelHeight ? img.PixelHeight : showHH));
            }
        }
        /// <summary>
        /// Called after every assignment to BtmSource or UpDownBtmSource, even when the same
        /// dictionary is assigned again. Subclasses override it to pass the dictionaries to their
        /// meter controls.
        /// </summary>
        public virtual void GetBtmSource() { }
        Dictionary<int, BitmapSource> _BtmSource;
        public Dictionary<int, BitmapSource> BtmSource
        {
            get
            {
                return _BtmSource;
            }
            set
            {
                _BtmSource = value;
                GetBtmSource();
            }
        }
        Dictionary<int, BitmapSource> _UpDownBtmSource;
        public Dictionary<int, BitmapSource> UpDownBtmSource
        {
            get
            {
                return _UpDownBtmSource;
            }
            set
            {
                _UpDownBtmSource = value;
                GetBtmSource();
            }
        }

        public static string GetMaxLengthString(string str, int maxLen)
        {
            string Result = String.Empty;
            // Before appending each character, measures the bytes of the text built so far with
            // Encoding.Default, and stops once that count reaches maxLen. With maxLen 3 and
            // "abcde" in single-byte characters, the result is "abc".
            foreach (char item in str)
            {
                byte[] bb = System.Text.Encoding.Default.GetBytes(Result);
                if (bb.Length < maxLen)
                    Result += item.ToString();
                else
                    break;
            }

            return Result;
        }
        private FlowViewData _FlowViewData;

        public FlowViewData FlowViewData
        {
            get { return _FlowViewData; }
            set { _FlowViewData = value; }
        }
    }
}
