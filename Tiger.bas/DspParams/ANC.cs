namespace Tiger.bas.DspParams
{
    /// <summary>
    /// The noise canceller block; its layout is not given here, so it holds no values yet.
    /// </summary>
    public class ANC : BaseParam
    {
    }
}
