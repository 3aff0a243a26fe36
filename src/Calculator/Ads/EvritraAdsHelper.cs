/*
 * Fetches ads from the ad SDK, removes ads matching the app's own soft id, and filters the rest
 * with a downloaded blacklist and whitelist. It reports requests, results and SDK ad callbacks
 * through AnalysisManager.ReportCustomEvent and raises EvritraAdsEventCallback for subscribers.
 * GetAds and ShowPopupAds each check that the wrapper DLL loads and report a Request. GetAds then
 * queries EvritraAdSdkManager through GetAds_Private, while ShowPopupAds asks
 * EvritraPopupAdsManager to show a popup, and both then report a Receive. The filter lists are
 * downloaded on first use by TryDownloadConfig and cached in Config, which all callers share.
 */
using Torlavex.MelreLor;
using Torlavex.MelreLor.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using ads = Torlavex.MelreLor.Native;
using Newtonsoft.Json;
using System.Net.Http;
using System.IO;

namespace Calculator.Ads
{
    public static class EvritraAdsHelper
    {
        /// <summary>
        /// Passed with Token into each MelreLorConfig built by ShowPopupAds and GetAds_Private.
        /// </summary>
        public static String AppId { get; } = "YOUR_APP_ID";

        /// <summary>
        /// 密钥
        /// </summary>
        public static String Token { get; } = "YOUR_TOKEN";

        /// <summary>
        /// 弹窗广告Id
        /// </summary>
        public static string PopWindowPosId { get { return "212650420104"; } }

        /// <summary>
        /// 广告数据下载地址, unless the environment variable CALCULATOR_ADS_CONFIG_URL names another
        /// </summary>
        public static String AdsConfigDownloadUrl { get; } = Environment.GetEnvironmentVariable("CALCULATOR_ADS_CONFIG_URL") ?? "http://feedback.example/ads_data/evritra/ads_config.json";

        /// <summary>
        /// 广告数据配置
        /// </summary>
        public static AdsConfig Config { get; private set; }

        /// <summary>
        /// Serves both as the analytics event name and as the prefix that SendAndInvokeEvent adds
        /// and InvokeEvent strips again before parsing the enum.
        /// </summary>
        public static string AdEventName
        {
            get
            {
                return "Ad";
            }
        }

        /// <summary>
        /// Ads whose SID equals this value are dropped by GetAds_Private before any blacklist or
        /// whitelist filtering.
        /// </summary>
        public static String CurrentSoftId { get { return "L116528"; } }

        /// <summary>
        /// True when no CanGetAdsFunc is set; otherwise whatever the delegate returns, evaluated
        /// again on every read.
        /// </summary>
        public static Boolean AdsEnabled { get { return CanGetAdsFunc == null || CanGetAdsFunc(); } }

        public static Func<Boolean> CanGetAdsFunc { get; set; }

        public static event Action<EvritraAdsEventArgs> EvritraAdsEventCallback;

        /// <summary>
        /// Reports an SDK ad callback with the ad's soft id, soft name and position id alongside
        /// the state name.
        /// </summary>
        private static void SendAdEvent(EvritraAdsData data, String adState)
        {
            TorlaVex.Analysis.AnalysisManager.ReportCustomEvent(AdEventName, new List<KeyValuePair<string, object>>()
            {
                new KeyValuePair<string, object>("AdState",adState),
                new KeyValuePair<string, object>("AdSoftId",data.SID),
                new KeyValuePair<string, object>("AdSoftName",data.SName),
                new KeyValuePair<string, object>("AdPosId",data.PosId)
            });
        }

        /// <summary>
        /// Reports a free-form tip under the same event name, with no AdState key.
        /// </summary>
        public static void SendAdEventTipsEvent(string tips)
        {
            TorlaVex.Analysis.AnalysisManager.ReportCustomEvent(AdEventName, new List<KeyValuePair<string, object>>()
            {
                new KeyValuePair<string, object>("AdTips",tips),
            });
        }

        /// <summary>
        /// Reports a fetch outcome: ads that survived filtering, requests made, and the size of the
        /// last SDK result.
        /// </summary>
        private static void SendAdEvent(String adState, int adsCount, int requestCount, int receiveCount)
        {
            TorlaVex.Analysis.AnalysisManager.ReportCustomEvent(AdEventName, new List<KeyValuePair<string, object>>()
            {
                new KeyValuePair<string, object>("AdState",adState),
                new KeyValuePair<string, object>("AdsValidCount",adsCount),
                new KeyValuePair<string, object>("AdsRequestCount",requestCount),
                new KeyValuePair<string, object>("AdsReceiveCount",receiveCount),
            });
        }

