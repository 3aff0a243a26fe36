using System.Windows.Media;

namespace Torlavex.ZendeRix
{
    /// <summary>
    /// Converts device-independent units to device pixels.
    /// </summary>
    public static class DipUtility
    {
        /// <summary>
        /// value scaled by the visual's DPI, e.g. 36 at 150 % gives 54.
        /// </summary>
        public static int GetScalingFactor(Visual visual, double value)
        {
            return (int)(value * VisualTreeHelper.GetDpi(visual).DpiScaleX);
        }
    }
}
