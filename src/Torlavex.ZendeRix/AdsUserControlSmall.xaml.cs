/*
 * Shows a compact ad with an app icon, name, download count and file size, and leaves exposure
 * reporting, the countdown close and download tracking to the base class. The base's change
 * callbacks drive the visuals: new data fills the images and texts, a state change re-evaluates
 * the cancel button and progress bar, and a progress change moves the bar. Loading and mouse enter
 * and leave re-evaluate the same visibility rules. The close button raises a user close, and the
 * cancel button cancels the download.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Torlavex.ZendeRix
{
    public partial class AdsUserControlSmall : AdsUserControlBase
    {
        public AdsUserControlSmall()
        {
            // The no-click size is not rescaled here, so the base defaults of 25 by 37 are passed
            // when the view is bound.
            InitializeComponent();


        }
        /// <summary>
        /// The base reads this after its delay; while it is still zero, the view is not bound.
        /// </summary>
        public override nint Handle => host.Handle;

        public override bool Mixed => true;


        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            UpdateDownloadVisibility();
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
            // A ClickCloseButton close also makes the base cancel any download for this ad before
            // AdsClosed is raised.
            AdsClose(AdsClosedReason.ClickCloseButton);
        }

        private void CancelBtn_Click(object sender, RoutedEventArgs e)
        {
            AdsDownloadCancel();
        }


        /// <summary>
        /// Same rules as the large control: cancel visible only on hover while downloading, and a
        /// non-Downloading state on hover or Completed resets to None.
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
                    // A real change here re-enters this method through OnDownloadStateChanged;
                    // that second pass finds None, sets nothing new and stops.
                    DownloadState = AdsDownloadState.None;
                }
            }
            else
            {
                cancelBtn.Visibility = Visibility.Collapsed;
            }

            switch (DownloadState)
            {
                case AdsDownloadState.None:
                case AdsDownloadState.Complated:
                    downloadProgressBar.Visibility = Visibility.Collapsed;
                    // Completed to None is a real change and triggers one nested pass, which finds
                    // None and ends the recursion.
                    DownloadState = AdsDownloadState.None;
                    break;

                default:
                    downloadProgressBar.Visibility = Visibility.Visible;
                    break;
            }
        }
        /// <summary>
        /// Invalid or relative URLs and load failures return null, leaving the image empty.
        /// </summary>
        protected virtual ImageSource? TryCreateImageSource(string? url)
        {
            if (!Uri.TryCreate(url, UriKind.Absolute, out var uri))
            {
                return null;
            }

            try
            {
                var source = new BitmapImage(uri);
                if (source.CanFreeze)
                {
                    // Freezing makes the image read-only so it can be used from other threads.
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
            if (adsData is null)
            {
                return;
            }

            adLogo.Source = TryCreateImageSource(adsData.AdLogo);
            // Shows app details rather than the large picture; the texts are displayed as given,
            // unformatted.
            softLogo.Source = TryCreateImageSource(adsData.SLogoIcon);
            softNameTextBlock.Text = adsData.SName;
            downloadCountTextBlock.Text = adsData.SDownloadCount;
            fileSizeTextBlock.Text = adsData.SFSize;
        }

        protected override void OnDownloadStateChanged()
        {
            UpdateDownloadVisibility();
        }

        protected override void OnDownloadProgressChanged()
        {
            // The base sets 0 when a download starts, then the platform's percent, then 100 on
            // completion.
            downloadProgressBar.Value = DownloadProgress;
        }

        /// <summary>
        /// This layout has no countdown display; the timer still closes the ad.
        /// </summary>
        protected override void OnRemainingExposureSecondsChanged(int remainingSeconds)
        {
        }
    }
}
