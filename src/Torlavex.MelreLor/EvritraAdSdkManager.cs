/*
 * Exposes one native ad SDK instance through a process-wide singleton and turns its callbacks into
 * static events. CreateEvritraAdSdkInstance builds a table of managed handlers, copies it to
 * unmanaged memory and passes it with the app ID, token and download path to the native wrapper.
 * The other members need the wrapper and config that this step sets. GetAds fetches between one
 * and ten ad records into a native buffer, converts each one to EvritraAdsData and publishes the
 * set as CurrentAds. Native events carry an index that is looked up in CurrentAds, and an event is
 * raised only when that index hits an ad.
 */
using Torlavex.MelreLor.Models;
using Torlavex.MelreLor.Native;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.InteropServices;

namespace Torlavex.MelreLor
{
    public class EvritraAdSdkManager
    {
        /// <summary>
        /// Each delegate type gives one field of AD_EVENT_CALLBACK and its matching static event a
        /// type of its own; only the tips delegate takes a plain string instead of an
        /// AdEventCallback.
        /// </summary>
        public delegate void EvritraAdExposureCallbackFunction(AdEventCallback back);
        public delegate void EvritraAdClickCallbackFunction(AdEventCallback back);
        public delegate void EvritraAdDownloadingCallbackFunction(AdEventCallback adsData);
        public delegate void EvritraAdDownloadingStateCallbackFunction(AdEventCallback adsData);
        public delegate void EvritraAdDownloadedCallbackFunction(AdEventCallback adsData);
        public delegate void EvritraAdInstallingCallbackFunction(AdEventCallback adsData);
        public delegate void EvritraAdInstalledCallbackFunction(AdEventCallback adsData);
        public delegate void EvritraAdEventTipsCallbackFunction(string szData);

        private static readonly object s_lock = new object();
        private static readonly object _getAdsLock = new object();
        private static EvritraAdSdkManager s_instance;
        /// <summary>
        /// Set by CreateEvritraAdSdkInstance and read by GetAds for its DefaultPosId.
        /// </summary>
        private static MelreLorConfig s_config;
        /// <summary>
        /// Static flag, set only when the native constructor reports status 0 and cleared by
        /// DestroyInstance.
        /// </summary>
        private static bool s_initialized;

        /// <summary>
        /// Stays null until CreateEvritraAdSdkInstance reaches the wrapper constructor; every
        /// pass-through method below needs it set.
        /// </summary>
        public EvritraAdSdkWrapper.EvritraAdSdkWrapper adSdkWrapper;

        /// <summary>
        /// The callback table's unmanaged copy and the handle taken on it, freed when the native
        /// instance is destroyed or could not be made.
        /// </summary>
        private IntPtr cbPtr;
        private GCHandle cbHandle;

        /// <summary>
        /// 当前广告列表
        /// </summary>
        public static ReadOnlyCollection<EvritraAdsData> CurrentAds { get; private set; }

        /// <summary>
        /// 曝光
        /// </summary>
        public static event EvritraAdExposureCallbackFunction AdExposure;

        /// <summary>
        /// 点击
        /// </summary>
        public static event EvritraAdClickCallbackFunction AdClick;

        /// <summary>
        /// 下载中
        /// </summary>
        public static event EvritraAdDownloadingCallbackFunction AdDownloading;

        /// <summary>
        /// 下载进度
        /// </summary>
        public static event EvritraAdDownloadingStateCallbackFunction AdDownloadingStateChanged;

        /// <summary>
        /// 下载完成
        /// </summary>
        public static event EvritraAdDownloadedCallbackFunction AdDownloaded;

        /// <summary>
        /// 安装中
        /// </summary>
        public static event EvritraAdInstallingCallbackFunction AdInstalling;

        /// <summary>
        /// 安装完成
        /// </summary>
        public static event EvritraAdInstalledCallbackFunction AdInstalled;

        /// <summary>
        /// 事件提示
        /// </summary>
        public static event EvritraAdEventTipsCallbackFunction AdEventTips;

        /// <summary>
        /// The constructor is private, so the object that Instance creates lazily under s_lock is
        /// the only one, and concurrent first calls get that same object.
        /// </summary>
        private EvritraAdSdkManager()
        {

        }

        public static EvritraAdSdkManager Instance
        {
            get
            {
                lock (s_lock)
                {
                    if (s_instance == null)
                    {
                        s_instance = new EvritraAdSdkManager();
                    }
                    return s_instance;
                }
            }
        }

