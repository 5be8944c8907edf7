using Tiger.bas.DspParams;

namespace VelteTor.View.ViewData
{
    /// <summary>
    /// The graphic equalizer of one output channel.
    /// </summary>
    public class GeqViewData : ParamViewData<GeqViewData, Equalizer_G>
    {
        public Equalizer_G GEqParam = new Equalizer_G();

        protected override Equalizer_G Param
        {
            get { return GEqParam; }
            set { GEqParam = value; }
        }
    }
}
