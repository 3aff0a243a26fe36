/*
 * Shows an ad's title in a single text line whose width is measured from the current font, and
 * overlays download progress and a cancel button on it. Ad data, font and foreground changes flow
 * into the inner text block and trigger a width recalculation. Download state changes and mouse
 * enter or leave all go through one visibility routine. That routine both reads and resets the
 * shared DownloadState, so a finished or abandoned download ends up as None.
 */
using Torlavex.MelreLor.Models;
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Torlavex.ZendeRix
{
    /// <summary>
    /// AdsUserControlText.xaml 的交互逻辑
    /// </summary>
    public partial class AdsUserControlText : AdsUserControlBase
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public AdsUserControlText()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 重写Handle属性值
        /// </summary>
        public override IntPtr Handle => host.Handle;

        /// <summary>
        /// 是否透明，继续不支持透明
        /// </summary>
        public override bool Mixed => true;

        #region UserControl_
        /// <summary>
        /// The download may already be in progress when the control appears, so visibility is
        /// synced once on load.
        /// </summary>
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
        #endregion

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            AdsClose(AdsClosedReason.ClickCloseButton, null);
        }

        private void CancelBtn_Click(object sender, RoutedEventArgs e)
        {
            AdsDownloadCancel();
        }

        /// <summary>
        /// 更新下载进度条和取消按钮的显示状态
        /// </summary>
        private void UpdateDownloadVisibility()
        {
            // Only a hovered control shows the cancel button, and only while downloading;
            // otherwise hovering also clears any stale state back to None.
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

            // Runs after the hover step, so a state reset above already hides the bar here. For
            // example, Downloading while not hovered keeps the bar visible but the button
            // collapsed.
            switch (DownloadState)
            {
                case AdsDownloadState.None:
                case AdsDownloadState.Complated:
                    {
                        downloadProgressBar.Visibility = Visibility.Collapsed;
                        // A Complated state is folded back to None, so a later hover sees no
                        // download in progress.
                        DownloadState = AdsDownloadState.None;
                        break;
                    }
                default:
                    {
                        downloadProgressBar.Visibility = Visibility.Visible;
                        break;
                    }
            }
        }

        /// <summary>
        /// 尝试从本地或网络加载图片
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        protected virtual ImageSource TryCreateImageSource(string url)
        {
            // Any failure, such as a malformed or relative URL, yields null instead of an
            // exception, so callers must check for null.
            try
            {
                var img = new BitmapImage(new Uri(url));
                // A frozen image can't be modified and can be used from other threads; if freezing
                // isn't possible, the image is returned unfrozen.
                if (img.CanFreeze)
                {
                    img.Freeze();
                }
                return img;
            }
            catch
            {
                return null;
            }
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            // Copies the control's own text properties onto the inner text block. Each font
            // property triggers a width recalculation; a foreground change can't alter the width.
            switch (e.Property.Name)
            {
                case nameof(Foreground):
                    {
                        softNameTextBlock.Foreground = Foreground;
                        break;
                    }
                case nameof(FontSize):
                    {
                        softNameTextBlock.FontSize = FontSize;
                        CalcWidth();
                        break;
                    }
                case nameof(FontWeight):
                    {
                        softNameTextBlock.FontWeight = FontWeight;
                        CalcWidth();
                        break;
                    }
                case nameof(FontFamily):
                    {
                        softNameTextBlock.FontFamily = FontFamily;
                        CalcWidth();
                        break;
                    }
                case nameof(FontStyle):
                    {
                        softNameTextBlock.FontStyle = FontStyle;
                        CalcWidth();
                        break;
                    }
                case nameof(FontStretch):
                    {
                        softNameTextBlock.FontStretch = FontStretch;
                        CalcWidth();
                        break;
                    }
            }
        }

        protected override void OnAdsDataChanged()
        {
            var ad = AdsData;
            // A null ad leaves the previous title and width in place.
            if (ad == null) return;
            /** @brief 素材名称 */
            softNameTextBlock.Text = ad.SName;
            softNameTextBlock.ToolTip = ad.SName;
            CalcWidth();
        }

        protected override void OnDownloadStateChanged()
        {
            UpdateDownloadVisibility();
        }

        protected override void OnDownloadProgressChanged()
        {
            // The bar's range is 0 to 100, so DownloadProgress is read as a percentage; values
            // outside that range are clamped by the bar.
            downloadProgressBar.Value = DownloadProgress;
        }

        protected override void OnRemainingExposureSecondsChanged(int remainingSeconds)
        {
        }

        /// <summary>
        /// 计算自身及相关控件的宽度
        /// </summary>
        private void CalcWidth()
        {
            // The width of a three-character reference string is reserved on the right, where the
            // right-aligned cancel button sits. For example, a 60-wide title and a 30-wide
            // reference give Width 98, with the text area cut back by a 30 right margin.
            double w3 = MeasureSoftNameStringWidth("口口口");
            Width = MeasureSoftNameStringWidth() + w3 + 8;
            innerGrid.Margin = new Thickness(0, 0, w3, 0);
        }

        /// <summary>
        /// 测量softNameTextBlock中文字的宽度
        /// </summary>
        /// <returns></returns>
        private double MeasureSoftNameStringWidth()
        {
            return MeasureSoftNameStringWidth(softNameTextBlock.Text);
        }

        /// <summary>
        /// 测量指定字符串用softNameTextBlock所作样式绘制的宽度
        /// </summary>
        /// <returns></returns>
        private double MeasureSoftNameStringWidth(string text)
        {
            // Uses softNameTextBlock's own typeface (family, style, weight and stretch) and the
            // control's DPI scale, so the measurement matches what softNameTextBlock actually renders
            // on this monitor.
            FormattedText format = new FormattedText(
                text,
                CultureInfo.CurrentCulture,
                softNameTextBlock.FlowDirection,
                new Typeface(softNameTextBlock.FontFamily, softNameTextBlock.FontStyle, softNameTextBlock.FontWeight, softNameTextBlock.FontStretch),
                softNameTextBlock.FontSize,
                softNameTextBlock.Foreground,
                VisualTreeHelper.GetDpi(this).PixelsPerDip
            );
            return format.Width; // 页面上实际文本宽度
        }
    }
}
