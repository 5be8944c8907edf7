using System.Collections.Generic;
using Tiger.bas.NetData;

namespace Tiger.bas.DspParams
{
    /// <summary>
    /// The ducker: lowers the background inputs while the paging input is above the threshold.
    /// Levels are dB x 100, times in ms; Reduction is 0 at rest. The paging input is an input slot
    /// (255 none); the background inputs, with their gains, are the input slots 0 to 31.
    /// </summary>
    public class Ducker : BaseParam
    {
        public NotifyValue<bool> Bypass = new NotifyValue<bool>(true);
        public NotifyValue<short> ThresHold = new NotifyValue<short>(-3000) { min = -6000, max = 0 };
        public NotifyValue<ushort> Depth = new NotifyValue<ushort>(1500) { min = 0, max = 9600 };
        public NotifyValue<ushort> AttackTime = new NotifyValue<ushort>(50) { min = 10, max = 500 };
        public NotifyValue<ushort> HoldTime = new NotifyValue<ushort>(500) { min = 10, max = 10000 };
        public NotifyValue<ushort> ReleaseTime = new NotifyValue<ushort>(1000) { min = 10, max = 60000 };
        [Meter] public NotifyValue<int> Reduction = new NotifyValue<int>(0) { min = -6000, max = 0 };
        public NotifyValue<int> PagingInput = new NotifyValue<int>(255) { min = 0, max = 255 };
        public List<NotifyValue<bool>> BackgroundInputs = new List<NotifyValue<bool>>();
        public List<NotifyValue<short>> BackgroundGains = new List<NotifyValue<short>>();

        public Ducker()
        {
            for (int i = 0; i < 32; i++)
            {
                BackgroundInputs.Add(new NotifyValue<bool>(false));
                BackgroundGains.Add(new NotifyValue<short>(0) { min = -7200, max = 1200 });
            }
        }
    }
}
