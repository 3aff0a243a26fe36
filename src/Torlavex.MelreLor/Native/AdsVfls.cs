using System;
using System.Runtime.InteropServices;

namespace Torlavex.MelreLor.Native
{
    /// <summary>
    /// 视频全部播放完成上报: 10 slots for each of at most 10 ads, ad i's strings in slots i*10 onward.
    /// </summary>
    public struct AdsVfls
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 100)]
        public IntPtr[] strSVflsArray;
    }
}
