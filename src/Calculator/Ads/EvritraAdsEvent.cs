namespace Calculator.Ads
{
    /// <summary>
    /// Kinds of ad events raised through EvritraAdsEventCallback.
    /// </summary>
    public enum EvritraAdsEvent
    {
        Exposure,
        Click,
        Downloading,
        DownloadingState,
        Downloaded,
        Installing,
        Installed,
        Message,
    }
}
