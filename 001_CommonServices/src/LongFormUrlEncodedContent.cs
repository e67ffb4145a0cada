using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;

namespace CommonServices
{
    /// <summary>
    /// Improved HttpContent wrapper for long content strings to get around the need
    /// for a patch to .net 4 http://social.msdn.microsoft.com/Forums/en/vbgeneral/thread/1466ade9-3c33-4a5a-8fa6-df0a462b95a4
    /// </summary>
    public class LongFormUrlEncodedContent : ByteArrayContent
    {
        /// <summary>
        /// Readies the content for sending.
        /// </summary>
        /// <param name="nameValueCollection">The list of keyed value pairs to send.</param>
        public LongFormUrlEncodedContent(IEnumerable<KeyValuePair<string, string>> nameValueCollection)
            : base(LongFormUrlEncodedContent.GetContentByteArray(nameValueCollection))
        {
            // Sets the form content type after the base constructor, which only carries the raw
            // bytes.
            this.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/x-www-form-urlencoded");
        }

        /// <summary>
        /// Gets the bytes sent over the wire as the encoded content.
        /// </summary>
        /// <param name="nameValueCollection">The list of keyed value pairs to send.</param>
        /// <returns>The encoded sequence of bytes to send.</returns>
        private static byte[] GetContentByteArray(IEnumerable<KeyValuePair<string, string>> nameValueCollection)
        {
            // Null input is rejected up front; an empty sequence yields a zero-length body.
            if (nameValueCollection == null)
            {
                throw new ArgumentNullException(A.TH.F(771));
            }

            StringBuilder builder = new StringBuilder();
            foreach (KeyValuePair<string, string> current in nameValueCollection)
            {
                // Separator goes before every pair except the first, so there is never a leading
                // or trailing '&'.
                if (builder.Length > 0)
                {
                    builder.Append('&');
                }
                builder.Append(LongFormUrlEncodedContent.Encode(current.Key));
                builder.Append('=');
                builder.Append(LongFormUrlEncodedContent.Encode(current.Value));
            }
            return System.Text.Encoding.GetEncoding(A.TH.F(810)).GetBytes(builder.ToString());
        }

        /// <summary>
        /// URL encodes a string
        /// </summary>
        /// <param name="data">The string to encode.</param>
        /// <returns>The encoded string.</returns>
        private static string Encode(string data)
        {
            // Null and empty values both encode as nothing, giving "key=" for that pair.
            if (string.IsNullOrEmpty(data))
            {
                return string.Empty;
            }
            return System.Net.WebUtility.UrlEncode(data).Replace(A.TH.F(831), A.TH.F(838));
        }
    }
}
