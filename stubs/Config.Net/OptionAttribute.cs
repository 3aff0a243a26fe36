/*
 * Stand-in for Config.Net, which is not served here: the option attribute that declares a
 * setting's default value.
 */
using System;

namespace Config.Net
{
    [AttributeUsage(AttributeTargets.Property)]
    public class OptionAttribute : Attribute
    {
        /// <summary>
        /// The value a setting answers until one is stored.
        /// </summary>
        public object DefaultValue { get; set; }
    }
}
