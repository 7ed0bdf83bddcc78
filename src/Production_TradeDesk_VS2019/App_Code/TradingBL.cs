/*
 * Plain holders for the signed-in user, filled by SessionManager and kept in session state.
 */
namespace FT.TradingBL
{
    public class LoggedinUser
    {
        public string UserId;
        public string GroupId;
        public bool IsAdmin;
        public UserInfo UserInfo = new UserInfo();
    }

    public class UserInfo
    {
        public string IPOWEBConString;
    }
}
