/*
 * Requests popup ads through EvritraAdsHelper.ShowPopupAds every 10 to 14 seconds. The timer
 * pauses while EvritraPopupAdsManager reports a popup showing and resumes when it reports the
 * popup closed.
 */
using Calculator.Ads;
using GalaSoft.MvvmLight.Ioc;
using Torlavex.MelreLor;
using Torlavex.MelreLor.Models;
using System;

namespace Calculator.Ads
{
    public static class EvritraPopupAdsHelper
    {
        static System.Windows.Threading.DispatcherTimer _timer;

        /// <summary>
        /// Only the first call creates the timer and subscribes to the manager's events, so repeat
        /// calls don't add duplicate handlers.
        /// </summary>
        public static void StartTime()
        {
            if (_timer != null)
            {
                return;
            }

            _timer = new System.Windows.Threading.DispatcherTimer();
            _timer.Interval = TimeSpan.FromSeconds(new Random().Next(10, 15));
            _timer.Tick += S_timer_Tick;
            _timer.Start();

            EvritraPopupAdsManager.PopupClosed += Instance_PopupClosed;
            EvritraPopupAdsManager.PopupShow += Instance_PopupShow;
        }

        private static void Instance_PopupShow(AdPOPEventCallback callback)
        {
            _timer.Stop();
            // 显示弹出广告
        }

        private static void S_timer_Tick(object sender, EventArgs e)
        {
            EvritraAdsHelper.ShowPopupAds(EvritraAdsHelper.PopWindowPosId);
        }

        private static void Instance_PopupClosed(AdPOPEventCallback callback)
        {
            // 弹出窗口关闭
            _timer.Start();
        }
    }
}
