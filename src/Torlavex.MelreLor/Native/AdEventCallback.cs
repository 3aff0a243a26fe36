using Torlavex.MelreLor.Models;
using System;
using System.Runtime.InteropServices;

namespace Torlavex.MelreLor.Native
{
    /// <summary>
    /// index refers to a position in EvritraAdSdkManager.CurrentAds; events whose index is out of
    /// range are not raised.
    /// </summary>
    public struct AdEventCallback
    {
        //索引
        public int index;
        //广告id
        [MarshalAs(UnmanagedType.LPWStr)]
        public string adId;
        //绑定控件句柄
        public IntPtr handle;
        //广告位id
        [MarshalAs(UnmanagedType.LPWStr)]
        public string posId;
        //下载进度
        public double percent;
        //广告信息
        public AdsData adInfo;
    }
}
