using Tiger.bas.DspParams;
using Tiger.bas.NetData;

namespace VelteTor.View.ViewData
{
    /// <summary>
    /// The USB record panel: its buttons, the elapsed time (seconds, and as hh:mm:ss) and the
    /// file name, and the recorder and drive state of the device's USB parameter.
    /// </summary>
    public class UsbRecViewData : ViewData<UsbRecViewData>
    {
        public UsbParam UsbParam;
        public NotifyValue<bool> Rec = new NotifyValue<bool>(false);
        public NotifyValue<bool> Stop = new NotifyValue<bool>(false);
        public NotifyValue<int> Toltime = new NotifyValue<int>(0);
        public NotifyValue<string> RecordTime = new NotifyValue<string>("00:00:00");
        public NotifyValue<string> RecordName = new NotifyValue<string>(string.Empty);

        public UsbRecViewData(UsbParam usbParam)
        {
            UsbParam = usbParam;
        }

        public NotifyValue<int> RecStatus => UsbParam.RecStatus;
        public NotifyValue<bool>[] RecordEnabled => UsbParam.RecordEnabled;
        public NotifyValue<bool>[] UsbMountstatus => UsbParam.UsbMountstatus;

        /// <summary>The recorder has no settings to copy.</summary>
        public override bool CanPaste(IViewData viewData)
        {
            return false;
        }

        public override void Paste(IViewData viewData)
        {
        }

        public override object Clone()
        {
            return new UsbRecViewData((UsbParam)UsbParam.Clone());
        }
    }
}
