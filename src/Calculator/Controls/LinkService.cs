using System.Diagnostics;

namespace Calculator.Controls
{
    /// <summary>
    /// 打开链接
    /// </summary>
    public class LinkService
    {
        /// <summary>
        /// Opens the link with the system's default handler.
        /// </summary>
        public void Link(string link)
        {
            Process.Start(new ProcessStartInfo(link) { UseShellExecute = true });
        }
    }
}