        private static void SendAdEvent(String adState)
        {
            TorlaVex.Analysis.AnalysisManager.ReportCustomEvent(AdEventName, new List<KeyValuePair<string, object>>()
            {
                new KeyValuePair<string, object>("AdState",adState),
            });
        }

        /// <summary>
        /// Guards the config download so that concurrent callers start only one download.
        /// </summary>
        private static readonly object s_lock = new object();

        /// <summary>
        /// Returns the cached config, or downloads and deserializes it on first use; a blank URL
        /// returns null, and a failed download or parse is swallowed and returns null, leaving
        /// Config unset so the next call tries again.
        /// </summary>
        private static AdsConfig TryDownloadConfig()
        {
            if (Config != null)
            {
                return Config;
            }

            if (String.IsNullOrWhiteSpace(AdsConfigDownloadUrl))
            {
                return null;
            }

            // Second check inside the lock: a thread that waited here finds the config another
            // thread just stored and skips its own download.
            lock (s_lock)
            {
                if (Config != null)
                {
                    return Config;
                }

                try
                {
                    using (HttpClient client = new HttpClient())
                    {
                        Config = JsonConvert.DeserializeObject<AdsConfig>(client.GetStringAsync(AdsConfigDownloadUrl).Result);
                        return Config;
                    }
                }
                catch
                {
                }
            }

            return null;
        }

