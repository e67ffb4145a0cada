namespace Model
{
    /// <summary>
    /// Text layout of a triplog point: "seconds,lat,lon,speed[,T];"
    /// </summary>
    public static class StringsAndData
    {
        public const string POINT_FORMAT = "{0},{1},{2}";
        public const string POINT_DOUBLE_FORMAT = "0.000000";
        public const string POINT_SPEED_SEPARATOR = ",";
        public const string SIGNIFICANT_TURN = ",T";
        public const string POINT_SEPARATOR = ";";
    }
}
