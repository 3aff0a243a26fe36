using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

namespace Torlavex.ZendeRix
{
    /// <summary>
    /// Content control that knows the handle of the window it is shown in, so the SDK can bind an
    /// ad view to it.
    /// </summary>
    public class HwndContentControl : ContentControl
    {
        /// <summary>
        /// The handle of the window this control is shown in, zero until it is shown in one.
        /// </summary>
        public IntPtr Handle => (PresentationSource.FromVisual(this) as HwndSource)?.Handle ?? IntPtr.Zero;
    }
}
