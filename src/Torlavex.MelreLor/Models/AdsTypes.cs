using Torlavex.MelreLor.Native;

namespace Torlavex.MelreLor.Models
{
    /// <summary>
    /// 广告类型
    /// </summary>
    public enum AdsTypes
    {
        /// <summary>
        /// The numeric values are passed to native code as an int when binding, so they must not be
        /// renumbered.
        /// </summary>
        ADS_UNKNOWNTYPES = 0,    //未知样式
        ADS_NATIVERENDER = 1,    //开屏创建大图
        ADS_INFORFLOWTEM = 2,    //搜索子项小图
        ADS_OTHER = 3,    //其他类型
    };
}
