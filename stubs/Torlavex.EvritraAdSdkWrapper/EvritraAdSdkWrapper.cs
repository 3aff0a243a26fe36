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
        [StructLayout(LayoutKind.Sequential)]
        private struct AdEvent
        {
            public int index;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string adId;
            public IntPtr handle;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string posId;
            public double percent;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = AdRecords.SlotCount)]
            public IntPtr[] adInfo;
        }

        private delegate void AdEventFunction(AdEvent adEvent);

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

        public void AD_BindAddToViewAPI(int winIndex, string adId, IntPtr hwnd, string posId, int adType, int width, int height, IntPtr adInfo)
        {
            var record = new IntPtr[AdRecords.SlotCount];
            Marshal.Copy(adInfo, record, 0, record.Length);
            var exposure = Marshal.GetDelegateForFunctionPointer<AdEventFunction>(Marshal.ReadIntPtr(_callbacks));
            exposure(new AdEvent { index = winIndex, adId = adId, handle = hwnd, posId = posId, adInfo = record });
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
