namespace Torlavex.ZendeRix
{
    /// <summary>
    /// An element the SDK can bind an ad view to.
    /// </summary>
    public interface IAdsUIElement
    {
        /// <summary>
        /// The window handle the element is shown in, zero while it has none.
        /// </summary>
        nint Handle { get; }

        /// <summary>
        /// 是否透明
        /// </summary>
        bool Mixed { get; }
    }
}
