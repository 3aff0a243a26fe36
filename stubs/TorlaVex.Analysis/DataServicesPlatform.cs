/*
 * Stand-in for the analytics SDK's channel enum, which is not served here: only the value the
 * calculator names.
 */
namespace TorlaVex.Common.Enums
{
    /// <summary>
    /// Distribution channel passed to AnalysisManager.Initialize.
    /// </summary>
    public enum DataServicesPlatform
    {
        Store,
    }
}
