using Tiger.bas.DspParams;
using Tiger.bas.NetData;

namespace VelteTor.View.ViewData
{
    /// <summary>
    /// The USB play panel: the play channels' gains and mute, the transport buttons and the drive
    /// state, all held by the device's USB parameter (so every play panel shares them).
    /// </summary>
    public class PlayListViewData : ViewData<PlayListViewData>
    {
        public UsbParam UsbParam;

        public PlayListViewData(UsbParam usbParam)
        {
            UsbParam = usbParam;
        }

        public NotifyValue<int> ChanGain => UsbParam.ChanGain;
        public NotifyValue<int> Chan2Gain => UsbParam.Chan2Gain;
        public NotifyValue<bool> Mute => UsbParam.Mute;
        public NotifyValue<bool> Prebtn => UsbParam.Prebtn;
        public NotifyValue<bool> Playpau => UsbParam.Playpau;
        public NotifyValue<bool> Nextbtn => UsbParam.Nextbtn;
        public NotifyValue<bool> Stopbtn => UsbParam.Stopbtn;
        public NotifyValue<bool> IsPlayListEmpty => UsbParam.IsPlayListEmpty;
        public NotifyValue<bool>[] RecordEnabled => UsbParam.RecordEnabled;
        public NotifyValue<bool>[] UsbMountstatus => UsbParam.UsbMountstatus;

        public override bool CanPaste(IViewData viewData)
        {
            return viewData is PlayListViewData;
        }

        /// <summary>Takes the gains and the mute; the transport and the drive state stay.</summary>
        public override void Paste(IViewData viewData)
        {
            PlayListViewData src = (PlayListViewData)viewData;
            ChanGain.Value = src.ChanGain.Value;
            Chan2Gain.Value = src.Chan2Gain.Value;
            Mute.Value = src.Mute.Value;
        }

        public override object Clone()
        {
            return new PlayListViewData((UsbParam)UsbParam.Clone());
        }
    }
}
