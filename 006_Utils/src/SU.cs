/// <summary>
/// Decryptor of Utils' string table.
/// </summary>
internal static class SU
{
	internal static byte[] Z(long key, global::System.IO.Stream stream)
	{
		throw new global::System.NotSupportedException("The string table is encrypted and this source holds no decoder.");
	}
}
