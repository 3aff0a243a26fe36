namespace Torlavex.MelreLor.Native
{
    /// <summary>
    /// 其他参数
    /// </summary>
    public struct AdsOtherParam
    {
    }
}
