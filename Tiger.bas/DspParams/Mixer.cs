namespace Tiger.bas.DspParams
{
    /// <summary>
    /// A mixer block; its layout is not given here, so it holds no values yet.
    /// </summary>
    public class Mixer : BaseParam
    {
    }
}
