/*
 * Shows a level bar: each change to Value moves the grid_bkg element's margin by Value's position
 * between MinValue and MaxValue, with the direction set by Orientation. MaxValue, MinValue and
 * Orientation are plain fields, so changing them does nothing until the next Value change. The two
 * image properties write straight into the img_bkg and img_valid brushes. GetVaildImg is a
 * separate route that crops MyBitmapImageMode to the filled share, and it returns null until that
 * bitmap is set.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace VelteTor.CustomControl
{
    /// <summary>
    /// LeverDisplay.xaml 的交互逻辑
    /// </summary>
    public partial class LeverDisplay : UserControl
    {
        /// <summary>
        /// Picks which edge the filled part grows from.
        /// </summary>
        public enum orientation
        {
            DownToUp,
            UpToDown,
        }

        #region Attr

        private ImageSource _BackgroundImageSource;
        private ImageSource _VaildImageSource;

        /// <summary>
        /// The defaults span 8400 units, and Value starts at the minimum.
        /// </summary>
        private double _MaxValue = 1200;
        private double _MinValue = -7200;
        private double _Value = -7200;
        private orientation _orientation = orientation.DownToUp;

        #endregion

        #region Constructor
        public LeverDisplay()
        {
            InitializeComponent();
        }
        #endregion

        #region Dependeny Property

        public double MaxValue
        {
            get { return _MaxValue; }
            set
            {
                if (_MaxValue != value)
                {
                    _MaxValue = value;
                }
            }

        }

        public double MinValue
        {
            get { return _MinValue; }
            set
            {
                if (_MinValue != value)
                {
                    _MinValue = value;
                }
            }
        }

        public double Value
        {
            get { return _Value; }
            set
            {
                if (_Value != value)
                {
                    _Value = value;
                    // The margin is computed later on the dispatcher, with whatever ActualHeight
                    // and Value hold at that moment. Several quick sets each queue a callback, and
                    // all of them use the newest Value.
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // Worked example: with a height of 420 and the default range of 8400,
                        // tempOne is 0.05 px per unit. For Value -3000, tempTwo is 4200 × 0.05 =
                        // 210. UpToDown then gives a top margin of 210, and DownToUp gives a
                        // bottom margin of 420 - 210 = 210.
                        double tempOne = ActualHeight / Math.Abs(MaxValue - MinValue);
                        double tempTwo = Math.Abs(Value - MaxValue) * tempOne;
                        if (Orientation == orientation.UpToDown)
                            grid_bkg.Margin = new Thickness(0, tempTwo, 0, 0);
                        else
                            grid_bkg.Margin = new Thickness(0, 0, 0, ActualHeight - tempTwo);

                    }));
                }
            }
        }

        public orientation Orientation
        {
            get { return _orientation; }
            set
            {
                if (_orientation != value)
                {
                    _orientation = value;
                }
            }
        }

        public ImageSource BackgroundImageSource
        {
            get { return _BackgroundImageSource; }
            set
            {
                if (_BackgroundImageSource != value)
                {
                    _BackgroundImageSource = value;
                    img_bkg.ImageSource = value;
                }
            }
        }

        public ImageSource VaildImageSource
        {
            get { return _VaildImageSource; }
            set
            {
                if (_VaildImageSource != value)
                {
                    _VaildImageSource = value;
                    img_valid.ImageSource = value;
                }
            }
        }

        #endregion

        #region Item Property and Metnod
        
        /// <summary>
        /// new Uri(string) needs an absolute URI here, otherwise it throws.
        /// </summary>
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
        /// The position is measured from MinValue here but from MaxValue in the Value setter.
        /// Worked example: with a PixelHeight of 840, 0.1 px per unit and Value -3000, tempTwo is
        /// 420. DownToUp crops y 420 to 840, and UpToDown crops y 0 to 420.
        /// </summary>
        private BitmapSource GetVaildImg()
        {
            if (MyBitmapImageMode != null)
            {
                double tempValue = Math.Abs(MaxValue - MinValue);
                double tempOne = MyBitmapImageMode.PixelHeight / tempValue;
                double tempTwo = Math.Abs(Value - MinValue) * tempOne;

                int y = Orientation == orientation.DownToUp ? (int)(MyBitmapImageMode.PixelHeight - tempTwo) : 0;
                int h = Orientation == orientation.DownToUp ? (int)tempTwo : (int)(MyBitmapImageMode.PixelHeight - tempTwo);

                // y is clamped to zero or more, and the height to the range 0 to PixelHeight.
                return new CroppedBitmap(MyBitmapImageMode,new Int32Rect(0,y > 0 ? y : 0,MyBitmapImageMode.PixelWidth,  h > MyBitmapImageMode.PixelHeight ? MyBitmapImageMode.PixelHeight :h <= 0 ? 0 : h));
            }
            else
                return null;
        }

        #endregion
    }
}
