namespace Tiger.bas.Manager
{
    /// <summary>
    /// Result codes: of the device's answers (a frame's result field) and of the library's own
    /// steps (a timeout, a file check).
    /// </summary>
    public enum StrCode
    {
        TIGER_OK = 0,
        Success = 1,
        Failed = 2,
        SIGNAL_DEVICE_SUCCESS = 10,
        SIGNAL_INVALID_USERORPWD = 11,
        SIGNAL_USERLOGINED = 12,
        ERROR_DEVICE_LOGIN_FAILED = 13,
        ERROR_DEVICE_LOGIN_FINISHED = 14,
        /// <summary>The device did not answer in time.</summary>
        ERROR_CONNECT_WRITE_FAILURE = 15,
        ERROR_CONNECT_READ_FAILURE = 16,
        ALL_OK = TIGER_OK,
        ONLY_APPEND_OK = 30,
        TIGER_GROUP_PRESET = ONLY_APPEND_OK,
        CHECK_ERROR = 31,
        UNKNOW_ERROR = 32,
        TIGER_READ_FILE_ERROR = 33,
        TIGER_PRESET_FILE_NOT_EXIST = 34,
        TIGER_RECORD_FILE_EXISTED = 60,
        TIGER_RECORD_USB_IS_FULL = 61,
        TIGER_RECORD_USB_NOT_SUPPORT = 62,
    }
}
