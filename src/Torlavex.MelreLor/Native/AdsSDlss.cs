using System;
using System.Runtime.InteropServices;

namespace Torlavex.MelreLor.Native
{
    /// <summary>
    /// 下载开始上报: 10 slots for each of at most 10 ads, ad i's strings in slots i*10 onward.
    /// </summary>
    public struct AdsSDlss
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 100)]
        public IntPtr[] strSDlssArray;
    }
}
