namespace BribeNo
{
    class UserNameControl
    {
        /// <summary>
        /// Looks the user up by initials or, with empty initials, by app key. An unknown user
        /// has every field null; null means the server could not be reached.
        /// </summary>
        public static User GetUser(string initialen, string appKey)
        {
            return ServerRequest.Read<User>(ServerRequest.Post("/app/user/get", new UserGetRequest { initialen = initialen, appkey = appKey }));
        }
    }
}
