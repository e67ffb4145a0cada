using System.Linq;
using Android.Media;
using Android.Provider;
using AndroidServices;
using Model;
using SpeedcamApp.AndroidComponents;

namespace A
{
	/// <summary>
	/// The background work of the video list: the thumbnail and the metadata of a row are loaded
	/// off the UI thread, and the address and cloud-state events update the rows they name.
	/// </summary>
	internal sealed partial class VideoListAdapter
	{
		/// <summary>
		/// Redraws the list on the fragment's UI thread; before the fragment is set, or once it has
		/// no activity, nothing is redrawn.
		/// </summary>
		private void RefreshView()
		{
			Android.App.Activity activity = _fragment == null ? null : _fragment.Activity;
			if (activity != null)
			{
				activity.RunOnUiThread(NotifyDataSetChanged);
			}
		}

		/// <summary>
		/// The reverse-geocoded address for the item whose Index is locationId. It is shown in the
		/// info line and kept in the video's metadata, so the next listing needs no query. Clears
		/// the processing flag taken by AddressInformationQueryer, so the next query may start. The
		/// geocoder raises this event for its other callers too, so an answer that arrives while no
		/// query of this list is open is not this list's and is ignored.
		/// </summary>
		private void RefresAddressInfo(int locationId, string address)
		{
			lock (_itemRefreshCloudStateLockObj)
			{
				if (!_isProcessing)
				{
					return;
				}
				_isProcessing = false;
			}
			VideoItem videoItem = _items.Find(item => item.Index == locationId);
			if (videoItem != null && !string.IsNullOrEmpty(address))
			{
				if (!videoItem.IsProtectedFile)
				{
					videoItem.DateInfoOrError = address;
				}
				if (MainService.Ready && MainService.Instance.BlackboxVideoRecorder != null)
				{
					string videoFileName = AndroidVideoRecorder.GetVideoFileName(videoItem.FilePathWithoutExtension);
					VideoMetadata metadata = MainService.Instance.BlackboxVideoRecorder.GetMetadata(videoFileName);
					if (metadata != null)
					{
						metadata.BeginLocationAddress = address;
						MainService.Instance.BlackboxVideoRecorder.SaveMetadata(videoFileName, metadata);
					}
				}
			}
			if (videoItem != null)
			{
				RefreshView();
			}
		}

		/// <summary>
		/// Upload and cloud-delete progress of one video file. Waiting and server-side states show
		/// an indeterminate bar (a value above 100), uploading shows its percentage, and a final
		/// state hides the bar; a finished upload marks the item as being in the cloud, a finished
		/// delete clears that mark.
		/// </summary>
		private void RefreshCloudProcessingState(string filename, VideoOperationProgress progress)
		{
			if (string.IsNullOrEmpty(filename) || progress == null)
			{
				return;
			}
			VideoItem videoItem = _items.Find(item => AndroidVideoRecorder.GetVideoFileName(item.FilePathWithoutExtension) == filename);
			if (videoItem == null)
			{
				return;
			}
			switch (progress.State)
			{
				case VideoOperationState.UploadPending:
				case VideoOperationState.ServerProcessing:
				case VideoOperationState.DeletePending:
				case VideoOperationState.Deleting:
					videoItem.ProgressValue = byte.MaxValue;
					break;
				case VideoOperationState.Uploading:
					videoItem.ProgressValue = progress.ProgressPercent;
					break;
				case VideoOperationState.UploadDone:
					videoItem.ProgressValue = null;
					videoItem.IsCloudUploadFinished = true;
					break;
				case VideoOperationState.DeleteDone:
					videoItem.ProgressValue = null;
					videoItem.IsCloudUploadFinished = false;
					break;
				default:
					videoItem.ProgressValue = null;
					break;
			}
			RefreshView();
		}

		private sealed partial class DataInitializer
		{
			/// <summary>
			/// Reads the video's metadata: the cloud mark, the start location, and the start
			/// address, which is queried when the metadata does not hold it yet.
			/// </summary>
			public void InitializeData()
			{
				if (!MainService.Ready || MainService.Instance.BlackboxVideoRecorder == null)
				{
					return;
				}
				VideoMetadata metadata = MainService.Instance.BlackboxVideoRecorder.GetMetadata(AndroidVideoRecorder.GetVideoFileName(VideoItem.FilePathWithoutExtension));
				if (metadata == null)
				{
					return;
				}
				VideoItem.IsCloudUploadFinished = !string.IsNullOrEmpty(metadata.CloudUrl);
				if (metadata.Locations != null)
				{
					VideoLocation start = metadata.Locations.FirstOrDefault(location => location != null && location.Location != null && location.Location.IsValid());
					if (start != null)
					{
						VideoItem.Location = start.Location;
					}
				}
				if (!string.IsNullOrEmpty(metadata.BeginLocationAddress))
				{
					if (!VideoItem.IsProtectedFile)
					{
						VideoItem.DateInfoOrError = metadata.BeginLocationAddress;
					}
				}
				else if (VideoItem.Location != null)
				{
					Fragment.QueryAddressInformationTask(Index);
				}
				Fragment.RefreshView();
			}
		}

		private sealed partial class VideoImageLoader
		{
			/// <summary>
			/// Makes the row's thumbnail from its video file, the way the recorder makes the cloud
			/// thumbnails.
			/// </summary>
			public void LoadVideoImage()
			{
				VideoItem videoItem = Fragment._items.Find(item => item.Index == Index);
				if (videoItem == null || videoItem.VideoImage != null || !videoItem.FileInfoAvailable)
				{
					return;
				}
				videoItem.VideoImage = ThumbnailUtils.CreateVideoThumbnail(AndroidVideoRecorder.GetVideoFileName(videoItem.FilePathWithoutExtension), ThumbnailKind.MicroKind);
				if (videoItem.VideoImage != null)
				{
					Fragment.RefreshView();
				}
			}
		}
	}
}
