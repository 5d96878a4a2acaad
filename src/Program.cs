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
        Application.Run(new MainForm());
    }
}
