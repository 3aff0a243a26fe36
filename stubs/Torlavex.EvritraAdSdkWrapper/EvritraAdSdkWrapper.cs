/*
 * Stand-in for the native ad SDK's managed wrapper, which is not served here. It keeps the callback
 * table it is given, serves the ads of a JSON file (see AdRecords) and reports a bound view as
 * shown through the table's exposure callback. It downloads nothing.
 */
using System;
using System.Runtime.InteropServices;

namespace EvritraAdSdkWrapper
{
    public class EvritraAdSdkWrapper
    {
        /// <summary>
        /// The native layout of Torlavex.MelreLor.Native.AdEventCallback.
        /// </summary>
        private struct AdEvent
        {
            public int index;
            public IntPtr adId;
            public IntPtr handle;
            public IntPtr posId;
            public double percent;
            public AdRecord adInfo;
        }

        /// <summary>
        /// Function pointers in AD_EVENT_CALLBACK's order; the exposure callback comes first.
        /// </summary>
        private readonly IntPtr _callbacks;

        public EvritraAdSdkWrapper(string appId, string token, string downloadPath, IntPtr callbacks, ref int result)
        {
            _callbacks = callbacks;
            result = 0;
        }

        public void AD_GetInformationAPI(string posId, int count, ref int adCount, ref int result, ref IntPtr buffer)
        {
            var ads = AdRecords.Read();
            adCount = Math.Min(count, ads.Length);
            for (int i = 0; i < adCount; i++)
            {
                AdRecords.Write(ads[i], i, buffer + i * AdRecords.SlotCount * IntPtr.Size);
            }
            result = 0;
        }

        public unsafe void AD_BindAddToViewAPI(int winIndex, string adId, IntPtr hwnd, string posId, int adType, int width, int height, IntPtr adInfo)
        {
            var adEvent = new AdEvent
            {
                index = winIndex,
                adId = Marshal.StringToHGlobalUni(adId),
                handle = hwnd,
                posId = Marshal.StringToHGlobalUni(posId),
                adInfo = *(AdRecord*)adInfo,
            };
            try
            {
                var exposure = (delegate* unmanaged<AdEvent, void>)Marshal.ReadIntPtr(_callbacks);
                exposure(adEvent);
            }
            finally
            {
                Marshal.FreeHGlobal(adEvent.adId);
                Marshal.FreeHGlobal(adEvent.posId);
            }
        }

        public void AD_DownloadCancelAPI(int index)
        {
        }

        public void AD_DownloadPauseAPI(int index)
        {
        }

        public void AD_DownloadResumeAPI(int index)
        {
        }

        public void AD_DestroyInstance()
        {
        }
    }
}
