using System.Windows;
using Calculator.Controls;
using Calculator.Pages;

namespace Calculator
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Each page is made once, so switching back shows it as it was left.
        /// </summary>
        private readonly Ordinary _ordinary;

        private readonly Scientific _scientific;

        public MainWindow()
        {
            InitializeComponent();
            _ordinary = new Ordinary(this);
            _scientific = new Scientific(this);
            frame.Content = _ordinary;
        }

        private void Ordinary_Click(object sender, RoutedEventArgs e)
        {
            frame.Content = _ordinary;
        }

        private void Scientific_Click(object sender, RoutedEventArgs e)
        {
            frame.Content = _scientific;
        }

        private void DeleteHistory_Click(object sender, RoutedEventArgs e)
        {
            // The history is emptied only when the dialog is confirmed.
            if (new DeleteHistoryDialog { Owner = this }.ShowDialog() == true)
            {
                SettingService.Instance.Historys.Clear();
            }
        }
    }
}
