using Tiger.bas.NetData;

namespace Tiger.bas.DspParams
{
    /// <summary>
    /// The noise suppressor with its routing; AnsLevel is its strength (0 off to 30).
    /// </summary>
    public class ANS : Mixer
    {
        public NotifyValue<short> AnsLevel = new NotifyValue<short>(12) { min = 0, max = 30 };
    }
}
