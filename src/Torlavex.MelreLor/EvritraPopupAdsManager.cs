/*
 * Drives the pop-up ad flow through a pop-up wrapper. CreateEvritraAdSdkInstance marshals a table
 * of six callbacks into unmanaged memory and passes it with the config to the wrapper. ShowPopupAd
 * then loads and shows a pop-up for a slot ID, and DestroyInstance tears the wrapper down and
 * frees the table. Of the six native notifications, only shown and close reach callers, through
 * the static PopupShow and PopupClosed events. The static s_initialized flag gates showing and
 * destroying, so both do nothing until a create succeeds.
 */
using Torlavex.MelreLor.Models;
using System;
using System.Runtime.InteropServices;

namespace Torlavex.MelreLor
{
    /// <summary>
    /// One delegate type serves every pop-up notification; each call receives the slot ID, message
    /// and error code in an AdPOPEventCallback.
    /// </summary>
    public delegate void PopupAdLoadedCallback(AdPOPEventCallback callback);

    /// <summary>
    /// Separate singleton for pop-up ads, with its own native instance and its own initialized
    /// flag, independent of EvritraAdSdkManager.
    /// </summary>
    public class EvritraPopupAdsManager
    {
        /// <summary>
        /// Guards only the lazy creation of the singleton in Instance.
        /// </summary>
        private static readonly object lockObj = new object();
        /// <summary>
        /// Set once the wrapper constructor returns without throwing; this path has no status code
        /// to check.
        /// </summary>
        private static bool s_initialized = false;

        private EvritraAdSdkWrapper.EvritraPopupAdSdkWrapper adSdkWrapper;

        /// <summary>
        /// The callback table's unmanaged copy and the handle taken on it, freed when the native
        /// instance is destroyed or could not be made.
        /// </summary>
        private IntPtr cbPtr;
        private GCHandle cbHandle;

        /// <summary>
        /// 广告关闭
        /// </summary>
        public static event PopupAdLoadedCallback PopupClosed;

        /// <summary>
        /// 广告展示
        /// </summary>
        public static event PopupAdLoadedCallback PopupShow;

        private static EvritraPopupAdsManager instance;

        public static EvritraPopupAdsManager Instance
        {
            get
            {
                lock (lockObj)
                {
                    if (instance == null)
                    {
                        instance = new EvritraPopupAdsManager();
                    }
                    return instance;
                }
            }
        }

        private EvritraPopupAdsManager()
        {

        }

        /// <summary>
        /// Returns true at once if a create already succeeded. Otherwise success means only that
        /// building the table and the wrapper threw nothing.
        /// </summary>
        public bool CreateEvritraAdSdkInstance(MelreLorConfig config)
        {
            if (s_initialized)
                return true;
            try
            {
                // 广告回调
                AD_POP_EVENT_CALLBACK cb = new AD_POP_EVENT_CALLBACK
                {
                    // 加载回调
                    onAdLoadCallback = (AdPOPEventCallback data) =>
                    {

                    },
                    // 调起广告回调
                    onAdClickCallback = (AdPOPEventCallback data) =>
                    {

                    },
                    // 广告显示回调
                    onAdShownCallback = (AdPOPEventCallback data) =>
                    {
                        PopupShow?.Invoke(data);
                    },
                    // 广告关闭回调
                    onAdCloseCallback = (AdPOPEventCallback data) =>
                    {
                        PopupClosed?.Invoke(data);
                    },
                    // 广告曝光回调
                    onAdExposeCallback = (AdPOPEventCallback data) =>
                    {

                    },
                    //广告错误回调
                    onAdErrorCallback = (AdPOPEventCallback data) =>
                    {

                    },

                };

                var cbSize = Marshal.SizeOf(typeof(AD_EVENT_CALLBACK));
                cbPtr = Marshal.AllocHGlobal(cbSize);
                Marshal.StructureToPtr(cb, cbPtr, true);
                cbHandle = GCHandle.Alloc(cbPtr, GCHandleType.Pinned);

                adSdkWrapper = new EvritraAdSdkWrapper.EvritraPopupAdSdkWrapper(
                        config.AppId,
                        config.Token,
                        config.DownloadPath ?? string.Empty, cbPtr);

                s_initialized = true;
                return true;

            }
            catch
            {
                // Frees whatever part of the table and handle was allocated before the exception;
                // the flag stays false, so a later call can retry.
                EvritraSdkUtils.FreeCallbacks(ref cbPtr, ref cbHandle);
                return false;
            }
        }

        /// <summary>
        /// 展示弹窗广告（本函数为异步接口）
        /// </summary>
        /// <param name="strPosId">
        /// 弹窗广告位ID，可向联想移动广告系统申请
        /// • Win10 为10评分激励弹窗广告
        /// • Win10 为新装联系人弹窗广告
        /// • Win10 为预装换机推送弹窗广告
        /// </param>
        public void ShowPopupAd(string strPosId)
        {
            // Before a successful create this does nothing. Exceptions from either native call are
            // caught and dropped, so outcomes are seen only through the events.
            if (s_initialized)
            {
                try
                {
                    // Show takes no slot ID, so it acts on what the load just before it requested.
                    adSdkWrapper.AD_LoadRBPopupAPI(strPosId);
                    adSdkWrapper.AD_ShowRBPopupAPI();
                }
                catch { }
            }
        }

        public void DestroyInstance()
        {
            // s_initialized is reset, so a later CreateEvritraAdSdkInstance builds a new wrapper.
            if (s_initialized)
            {
                // The native instance is destroyed before the callback table it was given is
                // freed.
                adSdkWrapper.DestroyInstance();
                EvritraSdkUtils.FreeCallbacks(ref cbPtr, ref cbHandle);
                s_initialized = false;
            }
        }
    }
}
