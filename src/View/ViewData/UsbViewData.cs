using Tiger.bas.DspParams;
using Tiger.bas.NetData;

namespace VelteTor.View.ViewData
{
    /// <summary>
    /// The compact USB record view: the record panel's data with the record channel's gain.
    /// </summary>
    public class UsbViewData : UsbRecViewData
    {
        public NotifyValue<uint> RecordValued = new NotifyValue<uint>();
        public NotifyValue<bool> IsRecStart = new NotifyValue<bool>(false);

        public UsbViewData(UsbParam usbParam)
            : base(usbParam)
        {
        }

        public NotifyValue<int> ChanGain => UsbParam.RecGain;

        public override object Clone()
        {
            return new UsbViewData((UsbParam)UsbParam.Clone());
        }
    }
}
