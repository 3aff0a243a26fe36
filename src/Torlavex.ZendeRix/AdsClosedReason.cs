/*
 * Why an ad closed: close button clicked or exposure time over.
 */
namespace Torlavex.ZendeRix
{
    /// <summary>
    /// 广告关闭原因
    /// </summary>
    public enum AdsClosedReason
    {
        ClickCloseButton,
        ExposureTimeout,
    }
}
