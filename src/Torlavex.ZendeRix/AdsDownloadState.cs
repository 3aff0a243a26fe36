/*
 * Download state of an ad: none, in progress, or Complated.
 */
namespace Torlavex.ZendeRix
{
    /// <summary>
    /// 下载状态
    /// </summary>
    public enum AdsDownloadState
    {
        None,
        Downloading,
        Complated,
    }
}
