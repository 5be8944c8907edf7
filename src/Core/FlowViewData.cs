
namespace VelteTor.Core
{
    public enum ViewTextKey
    {
        Input,
        Exp,
        EQ,
        COMP,
        AGC,
        AM,
        AFCAECANS,
        AllMixer,
        Delay,
        XOVER,
        GEQ,
        LIM,
        Output,
        Play,
        Rec,
        InputChnn,
        OutputChnn,
        Ducker,
    }

    /// <summary>
    /// One block in the flow view: label key, index, direction flag and colour keys.
    /// </summary>
    public class FlowViewData
    {
        public ViewTextKey ViewText { get; set; }
        public int ViewIndex { get; set; }
        public int InOrOut { get; set; }
        public string[] ColorKey { get; set; }
    }
}
