namespace A
{
    /// <summary>
    /// Reads the app's hidden strings from its StringTable (see AssemblyInfo.cs).
    /// </summary>
    internal static class XF
    {
        internal static string K(int offset)
        {
            return StringTable.Get(offset);
        }
    }
}
