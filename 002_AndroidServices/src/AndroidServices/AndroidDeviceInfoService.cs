/*
 * Gathers device and app identity values for the device-info contract: identifiers, app version,
 * OS details, a user-agent string and a readable device name. DeviceSpecialID walks a fallback
 * chain through the telephony ID, the Wi-Fi MAC address, the Android ID and several system
 * properties, each read by its own property or by reflection. Most of these values are read once
 * from the context or the platform and cached in a private field, where null means not yet read.
 * Subclasses supply AppName and may set deviceIdOverride.
 */
using System;
using System.Globalization;
using System.Threading;
using Android.Content;
using Android.Net;
using Android.Net.Wifi;
using Android.OS;
using Android.Provider;
using Android.Telephony;
using Android.Widget;
using Contracts;
using Java.Lang;
using Newtonsoft.Json.Linq;
using URI = Android.Net.Uri;

namespace AndroidServices
{
    public abstract class AndroidDeviceInfoService : IDeviceInfoService
    {
		/// <summary>
		/// When a subclass sets this to a non-empty value, DeviceID returns it instead of querying
		/// the platform.
		/// </summary>
		protected string deviceIdOverride;
        /// <summary>
        /// Source of the content resolver, system services, package manager and class loader used
        /// by the lookups below.
        /// </summary>
        private ContextWrapper context;

        /// <summary>
        /// Supplied by each subclass; it leads the DeviceUserAgent string.
        /// </summary>
        public abstract string AppName { get; }

        public AndroidDeviceInfoService(ContextWrapper context)
        {
            this.context = context;
        }

        public string DeviceID
        {
            get
            {
                if (!string.IsNullOrEmpty(deviceIdOverride))
                {
                    return deviceIdOverride;
                }
                // A null or blank Android ID falls through to a newly generated GUID; nothing here
                // is cached, so each read queries the setting again.
                string deviceID = Settings.Secure.GetString(context.ContentResolver, Settings.Secure.AndroidId);
                if (string.IsNullOrWhiteSpace(deviceID))
                {
                    deviceID = Guid.NewGuid().ToString();
                }
                return deviceID;
            }
        }


        private string _deviceSpecialId;
        /// <summary>
        /// Returns the first non-empty identifier in this order: telephony device ID, Wi-Fi MAC,
        /// Android ID, then the three system properties. Each non-empty hit is cached in
        /// _deviceSpecialId. If every source is empty the result is empty, and the field keeps
        /// whatever the last property lookup returned, so a null there means the chain runs again
        /// on the next read, with the first three sources answering from their own caches.
        /// </summary>
        public string DeviceSpecialID
        {
            get
            {
                if (_deviceSpecialId != null)
                {
                    return _deviceSpecialId;
                }

                _deviceSpecialId = TelephonyDeviceId;
                if (!string.IsNullOrEmpty(_deviceSpecialId))
                {
                    return _deviceSpecialId;
                }

                _deviceSpecialId = WifiMacAddress;
                if (!string.IsNullOrEmpty(_deviceSpecialId))
                {
                    return _deviceSpecialId;
                }

                _deviceSpecialId = AndroidId;
                if (!string.IsNullOrEmpty(_deviceSpecialId))
                {
                    return _deviceSpecialId;
                }

                _deviceSpecialId = GetSystemProperty("tcc.hwinfo.uuid");
                if (!string.IsNullOrEmpty(_deviceSpecialId))
                {
                    return _deviceSpecialId;
                }

                _deviceSpecialId = GetSystemProperty("ril.serialnumber");
                if (!string.IsNullOrEmpty(_deviceSpecialId))
                {
                    return _deviceSpecialId;
                }

                _deviceSpecialId = GetSystemProperty("sys.serialnumber");
                if (!string.IsNullOrEmpty(_deviceSpecialId))
                {
                    return _deviceSpecialId;
                }

                return string.Empty;
            }
        }

        private string _appVersion;
        /// <summary>
        /// VersionName comes from the package manager for this app's own package; a null version
        /// name leaves the field null, so the query repeats on the next read.
        /// </summary>
        public string AppVersion
        {
            get
            {
                if (_appVersion == null)
                {
                    _appVersion = context.PackageManager.GetPackageInfo(context.PackageName, Android.Content.PM.PackageInfoFlags.MetaData).VersionName;
                }
                return _appVersion;
            }
        }

        public string OsFamily { get { return "Android"; } }

        public string OsVersion
        {
            get { return Build.VERSION.Release; }
        }

        /// <summary>
        /// Example: AppName "App", version "1.2" and Android release "9" give "App/1.2 (Android
        /// 9)".
        /// </summary>
        public string DeviceUserAgent
        {
            get { return string.Format("{0}/{1} ({2} {3})", AppName, AppVersion, OsFamily, OsVersion); }
        }

        public Model.OSType OSType { get { return Model.OSType.aOS; } }


        private string _deviceName;
        public string DeviceName
        {
            get
            {
                if (_deviceName != null)
                {
                    return _deviceName;
                }
                _deviceName = GetDeviceName();
                return _deviceName;
            }
        }

        private string _telephonyDeviceId;
        public string TelephonyDeviceId
        {
            get
            {
                if (_telephonyDeviceId != null)
                {
                    return _telephonyDeviceId;
                }
                // Looked up by the telephony service name string; a missing manager and a null
                // DeviceId both become an empty string.
                TelephonyManager telephonyMgr = (TelephonyManager)context.GetSystemService("phone");
                try
                {
                    _telephonyDeviceId = telephonyMgr == null ? string.Empty : telephonyMgr.DeviceId ?? string.Empty;
                }
                catch (Java.Lang.SecurityException)
                {
                    // A SecurityException is treated as no ID and cached as empty, so the call is
                    // not retried.
                    _telephonyDeviceId = string.Empty;
                }
                return _telephonyDeviceId;
            }
        }

