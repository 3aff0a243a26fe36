namespace Torlavex.ZendeRix
{
    /// <summary>
    /// 广告的关闭按钮的显示方式
    /// </summary>
    public enum AdsCloseShowWay
    {
        Text,
    }
}
