using Tiger.bas.NetData;

namespace VelteTor.View.ViewData
{
    /// <summary>
    /// The data of a panel of one channel: the channel's number and its name.
    /// </summary>
    public abstract class ChanViewData<T> : ViewData<T>
    {
        public int ChanNumber;

        public NotifyValue<string> ChannelName = new NotifyValue<string>(string.Empty);
    }
}