        private string _wifiMacAddress;
        public string WifiMacAddress
        {
            get
            {
                if (_wifiMacAddress != null)
                {
                    return _wifiMacAddress;
                }

                // Set to empty before any lookup so that a missing Wi-Fi manager still caches a
                // result and later reads return at once.
                _wifiMacAddress = string.Empty;
                WifiManager wifiMng = (WifiManager)context.GetSystemService(Context.WifiService);
                if (wifiMng != null)
                {
                    if (wifiMng.ConnectionInfo != null)
                    {
                        var macAddress = wifiMng.ConnectionInfo.MacAddress;
                        if (macAddress != null)
                        {
                            // Colons are stripped, so "aa:bb:cc:dd:ee:ff" becomes "aabbccddeeff",
                            // the form compared against below.
                            _wifiMacAddress = macAddress.Replace(":", "");
                        }
                    }

                    // Only when no address was found and Wi-Fi is off does the getter switch the
                    // radio on to read the address, then switch it off again.
                    if (_wifiMacAddress.Length == 0 && wifiMng.WifiState == WifiState.Disabled)
                    {
                        wifiMng.SetWifiEnabled(true);
                        // Polls up to 10 times with 100 ms sleeps, so the calling thread can block
                        // for about one second; a null connection info or address ends the poll
                        // with the field still empty.
                        for (int i = 0; i < 10; i++)
                        {
                            if (wifiMng.WifiState == WifiState.Enabled)
                            {
                                var connectionInfo = wifiMng.ConnectionInfo;
                                if (connectionInfo == null) break;
                                var macAddress = connectionInfo.MacAddress;
                                if (macAddress == null) break;
                                _wifiMacAddress = macAddress.Replace(":", "");
                                break;
                            }
                            System.Threading.Thread.Sleep(100);
                        }
                        // Runs whether or not the poll found an address, returning the radio to
                        // the disabled state it had before.
                        wifiMng.SetWifiEnabled(false);
                    }
                }
                // The platform reports a fixed placeholder address when the real one is hidden.
                if (_wifiMacAddress == "020000000000")
                {
                    _wifiMacAddress = string.Empty;
                }
                return _wifiMacAddress;
            }
        }

        private string _androidId;
        public string AndroidId
        {
            get
            {
                if (_androidId != null)
                {
                    return _androidId;
                }
                // A null Android ID is stored as empty so the setting is read only once.
                _androidId = Settings.Secure.GetString(context.ContentResolver, Settings.Secure.AndroidId) ?? string.Empty;
                return _androidId;
            }
        }

        /// <summary>
        /// Reads an Android system property by reflection on the android.os.SystemProperties class
        /// and its static get(String) method, which is why the class object itself is passed as the
        /// invoke target. Any failure, from a missing class or method to an exception in the call,
        /// is swallowed and yields null, which DeviceSpecialID treats the same as empty.
        /// </summary>
        private string GetSystemProperty(string key)
        {
            string value = null;
            try
            {
                Class c = context.ClassLoader.LoadClass("android.os.SystemProperties");
                Java.Lang.Reflect.Method get = c.GetMethod("get", Class.FromType(typeof(Java.Lang.String)));
                Java.Lang.Object result = get.Invoke(c, new Java.Lang.Object[] { new Java.Lang.String(key) });
                if (result != null)
                {
                    value = result.ToString();
                }
            }
            catch
            {
            }
            return value;
        }

        /// <summary>
        /// Uppercases the first letter of each whitespace-separated word and leaves every other
        /// character as is. A word start stays pending across non-letters, so "9x phone" becomes
        /// "9X Phone" and "maker x1" becomes "Maker X1".
        /// </summary>
        private static string Capitalize(string str)
        {
            if (string.IsNullOrEmpty(str))
                return str;

            char[] chars = str.ToCharArray();
            bool isWordStart = true;
            string result = "";
            foreach (char c in chars)
            {
                if (isWordStart && char.IsLetter(c))
                {
                    result += char.ToUpper(c);
                    isWordStart = false;
                }
                else
                {
                    isWordStart |= char.IsWhiteSpace(c);
                    result += c;
                }
            }
            return result;
        }

        /// <summary>
        /// When the model already begins with the manufacturer name, ignoring case, only the
        /// capitalized model is returned: manufacturer "maker" and model "maker x1" give "Maker
        /// X1". Otherwise the capitalized manufacturer is prefixed to the model, which is left as
        /// reported: "maker" and "X1" give "Maker X1".
        /// </summary>
        private static string GetDeviceName()
        {
            string manufacturer = Build.Manufacturer;
            string model = Build.Model;

            if (model.StartsWith(manufacturer, StringComparison.OrdinalIgnoreCase))
            {
                return Capitalize(model);
            }
            else
            {
                if (manufacturer.Equals("htc", StringComparison.OrdinalIgnoreCase))
                {
                    // make sure "HTC" is fully capitalized.
                    manufacturer = manufacturer.ToUpper(CultureInfo.CreateSpecificCulture("en"));
                }
                return Capitalize(manufacturer) + " " + model;
            }
        }
    }
}
