/*
 * Starts the calculator: the Startup handler picks a language dictionary, builds the tray icon and
 * creates the main window, and OnStartup then records install and update times, starts analytics,
 * reapplies the autostart setting, hooks the process-wide error handlers and starts ads. Because
 * base.OnStartup raises Startup, Application_Startup runs inside it, before anything in
 * OnStartup's try block. FirstInstallTime and UPdateTime feed AnalysisManager.Initialize, whose
 * reporting the error handlers then use. The tray menu's show item and a left click on the icon
 * both go through ShowWindow, and the exit item shuts the application down.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using GalaSoft.MvvmLight.CommandWpf;
using H.NotifyIcon;
using H.NotifyIcon.Core;
using TorlaVex.Analysis;
using TorlaVex.Common.Enums;
using Torlavex.MelreLor;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Calculator.Ads;
using Calculator.Controls;
using Calculator.Properties;
using Calculator.Utility;
using Microsoft.VisualBasic;

namespace Calculator
{
    public partial class App : Application
    {
        /// <summary>
        /// 软件当前版本号
        /// </summary>
        public static readonly Version PackageVesion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;

        /// <summary>
        /// 发行渠道
        /// </summary>
        public static readonly DataServicesPlatform PackageChannel = DataServicesPlatform.Store;

        /// <summary>
        /// Last write time of the program's base directory as Unix milliseconds, passed to
        /// analytics as the update time.
        /// </summary>
        private long UPdateTime;

        /// <summary>
        /// Set once per run in OnStartup from the saved first-launch time, so it stays 0 until
        /// then.
        /// </summary>
        public static long FirstInstallTime;

        protected override void OnStartup(StartupEventArgs e)
        {
            // This raises Startup, so the window and tray icon already exist before analytics and
            // the error handlers are set up.
            base.OnStartup(e);
            // Any failure in this setup ends the process with exit code 0.
            try
            {
                System.IO.DirectoryInfo directoryInfo = new System.IO.DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
                UPdateTime = new DateTimeOffset(directoryInfo.LastWriteTime).ToUnixTimeMilliseconds(); //更新时间
                var settingInstance = Settings.Default;
                // Only on the first run is the setting empty; saving it keeps this first-launch
                // time for every later run.
                if (string.IsNullOrEmpty(settingInstance["FirstInstallTime"]?.ToString()))
                {
                    settingInstance["FirstInstallTime"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    settingInstance.Save();
                }
                // The stored text is local wall-clock time, so DateTimeOffset applies the local
                // offset. At UTC+8, for example, the result is eight hours of milliseconds earlier
                // than the same text read as UTC.
                FirstInstallTime = new DateTimeOffset(Convert.ToDateTime(settingInstance["FirstInstallTime"])).ToUnixTimeMilliseconds();//时间戳 UTC+0
                AnalysisManager.Initialize("YOUR_ANALYTICS_APP_ID",
                                           PackageVesion.ToString(3),
                                           PackageChannel,
                FirstInstallTime, UPdateTime, false, true);
                #region 自启动
                // Both branches pass on the state that IsAutoStartup reports, so the current
                // autostart choice is written again on every launch.
                if (AutoSetupUtility.IsAutoStartup())
                {
                    AutoSetupUtility.EnableAutoStartup(true);
                }
                else
                {
                    AutoSetupUtility.EnableAutoStartup(false);
                }
                #endregion
                #region   神策错误上报
                //UI线程未捕获异常处理事件
                this.DispatcherUnhandledException += App_DispatcherUnhandledException;
                //非UI线程未捕获异常处理事件
                System.Threading.Tasks.TaskScheduler.UnobservedTaskException += TaskScheduler_UnobservedTaskException;
                System.AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
                #endregion
                #region 广告
                EvritraAdSdkManager.AdExposure += callback => EvritraAdsHelper.SendAndInvokeEvent(callback, "Exposure");
                EvritraAdSdkManager.AdClick += callback => EvritraAdsHelper.SendAndInvokeEvent(callback, "Click");
                EvritraAdSdkManager.AdDownloading += callback => EvritraAdsHelper.SendAndInvokeEvent(callback, "Downloading");
                EvritraAdSdkManager.AdDownloadingStateChanged += callback => EvritraAdsHelper.SendAndInvokeEvent(callback, "DownloadingState");
                EvritraAdSdkManager.AdDownloaded += callback => EvritraAdsHelper.SendAndInvokeEvent(callback, "Downloaded");
                EvritraAdSdkManager.AdInstalling += callback => EvritraAdsHelper.SendAndInvokeEvent(callback, "Installing");
                EvritraAdSdkManager.AdInstalled += callback => EvritraAdsHelper.SendAndInvokeEvent(callback, "Installed");
                EvritraAdSdkManager.AdEventTips += EvritraAdsHelper.SendAdEventTipsEvent;
                EvritraAdsPopHelper.PopShow += EvritraAdsPopHelper_PopShow;
                EvritraAdsPopHelper.StartAdsTimer();
                EvritraPopupAdsHelper.StartTime();
                #endregion
            }
            catch (Exception)
            {
                // Environment.Exit ends the process at once, and the exit code is 0 even though
                // startup failed.
                Environment.Exit(0);
            }
        }

        private void EvritraAdsPopHelper_PopShow(object sender, EventArgs e)
        {
            // Counts one shown popup in the shared AdPopupCountUtility counter.
            AdPopupCountUtility.Instance.PopupCount++;
        }

        #region   神策错误上报

        /// <summary>
        ///应用程序UI线程未捕获异常，进行上报
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void App_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            try
            {
                // Marking the exception handled stops WPF from rethrowing it, but the finally
                // block still ends the process, so the report is all that remains of it.
                e.Handled = true;
                AnalysisManager.ReportFormalException(e.Exception);
            }
            catch (Exception ex)
            {
                // If reporting the original exception throws, the reporting failure is reported
                // instead.
                AnalysisManager.ReportFormalException(ex);
            }
            finally
            {
                Environment.Exit(0);

            }
        }

        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            try
            {
                StringBuilder sb = new StringBuilder();
                // The fatal prefix is added only when the runtime is about to terminate, and the
                // general prefix follows in every case.
                if (e.IsTerminating)
                {
                    sb.Append("非UI线程发生致命错误");
                }
                sb.Append("非UI线程异常：");
                if (e.ExceptionObject is Exception)
                {
                    sb.Append(((Exception)e.ExceptionObject).ToString());
                }
                else
                {
                    sb.Append(e.ExceptionObject);
                }

                AnalysisManager.ReportCustomEvent("Exception", new List<KeyValuePair<string, object>>
                {
                    new KeyValuePair<string, object>("message", sb.ToString()),
                });
                Exception ex;
                // The runtime can raise non-Exception objects, so those are wrapped in an
                // Exception with their text as the message, and a null object gives an Exception
                // with a null message.
                if (e.ExceptionObject is Exception)
                {
                    ex = e.ExceptionObject as Exception;
                }
                else
                {
                    ex = new Exception(e.ExceptionObject?.ToString());
                }
                AnalysisManager.ReportFormalException(ex);
            }
            catch (Exception ex)
            {
                AnalysisManager.ReportFormalException(ex);
            }
            finally
            {
                // The process exits here even when IsTerminating is false.
                Environment.Exit(0);
            }
        }

        private void TaskScheduler_UnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
        {
            // SetObserved keeps this exception from escalating when the faulted task is finalized.
            // Unlike the other handlers, this one reports the exception without exiting.
            e.SetObserved();
            AnalysisManager.ReportFormalException(e.Exception);
        }

        #endregion

        public App()
        {
        }

        /// <summary>
        /// Application Startup event handler
        /// This handler applies the language resources and displays the main window.
        /// </summary>

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            // Initialize Multilingualization
            var sysLang = Thread.CurrentThread.CurrentCulture;

            // Language takes the full culture name, for example "zh-CN".
            SettingService.Instance.Language = sysLang.Name;

            List<ResourceDictionary> mds = new List<ResourceDictionary>();
            foreach (var md in Current.Resources.MergedDictionaries)
            {
                mds.Add(md);
            }

            var currentUiLanguage = "Resource/Language/" + SettingService.Instance.Language;
            // A dictionary matches only when its Source text is exactly this path plus ".xaml". A
            // culture without its own file, such as fr-FR, gets no match and falls back to en-US
            // below.
            var resFile = mds.FirstOrDefault(d => d.Source.OriginalString.Equals(currentUiLanguage + ".xaml"));

            if (resFile == null)
            {
                currentUiLanguage = "Resource/Language/en-US";
                resFile = mds.FirstOrDefault(d => d.Source.OriginalString.Equals(currentUiLanguage + ".xaml"));
            }

            // Removing the dictionary and adding it again moves it to the end of
            // MergedDictionaries, where its keys take precedence over the same keys in earlier
            // dictionaries.
            Application.Current.Resources.MergedDictionaries.Remove(resFile);

            Application.Current.Resources.MergedDictionaries.Add(resFile);

            var contextMenu = new ContextMenu();
            contextMenu.Items.Add(
                new MenuItem()
                {
                    Header = "显示窗口",

                    Command = new RelayCommand(ShowWindow)
                });
            contextMenu.Items.Add(new MenuItem()
            {
                Header = "退出",
                Command = new RelayCommand(delegate
                {
                    Application.Current.Shutdown();
                })
            });

            var myNotifyIcon = new TaskbarIcon();
            myNotifyIcon.IconSource = BitmapFrame.Create(new Uri("pack://application:,,,/icon.ico"),
                BitmapCreateOptions.None, BitmapCacheOption.OnLoad);

            myNotifyIcon.LeftClickCommand = new RelayCommand(ShowWindow);
            // A left click opens the window, and the context menu opens only on a double click.
            myNotifyIcon.MenuActivation = PopupActivationMode.DoubleClick;
            myNotifyIcon.ContextMenu = contextMenu;
            myNotifyIcon.ForceCreate(false);

            // With "self-starting" as the first argument, the window is created but left hidden in
            // the tray. Any other argument creates no window until ShowWindow makes one.
            if (e.Args.Any())
            {
             
                var startType = e.Args.FirstOrDefault();
                if (!string.IsNullOrEmpty(startType) && startType == "self-starting")
                {
                    this.MainWindow = new MainWindow();
                    
                  
                }
            }
            else
            {
                this.MainWindow = new MainWindow();
                this.MainWindow.Show();
            }

           
           


        }

        // 弹出窗口
        private void ShowWindow()
        {
            // An existing main window, including the hidden one from an autostart launch, goes
            // through WeakUpHelper. Otherwise a new one is created.
            if (Current.MainWindow != null)
            {
                WeakUpHelper.Weakup();
            }
            else
            {
                this.MainWindow = new MainWindow();
                this.MainWindow.Show();
            }

            // Every path ends by showing the current main window.
            this.MainWindow.Show();

        }
    }
}
