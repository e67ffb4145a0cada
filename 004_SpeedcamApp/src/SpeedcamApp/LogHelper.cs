using Android.App;
using Android.Util;

namespace SpeedcamApp
{
    /// <summary>
    /// Debug log of the screens and their back stack.
    /// </summary>
    public static class LogHelper
    {
        private const string Tag = "SpeedcamApp";

        public static void Debug(string message)
        {
            Log.Debug(Tag, message);
        }

        public static void Warning(string message)
        {
            Log.Warn(Tag, message);
        }

        /// <summary>
        /// Puts the transaction on the back stack under the name, and logs it.
        /// </summary>
        public static void AddToBackStack(FragmentTransaction transaction, string name)
        {
            transaction.AddToBackStack(name);
            Debug("AddToBackStack: " + name);
        }
    }
}
