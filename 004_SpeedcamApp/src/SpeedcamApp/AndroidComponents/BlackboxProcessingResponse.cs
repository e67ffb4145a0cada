using CommonServices;

namespace SpeedcamApp.AndroidComponents
{
    /// <summary>
    /// Answer of the blackbox processing API to an uploaded video: the result code and, on
    /// success, where the processed video is kept in the cloud.
    /// </summary>
    public class BlackboxProcessingResponse : ServiceProxyResponse
    {
        public BlackboxProcessingResponseData data { get; set; }
    }

    public class BlackboxProcessingResponseData
    {
        public string Uri { get; set; }
    }
}
