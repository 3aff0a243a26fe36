/*
 * Shows a topmost ad window in the bottom-right corner on a timer, and a centred modal ad window
 * on demand. StartAdsTimer arms a single DispatcherTimer with a random delay, and each tick builds
 * a window on the UI thread. Timed windows are kept in _popWin from SourceInitialized until
 * Closed, so CloseAdsWindow can close them. PopShow and PopClosed tell listeners when a timed
 * window is shown and when it is closed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Calculator.Ads
{
    public static class EvritraAdsPopHelper
    {
        internal static String AdsKey { get; private set; }

        public static event EventHandler PopClosed;

        public static event EventHandler PopShow;

        private static System.Windows.Threading.DispatcherTimer s_timer;

        /// <summary>
        /// Only the first call creates the timer. Next(300, 1800) picks 300 to 1799 whole seconds,
        /// and that interval is fixed for the timer's lifetime.
        /// </summary>
        public static void StartAdsTimer()
        {
            if (s_timer != null)
            {
                return;
            }

            s_timer = new System.Windows.Threading.DispatcherTimer();
            s_timer.Interval = TimeSpan.FromSeconds(new Random().Next(300, 1800));
            s_timer.Tick += S_timer_Tick;
            s_timer.Start();
        }

        private static void S_timer_Tick(object sender, EventArgs args)
        {
            // Stopped while a pop-up is handled. It restarts when a shown window closes, or at once
            // when the tick is skipped (ads off or full screen).
            s_timer.Stop();

            if (!EvritraAdsHelper.AdsEnabled)
            {
                s_timer.Start();
                return;
            }

            // 全屏不显示
            if (FullScreenHelper.IsFullScreenApplication())
            {
                s_timer.Start();
                return;
            }

            System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                try
                {
                    var win = new EvritraAdsWindow();
                    win.PosId = EvritraAdsHelper.PopWindowPosId;
                    // On close, listeners are notified, the window is removed from the list, and
                    // the timer resumes for another interval.
                    win.Closed += (s, e) =>
                    {
                        PopClosed?.Invoke(null, EventArgs.Empty);

                        _popWin.Remove((EvritraAdsWindow)s);
                        s_timer.Start();
                    };
                    // The window handle exists only from SourceInitialized onward, so the window
                    // is tracked and placed here instead of before Show.
                    win.SourceInitialized += (s, e) =>
                    {
                        var tmpWin = (EvritraAdsWindow)s;

                        // 当系统窗口加载了以后才添加窗口的位置
                        _popWin.Add(tmpWin);

                        // 获取右下角位置
                        var handle = new System.Windows.Interop.WindowInteropHelper(tmpWin).Handle;
                        if (handle == IntPtr.Zero)
                        {
                            return;
                        }

                        var scr = System.Windows.Forms.Screen.FromHandle(handle);
                        var rectangle = scr.WorkingArea;

                        // Example: a 1920x1040 working area and the 480x270 size set below give
                        // Top 766 and Left 1436, four units in from the corner.
                        tmpWin.Top = rectangle.Bottom - tmpWin.Height - 4;
                        tmpWin.Left = rectangle.Right - tmpWin.Width - 4;
                    };
                    win.Width = 480;
                    win.Height = 270;
                    win.WindowStartupLocation = System.Windows.WindowStartupLocation.Manual;
                    win.ResizeMode = System.Windows.ResizeMode.NoResize;
                    win.ShowInTaskbar = false;
                    win.Topmost = true;
                    // A window whose Content is null is not shown, and PopShow is not raised.
                    if (win.Content == null)
                    {
                        return;
                    }

                    win.Show();

                    PopShow?.Invoke(null, EventArgs.Empty);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.ToString());
                }
            });
        }

        // VIP赠送广告弹窗
        public static bool? ShowVipGiftAds(System.Windows.Window parent)
        {
            // Returns false when ads are off; otherwise it blocks until the modal window closes
            // and returns its dialog result. This window is never added to _popWin, so
            // CloseAdsWindow does not close it.
            if (!EvritraAdsHelper.AdsEnabled)
            {
                return false;
            }

            var win = new EvritraAdsWindow();
            win.PosId = EvritraAdsHelper.PopWindowPosId;
            win.Width = 640;
            win.Height = 360;
            win.Owner = parent;
            win.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
            win.ResizeMode = System.Windows.ResizeMode.NoResize;
            win.ShowInTaskbar = false;
            return win.ShowDialog();
        }

        /// <summary>
        /// 关闭广告窗口
        /// </summary>
        public static void CloseAdsWindow()
        {
            // Each window's Closed handler removes it from _popWin, which is what empties the list
            // and ends this loop.
            while (_popWin.Any())
            {
                var win = _popWin.FirstOrDefault();
                if (win != null)
                {
                    win.Close();
                }
            }
        }

        private static List<EvritraAdsWindow> _popWin = new List<EvritraAdsWindow>();
    }
}
