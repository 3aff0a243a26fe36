/*
 * Stand-in for the native ad SDK's pop-up wrapper, which is not served here. It keeps the callback
 * table it is given, answers a load with the load callback and a show with the shown and then the
 * closed callback; it draws no pop-up.
 */
using System;
using System.Runtime.InteropServices;

namespace EvritraAdSdkWrapper
{
    public class EvritraPopupAdSdkWrapper
    {
        /// <summary>
        /// The native layout of Torlavex.MelreLor.Models.AdPOPEventCallback.
        /// </summary>
        private struct PopupEvent
        {
            public IntPtr posid;
            public IntPtr msg;
            public uint errCode;
        }

        /// <summary>
        /// Function pointers in AD_POP_EVENT_CALLBACK's order: load, shown, expose, click, close,
        /// error.
        /// </summary>
        private readonly IntPtr _callbacks;

        private string _posId;

        public EvritraPopupAdSdkWrapper(string appId, string token, string downloadPath, IntPtr callbacks)
        {
            _callbacks = callbacks;
        }

        public void AD_LoadRBPopupAPI(string posId)
        {
            _posId = posId;
            Raise(0);
        }

        public void AD_ShowRBPopupAPI()
        {
            Raise(1);
            Raise(4);
        }

        public void DestroyInstance()
        {
        }

        private unsafe void Raise(int callback)
        {
            var popupEvent = new PopupEvent { posid = Marshal.StringToHGlobalAnsi(_posId) };
            try
            {
                var function = (delegate* unmanaged<PopupEvent, void>)Marshal.ReadIntPtr(_callbacks, callback * IntPtr.Size);
                function(popupEvent);
            }
            finally
            {
                Marshal.FreeHGlobal(popupEvent.posid);
            }
        }
    }
}
