namespace SpeedcamApp
{
    /// <summary>
    /// Keys and request codes shared by the update flow and permission handling; each request code
    /// is distinct so results can be told apart.
    /// </summary>
    internal static class Constants
    {
        public static class UPDATE_MODE
        {
            public static readonly string TITLE = "title";
            public static readonly string MESSAGE = "message";
            public static readonly string URL = "url";
            public static readonly string OPTIONALINSTALL = "optionalInstall";
        }

        public static class REQUESTCODE
        {
            public static readonly int PERMISSION = 1000;
            public static readonly int INSTALL = 1001;
            public static readonly int UPDATE = 1002;
        }
    }
}
