/*
 * Turns one marshalled AdsData record into managed form. The constructor reads each native UTF-16
 * string pointer into a string field or property and converts the picture pointer array. It also
 * extracts nine lists of tracking strings, and it keeps the raw record, slot ID and list position
 * alongside. The index is both the ad's position in the GetAds result and the selector for which
 * block of ten pointers each tracking list reads. All conversion happens once, in the constructor.
 * Tag is a settable slot for the caller; the properties are get-only, though the string fields
 * stay writable.
 */
using Torlavex.MelreLor.Native;
using System;

namespace Torlavex.MelreLor.Models
{
    public class EvritraAdsData
    {
        /// <summary>
        /// Each string is read from native memory here, while GetAds still holds its buffer; GetAds
        /// frees that buffer only after every object has been built.
        /// </summary>
        public EvritraAdsData(AdsData adsData, string posId, int index)
        {
            Index = index;
            PosId = posId;
            AdsData = adsData;
            // Zero pointers become null, so any of these string members may be null.
            AdAid = EvritraSdkUtils.GetString(adsData.strAdAid);
            Adwai = EvritraSdkUtils.GetString(adsData.strAdwai);
            Adwan = EvritraSdkUtils.GetString(adsData.strAdwan);
            Adwico = EvritraSdkUtils.GetString(adsData.strAdwico);
            Adwop = EvritraSdkUtils.GetString(adsData.strAdwop);
            Adwos = EvritraSdkUtils.GetString(adsData.strAdwos);
            VideoUrl = EvritraSdkUtils.GetString(adsData.strVideoUrl);
            SCookie = EvritraSdkUtils.GetString(adsData.strSCookie);
            AdWakeAddr = EvritraSdkUtils.GetString(adsData.strAdWakeAddr);
            AdClickAddr = EvritraSdkUtils.GetString(adsData.strAdClickAddr);
            AdIntercType = EvritraSdkUtils.GetString(adsData.strAdIntercType);
            AdCreatType = EvritraSdkUtils.GetString(adsData.strAdCreatType);
            // AdPic keeps one entry per pointer, with null for a zero pointer, unlike the tracking
            // lists below, which drop zero entries.
            AdPic = EvritraSdkUtils.IntPtrArrayToStringArray(adsData.strAdPic);
            AdPrice = EvritraSdkUtils.GetString(adsData.strAdPrice);
            AdLogo = EvritraSdkUtils.GetString(adsData.strAdLogo);
            AdStyle = EvritraSdkUtils.GetString(adsData.strAdStyle);
            AdTitle = EvritraSdkUtils.GetString(adsData.strAdTitle);
            AdDescri = EvritraSdkUtils.GetString(adsData.strAdDescri);
            SID = EvritraSdkUtils.GetString(adsData.strSID);
            SName = EvritraSdkUtils.GetString(adsData.strSName);
            SVersion = EvritraSdkUtils.GetString(adsData.strSVersion);
            SFSize = EvritraSdkUtils.GetString(adsData.strSFSize);
            SLogoIcon = EvritraSdkUtils.GetString(adsData.strSLogoIcon);
            SDownload = EvritraSdkUtils.GetString(adsData.strSDownload);
            SDownloadFile = EvritraSdkUtils.GetString(adsData.strSDownloadFile);
            SDownloadCount = EvritraSdkUtils.GetString(adsData.strSDownloadCount);
            SShelvTime = EvritraSdkUtils.GetString(adsData.strSShelvTime);
            SScore = EvritraSdkUtils.GetString(adsData.strSScore);
            SClass = EvritraSdkUtils.GetString(adsData.strSClass);

            // Each tracking list reads the ten-pointer block picked by index from its own array,
            // so the ad at position 1 reads slots 10 to 19. Zero pointers are skipped, and reading
            // stops at the first pointer 65535 or more bytes from the previous accepted one.
            AdsCaps = EvritraSdkUtils.GetStringArray(adsData.AdsCaps, index, (d)=> d.strSCapsArray);
            AdsClcs = EvritraSdkUtils.GetStringArray(adsData.AdsClcs, index, (d) => d.strSClcsArray);
            AdsDlss = EvritraSdkUtils.GetStringArray(adsData.AdsDlss, index, (d) => d.strSDlssArray);
            AdsImps = EvritraSdkUtils.GetStringArray(adsData.AdsImps, index, (d) => d.strSImpsArray);
            AdsInss = EvritraSdkUtils.GetStringArray(adsData.AdsInss, index, (d) => d.strSInssArray);
            AdsDlfs = EvritraSdkUtils.GetStringArray(adsData.AdsDlfs, index, (d) => d.strSDlfsArray);
            AdsAwas = EvritraSdkUtils.GetStringArray(adsData.AdsAwas, index, (d) => d.strSAwasArray);
            AdsVpls = EvritraSdkUtils.GetStringArray(adsData.AdsVpls, index, (d) => d.strSVplsArray);
            AdsVfls = EvritraSdkUtils.GetStringArray(adsData.AdsVfls, index, (d) => d.strSVflsArray);

            // These two are copied as they stand, with no pointer conversion.
            AdsSty = adsData.AdsSty;
            AdsOtherParam = adsData.AdsOtherParam;
        }

