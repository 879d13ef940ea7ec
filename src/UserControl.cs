using RestSharp;

namespace BribeNo
{
    /// <summary>
    /// The signed-in user, the day's summary and the sign-in and sign-out calls.
    /// </summary>
    class UserControl
    {
        public static User myUser;
        public static UserSummary myUserSummary = new UserSummary();
        public static string myPassword = "";
        public static string myMacAdress = "";

        /// <summary>
        /// "1" signed in, "-1" data that does not match, "-2" all licensed places taken, "" no
        /// answer. On "1" the summary and the user's rights are loaded as well.
        /// </summary>
        public static string IsUser(User user, string password)
        {
            IRestResponse response = ServerRequest.Post("/app/user/login", new UserLoginRequest
            {
                emuid = user.Emuid,
                password = password,
                appkey = AppConfiguration.APPKEY,
                macadress = myMacAdress
            });
            if (response.RawBytes == null)
            {
                return "";
            }
            if (response.Content.Equals("1"))
            {
                myUserSummary = ServerRequest.Read<UserSummary>(ServerRequest.Post("/app/user/summary", new UserSummaryRequest { emuid = user.Emuid })) ?? new UserSummary();
                RightsListControl.GetRights(user);
            }
            return response.Content;
        }

        /// <summary>
        /// Frees the user's place on the server; null (nobody signed in) does nothing.
        /// </summary>
        public static void Logout(User user)
        {
            if (user != null)
            {
                ServerRequest.Post("/app/user/logout", new UserLogoutRequest { emuid = user.Emuid, macadress = myMacAdress });
            }
        }

        public static bool IsUserPassword(string initialen, string password)
        {
            return !string.IsNullOrEmpty(initialen) && !string.IsNullOrEmpty(password);
        }
    }
}
