using System.Collections.Generic;
using Tiger.bas.NetData;

namespace Tiger.bas.DspParams
{
    /// <summary>
    /// The routing of a processing block: the inputs that feed it (16 local, then 16 Dante), the
    /// outputs it feeds (16 local, then 16 Dante) and the USB recorder, and whether the ducker and
    /// the SPL block feed it.
    /// </summary>
    public class Mixer : BaseParam
    {
        public List<NotifyValue<bool>> InputMixer = Flags(32);
        public List<NotifyValue<bool>> OutputMixer = Flags(32);
        public NotifyValue<bool> UsbMixer = new NotifyValue<bool>(false);
        public NotifyValue<bool> DuckerMixer = new NotifyValue<bool>(false);
        public NotifyValue<bool> SplMixer = new NotifyValue<bool>(false);

        /// <summary>Switches, all off.</summary>
        protected static List<NotifyValue<bool>> Flags(int count)
        {
            List<NotifyValue<bool>> list = new List<NotifyValue<bool>>();
            for (int i = 0; i < count; i++)
                list.Add(new NotifyValue<bool>(false));
            return list;
        }
    }
}
