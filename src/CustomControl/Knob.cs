/*
 * Turns a WPF Slider into a rotary knob: vertical mouse drags and typed numbers change Value, and
 * every change of Value, Minimum or Maximum recomputes angle properties that the control template
 * can bind to draw the level arc and the pointer. A press records the pointer and captures the
 * mouse. Moves at least 50 ms apart turn the vertical distance into a value step that is rounded
 * to DecimalOffset digits and clamped to the range. Typed characters collect in InputText and
 * appear in a tip. Return parses and applies them, while a new press or losing focus discards
 * them.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace VelteTor.CustomControl
{
    public class Knob : Slider
    {

        #region 顶部notify text
        /// <summary>
        /// TipHeight and InputTextMargin are written only by InputTextVisibilityChanged, which sets
        /// them to 0 and a zero margin when the tip is not shown, and to 25 and a -30 top margin
        /// when it is, for the template to size and place the typed-text tip.
        /// </summary>
        public static readonly DependencyProperty TipHeightProperty = DependencyProperty.Register("TipHeight", typeof(double), typeof(Knob), new PropertyMetadata(0.0));

        public static readonly DependencyProperty InputTextMarginProperty = DependencyProperty.Register("InputTextMargin", typeof(Thickness), typeof(Knob), new PropertyMetadata(new Thickness(0.0)));


        /// <summary>
        /// Static change callback registered on InputTextVisibilityProperty; it forwards to the
        /// instance overload so the tip layout values follow the visibility.
        /// </summary>
        private static void InputTextVisibilityChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Knob obj = d as Knob;
            obj.InputTextVisibilityChanged();
        }


        private void InputTextVisibilityChanged()
        {
            // Hidden and Collapsed are treated alike, so either one zeroes the tip height and
            // margin.
            if (InputTextVisibility == Visibility.Collapsed || InputTextVisibility == Visibility.Hidden)
            {
                TipHeight = 0;
                InputTextMargin = new Thickness(0.0);
            }
            else
            {
                TipHeight = 25;
                InputTextMargin = new Thickness(0.0, -30.0, 0.0, 0.0);
            }
        }

        public double TipHeight
        {
            get { return (double)GetValue(TipHeightProperty); }
            set { SetValue(TipHeightProperty, value); }
        }

        public Thickness InputTextMargin
        {
            get { return (Thickness)GetValue(InputTextMarginProperty); }
            set { SetValue(InputTextMarginProperty, value); }
        }
        #endregion


        #region 旋钮自定义公共属性


        public static readonly DependencyProperty AccentProperty = DependencyProperty.Register("Accent", typeof(Brush), typeof(Knob), new PropertyMetadata(Brushes.Green));

        public static readonly DependencyProperty BackgroundBrushProperty = DependencyProperty.Register("BackgroundBrush", typeof(Brush), typeof(Knob), new PropertyMetadata(Brushes.LightGray));

        public static readonly DependencyProperty BackImageProperty = DependencyProperty.Register("BackImage", typeof(ImageSource), typeof(Knob), new PropertyMetadata(null));

        public static readonly DependencyProperty BaseImageProperty = DependencyProperty.Register("BaseImage", typeof(ImageSource), typeof(Knob), new PropertyMetadata(null));

        public static readonly DependencyProperty DefaultProperty = DependencyProperty.Register("Default", typeof(double), typeof(Knob), new PropertyMetadata(100.0));

        /// <summary>
        /// StartAngle (default -150) and EndAngle (default 150) bound the 300-unit sweep onto which
        /// UpdateUi maps the Minimum..Maximum range.
        /// </summary>
        public static readonly DependencyProperty EndAngleProperty = DependencyProperty.Register("EndAngle", typeof(double), typeof(Knob), new PropertyMetadata(150.0));

        /// <summary>
        /// LevelEndAngle and the two pointer angles are outputs: UpdateUi overwrites them on Loaded
        /// and after each Value, Minimum or Maximum change, so these defaults apply only before the
        /// first update.
        /// </summary>
        public static readonly DependencyProperty LevelEndAngleProperty = DependencyProperty.Register("LevelEndAngle", typeof(double), typeof(Knob), new PropertyMetadata(10.0));

        public static readonly DependencyProperty PointerEndAngleProperty = DependencyProperty.Register("PointerEndAngle", typeof(double), typeof(Knob), new PropertyMetadata(13.0));

        public static readonly DependencyProperty PointerStartAngleProperty = DependencyProperty.Register("PointerStartAngle", typeof(double), typeof(Knob), new PropertyMetadata(7.0));

        public static readonly DependencyProperty StartAngleProperty = DependencyProperty.Register("StartAngle", typeof(double), typeof(Knob), new PropertyMetadata(-150.0));

        public static readonly DependencyProperty TitleFontProperty = DependencyProperty.Register("TitleFont", typeof(FontFamily), typeof(Knob));

        public static readonly DependencyProperty TitleFontSizeProperty = DependencyProperty.Register("TitleFontSize", typeof(double), typeof(Knob), new PropertyMetadata(0.0));

        public static readonly DependencyProperty TitleForegroundProperty = DependencyProperty.Register("TitleForeground", typeof(Brush), typeof(Knob), new PropertyMetadata(Brushes.Black));

        public static readonly DependencyProperty TitleStyleProperty = DependencyProperty.Register("TitleStyle", typeof(Style), typeof(Knob));

        public static readonly DependencyProperty TitleVisibilityProperty = DependencyProperty.Register("TitleVisibility", typeof(Visibility), typeof(Knob), new PropertyMetadata(Visibility.Visible));

        public static readonly DependencyProperty TurnImageProperty = DependencyProperty.Register("TurnImage", typeof(ImageSource), typeof(Knob), new PropertyMetadata(null));

        /// <summary>
        /// A change of TurnKnobForeground forces a redraw through
        /// TurnKnobForegroundPropertyChanged.
        /// </summary>
        public static readonly DependencyProperty TurnKnobForegroundProperty = DependencyProperty.Register("TurnKnobForeground", typeof(Brush), typeof(Knob), new PropertyMetadata(Brushes.Green, TurnKnobForegroundPropertyChanged));



        /// <summary>
        /// The default is "0". After every value change, SetValueString replaces it with Value's
        /// default text.
        /// </summary>
        public static readonly DependencyProperty StringFormatProperty = DependencyProperty.Register("StringFormat", typeof(string), typeof(Knob), new PropertyMetadata("0"));

        public static readonly DependencyProperty InputTextProperty = DependencyProperty.Register("InputText", typeof(string), typeof(Knob), new PropertyMetadata(string.Empty));

        /// <summary>
        /// Starts Collapsed. Its change callback keeps TipHeight and InputTextMargin in step with
        /// it.
        /// </summary>
        public static readonly DependencyProperty InputTextVisibilityProperty = DependencyProperty.Register("InputTextVisibility", typeof(Visibility), typeof(Knob), new PropertyMetadata(Visibility.Collapsed, new PropertyChangedCallback(InputTextVisibilityChanged)));

        /// <summary>
        /// Set on press and cleared on release or lost focus; OnMouseMove changes Value only while
        /// it is true.
        /// </summary>
        private bool _isMouseDown;
        /// <summary>
        /// Pointer position at the press or at the last accepted move.
        /// </summary>
        private Point _previousMousePosition;

        /// <summary>
        /// Whole-pixel pointer coordinates at the press and after each accepted move; the vertical
        /// distance from _lastY is what drives the drag step.
        /// </summary>
        private int _lastX, _lastY;
        /// <summary>
        /// Time of the last accepted move in DateTime ticks (100 ns each). Starting at 0 lets the
        /// first move always pass the 50 ms throttle.
        /// </summary>
        private long _lastTime = 0;


        /// <summary>
        /// Overriding DefaultStyleKey makes WPF look up a style keyed by the Knob type rather than
        /// using Slider's style.
        /// </summary>
        static Knob()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Knob), new FrameworkPropertyMetadata(typeof(Knob)));
        }

        /// <summary>
        /// All event wiring and the initial visual defaults happen in RegisterEvent.
        /// </summary>
        public Knob()
        {
            RegisterEvent();
        }

        public string StringFormat
        {
            get { return (string)GetValue(StringFormatProperty); }
            set { SetValue(StringFormatProperty, value); }
        }
        public Brush Accent
        {
            get { return (Brush)GetValue(AccentProperty); }
            set { SetValue(AccentProperty, value); }
        }
        public Brush BackgroundBrush
        {
            get { return (Brush)GetValue(BackgroundBrushProperty); }
            set { SetValue(BackgroundBrushProperty, value); }
        }

        public ImageSource BackImage
        {
            get { return (ImageSource)GetValue(BackImageProperty); }
            set { SetValue(BackImageProperty, value); }
        }

        public ImageSource BaseImage
        {
            get { return (ImageSource)GetValue(BaseImageProperty); }
            set { SetValue(BaseImageProperty, value); }
        }

        /// <summary>
        /// DecimalOffset (default 1) is the number of decimal digits kept when dragged or typed
        /// values are rounded. Through its callback it also sets TickFrequency to
        /// 10^-DecimalOffset; for example, 2 gives 0.01.
        /// </summary>
        public static readonly DependencyProperty DecimalOffsetProperty = DependencyProperty.Register("DecimalOffset", typeof(int), typeof(Knob), new PropertyMetadata(1, DecimalOffsetChanged));

        public int DecimalOffset
        {
            get { return (int)GetValue(DecimalOffsetProperty); }
            set { SetValue(DecimalOffsetProperty, value); }
        }

        /// <summary>
        /// Change callback for DecimalOffset; it recomputes TickFrequency for the new digit count.
        /// </summary>
        private static void DecimalOffsetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Knob obj = d as Knob;
            obj.UpdateTickFrequency();
        }

        public double Default
        {
            get { return (double)GetValue(DefaultProperty); }
            set { SetValue(DefaultProperty, value); }
        }

        public double EndAngle
        {
            get { return (double)GetValue(EndAngleProperty); }
            set { SetValue(EndAngleProperty, value); }
        }

        public double LevelEndAngle
        {
            get { return (double)GetValue(LevelEndAngleProperty); }
            set { SetValue(LevelEndAngleProperty, value); }
        }

        public double PointerEndAngle
        {
            get { return (double)GetValue(PointerEndAngleProperty); }
            set { SetValue(PointerEndAngleProperty, value); }
        }

        public double PointerStartAngle
        {
            get { return (double)GetValue(PointerStartAngleProperty); }
            set { SetValue(PointerStartAngleProperty, value); }
        }

        public double StartAngle
        {
            get { return (double)GetValue(StartAngleProperty); }
            set { SetValue(StartAngleProperty, value); }
        }


        public FontFamily TitleFont
        {
            get { return (FontFamily)GetValue(TitleFontProperty); }
            set { SetValue(TitleFontProperty, value); }
        }

        public double TitleFontSize
        {
            get { return (double)GetValue(TitleFontSizeProperty); }
            set { SetValue(TitleFontSizeProperty, value); }
        }

        public Brush TitleForeground
        {
            get { return (Brush)GetValue(TitleForegroundProperty); }
            set { SetValue(TitleForegroundProperty, value); }
        }

        public Style TitleStyle
        {
            get { return (Style)GetValue(TitleStyleProperty); }
            set { SetValue(TitleStyleProperty, value); }
        }

        public Visibility TitleVisibility
        {
            get { return (Visibility)GetValue(TitleVisibilityProperty); }
            set { SetValue(TitleVisibilityProperty, value); }
        }

        public BitmapImage TurnImage
        {
            get { return (BitmapImage)GetValue(TurnImageProperty); }
            set { SetValue(TurnImageProperty, value); }
        }

        public Brush TurnKnobForeground
        {
            get { return (Brush)GetValue(TurnKnobForegroundProperty); }
            set { SetValue(TurnKnobForegroundProperty, value); }
        }

        public string InputText
        {
            get { return (string)GetValue(InputTextProperty); }
            set { SetValue(InputTextProperty, value); }
        }

        public Visibility InputTextVisibility
        {
            get { return (Visibility)GetValue(InputTextVisibilityProperty); }
            set { SetValue(InputTextVisibilityProperty, value); }
        }
        #endregion


        private void SetValueString()
        {
            StringFormat = Value.ToString();
        }

        /// <summary>
        /// A range change must refresh both TickFrequency and the angles, because UpdateUi scales
        /// by Maximum - Minimum.
        /// </summary>
        protected override void OnMaximumChanged(double oldMaximum, double newMaximum)
        {
            base.OnMaximumChanged(oldMaximum, newMaximum);
            UpdateTickFrequency();
            UpdateUi();
        }

        protected override void OnMinimumChanged(double oldMinimum, double newMinimum)
        {
            base.OnMinimumChanged(oldMinimum, newMinimum);
            UpdateTickFrequency();
            UpdateUi();
        }

        /// <summary>
        /// Leaves TickFrequency unchanged when the range is empty or inverted. Otherwise the
        /// frequency depends only on DecimalOffset, not on the range size; for example,
        /// DecimalOffset 1 gives 0.1.
        /// </summary>
        private void UpdateTickFrequency()
        {
            double range = Maximum - Minimum;
            if (range <= 0) return;
            TickFrequency = Math.Pow(10, -DecimalOffset);
        }

        /// <summary>
        /// Redraws when a property with one of these names changes. The match is by name string, so
        /// any property carrying one of these names triggers it.
        /// </summary>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property.Name == "VerticalContentAlignment"
                || e.Property.Name == "HorizontalContentAlignment"
                || e.Property.Name == "Background"
                || e.Property.Name == "MaxValue"
                || e.Property.Name == "MinValue")
                InvalidateVisual();
        }

        private static void TurnKnobForegroundPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Knob knob = (Knob)d;
            knob.InvalidateVisual();
        }

        /// <summary>
        /// Computes the angles once the control is loaded, from whatever Value, Minimum and Maximum
        /// are set by then.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            UpdateUi();
        }

        /// <summary>
        /// A press starts a drag: it discards any typed text, hides the tip and captures the mouse,
        /// so that moves and the release still arrive after the pointer leaves the knob.
        /// </summary>
        private void OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            _lastX = (int)e.GetPosition(this).X;
            _lastY = (int)e.GetPosition(this).Y;
            _isMouseDown = true;
            InputText = string.Empty;
            InputTextVisibility = Visibility.Collapsed;
            (sender as Knob).CaptureMouse();
            _previousMousePosition = e.GetPosition((Knob)sender);
        }
        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            e.Handled = true;
            // Milliseconds since the last accepted move (ticks divided by 10000). Moves within 50
            // ms are ignored, which limits value updates to roughly 20 per second.
            var curTimestamp = (DateTime.Now.Ticks - _lastTime) / 10000;
            if (_isMouseDown && curTimestamp > 50 && e.LeftButton == MouseButtonState.Pressed)
            {
                Point currentMousePosition = e.GetPosition((Knob)sender);
                double offset = _previousMousePosition.Y - currentMousePosition.Y;
                _previousMousePosition = currentMousePosition;

                // Only the vertical distance y since the last accepted move feeds the step;
                // dragging upward (negative y) raises the value.
                var x = e.GetPosition(this).X - _lastX;
                var y = e.GetPosition(this).Y - _lastY;
                double stepValue = GetMoveValue(y);

                // Rounds first and then clamps. For example, Value 5.0 with a step of 1.234 and
                // DecimalOffset 1 gives 6.2; results at or past a bound snap to that bound.
                var tempValue = Math.Round(Value + stepValue, DecimalOffset);
                if (tempValue >= Maximum)
                {
                    Value = Maximum;
                }
                else if (tempValue <= Minimum)
                {
                    Value = Minimum;
                }
                else
                {
                    Value = tempValue;
                }

                // The reference point moves only on accepted moves, so motion during ignored
                // events adds to the next step instead of being lost.
                _lastX = (int)e.GetPosition(this).X;
                _lastY = (int)e.GetPosition(this).Y;
                _lastTime = DateTime.Now.Ticks;
            }

        }
        /// <summary>
        /// Releasing ends the drag and gives up the mouse capture taken on press.
        /// </summary>
        private void OnMouseUp(object sender, MouseButtonEventArgs e)
        {
            _isMouseDown = false;
            (sender as Knob).ReleaseMouseCapture();
        }

        private void OnMouseWheel(object sender, MouseWheelEventArgs e)
        {

        }

        /// <summary>
        /// Converts a vertical pixel distance into a value change, where dragging twice the
        /// rendered width sweeps the whole range. For example, range 100 and width 50 give step
        /// 100; y = -20 gives _a = -0.2, which returns +20. The sign is flipped so upward movement
        /// increases the value. It returns 0 for an empty or inverted range.
        /// </summary>
        private double GetMoveValue(double my)
        {
            double range = Maximum - Minimum;
            if (range <= 0) return 0;
            double step = 2 * ActualWidth;
            double _a = my / step;
            return -(_a * range);
        }

        /// <summary>
        /// Two-axis form: moving right or up raises the value, with twice the Width property as the
        /// full-range distance.
        /// </summary>
        private double GetMoveValue(double mx, double my)
        {
            double range = Maximum - Minimum;
            if (range <= 0) return 0;
            double step = 2 * Width;
            double _a = (my / step) - (mx / step);
            return -(_a * range);
        }

        /// <summary>
        /// Replaces several registered defaults with transparent brushes and a collapsed title. It
        /// subscribes both the tunneling Preview and the bubbling forms of mouse-down, mouse-up and
        /// key-down.
        /// </summary>
        private void RegisterEvent()
        {
            Accent = Brushes.Transparent;
            BackgroundBrush = Brushes.Transparent;
            Background = Brushes.Transparent;
            TitleVisibility = Visibility.Collapsed;
            PreviewMouseDown += OnMouseDown;
            MouseDown += OnMouseDown;
            KeyDown += TurnKnob_KeyDown;
            PreviewKeyDown += TurnKnob_KeyDown;
            MouseMove += OnMouseMove;
            MouseUp += OnMouseUp;
            PreviewMouseUp += OnMouseUp;
            MouseWheel += OnMouseWheel;
            ValueChanged += Knob_ValueChanged;
            Loaded += OnLoaded;
            LostFocus += TurnKnob_LostFocus;
            // Called here because the DecimalOffset default never raises its change callback, so
            // TickFrequency would otherwise stay unset until DecimalOffset is assigned.
            UpdateTickFrequency();
        }

        /// <summary>
        /// Losing focus ends any drag and discards partly typed input.
        /// </summary>
        private void TurnKnob_LostFocus(object sender, RoutedEventArgs e)
        {
            _isMouseDown = false;
            InputText = string.Empty;
            InputTextVisibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Return commits the typed text: double.TryParse with the current culture, rounding to
        /// DecimalOffset digits, then clamping. Unparsable or empty text leaves Value unchanged.
        /// The tip is cleared either way, and other keys are ignored here.
        /// </summary>
        private void TurnKnob_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                double tmpVal;
                if (double.TryParse(InputText, out tmpVal))
                {
                    var tempValue = Math.Round(tmpVal, DecimalOffset);
                    if (tempValue >= Maximum)
                    {
                        Value = Maximum;
                    }
                    else if (tempValue <= Minimum)
                    {
                        Value = Minimum;
                    }
                    else
                    {
                        Value = tempValue;
                    }
                }
                InputText = string.Empty;
                InputTextVisibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Builds InputText from text input: a backspace character removes the last character, and
        /// any other non-control text is appended and shows the tip. For example, typing 1, 2, ., 5
        /// and then Return sets 12.5 if it is in range. A backspace on empty text reaches the
        /// second branch, where it counts as a control character and is ignored.
        /// </summary>
        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            base.OnPreviewTextInput(e);

            if (e.Text == "\b" && InputText.Length > 0)
            {
                InputText = InputText.Substring(0, InputText.Length - 1);
                return;
            }
            else if (e.Text.Length > 0 && !char.IsControl(e.Text[0]))
            {
                InputText += e.Text;
                if (InputTextVisibility == Visibility.Collapsed) InputTextVisibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Runs after every Value change, whatever its source, to keep the angles and StringFormat
        /// current.
        /// </summary>
        private void Knob_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            UpdateUi();
            SetValueString();
        }

        /// <summary>
        /// Maps Value linearly into StartAngle..EndAngle. With the defaults -150..150, Minimum 0,
        /// Maximum 10 and Value 2.5: 300 / 10 * 2.5 - 150 = -75. The pointer then spans 3 units on
        /// each side of the level end.
        /// </summary>
        private void UpdateUi()
        {
            var levelEndAngle = ((EndAngle - StartAngle) / (Maximum - Minimum) * (Value - Minimum) + StartAngle);
            LevelEndAngle = levelEndAngle;
            PointerStartAngle = levelEndAngle - 3;
            PointerEndAngle = levelEndAngle + 3;
        }

    }
}
