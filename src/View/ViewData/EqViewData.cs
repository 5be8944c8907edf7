using Tiger.bas.DspParams;

namespace VelteTor.View.ViewData
{
    /// <summary>
    /// The parametric equalizer of one input channel.
    /// </summary>
    public class EqViewData : ParamViewData<EqViewData, Equalizer_P>
    {
        public Equalizer_P EqParam = new Equalizer_P();

        protected override Equalizer_P Param
        {
            get { return EqParam; }
            set { EqParam = value; }
        }
    }
}
