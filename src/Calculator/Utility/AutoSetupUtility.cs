using System;
using System.IO;
using Config.Net;
using Microsoft.Win32;

namespace Calculator.Utility
{
    /// <summary>
    /// 开机自启动设置
    /// </summary>
    public static class AutoSetupUtility
    {
        private const string RunKey = @"Software\Microsoft\Windows\CurrentVersion\Run";

        private const string RunValueName = "Calculator";

        private static readonly ISettings s_settings = new ConfigurationBuilder<ISettings>()
            .UseJsonFile(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Calculator", "settings.json"))
            .Build();

        /// <summary>
        /// The stored choice, true until the user's choice is stored.
        /// </summary>
        public static bool IsAutoStartup()
        {
            return s_settings.AutoStartup;
        }

        /// <summary>
        /// Stores the choice and writes, or removes, the program's value under the current user's
        /// Run key, with the argument Application_Startup checks for.
        /// </summary>
        public static void EnableAutoStartup(bool enable)
        {
            s_settings.AutoStartup = enable;
            using (var key = Registry.CurrentUser.CreateSubKey(RunKey))
            {
                if (enable)
                {
                    key.SetValue(RunValueName, "\"" + Environment.ProcessPath + "\" self-starting");
                }
                else
                {
                    key.DeleteValue(RunValueName, false);
                }
            }
        }
    }
}
