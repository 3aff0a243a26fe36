/*
 * Stand-in for the analytics SDK, which is not served here. It keeps what Initialize was given and
 * appends each report as one JSON line to a log file in the user's local application-data folder,
 * so a person can read every event the program reports.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using TorlaVex.Common.Enums;

namespace TorlaVex.Analysis
{
    public static class AnalysisManager
    {
        private static readonly object s_lock = new object();

        private static string s_appId;

        private static string s_version;

        private static DataServicesPlatform s_channel;

        private static readonly string s_logPath = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "TorlaVex", "analysis.log");

        public static void Initialize(string appId, string version, DataServicesPlatform channel,
            long firstInstallTime, long updateTime, bool debug, bool enabled)
        {
            s_appId = appId;
            s_version = version;
            s_channel = channel;
            Write("Initialize", new Dictionary<string, object>
            {
                ["firstInstallTime"] = firstInstallTime,
                ["updateTime"] = updateTime,
                ["debug"] = debug,
                ["enabled"] = enabled,
            });
        }

        public static void ReportFormalException(Exception exception)
        {
            Write("FormalException", new Dictionary<string, object> { ["exception"] = exception?.ToString() });
        }

        public static void ReportCustomEvent(string name, List<KeyValuePair<string, object>> properties)
        {
            var values = new Dictionary<string, object>();
            foreach (var property in properties)
            {
                values[property.Key] = property.Value;
            }
            Write(name, values);
        }

        private static void Write(string name, Dictionary<string, object> properties)
        {
            var line = JsonSerializer.Serialize(new Dictionary<string, object>
            {
                ["time"] = DateTimeOffset.Now.ToString("o"),
                ["appId"] = s_appId,
                ["version"] = s_version,
                ["channel"] = s_channel.ToString(),
                ["event"] = name,
                ["properties"] = properties,
            });
            lock (s_lock)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(s_logPath));
                File.AppendAllText(s_logPath, line + Environment.NewLine);
            }
        }
    }
}
