/*
 * Draws a level meter entirely in OnRender: a background image over the whole area, a fill image
 * sized by Value's place between MinValue and MaxValue, and an optional hold line at HoldValue.
 * Every dependency property uses DependencyPropertyChanged, which loads MyBitmapImageMode once and
 * then invalidates. On each render, OnRender starts or stops the hold timer, resets SmallChange
 * from DecimalOffset and raises HoldValue up to Value. While the hold line is shown, a 100 ms
 * timer lowers HoldValue by SmallChange on the dispatcher, and each change triggers a fresh
 * render.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace VelteTor.CustomControl
{
    public class MeterDisplay : UserControl
    {
        public enum orientation
        {
            DownToUp,
            UpToDown,
            LeftToRight,
        }

        #region Attributes

        /// <summary>
        /// This is a pack URI prefix. The default images below are built from it once, when the
        /// type initialises, and all instances share them as default values.
        /// </summary>
        public static string ImgPath = "pack://application:,,,/app;component/Resources/";
        public static readonly DependencyProperty BackgroundImageSourceProperty =
                               DependencyProperty.Register("BackgroundImageSource",
                               typeof(ImageSource),
                               typeof(MeterDisplay),
                               new PropertyMetadata(
                                   new BitmapImage(new Uri(ImgPath + "new_leverbkg.png", UriKind.RelativeOrAbsolute)),
                                   new PropertyChangedCallback(DependencyPropertyChanged)));

        public static readonly DependencyProperty VaildImageSourceProperty =
                               DependencyProperty.Register("VaildImageSource",
                               typeof(ImageSource),
                               typeof(MeterDisplay),
                               new PropertyMetadata(
                                    new BitmapImage(new Uri(ImgPath + "new_leverDownToUp.png", UriKind.RelativeOrAbsolute)),
                                   new PropertyChangedCallback(DependencyPropertyChanged)));
        public static readonly DependencyProperty UpToDownVaildImageSourceProperty =
                               DependencyProperty.Register("UpToDownVaildImageSource",
                               typeof(ImageSource),
                               typeof(MeterDisplay),
                               new PropertyMetadata(new BitmapImage(new Uri(ImgPath + "new_leverUpToDown.png", UriKind.RelativeOrAbsolute)),
                                   new PropertyChangedCallback(DependencyPropertyChanged)));
        /// <summary>
        /// The numeric defaults match the range -7200 to 1200, so Value and HoldValue start at the
        /// minimum.
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
                               DependencyProperty.Register("Value",
                               typeof(double),
                               typeof(MeterDisplay),
                               new PropertyMetadata(-7200.0,
                                   new PropertyChangedCallback(DependencyPropertyChanged)));

        public static readonly DependencyProperty MaxValueProperty =
                               DependencyProperty.Register("MaxValue",
                               typeof(double),
                               typeof(MeterDisplay),
                               new PropertyMetadata(1200.0,
                                   new PropertyChangedCallback(DependencyPropertyChanged)));

        public static readonly DependencyProperty MinValueProperty =
                               DependencyProperty.Register("MinValue",
                               typeof(double),
                               typeof(MeterDisplay),
                               new PropertyMetadata(-7200.0,
                                   new PropertyChangedCallback(DependencyPropertyChanged)));

        public static readonly DependencyProperty IsShowHoldfyProperty =
                               DependencyProperty.Register("IsShowHoldfy",
                               typeof(bool),
                               typeof(MeterDisplay),
                               new PropertyMetadata(false,
                                   new PropertyChangedCallback(DependencyPropertyChanged)));

        public static readonly DependencyProperty HoldValueProperty =
                               DependencyProperty.Register("HoldValue",
                               typeof(double),
                               typeof(MeterDisplay),
                               new PropertyMetadata(-7200.0,
                                   new PropertyChangedCallback(DependencyPropertyChanged)));

        /// <summary>
        /// OnRender overwrites this on every render, so a value set from outside lasts only until
        /// the next draw.
        /// </summary>
        public static readonly DependencyProperty SmallChangeProperty =
                             DependencyProperty.Register("SmallChange",
                             typeof(int),
                             typeof(MeterDisplay),
                             new PropertyMetadata(1,
                                 new PropertyChangedCallback(DependencyPropertyChanged)));

        public static readonly DependencyProperty DecimalOffsetProperty =
                             DependencyProperty.Register("DecimalOffset",
                             typeof(int),
                             typeof(MeterDisplay),
                             new PropertyMetadata(2,
                                 new PropertyChangedCallback(DependencyPropertyChanged)));

        /// <summary>
        /// The property is registered as "HoldLineColor", although the field is named
        /// HoldLineProperty.
        /// </summary>
        public static readonly DependencyProperty HoldLineProperty =
                            DependencyProperty.Register("HoldLineColor",
                            typeof(SolidColorBrush),
                            typeof(MeterDisplay),
                            new PropertyMetadata(Brushes.Green,
                                new PropertyChangedCallback(DependencyPropertyChanged)));

        /// <summary>
        /// This is a plain field, not a dependency property. Any value other than DownToUp,
        /// LeftToRight included, takes the non-DownToUp branches when choosing the image and the
        /// rectangle.
        /// </summary>
        private orientation _orientation = orientation.DownToUp;
        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, so its handler posts its
        /// work to the dispatcher.
        /// </summary>
        private System.Timers.Timer timer = new System.Timers.Timer();

         #endregion

        #region Constructor
        /// <summary>
        /// There is no XAML. The timer is only set up here and stays stopped until OnRender sees
        /// IsShowHoldfy set.
        /// </summary>
        public MeterDisplay()
        {
            timer.Enabled = false;
            timer.Interval = 100;
            timer.Elapsed += new System.Timers.ElapsedEventHandler(Timer_Elapsed);
            timer.Stop();
        }

        private void Timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                // Each step re-renders through the property callback, and OnRender pins HoldValue
                // back to Value once it drops below. Worked example: from -2000 with Value -3000
                // and a step of 100, it takes 10 ticks, about 1 s, to reach Value. The value never
                // goes below MinValue.
                HoldValue -= SmallChange;
                if (HoldValue < MinValue)
                    HoldValue = MinValue;
            }));
        }
        #endregion

        #region Depenency Property

        public SolidColorBrush HoldLineColor
        {
            get { return (SolidColorBrush)GetValue(HoldLineProperty); }
            set { SetValue(HoldLineProperty, value); }
        }

        public int DecimalOffset
        {
            get { return (int)GetValue(DecimalOffsetProperty); }
            set { SetValue(DecimalOffsetProperty, value); }
        }

        public int SmallChange
        {
            get { return (int)(GetValue(SmallChangeProperty)); }
            set { SetValue(SmallChangeProperty, value); }
        }

        public double HoldValue
        {
            get { return (double)GetValue(HoldValueProperty); }
            set { SetValue(HoldValueProperty, value); }
        }

        public bool IsShowHoldfy
        {
            get { return (bool)GetValue(IsShowHoldfyProperty); }
            set { SetValue(IsShowHoldfyProperty, value); }
        }

        public double MinValue
        {
            get { return (double)GetValue(MinValueProperty); }
            set { SetValue(MinValueProperty, value); }
        }

        public double Value
        {
            get { return (double)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public double MaxValue
        {
            get { return (double)GetValue(MaxValueProperty); }
            set { SetValue(MaxValueProperty, value); }
        }

        public ImageSource VaildImageSource
        {
            get { return (ImageSource)GetValue(VaildImageSourceProperty); }
            set { SetValue(VaildImageSourceProperty, value); }
        }

        public ImageSource UpToDownVaildImageSource
        {
            get { return (ImageSource)GetValue(UpToDownVaildImageSourceProperty); }
            set { SetValue(UpToDownVaildImageSourceProperty, value); }
        }

        public ImageSource BackgroundImageSource
        {

            get { return (ImageSource)GetValue(BackgroundImageSourceProperty); }
            set { SetValue(BackgroundImageSourceProperty, value); }
        }

        /// <summary>
        /// The setter invalidates even when the value has not changed.
        /// </summary>
        public orientation Orientation
        {

            get { return _orientation; }
            set
            {
                _orientation = value;
                this.InvalidateVisual();
            }
        }

        /// <summary>
        /// MyBitmapImageMode is loaded only while it is null, from the image that matches
        /// Orientation, and only if that image is a BitmapImage with a UriSource. Later image or
        /// orientation changes do not reload it.
        /// </summary>
        private static void DependencyPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            MeterDisplay ctrl = (MeterDisplay)d;

            if (ctrl.MyBitmapImageMode == null)
            {
                ImageSource src = ctrl.Orientation == orientation.DownToUp ? ctrl.VaildImageSource : ctrl.UpToDownVaildImageSource;
                BitmapImage srcBitmap = src as BitmapImage;
                if (srcBitmap != null && srcBitmap.UriSource != null)
                    ctrl.MyBitmapImageMode = ctrl.GetMyBitmap(src.ToString());
            }

            ctrl.InvalidateVisual();
        }


        #endregion

        #region Item Property and Metnod
        

        private BitmapImage GetMyBitmap(string source)
        {
            BitmapImage MyBitmap = new BitmapImage();
            // 设置属性
            MyBitmap.BeginInit();
            MyBitmap.UriSource = new Uri(source);
            MyBitmap.EndInit();
            return MyBitmap;
        }

        private BitmapImage MyBitmapImageMode { get; set; }

        /// <summary>
        /// Pre-built fill images keyed by integer meter value. Without a matching entry, no fill is
        /// drawn.
        /// </summary>
        public Dictionary<int, BitmapSource> BitmapSourceList { get; set; }

        protected override void OnRender(DrawingContext drawingContext)
        {
            #region Timer check

            // The timer follows IsShowHoldfy on each render, and changing IsShowHoldfy
            // invalidates, so toggling it starts or stops the decay.
            if (IsShowHoldfy)
            {
                if (!timer.Enabled)
                {
                    timer.Enabled = true;
                    timer.Start();
                }
            }
            else
            {
                if (timer.Enabled)
                {
                    timer.Enabled = false;
                    timer.Stop();
                }
            }

            #endregion

            // With the default DecimalOffset of 2, this gives 10^2 = 100 units per tick.
            SmallChange = (int)Math.Pow(10.0, DecimalOffset);
            Rect drawRect = new Rect(0.0, 0.0, this.ActualWidth, this.ActualHeight);

            // Worked example: with a height of 420 and a range of 8400, the scale is 0.05 px per
            // unit. For Value -3000, tempV is 4200 × 0.05 = 210 from the top.
            double tempValue = drawRect.Height / Math.Abs(MaxValue - MinValue);
            double tempV = Math.Abs(Value - MaxValue) * tempValue;

            // Setting HoldValue here goes through the property callback, so it queues one more
            // render.
            if (HoldValue < Value)
                HoldValue = Value;

            double tempHoldV = Math.Abs(HoldValue - MaxValue) * tempValue;

            drawingContext.DrawImage(BackgroundImageSource, drawRect);

            // The cast truncates toward zero, so -3000.7 looks up key -3000.
            int v = (int)Value;
            if (BitmapSourceList != null)
            {
                if (BitmapSourceList.ContainsKey(v))
                {
                    BitmapSource bs = BitmapSourceList[v];
                    // A null entry falls back to VaildImageSource. DownToUp fills from tempV down
                    // to the bottom, with the height clamped at zero, and other orientations fill
                    // from the top down to tempV. Worked example: with tempV 210 and height 420,
                    // these are 210 to 420 and 0 to 210.
                    drawingContext.DrawImage(bs == null ? VaildImageSource : bs,
                            new Rect(drawRect.Left,
                                Orientation == orientation.DownToUp ? tempV : 0.0,
                                this.ActualWidth,
                                Orientation == orientation.DownToUp ? this.ActualHeight - tempV > 0.0 ? this.ActualHeight - tempV : 0.0 : tempV));
                }
            }

            // The line is 1 px across the full width at the hold position. Worked example:
            // HoldValue -2000 is 3200 × 0.05 = 160 px from the top.
            if (IsShowHoldfy)
                drawingContext.DrawLine(new Pen(HoldLineColor, 1.0), new Point(0, tempHoldV), new Point(drawRect.Right, tempHoldV));
        }

        #endregion
    }
}