        /// <summary>
        /// Returns true when the native side reports status 0, or when an earlier call already
        /// succeeded. On a non-zero status or any exception it frees the callback table and returns
        /// false.
        /// </summary>
        public bool CreateEvritraAdSdkInstance(string key, MelreLorConfig config)
        {
            // After a successful create, later calls return at once and the config passed to them
            // is ignored until DestroyInstance clears the flag.
            if (s_initialized)
                return true;

            s_config = config;
            // Starts at -1, so a status that the native constructor never writes reads as failure;
            // only 0 counts as success below.
            int result = -1;
            try
            {
                // 广告回调
                AD_EVENT_CALLBACK cb = new AD_EVENT_CALLBACK
                {
                    onAdExposureCallback = (AdEventCallback data) =>
                    {
                        // The same guard sits in all seven indexed handlers. Before any successful
                        // GetAds, CurrentAds is null and every indexed event is dropped.
                        if (GetEvritraAdsDataByIndex(data.index) != null)
                            AdExposure?.Invoke(data);
                    },
                    onAdClickCallback = (AdEventCallback data) =>
                    {
                        if (GetEvritraAdsDataByIndex(data.index) != null)
                            AdClick?.Invoke(data);
                    },
                    onAdDownloadingCallback = (AdEventCallback data) =>
                    {
                        if (GetEvritraAdsDataByIndex(data.index) != null)
                            AdDownloading?.Invoke(data);
                    },
                    onAdDownloadProgressCallback = (AdEventCallback data) =>
                    {
                        if (GetEvritraAdsDataByIndex(data.index) != null)
                            AdDownloadingStateChanged?.Invoke(data);
                    },
                    onAdDownloadedCallback = (AdEventCallback data) =>
                    {
                        if (GetEvritraAdsDataByIndex(data.index) != null)
                            AdDownloaded?.Invoke(data);
                    },
                    onAdInstallingCallback = (AdEventCallback data) =>
                    {
                        if (GetEvritraAdsDataByIndex(data.index) != null)
                            AdInstalling?.Invoke(data);
                    },
                    onAdInstalledCallback = (AdEventCallback data) =>
                    {
                        if (GetEvritraAdsDataByIndex(data.index) != null)
                            AdInstalled?.Invoke(data);
                    },
                    onAdEventTipsCallback = (string data) =>
                    {
                        // Tips carry only a string, so they are raised without an index check.
                        AdEventTips?.Invoke(data);
                    },
                };

                // The callback table is copied into unmanaged memory because the native side keeps
                // the pointer for the life of the instance. That memory and the pin are released
                // with the instance, or at once when it can't be made.
                var cbSize = Marshal.SizeOf(typeof(AD_EVENT_CALLBACK));
                cbPtr = Marshal.AllocHGlobal(cbSize);
                Marshal.StructureToPtr(cb, cbPtr, true);
                cbHandle = GCHandle.Alloc(cbPtr, GCHandleType.Pinned);

                // A null DownloadPath is passed as an empty string, and the native side receives
                // cbPtr, the unmanaged copy, not the managed struct.
                adSdkWrapper = new EvritraAdSdkWrapper.EvritraAdSdkWrapper(
                        config.AppId,
                        config.Token,
                        config.DownloadPath ?? string.Empty, cbPtr, ref result);

                // Any non-zero status leaves s_initialized false, so a later call tries again from
                // scratch.
                if (result == 0)
                {
                    s_initialized = true;
                    return true;
                }
                EvritraSdkUtils.FreeCallbacks(ref cbPtr, ref cbHandle);
                return false;
            }
            catch (Exception)
            {
                // An exception from marshalling or from the wrapper constructor also ends here;
                // FreeCallbacks copes with a handle that was never allocated.
                EvritraSdkUtils.FreeCallbacks(ref cbPtr, ref cbHandle);
                return false;
            }
        }

        /// <summary>
        /// Destroys the native instance before freeing the table it points to, because freeing
        /// first would leave the native side holding released memory. It then clears the flag so a
        /// later create builds a fresh instance, and it needs a prior create to have set
        /// adSdkWrapper.
        /// </summary>
        public void DestroyInstance()
        {
            adSdkWrapper.AD_DestroyInstance();
            EvritraSdkUtils.FreeCallbacks(ref cbPtr, ref cbHandle);
            s_initialized = false;
        }