        /// <summary>
        /// 索引
        /// </summary>
        public int Index { get; }

        /// <summary>
        /// The slot ID the fetch used, which is the config default when the caller gave none.
        /// </summary>
        public string PosId { get; }

        /// <summary>
        /// The raw record as marshalled; any pointers inside it are left unconverted.
        /// </summary>
        public AdsData AdsData { get; }

        public string AdAid;
        /// <summary>
        /// 应用图标
        /// </summary>
        public string Adwai;
        /// <summary>
        /// 应用名称
        /// </summary>
        public string Adwan;
        /// <summary>
        /// 官方logo地址
        /// </summary>
        public string Adwico;
        /// <summary>
        /// 应用包名
        /// </summary>
        public string Adwop;
        /// <summary>
        /// 应用版本
        /// </summary>
        public string Adwos;
        /// <summary>
        /// 视频地址
        /// </summary>
        public string VideoUrl;
        /// <summary>
        /// 广告唤醒地址
        /// </summary>
        public string AdWakeAddr;
        /// <summary>
        ///  广告点击地址
        /// </summary>
        public string AdClickAddr;
        /// <summary>
        /// 广告拦截类型
        /// </summary>
        public string AdIntercType;
        /// <summary>
        /// 广告创意类型
        /// </summary>
        public string AdCreatType;
        ///<summary>
        /// 广告图
        ///</summary>
        public string[] AdPic { get; } = new string[] { };
        /// <summary>
        /// 广告价格
        /// </summary>
        public string AdPrice { get; }
        /// <summary>
        /// 广告logo
        /// </summary>
        public string AdLogo { get; }
        /// <summary>
        /// 样式类型
        /// </summary>
        public string AdStyle;
        /// <summary>
        /// 广告标题
        /// </summary>
        public string AdTitle;
        /// <summary>
        /// 广告描述
        /// </summary>
        public string AdDescri;

        public string SID;                     // 下载Id，用于上报
        public string SName;                   // app名称
        public string SVersion;                // 版本号
        public string SFSize;                  // 文件大小
        public string SLogoIcon;               // 图标
        public string SDownload;               // 下载地址
        public string SDownloadFile;           // 下载包名
        public string SDownloadCount;          // 下载次数
        public string SShelvTime;              // 上架时间
        public string SScore;                  // 下载评分
        public string SClass;                  // 广告分类
        public string SCookie;                 // cookie
        /// <summary>
        /// 点击检测事件
        /// </summary>
        public string[] AdsCaps { get; } = new string[] { };
        /// <summary>
        /// 点击上报事件
        /// </summary>
        public string[] AdsClcs { get; } = new string[] { };
        /// <summary>
        /// 展示检测事件
        /// </summary>
        public string[] AdsDlss { get; } = new string[] { };
        /// <summary>
        /// 展示上报事件
        /// </summary>
        public string[] AdsImps { get; } = new string[] { };
        /// <summary>
        /// 安装检测事件
        /// </summary>
        public string[] AdsInss { get; } = new string[] { };
        /// <summary>
        /// 安装上报事件
        /// </summary>
        public string[] AdsDlfs { get; } = new string[] { };

        /// <summary>
        /// Like the other tracking lists, this is set once by the constructor to an array that may
        /// be empty but is never null.
        /// </summary>
        public string[] AdsAwas { get; } = new string[] { };

        public string[] AdsVpls { get; } = new string[] { };

        public string[] AdsVfls { get; } = new string[] { };

        public AdsSSty AdsSty { get; }

        public AdsOtherParam AdsOtherParam { get; }

        /// <summary>
        /// Nothing in this class or in the SDK calls here reads or sets it; the caller can attach
        /// its own data.
        /// </summary>
        public object Tag { get; set; }
    }
}
