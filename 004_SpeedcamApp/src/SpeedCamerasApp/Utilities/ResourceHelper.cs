/*
 * Resolves an Android string resource from its name at runtime, looking up its id within the app's
 * own package.
 */
using Android.Content;
using Android.Content.Res;
using Android.Locations;
using Android.Net;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace SpeedCamerasApp.Utilities
{
    class ResourceHelper
	{
        public ResourceHelper ()
		{
		}

        public static string GetStringByName(Context context, string resName)
        {
            if (string.IsNullOrEmpty(resName))
                return string.Empty;
            // An unknown name gets id 0 from GetIdentifier, so GetString throws rather than
            // returning empty.
            return context.Resources.GetString(context.Resources.GetIdentifier(resName, "string", context.PackageName));
        }
    }
}
