using Tiger.bas.Core;
using Tiger.bas.Core.SubDevice;
using static Tiger.bas.Core.Protocal;

namespace Tiger.bas.Manager
{
    /// <summary>
    /// The current device's users (DevManager.UserParam). GetUsered tells that Users is read;
    /// SetUsered answers each change.
    /// </summary>
    public class UserInfoManager
    {
        /// <summary>Every slot of the device's user table; a free slot has an empty name.</summary>
        public UserInfo_t[] Users { get; internal set; }

        public void GetAllUser()
        {
            DevManager.SendToCurrent(EInfoType.InfoGetUser, 0, null);
        }

        public void AddUser(UserInfo_t user)
        {
            Set(new UserSet_t(UserSet_e.add, None(), user));
        }

        public void EditUser(UserInfo_t oldUser, UserInfo_t newUser)
        {
            Set(new UserSet_t(UserSet_e.modify, oldUser, newUser));
        }

        public void RemoveUser(UserInfo_t user)
        {
            Set(new UserSet_t(UserSet_e.delete, user, None()));
        }

        private static UserInfo_t None()
        {
            return new UserInfo_t(eUserType.NomalUser, null, null);
        }

        private static void Set(UserSet_t set)
        {
            DevManager.SendToCurrent(EInfoType.InfoSetUser, 0, DataPack.ToBytes(set));
        }
    }
}
