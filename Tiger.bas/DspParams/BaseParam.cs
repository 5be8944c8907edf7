using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Tiger.bas.NetData;

namespace Tiger.bas.DspParams
{
    /// <summary>
    /// Marks a value the device reports (a level meter): it is read from the device and never
    /// sent to it, copied by a paste or reset.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class MeterAttribute : Attribute
    {
    }

    /// <summary>
    /// One DSP block of one channel. Its values are the NotifyValue fields of the class (with
    /// their arrays, lists and nested parameters) in declaration order; the device link names a
    /// value by its module key, its channel and its index in that order.
    /// </summary>
    public abstract class BaseParam : ICloneable
    {
        private List<INotifyValue> _values;
        private List<bool> _isMeter;

        /// <summary>The key of this block in DspParamDic.</summary>
        public string ModuleKey { get; set; }

        /// <summary>The channel (index in its DspParamDic list).</summary>
        public int Channel { get; set; }

        /// <summary>Every value of the parameter, in the order the device link counts them.</summary>
        public IList<INotifyValue> Values
        {
            get
            {
                if (_values == null)
                    Collect();
                return _values;
            }
        }

        /// <summary>Whether the value at an index is a meter reading.</summary>
        public bool IsMeter(int index)
        {
            if (_isMeter == null)
                Collect();
            return _isMeter[index];
        }

        public virtual object Clone()
        {
            BaseParam clone = (BaseParam)MemberwiseClone();
            clone._values = null;
            clone._isMeter = null;
            foreach (FieldInfo field in Fields(GetType()))
                field.SetValue(clone, CloneMember(field.GetValue(this)));
            return clone;
        }

        /// <summary>
        /// Copies the values of another parameter of the same kind into this one's NotifyValues,
        /// so that whatever is bound to them keeps its reference. Meters are not copied.
        /// </summary>
        public void SetParamValue(BaseParam src)
        {
            int count = Math.Min(Values.Count, src.Values.Count);
            for (int i = 0; i < count; i++)
            {
                if (!IsMeter(i))
                    Values[i].Value = src.Values[i].Value;
            }
        }

        /// <summary>Brings back the default of every value but the meters.</summary>
        public void Reset()
        {
            for (int i = 0; i < Values.Count; i++)
            {
                if (!IsMeter(i))
                    Values[i].Value = Values[i].Default;
            }
        }

        private void Collect()
        {
            _values = new List<INotifyValue>();
            _isMeter = new List<bool>();
            foreach (FieldInfo field in Fields(GetType()))
                Add(field.GetValue(this), field.IsDefined(typeof(MeterAttribute), false));
        }

        private void Add(object member, bool isMeter)
        {
            if (member is INotifyValue)
            {
                _values.Add((INotifyValue)member);
                _isMeter.Add(isMeter);
            }
            else if (member is BaseParam)
            {
                BaseParam nested = (BaseParam)member;
                for (int i = 0; i < nested.Values.Count; i++)
                {
                    _values.Add(nested.Values[i]);
                    _isMeter.Add(isMeter || nested.IsMeter(i));
                }
            }
            else if (member is IEnumerable && !(member is string))
            {
                foreach (object item in (IEnumerable)member)
                    Add(item, isMeter);
            }
        }

        /// <summary>The instance fields of a parameter class, base class first, in declaration order.</summary>
        private static IEnumerable<FieldInfo> Fields(Type type)
        {
            List<Type> chain = new List<Type>();
            for (Type t = type; t != typeof(BaseParam); t = t.BaseType)
                chain.Insert(0, t);
            return chain.SelectMany(t => t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                .OrderBy(f => f.MetadataToken));
        }

        private static object CloneMember(object member)
        {
            if (member is INotifyValue || member is BaseParam)
                return ((ICloneable)member).Clone();
            if (member is Array)
            {
                Array array = (Array)((Array)member).Clone();
                int[] index = new int[array.Rank];
                for (int n = 0; n < array.Length; n++)
                {
                    int rest = n;
                    for (int r = array.Rank - 1; r >= 0; r--)
                    {
                        index[r] = rest % array.GetLength(r);
                        rest /= array.GetLength(r);
                    }
                    array.SetValue(CloneMember(array.GetValue(index)), index);
                }
                return array;
            }
            if (member is IList && member.GetType().IsGenericType)
            {
                IList list = (IList)Activator.CreateInstance(member.GetType());
                foreach (object item in (IList)member)
                    list.Add(CloneMember(item));
                return list;
            }
            return member;
        }
    }
}
