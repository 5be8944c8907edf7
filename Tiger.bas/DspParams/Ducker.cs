using Tiger.bas.NetData;

namespace Tiger.bas.DspParams
{
    /// <summary>
    /// The ducker: lowers the background inputs while the paging input is above the threshold.
    /// Levels are dB x 100, times in ms; Reduction is 0 at rest.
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
    }
}
