using System;
using System.Text;

namespace Utils.Cryptography
{
    /// <summary>
    /// MD5 of a text, in the same form as SecurityHelper.GetSHA1Hash: the UTF-8 bytes hashed and
    /// given as one unbroken lowercase hex string.
    /// </summary>
    public static class MD5
    {
        public static string GetHashString(string data)
        {
            byte[] hash = System.Security.Cryptography.MD5.HashData(Encoding.UTF8.GetBytes(data));
            return BitConverter.ToString(hash).ToLower().Replace("-", "");
        }
    }
}
