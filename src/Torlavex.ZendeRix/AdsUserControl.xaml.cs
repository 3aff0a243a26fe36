/*
 * Concrete ad view that fills its picture, logo, title and optional custom text from the base
 * class's ad data, and shows the base class's download and countdown state in its own controls.
 * Loading, mouse enter and leave, and every download state change all go through
 * UpdateDownloadVisibility, which sets both the cancel button and the progress bar. The button
 * handlers pass on to the base class's close and cancel logic, which raise its AdsClosed and
 * AdsDownloadCancelled events.
 */
using Torlavex.MelreLor;
using Torlavex.MelreLor.Models;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Torlavex.ZendeRix
{
    public partial class AdsUserControl : AdsUserControlBase
    {
        #region Dependency Property register
        #region AdsCustomText
        ///<summary>
        /// 依赖属性，广告的自定义显示文本
        /// </summary>
        public static readonly DependencyProperty AdsCustomTextProperty =
            DependencyProperty.Register(nameof(AdsCustomText), typeof(string), typeof(AdsUserControl), new PropertyMetadata(string.Empty, AdsCustomTextChangedCallback));
        #endregion
        #endregion

        #region Dependency Property callback
        #region AdsCustomText
        /// <summary>
        /// 依赖属性变化回调函数
        /// </summary>
        private static void AdsCustomTextChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The cast holds because the property is registered on AdsUserControl. Null or
            // whitespace-only text hides the border, so an empty box is never shown.
            var adsUserControl = (AdsUserControl)d;
            var text = e.NewValue as string;

            adsUserControl.customTextBlock.Text = text;
            adsUserControl.customTextBorder.Visibility = string.IsNullOrWhiteSpace(text) ? Visibility.Collapsed : Visibility.Visible;
        }
        #endregion
        #endregion

        public AdsUserControl()
        {
            // Both values are set before InitializeComponent, and the base class passes them to
            // BindAddToViewAPI at exposure; the countdown border then takes the height value for
            // both its sides.
            CannotClickHegith = DipUtility.GetScalingFactor(this, 36);
            CannotClickWidth = DipUtility.GetScalingFactor(this, 36);

            InitializeComponent();

            countDownBorder.Height = CannotClickHegith;
            countDownBorder.Width = CannotClickHegith;
        }
        /// <summary>
        /// The base class binds the SDK view to this handle of the host element and skips binding
        /// while it is zero.
        /// </summary>
        public override nint Handle => host.Handle;

        public override bool Mixed => true;

        public string AdsCustomText
        {
            get => (string)GetValue(AdsCustomTextProperty);
            set => SetValue(AdsCustomTextProperty, value);
        }


        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            UpdateDownloadVisibility();
            UpdateAdsCloseShowWayVisibility();
        }

        private void UserControl_MouseEnter(object sender, MouseEventArgs e)
        {
            UpdateDownloadVisibility();
        }

        private void UserControl_MouseLeave(object sender, MouseEventArgs e)
        {
            UpdateDownloadVisibility();
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            AdsClose(AdsClosedReason.ClickCloseButton);
        }

        private void CancelBtn_Click(object sender, RoutedEventArgs e)
        {
            AdsDownloadCancel();
        }
        /// <summary>
        /// The cancel button shows only while the grid is hovered and a download is running.
        /// Hovering in any other state also resets the state to None, so a completed download's bar
        /// goes away on the next hover.
        /// </summary>
        private void UpdateDownloadVisibility()
        {
            if (grid.IsMouseOver)
            {
                if (DownloadState == AdsDownloadState.Downloading)
                {
                    cancelBtn.Visibility = Visibility.Visible;
                }
                else
                {
                    cancelBtn.Visibility = Visibility.Collapsed;
                    DownloadState = AdsDownloadState.None;
                }
            }
            else
            {
                cancelBtn.Visibility = Visibility.Collapsed;
            }

            // Setting None here re-enters this method through the state callback at most once,
            // because an unchanged value raises no callback. For example, Complated with no hover
            // becomes None and the bar collapses.
            switch (DownloadState)
            {
                case AdsDownloadState.None:
                case AdsDownloadState.Complated:
                    downloadProgressBar.Visibility = Visibility.Collapsed;
                    DownloadState = AdsDownloadState.None;
                    break;

                default:
                    downloadProgressBar.Visibility = Visibility.Visible;
                    break;
            }
        }

        private void UpdateAdsCloseShowWayVisibility()
        {
            closeIconBtn.Visibility = Visibility.Visible;
        }

        protected virtual ImageSource? TryCreateImageSource(string? url)
        {
            // A null, empty or relative string yields no URI, so no image is shown and nothing
            // fails.
            if (!Uri.TryCreate(url, UriKind.Absolute, out var uri))
            {
                return null;
            }

            try
            {
                var source = new BitmapImage(uri);
                // Freezing makes the bitmap read-only and usable across threads; any exception
                // while creating it is swallowed and yields no image.
                if (source.CanFreeze)
                {
                    source.Freeze();
                }

                return source;
            }
            catch
            {
                return null;
            }
        }


        protected override void OnAdsDataChanged()
        {
            var adsData = AdsData;
            // With no data, the earlier images and title are left as they were.
            if (adsData is null)
            {
                return;
            }

            adLogoImage.Source = TryCreateImageSource(adsData.AdLogo);
            // Only the first picture is shown; an empty array leaves softImage's current source in
            // place.
            if (adsData.AdPic.Length != 0)
            {
                softImage.Source = TryCreateImageSource(adsData.AdPic[0]);
            }
            softNameTextBlock.Text = adsData.AdTitle;
        }

        protected override void OnDownloadStateChanged()
        {
            UpdateDownloadVisibility();
        }

        protected override void OnDownloadProgressChanged()
        {
            downloadProgressBar.Value = DownloadProgress;
        }

        protected override void OnRemainingExposureSecondsChanged(int remainingSeconds)
        {
            // For example, 3 shows the countdown text with 3 in it, while 0, the point where the
            // base class closes the ad, clears it.
            countDown.Text = remainingSeconds > 0
                ? $"倒计时{remainingSeconds}秒"
                : string.Empty;
        }
    }
}
