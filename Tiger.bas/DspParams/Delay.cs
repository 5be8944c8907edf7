using Tiger.bas.NetData;

namespace Tiger.bas.DspParams
{
    /// <summary>
    /// Delay of one output channel, as a time (us) and as a distance (m).
    /// </summary>
    public class Delay : BaseParam
    {
        public NotifyValue<bool> ByPass = new NotifyValue<bool>(false);
        public NotifyValue<int> TotalUSec = new NotifyValue<int>(0) { min = 0, max = 1000000 };
        public NotifyValue<int> TotalMeter = new NotifyValue<int>(0) { min = 0, max = 343 };
    }
}
