namespace Calculator.Utility
{
    /// <summary> App配置文件接口
    /// </summary>
    public interface ISettings
    {
        /// <summary>
        /// 自动启动
        /// </summary>
        [Config.Net.Option(DefaultValue = true)]
        bool AutoStartup { get; set; }
    }
}
