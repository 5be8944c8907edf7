using System.Runtime.InteropServices;

namespace Tiger.bas.Configuration
{
    /// <summary>
    /// What a device's DSP holds: channel counts and the blocks it has. A device reports it in its
    /// search answer; the parameters are laid out from it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public class ModuleInfo
    {
        /// <summary>The product's topology key; a scene file holds the key it was made for.</summary>
        public uint TopoKey;
        public uint InChnnNum;
        public uint OutChnnNum;
        /// <summary>Digital (Dante) input channels, beside the analog ones.</summary>
        public uint InDigitChnNum;
        public uint OutDigitChnNum;
        [MarshalAs(UnmanagedType.U1)] public bool IsHaveAFC;
        [MarshalAs(UnmanagedType.U1)] public bool IsHaveAEC;
        [MarshalAs(UnmanagedType.U1)] public bool IsHaveANS;
        [MarshalAs(UnmanagedType.U1)] public bool IsHaveAutoMixer;
        [MarshalAs(UnmanagedType.U1)] public bool IsHaveDuck;
        [MarshalAs(UnmanagedType.U1)] public bool IsHaveUSB;
        [MarshalAs(UnmanagedType.U1)] public bool IsHaveDante;
        /// <summary>Two DSPs: the Dante channels then sit at index 16 and up.</summary>
        [MarshalAs(UnmanagedType.U1)] public bool IsHaveDoubleDsp;
        [MarshalAs(UnmanagedType.U1)] public bool IsDante1616;
    }

    /// <summary>
    /// The module of the device the program works with: set from the device at login.
    /// </summary>
    public static class BasicConfig
    {
        public static ModuleInfo ModuleInfo { get; set; } = new ModuleInfo();

        /// <summary>
        /// The same module, under the name some screens use.
        /// </summary>
        public static class ModuleConfig
        {
            public static ModuleInfo ModuleInfo
            {
                get { return BasicConfig.ModuleInfo; }
            }
        }
    }
}
