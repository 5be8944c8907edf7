using Tiger.bas.DspParams;
using Tiger.bas.NetData;

namespace VelteTor.View.ViewData
{
    /// <summary>
    /// The echo canceller: its near-end (local) and far-end (remote) inputs, local and Dante, its
    /// outputs, room size and noise suppression.
    /// </summary>
    public class AecViewData : MixerViewData<AecViewData, AEC>
    {
        public NotifyValue<bool>[] LocalMixerValues;
        public NotifyValue<bool>[] RemoteMixerValues;
        public NotifyValue<bool>[] DanteRemoteMixerValues;
        public NotifyValue<short> AecLevel;
        public NotifyValue<short> AecNsLevel;

        public AecViewData(AEC param)
            : base(param)
        {
            LocalMixerValues = Local(param.InputMixer.ToArray());
            RemoteMixerValues = Local(param.RemoteMixer.ToArray());
            DanteRemoteMixerValues = Dante(param.RemoteMixer.ToArray());
            AecLevel = param.AecLevel;
            AecNsLevel = param.AecNsLevel;
        }

        public override object Clone()
        {
            return new AecViewData((AEC)MixParam.Clone());
        }
    }
}
