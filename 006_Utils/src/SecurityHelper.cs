using System;
using System.Text;

namespace Utils
{
    /// <summary>
    /// Static class for security helper methods
    /// </summary>
    public static class SecurityHelper {
        public static string GetSHA1Hash(string data) {
            Sha1Hasher sha = new Sha1Hasher();
            // Lowercases and strips hyphens so the hash comes back as one unbroken lowercase
            // string.
            return sha.ComputeString(data, Encoding.UTF8).ToString().ToLower().Replace("-","");
        }
	}
}
