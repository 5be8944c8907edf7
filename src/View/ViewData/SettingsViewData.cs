using Tiger.bas.NetData;

namespace VelteTor.View.ViewData
{
    /// <summary>
    /// The data of a panel of one channel whose values are shared with the channel's parameters:
    /// a paste copies the values its settings name from a panel of the same kind.
    /// </summary>
    public abstract class SettingsViewData<T> : ChanViewData<T> where T : SettingsViewData<T>
    {
        /// <summary>What a paste copies, in the same order in every instance.</summary>
        protected abstract INotifyValue[] Settings { get; }

        public override void Paste(IViewData viewData)
        {
            var Src = viewData as T;
            if (Src != null)
            {
                INotifyValue[] to = Settings, from = Src.Settings;
                for (int i = 0; i < to.Length; i++)
                    to[i].Value = from[i].Value;
            }
        }
    }
}
