/*
 * Defines the data passed with each pop-up notification and the table of six pop-up callbacks that
 * EvritraPopupAdsManager fills in and marshals into unmanaged memory for the native side.
 */
namespace Torlavex.MelreLor.Models
{
    public struct AdPOPEventCallback
    {
        public string posid { get; set; }
        public string msg { get; set; }
        public uint errCode { get; set; }
    }

    public struct AD_POP_EVENT_CALLBACK
    {
        public PopupAdLoadedCallback onAdLoadCallback { get; set; }
        public PopupAdLoadedCallback onAdShownCallback { get; set; }
        public PopupAdLoadedCallback onAdExposeCallback { get; set; }
        public PopupAdLoadedCallback onAdClickCallback { get; set; }
        public PopupAdLoadedCallback onAdCloseCallback { get; set; }
        public PopupAdLoadedCallback onAdErrorCallback { get; set; }
    }
}
