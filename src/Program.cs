using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using FluentCleaner.Classic.Services;
using FluentCleaner.Classic.Views;
using FluentCleaner.Models;
using FluentCleaner.Services;

namespace FluentCleaner.Classic;

internal static class Program
{
    #region Command line: --analyze, --clean, /AUTO, --category, --shutdown

    /// <summary>
    /// --analyze, or --clean and the scheduler's /AUTO, act on the saved Cleaner selection with no
    /// window and ask nothing; --category "name" narrows the selection to that category and
    /// --shutdown shuts the PC down after a clean. Each run appends its results to auto.log in the
    /// settings folder. False when neither mode is given, so the window opens.
    /// </summary>
    internal static bool RunCommandLine(string[] args)
    {
        bool Has(string name) => args.Any(arg => string.Equals(arg, name, StringComparison.OrdinalIgnoreCase));
        var clean = Has("--clean") || Has("/AUTO");
        if (!clean && !Has("--analyze"))
            return false;
        var index = Array.FindIndex(args, arg => string.Equals(arg, "--category", StringComparison.OrdinalIgnoreCase));
        var category = index >= 0 && index + 1 < args.Length ? args[index + 1] : null;

        var log = new StringBuilder($"{DateTime.Now:yyyy-MM-dd HH:mm:ss} {(clean ? "clean" : "analyze")}");
        log.AppendLine(category == null ? "" : $" --category \"{category}\"");
        try
        {
            AnalyzeOrCleanAsync(clean, category, log).GetAwaiter().GetResult();
        }
        catch (Exception ex)
        {
            log.AppendLine("  Error: " + ex.Message);
        }
        Directory.CreateDirectory(AppSettings.SettingsFolder);
        File.AppendAllText(Path.Combine(AppSettings.SettingsFolder, "auto.log"), log.ToString());

        // Shuts down in a minute, which `shutdown /a` can still abort.
        if (clean && Has("--shutdown"))
            Process.Start(new ProcessStartInfo("shutdown.exe", "/s /t 60") { UseShellExecute = false, CreateNoWindow = true });
        return true;
    }

    private static async Task AnalyzeOrCleanAsync(bool clean, string? category, StringBuilder log)
    {
        var settings = AppSettings.Instance;
        var (entries, _) = await CleanerView.LoadEntriesCoreAsync();
        // The saved ticks, or the Default entries while none are saved, as the Cleaner view ticks them.
        var selected = entries
            .Where(entry => settings.HasSavedCleanerSelection ? settings.SelectedEntries.Contains(entry.Name) : entry.Default)
            .Where(entry => category == null || string.Equals(
                CategoryResolver.TryMapLangSecRef(entry).Name, category, StringComparison.OrdinalIgnoreCase))
            .ToList();
        if (selected.Count == 0)
        {
            log.AppendLine(category == null
                ? "  Nothing is selected; nothing was done."
                : $"  No selected entry is in a category named \"{category}\"; nothing was done.");
            return;
        }

        var cleaner = new CleaningService();
        var results = new List<ScanResult>();
        foreach (var entry in selected)
        {
            var result = await cleaner.AnalyzeAsync(entry, null, default);
            if (result.FilesToDelete.Count == 0 && result.RegistryToDelete.Count == 0)
                continue;
            results.Add(result);
            log.AppendLine($"  {entry.Name}: {result.FilesToDelete.Count} files, {result.RegistryToDelete.Count} registry items, {result.FormattedSize}");
        }
        log.AppendLine($"  Total: {results.Sum(r => r.FilesToDelete.Count)} files, {results.Sum(r => r.RegistryToDelete.Count)} registry items, "
            + ScanResult.FormatBytes(results.Sum(r => r.TotalBytes)));
        if (!clean || results.Count == 0)
            return;

        int count = 0;
        long bytes = 0;
        foreach (var result in results)
        {
            var (removed, freed) = await cleaner.CleanAsync(result, null, default);
            count += removed;
            bytes += freed;
        }
        await CleanerView.RecordCleanAsync(count, bytes);
        log.AppendLine($"  Removed: {count} items, {ScanResult.FormatBytes(bytes)} freed");
    }

    #endregion

    [STAThread]
    private static void Main(string[] args)
    {
        var settings = AppSettings.Instance;
        // An empty language means the system's.
        Loc.Init(settings.Language);

        if (RunCommandLine(args))
            return;

        Application.EnableVisualStyles();
        Application.SetCompatibleTextRenderingDefault(false);
        // /FROMCRAPCHECK <file> hands a selection file to the main window.
        var handoff = Array.FindIndex(args, a => string.Equals(a, "/FROMCRAPCHECK", StringComparison.OrdinalIgnoreCase));
        Application.Run(new MainForm(handoff >= 0 && handoff + 1 < args.Length ? args[handoff + 1] : null));
    }
}
