namespace Torlavex.MelreLor.Native
{
    /// <summary>
    /// 应用样式
    /// </summary>
    public struct AdsSSty
    {
    }
}
