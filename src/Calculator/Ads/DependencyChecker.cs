using System.IO;

namespace Calculator.Ads
{
    /// <summary>
    /// 检查广告SDK依赖
    /// </summary>
    public static class DependencyChecker
    {
        /// <summary>
        /// Whether the SDK's DLL is there to load.
        /// </summary>
        public static bool CheckDependency(string path)
        {
            return File.Exists(path);
        }
    }
}
