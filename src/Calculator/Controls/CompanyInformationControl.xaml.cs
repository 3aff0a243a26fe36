/*
 * Shows product information bound to a ProductService instance and the entry assembly's version
 * prefixed with "v", and forwards link button presses to LinkService.
 */
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace Calculator.Controls
{
    /// <summary>
    /// CompanyInformationControl.xaml 的交互逻辑
    /// </summary>
    public partial class CompanyInformationControl : UserControl
    {
        public CompanyInformationControl()
        {
            InitializeComponent();
            this.DataContext = new ProductService();
            Version.Text = "v" + Assembly.GetEntryAssembly().GetName().Version.ToString();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Button button = sender as Button;
            // The link is the button's Tag followed by its Content.
            new LinkService().Link(string.Format("{0}{1}",button.Tag,button.Content));
        }
    }
}
