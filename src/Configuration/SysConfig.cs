/*
 * Holds the flat set of display and feature settings that DeviceConfig loads from sys.xml and
 * writes back through SaveSysConfig. Every member is a public read/write property, and the class
 * does no validation, parsing or defaulting of its own. In a fresh instance the flags are false
 * and the strings are null. DeviceConfig fills in only Language and DevMainVersion when they are
 * null.
 */
namespace VelteTor.Configuration
{
    public class SysConfig
    {
        /// <summary>
        /// This stays null until it is set or loaded; after loading, DeviceConfig replaces a null
        /// with "zh-CN".
        /// </summary>
        private string _language;

        public string Language
        {
            get
            {
                return _language;
            }
            set
            {
                // With no notification or other side effect, the inequality check gives the same
                // result as a plain assignment.
                if (_language != value)
                    _language = value;
            }
        }

        public bool IsShowAbout
        {
            get;
            set;
        }

        public bool IsHaveGroupSet
        {
            get;
            set;
        }

        public bool IsShowMixInout { get; set; }

        public bool IsShowMixIn { get; set; }

        public bool IsShowMixOut { get; set; }

        public bool IsHideSoftwareName { get; set; }

        public bool IsHideSoftwareVer { get; set; }

        public bool SignleLanguage { get; set; }

        public bool IsNotShowQicBtn { get; set; }

        public bool IsShowMaxMic { get; set; }

        public string Flowchart { get; set; }

        public string LeveldBu { get; set; }

        public string FontName
        { get; set; }

        public string MainViewName { get; set; }

        public string CopyRight { get; set; }

        /// <summary>
        /// When this is null after loading, DeviceConfig sets it to the application's product
        /// version.
        /// </summary>
        public string DevMainVersion { get; set; }

        public string SenConf { get; set; }

        public string InMeterConf { get; set; }

        public string OutMeterConf { get; set; }

        public bool IsShowInputMixer { get; set; }

        public bool IsShowOutputMixer { get; set; }

        public bool IsShowMixerLevel { get; set; }

        public bool IsFlexedMixerChnn { get; set; }

        public bool IsAFCAECANSMatrixMixer
        {
            get;set;
        }

        public bool IsHaveChangeSound { get; set; }

        public bool IsHaveInputGPIO { get; set; }

        public bool IsHaveOutputGPIO { get; set; }

        public bool IsOem { get; set; }

        public bool IsSimpleMode { get; set; }

        /// <summary>
        /// This and the following colour settings are kept as free text, and no format is checked
        /// here.
        /// </summary>
        public string InViewColor { get; set; }

        public string OutViewColor { get; set; }

        public string FlowViewColor { get; set; }

        public string MainViewColor { get; set; }

        public string DevViewColor { get; set; }

        public string MainColor { get; set; }

        /// <summary>
        /// Kept as text rather than a number, so any conversion and range check happens outside
        /// this class.
        /// </summary>
        public string MaxGPIO { get; set; }


        public bool IsReconnect { get; set; }


        public bool IsDefName { get; set; }

        public bool IsShowHelp { get; set; }

        public bool IsShowLanguage { get; set; }

        public bool IsShowPanelSettingPlus { get; set; }

        /// <summary>
        /// Kept as text; this class neither parses it nor enforces any range.
        /// </summary>
        public string MinMeterValue { get; set; }


        public bool IsHideSerialNum { get; set; }

        public bool IsHidePanel { get; set; }

        public bool IsDante { get; set; }

        public string MainViewConfig { get; set; }

        public bool IsDisplayAMAFCANSAECToMixer { get; set; }

        public bool IsAppTPS { get; set; }

        public bool IsHaveHotStandby { get; set; }

        public string SelectedColor { get; set; }

        /// <summary>
        /// The address the device search is sent to; left out, the search goes to the LAN broadcast.
        /// </summary>
        public string SearchAddress { get; set; }
    }
}
