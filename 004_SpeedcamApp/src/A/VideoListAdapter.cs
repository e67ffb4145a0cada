/*
 * Shows the .mp4 recordings in one folder as rows of a list and carries out the user's actions on
 * them. The constructor scans the folder, builds one VideoItem per file sorted by full path in
 * descending order, and at once deletes zero-length recordings. GetView fills each item lazily the
 * first time it is shown and starts background loaders keyed by the item's Index. The checkbox is
 * bound through a view tag, so selection is kept on the VideoItem rather than on the reusable row.
 * Most action methods act on the items whose IsSelected is true. Address lookups take turns
 * through _isProcessing under _itemRefreshCloudStateLockObj.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.IO;
using AndroidServices;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Java.Lang;
using Contracts;
using Java.Util;
using Java.Text;
using Model;
using SpeedcamApp;
using SpeedcamApp.AndroidComponents;
using Resource = SpeedcamApp.Resource;

namespace A
{
	// Implements IListAdapter, which means that this class provides the data displayed
	// in an android.widget.ListView.
	internal sealed partial class VideoListAdapter : BaseAdapter<object>
	{
		readonly LayoutInflater _layoutInflater;
		#region  [ FIELDS ]
		/// <summary>
		/// Backing list in display order. Positions shift after removals, so background work finds
		/// an item by VideoItem.Index, never by list position.
		/// </summary>
		private readonly List<VideoItem> _items = new List<VideoItem>();
		/// <summary>
		/// Guards _isProcessing, which AddressInformationQueryer uses so that only one address
		/// lookup holds the flag at a time.
		/// </summary>
		private readonly object _itemRefreshCloudStateLockObj = new object();
		#endregion
		#region  [ RESOURCE FIELDS ]
		readonly SpeedcamApp.Fragments.Adapters.VideoListTabFragment _fragment;
		#endregion
		#region  [ MODE FIELDS ]
		bool _isProcessing;
		bool _selectionModeActive;
		#endregion
		#region  [ PROPERTIES ]
		/// <summary>
		/// Turning selection mode off clears IsSelected on every item, so no hidden checkbox state
		/// carries into the next selection session. Both directions refresh the list so checkbox
		/// visibility follows.
		/// </summary>
		internal bool SelectionModeActive
		{
			get
			{
				return _selectionModeActive;
			}
			set
			{
				_selectionModeActive = value;
				if (!_selectionModeActive)
				{
					foreach (var item in _items)
					{
						item.IsSelected = false;
					}
				}
				NotifyDataSetChanged();
			}
		}
		#endregion

		#region  [ INITIALIZATION ]
		/// <summary>
		/// An empty path returns before _layoutInflater and _fragment are assigned. The list is
		/// then empty, so GetView and the dialog methods, which need them, have no rows to act on.
		/// </summary>
		public VideoListAdapter(LayoutInflater layoutInflater, SpeedcamApp.Fragments.Adapters.VideoListTabFragment fragment, string videoRecordingPath)
		{
			string directoryPath = videoRecordingPath;
			if (string.IsNullOrEmpty(directoryPath))
			{
				return;
			}
			if (Directory.Exists(directoryPath))
			{
				DirectoryInfo directory = new DirectoryInfo(directoryPath);
				// Only the top level is scanned. The attribute filter drops any directory entry
				// whose name happens to end in .mp4.
				List<FileInfo> files = directory.GetFiles("*.mp4", SearchOption.TopDirectoryOnly).Where(file => !file.Attributes.HasFlag(FileAttributes.Directory)).ToList();
				// Compares y to x, which gives descending order. For the timestamp-style names
				// GetView parses, this puts the newest recording first.
				files.Sort((FileInfo x, FileInfo y) => System.String.Compare(y.FullName, x.FullName, StringComparison.OrdinalIgnoreCase));
				// Index is assigned in sorted order, starting at 0. It stays fixed for the item's
				// lifetime and serves as its identity for background tasks.
				int index = 0;
				foreach (var file in files)
				{
					VideoItem video = new VideoItem()
					{
						FilePathWithoutExtension = Path.Combine(Path.GetDirectoryName(file.FullName), Path.GetFileNameWithoutExtension(file.FullName)),
						Index = index++
					};
					// Checks the file that AndroidVideoRecorder.GetVideoFileName names for the
					// item, not the scanned FileInfo directly. A missing file leaves
					// FileInfoAvailable false, which hides the cloud icon.
					FileInfo videoFile = new FileInfo(AndroidVideoRecorder.GetVideoFileName(video.FilePathWithoutExtension));
					if (videoFile.Exists)
					{
						// A zero-length recording is marked selected only so that
						// RemoveEmptyVideos below deletes it. Such an item is never also
						// protected, because protection is set only in the else branch, so the
						// constructor's call never shows the lock toast.
						if (videoFile.Length == 0)
						{
							video.IsSelected = true;
						}
						else
						{
							video.FileInfoAvailable = true;
							// A video the fragment reports as uploading is protected, and its info
							// line shows the locked text instead of details.
							if (fragment.IsUploadingThisVideo(videoFile.FullName))
							{
								video.IsProtectedFile = true;
								video.DateInfoOrError = fragment.Resources.GetString(Resource.String.lock_file_locked);
							}
						}
					}
					_items.Add(video);
				}
				// Runs after all items are added. It removes the zero-length ones from _items and
				// deletes their files before the adapter is first displayed.
				RemoveEmptyVideos();
			}
			_layoutInflater = layoutInflater;
			_fragment = fragment;
		}
		#endregion
		#region  [ PUBLIC METHODS ]
		/// <summary>
		/// Subscribes to the geocoder and cloud services only when they exist. Pair it with
		/// UnregisterEvents so the services do not keep calling into an adapter that is no longer
		/// shown.
		/// </summary>
		public void RegisterEvents()
		{
			if (MainService.Ready)
			{
				if (MainService.Instance.GeocoderService != null)
				{
					MainService.Instance.GeocoderService.OnGpsLocationReverseGeocodeCompleted += RefresAddressInfo;
				}
				if (MainService.Instance.BlackboxCloudService != null)
				{
					MainService.Instance.BlackboxCloudService.OnBlackboxVideoProcessingStateChanged += RefreshCloudProcessingState;
				}
			}
		}
		/// <summary>
		/// Removing a handler that was never added is a no-op for C# events. This makes the call
		/// harmless if the service was not ready at registration.
		/// </summary>
		public void UnregisterEvents()
		{
			if (MainService.Ready)
			{
				if (MainService.Instance.GeocoderService != null)
				{
					MainService.Instance.GeocoderService.OnGpsLocationReverseGeocodeCompleted -= RefresAddressInfo;
				}
				if (MainService.Instance.BlackboxCloudService != null)
				{
					MainService.Instance.BlackboxCloudService.OnBlackboxVideoProcessingStateChanged -= RefreshCloudProcessingState;
				}
			}
		}
		public override object this[int position]
		{
			get
			{
				return _items[position];
			}
		}
		public override int Count
		{
			get
			{
				return _items.Count;
			}
		}
		/// <summary>
		/// Every row reports the same id, -1. Items are tracked by VideoItem.Index internally, not
		/// by list item ids.
		/// </summary>
		public override long GetItemId(int position)
		{
			return -1;
		}
		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			View view = convertView;
			ViewHolder holder = null;
			if (view != null)
				holder = view.GetTag(Resource.Id.itemViewVideoTextViewVideoName) as ViewHolder;
			else
			{
				view = _layoutInflater.Inflate(Resource.Layout.item_view_video, null);
				holder = new ViewHolder();
				holder.VideoName = view.FindViewById<TextView>(Resource.Id.itemViewVideoTextViewVideoName);
				holder.VideoDateTime = view.FindViewById<TextView>(Resource.Id.itemViewVideoTextViewVideoDate);
				holder.VideoDateInfoOrError = view.FindViewById<TextView>(Resource.Id.itemViewVideoTextViewVideoInfo);
				holder.VideoImage = view.FindViewById<ImageView>(Resource.Id.itemViewVideoImageViewVideo);
				holder.VideoCloudState = view.FindViewById<ImageView>(Resource.Id.itemViewVideoImageViewCloudState);
				holder.VideoSelected = view.FindViewById<CheckBox>(Resource.Id.itemViewVideoCheckBoxSelected);
				holder.VideoProcessing = view.FindViewById<ProgressBar>(Resource.Id.itemViewVideoProgressBarVideoProcessing);
				view.SetTag(Resource.Id.itemViewVideoTextViewVideoName, holder);
				if (holder.VideoSelected != null)
				{
					CheckBox checkBox = holder.VideoSelected;
					// Attached once per inflated row, not per bind. It updates whichever VideoItem
					// is currently tagged on the checkbox, so a recycled row always writes to the
					// item it shows.
					checkBox.CheckedChange += delegate(object sender, CheckBox.CheckedChangeEventArgs e)
					{
						var item = checkBox.GetTag(Resource.Id.itemViewVideoTextViewVideoName) as VideoItem;
						item.IsSelected = checkBox.Checked;
					};
				}
			}
			// Runs once per item, on first display. IsDataInitialized is set at the end so later
			// binds reuse the stored name, date and image.
			if (!_items[position].IsDataInitialized)
			{
				_items[position].VideoName = Path.GetFileName(_items[position].FilePathWithoutExtension);
				Date videoDateTime = null;
				try
				{
					SimpleDateFormat format = new SimpleDateFormat("yyyy-MM-dd-HH-mm-ss");
					// A name that does not match the pattern throws or yields null. The empty
					// catch then leaves videoDateTime null, and the date text becomes an empty
					// string.
					videoDateTime = format.Parse(_items[position].VideoName);
				}
				catch
				{ }
				_items[position].VideoDateTime = videoDateTime == null ? string.Empty : new SimpleDateFormat("dd/MM/yyyy HH:mm:ss").Format(videoDateTime);
				// Both loaders get the stable Index rather than the position, because positions
				// can change before the background work finishes.
				LoadVideoImageTask(_items[position].Index);
				InitializeDataTask(_items[position].Index, holder);
				_items[position].IsDataInitialized = true;
			}
			if (holder.VideoImage != null)
			{
				holder.VideoImage.SetImageBitmap(ImageHelper.GetRoundedCornerBitmap(_items[position].VideoImage, 10));
			}
			if (holder.VideoCloudState != null)
			{
				// The cloud icon needs both flags. A finished upload whose local file is missing
				// or empty shows no icon.
				holder.VideoCloudState.Visibility = _items[position].FileInfoAvailable && _items[position].IsCloudUploadFinished ? ViewStates.Visible : ViewStates.Gone;
			}
			if (holder.VideoName != null)
			{
				holder.VideoName.Text = _items[position].VideoName;
			}
			if (holder.VideoDateTime != null)
			{
				holder.VideoDateTime.Text = _items[position].VideoDateTime;
			}
			if (holder.VideoDateInfoOrError != null)
			{
				holder.VideoDateInfoOrError.Text = _items[position].DateInfoOrError;
				// Only null hides the info line. An empty string keeps it visible with no text.
				holder.VideoDateInfoOrError.Visibility = _items[position].DateInfoOrError == null ? ViewStates.Gone : ViewStates.Visible;
			}
			if (holder.VideoProcessing != null)
			{
				if (_items[position].ProgressValue.HasValue)
				{
					holder.VideoProcessing.Visibility = ViewStates.Visible;
					// Values above 100 act as a marker for indeterminate progress. For example, 50
					// shows a half-filled bar, while 255 shows the spinning style.
					holder.VideoProcessing.Indeterminate = _items[position].ProgressValue.Value > 100;
					holder.VideoProcessing.Progress = (int)_items[position].ProgressValue;
				}
				else
				{
					holder.VideoProcessing.Visibility = ViewStates.Gone;
				}
			}
			if (holder.VideoSelected != null)
			{
				// Invisible rather than Gone keeps the checkbox's space, so row layout does not
				// shift when selection mode toggles.
				holder.VideoSelected.Visibility = _selectionModeActive ? ViewStates.Visible : ViewStates.Invisible;
				holder.VideoSelected.SetTag(Resource.Id.itemViewVideoTextViewVideoName, _items[position]);
				// The handler is added once, when the view is inflated, and reads the tag above.
				// Checked is set after the tag is updated, so the CheckedChange raised here writes
				// the item's own state back to it.
				holder.VideoSelected.Checked = _items[position].IsSelected;
			}
			return view;
		}
		#endregion
		#region  [ PRIVATE METHODS ]
		/// <summary>
		/// Starts image loading on a thread-pool task. The loader finds its item by Index through
		/// the adapter it holds in Fragment.
		/// </summary>
		private void LoadVideoImageTask(int index)
		{
			VideoImageLoader imageLoader = new VideoImageLoader();
			imageLoader.Index = index;
			imageLoader.Fragment = this;
			Task.Run(() => imageLoader.LoadVideoImage());
		}
		/// <summary>
		/// Starts data initialization only for local items without an image yet. Cloud files and
		/// items that already have a bitmap return before a task is started.
		/// </summary>
		private void InitializeDataTask(int index, ViewHolder holder)
		{
			DataInitializer initializer = new DataInitializer();
			initializer.Index = index;
			initializer.Fragment = this;
			initializer.VideoItem = _items.Find(item => item.Index == index);
			if (initializer.VideoItem == null)
			{
				return;
			}
			if (initializer.VideoItem.IsCloudFile)
			{
				return;
			}
			if (initializer.VideoItem.VideoImage != null)
			{
				return;
			}
			Task.Run(() => initializer.InitializeData());
		}
		/// <summary>
		/// Starts no task when the geocoder is unavailable. In that case the _isProcessing flag is
		/// never taken.
		/// </summary>
		private void QueryAddressInformationTask(int index)
		{
			AddressInformationQueryer queryer = new AddressInformationQueryer();
			queryer.Index = index;
			queryer.Adapter = this;
			if (!MainService.Ready || MainService.Instance.GeocoderService == null)
			{
				return;
			}
			Task.Run(() => queryer.QueryAddressInfo());
		}
		#endregion

		/// <summary>
		/// Deletes the video, metadata and thumbnail files of every selected, unprotected item that
		/// has a path, then drops those items from the list. Selected items with an empty path are
		/// removed from the list without any file deletion. Protected selected items stay listed
		/// and selected, and they trigger a single toast.
		/// </summary>
		public void RemoveEmptyVideos()
		{
			bool deleteFileFailed = false;
			List<VideoItem> itemsToDelete = _items.Where(item => item.IsSelected).ToList();
			foreach (var video in itemsToDelete)
			{
				if (video.IsProtectedFile)
				{
					deleteFileFailed = true;
				}
				else
				if (!string.IsNullOrEmpty(video.FilePathWithoutExtension))
				{
					File.Delete(AndroidVideoRecorder.GetVideoFileName(video.FilePathWithoutExtension));
					File.Delete(AndroidVideoRecorder.GetMetadataFileName(video.FilePathWithoutExtension));
					File.Delete(AndroidVideoRecorder.GetThumbnailFileName(video.FilePathWithoutExtension));
				}
			}
			// Uses the same condition as the loop above, so the list loses exactly the unprotected
			// selected items.
			int deletedItemsCount = _items.RemoveAll(item => item.IsSelected && !item.IsProtectedFile);
			NotifyDataSetChanged();
			if (deleteFileFailed && MainService.Ready)
			{
				MainService.Instance.ShowToast(Resource.String.video_remove_lock_failed, ToastLength.Short);
			}
		}
		/// <summary>
		/// Returns true once the dialog is shown, or when nothing is selected. With zero selected,
		/// no dialog appears and mode is not finished here. For example, with 3 selected, the
		/// plural message is formatted with 3. The button handlers run later, outside this try
		/// block.
		/// </summary>
		internal bool OnDeleteItemsModeFinished(ActionMode mode)
		{
			try
			{
				int itemsCount = SelectedItemsCount();
				if (itemsCount > 0)
				{
					Android.App.AlertDialog.Builder alert = new Android.App.AlertDialog.Builder(_fragment.Activity, Android.App.AlertDialog.ThemeHoloDark)
								.SetIcon(Resource.Mipmap.appicon)
								.SetTitle(Application.Context.Resources.GetString(Resource.String.info))
								.SetMessage(itemsCount == 1 ? Application.Context.Resources.GetString(Resource.String.remove_video_question) : string.Format(Application.Context.Resources.GetString(Resource.String.remove_videos_question), itemsCount))
								.SetCancelable(false)
								.SetPositiveButton(Application.Context.Resources.GetString(Resource.String.yes),
									delegate
									{
										RemoveEmptyVideos();
										mode.Finish();
									})
								.SetNegativeButton(Application.Context.Resources.GetString(Resource.String.no),
									delegate
									{
										mode.Finish();
									});
					alert.Create().Show();
				}
				return true;
			}
			catch
			{
				return false;
			}
		}
		/// <summary>
		/// The returned task is not awaited, so the method returns before the cloud deletion
		/// completes. The items stay in the local list.
		/// </summary>
		internal void DeleteVideosFromCloud()
		{
			var videos = _items.Where(item => item.IsSelected).Select(item => AndroidVideoRecorder.GetVideoFileName(item.FilePathWithoutExtension)).ToList();
			if (!videos.Any())
				return;
			Task task = MainService.Instance.BlackboxCloudService.DeleteVideosFromCloud(videos);
		}
		/// <summary>
		/// Same flow as OnDeleteItemsModeFinished, but confirming calls DeleteVideosFromCloud
		/// instead of deleting local files.
		/// </summary>
		internal bool OnDeleteCloudItemsModeFinished(ActionMode mode)
		{
			try
			{
				int itemsCount = SelectedItemsCount();
				if (itemsCount > 0)
				{
					Android.App.AlertDialog.Builder alert = new Android.App.AlertDialog.Builder(_fragment.Activity, Android.App.AlertDialog.ThemeHoloDark)
								.SetIcon(Resource.Mipmap.appicon)
								.SetTitle(Application.Context.Resources.GetString(Resource.String.info))
								.SetMessage(itemsCount == 1 ? Application.Context.Resources.GetString(Resource.String.remove_video_question) : string.Format(Application.Context.Resources.GetString(Resource.String.remove_videos_question), itemsCount))
								.SetCancelable(false)
								.SetPositiveButton(Application.Context.Resources.GetString(Resource.String.yes),
									delegate
									{
										DeleteVideosFromCloud();
										mode.Finish();
									})
								.SetNegativeButton(Application.Context.Resources.GetString(Resource.String.no),
									delegate
									{
										mode.Finish();
									});
					alert.Create().Show();
				}
				return true;
			}
			catch
			{
				return false;
			}
		}
		/// <summary>
		/// Deletes by the stable Index, not by position. File.Delete does not throw when a file is
		/// missing, so an absent thumbnail or metadata file does not fail the call. An IOException
		/// returns false and leaves the item listed.
		/// </summary>
		internal bool OnDeleteItemActionFinished(int index)
		{
			try
			{
				List<string> videoDirectories = _items.Where(item => item.Index == index).Select(item => item.FilePathWithoutExtension).ToList();
				if (videoDirectories.Any())
				{
					foreach (string videoDirectory in videoDirectories.Where(dir => !string.IsNullOrEmpty(dir)))
					{
						File.Delete(AndroidVideoRecorder.GetVideoFileName(videoDirectory));
						File.Delete(AndroidVideoRecorder.GetMetadataFileName(videoDirectory));
						File.Delete(AndroidVideoRecorder.GetThumbnailFileName(videoDirectory));
					}
				}
				int deletedItemsCount = _items.RemoveAll(item => item.Index == index);
				NotifyDataSetChanged();
				return true;
			}
			catch
			{
				return false;
			}
		}
		internal bool OnProtectItemFinished()
		{
			try
			{
				var videoPaths = _items.Where(item => item.IsSelected).Select(item => AndroidVideoRecorder.GetVideoFileName(item.FilePathWithoutExtension)).ToList();
				if (videoPaths.Any())
				{
					// Selected videos are moved into the recorder's SavePath.
					string protectedVideosDirectory = MainService.Instance.BlackboxVideoRecorder.SavePath;
					foreach (var filePath in videoPaths)
					{
						if (string.IsNullOrEmpty(filePath))
						{
							continue;
						}
						if (File.Exists(filePath))
						{
							string newFilePath = Path.Combine(protectedVideosDirectory, Path.GetFileName(filePath));
							int copyCount = 1;
							// Avoids overwriting an existing file. If clip.mp4 exists the name
							// tries clip_copy1.mp4, then clip_copy2.mp4, and so on until a free
							// name is found.
							while (File.Exists(newFilePath))
							{
								newFilePath = Path.Combine(protectedVideosDirectory, Path.GetFileNameWithoutExtension(filePath) + string.Format("_copy{0}", copyCount++) + Path.GetExtension(filePath));
							}
							File.Move(filePath, newFilePath);
							// The metadata file is moved to the name derived from the new video
							// path, so the two stay paired. The thumbnail is not moved.
							string metadataFile = AndroidVideoRecorder.GetMetadataFileName(filePath);
							if (File.Exists(metadataFile))
							{
								string newMetadataFile = AndroidVideoRecorder.GetMetadataFileName(newFilePath);
								File.Move(metadataFile, newMetadataFile);
							}
						}
					}
				}
				// Removes every selected item, including those whose file was missing. An
				// exception earlier leaves already-moved files moved and the list unchanged.
				_items.RemoveAll(item => item.IsSelected);
				NotifyDataSetChanged();
				return true;
			}
			catch
			{
				return false;
			}
		}
		/// <summary>
		/// Asks for confirmation only when the network service is an AndroidNetworkService
		/// reporting no Wi-Fi. If MainService is not ready, the check is skipped and the upload
		/// starts directly.
		/// </summary>
		internal void UploadVideosToCloud()
		{
			var videoPaths = _items.Where(item => item.IsSelected).Select(item => AndroidVideoRecorder.GetVideoFileName(item.FilePathWithoutExtension)).ToList();
			if (!videoPaths.Any())
				return;
			bool wifiAccessRequired = false;
			if (MainService.Ready)
			{
				if (MainService.Instance.NetworkService is AndroidNetworkService)
				{
					wifiAccessRequired = !(MainService.Instance.NetworkService as AndroidNetworkService).HasWifiAccess();
				}
			}
			if (wifiAccessRequired)
			{
				Android.App.AlertDialog.Builder alert = new Android.App.AlertDialog.Builder(_fragment.Activity, Android.App.AlertDialog.ThemeHoloDark)
							.SetIcon(Resource.Mipmap.appicon)
							.SetTitle(Application.Context.Resources.GetString(Resource.String.wifi_access_required))
							.SetMessage(Application.Context.Resources.GetString(Resource.String.wifi_access_required_message))
							.SetCancelable(false)
							.SetPositiveButton(Application.Context.Resources.GetString(Resource.String.upload),
								delegate
								{
									Task task = MainService.Instance.BlackboxCloudService.UploadVideos(videoPaths);
								})
							.SetNegativeButton(Application.Context.Resources.GetString(Resource.String.cancel),
								delegate { });
				alert.Create().Show();
				return;
			}
			MainService.Instance.BlackboxCloudService.UploadVideos(videoPaths);
		}
		/// <summary>
		/// Collects the CloudUrl of each selected video's metadata, one per line. An email-style
		/// send intent is opened only when at least one link exists, so a selection with no
		/// uploaded videos does nothing but return true.
		/// </summary>
		internal bool OnShareVideosFinished()
		{
			try
			{
				var videoPaths = _items.Where(item => item.IsSelected).Select(item => AndroidVideoRecorder.GetVideoFileName(item.FilePathWithoutExtension)).ToList();
				if (videoPaths.Any())
				{
					string urlMessage = string.Empty;
					foreach (string item in videoPaths)
					{
						VideoMetadata metadata = MainService.Instance.BlackboxVideoRecorder.GetMetadata(item);
						if (metadata != null)
						{
							if (!string.IsNullOrEmpty(metadata.CloudUrl))
							{
								urlMessage += metadata.CloudUrl + "\n";
							}
						}
					}
					if (!string.IsNullOrEmpty(urlMessage))
					{
						Intent sendIntent = new Intent(Intent.ActionSend);
						sendIntent.SetData(global::Android.Net.Uri.Parse("mailto:"));
						sendIntent.SetType("message/rfc822");
						sendIntent.PutExtra(Intent.ExtraSubject, this._fragment.Resources.GetString(Resource.String.share_links_title));
						sendIntent.PutExtra(Intent.ExtraText, urlMessage);
						this._fragment.StartActivity(sendIntent);
					}
				}
				return true;
			}
			catch
			{
				return false;
			}
		}
		#region  [ HELPER METHODS ]
		internal int SelectedItemsCount()
		{
			return _items.Count(item => item.IsSelected);
		}
		/// <summary>
		/// Sets the same flag on every item and refreshes, so the checkboxes of visible rows are
		/// rebound from the items.
		/// </summary>
		internal void SelectAllItems(bool IsSelected)
		{
			foreach (var item in _items)
			{
				item.IsSelected = IsSelected;
			}
			NotifyDataSetChanged();
		}
		#endregion

		#region  [ LOCAL CLASSES ]
		/// <summary>
		/// Extends Java.Lang.Object so it can be stored with View.SetTag.
		/// </summary>
		private class ViewHolder : Java.Lang.Object
		{
			public TextView VideoName { get; set; }
			public TextView VideoDateTime { get; set; }
			public TextView VideoDateInfoOrError { get; set; }
			public ImageView VideoImage { get; set; }
			public ImageView VideoCloudState { get; set; }
			public CheckBox VideoSelected { get; set; }
			public ProgressBar VideoProcessing { get; set; }
		}
		/// <summary>
		/// Extends Java.Lang.Object so it can be tagged on the row checkbox. Its mutable flags are
		/// the single source of truth for selection and display state.
		/// </summary>
		internal class VideoItem : Java.Lang.Object
		{
			public int Index { get; set; }
			public bool IsDataInitialized { get; set; }
			public string FilePathWithoutExtension { get; set; }
			public string VideoName { get; set; }
			public string VideoDateTime { get; set; }
			public string DateInfoOrError { get; set; }
			public Android.Graphics.Bitmap VideoImage { get; set; }
			/// <summary>
			/// A null value hides the progress bar. Values from 0 to 100 show determinate progress,
			/// and higher values show indeterminate progress.
			/// </summary>
			public byte? ProgressValue { get; set; }
			public GpsLocation Location { get; set; }
			public bool FileInfoAvailable { get; set; }
			public bool IsCloudFile { get; set; }
			public bool IsCloudUploadFinished { get; set; }
			public bool IsSelected { get; set; }
			public bool IsProtectedFile { get; set; }
		}
		private sealed partial class DataInitializer
		{
			/// <summary>
			/// Despite its name, this property holds the adapter whose item with the matching Index
			/// is initialized.
			/// </summary>
			public VideoListAdapter Fragment { get; set; }
			public Int32 Index { get; set; }
			public VideoItem VideoItem { get; set; }
		}
		private sealed partial class VideoImageLoader
		{
			/// <summary>
			/// Holds the adapter; the loader looks up its item by Index through it.
			/// </summary>
			public VideoListAdapter Fragment { get; set; }
			public Int32 Index { get; set; }
		}
		private sealed class AddressInformationQueryer
		{
			public VideoListAdapter Adapter { get; set; }
			public Int32 Index { get; set; }
			/// <summary>
			/// Polls every 500 ms until it can claim _isProcessing under the lock. The event is
			/// never set, so WaitOne serves only as a timed sleep. Once the flag is claimed, a
			/// geocode request is made for a valid location and the flag stays set here. When there
			/// is no item or no valid location, the flag is released at once so other queries can
			/// proceed.
			/// </summary>
			public void QueryAddressInfo()
			{
				while (true)
				{
					lock (Adapter._itemRefreshCloudStateLockObj)
					{
						if (!Adapter._isProcessing)
						{
							Adapter._isProcessing = true;
							break;
						}
					}
					using (var wait = new ManualResetEvent(false))
					{
						wait.WaitOne(TimeSpan.FromMilliseconds(500));
					}
				}
				// Looks the item up by Index, because it may have been removed or moved while this
				// task was waiting.
				var videoItem = Adapter._items.Find(item => item.Index == Index);
				if (videoItem != null && videoItem.Location != null && videoItem.Location.IsValid())
				{
					MainService.Instance.GeocoderService.GetAddressInfoForLocation(Index, videoItem.Location.Lat, videoItem.Location.Lon);
				}
				else
				{
					lock (Adapter._itemRefreshCloudStateLockObj)
					{
						Adapter._isProcessing = false;
					}
				}
			}
		}
		#endregion
	}
}
