/*
 * Runs the ad helper and the SDK managers end to end over the SDK wrapper. A static constructor
 * writes the five-ad file and starts a local HTTP server before any test runs. The tests then
 * check GetAds for filtering and ordering, BindAddToViewAPI for which exposures reach AdExposure,
 * and the pop-up manager for the order of its callbacks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Calculator.Ads;
using Torlavex.MelreLor;
using Torlavex.MelreLor.Models;
using Torlavex.MelreLor.Native;
using Xunit;

namespace Calculator.Tests
{
    /// <summary>
    /// The ad helper and the SDK managers over the SDK stand-in, with an ads file written here and
    /// the block and allow lists served from 127.0.0.1.
    /// </summary>
    public class AdsTests
    {
        /// <summary>
        /// The wrapper hands these out in this order; the tests expect L116528 to count as the
        /// app's own ad and be dropped, S-BLOCKED to be dropped by the block list, and S-ALLOWED to
        /// move to the front.
        /// </summary>
        private const string Ads = @"[
            { ""strAdAid"": ""a1"", ""strSID"": ""S1"", ""strAdTitle"": ""First"", ""strAdPic"": [""p1"", ""p2""],
              ""AdsCaps"": [""cap1"", ""cap2""], ""AdsDlss"": [""dls1""] },
            { ""strAdAid"": ""own"", ""strSID"": ""L116528"" },
            { ""strAdAid"": ""blocked"", ""strSID"": ""S-BLOCKED"" },
            { ""strAdAid"": ""allowed"", ""strSID"": ""S-ALLOWED"" },
            { ""strAdAid"": ""a5"", ""strSID"": ""S5"", ""AdsImps"": [""imp5""] }
        ]";

        /// <summary>
        /// The server returns this body for every request at any path.
        /// </summary>
        private const string Lists = @"{ ""AdsBlackList"": [""S-BLOCKED""], ""AdsWhiteList"": [""S-ALLOWED""] }";

        static AdsTests()
        {
            // The runtime runs this static constructor before the first test instance is created,
            // so EVRITRA_ADS_FILE is set before any test calls GetAds.
            var file = Path.Combine(Path.GetTempPath(), "calculator-tests-ads.json");
            File.WriteAllText(file, Ads);
            Environment.SetEnvironmentVariable("EVRITRA_ADS_FILE", file);

            // Port 0 makes the OS choose a free port; the probe is stopped so that HttpListener
            // can bind the same port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            Task.Run(async () =>
            {
                while (true)
                {
                    var context = await listener.GetContextAsync();
                    var body = Encoding.UTF8.GetBytes(Lists);
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }
            });
            Environment.SetEnvironmentVariable("CALCULATOR_ADS_CONFIG_URL", $"http://127.0.0.1:{port}/ads_config.json");
        }

        [Fact]
        public void GetAds_DropsOwnAndBlockedAds_PutsAllowedFirst_AndKeepsCount()
        {
            // The wrapper returns min(5, 5) = 5 ads. Own and blocked drop out and allowed moves
            // first, leaving allowed, a1, a5. Each keeps its position in the wrapper's list as
            // Index, so a1 is 0 and a5 is 4.
            var ads = EvritraAdsHelper.GetAds("pos", 5);

            Assert.Equal(new[] { "allowed", "a1", "a5" }, ads.Select(ad => ad.AdAid));
            var first = ads[1];
            Assert.Equal(("S1", "First", "p1", 0), (first.SID, first.AdTitle, first.AdPic[0], first.Index));
            Assert.Equal(new[] { "cap1", "cap2" }, first.AdsCaps);
            Assert.Equal(new[] { "dls1" }, first.AdsDlss);
            // The fifth ad's report strings sit in its own block of ten slots.
            Assert.Equal(4, ads[2].Index);
            Assert.Equal(new[] { "imp5" }, ads[2].AdsImps);

            // Two asked: the SDK gives a1 and the app's own ad, which is dropped.
            Assert.Equal(new[] { "a1" }, EvritraAdsHelper.GetAds("pos", 2).Select(ad => ad.AdAid));
        }

        [Fact]
        public void Bind_ReportsExposureOnlyForAnIndexOfTheCurrentList_AndRaisesItsKind()
        {
            // With one ad asked for, the current list holds only a1 at index 0. The wrapper raises
            // exposure on every bind, so the bind with index 3 must be dropped before it reaches
            // AdExposure.
            var ad = EvritraAdsHelper.GetAds("pos", 1).Single();
            var exposures = new List<AdEventCallback>();
            // AdExposure is static, so the handler is removed in finally to keep it from seeing
            // binds made by other tests.
            EvritraAdSdkManager.EvritraAdExposureCallbackFunction onExposure = exposures.Add;
            EvritraAdSdkManager.AdExposure += onExposure;
            try
            {
                foreach (var index in new[] { ad.Index, 3 })
                {
                    var control = new EvritraAdControl
                    {
                        WinIndex = index,
                        AdId = ad.AdAid,
                        Handle = (IntPtr)42,
                        PosId = ad.PosId,
                        AdsData = ad.AdsData,
                    };
                    EvritraAdSdkManager.Instance.BindAddToViewAPI(ad.PosId, control);
                }
            }
            finally
            {
                EvritraAdSdkManager.AdExposure -= onExposure;
            }

            var exposure = Assert.Single(exposures);
            // The handle passes through unchanged from the control, and posId is the position
            // given to GetAds.
            Assert.Equal((0, "a1", (IntPtr)42, "pos"), (exposure.index, exposure.adId, exposure.handle, exposure.posId));

            var raised = new List<EvritraAdsEventArgs>();
            EvritraAdsHelper.EvritraAdsEventCallback += raised.Add;
            EvritraAdsHelper.SendAndInvokeEvent(exposure, "Click");
            EvritraAdsHelper.EvritraAdsEventCallback -= raised.Add;
            Assert.Equal((EvritraAdsEvent.Click, "First"), (raised.Single().Event, raised.Single().AdsData.AdTitle));
        }

        [Fact]
        public void PopupShow_RaisesShownThenClosed_AndNothingOnceDestroyed()
        {
            var events = new List<string>();
            // On a show the wrapper raises the shown callback and then the close callback, each
            // carrying the position id stored by the last load.
            PopupAdLoadedCallback onShow = callback => events.Add("show " + callback.posid);
            PopupAdLoadedCallback onClosed = callback => events.Add("closed " + callback.posid);
            EvritraPopupAdsManager.PopupShow += onShow;
            EvritraPopupAdsManager.PopupClosed += onClosed;

            Assert.True(EvritraAdsHelper.ShowPopupAds(EvritraAdsHelper.PopWindowPosId));
            // After DestroyInstance the second show must add nothing, so the list holds only the
            // two entries from the first show.
            EvritraPopupAdsManager.Instance.DestroyInstance();
            EvritraPopupAdsManager.Instance.ShowPopupAd(EvritraAdsHelper.PopWindowPosId);

            EvritraPopupAdsManager.PopupShow -= onShow;
            EvritraPopupAdsManager.PopupClosed -= onClosed;
            var posId = EvritraAdsHelper.PopWindowPosId;
            Assert.Equal(new[] { "show " + posId, "closed " + posId }, events);
        }
    }
}
