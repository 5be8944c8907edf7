using Tiger.bas.Core.SubDevice;

namespace Tiger.bas.Helper
{
    /// <summary>
    /// A remembered login; Pwd holds the password only as DEScrypt text.
    /// </summary>
    public class LoginUserInfo
    {
        public LoginUserInfo()
        {
        }

        public LoginUserInfo(eUserType userType, string name, string pwd, bool isRemember)
        {
            UserType = userType;
            Name = name;
            Pwd = pwd;
            IsRemember = isRemember;
        }

        public eUserType UserType { get; set; }

        public string Name { get; set; }

        public string Pwd { get; set; }

        public bool IsRemember { get; set; }
    }
}
