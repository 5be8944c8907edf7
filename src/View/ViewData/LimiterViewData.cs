using Tiger.bas.DspParams;

namespace VelteTor.View.ViewData
{
    /// <summary>
    /// The limiter of one output channel.
    /// </summary>
    public class LimiterViewData : ParamViewData<LimiterViewData, Limiter>
    {
        public Limiter LimParam = new Limiter();

        protected override Limiter Param
        {
            get { return LimParam; }
            set { LimParam = value; }
        }
    }
}
