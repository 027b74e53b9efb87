using System.Security.Cryptography;
using System.Text;

namespace RalvaTix.Common
{
    /// <summary>
    /// One-way form of the password kept in CommunicationConfig.PWD: the MD5 digest of the UTF-8
    /// text as 32 upper-case hex digits, so the same text always gives the same form.
    /// </summary>
    public class StrEncrypt
    {
        public static string Encrypt(string str)
        {
            using (MD5 md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(str ?? string.Empty));
                StringBuilder sb = new StringBuilder();
                foreach (byte b in hash)
                    sb.Append(b.ToString("X2"));
                return sb.ToString();
            }
        }
    }
}
