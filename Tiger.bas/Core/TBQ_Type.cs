namespace Tiger.bas.Core
{
    /// <summary>
    /// The kind of one equalizer band (Filter.SubType), in the order of the panels' type boxes.
    /// </summary>
    public enum TBQ_Type
    {
        TBQtPeaking = 0,
        TBQtLowshelf = 1,
        TBQtHighshelf = 2,
        TBQtLowpass = 3,
        TBQtHighpass = 4,
    }
}
