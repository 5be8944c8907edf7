namespace Tiger.bas.DspParams
{
    /// <summary>
    /// The test signal an input's generator plays.
    /// </summary>
    public enum GenType
    {
        NULL = 0,
        PINK = 1,
        WHITE = 2,
        SINE = 3,
    }
}
