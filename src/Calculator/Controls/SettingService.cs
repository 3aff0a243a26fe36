/*
 * Holds one shared instance with the current language, which sends a change notification on each
 * set, and the calculation history as an observable collection.
 */
using System.Collections.ObjectModel;
using Calculator.Classes;

namespace Calculator.Controls
{
    /// <summary>
    /// 应用设置与历史记录
    /// </summary>
    public class SettingService : BaseService
    {
        public static SettingService Instance { get; } = new SettingService();

        private string _language;

        /// <summary>
        /// 当前语言，例如 "zh-CN"
        /// </summary>
        public string Language
        {
            get => _language;
            set
            {
                _language = value;
                // Sent even when the new value equals the old.
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 计算历史
        /// </summary>
        public ObservableCollection<HistoryItem> Historys { get; } = new ObservableCollection<HistoryItem>();
    }
}
