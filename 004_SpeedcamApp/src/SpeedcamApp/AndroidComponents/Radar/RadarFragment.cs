/*
 * Shows a radar picture of nearby speed cameras and danger zones that updates itself. ResumeUpdate
 * starts a background loop that ticks every 100 ms and subscribes to GPS changes. Each GPS change
 * starts one background refresh, which asks the running service's warning manager for current
 * items and filters, ranks and merges them into _radarItemsCurrent under _radarItemsLock. Each
 * tick animates the items and queues one render task. That task places the items on a log-distance
 * polar layout, chooses which ones are visible and labelled, and paints them into one of two
 * bitmaps. It then posts a call that shows the bitmap on the main thread. OnLayoutChange supplies
 * the geometry, and nothing is drawn until it has run with a nonzero size.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Support.V4.App;
using Contracts;
using Model;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Linq;
using System.Collections.Generic;

using Android.Util;
using Android.Graphics;
using SpeedcamApp.Activities;
using SpeedcamApp.Fragments;

namespace SpeedcamApp.AndroidComponents.Radar
{
  public class RadarFragment : BaseFragment, View.IOnLayoutChangeListener
  {
    /// <summary>
    /// Upper bound used at each stage: it caps the reported speedcams, the reported zones and the
    /// merged item list.
    /// </summary>
    private const int MAX_ITEMS_COUNT = 50;
    /// <summary>
    /// The first this many items in ranked order are marked high priority, and at most this many
    /// get a label in one label pass.
    /// </summary>
    private const int HIGH_PRIO_COUNT = 10;
    /// <summary>
    /// Two alternating render targets, so a render never paints into the bitmap the ImageView is
    /// currently showing.
    /// </summary>
    private const int BITMAP_COUNT = 2;
    static List<SpeedcamDistance> TEST_DATA = new List<SpeedcamDistance> {
      new SpeedcamDistance { Distance = 0, BearingDiff = 0, Speedcam = new Model.SpeedcamApp { SpeedcamId = 1, Type = SpeedcamTypeEnum.SpeedCamera }},
      new SpeedcamDistance { Distance = 850, BearingDiff = 20, Speedcam = new Model.SpeedcamApp { SpeedcamId = 2, Type = SpeedcamTypeEnum.SpeedCamera }},
      new SpeedcamDistance { Distance = 1500, BearingDiff = -20, Speedcam = new Model.SpeedcamApp { SpeedcamId = 3, Type = SpeedcamTypeEnum.SpeedCamera }},
      new SpeedcamDistance { Distance = 30000, BearingDiff = 0, Speedcam = new Model.SpeedcamApp { SpeedcamId = 0, Type = SpeedcamTypeEnum.SpeedCamera }},
      new SpeedcamDistance { Distance = 28000, BearingDiff = 15, Speedcam = new Model.SpeedcamApp { SpeedcamId = 4, Type = SpeedcamTypeEnum.SpeedCamera }},
      new SpeedcamDistance { Distance = 0, BearingDiff = -90, Speedcam = new Model.SpeedcamApp { SpeedcamId = 5, Type = SpeedcamTypeEnum.SpeedCamera }},
      new SpeedcamDistance { Distance = 350, BearingDiff = -45, Speedcam = new Model.SpeedcamApp { SpeedcamId = 6, Type = SpeedcamTypeEnum.SpeedCamera }},
      new SpeedcamDistance { Distance = 50, BearingDiff = 90, Speedcam = new Model.SpeedcamApp { SpeedcamId = 7, Type = SpeedcamTypeEnum.SpeedCamera }},
      new SpeedcamDistance { Distance = 5000, BearingDiff = 45, Speedcam = new Model.SpeedcamApp { SpeedcamId = 8, Type = SpeedcamTypeEnum.Construction }},
      new SpeedcamDistance { Distance = 15000, BearingDiff = -30, Speedcam = new Model.SpeedcamApp { SpeedcamId = 9, Type = SpeedcamTypeEnum.Construction }},
    };

    /// <summary>
    /// True between ResumeUpdate and PauseUpdate. It is also cleared by a failed refresh, and while
    /// it is false, queued render actions do nothing.
    /// </summary>
    private bool _isUpdating;
    /// <summary>
    /// Guard that keeps more than one refresh task from running at once.
    /// </summary>
    private bool _isSelfUpdating;
    private System.Threading.CancellationTokenSource _cancellationTokenSource;
    private readonly object _radarItemsLock = new System.Object();
    private readonly List<RadarItemBaseClass> _radarItemsCurrent = new List<RadarItemBaseClass>();
    private Handler _mainLooperHandler;
    /// <summary>
    /// View height in pixels from the last layout. It is 0 until the first nonzero layout, and
    /// rendering is skipped while it is 0.
    /// </summary>
    private int _imageStepY;
    private int _imageStepX;
    private int _radarCenterX;
    private int _radarCenterY;
    private int _radarCenterOffsetY;
    private int _radarLineLength;
    /// <summary>
    /// The bitmap most recently finished. It is read on the main thread and swapped under
    /// _canvasLock.
    /// </summary>
    private Bitmap _radarImageToPaint;
    private readonly object _canvasLock = new System.Object();
    private readonly Bitmap[] _bitmap = new Bitmap[BITMAP_COUNT];
    private int _bitmapArrayIndex;
    /// <summary>
    /// Time of the last label re-layout, used for the 2 s label interval.
    /// </summary>
    private DateTime _lastCanvasPaint = DateTime.Now;
    /// <summary>
    /// True while a render task is queued or running. Every exit path of that task clears it again.
    /// </summary>
    private bool _isDrawingCanvas;

    #region ctor
    public RadarFragment()
    {
    }
    #endregion
    #region event handlers
    public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
    {
      // Inflate the layout for this fragment
      var v = inflater.Inflate(Resource.Layout.Radar, container, false);
      // Keeps this fragment instance, with its items and bitmaps, across activity re-creation.
      RetainInstance = true;
      // Disposing only releases the managed wrapper. The listener stays registered on the view.
      using (var image = v.FindViewById<ImageView>(Resource.Id.radar_view))
      {
        image.AddOnLayoutChangeListener(this);
      }

      // Background tasks post the finished bitmap through this handler so the ImageView is touched
      // only on the UI thread.
      _mainLooperHandler = new Handler(inflater.Context.MainLooper);
      return v;
    }
    #endregion
    #region public methods

    public void ResumeUpdate()
    {
      // Repeated calls while running are no-ops, so neither the draw loop nor the GPS subscription
      // is duplicated.
      if (_isUpdating) return;
      _isUpdating = true;
      // The token source must exist before the draw loop starts, because the loop waits on its
      // token.
      _cancellationTokenSource = new CancellationTokenSource();
      CheckToStartSelfUpdate();
      CheckToStartDrawCanvasAsync();
      ((MainActivity)Activity).OnGpsLocationChanged += MainActivity_OnGpsLocationChanged;
    }

    public void PauseUpdate()
    {
      _isUpdating = false;
      ((MainActivity)Activity).OnGpsLocationChanged -= MainActivity_OnGpsLocationChanged;
      // Cancelling ends the draw loop within its next 100 ms wait. A refresh that is already
      // running still finishes.
      _cancellationTokenSource?.Cancel();
    }
    #endregion
    #region private methods

    private void CheckToStartSelfUpdate()
    {
      if (Activity == null)
      {
        return;
      }
      // Nothing to query until the service is ready and its warning manager exists.
      if (!MainService.Ready || MainService.Instance.SpeedcamWarningManager == null)
      {
        return;
      }
      if (_isSelfUpdating) return;

      _isSelfUpdating = true;
      // Fire-and-forget. The task itself clears _isSelfUpdating when done, so the next GPS fix can
      // start another refresh.
      var updateItemsTask = Task.Run(() => SelfUpdateThreadAsync());
    }

    private void MainActivity_OnGpsLocationChanged(GpsLocation currentLocation)
    {
      // GPS events that arrive after pausing, or after a failed refresh, are ignored.
      if (_isUpdating)
      {
        CheckToStartSelfUpdate();
      }
    }

    private void CheckToStartDrawCanvasAsync()
    {
      var drawItemsTask = Task.Run(() => DrawCanvasThreadAsync());
    }

    public void OnLayoutChange(View v, int left, int top, int right, int bottom,
        int oldLeft, int oldTop, int oldRight, int oldBottom)
    {
      if (v == null)
      {
        return;
      }

      // Layout passes that leave the bounds unchanged need no recalculation.
      if (left == oldLeft && top == oldTop && right == oldRight && bottom == oldBottom)
      {
        return;
      }

      var width = right - left;
      var height = bottom - top;

      if (width == 0 || height == 0) return;

      // A pure size match at the same top-left position also leaves the geometry as it is.
      if (width == _imageStepX && height == _imageStepY && oldTop == top && oldLeft == left)
        return;

      _imageStepX = width;
      _imageStepY = height;

      // Example for a 600×1000 view at (0,0): offset 120, line length 730−120 = 610, centre (300,
      // 830), so the radar origin sits near the bottom middle.
      _radarCenterOffsetY = (int)(_imageStepY * 0.12f);
      _radarLineLength = (int)(_imageStepY * 0.73f) - _radarCenterOffsetY;
      // The centre includes left/top, so item coordinates are relative to the view's parent.
      _radarCenterX = (int)(_imageStepX * 0.5f) + left;
      _radarCenterY = (int)(_imageStepY * 0.83f) + top;
    }
    #endregion
    #region private methods

    private void SelfUpdateThreadAsync()
    {
      try
      {
        // Drops items with unknown bearing. Items within 50 m are kept from any direction; farther
        // ones only when less than 110° off the heading.
        var speedcams = MainService.Instance.SpeedcamWarningManager.GetActualSpeedcams()
          .Where(I => !Double.IsNaN(I.BearingDiff) && (I.Distance <= 50d || Math.Abs(I.BearingDiff) < 110d))
          .ToList();
        if (speedcams.Count > MAX_ITEMS_COUNT)
        {
          // Ranks by the score (1 + 7·|bearing|/180)·distance/30000, lowest first. Example: 850 m
          // at 20° gives 1.78·850/30000 ≈ 0.050, and 30000 m straight ahead gives 1.0. The nearest
          // items closest to dead ahead are kept.
          speedcams.Sort((I, K) => ((1d + 7d * Math.Abs(I.BearingDiff) / 180d) * I.Distance / 30000d).CompareTo((1d + 7d * Math.Abs(K.BearingDiff) / 180d) * K.Distance / 30000d));
          speedcams.RemoveRange(MAX_ITEMS_COUNT, speedcams.Count - MAX_ITEMS_COUNT);
        }

        var dangerZones = MainService.Instance.SpeedcamWarningManager.GetActualZones()
          .Where(I => !Double.IsNaN(I.BearingDiff) && (I.Distance <= 50d || Math.Abs(I.BearingDiff) < 110d))
          .ToList();
        if (dangerZones.Count > MAX_ITEMS_COUNT)
        {
          dangerZones.Sort((I, K) => ((1d + 7d * Math.Abs(I.BearingDiff) / 180d) * I.Distance / 30000d).CompareTo((1d + 7d * Math.Abs(K.BearingDiff) / 180d) * K.Distance / 30000d));
          dangerZones.RemoveRange(MAX_ITEMS_COUNT, dangerZones.Count - MAX_ITEMS_COUNT);
        }

        lock (_radarItemsLock)
        {
          // remove speedcams that are not reported
          if(speedcams.Any() || _radarItemsCurrent.Any(I => I is RadarClassPoint))
          {
            // Starts as every existing speedcam point. Ids that are still reported are struck out,
            // and what remains is deleted from the current list.
            var speedcamsToRemove = _radarItemsCurrent.Where(I => I is RadarClassPoint).ToList();
            if (speedcamsToRemove.Any())
            {
              foreach (var speedcam in speedcams)
              {
                speedcamsToRemove.RemoveAll(I => I.ItemId == speedcam.Speedcam.SpeedcamId);
              }
              foreach (var speedcamToRemove in speedcamsToRemove)
              {
                _radarItemsCurrent.Remove(speedcamToRemove);
              }
              // Reused as the set of surviving points to look up by id. If no points existed, it
              // stays empty and every reported speedcam becomes new.
              speedcamsToRemove = _radarItemsCurrent.Where(I => I is RadarClassPoint).ToList();
            }

            var speedcamsToAdd = new List<SpeedcamDistance>();
            foreach (var speedcam in speedcams)
            {
              var existingSpeedcam = speedcamsToRemove.Find(I => I.ItemId == speedcam.Speedcam.SpeedcamId);
              if (existingSpeedcam != null)
              {
                // A known speedcam keeps its item and only gets a new target, which the draw
                // loop's Animate calls can then move toward.
                existingSpeedcam.SetTarget(speedcam.Distance, speedcam.BearingDiff);
              }
              else
              {
                // Reported duplicates of a new id are not merged: each one produces its own item.
                speedcamsToAdd.Add(speedcam);
              }
            }

            foreach (var speedcam in speedcamsToAdd)
            {
              // Items are built with the fragment's inflater and root view, so this needs Activity
              // and View to be present.
              _radarItemsCurrent.Add(new RadarClassPoint(speedcam, Activity.LayoutInflater, (ViewGroup)View));
            }
          }

          // remove zones that are not reported
          if (dangerZones.Any() || _radarItemsCurrent.Any(I => I is RadarClassDangerZone))
          {
            // Same merge as for speedcams, but matched on the zone Id.
            var dangerZoneesToRemove = _radarItemsCurrent.Where(I => I is RadarClassDangerZone).ToList();
            if (dangerZoneesToRemove.Any())
            {
              // cleanup - remove all that we didnt get from service
              foreach (var dangerZone in dangerZones)
              {
                dangerZoneesToRemove.RemoveAll(I => I.ItemId == dangerZone.Id);
              }
              foreach (var dangerZoneToRemove in dangerZoneesToRemove)
              {
                _radarItemsCurrent.Remove(dangerZoneToRemove);
              }
              dangerZoneesToRemove = _radarItemsCurrent.Where(I => I is RadarClassDangerZone).ToList();
            }

            var dangerZoneesToAdd = new List<DangerZone>();
            foreach (var dangerZone in dangerZones)
            {
              var existingDangerZone = dangerZoneesToRemove.Find(I => I.ItemId == dangerZone.Id);
              if (existingDangerZone != null)
              {
                existingDangerZone.SetTarget(dangerZone.Distance, dangerZone.BearingDiff);
              }
              else
              {
                dangerZoneesToAdd.Add(dangerZone);
              }
            }

            foreach (var dangerZone in dangerZoneesToAdd)
            {
              _radarItemsCurrent.Add(new RadarClassDangerZone(dangerZone, Activity.LayoutInflater, (ViewGroup)View));
            }
          }

          // Re-ranks the merged list with the same score, using the target values rather than the
          // animated current ones.
          _radarItemsCurrent.Sort((I, K) => ((1d + 7d * Math.Abs(I.TargetBearingDiff) / 180d) * I.TargetDistance / 30000d).CompareTo((1d + 7d * Math.Abs(K.TargetBearingDiff) / 180d) * K.TargetDistance / 30000d));

          if (_radarItemsCurrent.Count > MAX_ITEMS_COUNT)
          {
            _radarItemsCurrent.RemoveRange(MAX_ITEMS_COUNT, _radarItemsCurrent.Count - MAX_ITEMS_COUNT);
          }

          for (var i = 0; i < _radarItemsCurrent.Count; i++)
          {
            // Only the ten best-ranked items are flagged. Rebuilding this every pass keeps the
            // flags in step with the new order.
            _radarItemsCurrent[i].IsHighPriority = i < HIGH_PRIO_COUNT;
          }
        }
        // An exception stops updates until ResumeUpdate is called again.
        _isSelfUpdating = false;
      }
      catch (Exception e)
      {
        // Clearing _isUpdating here also makes queued render actions return early.
        Log.Debug(A.XF.K(9754), e.ToString());
        _isUpdating = false;
        _isSelfUpdating = false;
      }
    }
    private void DrawCanvasThreadAsync()
    {
      while (true)
      {
        // Waits 100 ms as the tick interval, and returns true once the token is cancelled, which
        // ends the loop.
        if (_cancellationTokenSource.Token.WaitHandle.WaitOne(100))
        {
          return;
        }
        // Stays idle until a layout has supplied the view height.
        if (_imageStepY != 0)
        {
          lock (_radarItemsLock)
          {
            foreach (var item in _radarItemsCurrent)
            {
              // Advances each item's animation once per tick under the same lock the refresh uses.
              item.Animate();
            }
          }
          CheckToStartDrawCanvas();
        }
      }
    }
    private void CheckToStartDrawCanvas()
    {
      // Drops the request if a render is still pending, so slow renders don't pile up tasks.
      if (_isDrawingCanvas) return;
      _isDrawingCanvas = true;
      Action mAction = () =>
      {
        if (!_isUpdating || Activity == null || View == null || _imageStepX == 0 || _imageStepY == 0)
        {
          _isDrawingCanvas = false;
          return;
        }

        var userUnits = ((BaseActivity)Activity).UserSettingsManager.UnitSystem;

        // int.MaxValue means no alerted item, so no id can match it below.
        var topRadarItemSpeedcamId = int.MaxValue;
        var topRadarItemZoneId = int.MaxValue;
        if (MainService.Ready)
        {
          if (MainService.Instance.AlertedSpeedcam != null)
            topRadarItemSpeedcamId = MainService.Instance.AlertedSpeedcam.Speedcam.SpeedcamId;
          if (MainService.Instance.AlertedZone != null)
            topRadarItemZoneId = MainService.Instance.AlertedZone.Id;
        }

        // sync access lock to prevent data being modified by _selfupdate thread while painting canvas
        lock (_radarItemsLock)
        {
          foreach (var item in _radarItemsCurrent)
          {
            var a = Math.Log10(item.CurrentDistance / 1000 + 1) / 1.5 * _radarLineLength + _radarCenterOffsetY * (1 - 0.3 * Math.Abs(Math.Sin(Math.PI / 180 * item.CurrentBearingDiff)));
            var x = Math.Sin(Math.PI / 180 * item.CurrentBearingDiff) * a;
            // Screen y grows downward, so y is subtracted from the centre below while x is added.
            var y = Math.Cos(Math.PI / 180 * item.CurrentBearingDiff) * a;
            item.CalculateDrawArea((int)(_radarCenterX + x), (int)(_radarCenterY - y));
          }

          var canPaintDescription = false;
          // Labels are re-laid out at most every 2 s so they don't flicker; in between, items keep
          // their previous HasFlashed.
          if ((DateTime.Now - _lastCanvasPaint).TotalMilliseconds > 2000)
          {
            canPaintDescription = true;
            _lastCanvasPaint = DateTime.Now;
          }
          var canvasRect = new Rect(0, 0, _imageStepX, _imageStepY);
          var bottomRadarItems = new List<Rect>();
          var radarItemsPainted = 0;
          foreach (var item in _radarItemsCurrent)
          {
            // Visibility is decided again on every render. Items that are hidden in radar, too
            // close to the left or right edge, or off the canvas stay invisible.
            item.IsVisible = false;
            if (!item.ShowInRadar)
            {
              continue;
            }
            if (item.RadarPositionX < item.RecalculateDrawArea() / 2 || item.RadarPositionX > _imageStepX - item.RecalculateDrawArea() / 2)
            {
              continue;
            }
            if (!Rect.Intersects(canvasRect, item.DrawRect))
            {
              continue;
            }
            item.IsVisible = true;

            if (canPaintDescription == false)
              continue;

            // HasFlashed marks an item that gets a label. It is reset for every visible item only
            // on a label pass.
            item.HasFlashed = false;
            if (radarItemsPainted >= HIGH_PRIO_COUNT)
              continue;

            // Items under 100 m are labelled whatever the overlap, as long as fewer than ten
            // labels were placed. The ranked order decides which items claim space first.
            if (item.CurrentDistance >= 100)
            {
              // farther items get a description only where it fits without overlapping
              if (!canvasRect.Contains(item.DrawRect) || bottomRadarItems.Any(K => Rect.Intersects(item.DrawRect, K)))
              {
                continue;
              }
            }
            item.HasFlashed = true;
            bottomRadarItems.Add(item.DrawRect);
            radarItemsPainted++;
          }
          try
          {
            // Bitmaps are created lazily and replaced when the view size changes, then cleared to
            // transparent before each paint.
            if (_bitmap[_bitmapArrayIndex] == null || (_bitmap[_bitmapArrayIndex].Height != _imageStepY || _bitmap[_bitmapArrayIndex].Width != _imageStepX))
            {
              _bitmap[_bitmapArrayIndex]?.Dispose();
              _bitmap[_bitmapArrayIndex] = Bitmap.CreateBitmap(_imageStepX, _imageStepY, Bitmap.Config.Argb8888);
            }
            _bitmap[_bitmapArrayIndex].EraseColor(Color.Transparent);
            using (Canvas c = new Canvas(_bitmap[_bitmapArrayIndex]))
            {
              foreach (var item in _radarItemsCurrent)
              {
                if (item.IsVisible)
                {
                  var isTopRadarItem = false;

                  if (item is RadarClassPoint)
                  {
                    // Speedcam points and zones are compared against different ids, because their
                    // id spaces are separate.
                    isTopRadarItem = topRadarItemSpeedcamId != int.MaxValue && item.ItemId == topRadarItemSpeedcamId;
                  }
                  else
                  {
                    isTopRadarItem = topRadarItemZoneId != int.MaxValue && item.ItemId == topRadarItemZoneId;
                  }

                  item.Draw(c, isTopRadarItem, userUnits);
                }
              }
            }
            lock (_canvasLock)
            {
              // Publishes the finished bitmap and moves the index on, so the next render writes to
              // the other buffer.
              _radarImageToPaint = _bitmap[_bitmapArrayIndex];
              _bitmapArrayIndex++;
              if (_bitmapArrayIndex >= BITMAP_COUNT)
                _bitmapArrayIndex = 0;
            }
          }
          catch (Exception)
          {
            // A failed paint skips this frame without posting. The next tick tries again.
            _isDrawingCanvas = false;
            return;
          }

          // This post runs while the items lock is still held. The main-thread call takes only
          // _canvasLock.
          _mainLooperHandler.Post(DrawImageViewOnMainThread);
        } //lock

        _isDrawingCanvas = false;
      };
      Task.Run(mAction);
    }

    private void DrawImageViewOnMainThread()
    {
      try
      {
        // Nothing is shown while the view is gone or hidden, or before the first bitmap exists.
        if (View == null || !View.IsShown || _radarImageToPaint == null)
        {
          return;
        }
        using (var radarImage = View.FindViewById<ImageView>(Resource.Id.radar_items_image))
        {
          lock (_canvasLock)
          {
            // Under _canvasLock, the bitmap set here cannot be swapped out by a finishing render
            // at the same moment.
            radarImage.SetImageBitmap(_radarImageToPaint);
            radarImage.Invalidate();
          }
        }
      }
      catch (Exception)
      {
      }
    }

    #endregion
  }
}
