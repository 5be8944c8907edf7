namespace Tiger.bas.Manager
{
    /// <summary>
    /// Settings of the link to the logged-in device.
    /// </summary>
    public static class SubDevice
    {
        /// <summary>Seconds without an answer to the keep-alive before the device counts as gone.</summary>
        public static int MAX_KEEP_ALIVE_TIME = 5;
    }
}
