/*
 * Logging backend that keeps info and error log paths in the app's cache directory and hands out
 * the error log as a read-write stream.
 */
using System.IO;
using System.Security;
using Android.Content;
using CommonServices;

using Java.Lang;


namespace AndroidServices
{
	public class AndroidLoggingService:LoggingService
	{
		private string infoLogFilename;
		private string errorLogFilename;

		public AndroidLoggingService (ContextWrapper context)
		{
		    var cacheDir = context.CacheDir.AbsolutePath;
            infoLogFilename = Path.Combine(cacheDir, "info.log");
            errorLogFilename = Path.Combine(cacheDir, "error.log");
        }

        public override Stream GetErrorLogStream()
        {
            // OpenOrCreate keeps existing content and starts at position 0; the caller owns and
            // must dispose the returned stream.
            return File.Open(errorLogFilename, FileMode.OpenOrCreate, FileAccess.ReadWrite);
        }
	}
}
