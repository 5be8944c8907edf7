/*
 * A custom-drawn toggle cell. OnRender either splits the width into coloured bands, one per flag
 * set among AfcValue, AecValue, AnsValue and AmValue, or fills it with the checked, mouse-over or
 * default colour. It then draws optional centred text, shortened with a dot suffix, and an
 * optional group dot. Most setters redraw only on an actual change, and the public brush fields
 * and MaxValueStringLength take effect at the next render. A left click toggles IsChecked only for
 * admin users and raises CheckedChanged. IsClickChanged is true from the press until release, so
 * it is already true when that event fires from a click.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Controls;
using System.ComponentModel;
using Tiger.bas.NetData;
using System.Globalization;

namespace VelteTor.CustomControl
{
    public class MixerCheckButton : UserControl
    {
        public enum ValueType
        {
            AFC,
            AEC,
            ANS,
            AM
        }

        /// <summary>
        /// Rebuilt on every render. It holds only the flags that are true, so only its keys and its
        /// count matter.
        /// </summary>
        private Dictionary<ValueType, bool> ValueDic = new Dictionary<ValueType, bool>();
        /// <summary>
        /// Records that rendering itself disabled the control. Only a control that was enabled
        /// before the flags appeared is re-enabled, and one disabled by its caller stays disabled.
        /// </summary>
        private bool _disabledByFlags = false;

        public event EventHandler CheckedChanged;
        public bool IsClickChanged = false;
        private bool _isMouseOverBkg = false;
        public bool IsShowGroupColor
        {
            get { return _isShowGroupColor; }
            set
            {
                if (_isShowGroupColor != value)
                {
                    _isShowGroupColor = value;
                    this.InvalidateVisual();
                }
            }
        }

        public bool IsMouseOverBkg
        {
            get { return _isMouseOverBkg; }
            set
            {
                if (_isMouseOverBkg != value)
                {
                    _isMouseOverBkg = value;
                    this.InvalidateVisual();
                }
            }
        }

        private bool _isShowGroupColor = false;
        public int InIndex = 0;
        public int OutIndex = 0;
        private string _Text = string.Empty;
        private bool _IsChekced = false;
        private bool _AnsValue = false;
        private bool _AecValue = false;
        public bool _AfcValue = false;
        private bool _AmValue = false;
        private bool _IsShowText = true;

        /// <summary>
        /// The colours are parsed from hex strings once, per instance.
        /// </summary>
        public System.Windows.Media.SolidColorBrush AfcColor = new System.Windows.Media.SolidColorBrush(
            (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#0BEACE"));

        public System.Windows.Media.SolidColorBrush AecColor = new System.Windows.Media.SolidColorBrush(
            (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#FF8080"));

        public System.Windows.Media.SolidColorBrush AnsColor = new System.Windows.Media.SolidColorBrush(
            (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#A2EF7D"));

        public System.Windows.Media.SolidColorBrush AmColor = new System.Windows.Media.SolidColorBrush(
            (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#E7D990"));

        public System.Windows.Media.SolidColorBrush DefaultColor = Brushes.White;
        public System.Windows.Media.SolidColorBrush MouseOverColor = Brushes.Silver;
        public System.Windows.Media.SolidColorBrush CheckedColor = Brushes.SeaGreen;
        public System.Windows.Media.SolidColorBrush TextColor = Brushes.Black;
        private System.Windows.Media.SolidColorBrush _GroupColor = Brushes.Transparent;
        /// <summary>
        /// Also fixes the dot's x position, at radius + 2 px from the left edge.
        /// </summary>
        public double GroupEllipseRadius = 5;
        public bool IsAddDotToMaxString = true;
        private int _maxValueLength = 10;

        public MixerCheckButton()
        {
            this.IsEnabledChanged += new DependencyPropertyChangedEventHandler(MixerCheckButton_IsEnabledChanged);
        }

        void MixerCheckButton_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            this.InvalidateVisual();
        }

        private Rect MyRect { get; set; }
        public Rect LocationRect { get; set; }
        public string Text
        {
            get
            {
                return _Text;
            }
            set
            {
                if (_Text != value)
                {
                    _Text = value;
                    this.InvalidateVisual();
                }
            }
        }
        /// <summary>
        /// CheckedChanged is raised with null event args after the redraw is requested, and only
        /// when the value really changes.
        /// </summary>
        public bool IsChecked
        {
            get { return _IsChekced; }
            set
            {
                if (_IsChekced != value)
                {
                    _IsChekced = value;
                    this.InvalidateVisual();
                    if (CheckedChanged != null)
                        CheckedChanged(this, null);
                }
            }
        }
        public bool AnsValue
        {
            get { return _AnsValue; }
            set
            {
                if (_AnsValue != value)
                {
                    _AnsValue = value;
                    this.InvalidateVisual();
                }
            }
        }
        public bool AecValue
        {
            get { return _AecValue; }
            set
            {
                if (_AecValue != value)
                {
                    _AecValue = value;
                    this.InvalidateVisual();
                }
            }
        }

        public bool AfcValue
        {
            get { return _AfcValue; }
            set
            {
                if (_AfcValue != value)
                {
                    _AfcValue = value;
                    this.InvalidateVisual();
                }
            }
        }

        public bool AmValue
        {
            get { return _AmValue; }
            set
            {
                if (_AmValue != value)
                {
                    _AmValue = value;
                    this.InvalidateVisual();
                }
            }
        }

        public NotifyValue<bool> Value { get; set; }
        public bool IsShowText
        {
            get { return _IsShowText; }
            set
            {
                if (_IsShowText != value)
                {
                    _IsShowText = value;
                    this.InvalidateVisual();
                }
            }
        }
        public System.Windows.Media.SolidColorBrush GroupColor
        {
            get { return _GroupColor; }
            set
            {
                if (_GroupColor != value)
                {
                    _GroupColor = value;
                    this.InvalidateVisual();
                }
            }
        }

        #region Method
        /// <summary>
        /// Redraws on any change reported by whatever this handler is attached to.
        /// </summary>
        void Value_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.InvalidateVisual();
        }


        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            // The bands are rebuilt from the current flags so that cleared flags drop out.
            ValueDic.Clear();
            if (AfcValue)
                ValueDic.Add(ValueType.AFC, AfcValue);
            if (AecValue)
                ValueDic.Add(ValueType.AEC, AecValue);
            if (AnsValue)
                ValueDic.Add(ValueType.ANS, AnsValue);
            if (AmValue)
                ValueDic.Add(ValueType.AM, AmValue);

            MyRect = new Rect(0, 0, this.ActualWidth, this.ActualHeight);
            if (ValueDic.Count > 0)
            {
                // While any flag is shown, rendering disables the control, which turns off the
                // mouse-over colour; it is enabled again when the flags clear.
                if (this.IsEnabled)
                    _disabledByFlags = true;
                // The first time this changes IsEnabled, IsEnabledChanged triggers one more
                // render. That render sees IsEnabled already false, so it does not repeat.
                this.IsEnabled = false;

                Point startPoint = new Point(MyRect.Left, MyRect.Top);
                // Worked example: with a width of 80 and AFC and ANS set, there are two bands of
                // 40, laid out in the order ValueDic.Keys yields them. Flags that are not set keep
                // zero width and are skipped below.
                double tempW = MyRect.Width / ValueDic.Count;

                Rect afcRect = new Rect(MyRect.Left, MyRect.Top, 0, 0);
                Rect aecRect = new Rect(MyRect.Left, MyRect.Top, 0, 0);
                Rect ansRect = new Rect(MyRect.Left, MyRect.Top, 0, 0);
                Rect amRect = new Rect(MyRect.Left, MyRect.Top, 0, 0);

                foreach (ValueType v in ValueDic.Keys)
                {
                    if (v.Equals(ValueType.AFC))
                        afcRect = new Rect(startPoint.X, MyRect.Top, tempW, MyRect.Height);
                    else if (v.Equals(ValueType.AEC))
                        aecRect = new Rect(startPoint.X, MyRect.Top, tempW, MyRect.Height);
                    else if (v.Equals(ValueType.ANS))
                        ansRect = new Rect(startPoint.X, MyRect.Top, tempW, MyRect.Height);
                    else if (v.Equals(ValueType.AM))
                        amRect = new Rect(startPoint.X, MyRect.Top, tempW, MyRect.Height);

                    startPoint.X += tempW;

                }

                if (afcRect.Width > 0) drawingContext.DrawRectangle(AfcColor, new Pen(Brushes.Transparent, 0.0), afcRect);
                if (aecRect.Width > 0) drawingContext.DrawRectangle(AecColor, new Pen(Brushes.Transparent, 0.0), aecRect);
                if (ansRect.Width > 0) drawingContext.DrawRectangle(AnsColor, new Pen(Brushes.Transparent, 0.0), ansRect);
                if (amRect.Width > 0) drawingContext.DrawRectangle(AmColor, new Pen(Brushes.Transparent, 0.0), amRect);
            }
            else
            {
                // Re-enables only when the flags were what disabled the control.
                if (_disabledByFlags)
                {
                    _disabledByFlags = false;
                    this.IsEnabled = true;
                }
                if (IsChecked)
                    drawingContext.DrawRectangle(CheckedColor,
                    new Pen(Brushes.Transparent, 0.0), MyRect);
                else
                    drawingContext.DrawRectangle(IsMouseOverBkg ? (this.IsEnabled ? MouseOverColor : DefaultColor) : DefaultColor,
                        new Pen(Brushes.Transparent, 0.0), MyRect);
            }

            if (IsShowText)
            {
                // str is the result of BaseView.GetMaxLengthString for Text and
                // MaxValueStringLength.
                string str = VelteTor.View.BaseView.GetMaxLengthString(Text, MaxValueStringLength);

                // The check uses lengths only, so any Text over five characters gets the suffix
                // whenever str has at least five. A trailing character above code 127 drops one
                // character, and anything else drops three. Worked example: "Channel12" ends in
                // '2' (50), so it becomes "Channel··".
                if (str.Length >= 5 && Text.Length > 5 && IsAddDotToMaxString)
                {
                    char lastChar = str[str.Length - 1];
                    int sp = lastChar;
                    str = str.Substring(0, str.Length - (sp > 127 ? 1 : 3));
                    str += "··";
                }

                FormattedText ft = DrawText(str);

                // Centres the text. Worked example: 60-wide text in an 80-wide cell starts at x
                // 10.
                drawingContext.DrawText(ft, new Point(MyRect.X + ((MyRect.Width - ft.Width) / 2), MyRect.Top + (MyRect.Height - ft.Height)/2));
            }

            if (IsShowGroupColor)
            {
                // The dot's centre y is (height - radius) / 2. Worked example: a height of 30 and
                // a radius of 5 put it at 12.5.
                drawingContext.DrawEllipse(GroupColor, new Pen(GroupColor, 0.0), new Point(GroupEllipseRadius + 2, (ActualHeight - GroupEllipseRadius) / 2), GroupEllipseRadius, GroupEllipseRadius);
            }
        }

        /// <summary>
        /// The setter does not redraw, so a new length shows at the next render.
        /// </summary>
        public int MaxValueStringLength
        {
            get
            {
                return _maxValueLength;
            }
            set
            {
                if (_maxValueLength != value)
                    _maxValueLength = value;
            }
        }

        /// <summary>
        /// The base handler is not called. For non-admin users, nothing changes and nothing is
        /// raised.
        /// </summary>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            if (!View.BaseView.IsAdminUserType)
                return;

            IsClickChanged = true;
            IsChecked = !IsChecked;
        }

        /// <summary>
        /// Always cleared on release, even when the press was ignored.
        /// </summary>
        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            IsClickChanged = false;
        }

        /// <summary>
        /// Uses a fixed en-us culture, the default font family, the control's FontSize and
        /// TextColor.
        /// </summary>
        public FormattedText DrawText(string s)
        {
            FormattedText ft = new FormattedText(
                 s,
                 new CultureInfo("en-us"),
                 FlowDirection.LeftToRight,
                 new Typeface(new System.Windows.Media.FontFamily(), FontStyles.Normal, FontWeights.Normal, new FontStretch()),
                 FontSize,
                 TextColor);
            return ft;
        }

        #endregion
    }
}
