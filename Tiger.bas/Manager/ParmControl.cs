namespace Tiger.bas.Manager
{
    /// <summary>
    /// Whether parameters were edited (sent to the device) since the program last cleared the flag
    /// on a scene load.
    /// </summary>
    public static class ParmControl
    {
        public static bool ParamModified { get; set; }
    }
}
