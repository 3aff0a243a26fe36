/*
 * Reads the product and company names from the entry assembly's attributes at construction; a
 * missing attribute leaves its property null.
 */
using System.Reflection;

namespace Calculator.Controls
{
    /// <summary>
    /// 产品信息，取自程序集特性
    /// </summary>
    public class ProductService
    {
        public string Product { get; } = Assembly.GetEntryAssembly().GetCustomAttribute<AssemblyProductAttribute>()?.Product;

        public string Company { get; } = Assembly.GetEntryAssembly().GetCustomAttribute<AssemblyCompanyAttribute>()?.Company;
    }
}
