/*
 * Stand-in for Config.Net, which is not served here: the object ConfigurationBuilder hands out. A
 * property getter answers the value stored in the JSON file, else the property's
 * OptionAttribute.DefaultValue; a setter stores the value in the file.
 */
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Config.Net
{
    public class JsonFileSettings : DispatchProxy
    {
        internal string Path { get; set; }

        protected override object Invoke(MethodInfo targetMethod, object[] args)
        {
            var name = targetMethod.Name.Substring(4);
            var values = File.Exists(Path) ? JsonNode.Parse(File.ReadAllText(Path)) as JsonObject : null;
            values ??= new JsonObject();
            if (targetMethod.Name.StartsWith("set_"))
            {
                values[name] = JsonSerializer.SerializeToNode(args[0]);
                Directory.CreateDirectory(System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(Path)));
                File.WriteAllText(Path, values.ToJsonString());
                return null;
            }

            var property = targetMethod.DeclaringType.GetProperty(name);
            if (values[name] is JsonNode stored)
            {
                return stored.Deserialize(property.PropertyType);
            }
            return property.GetCustomAttribute<OptionAttribute>()?.DefaultValue;
        }
    }
}
