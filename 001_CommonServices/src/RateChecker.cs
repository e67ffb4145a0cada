/*
 * Decides whether the app may show a rating prompt, keeping every counter in the injected user
 * settings manager so the values live outside this object. The constructor restarts the statistics
 * when checking is on and either no launch time was ever stored or the stored version differs from
 * the one passed in. Each property reads and writes the matching settings value only while Enabled
 * is true, so writes are dropped and reads give neutral values once checking is off. IsRateable
 * combines the time elapsed since the stored launch time with four usage signals.
 */
using System;
using Model;
using Utils;
using System.Diagnostics.Contracts;
using Contracts;

namespace CommonServices
{
    /// <summary>
    /// 应用程序评分验证逻辑
    /// </summary>
    public class RateChecker
    {
        private readonly IUserSettingsManager _mgr;
        /// <summary>
        /// 当前行程ID
        /// </summary>
        public int CurrentTripId;
        /// <param name="settingsManager">用户配置对象</param>
        public RateChecker(IUserSettingsManager settingsManager, string appVersion)
        {
            _mgr = settingsManager;

            // The reset runs only inside this branch, so once Enabled has been set false, a new
            // app version does not turn checking back on.
            if (Enabled)
            {
                var checkLaunchTime = _mgr.AppRatingCheckLaunchTime;

                //检测应用程序版本--如果为新版本，重启检测程序
                if (checkLaunchTime.Equals(DateTime.MinValue) || _mgr.AppRatingVersion != appVersion)
                {
                    // The stored launch time is MinValue when nothing was ever saved, so both the
                    // first run and a version change start a fresh count.
                    ResetStatistic(appVersion);
                }
            }
        }

        /// <summary>
        /// 恢复参数设置为初始值
        /// </summary>
        /// <param name="appVersion"></param>
        private void ResetStatistic(string appVersion)
        {
            // The constructor does not reject a null manager, so every accessor checks for it;
            // with no manager the reset does nothing and Enabled reads false.
            if (null == _mgr)
                return;

            // Restores the defaults and stamps the current time, which restarts the three-day wait
            // in IsRateable.
            _mgr.AppRatingCheck = true;
            _mgr.AppRatingVersion = appVersion;
            _mgr.AppRatingCheckLaunchTime = DateTime.Now;
            _mgr.AppRatingSpeedAlert = false;
            _mgr.AppRatingSpeedCamera = false;
            _mgr.AppRatingReportCount = 0;
            _mgr.AppRatingTripDistance = 0;
        }

        #region 应用程序评分验证

        /// <summary>
        /// 是否允许进入评价验证
        /// </summary>
        public bool Enabled
        {
            get
            {
                return null == _mgr ? false : _mgr.AppRatingCheck;
            }

            set
            {
                if (null != _mgr)
                    _mgr.AppRatingCheck = value;
            }
        }

        /// <summary>
        /// 检测初始时间/激活时间-用于有效性验证（应用程序首次启动-必须超过3天）
        /// </summary>
        public DateTime CheckLaunchTime
        {
            get
            {
                // When disabled the current time is returned, which makes the elapsed time zero;
                // IsRateable has already returned false in that case.
                if (!Enabled)
                    return DateTime.Now;

                return _mgr.AppRatingCheckLaunchTime;
            }
        }

        /// <summary>
        /// 手动触发语音提醒
        /// </summary>
        public bool SpeedAlert
        {
            get
            {
                return Enabled && _mgr.AppRatingSpeedAlert;
            }
            set
            {
                // Writes are silently ignored while checking is disabled; the three setters below
                // follow the same rule.
                if (Enabled)
                    _mgr.AppRatingSpeedAlert = value;
            }
        }
        /// <summary>
        /// 自动触发语音提醒
        /// </summary>
        public bool SpeedCamera
        {
            get
            {
                return Enabled && _mgr.AppRatingSpeedCamera;
            }
            set
            {
                if (Enabled)
                    _mgr.AppRatingSpeedCamera = value;
            }
        }

        /// <summary>
        /// 举报数量
        /// </summary>
        public int Reports
        {
            get
            {
                if (!Enabled)
                    return 0;

                return _mgr.AppRatingReportCount;
            }
            set
            {
                if (Enabled)
                    _mgr.AppRatingReportCount = value;
            }
        }

        /// <summary>
        /// 行程里程
        /// </summary>
        public double TripDistance
        {
            get
            {
                if (!Enabled)
                    return 0;

                return _mgr.AppRatingTripDistance;
            }
            set
            {
                if (Enabled)
                    _mgr.AppRatingTripDistance = value;
            }
        }

        #endregion

        /// <summary>
        /// 是否允许弹出应用程序评分提示
        /// </summary>
        /// <returns></returns>
        public bool IsRateable()
        {
            if (!Enabled)
                return false;

            //新应用程序安装启动超过3天
            if ((DateTime.Now - CheckLaunchTime).TotalDays < 3)
                return false;

            // Counts how many of four signals hold, for example SpeedAlert true, SpeedCamera
            // false, Reports 1 and TripDistance 60.0 give 1 + 0 + 0 + 1 = 2, so the method returns
            // true.
            var checkCount = (SpeedAlert ? 1 : 0) + (SpeedCamera ? 1 : 0) + (Reports >= 2 ? 1 : 0) + (TripDistance >= 50.0 ? 1 : 0);

            //假设存在至少2次：手动语音电子狗提醒、自动语音电子狗提醒、用户举报2次及以上，行程距离超过50公里
            return checkCount >= 2;
        }

        public string GetStatus()
        {
            string result = string.Empty;

            return result;
        }
    }
}
