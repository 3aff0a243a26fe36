namespace Calculator.Utility
{
    /// <summary>
    /// 弹窗广告计数
    /// </summary>
    public class AdPopupCountUtility
    {
        public static AdPopupCountUtility Instance { get; } = new AdPopupCountUtility();

        /// <summary>
        /// How many corner ad windows were shown in this run.
        /// </summary>
        public int PopupCount { get; set; }
    }
}
