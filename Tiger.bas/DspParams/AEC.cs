using System.Collections.Generic;
using Tiger.bas.NetData;

namespace Tiger.bas.DspParams
{
    /// <summary>
    /// The echo canceller with its routing: its near-end inputs are the routing's inputs, its
    /// far-end (remote) inputs are RemoteMixer (16 local, then 16 Dante); AecLevel is the room
    /// (160 small, 300 medium, 500 large), AecNsLevel its noise suppression (0 off to 30).
    /// </summary>
    public class AEC : Mixer
    {
        public List<NotifyValue<bool>> RemoteMixer = Flags(32);
        public NotifyValue<short> AecLevel = new NotifyValue<short>(300) { min = 160, max = 500 };
        public NotifyValue<short> AecNsLevel = new NotifyValue<short>(12) { min = 0, max = 30 };
    }
}
