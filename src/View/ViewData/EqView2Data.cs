using Tiger.bas.DspParams;

namespace VelteTor.View.ViewData
{
    /// <summary>
    /// The parametric equalizer of one output channel.
    /// </summary>
    public class EqView2Data : ParamViewData<EqView2Data, Equalizer_P>
    {
        public Equalizer_P EqParam = new Equalizer_P(10);

        protected override Equalizer_P Param
        {
            get { return EqParam; }
            set { EqParam = value; }
        }
    }
}
