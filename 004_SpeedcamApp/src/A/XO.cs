using System;

namespace A
{
    /// <summary>
    /// The salt of the purchase check's key. It is a hidden value: this source holds none.
    /// </summary>
    internal static class XO
    {
        internal static string I()
        {
            throw new NotSupportedException("The purchase key's salt is a hidden value; this source holds none.");
        }
    }
}
