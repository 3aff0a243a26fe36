/*
 * Base control that ties one ad's data to the SDK manager: setting AdsData first lets the subclass
 * fill its visuals and then tries exposure. Exposure waits for Loaded if needed, builds an
 * EvritraAdControl, binds it to the native view after a short delay and starts a one-second
 * countdown. When the countdown reaches zero, the ad is closed with ExposureTimeout. While loaded,
 * the control listens to the manager's static download events, keeps only those whose AdAid
 * matches its own ad, and reports state and progress through virtual hooks. Closing and cancelling
 * raise AdsClosed and AdsDownloadCancelled.
 */
using Torlavex.MelreLor;
using Torlavex.MelreLor.Models;
using Torlavex.MelreLor.Native;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Torlavex.ZendeRix
{
    public class AdsUserControlBase : UserControl, IAdsUIElement
    {
        #region Dependency Property define
        #region AdsCloseShowWay
        /// <summary>
        /// 依赖属性，广告的关闭按钮的显示方式
        /// </summary>
        public static readonly DependencyProperty AdsCloseShowWayProperty =
            DependencyProperty.Register(nameof(AdsCloseShowWay), typeof(AdsCloseShowWay), typeof(AdsUserControlBase), new PropertyMetadata(AdsCloseShowWay.Text, null));
        #endregion

        #region DownloadState
        /// <summary>
        /// 依赖属性，下载状态
        /// </summary>
        public static readonly DependencyProperty DownloadStateProperty =
            DependencyProperty.Register(nameof(DownloadState), typeof(AdsDownloadState), typeof(AdsUserControlBase), new PropertyMetadata(AdsDownloadState.None, DownloadStateChangedCallback));
        #endregion

        #region DownloadProgress
        /// <summary>
        /// 依赖属性，下载进度
        /// </summary>
        public static readonly DependencyProperty DownloadProgressProperty =
            DependencyProperty.Register(nameof(DownloadProgress), typeof(double), typeof(AdsUserControlBase), new PropertyMetadata((double)0, DownloadProgressChangedCallback));
        #endregion

        #region ExposureSeconds
        /// <summary>
        /// 曝光后控件显示的计时器（每秒触发）
        /// </summary>
        private DispatcherTimer? _exposureTimer;
        /// <summary>
        /// 剩余可视秒数
        /// </summary>
        private int _remainingSeconds;
        /// <summary>
        /// 依赖属性，曝光后控件显示的秒数
        /// </summary>
        public static readonly DependencyProperty ExposureSecondsProperty =
            DependencyProperty.Register(nameof(ExposureSeconds), typeof(int), typeof(AdsUserControlBase), new PropertyMetadata(5, ExposureSecondsChangedCallback, ExposureSecondsCoerceValueCallback));
        #endregion

        #region AdsData
        /// <summary>
        /// 依赖属性，广告数据
        /// </summary>
        public static readonly DependencyProperty AdsDataProperty =
            DependencyProperty.Register(nameof(AdsData), typeof(EvritraAdsData), typeof(AdsUserControlBase), new PropertyMetadata(default(EvritraAdsData), AdsDataChangedCallback));
        #endregion
        #endregion

        #region Protected field
        /// <summary>
        /// These sizes are passed to BindAddToViewAPI on every binding; a derived class can replace
        /// these defaults in its constructor.
        /// </summary>
        protected int CannotClickWidth = 25;

        protected int CannotClickHegith = 37;
        #endregion

        #region Constructor
        /// <summary>
        /// 基类构造函数
        /// </summary>
        public AdsUserControlBase()
        {
            // The SDK events are static, and a static event keeps its subscribers alive until they
            // are removed, so subscription follows the control's Loaded and Unloaded lifetime.
            this.Loaded += AdsUserControlBase_Loaded;
            this.Unloaded += AdsUserControlBase_Unloaded;
        }
        #endregion

        /// <summary>
        /// 注册静态广告下载回调事件
        /// </summary>
        private void AdsUserControlBase_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire again after Unloaded, for example on re-parenting; because Unloaded
            // removes these handlers, each load adds exactly one of each.
            EvritraAdSdkManager.AdDownloading += EvritraAdSdkManager_AdDownloading;
            EvritraAdSdkManager.AdDownloadingStateChanged += EvritraAdSdkManager_AdDownloadingStateChanged;
            EvritraAdSdkManager.AdDownloaded += EvritraAdSdkManager_AdDownloaded;
            // A countdown that Unloaded paused goes on from where it stopped.
            if (ExposureSeconds > 0 && RemainingSeconds > 0)
            {
                _exposureTimer?.Start();
            }
        }
        /// <summary>
        /// 反注册静态广告下载回调事件
        /// </summary>
        private void AdsUserControlBase_Unloaded(object sender, RoutedEventArgs e)
        {
            EvritraAdSdkManager.AdDownloading -= EvritraAdSdkManager_AdDownloading;
            EvritraAdSdkManager.AdDownloadingStateChanged -= EvritraAdSdkManager_AdDownloadingStateChanged;
            EvritraAdSdkManager.AdDownloaded -= EvritraAdSdkManager_AdDownloaded;
            // A removed control raises no timeout close.
            _exposureTimer?.Stop();
        }

        private void EvritraAdSdkManager_AdDownloading(AdEventCallback adEvent)
        {
            // Invoke runs the lambda synchronously on the control's dispatcher thread, where its
            // dependency properties may be set.
            this.Dispatcher.Invoke(() =>
            {
                // The event data is wrapped only to compare AdAid, so downloads of other ads leave
                // this control unchanged.
                var obj = new EvritraAdsData(adEvent.adInfo, adEvent.posId, adEvent.index);
                if (AdsData is null || AdsData.AdAid != obj.AdAid)
                {
                    return;
                }

                DownloadState = AdsDownloadState.Downloading;
                DownloadProgress = 0;
            });
        }

        private void EvritraAdSdkManager_AdDownloadingStateChanged(AdEventCallback adEvent)
        {
            this.Dispatcher.Invoke(() =>
            {
                var obj = new EvritraAdsData(adEvent.adInfo, adEvent.posId, adEvent.index);
                if (AdsData is null || AdsData.AdAid != obj.AdAid)
                {
                    return;
                }

                // Progress is applied only while Downloading, so a percent that arrives after
                // completion or a cancel does not move the bar.
                if (DownloadState == AdsDownloadState.Downloading)
                {
                    DownloadProgress = adEvent.percent;
                }
            });

        }

        private void EvritraAdSdkManager_AdDownloaded(AdEventCallback adEvent)
        {
            this.Dispatcher.Invoke(() =>
            {
                var obj = new EvritraAdsData(adEvent.adInfo, adEvent.posId, adEvent.index);
                if (AdsData is null || AdsData.AdAid != obj.AdAid)
                {
                    return;
                }

                DownloadState = AdsDownloadState.Complated;
                DownloadProgress = 100;
            });
        }

        /// <summary>
        /// The base handle is zero, so the delayed binding in TryNoticeAdsExposure is skipped
        /// unless a subclass overrides this.
        /// </summary>
        public virtual nint Handle => IntPtr.Zero;

        public virtual bool Mixed => true;

        public AdsCloseShowWay AdsCloseShowWay
        {
            get => (AdsCloseShowWay)GetValue(AdsCloseShowWayProperty);
            set => SetValue(AdsCloseShowWayProperty, value);
        }

        public AdsDownloadState DownloadState
        {
            get => (AdsDownloadState)GetValue(DownloadStateProperty);
            set => SetValue(DownloadStateProperty, value);
        }

        private static void DownloadStateChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var adsUserControl = (AdsUserControlBase)d;
            adsUserControl.OnDownloadStateChanged();
        }

        protected virtual void OnDownloadStateChanged()
        {

        }

        public double DownloadProgress
        {
            set => SetValue(DownloadProgressProperty, value);
            get => (double)GetValue(DownloadProgressProperty);
        }

        private static void DownloadProgressChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var adsUserControl = (AdsUserControlBase)d;
            adsUserControl.OnDownloadProgressChanged();
        }

        protected virtual void OnDownloadProgressChanged()
        {

        }

        /// <summary>
        /// The hook fires only on a real change; restarting with a value the field already holds
        /// raises no notification.
        /// </summary>
        private int RemainingSeconds
        {
            get => _remainingSeconds;
            set
            {
                if (_remainingSeconds != value)
                {
                    _remainingSeconds = value;
                    OnRemainingExposureSecondsChanged(_remainingSeconds);
                }
            }
        }

        /// <summary>
        /// ExposureSeconds of 0 only stops the countdown. Otherwise the timer is created once, so
        /// its Tick handler is attached only once. Stopping before restarting gives a full first
        /// second and resets the remainder to ExposureSeconds.
        /// </summary>
        private void RestartExposureTimer()
        {
            if (ExposureSeconds <= 0)
            {
                _exposureTimer?.Stop();
                return;
            }

            if (_exposureTimer is null)
            {
                _exposureTimer = new DispatcherTimer();
                _exposureTimer.Tick += ExposureTimer_Tick;
                _exposureTimer.Interval = TimeSpan.FromSeconds(1);
            }

            _exposureTimer.Stop();
            RemainingSeconds = ExposureSeconds;
            _exposureTimer.Start();
        }

        private void ExposureTimer_Tick(object? sender, EventArgs e)
        {
            // The clamp keeps the count from going below zero, so it ends at 0.
            var newRemaining = RemainingSeconds - 1;
            if (newRemaining < 0)
            {
                newRemaining = 0;
            }

            RemainingSeconds = newRemaining;

            // For example, with ExposureSeconds 3, ticks at about 1, 2 and 3 seconds give 2, 1 and
            // 0, and the ad then closes with ExposureTimeout. Stopping first ensures no further
            // tick raises the close again.
            if (RemainingSeconds == 0)
            {
                _exposureTimer!.Stop();
                AdsClose(AdsClosedReason.ExposureTimeout);
            }
        }

        protected virtual void OnRemainingExposureSecondsChanged(int remainingSeconds)
        {

        }


        public int ExposureSeconds
        {
            get => (int)GetValue(ExposureSecondsProperty);
            set => SetValue(ExposureSecondsProperty, value);
        }

        private static void ExposureSecondsChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var adsUserControl = (AdsUserControlBase)d;
            // Once the ad has been exposed, the timer restarts whenever ExposureSeconds changes,
            // even mid-countdown; before that, exposure starts it.
            if (adsUserControl.IsLoaded && adsUserControl.AdsData is not null)
            {
                adsUserControl.RestartExposureTimer();
            }
            // The subclass hook runs on every change, whether or not the timer was restarted.
            adsUserControl.OnExposureSecondsChanged(); // 触发外部的回调
        }

        /// <summary>
        /// A negative value such as -3 becomes 0, which RestartExposureTimer treats as no
        /// countdown.
        /// </summary>
        private static object ExposureSecondsCoerceValueCallback(DependencyObject d, object baseValue)
        {
            var secondsValue = (int)baseValue;
            if (secondsValue < 0)
            {
                return 0;
            }
            return baseValue;
        }

        protected virtual void OnExposureSecondsChanged()
        {

        }



        public EvritraAdsData? AdsData
        {
            get => (EvritraAdsData)GetValue(AdsDataProperty);
            set => SetValue(AdsDataProperty, value);
        }

        private static void AdsDataChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var adsUserControl = (AdsUserControlBase)d;
            // The subclass fills its visuals before exposure is attempted. When the data is set to
            // null, exposure finds no data and returns.
            adsUserControl.OnAdsDataChanged();
            adsUserControl.TryNoticeAdsExposure();
        }

        protected virtual void OnAdsDataChanged()
        {

        }



        #region AdsClosed
        /// <summary>
        /// 广告关闭事件
        /// </summary>
        public event EventHandler<AdsClosedEventArgs>? AdsClosed;
        #endregion

        #region DownloadCanceled
        /// <summary>
        /// 广告下载取消事件
        /// </summary>
        public event EventHandler? AdsDownloadCancelled;
        #endregion

        #region Web Service
        #region Ads Exposure
        private void AdsExposure_Loaded(object sender, RoutedEventArgs e)
        {
            TryNoticeAdsExposure();
        }

        /// <summary>
        /// Before load, the handler is removed and then added, so repeated data changes register it
        /// only once. Once loaded, it is removed so that later loads do not expose the ad again.
        /// </summary>
        private void TryNoticeAdsExposure()
        {
            if (!this.IsLoaded)
            {
                this.Loaded -= AdsExposure_Loaded;
                this.Loaded += AdsExposure_Loaded;
                return;
            }
            else
            {
                this.Loaded -= AdsExposure_Loaded;
            }

            var adControl = CreateEvritraAdControl();
            if (adControl is null)
            {
                return;
            }

            // The native handle may not exist yet; waiting at ContextIdle plus 100 ms lets layout
            // create it, so it is read again then. With no handle the view is not bound, yet the
            // countdown below still starts.
            this.Dispatcher.InvokeAsync<Task>(async () =>
            {
                await Task.Delay(100);
                adControl.Handle = this.Handle;
                if (adControl.Handle != IntPtr.Zero)
                {
                    EvritraAdSdkManager.Instance.BindAddToViewAPI(adControl.PosId, adControl, CannotClickWidth, CannotClickHegith);
                }
            }, DispatcherPriority.ContextIdle);

            // The countdown starts right away rather than after the delayed binding, and each
            // exposure resets it to the full ExposureSeconds.
            RestartExposureTimer();
        }

        /// <summary>
        /// Returns null when there is no ad data. Otherwise it copies the position, window index,
        /// ad id and raw data from AdsData, with the type left unknown.
        /// </summary>
        private EvritraAdControl? CreateEvritraAdControl()
        {
            if (AdsData is null)
            {
                return null;
            }

            // Handle is read now, so it may still be zero; the delayed check reads it again.
            var result = new EvritraAdControl()
            {
                AdType = AdsTypes.ADS_UNKNOWNTYPES,
                PosId = AdsData.PosId,
                WinIndex = AdsData.Index,
                AdId = AdsData.AdAid,
                Handle = this.Handle,
                AdsData = AdsData.AdsData
            };

            return result;
        }

        /// <summary>
        /// Binds at once with the current handle. Unlike TryNoticeAdsExposure, it does not wait for
        /// Loaded, does not check for a zero handle and does not start the countdown.
        /// </summary>
        public void Exposure()
        {
            var adControl = CreateEvritraAdControl();
            if (adControl is null)
            {
                return;
            }

            EvritraAdSdkManager.Instance.BindAddToViewAPI(adControl.PosId, adControl, CannotClickWidth, CannotClickHegith);
        }

        #endregion

        #region Ads Close
        protected void AdsClose(AdsClosedReason reason, Exception? exception = default)
        {
            // Only the close button cancels this position's download; an exposure timeout leaves a
            // running download alone.
            if (reason is AdsClosedReason.ClickCloseButton && AdsData is not null)
            {
                EvritraAdSdkManager.Instance.DownloadCancel(AdsData.PosId, AdsData.Index);
            }
            // Raised for every reason, including timeout, with any exception passed through.
            AdsClosed?.Invoke(this, new AdsClosedEventArgs(reason, exception));
        }
        #endregion

        #region Ads Download
        protected void AdsDownloadCancel()
        {
            // With no ad data, nothing is cancelled and no event is raised.
            if (AdsData is not null)
            {
                EvritraAdSdkManager.Instance.DownloadCancel(AdsData.PosId, AdsData.Index);
                // The reset goes through the state callback, so the subclass hides its cancel
                // button and progress bar before listeners are told.
                DownloadState = AdsDownloadState.None;
                DownloadProgress = 0;
                AdsDownloadCancelled?.Invoke(this, EventArgs.Empty);
            }
        }
        #endregion
        #endregion
    }

    /// <summary>
    /// 用于在广告关闭事件中携带关闭原因的参数类
    /// </summary>
    public class AdsClosedEventArgs : EventArgs
    {
        /// <summary>
        /// The reason a close was raised, such as ClickCloseButton or ExposureTimeout; the
        /// exception is null unless the caller passes one.
        /// </summary>
        public AdsClosedReason Reason { get; }
        public Exception? Exception { get; }
        public AdsClosedEventArgs(AdsClosedReason reason, Exception? exception = null)
        {
            Reason = reason;
            Exception = exception;
        }
    }
}
