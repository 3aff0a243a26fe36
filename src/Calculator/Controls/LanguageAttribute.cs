/*
 * Attribute for fields that gives each a display name, a culture name and a remark, all readable
 * by reflection.
 */
using System;

namespace Calculator.Controls
{
    /// <summary>
    /// 语言特性：显示名称与区域名称
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class LanguageAttribute : Attribute
    {
        public LanguageAttribute(string displayName, string cultureName, string remark)
        {
            DisplayName = displayName;
            CultureName = cultureName;
            Remark = remark;
        }

        public string DisplayName { get; }

        public string CultureName { get; }

        public string Remark { get; }
    }
}
