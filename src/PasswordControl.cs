using System.Security.Cryptography;
using System.Text;

namespace BribeNo
{
    class PasswordControl
    {
        /// <summary>
        /// The password as the server keeps it: the lower-case hex SHA-256 of its UTF-8 bytes.
        /// </summary>
        public static string GetPassword(string password)
        {
            using (SHA256 sha = SHA256.Create())
            {
                StringBuilder hex = new StringBuilder();
                foreach (byte b in sha.ComputeHash(Encoding.UTF8.GetBytes(password)))
                {
                    hex.Append(b.ToString("x2"));
                }
                return hex.ToString();
            }
        }
    }
}