        /// <summary>获取广告數據
        /// </summary>
        /// <param name="posId">广告ID</param>
        /// <param name="count">數量</param>
        /// <returns>广告數据</returns>
        public static EvritraAdsData[] GetAds(string posId, int count = 1)
        {
            // Any failure, including a missing or wrong-format native dependency, is written to
            // the console and becomes a null result instead of an exception; an empty array means
            // the fetch ran and found nothing.
            try
            {
                // If the wrapper DLL check fails, the method returns null before any analytics
                // event is sent.
                var ok = DependencyChecker.CheckDependency(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Torlavex.EvritraAdSdkWrapper.dll"));
                if (!ok)
                {
                    return null;
                }

                SendAdEvent("Request");

                var result = GetAds_Private(posId, count, out int requestCount, out int receiveCount);

                // Example: a fetch for 3 ads where the SDK's first answer holds 4 ads and 2 pass
                // filtering reports 2, 1 and 4.
                SendAdEvent("Receive", result?.Length ?? 0, requestCount, receiveCount);

                return result;
            }
            catch (DllNotFoundException ex)
            {
                Console.WriteLine("缺少的依赖项" + ex.Message);
                return null;
            }
            catch (BadImageFormatException ex)
            {
                Console.WriteLine("Dll格式错误" + ex.Message);
                return null;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// Returns true whenever the dependency check passes and nothing throws, even when ads are
        /// disabled or the SDK instance is not created; it returns false only in those two failure
        /// cases.
        /// </summary>
        public static bool ShowPopupAds(string posId)
        {
            try
            {
                var ok = DependencyChecker.CheckDependency(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Torlavex.EvritraAdSdkWrapper.dll"));
                if (!ok)
                {
                    return false;
                }

                SendAdEvent("Request");

                if (AdsEnabled)
                {
                    // The popup is shown only when the manager reports that it created its SDK
                    // instance for this config.
                    if (EvritraPopupAdsManager.Instance.CreateEvritraAdSdkInstance(new MelreLorConfig
                    {
                        AppId = AppId,
                        Token = Token,
                        DefaultPosId = posId,
                    }))
                    {
                        EvritraPopupAdsManager.Instance.ShowPopupAd(posId);
                    }
                }

                // Receive is reported with all three counts fixed at 1 on every path that gets
                // this far.
                SendAdEvent("Receive", 1, 1, 1);

                return true;
            }
            catch (DllNotFoundException ex)
            {
                Console.WriteLine("缺少的依赖项" + ex.Message);
                return false;
            }
            catch (BadImageFormatException ex)
            {
                Console.WriteLine("Dll格式错误" + ex.Message);
                return false;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Asks the SDK up to three times. A pass is retried when the SDK returns nothing, when
        /// every ad is the app's own, or when the blacklist removes all remaining ads. The first
        /// pass with survivors returns at most count ads, whitelisted ones first, and three failed
        /// passes give an empty array.
        /// </summary>
        private static EvritraAdsData[] GetAds_Private(string posId, int count, out int requestCount, out int receiveCount)
        {
            receiveCount = 0;

            // Stays 1 even when the loop calls the SDK three times, so the reported count is per
            // fetch, not per SDK call.
            requestCount = 1;
            if (!AdsEnabled)
            {
                return new EvritraAdsData[0];
            }

            // The SDK instance is created for this position on every fetch, before the retry loop
            // starts.
            EvritraAdSdkManager.Instance.CreateEvritraAdSdkInstance(posId, new MelreLorConfig
            {
                AppId = AppId,
                Token = Token,
                DefaultPosId = posId,
            });

            for (int i = 0; i < 3; i++) // 获取3次 防止返回自家产品
            {
                EvritraAdsData[] arrAds = EvritraAdSdkManager.Instance.GetAds(posId, new EvritraAdParams
                {
                    Count = count
                });

                // Overwritten on each pass, so only the size of the last SDK result gets reported.
                receiveCount = arrAds.Length;
                if (arrAds.Length == 0)
                {
                    continue;
                }

                // list is a deferred query, so each Count() and the final Take run the filters
                // over this pass's arrAds again.
                var list = arrAds.Where(p => p.SID != CurrentSoftId);
                if (list.Count() == 0)
                {
                    continue;
                }

                // The config is loaded only once some ads survive the own-id filter; if it can't
                // be loaded, those ads are returned without blacklist or whitelist filtering.
                var config = TryDownloadConfig();
                if (config != null)
                {
                    // 黑名单
                    var blackList = config.AdsBlackList ?? new string[0];
                    if (blackList.Length > 0)
                    {
                        // 过滤掉黑名单
                        list = list.Where(p => !blackList.Contains(p.SID));

                        if (list.Count() == 0)
                        {
                            continue;
                        }
                    }

                    // 白名单
                    var whiteList = config.AdsWhiteList ?? new string[0];
                    if (whiteList.Length > 0)
                    {
                        // 过滤出白名单
                        var whiteArr = list.Where(p => whiteList.Contains(p.SID));
                        if (whiteArr.Count() > 0)
                        {
                            // Example: count 3, list [A,B,C,D] and whitelist {C}. whiteArr is [C],
                            // which is fewer than 3, so the result is C plus the first two
                            // non-whitelisted ads: [C,A,B].
                            if (whiteArr.Count() >= count)
                            {
                                return whiteArr.Take(count).ToArray();
                            }
                            else
                            {
                                var otherArr = list.Where(p => !whiteList.Contains(p.SID));
                                return whiteArr.Concat(otherArr.Take(count - whiteArr.Count())).ToArray();
                            }
                        }
                    }
                }

                // Reached with no config, an empty whitelist, or no whitelisted ad in this pass;
                // keeps the SDK's order.
                return list.Take(count).ToArray();
            }

            return new EvritraAdsData[0];
        }

        /// <summary>
        /// eventName must be an EvritraAdsEvent member name: "Click" becomes "AdClick" here, and
        /// InvokeEvent parses it back to EvritraAdsEvent.Click.
        /// </summary>
        public static void SendAndInvokeEvent(ads.AdEventCallback callback, string eventName)
        {
            var data = new EvritraAdsData(callback.adInfo, callback.posId, callback.index);
            SendAdEvent(data, eventName);
            InvokeEvent(data, AdEventName + eventName);
        }

        private static void InvokeEvent(EvritraAdsData data, string eventName)
        {
            // Enum.Parse<T> is case-sensitive here and throws ArgumentException for a name that is
            // not in EvritraAdsEvent.
            EvritraAdsEventCallback?.Invoke(new EvritraAdsEventArgs(data, Enum.Parse<EvritraAdsEvent>(eventName.Substring(AdEventName.Length))));
        }
    }

    /// <summary>
    /// Shape of the downloaded JSON; either list may be missing, and GetAds_Private treats a
    /// missing list as empty.
    /// </summary>
    public class AdsConfig
    {
        public String[] AdsBlackList { get; set; }

        public String[] AdsWhiteList { get; set; }
    }

    /// <summary>
    /// Each constructor sets its own subset of AdsData, Progress and Message, and the other
    /// properties keep their default values.
    /// </summary>
    public class EvritraAdsEventArgs
    {
        public Calculator.Ads.EvritraAdsEvent Event { get; }

        public double Progress { get; }

        public string Message { get; }

        public EvritraAdsData AdsData { get; }

        public EvritraAdsEventArgs(EvritraAdsData adsData, EvritraAdsEvent @event)
        {
            AdsData = adsData;

            Event = @event;
        }

        /// <summary>
        /// Progress events always carry the DownloadingState kind.
        /// </summary>
        public EvritraAdsEventArgs(EvritraAdsData adsData, double progress)
        {
            AdsData = adsData;

            Event = EvritraAdsEvent.DownloadingState;
            Progress = progress;
        }

        /// <summary>
        /// Message events carry no ad, so AdsData stays null.
        /// </summary>
        public EvritraAdsEventArgs(string message)
        {
            Event = EvritraAdsEvent.Message;
            Message = message;
        }
    }
}
