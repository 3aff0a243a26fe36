/*
 * Stand-in for Config.Net, which is not served here: builds an object for a settings interface
 * whose properties are read from and written to one JSON file.
 */
using System.Reflection;

namespace Config.Net
{
    public class ConfigurationBuilder<T> where T : class
    {
        private string _path;

        public ConfigurationBuilder<T> UseJsonFile(string path)
        {
            _path = path;
            return this;
        }

        public T Build()
        {
            T settings = DispatchProxy.Create<T, JsonFileSettings>();
            ((JsonFileSettings)(object)settings).Path = _path;
            return settings;
        }
    }
}
