using Torlavex.MelreLor.Native;
using System;

namespace Torlavex.MelreLor.Models
{
    /// <summary>
    /// Managed wrapper around an AdControl value, which is a struct.
    /// </summary>
    public class EvritraAdControl
    {
        AdControl r_adControl = new AdControl();

        public int WinIndex { get => r_adControl.winIndex; set => r_adControl.winIndex = value; }

        public string AdId { get => r_adControl.adId; set => r_adControl.adId = value; }

        public IntPtr Handle { get => r_adControl.hwnd; set => r_adControl.hwnd = value; }

        public string PosId { get => r_adControl.posId; set => r_adControl.posId = value; }

        public AdsTypes AdType { get => r_adControl.adType; set => r_adControl.adType = value; }

        public AdsData AdsData { get => r_adControl.adInfo; set => r_adControl.adInfo = value; }

        /// <summary>
        /// Hands back a copy of the struct, so later edits to the copy do not reach this control.
        /// </summary>
        public void GetAdControl(ref AdControl adControl)
        {
            adControl = r_adControl;
        }
    }
}
