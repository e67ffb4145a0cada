namespace A
{
    /// <summary>
    /// Reads Model's hidden strings. The table is encrypted and this source holds no decoder,
    /// so a read stops where the table is loaded.
    /// </summary>
    internal static class ND
    {
        internal static string K(int index)
        {
            return StringTable.GetString(index);
        }
    }
}
