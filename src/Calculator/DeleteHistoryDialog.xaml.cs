/*
 * Confirms deleting history: a click on the border closes the dialog with DialogResult true, a
 * click on the image closes it with false.
 */
using System.Windows;
using System.Windows.Input;

namespace Calculator
{
    /// <summary>
    /// DeleteHistoryDialog.xaml 的交互逻辑
    /// </summary>
    public partial class DeleteHistoryDialog : Window
    {
        public DeleteHistoryDialog()
        {

            InitializeComponent();

        }

        private void Border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // On a window opened with ShowDialog, setting DialogResult closes it and makes
            // ShowDialog return this value.
            DialogResult = true;
        }

        private void Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DialogResult = false;
        }
    }
}
