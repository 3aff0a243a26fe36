using System.Windows;

namespace Calculator.Utility
{
    /// <summary>
    /// 唤醒主窗口
    /// </summary>
    public static class WeakUpHelper
    {
        /// <summary>
        /// Brings the main window back: restored if minimised, shown, activated and in front.
        /// </summary>
        public static void Weakup()
        {
            var window = Application.Current.MainWindow;
            if (window == null)
            {
                return;
            }
            if (window.WindowState == WindowState.Minimized)
            {
                window.WindowState = WindowState.Normal;
            }
            window.Show();
            window.Activate();
            // Setting Topmost and clearing it again lifts the window above the others.
            window.Topmost = true;
            window.Topmost = false;
        }
    }
}
