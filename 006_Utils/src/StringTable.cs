/*
 * Serves string constants by byte offset from a block loaded once, at type initialization, from an
 * embedded resource named by Base64 text. FcdUtils and GeoUtils fetch all their keys and literals
 * through Get.
 */
namespace Utils
{
	internal class StringTable
	{
		internal static readonly byte[] Data;

		static StringTable()
		{
			if (Data != null)
			{
				return;
			}
			string a = "VXRpbHMk";
			byte[] bytes = global::System.Convert.FromBase64String(a);
			a = global::System.Text.Encoding.UTF8.GetString(bytes, 0, bytes.Length);
			global::System.IO.Stream manifestResourceStream = global::System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(a);
			Data = global::SU.Z(97L, manifestResourceStream);
		}

		/// <summary>
		/// The top bits of the first byte pick a one-, two- or four-byte length prefix. That length
		/// is the byte count of the UTF-16 text that follows, and a count below 1 yields an empty
		/// string.
		/// </summary>
		internal static string Get(int offset)
		{
			int count = 0;
			if ((Data[offset] & 128) == 0)
			{
				count = Data[offset];
				offset++;
			}
			else if ((Data[offset] & 64) == 0)
			{
				count = (Data[offset] & -129) << 8;
				count |= Data[offset + 1];
				offset += 2;
			}
			else
			{
				count = (Data[offset] & -193) << 24;
				count |= Data[offset + 1] << 16;
				count |= Data[offset + 2] << 8;
				count |= Data[offset + 3];
				offset += 4;
			}
			if (count < 1)
			{
				return string.Empty;
			}
			string text = global::System.Text.Encoding.Unicode.GetString(Data, offset, count);
			return string.Intern(text);
		}
	}
}
