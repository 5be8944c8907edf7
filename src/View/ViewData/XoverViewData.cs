using Tiger.bas.DspParams;

namespace VelteTor.View.ViewData
{
    /// <summary>
    /// The crossover of one output channel.
    /// </summary>
    public class XoverViewData : ParamViewData<XoverViewData, Xover>
    {
        public Xover XoverParam = new Xover();

        protected override Xover Param
        {
            get { return XoverParam; }
            set { XoverParam = value; }
        }
    }
}
