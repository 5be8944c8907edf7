/*
 * A CheckBox styled as a two-state button whose text and background come from CheckedText,
 * UnCheckedText, CheckedColor and UnCheckedColor. ValueIsInvert can swap that mapping, and the
 * control grays out when disabled. Check, uncheck and enable changes, and every render, run
 * EnableaAndCheckChanged to restyle. Check changes also copy IsChecked into the bound
 * NotifyValue<bool>. Changing any of the four dependency properties invalidates the visual, which
 * leads back to OnRender, and mouse presses are swallowed for non-admin users.
 */
using System.Windows;
using System.Windows.Input;
using VelteTor.View;
using System.Windows.Media;
using Tiger.bas.NetData;

namespace VelteTor.CustomControl
{
    public class CheckedButton : System.Windows.Controls.CheckBox
    {
        
        public CheckedButton()
        {
            // Checked and Unchecked share one handler, so any state change both restyles and
            // writes to _Value.
            this.Checked += CheckedButton_Checked;
            this.Unchecked += CheckedButton_Checked;
            this.IsEnabledChanged += CheckedButton_IsEnabledChanged;
             this.PreviewMouseDown += CheckedButton_PreviewMouseDown;
        }

         /// <summary>
         /// Marking the tunnelling press handled for non-admin users keeps it from reaching the
         /// toggle logic; for admins the handler changes nothing.
         /// </summary>
         void CheckedButton_PreviewMouseDown(object sender, MouseButtonEventArgs e)
         {
             if (!BaseView.IsAdminUserType)
             {
                 e.Handled = true;
             }
         }
        /// <summary>
        /// 值是否反转
        /// </summary>
        bool _ValueIsInvert = false;
        /// <summary>
        /// 状态和通知值绑定对象
        /// </summary>
        public NotifyValue<bool> _Value;//不能用NotifyProperty

        public bool ValueIsInvert
        {
            // EnableaAndCheckChanged reads the stored flag again and reapplies the look on the
            // next check, enable or render pass.
            set
            {
                _ValueIsInvert = value;
                this.Content = !(bool)IsChecked ? CheckedText : UnCheckedText;
                this.Background = !(bool)IsChecked ? CheckedColor : UnCheckedColor;
            }
            get
            {
                return _ValueIsInvert;
            }
        }
        /// <summary>
        /// 设置颜色样式
        /// </summary>
        void EnableaAndCheckChanged()
        {
            // When enabled and not inverted, checked shows CheckedText on CheckedColor and
            // unchecked shows UnCheckedText on UnCheckedColor. ValueIsInvert swaps both, so
            // inverted and checked gives UnCheckedText on UnCheckedColor. When disabled the text
            // choice stays the same but the background is always gray. Each (bool)IsChecked cast
            // needs a non-null state, so an indeterminate check throws.
            if (IsEnabled)
            {
                if (!ValueIsInvert)
                {

                    this.Content = (bool)IsChecked ? CheckedText : UnCheckedText;
                    this.Background = (bool)IsChecked ? CheckedColor : UnCheckedColor;
                }
                else
                {
                    this.Content = !(bool)IsChecked ? CheckedText : UnCheckedText;
                    this.Background = !(bool)IsChecked ? CheckedColor : UnCheckedColor;
                }
            }
            else
            {
                if (!ValueIsInvert)
                {
                    this.Content = (bool)IsChecked ? CheckedText : UnCheckedText;
                    this.Background = Brushes.Gray;
                }
                else
                {
                    this.Content = !(bool)IsChecked ? CheckedText : UnCheckedText;
                    this.Background = Brushes.Gray;
                }
            }
        }
        /// <summary>
        /// 是否可用变化事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void CheckedButton_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            EnableaAndCheckChanged();
        }
        /// <summary>
        /// 改变值
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void CheckedButton_Checked(object sender, RoutedEventArgs e)
        {
            EnableaAndCheckChanged();
            // Runs after restyling and is skipped when no NotifyValue is bound, so the control
            // still toggles visually without one.
            if (_Value != null) _Value.Value = (bool)IsChecked;
        }
        /// <summary>
        /// 被选中时显示的文本
        /// </summary>
        public string CheckedText
        {
            get { return (string)GetValue(CheckedTextProperty); }
            set { SetValue(CheckedTextProperty, value); }
        }
        /// <summary>
        /// 未选中时显示的文本
        /// </summary>
        public string UnCheckedText
        {
            get { return (string)GetValue(UnCheckedTextProperty); }
            set { SetValue(UnCheckedTextProperty, value); }
        }
        /// <summary>
        /// 未选中时显示的颜色
        /// </summary>
        public SolidColorBrush UnCheckedColor
        {
            get { return (SolidColorBrush)GetValue(UnCheckedColorProperty); }
            set { SetValue(UnCheckedColorProperty, value); }
        }
        /// <summary>
        /// 选中时显示的颜色
        /// </summary>
        public SolidColorBrush CheckedColor
        {
            get { return (SolidColorBrush)GetValue(CheckedColorProperty); }
            set { SetValue(CheckedColorProperty, value); }
        }

        /// <summary>
        /// 值
        /// </summary>
        public NotifyValue<bool> Value
        {
            get { return _Value; }
            set
            {
                _Value = value;
                // Setting IsChecked raises Checked or Unchecked only when the state actually
                // changes. The handler then restyles and writes the same value back into the new
                // NotifyValue. A null assignment unbinds without changing the check state.
                if (_Value != null) this.IsChecked = value.Value;
            }
        }

        #region    DependencyProperty定义

        /// <summary>
        /// The defaults, Transparent colours and empty texts, mean an unconfigured control shows no
        /// text and no fill. Every one of the four properties routes its changes to
        /// DependencyPropertyChanged.
        /// </summary>
        public static readonly DependencyProperty CheckedColorProperty = DependencyProperty.Register(
                                                                             "CheckedColor",
                                                                            typeof(SolidColorBrush),
                                                                             typeof(CheckedButton),
                                                                            new PropertyMetadata(Brushes.Transparent, new PropertyChangedCallback(DependencyPropertyChanged)));

        public static readonly DependencyProperty UnCheckedColorProperty = DependencyProperty.Register(
                                                                         "UnCheckedColor",
                                                                        typeof(SolidColorBrush),
                                                                         typeof(CheckedButton),
                                                                        new PropertyMetadata(Brushes.Transparent, new PropertyChangedCallback(DependencyPropertyChanged)));

        public static readonly DependencyProperty UnCheckedTextProperty = DependencyProperty.Register(
                                                                         "UnCheckedText",
                                                                        typeof(string),
                                                                         typeof(CheckedButton),
                                                                        new PropertyMetadata(string.Empty, new PropertyChangedCallback(DependencyPropertyChanged)));

        public static readonly DependencyProperty CheckedTextProperty = DependencyProperty.Register(
                                                        "CheckedText",
                                                       typeof(string),
                                                        typeof(CheckedButton),
                                                       new PropertyMetadata(string.Empty, new PropertyChangedCallback(DependencyPropertyChanged)));
        private static void DependencyPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CheckedButton checkedbutton = (CheckedButton)d;
            // This only invalidates; the new text or colour is applied when WPF calls OnRender,
            // which reruns EnableaAndCheckChanged.
            checkedbutton.InvalidateVisual();
        }
        #endregion
        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            // Every render refreshes the look. This applies changed text and colour
            // properties without writing to _Value.
            EnableaAndCheckChanged();
        }
    }
}
