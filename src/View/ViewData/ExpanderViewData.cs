using Tiger.bas.DspParams;

namespace VelteTor.View.ViewData
{
    /// <summary>
    /// The expander of one input channel.
    /// </summary>
    public class ExpanderViewData : ParamViewData<ExpanderViewData, Expander>
    {
        public Expander ExpParam = new Expander();

        protected override Expander Param
        {
            get { return ExpParam; }
            set { ExpParam = value; }
        }
    }
}
