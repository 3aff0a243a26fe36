/*
 * Part of the stand-in for the native ad SDK wrapper, which is not served here: reads the ads file
 * and writes each ad as a record in the native layout of Torlavex.MelreLor.Native.AdsData.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text.Json;

namespace EvritraAdSdkWrapper
{
    internal static class AdRecords
    {
        /// <summary>
        /// The string fields of AdsData in their order, one pointer slot each; strAdPic holds three.
        /// </summary>
        private static readonly string[] s_strings =
        {
            "strAdAid", "strAdwai", "strAdwan", "strAdwico", "strAdwop", "strAdwos", "strVideoUrl",
            "strAdWakeAddr", "strAdClickAddr", "strAdIntercType", "strAdCreatType",
            "strAdPic", "strAdPic", "strAdPic",
            "strAdPrice", "strAdLogo", "strAdStyle", "strAdTitle", "strAdDescri", "strSID", "strSName",
            "strSVersion", "strSFSize", "strSLogoIcon", "strSDownload", "strSDownloadFile",
            "strSDownloadCount", "strSShelvTime", "strSScore", "strSClass", "strSCookie",
        };

        /// <summary>
        /// The report arrays that follow, 100 slots each, ad i's strings in slots i*10 onward.
        /// </summary>
        private static readonly string[] s_reports =
        {
            "AdsCaps", "AdsClcs", "AdsDlss", "AdsImps", "AdsInss", "AdsDlfs", "AdsAwas", "AdsVpls", "AdsVfls",
        };

        /// <summary>
        /// Pointer-sized slots of one record: the strings, the report arrays, and one slot that
        /// covers the two empty structs at the end and the padding after them.
        /// </summary>
        public const int SlotCount = 31 + 9 * 100 + 1;

        /// <summary>
        /// The ads in the file that EVRITRA_ADS_FILE names, else in ads.json beside this assembly;
        /// no file, no ads.
        /// </summary>
        public static JsonElement[] Read()
        {
            var path = Environment.GetEnvironmentVariable("EVRITRA_ADS_FILE")
                ?? Path.Combine(Path.GetDirectoryName(typeof(AdRecords).Assembly.Location), "ads.json");
            if (!File.Exists(path))
            {
                return new JsonElement[0];
            }
            using var document = JsonDocument.Parse(File.ReadAllText(path));
            var ads = new List<JsonElement>();
            foreach (var ad in document.RootElement.EnumerateArray())
            {
                ads.Add(ad.Clone());
            }
            return ads.ToArray();
        }

        /// <summary>
        /// Writes ad number index at destination. Its strings are copied as UTF-16 into one block
        /// that is never freed, as the native SDK keeps them for the life of the process.
        /// </summary>
        public static void Write(JsonElement ad, int index, IntPtr destination)
        {
            var texts = new List<(int Slot, string Text)>();
            for (int slot = 0; slot < s_strings.Length; slot++)
            {
                if (!ad.TryGetProperty(s_strings[slot], out var value))
                {
                    continue;
                }
                // strAdPic's slots take its array's items in turn.
                int item = slot - Array.IndexOf(s_strings, s_strings[slot]);
                if (value.ValueKind != JsonValueKind.Array)
                {
                    texts.Add((slot, value.GetString()));
                }
                else if (item < value.GetArrayLength())
                {
                    texts.Add((slot, value[item].GetString()));
                }
            }
            for (int report = 0; report < s_reports.Length; report++)
            {
                if (!ad.TryGetProperty(s_reports[report], out var values))
                {
                    continue;
                }
                for (int i = 0; i < Math.Min(10, values.GetArrayLength()); i++)
                {
                    texts.Add((s_strings.Length + report * 100 + index * 10 + i, values[i].GetString()));
                }
            }

            int size = 0;
            foreach (var text in texts)
            {
                size += (text.Text.Length + 1) * 2;
            }
            var block = Marshal.AllocHGlobal(Math.Max(size, 1));
            var slots = new IntPtr[SlotCount];
            int offset = 0;
            foreach (var text in texts)
            {
                slots[text.Slot] = block + offset;
                Marshal.Copy(text.Text.ToCharArray(), 0, block + offset, text.Text.Length);
                Marshal.WriteInt16(block + offset + text.Text.Length * 2, 0);
                offset += (text.Text.Length + 1) * 2;
            }
            Marshal.Copy(slots, 0, destination, SlotCount);
        }
    }
}
