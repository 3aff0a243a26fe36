/*
 * Wraps an AdControl struct in settable properties for the window index, ad ID, window handle,
 * slot ID, ad type and ad record. GetAdControl hands out a copy of the assembled struct, which
 * BindAddToViewAPI marshals for the native bind call.
 */
using Torlavex.MelreLor.Native;
using System;

namespace Torlavex.MelreLor.Models
{
    public class EvritraAdControl
    {
        AdControl _adControl = new AdControl();

        public int WinIndex { get => _adControl.winIndex; set => _adControl.winIndex = value; }

        public string AdId { get => _adControl.adId; set => _adControl.adId = value; }

        public IntPtr Handle { get => _adControl.hwnd; set => _adControl.hwnd = value; }

        public string PosId { get => _adControl.posId; set => _adControl.posId = value; }

        public AdsTypes AdType { get => _adControl.adType; set => _adControl.adType = value; }

        public AdsData AdsData { get => _adControl.adInfo; set => _adControl.adInfo = value; }

        public void GetAdControl(ref AdControl adControl)
        {
            adControl = _adControl;
        }
    }
}
