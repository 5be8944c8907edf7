using Tiger.bas.NetData;

namespace Tiger.bas.DspParams
{
    /// <summary>
    /// The USB player and recorder: the gains (dB x 100) of the two play channels and of the
    /// record channel and the play mute; the drive state the device reports (per USB port); and
    /// the play transport buttons, shared by the play panels and never sent as values (their
    /// changes travel as USB commands).
    /// </summary>
    public class UsbParam : BaseParam
    {
        public NotifyValue<int> ChanGain = new NotifyValue<int>(0) { min = -7200, max = 1200 };
        public NotifyValue<int> Chan2Gain = new NotifyValue<int>(0) { min = -7200, max = 1200 };
        public NotifyValue<bool> Mute = new NotifyValue<bool>(false);
        public NotifyValue<int> RecGain = new NotifyValue<int>(0) { min = -7200, max = 1200 };
        /// <summary>The drive can be read.</summary>
        [Meter] public NotifyValue<bool>[] RecordEnabled = { new NotifyValue<bool>(false), new NotifyValue<bool>(false) };
        /// <summary>A drive is mounted.</summary>
        [Meter] public NotifyValue<bool>[] UsbMountstatus = { new NotifyValue<bool>(false), new NotifyValue<bool>(false) };
        /// <summary>The recorder: 0 idle, 1 recording, 2 paused.</summary>
        [Meter] public NotifyValue<int> RecStatus = new NotifyValue<int>(0);
        /// <summary>True while not playing (the button then offers play).</summary>
        public NotifyValue<bool> Playpau = new NotifyValue<bool>(true, true, true);
        public NotifyValue<bool> Prebtn = new NotifyValue<bool>(false, true, true);
        public NotifyValue<bool> Nextbtn = new NotifyValue<bool>(false, true, true);
        public NotifyValue<bool> Stopbtn = new NotifyValue<bool>(false, true, true);
        public NotifyValue<bool> IsPlayListEmpty = new NotifyValue<bool>(true, true, true);
    }
}
