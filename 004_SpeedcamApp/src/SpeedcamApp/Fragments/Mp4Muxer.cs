namespace SpeedcamApp.Fragments
{
    /// <summary>
    /// MP4 container facts the video screens compare against.
    /// </summary>
    internal static class Mp4Muxer
    {
        /// <summary>
        /// MIME type of the H.264 video track that the blackbox recorder writes.
        /// </summary>
        public const string VIDEO_MIME_TYPE = "video/avc";
    }
}
