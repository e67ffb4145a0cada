using System;
using System.Security.Cryptography;
using System.Text;

namespace Utils
{
    /// <summary>
    /// SHA-1 of a text, given as hex bytes joined by hyphens (e.g. "A9-99-3E-...").
    /// </summary>
    public class Sha1Hasher
    {
        public string ComputeString(string data, Encoding encoding)
        {
            return BitConverter.ToString(SHA1.HashData(encoding.GetBytes(data)));
        }
    }
}
