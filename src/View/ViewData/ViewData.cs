using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using Tiger.bas.DspParams;
using Tiger.bas.NetData;

namespace VelteTor.View.ViewData
{
    /// <summary>
    /// The data of a panel of kind T: copied and pasted between panels of the same kind, and reset
    /// to the defaults of its parameters.
    /// </summary>
    public abstract class ViewData<T> : IViewData
    {
        /// <summary>Data of the same kind can be pasted.</summary>
        public virtual bool CanPaste(IViewData viewData)
        {
            return viewData is T;
        }

        public abstract void Paste(IViewData viewData);

        public abstract object Clone();

        /// <summary>
        /// Brings back the defaults of T's own fields: each parameter block is reset, and each value
        /// (alone, in an array or a list) takes its default. Names (text values) are kept.
        /// </summary>
        public void Reset(EViewType inOrOut)
        {
            for (Type type = typeof(T); type != typeof(ViewData<T>) && type != typeof(ChanViewData<T>); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    ResetMember(field.GetValue(this));
            }
        }

        private static void ResetMember(object member)
        {
            if (member is BaseParam)
                ((BaseParam)member).Reset();
            else if (member is INotifyValue && !(member is NotifyValue<string>))
                ((INotifyValue)member).Value = ((INotifyValue)member).Default;
            else if (member is IEnumerable && !(member is string))
            {
                foreach (object item in (IEnumerable)member)
                    ResetMember(item);
            }
        }

        /// <summary>
        /// Fresh values for a copy: one new value per entry of src (null stays null), with the
        /// entry's range and default, for a paste to fill.
        /// </summary>
        protected static NotifyValue<U>[] InitCloneData<U>(NotifyValue<U>[] src)
        {
            return src?.Select(v => v == null ? null : (NotifyValue<U>)v.Clone()).ToArray();
        }
    }
}
