namespace Torlavex.MelreLor.Models
{
    public class MelreLorConfig
    {
        /// <summary>
        /// 验权APPId
        /// </summary>
        public string AppId { get; set; }
        /// <summary>
        /// 验权头参数
        /// </summary>
        public string Token { get; set; }
        /// <summary>
        /// 当前应用所属广告位
        /// </summary>
        public string DefaultPosId { get; set; }

        /// <summary>
        /// 下载路径
        /// </summary>
        public string DownloadPath { get; set; } = string.Empty;
    }
}
