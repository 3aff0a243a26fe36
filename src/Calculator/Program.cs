/*
 * The program's start: SingleInstanceWrapper runs the WPF application from its Startup event, so
 * its single-instance guard holds while the application runs, and a second launch only wakes the
 * running window.
 */
using System;
using Calculator.Utility;

namespace Calculator
{
    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            App app = null;
            var wrapper = new SingleInstanceWrapper();
            wrapper.Startup += (sender, e) =>
            {
                app = new App();
                app.InitializeComponent();
                app.Run();
            };
            wrapper.StartupNextInstance += (sender, e) => app?.Dispatcher.Invoke(WeakUpHelper.Weakup);
            wrapper.Run(args);
        }
    }
}
