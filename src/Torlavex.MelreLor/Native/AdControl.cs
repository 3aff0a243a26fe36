using Torlavex.MelreLor.Models;
using System;
using System.Runtime.InteropServices;

namespace Torlavex.MelreLor.Native
{
    /// <summary>
    /// 广告控件所用的结构，必须由SDK提供方返回
    /// </summary>   
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct AdControl
    {
        // 窗口分配的索引
        public int winIndex;
        // 广告id
        [MarshalAs(UnmanagedType.LPWStr)]
        public string adId;
        // 绑定控件句柄
        public IntPtr hwnd;
        // 广告位 ID
        [MarshalAs(UnmanagedType.LPWStr)]
        public string posId;
        // 广告类型
        public AdsTypes adType;
        // 广告信息，内部结构体
        public AdsData adInfo;
    }
}
