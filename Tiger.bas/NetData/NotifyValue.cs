using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Globalization;

namespace Tiger.bas.NetData
{
    /// <summary>
    /// The non-generic view of a NotifyValue, as the controls bind to it.
    /// </summary>
    public interface INotifyValue : INotifyPropertyChanged
    {
        /// <summary>The value; a set converts from any IConvertible (a knob writes doubles).</summary>
        object Value { get; set; }

        object Max { get; set; }

        object Min { get; set; }

        /// <summary>The value given at construction, which a reset brings back.</summary>
        object Default { get; }

        /// <summary>A value of the screen only, never sent to the device.</summary>
        bool IsLocal { get; }
    }

    /// <summary>
    /// An observable value: every control binds to one, and a parameter that owns it sends its
    /// changes to the device. A numeric value is kept within min..max once min is below max.
    /// </summary>
    public class NotifyValue<T> : INotifyValue, ICloneable
    {
        private T _value;

        public T max;

        public T min;

        public NotifyValue()
            : this(default(T))
        {
        }

        public NotifyValue(T value)
            : this(value, true, false)
        {
        }

        /// <param name="value">the initial value, also the default</param>
        /// <param name="isNotify">whether a set raises PropertyChanged</param>
        /// <param name="isLocal">a value of the screen only: never sent to the device</param>
        public NotifyValue(T value, bool isNotify, bool isLocal)
        {
            _value = value;
            DefaultValue = value;
            IsNotify = isNotify;
            IsLocal = isLocal;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public bool IsNotify { get; set; }

        public bool IsLocal { get; set; }

        public T DefaultValue { get; set; }

        public T Value
        {
            get { return _value; }
            set
            {
                T newValue = Limit(value);
                if (Equals(_value, newValue))
                    return;
                _value = newValue;
                if (IsNotify)
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Value"));
            }
        }

        object INotifyValue.Value
        {
            get { return _value; }
            set { Value = ConvertTo(value); }
        }

        public object Max
        {
            get { return max; }
            set { max = ConvertTo(value); }
        }

        public object Min
        {
            get { return min; }
            set { min = ConvertTo(value); }
        }

        object INotifyValue.Default
        {
            get { return DefaultValue; }
        }

        public object Clone()
        {
            return new NotifyValue<T>(_value, IsNotify, IsLocal) { max = max, min = min, DefaultValue = DefaultValue };
        }

        public override string ToString()
        {
            return Convert.ToString(_value, CultureInfo.InvariantCulture);
        }

        private T Limit(T value)
        {
            if (!(value is IComparable) || value is string || value is bool || typeof(T).IsEnum)
                return value;
            Comparer<T> comparer = Comparer<T>.Default;
            if (comparer.Compare(min, max) >= 0)
                return value;
            if (comparer.Compare(value, min) < 0)
                return min;
            if (comparer.Compare(value, max) > 0)
                return max;
            return value;
        }

        /// <summary>
        /// Converts a value of another type (a boxed double from a knob, text from the device) to T.
        /// </summary>
        public static T ConvertTo(object value)
        {
            if (value is T)
                return (T)value;
            if (value == null)
                return default(T);
            if (typeof(T).IsEnum)
            {
                if (value is string)
                    return (T)Enum.Parse(typeof(T), (string)value);
                return (T)Enum.ToObject(typeof(T), Convert.ToInt64(value, CultureInfo.InvariantCulture));
            }
            if ((value is double || value is float || value is decimal) && Type.GetTypeCode(typeof(T)) >= TypeCode.SByte && Type.GetTypeCode(typeof(T)) <= TypeCode.UInt64)
                value = Math.Round(Convert.ToDouble(value, CultureInfo.InvariantCulture));
            return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
        }
    }
}
