namespace Torlavex.MelreLor.Models
{
    /// <summary>
    /// 事件回调函数指针
    /// </summary>
    public struct AD_EVENT_CALLBACK
    {
        /// <summary>
        /// 曝光回调
        /// </summary>
        public EvritraAdSdkManager.EvritraAdExposureCallbackFunction onAdExposureCallback { get; set; }

        /// <summary>
        /// 点击回调
        /// </summary>       
        public EvritraAdSdkManager.EvritraAdClickCallbackFunction onAdClickCallback { get; set; }

        /// <summary>
        /// 下载回调
        /// </summary>
        public EvritraAdSdkManager.EvritraAdDownloadingCallbackFunction onAdDownloadingCallback { get; set; }

        /// <summary>
        /// 下载完成
        /// </summary>
        public EvritraAdSdkManager.EvritraAdDownloadedCallbackFunction onAdDownloadedCallback { get; set; }

        /// <summary>
        /// 下载进度回调
        /// </summary>
        public EvritraAdSdkManager.EvritraAdDownloadingStateCallbackFunction onAdDownloadProgressCallback { get; set; }

        /// <summary>
        /// 安装回调
        /// </summary>
        public EvritraAdSdkManager.EvritraAdInstallingCallbackFunction onAdInstallingCallback { get; set; }

        /// <summary>
        /// 安装完成
        /// </summary>
        public EvritraAdSdkManager.EvritraAdInstalledCallbackFunction onAdInstalledCallback { get; set; }

        /// <summary>
        /// 事件提示
        /// </summary>
        public EvritraAdSdkManager.EvritraAdEventTipsCallbackFunction onAdEventTipsCallback { get; set; }
    }
}
