using System;
using System.Windows.Forms;
using FluentCleaner.Classic.Services;
using FluentCleaner.Services;

namespace FluentCleaner.Classic;

internal static class Program
{
    [STAThread]
    private static void Main(string[] args)
    {
        var settings = AppSettings.Instance;
        // An empty language means the system's.
        Loc.Init(settings.Language);

        Application.EnableVisualStyles();
        Application.SetCompatibleTextRenderingDefault(false);
        // /FROMCRAPCHECK <file> hands a selection file to the main window.
        var handoff = Array.FindIndex(args, a => string.Equals(a, "/FROMCRAPCHECK", StringComparison.OrdinalIgnoreCase));
        Application.Run(new MainForm(handoff >= 0 && handoff + 1 < args.Length ? args[handoff + 1] : null));
    }
}
