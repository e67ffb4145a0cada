namespace Model
{
    /// <summary>
    /// Asks the cloud to delete an uploaded blackbox video.
    /// </summary>
    public class BlackboxDeleteQuery
    {
        public string DeviceId { get; set; }

        public string VideoUri { get; set; }
    }
}
