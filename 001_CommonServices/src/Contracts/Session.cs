namespace Contracts
{
	/// <summary>
	/// Names of the API's methods and form fields. A request carries its JSON in STRING_DATA and,
	/// in STRING_HASH, the SHA-1 of that JSON followed by the method name.
	/// </summary>
	public static class Session
	{
		public const string STRING_DATA = "data";
		public const string STRING_HASH = "hash";
		public const string METHOD_PROCESS_BLACKBOX_VIDEO = "blackbox/process";
		public const string URL_UPLOAD_BLACKBOX_VIDEOS = METHOD_PROCESS_BLACKBOX_VIDEO;
		public const string STRING_UPLOADED_FILE_PARAMETER_NAME = "file";
		public const string STRING_UPLOADED_FILE_PARAMETER_FILENAME = "filename";
		public const string STRING_UPLOADED_FILE_EXTENSION_ZIP = ".zip";
	}
}
