/*
 * A TextBox that edits either free text or a number stored as a raw value scaled by
 * 10^DecimalOffset and shown rounded to ReserveNum decimals. Pressing Enter commits through
 * SetCurrValue, which parses and scales the text, assigns Value and raises ValueChanged. The Value
 * setter clamps and reformats through CurrValueChanged. Losing focus reformats from the stored
 * Value or TextValue, so uncommitted typing is replaced. OnKeyDown filters keys in numeric mode,
 * focus makes the box read-only for non-admin users, and an optional length limit trims the text
 * as it changes.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using VelteTor.View;

namespace VelteTor.CustomControl
{
    public class customTextBox : TextBox
    {
        private double _Value = 0.00001;
        /// <summary>
        /// Limits are in raw units, before dividing by 10^DecimalOffset. With DecimalOffset 1 these
        /// defaults allow shown values from -720.0 to 120.0.
        /// </summary>
        private double _MaxValue = 1200;
        private double _MinValue = -7200;
        private bool _IsNumberText = true;//是否为数值
        private int _DecimalOffset = 0;
        private string _TextValue = string.Empty;
        private int reserve = 0;
        private bool _IsLimitMaxlength = false;

        public customTextBox()
        {
            this.LostFocus += new RoutedEventHandler(CustomTextBox_LostFocus);
            this.GotFocus += new RoutedEventHandler(CustomTextBox_GotFocus);
            this.TextChanged += new TextChangedEventHandler(CustomTextBox_TextChanged);
        }

        private void CustomTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (IsLimitMaxlength)
            {
                // Assigning Text here raises TextChanged again whenever the trimmed, limited text
                // differs.
                Text = BaseView.GetMaxLengthString(Text.Trim().ToString(), MaxLength);
                SelectionStart = Text.Length;//设置光标位置到最后
            }

        }

        private void CustomTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // Checked again on each focus, so a change of user type takes effect the next time the
            // box is entered.
            this.IsReadOnly = !BaseView.IsAdminUserType;
        }

        private void CustomTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            CurrValueChanged();
        }

        public event System.EventHandler ValueChanged;
        public int ReserveNum
        {
            set { reserve = value; }
            get { return reserve; }
        }
        /// <summary>
        /// 设置TextBox的值 可能是数值也可能是文本
        /// </summary>
        public string TextValue
        {
            set
            {
                if (_TextValue != value)
                {
                    _TextValue = value;
                    Text = value;
                }
            }
            get { return _TextValue; }
        }
         /// <summary>
        /// 当前值  无偏移量
        /// </summary>
        public double Value
        {
            set
            {
                if (_Value != value)
                {
                    _Value = value;
                    // Only a changed value reformats. CurrValueChanged may itself assign a clamped
                    // Value, which re-enters this setter once.
                    CurrValueChanged();
                }
            }
            get
            {
                return _Value;
            }
        }
        /// <summary>
        /// 最大值 无偏移量
        /// </summary>
        public double MaxValue
        {
            set
            {
                if (_MaxValue != value)
                {
                    _MaxValue = value;
                }
            }
            get
            {
                return _MaxValue;
            }
        }
        /// <summary>
        /// 最小值 无偏移量
        /// </summary>
        public double MinValue
        {
            set
            {
                if (_MinValue != value)
                {
                    _MinValue = value;
                }
            }
            get
            {
                return _MinValue;
            }
        }
        /// <summary>
        /// 是否只能输入数值
        /// </summary>
        public bool IsNumberText
        {
            set
            {
                if (_IsNumberText != value)
                {
                    _IsNumberText = value;
                }
            }
            get
            {
                return _IsNumberText;
            }
        }
        /// <summary>
        /// 值的偏移量
        /// </summary>
        public int DecimalOffset
        {
            set
            {
                if (_DecimalOffset != value) _DecimalOffset = value;
            }
            get { return _DecimalOffset; }
        }

        /// <summary>
        /// 当前值改变后要执行的逻辑
        /// </summary>
        public void CurrValueChanged()
        {
            if (IsNumberText)
            {
                // Clamping assigns through the setter, which re-enters this method to format the
                // clamped number; the outer call then formats the same value again.
                if (Value > MaxValue) Value = MaxValue;
                else if (Value < MinValue) Value = MinValue;
                // For example, Value 1234 with DecimalOffset 2 and ReserveNum 1 gives 12.34,
                // rounded to 12.3. With ReserveNum 2 and Value 1230 the result 12.3 has one
                // fraction digit, fewer than two, so a single '0' is appended to give 12.30.
                // ReserveNum must stay within 0 to 15, the range Math.Round accepts.
                string tempVal = (System.Math.Round((double)(Value / System.Math.Pow(10, DecimalOffset)), ReserveNum)).ToString();
                if (tempVal.Contains("."))
                {
                    string[] tempStrVal = tempVal.Split('.');
                    if (tempStrVal[1].Length >= ReserveNum) this.Text = tempStrVal[0] + "." + tempStrVal[1].Substring(0, ReserveNum);
                    else this.Text = tempVal + "0";
                }
                else
                {
                    // Whole results get a dot and ReserveNum zeros, so 12 with ReserveNum 2
                    // becomes 12.00; with ReserveNum 0 nothing is added.
                    this.Text = tempVal + GetDotAndZero();
                }
            }
            else
            {
                    // In text mode the box just shows the last committed TextValue.
                    this.Text = TextValue;
            }
        }
        /// <summary>
        /// 构造位数小数点和0
        /// </summary>
        /// <returns></returns>
        private string GetDotAndZero()
        {
            string result = string.Empty;
            for (int i = 0; i < ReserveNum; i++) result += "0";
            if (ReserveNum > 0) result = "."+result;
            return result;
        }
        public bool IsLimitMaxlength
        {
            set
            {
                if (_IsLimitMaxlength != value)
                {
                    _IsLimitMaxlength = value;
                }
            }
            get
            {
                return _IsLimitMaxlength;
            }
        }
        /// <summary>
        /// 限制事件
        /// </summary>
        /// <param name="e"></param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                SetCurrValue();
            }
            else
            {
                if (IsNumberText)
                {
                    string tempStr = Text;
                    bool IsDecimal = e.Key == Key.Decimal || e.Key == Key.OemPeriod;
                    bool IsMinus = e.Key == Key.Subtract || e.Key == Key.OemMinus;
                    // With all text selected the next key replaces everything, so a second '.' or
                    // '-' is allowed in that case.
                    bool IsSelectedAll = (SelectionLength == Text.Length) && (SelectionStart == 0);

                    // DecimalOffset 0 rejects the decimal point. A negative offset skips filtering
                    // entirely, as does text mode.
                    if (DecimalOffset == 0)//没有小数，只能是数字
                    {
                        e.Handled = !(IsBackAndNumberAndMimus(e));
                        return;
                    }
                    if (DecimalOffset > 0)
                    {
                        if (IsDecimal && tempStr.Contains(".") && !IsSelectedAll) { e.Handled = true; return; }
                        if (IsMinus && tempStr.Contains("-") && !IsSelectedAll) { e.Handled = true; return; }
                        if ((SelectionStart != 0) & IsMinus) { e.Handled = true; return; }//负号要在最前面
                        e.Handled = !(IsBackAndNumberAndMimus(e) || IsDecimal || IsMinus);
                        return;
                    }

                }
            }
        }
        /// <summary>
        /// 设置当前
        /// </summary>
        public void SetCurrValue()
        {
            // Empty text only restores the formatted value and raises no ValueChanged.
            if (!string.IsNullOrEmpty(Text.ToString()))
            {
                if (IsNumberText)
                {
                    double doubleTemp;
                    bool IsNumber = double.TryParse(Text.ToString(), out doubleTemp);
                    // Typed text is scaled up to the raw value, so 12.3 with DecimalOffset 1 gives
                    // 123. Unparseable text reverts to the formatted current Value, but
                    // ValueChanged is still raised below.
                    if (IsNumber) Value = doubleTemp * System.Math.Pow(10, DecimalOffset);
                    else CurrValueChanged();
                }
                else TextValue = Text;

                if (ValueChanged != null) ValueChanged(this, null);

            }
            else CurrValueChanged();
        }
        /// <summary>
        /// 是否是数字，退格，减号
        /// </summary>
        /// <param name="e"></param>
        private bool IsBackAndNumberAndMimus(KeyEventArgs e)
        {
            // True for top-row and keypad digits, Backspace, OemMinus or Subtract, written as the
            // negation of a chain of inequalities.
            return !((e.Key != Key.NumPad0) && (e.Key != Key.NumPad1) && (e.Key != Key.NumPad2) && (e.Key != Key.NumPad3) && (e.Key != Key.NumPad4) && (e.Key != Key.NumPad5) && (e.Key != Key.NumPad6) && (e.Key != Key.NumPad7) && (e.Key != Key.NumPad8) && (e.Key != Key.NumPad9) && (e.Key != Key.D0) && (e.Key != Key.D1) && (e.Key != Key.D2) && (e.Key != Key.D3) && (e.Key != Key.D4) && (e.Key != Key.D5) && (e.Key != Key.D6) && (e.Key != Key.D7) && (e.Key != Key.D8) && (e.Key != Key.D9) && (e.Key != Key.Back) && (e.Key != Key.OemMinus)) || (e.Key == Key.Subtract);
        }
    }
}
