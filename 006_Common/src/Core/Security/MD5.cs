using System.Text;

namespace Common.Core.Security
{
    public static class MD5
    {
        /// <summary>The MD5 of the UTF-8 text as 32 upper-case hex digits (stored passwords).</summary>
        public static string Encrypt(string text)
        {
            using (System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(text ?? ""));
                StringBuilder sb = new StringBuilder();
                foreach (byte b in hash) sb.Append(b.ToString("X2"));
                return sb.ToString();
            }
        }
    }
}
