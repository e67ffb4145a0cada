/*
 * Callbacks for mirror-mode changes, per-file video processing progress and newly created
 * directories. The enum lists the states a video passes through during upload or deletion.
 */
using System.IO;

namespace SpeedcamApp.AndroidComponents
{
    public delegate void MirrorModeChange(bool mirrorred);

    public delegate void OnBlackboxVideoProcessingStateChangedHandler(string filename, VideoOperationProgress progress);

    public delegate void OnNewDirectoryCreatedHandler(DirectoryInfo newDir);

    /// <summary>
    /// Upload states take values 0 to 5 and delete states take 6 to 9. Each ends in a done, failed
    /// or, for uploads, cancelled state.
    /// </summary>
    public enum VideoOperationState
    {
        UploadPending = 0,
        Uploading = 1,
        ServerProcessing = 2,
        UploadDone = 3,
        UploadCancelled = 4,
        UploadFailed = 5,
        DeletePending = 6,
        Deleting = 7,
        DeleteDone = 8,
        DeleteFailed = 9,
    }
}
