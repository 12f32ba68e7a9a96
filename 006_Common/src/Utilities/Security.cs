using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Common.Utilities
{
    /// <summary>
    /// DES (CBC, PKCS7) with a key the caller supplies: the first 8 bytes of its UTF-8 form, padded
    /// with zero bytes when shorter, serve as key and IV. The cipher text is Base64. An empty key is
    /// refused.
    /// </summary>
    public static class Security
    {
        public static string EncryptDES(string text, string key)
        {
            using (DES des = CreateDes(key))
            using (MemoryStream ms = new MemoryStream())
            {
                using (CryptoStream cs = new CryptoStream(ms, des.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    byte[] data = Encoding.UTF8.GetBytes(text ?? "");
                    cs.Write(data, 0, data.Length);
                }
                return Convert.ToBase64String(ms.ToArray());
            }
        }

        /// <summary>The clear text, or "" when the text is not a cipher of this key (or anything fails).</summary>
        public static string DecryptDES(string text, string key)
        {
            try
            {
                byte[] data = Convert.FromBase64String(text);
                using (DES des = CreateDes(key))
                using (MemoryStream ms = new MemoryStream())
                {
                    using (CryptoStream cs = new CryptoStream(ms, des.CreateDecryptor(), CryptoStreamMode.Write))
                    {
                        cs.Write(data, 0, data.Length);
                    }
                    return Encoding.UTF8.GetString(ms.ToArray());
                }
            }
            catch
            {
                return "";
            }
        }

        private static DES CreateDes(string key)
        {
            if (string.IsNullOrEmpty(key)) throw new ArgumentException("DES key is empty", "key");
            byte[] k = new byte[8];
            byte[] kb = Encoding.UTF8.GetBytes(key);
            Array.Copy(kb, k, Math.Min(8, kb.Length));
            DES des = DES.Create();
            des.Key = k;
            des.IV = k;
            return des;
        }
    }
}