        /// <summary>
        /// 获取广告
        /// </summary>
        public EvritraAdsData[] GetAds(string key, EvritraAdParams @params = null)
        {
            // Fetches are serialised so that two calls can't interleave their native requests or
            // their CurrentAds updates.
            lock (_getAdsLock)
            {
                if (@params == null)
                {
                    @params = new EvritraAdParams();
                }
                // The count is clamped to the range 1 to 10: 0 becomes 1 and 25 becomes 10, and
                // the change is written back into the caller's EvritraAdParams.
                if (@params.Count < 1)
                {
                    @params.Count = 1;
                }
                else if (@params.Count > 10)
                {
                    @params.Count = 10;
                }

                // With no slot ID given, the configured default slot is used. s_config is only set
                // by CreateEvritraAdSdkInstance.
                string posId = @params.PosId ?? s_config.DefaultPosId;
                int adCount = 0;
                int result = -1;
                int dataSize = Marshal.SizeOf<AdsData>();
                // The buffer is sized for the clamped count. For example, 3 ads need 3 ×
                // sizeof(AdsData) bytes. The native call may replace the pointer because it is
                // passed by ref; the records are copied out and the buffer freed on either path.
                IntPtr buffer = Marshal.AllocHGlobal(dataSize * @params.Count);
                adSdkWrapper.AD_GetInformationAPI(posId, @params.Count, ref adCount, ref result, ref buffer);
                // Records are read only when the call reports success and at least one ad;
                // otherwise CurrentAds keeps its earlier value and an empty array is returned.
                if (result == 0 && adCount > 0)
                {
                    AdsData[] adsDataArray = new AdsData[adCount];
                    // The loop is bounded by adCount from the native call, not by Count. With
                    // adCount 3, the records start at buffer + 0, + dataSize and + 2 × dataSize.
                    for (int i = 0; i < adCount; i++)
                    {
                        IntPtr itemPtr = IntPtr.Add(buffer, i * dataSize);
                        adsDataArray[i] = Marshal.PtrToStructure<AdsData>(itemPtr);
                    }

                    List<EvritraAdsData> list = new List<EvritraAdsData>();
                    for (int i = 0; i < adsDataArray.Length; i++)
                    {
                        // Position i becomes the ad's Index. Native event indexes are looked up
                        // against these same positions, and EvritraAdsData also uses i to pick its
                        // block of tracking strings.
                        list.Add(new EvritraAdsData(adsDataArray[i], posId, i));
                    }

                    EvritraAdsData[] ads = list.ToArray();
                    // After this, event indexes resolve against the new list. A reader that copied
                    // the old reference keeps the old list.
                    CurrentAds = new ReadOnlyCollection<EvritraAdsData>(ads);
                    Marshal.FreeHGlobal(buffer);
                    return ads;
                }
                Marshal.FreeHGlobal(buffer);
                return new EvritraAdsData[0];
            }
        }

        /// <summary>
        /// 绑定广告到控件
        /// </summary>
        public void BindAddToViewAPI(string key, EvritraAdControl adControl, int width = 40, int height = 40)
        {
            AdControl control = new AdControl();
            // GetAdControl hands back a copy of the struct, so changes made to adControl after
            // this point do not affect the call.
            adControl.GetAdControl(ref control);
            IntPtr infoPtr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(AdsData)));
            // fDeleteOld is false because the freshly allocated block holds no earlier structure
            // whose fields would need freeing.
            Marshal.StructureToPtr(control.adInfo, infoPtr, false);
            adSdkWrapper.AD_BindAddToViewAPI(control.winIndex, control.adId, control.hwnd, control.posId, (int)control.adType, width, height, infoPtr);
            if (infoPtr != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(infoPtr);
            }
        }

        /// <summary>
        /// DownloadCancel, DownloadPause and DownloadResume pass index straight to the wrapper
        /// without looking it up in CurrentAds.
        /// </summary>
        public void DownloadCancel(string key, int index)
        {
            adSdkWrapper.AD_DownloadCancelAPI(index);
        }

        public void DownloadPause(string key, int index)
        {
            adSdkWrapper.AD_DownloadPauseAPI(index);
        }

        public void DownloadResume(string key, int index)
        {
            adSdkWrapper.AD_DownloadResumeAPI(index);
        }

        /// <summary>
        /// Returns null for a missing list, an empty list or an out-of-range index: with three ads,
        /// both -1 and 3 give null.
        /// </summary>
        private static EvritraAdsData GetEvritraAdsDataByIndex(int index)
        {
            // Read once, so a fetch that replaces the list meanwhile can't put the index out of
            // range.
            var ads = CurrentAds;
            if (ads == null || ads.Count == 0)
                return null;
            if (index < 0 || index >= ads.Count)
                return null;
            return ads[index];
        }
    }
}
