using System.Text.RegularExpressions;

namespace SpeedcamApp
{
    /// <summary>
    /// Checks of e-mail addresses typed by the user.
    /// </summary>
    internal static class EmailAddressExtensions
    {
        /// <summary>
        /// One "@" with a non-empty local part before it and a dotted domain after it, and no
        /// spaces: "a.b@example.com" passes, "a@b", "a b@c.com" and "@c.com" do not.
        /// </summary>
        private static readonly Regex EmailPattern = new Regex(@"^[^@\s]+@[^@\s.]+(\.[^@\s.]+)+$", RegexOptions.Compiled);

        public static bool IsValidEmailAddress(this string address)
        {
            return address != null && EmailPattern.IsMatch(address);
        }
    }
}
