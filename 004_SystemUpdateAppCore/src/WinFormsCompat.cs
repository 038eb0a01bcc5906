/*
 * Members of newer WinForms that net48 and Mono's WinForms lack, in their plainest form:
 * Application.SetHighDpiMode (Mono scales nothing by DPI, so it leaves the mode as it is and says
 * so) and TextBox.PlaceholderText (the text is kept with the box; neither net48 nor Mono draws it).
 * IsMono lets the forms skip Form.DpiChanged, which Mono does not have. StartShell opens a document
 * or URL: Mono 6.8's shell start fails on Linux, so there it hands the file or URL to xdg-open.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace System.Windows.Forms
{
    public enum HighDpiMode
    {
        DpiUnaware,
        SystemAware,
        PerMonitor,
        PerMonitorV2,
        DpiUnawareGdiScaled
    }

    internal static class WinFormsCompat
    {
        private static readonly ConditionalWeakTable<TextBox, string> Placeholders = new();

        public static bool IsMono { get; } = Type.GetType("Mono.Runtime") != null;

        public static Process? StartShell(ProcessStartInfo startInfo) =>
            Process.Start(IsMono ? new ProcessStartInfo("xdg-open", "\"" + startInfo.FileName + "\"") { UseShellExecute = false } : startInfo);

        extension(Application)
        {
            public static bool SetHighDpiMode(HighDpiMode highDpiMode) => false;
        }

        extension(TextBox textBox)
        {
            public string PlaceholderText
            {
                get => Placeholders.TryGetValue(textBox, out var text) ? text : string.Empty;
                set
                {
                    Placeholders.Remove(textBox);
                    Placeholders.Add(textBox, value ?? string.Empty);
                }
            }
        }
    }
}
