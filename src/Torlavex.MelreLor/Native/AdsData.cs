using System;
using System.Runtime.InteropServices;

namespace Torlavex.MelreLor.Native
{
    /// <summary>
    /// 广告数据传输结构体
    /// </summary>
    public struct AdsData
    {
        /// <summary>
        /// 原始广告ID
        /// </summary>
        public IntPtr strAdAid;

        /// <summary>
        /// 原始广告跳转应用
        /// </summary>
        public IntPtr strAdwai;

        /// <summary>
        /// 原始广告跳转包名
        /// </summary>
        public IntPtr strAdwan;

        /// <summary>
        /// 原始广告点击下载图标
        /// </summary>
        public IntPtr strAdwico;

        /// <summary>
        /// 原始广告点击打开APP地址
        /// </summary>
        public IntPtr strAdwop;

        /// <summary>
        /// 原始广告跳转商店
        /// </summary>
        public IntPtr strAdwos;

        /// <summary>
        /// 视频播放域名
        /// </summary>
        public IntPtr strVideoUrl;

        /// <summary>
        /// 广告唤起地址
        /// </summary>
        public IntPtr strAdWakeAddr;

        /// <summary>
        /// 广告点击地址
        /// </summary>
        public IntPtr strAdClickAddr;

        /// <summary>
        /// 广告主打开APP方式  app 、 side
        /// </summary>
        public IntPtr strAdIntercType;

        /// <summary>
        /// 广告请求类型 normal、middle
        /// </summary>
        public IntPtr strAdCreatType;

        /// <summary>
        /// 广告物料图片【3】
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public IntPtr[] strAdPic;

        /// <summary>
        /// 广告价格
        /// </summary>
        public IntPtr strAdPrice;

        /// <summary>
        /// 广告物料Logo
        /// </summary>
        public IntPtr strAdLogo;

        /// <summary>
        /// 广告样式
        /// </summary>
        public IntPtr strAdStyle;

        /// <summary>
        /// 广告标题
        /// </summary>
        public IntPtr strAdTitle;

        /// <summary>
        /// 广告描述
        /// </summary>
        public IntPtr strAdDescri;

        /// <summary>
        /// 应用ID
        /// </summary>
        public IntPtr strSID;

        /// <summary>
        /// 应用名称
        /// </summary>
        public IntPtr strSName;

        /// <summary>
        /// 版本号
        /// </summary>
        public IntPtr strSVersion;

        /// <summary>
        /// 应用大小
        /// </summary>
        public IntPtr strSFSize;

        /// <summary>
        /// 应用LogoIcon
        /// </summary>
        public IntPtr strSLogoIcon;

        /// <summary>
        /// 下载地址
        /// </summary>
        public IntPtr strSDownload;

        /// <summary>
        /// 软件安装包名
        /// </summary>
        public IntPtr strSDownloadFile;

        /// <summary>
        /// 下载次数
        /// </summary>
        public IntPtr strSDownloadCount;

        /// <summary>
        /// 上线时间
        /// </summary>
        public IntPtr strSShelvTime;

        /// <summary>
        /// 应用评分
        /// </summary>
        public IntPtr strSScore;

        /// <summary>
        /// 应用类型
        /// </summary>
        public IntPtr strSClass;

        /// <summary>
        /// 服务器Cookie
        /// </summary>
        public IntPtr strSCookie;

        /// <summary>
        /// 点击上报链接
        /// </summary>
        public AdsCaps AdsCaps;

        /// <summary>
        /// 视频点击上报
        /// </summary>
        public AdsSClcs AdsClcs;

        /// <summary>
        /// 下载开始上报
        /// </summary>
        public AdsSDlss AdsDlss;

        /// <summary>
        /// 视频曝光上报
        /// </summary>
        public AdsSImps AdsImps;

        /// <summary>
        /// 安装完成上报
        /// </summary>
        public AdsSInss AdsInss;

        /// <summary>
        /// 下载完成上报
        /// </summary>
        public AdsSDlfs AdsDlfs;

        /// <summary>
        /// 安装唤起上报
        /// </summary>
        public AdsSAwas AdsAwas;

        /// <summary>
        /// 视频播放时长上报
        /// </summary>
        public AdsSVpls AdsVpls;

        /// <summary>
        /// 视频全部播放完成上报
        /// </summary>
        public AdsVfls AdsVfls;

        /// <summary>
        /// 应用样式
        /// </summary>
        public AdsSSty AdsSty;

        /// <summary>
        /// 其他参数
        /// </summary>
        public AdsOtherParam AdsOtherParam;
    }
}
