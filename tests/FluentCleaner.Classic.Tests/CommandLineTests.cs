/*
 * Drives Program.RunCommandLine with --analyze, --clean, --category and --shutdown against two
 * custom entries built by MakeEntries. It then checks auto.log in the settings folder, the temp
 * files and the clean history. Every test calls MakeEntries first, and MakeEntries resets settings
 * and deletes auto.log, so each log read sees only that test's runs. The tests share the UI
 * collection, so xUnit does not run them in parallel with other tests in that collection.
 */
using System;
using System.IO;
using System.Linq;
using FluentCleaner.Services;
using Xunit;

namespace FluentCleaner.Classic.Tests;

[Collection("UI")]
public class CommandLineTests
{
    /// <summary>
    /// Log that command-line runs append to; tests split it on the word analyze to tell runs apart.
    /// </summary>
    internal static string AutoLog => Path.Combine(AppSettings.SettingsFolder, "auto.log");
    /// <summary>
    /// A file inside the folder named by STUB_LOG_DIR; the tests expect that variable to be set,
    /// and Path.Combine throws if it is null.
    /// </summary>
    internal static string Stub(string file) => Path.Combine(Environment.GetEnvironmentVariable("STUB_LOG_DIR")!, file);
    /// <summary>
    /// True while a folder still holds the a.tmp file that MakeEntries wrote, that is, while no
    /// clean has removed it.
    /// </summary>
    private static bool Kept(string dir) => File.Exists(Path.Combine(dir, "a.tmp"));

    /// <summary>
    /// Fresh settings and two custom entries, each over a temp folder with one 5-byte file:
    /// "Try Temp" (Default, category "Try") and "Try Other" (category "Other").
    /// </summary>
    internal static string[] MakeEntries(bool selectBoth = false)
    {
        Ui.ResetSettings();
        Directory.CreateDirectory(AppSettings.SettingsFolder);
        File.Delete(AutoLog);
        // Two new temp folders with random names, so a run never sees files left by an earlier
        // test.
        var dirs = new[] { 0, 1 }.Select(_ => Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName).ToArray();
        foreach (var dir in dirs)
            File.WriteAllText(Path.Combine(dir, "a.tmp"), "12345");
        // Custom.ini gives each folder an entry with a *.* file key; only Try Temp has
        // Default=True.
        File.WriteAllText(Path.Combine(AppSettings.SettingsFolder, "Custom.ini"),
            $"[Try Temp]\nSection=Try\nDefault=True\nFileKey1={dirs[0]}|*.*\n\n[Try Other]\nSection=Other\nFileKey1={dirs[1]}|*.*\n");
        // Both names are saved as selected and the selection is marked initialized before saving,
        // so a later RunCommandLine finds them in the stored settings.
        if (selectBoth)
        {
            AppSettings.Instance.SelectedEntries.UnionWith(new[] { "Try Temp", "Try Other" });
            AppSettings.Instance.CleanerSelectionInitialized = true;
            AppSettings.Instance.Save();
        }
        return dirs;
    }

    [Fact]
    public void AnalyzeLogsTheSelectionNarrowedByCategoryAndRemovesNothing()
    {
        var dirs = MakeEntries(selectBoth: true);
        // With no arguments the call returns false, while each recognised command returns true.
        Assert.False(Program.RunCommandLine(new string[0]));

        Assert.True(Program.RunCommandLine(new[] { "--analyze" }));
        Assert.True(Program.RunCommandLine(new[] { "--analyze", "--category", "try" }));

        // Splitting on analyze gives runs[1] for the first run and runs[2] for the second, whose
        // text begins right after the word with the category quoted as given.
        var runs = File.ReadAllText(AutoLog).Split(new[] { "analyze" }, StringSplitOptions.None);
        Assert.Contains("Try Temp: 1 files, 0 registry items, 5 B", runs[1]);
        Assert.Contains("Try Other: 1 files, 0 registry items, 5 B", runs[1]);
        Assert.Contains("Total: 2 files, 0 registry items, 10 B", runs[1]);
        Assert.StartsWith(" --category \"try\"", runs[2]);
        Assert.DoesNotContain("Try Other", runs[2]);
        // Analyze only reports, so both 5-byte files remain.
        Assert.True(Kept(dirs[0]) && Kept(dirs[1]));
    }

    [Fact]
    public void CleanRemovesTheFilesAddsHistoryAndRunsThePostCleanCommands()
    {
        var dirs = MakeEntries(selectBoth: true);
        var marker = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        AppSettings.Instance.PostCleanEnabled = true;
        AppSettings.Instance.PostCleanCommands = $"echo done > \"{marker}\"";
        AppSettings.Instance.Save();

        // Category Try cleans only Try Temp; the plain --clean then cleans what is left, so the
        // two runs add two history records.
        Program.RunCommandLine(new[] { "--clean", "--category", "Try" });
        Assert.False(Kept(dirs[0]));
        Assert.True(Kept(dirs[1]));
        Program.RunCommandLine(new[] { "--clean" });

        Assert.False(Kept(dirs[1]));
        Assert.Equal(2, AppSettings.Instance.CleanHistory.Count);
        Assert.True(File.Exists(marker));
        // Each run removes one 5-byte file, so the log holds the line for one item and 5 B.
        Assert.Contains("Removed: 1 items, 5 B freed", File.ReadAllText(AutoLog));
    }

    [Fact]
    public void AnUnknownCategoryLogsThatNothingMatchedAndRemovesNothing()
    {
        var dirs = MakeEntries(selectBoth: true);
        Program.RunCommandLine(new[] { "--clean", "--category", "Nope" });
        Assert.Contains("No selected entry is in a category named \"Nope\"", File.ReadAllText(AutoLog));
        Assert.True(Kept(dirs[0]) && Kept(dirs[1]));
        // A run that matched nothing adds no history record.
        Assert.Empty(AppSettings.Instance.CleanHistory);
    }

    [Fact]
    public void ShutdownFollowsOnlyAClean()
    {
        MakeEntries();
        File.Delete(Stub("shutdown.log"));
        // Analyze with --shutdown must not write the stub log within a second, while a clean must
        // write it with /s /t 60 among its text.
        Program.RunCommandLine(new[] { "--analyze", "--shutdown" });
        Assert.False(Ui.WaitFor(() => File.Exists(Stub("shutdown.log")), 1000));
        Program.RunCommandLine(new[] { "--clean", "--shutdown" });
        Assert.True(Ui.WaitFor(() => File.Exists(Stub("shutdown.log"))));
        Assert.Contains("/s /t 60", File.ReadAllText(Stub("shutdown.log")));
    }
}
