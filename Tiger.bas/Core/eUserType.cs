namespace Tiger.bas.Core.SubDevice
{
    /// <summary>
    /// The kind of a device user account.
    /// </summary>
    public enum eUserType
    {
        Admin = 0,
        NomalUser = 1,
        Developer = 2,
    }
}
