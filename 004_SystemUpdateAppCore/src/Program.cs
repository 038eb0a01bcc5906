/*
 * Sets DPI and text rendering before any window is created, then runs the main form until it
 * closes.
 */
using SystemUpdateAppCore.Services;

namespace SystemUpdateAppCore
{
    internal static class Program
    {
        /// <summary>
        ///  The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.SetHighDpiMode(HighDpiMode.SystemAware);
            Application.SetCompatibleTextRenderingDefault(false);
            // Element zero is the executable path.
            var args = Environment.GetCommandLineArgs();
            Application.Run(new FrmMain(args));
        }
    }
}
