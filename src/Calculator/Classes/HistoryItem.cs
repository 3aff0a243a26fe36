namespace Calculator.Classes
{
    /// <summary>
    /// 历史记录项
    /// </summary>
    public class HistoryItem
    {
        /// <summary>
        /// The expression as shown, ending in "=".
        /// </summary>
        public string process { get; set; }

        /// <summary>
        /// The result shown for it.
        /// </summary>
        public string result { get; set; }
    }
}
