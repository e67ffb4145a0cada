namespace AndroidServices
{
    /// <summary>
    /// Raised when the dash-cam recorder reports a change of state or an error.
    /// </summary>
    public delegate void BlackboxStatusChange(BlackboxMessage msg);

    /// <summary>
    /// Values are numbered from 0 in order, so adding a member anywhere but the end renumbers the
    /// ones after it.
    /// </summary>
    public enum BlackboxMessage
    {
        RecordingStarted = 0,
        RecordingStoped,
        RecordingError,
        VideoSaved,
        SnapshotSaved,
        SnapshotNotSupported,
        CameraError,
        FullDisk,
        // The dash cam was turned off.
        BlackboxOff,
        // Recording paused because the GPS fix was lost.
        BlackboxRecordingPausedGpsLost,
        // Recording resumed because the GPS fix came back.
        BlackboxRecordingResumedGpsFound
    }
}
