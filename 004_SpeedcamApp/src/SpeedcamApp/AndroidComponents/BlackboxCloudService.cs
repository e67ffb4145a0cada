/*
 * Keeps two first-in-first-out queues of blackbox video paths, one for uploading to the cloud and
 * one for deleting from it, and reports every state change through
 * OnBlackboxVideoProcessingStateChanged. UploadVideos and DeleteVideosFromCloud enqueue new paths
 * and, when the matching busy flag is not set, start a worker that dequeues one path, processes
 * it, then calls itself until its queue is empty. An upload sends the file with a signed query,
 * stores the returned URL in the video's metadata and copies that metadata to the cloud folder. A
 * delete reads that URL back, asks the server to remove the video and clears the local URL again.
 * Progress reported by the uploader is forwarded under the path held in mActiveVideo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using AndroidServices;
using CommonServices;
using Contracts;
using Model;
using Newtonsoft.Json;
using Utils;

namespace SpeedcamApp.AndroidComponents
{
    public class BlackboxCloudService
    {
        private AndroidVideoRecorder mBlackboxVideoRecorder;
        private IUserSettingsManager mUserSettingsManager;
        private IDeviceInfoService mDeviceInfoService;
        private ILoggingService mLoggingService;
        /// <summary>
        /// Paths waiting for upload; the path being transferred has already been dequeued and is
        /// tracked in mActiveVideo instead.
        /// </summary>
        private Queue<string> mVideosToUpload;
        private Queue<string> mVideosToDelete;
        private ProgressMultiUploader mUploader;
        private SpeedometerApiHttpClient mHttpClient;
        /// <summary>
        /// Created once and shared by every upload; Progress&lt;T&gt; raises ProgressChanged on the
        /// synchronization context captured when it was constructed, so handlers may run after the
        /// reporting call has returned.
        /// </summary>
        private Progress<VideoOperationProgress> mProgress;
        /// <summary>
        /// Shared by every upload in a run; after CancelUpload it stays cancelled until the upload
        /// queue empties, and only then does uploadVideo replace it.
        /// </summary>
        private CancellationTokenSource mCancellationTokenSource;
        /// <summary>
        /// Set by uploadFileAsync when a transfer starts and cleared by uploadVideo after each
        /// file, before the next one is dequeued.
        /// </summary>
        private bool mIsUploading;
        private bool mIsDeleting;
        /// <summary>
        /// Last path passed to uploadFileAsync; it is not cleared afterwards, so readers check
        /// mIsUploading first.
        /// </summary>
        private string mActiveVideo;
        public event OnBlackboxVideoProcessingStateChangedHandler OnBlackboxVideoProcessingStateChanged;

        public BlackboxCloudService(AndroidVideoRecorder blackboxVideoRecorder,
            IUserSettingsManager userSettingsManager, IDeviceInfoService deviceInfoService, ILoggingService loggingService)
        {
            mDeviceInfoService = deviceInfoService;
            mUserSettingsManager = userSettingsManager;
            mBlackboxVideoRecorder = blackboxVideoRecorder;
            mLoggingService = loggingService;
            mVideosToUpload = new Queue<string>();
            mVideosToDelete = new Queue<string>();
            mProgress = new Progress<VideoOperationProgress>();
            // Subscribed once here, so every progress report from any upload goes through
            // MProgress_ProgressChanged.
            mProgress.ProgressChanged += MProgress_ProgressChanged;
            mCancellationTokenSource = new CancellationTokenSource();
        }

        /// <summary>
        /// Cancels the token of the current run, which affects the active transfer and every file
        /// still queued, since they all receive this same token until the queue drains.
        /// </summary>
        public void CancelUpload()
        {
            mCancellationTokenSource.Cancel();
        }

        /// <summary>
        /// True while a transfer is active or paths are still waiting, which also covers the short
        /// gap between two files.
        /// </summary>
        public bool IsUploading() => mIsUploading || mVideosToUpload.Any();

        /// <summary>
        /// Example: with a.mp4 active and b.mp4 queued, both a.mp4 and b.mp4 return true and c.mp4
        /// returns false; mActiveVideo is only compared while mIsUploading is set.
        /// </summary>
        public bool IsUploadingVideo(string videoFilePath) =>
            IsUploading() && ((mIsUploading && mActiveVideo.Equals(videoFilePath)) || mVideosToUpload.Contains(videoFilePath));

        public async Task UploadVideos(IEnumerable<string> videoFilesPaths)
        {
            // The uploader is created on first use and then reused for all later uploads.
            if (mUploader == null)
            {
                mUploader = new ProgressMultiUploader(SpeedometerApiHttpClient.apiBaseAddress + Session.URL_UPLOAD_BLACKBOX_VIDEOS);
            }

            foreach (var videoFilePath in videoFilesPaths)
            {
                // Duplicates are checked only against the waiting queue, so a path that is
                // currently being transferred can be queued again.
                if (!mVideosToUpload.Contains(videoFilePath))
                {
                    mLoggingService.Info($"Adding to VideosToUpload: {videoFilePath}");
                    mVideosToUpload.Enqueue(videoFilePath);
                    OnBlackboxVideoProcessingStateChanged?.Invoke(videoFilePath, new VideoOperationProgress()
                    {
                        State = VideoOperationState.UploadPending
                    });
                }
            }

            // When a run is already active this call only enqueues, and the running loop picks the
            // new paths up; otherwise the returned task completes only after the whole queue has
            // been processed.
            if (mVideosToUpload.Any() && !mIsUploading)
            {
                await uploadVideo();
            }
            else
            {
                mLoggingService.Warn($"Will not call uploadVideo(). mVideosToUpload.Count={mVideosToUpload.Count}; mIsUploading={mIsUploading}");
            }
        }

        /// <summary>
        /// Dequeue throws on an empty queue, so this is only called after checking that at least
        /// one path is waiting.
        /// </summary>
        private async Task uploadVideo()
        {
            var videoFilePath = mVideosToUpload.Dequeue();
            mLoggingService.Info($"Popped from VideosToUpload: {videoFilePath}");

            try
            {
                var fileUrl = await uploadFileAsync(videoFilePath);

                // A null URL means uploadFileAsync got an empty response or a result code other
                // than Ok.
                if (fileUrl != null)
                {
                    mLoggingService.Info($"fileUrl:'{fileUrl}'");
                    var metadata = mBlackboxVideoRecorder.GetMetadata(videoFilePath);
                    // Without metadata the upload is still reported as done, but the URL is not
                    // stored anywhere.
                    if (metadata != null)
                    {
                        metadata.CloudUrl = fileUrl;
                        mBlackboxVideoRecorder.SaveMetadata(videoFilePath, metadata);
                        // The URL is saved to the metadata before the copy, so the metadata in the
                        // cloud folder already includes CloudUrl.
                        mBlackboxVideoRecorder.CopyMetadataToCloudFolder(videoFilePath);
                    }
                    OnBlackboxVideoProcessingStateChanged?.Invoke(videoFilePath, new VideoOperationProgress()
                    {
                        State = VideoOperationState.UploadDone
                    });
                }
                else
                {
                    mLoggingService.Error("fileUrl not received!", null);
                    // Cancellation is reported only on this path; an exception thrown during a
                    // cancelled transfer lands in the catch below and is reported as UploadFailed.
                    OnBlackboxVideoProcessingStateChanged?.Invoke(videoFilePath, new VideoOperationProgress()
                    {
                        State = mCancellationTokenSource.IsCancellationRequested ? VideoOperationState.UploadCancelled : VideoOperationState.UploadFailed
                    });
                }
            }
            catch (Exception ex)
            {
                mLoggingService.Error("Exception while uploading!", ex);
                if (ex is WebException)
                {
                    mLoggingService.Error("WebException.Status="+((WebException)ex).Status, null);
                }
                OnBlackboxVideoProcessingStateChanged?.Invoke(videoFilePath, new VideoOperationProgress()
                {
                    State = VideoOperationState.UploadFailed
                });
            }

            // Every outcome, whether success, failure or exception, reaches this point, so one
            // failed file never stops the rest of the queue.
            mIsUploading = false;
            if (mVideosToUpload.Any())
            {
                await uploadVideo();
            }
            else
            {
                mLoggingService.Info("No more videos to upload");
                //reset cancellation token for next upload action
                if (mCancellationTokenSource.IsCancellationRequested)
                {
                    mCancellationTokenSource = new CancellationTokenSource();
                }
            }
        }

        /// <summary>
        /// The progress value carries no path, so the report is attributed to whatever mActiveVideo
        /// holds when the handler runs.
        /// </summary>
        private void MProgress_ProgressChanged(object sender, VideoOperationProgress e)
        {
            OnBlackboxVideoProcessingStateChanged?.Invoke(mActiveVideo, e);
        }

        /// <summary>
        /// Builds the signed form fields, sends the file through the shared uploader and returns
        /// the server's video URI, or null when the response is empty or its result is not Ok.
        /// </summary>
        private async Task<string> uploadFileAsync(string filePath)
        {
            mIsUploading = true;
            mActiveVideo = filePath;
            var query = new BlackboxProcessQuery()
            {
                DeviceId = mDeviceInfoService.DeviceID,
                Culture = mUserSettingsManager.Language,
                ImperialUnits = mUserSettingsManager.UnitSystem == UnitSystem.Imperial
            };

            var queryData = JsonConvert.SerializeObject(query);
            var parameters = new Dictionary<string, string>();
            parameters.Add(Contracts.Session.STRING_DATA, queryData);
            // The hash is SHA-1 of the JSON text followed by the method name constant, sent next
            // to the data in the same request.
            parameters.Add(Contracts.Session.STRING_HASH, SecurityHelper.GetSHA1Hash(queryData + Contracts.Session.METHOD_PROCESS_BLACKBOX_VIDEO));

            var fileParameter = new Dictionary<string, string>();
            fileParameter.Add(Contracts.Session.STRING_UPLOADED_FILE_PARAMETER_NAME, filePath);
            // The upload file name is the local path with only its extension replaced by the zip
            // extension constant; folder and base name stay as they are.
            fileParameter.Add(Contracts.Session.STRING_UPLOADED_FILE_PARAMETER_FILENAME, System.IO.Path.ChangeExtension(filePath, Contracts.Session.STRING_UPLOADED_FILE_EXTENSION_ZIP));
            var responseString = await mUploader.UploadAsync(parameters, fileParameter, mCancellationTokenSource.Token, mProgress);

            if (!string.IsNullOrEmpty(responseString))
            {
                var response = JsonConvert.DeserializeObject<BlackboxProcessingResponse>(responseString);
                if (response.result == ResultCode.Ok)
                {
                    return response.data.Uri;
                }
                else
                {
                    mLoggingService.Error("UploadBlackboxVideoResponse.result=" + response.result.ToString(), null);
                }
            }

            return null;
        }

        /// <summary>
        /// Mirrors UploadVideos for deletion: unseen paths are queued and reported as
        /// DeletePending, and the HTTP client is created on first use and reused.
        /// </summary>
        public async Task DeleteVideosFromCloud(IEnumerable<string> videoFilesPaths)
        {
            if (mHttpClient == null)
            {
                mHttpClient = new SpeedometerApiHttpClient(mDeviceInfoService.DeviceUserAgent, false);
            }

            foreach (var videoFilePath in videoFilesPaths)
            {
                if (!mVideosToDelete.Contains(videoFilePath))
                {
                    mLoggingService.Info($"Adding to VideosToDelete: {videoFilePath}");
                    mVideosToDelete.Enqueue(videoFilePath);
                    OnBlackboxVideoProcessingStateChanged?.Invoke(videoFilePath, new VideoOperationProgress()
                    {
                        State = VideoOperationState.DeletePending
                    });
                }
            }

            if (mVideosToDelete.Any() && !mIsDeleting)
            {
                await deleteVideo();
            }
        }

        /// <summary>
        /// Handles the head of the delete queue, then recurses while paths remain; each file ends
        /// in exactly one of DeleteDone or DeleteFailed, and Deleting is raised only before an
        /// actual request.
        /// </summary>
        private async Task deleteVideo()
        {
            var videoFilePath = mVideosToDelete.Dequeue();
            mLoggingService.Info($"Popped from VideosToDelete: {videoFilePath}");

            try
            {
                var metadata = mBlackboxVideoRecorder.GetMetadata(videoFilePath);
                // Without a saved cloud URL there is nothing to delete remotely, so this fails
                // without any request. The next queued file is still processed afterwards.
                if (metadata == null || string.IsNullOrEmpty(metadata.CloudUrl))
                {
                    OnBlackboxVideoProcessingStateChanged?.Invoke(videoFilePath, new VideoOperationProgress()
                    {
                        State = VideoOperationState.DeleteFailed
                    });
                }
                else
                {
                    OnBlackboxVideoProcessingStateChanged?.Invoke(videoFilePath, new VideoOperationProgress()
                    {
                        State = VideoOperationState.Deleting
                    });

                    var query = new BlackboxDeleteQuery()
                    {
                        VideoUri = metadata.CloudUrl,
                        DeviceId = mDeviceInfoService.DeviceID
                    };

                    var result = await mHttpClient.DeleteVideoAsync(query);
                    if (result == ResultCode.Ok)
                    {
                        mLoggingService.Info("DeleteBlackboxVideoRequest completed successfuly. Request queued in the cloud.");
                        //clear the local file's metadata.CloudUrl and delete the metadata file from the cloud folder,
                        //this video will appear as a new video to be uploaded
                        var localPath = videoFilePath.Replace(mBlackboxVideoRecorder.CloudPath, mBlackboxVideoRecorder.SavePath);
                        var localVideoMetadata = mBlackboxVideoRecorder.GetMetadata(localPath);

                        if (localVideoMetadata != null)
                        {
                            localVideoMetadata.CloudUrl = null;
                            mBlackboxVideoRecorder.SaveMetadata(localPath, localVideoMetadata);
                        }

                        // The cloud-folder metadata is removed even when no local metadata was
                        // found.
                        mBlackboxVideoRecorder.RemoveMetadataFromCloudFolder(videoFilePath);

                        OnBlackboxVideoProcessingStateChanged?.Invoke(videoFilePath, new VideoOperationProgress()
                        {
                            State = VideoOperationState.DeleteDone
                        });
                    }
                    else
                    {
                        mLoggingService.Error("DeleteBlackboxVideoRequest.result=" + result.ToString(), null);
                        OnBlackboxVideoProcessingStateChanged?.Invoke(videoFilePath, new VideoOperationProgress()
                        {
                            State = VideoOperationState.DeleteFailed
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                mLoggingService.Error("Exception while requesting deleting!", ex);
                if (ex is WebException)
                {
                    mLoggingService.Error("WebException.Status=" + ((WebException)ex).Status, null);
                }
                OnBlackboxVideoProcessingStateChanged?.Invoke(videoFilePath, new VideoOperationProgress()
                {
                    State = VideoOperationState.DeleteFailed
                });
            }

            // As in the upload loop, every outcome reaches this point, so one failure does not
            // stop the remaining deletions.
            mIsDeleting = false;
            if (mVideosToDelete.Any())
            {
                await deleteVideo();
            }
        }
    }
}
