/*
 * Provides the two list adapters nested in MainService. SpeedcamListAdapter binds SpeedcamDistance
 * entries to recycled rows, caches each row's TextViews in a ViewHolder kept as a view tag, and
 * fills in the city, the formatted distance and a type glyph. TripLogAdapter flattens trip logs
 * into one list that mixes string section headers with TripLog rows, grouped as currently
 * recording, today, yesterday and older; headers are disabled and report id -1. Select mode shows
 * per-row checkboxes bound to each TripLog's Selected flag, which the delete, export and
 * select-all methods then read or set.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using System.IO;
using Android.Content;
using Android;
using Android.Content.Res;
using Android.Locations;
using System.Timers;
using Android.OS;
using SpeedcamApp.AndroidComponents;

using CommonServices;
using SpeedcamApp.Activities;
using Model;
using AndroidLocation = Android.Locations.Location;
using static Contracts.IUserSettingsManager;
using Utils;
using Contracts;
using Xamarin.InAppBilling;

namespace SpeedcamApp.AndroidComponents
{
    public partial class MainService
    {


        #region  Adapters 
        internal class SpeedcamListAdapter : BaseAdapter
        {
            /// <summary>
            /// SetTag with a key needs an id resource; keying on this id lets GetView find the
            /// cached ViewHolder again on a recycled row.
            /// </summary>
            private const int ViewHolderTagKey = Resource.Id.LIST_TAG_ID;

            private LayoutInflater inflater = (LayoutInflater)Application.Context.GetSystemService(Context.LayoutInflaterService);
            /// <summary>
            /// ElementAt and Count() walk this sequence on every call unless it is a list or
            /// collection, so a lazy query is evaluated again for each row drawn.
            /// </summary>
            internal IEnumerable<SpeedcamDistance> Speedcams;
            private IUserSettingsManager settings;

            public SpeedcamListAdapter(IEnumerable<SpeedcamDistance> speedcams, IUserSettingsManager settings)
            {
                Speedcams = speedcams;
                this.settings = settings;
            }

            /// <summary>
            /// Uses the camera's own SpeedcamId as the row id, so the id follows the camera rather
            /// than its position.
            /// </summary>
            public override long GetItemId(int position)
            {
                return Speedcams.ElementAt(position).Speedcam.SpeedcamId;
            }

            /// <summary>
            /// Inflates a row and its holder only when no recycled view is passed; every field is
            /// rewritten on each call, because a recycled row still shows the text of the entry it
            /// last displayed.
            /// </summary>
            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                var entry = Speedcams.ElementAt(position);
                ViewHolder holder = null;
                var view = convertView;


                if (view == null)
                {
                    // Inflated with no parent, so the root's layout parameters from the XML are
                    // not applied.
                    view = inflater.Inflate(Resource.Layout.CamListRowView, null);

                    holder = new ViewHolder();
                    holder.TextViewCity = view.FindViewById<TextView>(Resource.Id.city);
                    holder.TextViewCity.Selected = true;
                    holder.TextViewCity.SetTypeface(BaseActivity.FontRobotoLight, TypefaceStyle.Normal);

                    holder.TextViewDistance = view.FindViewById<TextView>(Resource.Id.distanceCamAhead);
                    holder.TextViewDistance.SetTypeface(BaseActivity.FontRobotoLight, TypefaceStyle.Bold);

                    holder.TextViewSpeedcamType = view.FindViewById<TextView>(Resource.Id.speedcamTypeTextView);
                    holder.TextViewSpeedcamType.SetTypeface(BaseActivity.FontCyradex, TypefaceStyle.Normal); ;

                    view.SetTag(ViewHolderTagKey, holder);
                }
                else
                {
                    holder = (ViewHolder)view.GetTag(ViewHolderTagKey);
                }

                // Shows the camera's address when it has one; otherwise looks up a string resource
                // by the name GetTypeName returns, giving a localized type label.
                if (!string.IsNullOrEmpty(entry.Speedcam.AddressInfo))
                {
                    holder.TextViewCity.Text = entry.Speedcam.AddressInfo;
                }
                else
                {
                    holder.TextViewCity.Text = SpeedCamerasApp.Utilities.ResourceHelper.GetStringByName(Application.Context, entry.GetTypeName());
                }
                // Puts the string form of the whole formatted result into one view, whereas the
                // current-trip row shows its Distance and Units in separate views.
                holder.TextViewDistance.Text = UnitConversionUtils.FormatDistance(entry.Distance, settings.UnitSystem).ToString();


                // ZoneSpeedCamera gets the danger glyph. Any type not listed here falls
                // through to the police glyph.
                switch (entry.Speedcam.Type)
                {
                    case SpeedcamTypeEnum.ZoneSpeedCamera:
                        holder.TextViewSpeedcamType.Text = CharacterUtils.Danger;
                        break;
                    case SpeedcamTypeEnum.SpeedCamera:
                    case SpeedcamTypeEnum.MovingPoliceMan:
                    case SpeedcamTypeEnum.TrafficSignal:
                        holder.TextViewSpeedcamType.Text = CharacterUtils.Speedcamera;
                        break;
                    case SpeedcamTypeEnum.LightSpeed:
                    case SpeedcamTypeEnum.SpeedRedLightCamera:
                        holder.TextViewSpeedcamType.Text = CharacterUtils.Redlight;
                        break;
                    default:
                        holder.TextViewSpeedcamType.Text = CharacterUtils.Police;
                        break;
                }



                return view;
            }

            /// <summary>
            /// Returns null for every position; a row's data is reached through Speedcams or the
            /// camera id from GetItemId instead.
            /// </summary>
            public override Java.Lang.Object GetItem(int position)
            {
                return null;
            }

            public override int Count
            {
                get { return Speedcams.Count(); }
            }

            /// <summary>
            /// Derives from Java.Lang.Object because SetTag only accepts Java objects.
            /// </summary>
            class ViewHolder : Java.Lang.Object
            {
                public TextView TextViewCity;
                public TextView TextViewDistance;
                public TextView TextViewSpeedcamType;
            }
        }

        /// <summary>
        /// Adapter for trip history. Positions index a flat list of header strings and TripLog
        /// rows, so every member that takes a position has to handle both kinds.
        /// </summary>
        internal class TripLogAdapter : BaseAdapter<object>
        {
            /// <summary>
            /// Built once in the constructor: each header string is followed by the trips it
            /// counts, for example header, trip, trip, header, trip.
            /// </summary>
            public List<object> TripLogs;
            private readonly LayoutInflater inflater;
            private readonly BaseActivity context;
            /// <summary>
            /// -1 means no trip is recording; GetView then never picks the current-trip layout.
            /// </summary>
            private readonly int currentTriplogId = -1;
            private readonly UnitSystem unitSystem;
            private readonly TriplogService triplogService;

            bool selectMode = false;

            /// <summary>
            /// Sorts trips into groups by how many whole days lie between each trip's EndTime and
            /// the end of the current day, then appends each non-empty group after its header.
            /// </summary>
            public TripLogAdapter(BaseActivity context, IList<TripLog> triplogs, int currentTriplogId, UnitSystem unitSystem, TriplogService triplogService)
            {
                this.context = context;
                this.currentTriplogId = currentTriplogId;
                this.unitSystem = unitSystem;
                this.triplogService = triplogService;

                var currentTrip = triplogs.FirstOrDefault(a => a.Id == currentTriplogId);

                var now = DateTime.Now;
                // Holds 23:59:59 of the current day, the fixed point from which every trip's age
                // is measured.
                var endOfYesterday = new DateTime(now.Year, now.Month, now.Day, 23, 59, 59);

                // TimeSpan.Days truncates toward zero: a trip ending at 08:00 today is 15h59m
                // back, Days 0, so today; one ending at 22:00 yesterday is 1d 1h59m back, Days 1,
                // so yesterday; one ending at 23:59:59 two days ago is exactly 2 days back, so
                // older. An EndTime more than a day past that point gives negative Days and falls
                // in no group.
                var today = triplogs.Where(a => (endOfYesterday - a.EndTime).Days == 0 && a.Id != currentTriplogId).ToList();
                var yesterday = triplogs.Where(a => (endOfYesterday - a.EndTime).Days == 1).ToList();
                var older = triplogs.Where(a => (endOfYesterday - a.EndTime).Days > 1).ToList();

                TripLogs = new List<object>();

                // Header order is fixed as currently recording, today, yesterday, older; a group
                // with no trips gets no header.
                if (currentTrip != null)
                {
                    TripLogs.Add(context.Resources.GetText(Resource.String.Currently_recording));
                    TripLogs.Add(currentTrip);
                }
                if (today.Count > 0)
                {
                    // The header carries the group size, so three trips today give the localized
                    // Today text followed by " (3)".
                    TripLogs.Add(string.Format("{0} ({1})", context.Resources.GetText(Resource.String.Today), today.Count));
                    TripLogs.AddRange(today);
                }
                if (yesterday.Count > 0)
                {
                    TripLogs.Add(string.Format("{0} ({1})", context.Resources.GetText(Resource.String.Yesterday), yesterday.Count));
                    TripLogs.AddRange(yesterday);
                }
                if (older.Count > 0)
                {
                    TripLogs.Add(string.Format("{0} ({1})", context.Resources.GetText(Resource.String.Older), older.Count));
                    TripLogs.AddRange(older);
                }

                inflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
            }

            /// <summary>
            /// Only TripLog rows are enabled, so header strings cannot be clicked.
            /// </summary>
            public override bool IsEnabled(int position)
            {
                var item = TripLogs.ElementAt(position);
                return item is TripLog ? true : false;
            }

            public override long GetItemId(int position)
            {
                var entry = TripLogs.ElementAt(position) as TripLog;
                if (entry != null)
                    return entry.Id;
                return -1;
            }

            /// <summary>
            /// Typed accessor that returns the TripLog at a position, or null when that position
            /// holds a header.
            /// </summary>
            public TripLog GetItem(int position)
            {
                return TripLogs.ElementAt(position) as TripLog;
            }

            /// <summary>
            /// Ignores convertView and inflates a fresh row on each call, choosing among three
            /// layouts: the current trip, a normal trip, or a header. Inflating against parent with
            /// attachToRoot false applies the parent's layout parameters without adding the row to
            /// it.
            /// </summary>
            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                var view = convertView;
                var entry = TripLogs.ElementAt(position) as TripLog;
                var entryString = TripLogs.ElementAt(position) as string;

                if (entry != null)
                {
                    // A trip counts as current only when a recording id exists and matches; its
                    // row shows running distance and duration in place of the destination and
                    // checkbox.
                    if (currentTriplogId != -1 && entry.Id == currentTriplogId)
                    {
                        view = inflater.Inflate(Resource.Layout.CurrentTripLogListViewRow, parent, false);

                        var distanceInfo = UnitConversionUtils.FormatDistance(entry.Distance, unitSystem);

                        // Disposing in these using blocks releases only the managed wrapper of
                        // each TextView; the Java view stays in the row with its text set.
                        using (var titleDistance = view.FindViewById<TextView>(Resource.Id.distanceActivityValue))
                        {
                            titleDistance.SetTypeface(BaseActivity.FontRobotoLight, TypefaceStyle.Bold);
                            titleDistance.Text = distanceInfo.Distance.ToString();
                        }
                        using (var unit = view.FindViewById<TextView>(Resource.Id.distanceActivityUnits))
                        {
                            unit.SetTypeface(BaseActivity.FontRobotoLight, TypefaceStyle.Bold);
                            unit.Text = distanceInfo.Units;
                        }

                        // Hours and Minutes are components, not totals: a 26h30m trip shows 2 and
                        // 30, because the full day goes into Days, which is not shown.
                        var timeDelta = entry.EndTime - entry.StartTime;

                        using (var titleTimeHours = view.FindViewById<TextView>(Resource.Id.timeHoursActivityValue))
                        {
                            titleTimeHours.SetTypeface(BaseActivity.FontRobotoLight, TypefaceStyle.Bold);
                            titleTimeHours.Text = timeDelta.Hours.ToString();
                        }
                        using (var titleTimeMinutes = view.FindViewById<TextView>(Resource.Id.timeMinutesActivityValue))
                        {
                            titleTimeMinutes.SetTypeface(BaseActivity.FontRobotoLight, TypefaceStyle.Bold);
                            titleTimeMinutes.Text = timeDelta.Minutes.ToString();
                        }
                    }
                    else
                    {
                        view = inflater.Inflate(Resource.Layout.TripLogListViewRow, parent, false);

                        using (var row1text = view.FindViewById<TextView>(Resource.Id.triplogListRow1Text))
                        {
                            row1text.SetTypeface(BaseActivity.FontRobotoLight, TypefaceStyle.Bold);
                            row1text.Text = context.Resources.GetText(Resource.String.trip);
                        }
                        using (var destination = view.FindViewById<TextView>(Resource.Id.triplogListRow1Value))
                        {
                            destination.SetTypeface(BaseActivity.FontRobotoLight, TypefaceStyle.Bold);
                            // Without a named destination the row falls back to the end
                            // coordinates, written as latitude : longitude.
                            if (string.IsNullOrEmpty(entry.Destination))
                                destination.Text = string.Format("{0} : {1}", GeoUtils.FormatLatitude(entry.EndLocation.Lat), GeoUtils.FormatLongitude(entry.EndLocation.Lon));
                            else
                                destination.Text = entry.Destination;
                        }

                        using (var selectCheckBox = view.FindViewById<CheckBox>(Resource.Id.triplogRowCheckBox))
                        {
                            // Invisible rather than Gone keeps the checkbox's space, so the row
                            // text does not shift when select mode toggles.
                            selectCheckBox.Visibility = selectMode ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Invisible;
                            selectCheckBox.Checked = entry.Selected;
                            // Checked is assigned before the handler is attached, so setting the
                            // initial state does not fire it; the handler flips Selected rather
                            // than reading e.IsChecked. Because each row is freshly inflated,
                            // handlers never pile up on a reused checkbox.
                            selectCheckBox.CheckedChange += ((sender, e) => entry.Selected = !entry.Selected);
                        }
                    }

                    // Shared by both trip layouts, so both layouts must contain these ids.
                    using (var titleStartTime = view.FindViewById<TextView>(Resource.Id.triplogListRow2Text))
                    {
                        titleStartTime.SetTypeface(BaseActivity.FontRobotoLight, TypefaceStyle.Bold);
                        titleStartTime.Text = context.Resources.GetText(Resource.String.Started);
                    }
                    using (var startLocation = view.FindViewById<TextView>(Resource.Id.triplogListRow2Value))
                    {
                        startLocation.SetTypeface(BaseActivity.FontRobotoLight, TypefaceStyle.Bold);
                        if (string.IsNullOrEmpty(entry.Location))
                            startLocation.Text = string.Format("{0} : {1}", GeoUtils.FormatLatitude(entry.StartLocation.Lat), GeoUtils.FormatLongitude(entry.StartLocation.Lon));
                        else
                            startLocation.Text = entry.Location;
                    }
                    using (var triplogTimeInfo = view.FindViewById<TextView>(Resource.Id.tripLogListRow3Value))
                    {
                        triplogTimeInfo.SetTypeface(BaseActivity.FontRobotoLight, TypefaceStyle.Bold);

                        // Compares calendar dates only: a trip that ended yesterday at any hour is
                        // 1 day old and shows just its start and end times, while two or more days
                        // appends the long date after a colon.
                        TimeSpan ageTimeSpan = DateTime.Now.Date - entry.EndTime.Date;
                        var normalTimeInfoString = string.Format("{0} - {1}", entry.StartTime.ToLocalTime().ToShortTimeString(), entry.EndTime.ToLocalTime().ToShortTimeString());

                        if (ageTimeSpan.Days < 2)
                            triplogTimeInfo.Text = normalTimeInfoString;
                        else
                            triplogTimeInfo.Text = string.Format("{0} : {1}", normalTimeInfoString, entry.EndTime.ToLongDateString());
                    }
                }
                else if (entryString != null)
                {
                    // Header strings get the divider layout, with the text built in the
                    // constructor, count included.
                    view = inflater.Inflate(Resource.Layout.TripLogListDividerRowView, parent, false);

                    using (var divider = view.FindViewById<TextView>(Resource.Id.tripLogListDividerTextView))
                    {
                        divider.SetTypeface(BaseActivity.FontRobotoLight, TypefaceStyle.Bold);
                        divider.Text = entryString;
                    }
                }




                return view;
            }

            /// <summary>
            /// Reloads one trip from the service and swaps it into every position whose id matches,
            /// redrawing after each swap; does nothing while MainService is not ready.
            /// </summary>
            public void UpdateTriplog(int triplogId)
            {
                if (MainService.Ready)
                {
                    var updatedTripLog = MainService.Instance.TriplogService.GetTriplog(triplogId);

                    for (int i = 0; i < Count; i++)
                    {
                        if (GetItemId(i) == triplogId)
                        {
                            TripLogs[i] = updatedTripLog;
                            this.NotifyDataSetChanged();
                        }
                    }
                }
            }

            public override int Count
            {
                get
                {
                    return TripLogs.Count;
                }
            }


            public override object this[int index]
            {
                get
                {
                    return TripLogs.ElementAt(index);
                }
            }

            /// <summary>
            /// Turning select mode off clears every trip's Selected flag, so the next selection
            /// starts empty; either way the list is redrawn to show or hide the checkboxes.
            /// </summary>
            public bool InSelectMode
            {
                get { return selectMode; }
                set
                {
                    this.selectMode = value;
                    if (selectMode == false)
                    {
                        foreach (var item in TripLogs)
                        {
                            if (item is TripLog)
                                (item as TripLog).Selected = false;
                        }
                    }
                    this.NotifyDataSetChanged();
                }
            }

            /// <summary>
            /// Snapshots the selected ids before asking, so the set that gets deleted is fixed when
            /// the dialog opens. Deletion, the toast and finishing the action mode happen only on
            /// YES; NO leaves the mode open. Returns false in every case, before the user answers.
            /// </summary>
            internal bool DeleteSelectedTriplogs(Android.Views.ActionMode mode)
            {
                var selectedTriplogIds = TripLogs.Where(a => a is TripLog && (a as TripLog).Selected).Select(a => (a as TripLog).Id).ToList();

                if (selectedTriplogIds.Any())
                {
                    // Not cancelable, so back or an outside tap cannot dismiss it; only YES or NO
                    // closes it.
                    new AlertDialog.Builder(context, (int)AlertDialogStyle.CDDarkAlertDialogTheme)
                        .SetIcon(Resource.Drawable.speedcam_warning)
                        .SetTitle(context.Resources.GetString(Resource.String.deleteTriplogs_Title))
                        .SetMessage(string.Format(context.Resources.GetString(Resource.String.deleteMultipleTriplogsQuery), selectedTriplogIds.Count))
                        .SetCancelable(false)
                        .SetPositiveButton(context.Resources.GetString(Resource.String.YES), (s, e) =>
                               {
                                   triplogService.DeleteTriplogs(selectedTriplogIds);
                                   // The toast goes through the service instance, so it is skipped
                                   // when the service is not ready even though the trips were
                                   // deleted.
                                   if (MainService.Ready)
                                       MainService.Instance.ShowToast(Resource.String.deleteTriplogs_Success, ToastLength.Short);
                                   mode.Finish();
                               })
                        .SetNegativeButton(context.Resources.GetString(Resource.String.NO), (s, e) => { })
                        .Create().Show();
                }

                return false;
            }

            /// <summary>
            /// Writes a header line and one line per selected trip into the public Downloads
            /// folder, then offers to share the file. Any exception while building the path,
            /// writing or showing the dialog leads to the retry alert instead.
            /// </summary>
            internal void ExportSelectedTriplogsAndShareFile()
            {
                var selectedTripLogs = TripLogs.Where(a => a is TripLog && (a as TripLog).Selected).OfType<TripLog>().ToList();

                if (selectedTripLogs.Any())
                {
                    try
                    {
                        // The file name comes from a format resource fed the lowest and highest
                        // selected ids, so trips 4, 7 and 9 give 4 and 9; unselected trips in
                        // between do not affect the name.
                        var filePath = System.IO.Path.Combine(Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDownloads).Path, string.Format(context.Resources.GetString(Resource.String.ActivityExportFilename), selectedTripLogs.Min(a => a.Id), selectedTripLogs.Max(a => a.Id)));

                        // File.CreateText overwrites an existing file of that name, so exporting
                        // the same id range again replaces the earlier file.
                        using (var streamWriter = File.CreateText(filePath))
                        {
                            streamWriter.WriteLine(TriplogService.GetExportFileHeader(unitSystem));
                            foreach (var tripLog in selectedTripLogs)
                            {
                                streamWriter.WriteLine(TriplogService.GetTripLogExportLine(tripLog, unitSystem));
                            }
                        }

                        // Tracked only after the writer has closed without error, with the number
                        // of trips written.
                        context.EventTrackingService.TriplogExported(selectedTripLogs.Count);

                        new AlertDialog.Builder(context, (int)AlertDialogStyle.CDDarkAlertDialogTheme)
                            .SetIcon(Resource.Drawable.speedcam_warning)
                            .SetTitle(context.Resources.GetString(Resource.String.exportingTriplog))
                            .SetMessage(string.Format(context.Resources.GetString(Resource.String.exportingTriplogSuccessful), selectedTripLogs.Count))
                            .SetPositiveButton(context.Resources.GetString(Resource.String.OK), (s, e) => { })
                            .SetNeutralButton(context.Resources.GetString(Resource.String.SHARE), (s, e) =>
                            {
                                var sendIntent = new Intent();
                                sendIntent.SetAction(Intent.ActionSend);
                                sendIntent.SetType("text/plain");
                                sendIntent.PutExtra(Android.Content.Intent.ExtraSubject, context.Resources.GetString(Resource.String.ActivityExportEmailSubject));
                                sendIntent.PutExtra(Android.Content.Intent.ExtraStream, Android.Net.Uri.FromFile(new Java.IO.File(filePath)));
                                context.StartActivity(Intent.CreateChooser(sendIntent, context.Resources.GetString(Resource.String.SHARE)));
                            })
                            .Create().Show();
                    }
                    catch
                    {
                        // The bare catch takes any exception from the try block, so a failed
                        // export shows this alert rather than crashing.
                        var alert = new AlertDialog.Builder(context).Create();
                        alert.SetTitle(context.Resources.GetString(Resource.String.exportFailedTitle));
                        alert.SetMessage(context.Resources.GetString(Resource.String.exportTriplogFailedRetry));
                        alert.SetButton(context.Resources.GetString(Resource.String.OK),
                            (s, e) => { });
                        alert.Show();
                    }
                }
            }

            /// <summary>
            /// Sets or clears Selected on every trip except the one recording, whose row has no
            /// checkbox, then redraws.
            /// </summary>
            internal void SelectAllTriplogs(bool value)
            {
                foreach (var triplog in TripLogs.OfType<TripLog>().Where(a => currentTriplogId != a.Id))
                {
                    triplog.Selected = value;
                }
                this.NotifyDataSetChanged();
            }

        }
    }
        #endregion

}
