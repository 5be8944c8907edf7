using Tiger.bas.DspParams;

namespace VelteTor.View.ViewData
{
    /// <summary>
    /// The data of a panel of one channel that edits one parameter block: a paste copies the
    /// block's values, a clone copies the block.
    /// </summary>
    public abstract class ParamViewData<T, P> : ChanViewData<T> where T : ParamViewData<T, P>, new() where P : BaseParam
    {
        /// <summary>The block, under the name the panels use.</summary>
        protected abstract P Param { get; set; }

        public override void Paste(IViewData viewData)
        {
            var Src = viewData as T;
            if (Src != null)
                Param.SetParamValue(Src.Param);
        }

        public override object Clone()
        {
            return new T { Param = (P)Param.Clone(), ChanNumber = ChanNumber };
        }
    }
}
