using Tiger.bas.DspParams;

namespace VelteTor.View.ViewData
{
    /// <summary>
    /// The compact USB play view: the same USB parameter as the play panel, so its buttons drive
    /// the play panel's commands.
    /// </summary>
    public class PlayViewData : PlayListViewData
    {
        public PlayViewData(UsbParam usbParam)
            : base(usbParam)
        {
        }

        public override object Clone()
        {
            return new PlayViewData((UsbParam)UsbParam.Clone());
        }
    }
}
