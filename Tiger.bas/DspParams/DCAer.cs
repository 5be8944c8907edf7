using System.Collections.Generic;
using Tiger.bas.NetData;

namespace Tiger.bas.DspParams
{
    /// <summary>
    /// One DCA group: its gain (dB x 100) and mute, the kind of channels it groups (ChanType 2
    /// inputs, 3 outputs) and, per channel, whether the channel belongs to it.
    /// </summary>
    public class DCAer : BaseParam
    {
        public NotifyValue<int> Gain = new NotifyValue<int>(0) { min = -7200, max = 1200 };
        public NotifyValue<bool> Mute = new NotifyValue<bool>(false);
        public NotifyValue<int> ChanType = new NotifyValue<int>(0);
        public List<NotifyValue<bool>> ChanValueList = new List<NotifyValue<bool>>();

        public DCAer()
        {
            for (int i = 0; i < 32; i++)
                ChanValueList.Add(new NotifyValue<bool>(false));
        }
    }
}
