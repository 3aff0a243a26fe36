/*
 * Makes the application single-instance through the Visual Basic application model, and stops it
 * at startup so that the base class never starts its own application loop or main form.
 */
using System.Windows.Forms;
using Microsoft.VisualBasic.ApplicationServices;
using StartupEventArgs = Microsoft.VisualBasic.ApplicationServices.StartupEventArgs;

namespace Calculator
{ 
    public class SingleInstanceWrapper : WindowsFormsApplicationBase
    {
        /// <summary>
        /// 是否是单实例
        /// </summary> 
        public SingleInstanceWrapper()
        {
            this.IsSingleInstance = true;
        }

        /// <summary>
        /// 使用开关判断是否继续运行
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        protected override bool OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            // Returning false tells WindowsFormsApplicationBase not to continue past startup, so
            // Run ends here.
            return false;
        }
    }
} 
