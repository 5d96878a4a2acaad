/*
 * Exercises the cleaning engine without the UI: the winapp2 parser, the category resolver, install
 * detection, analysis and cleaning of files and registry, and custom entries. Each test instance
 * gets its own folder under roaming AppData and its own key under HKCU, both named with a new
 * GUID, so paths never clash between tests. Make writes zero-filled files of a chosen size under
 * that folder. Var writes the same folder's path through %aPpDaTa% in mixed case, which checks
 * that variable expansion ignores case. Tests block on async calls with Run instead of awaiting.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using FluentCleaner.Models;
using FluentCleaner.Services;
using Microsoft.Win32;
using Xunit;

namespace FluentCleaner.Classic.Tests;

[Collection("UI")]
public class EngineTests
{
    private readonly string _root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Eng" + Guid.NewGuid().ToString("N"));
    private readonly string _key = @"Software\FluentCleanerTests\" + Guid.NewGuid().ToString("N");

    private string Make(string relative, int bytes = 1)
    {
        var path = Path.Combine(_root, relative);
        Directory.CreateDirectory(Path.GetDirectoryName(path)!);
        File.WriteAllBytes(path, new byte[bytes]);
        return path;
    }

    private static CleanerEntry Entry(params string[] fileKeys)
    {
        var entry = new CleanerEntry();
        entry.FileKeys.AddRange(fileKeys);
        return entry;
    }

    // Waits on the test's thread; async tests would move later UI tests off the window's thread.
    private static T Run<T>(Task<T> task) => task.GetAwaiter().GetResult();

    private string Var(string relative) => "%aPpDaTa%\\" + Path.GetFileName(_root) + "\\" + relative;

    [Fact]
    public void ParserReadsSectionsKeysAndRawText()
    {
        var path = Make("db.ini");
        // The header's trailing ' *' is stripped from the name, and Detect without a number sits
        // beside Detect2.
        var chrome = "[Chrome *]\nLangSecRef=3029\nSection=Web\nDefault=TRUE\nWarning=W\nDetect=A\nDetect2=B\nDetectFile1=C\n" +
                     "FileKey1=D\nFileKey2=E\nRegKey1=F\nExcludeKey1=G";
        // The comment line and the Stray key before any section are ignored.
        File.WriteAllText(path, "; comment\nStray=1\n" + chrome + "\n\n[Plain]\nLangSecRef=abc\n");

        var entries = Run(new Winapp2Parser().ParseFileAsync(path));

        Assert.Equal(new[] { "Chrome", "Plain" }, entries.Select(e => e.Name));
        var e = entries[0];
        Assert.Equal((3029, "Web", true, "W"), (e.LangSecRef!.Value, e.Section, e.Default, e.Warning));
        // Joining each list in order gives AB, C, DE, F and G, so values keep their order in the
        // file.
        Assert.Equal("AB C DE F G", string.Join(" ", string.Concat(e.Detects), string.Concat(e.DetectFiles), string.Concat(e.FileKeys), string.Concat(e.RegKeys), string.Concat(e.ExcludeKeys)));
        // RawText runs from the header to the last key, with newlines in the platform's form and
        // the trailing blank lines left out.
        Assert.Equal(chrome.Replace("\n", Environment.NewLine), e.RawText);
        // A LangSecRef that is not a number becomes null, and a missing Default reads as false.
        Assert.Equal((null, false), (entries[1].LangSecRef, entries[1].Default));
        Assert.Throws<FileNotFoundException>(() => Run(new Winapp2Parser().ParseFileAsync(path + ".missing")));
    }

    [Fact]
    public void ResolverMapsBrowsersWindowsSectionsAndUnknownCodes()
    {
        // Known codes map to browser or Windows names; an unknown code falls back to the Section
        // text, and with neither the name is Applications.
        string Name(int? code, string? section = null) => CategoryResolver.TryMapLangSecRef(new CleanerEntry { LangSecRef = code, Section = section }).Name;
        Assert.Equal(new[] { "Google Chrome", "Opera", "Windows", "My Tools", "Applications", "Applications" },
            new[] { Name(3029), Name(3035), Name(3025), Name(9999, "My Tools"), Name(9999), Name(null) });
    }

    [Fact]
    public void DetectionNeedsOneExistingKeyOrPathWhenAnyIsGiven()
    {
        Make("Prog 1/app.exe");
        bool Installed(params string[] keys)
        {
            var entry = new CleanerEntry();
            entry.Detects.AddRange(keys.Where(k => k.StartsWith("HK")));
            entry.DetectFiles.AddRange(keys.Where(k => !k.StartsWith("HK")));
            return new DetectionService().IsInstalled(entry);
        }
        Registry.CurrentUser.CreateSubKey(_key)!.Dispose();
        // An entry with no detect keys counts as installed; otherwise one existing registry key or
        // file is enough, and a wildcard such as Prog* may match it.
        Assert.True(Installed());
        Assert.True(Installed(@"HKCU\" + _key));
        Assert.True(Installed(@"HKCU\Software\NoSuchFcKey", Var(@"Prog*\app.exe")));
        // Three detects that all fail give false, and the long HKEY_CURRENT_USER root is accepted
        // in place of HKCU.
        Assert.False(Installed(@"HKEY_CURRENT_USER\Software\NoSuchFcKey", Var("Nothing*"), @"%WinDir%\explorer.exe"));
        Registry.CurrentUser.DeleteSubKeyTree(_key, false);
    }

    [Fact]
    public void AnalyzeResolvesVariablesAndWildcardsAndSkipsExcludedAndProtected()
    {
        // Sizes 5, 7 and 3 bytes; keep.log and x.bin are there to be left alone.
        var top = Make(@"p1/logs/a.log", 5); var deep = Make(@"p1/logs/old/b.txt", 7); var other = Make(@"p2/logs/c.log", 3);
        Make(@"p2/logs/keep.log"); Make("p1/logs/x.bin");
        // p*\logs without RECURSE finds a.log, c.log and keep.log but not old/b.txt, which the
        // RECURSE key picks up; the other three keys must add no files.
        var entry = Entry(Var(@"p*\logs|*.log;*.txt"), Var(@"p1\logs|*.txt|RECURSE"), @"%AppData%\FluentCleaner|*.*", @"%WinDir%\Temp|*.*", "%NoSuchFcVar%|*.*");
        entry.ExcludeKeys.Add("FILE|" + Var("p2\\logs") + "|k*.log");
        // The settings folder exists with a saved file, so the %AppData%\FluentCleaner key must be
        // skipped for the result to hold.
        Directory.CreateDirectory(AppSettings.SettingsFolder);
        AppSettings.Instance.Save();
        // The global PATH exclusion written as P1 still removes both p1 files, and the FILE
        // exclusion removes keep.log, leaving only c.log.
        AppSettings.Instance.GlobalExclusions = new() { "PATH|" + Path.Combine(_root, "P1") };

        var result = Run(new CleaningService().AnalyzeAsync(entry, null, default));
        Assert.Equal(new[] { other }, result.FilesToDelete);

        AppSettings.Instance.GlobalExclusionsEnabled = false;
        // With global exclusions off, a.log, b.txt and c.log are found: 5 + 7 + 3 = 15 bytes.
        var all = Run(new CleaningService().AnalyzeAsync(entry, null, default));
        Assert.Equal(new[] { top, deep, other }, all.FilesToDelete.OrderBy(f => f));
        Assert.Equal(15, all.TotalBytes);
        Ui.ResetSettings();
    }

    [Fact]
    public void CleanDeletesFilesFoldersKeysAndValuesAndHonoursCancel()
    {
        var file = Make("gone/sub/a.dat", 9);
        using (var key = Registry.CurrentUser.CreateSubKey(_key + @"\Whole")) key.SetValue("Stay", "1");
        using (var key = Registry.CurrentUser.CreateSubKey(_key)) { key.SetValue("Val", "1"); key.SetValue("Other", "1"); }
        var entry = Entry(Var("gone|*.*|REMOVESELF"));
        // One value and one subkey that exist, then a value and a subkey that do not; analysis
        // keeps only the first two.
        entry.RegKeys.AddRange(new[] { @"HKCU\" + _key + "|Val", @"HKCU\" + _key + @"\Whole", @"HKCU\" + _key + "|Missing", @"HKCU\" + _key + @"\Missing" });
        var service = new CleaningService();
        var result = Run(service.AnalyzeAsync(entry, null, default));
        Assert.Equal(new[] { @"HKCU\" + _key + "|Val", @"HKCU\" + _key + @"\Whole" }, result.RegistryToDelete.Select(r => r.ToString()));

        // An already-cancelled token makes both calls throw, and the file is still there
        // afterwards.
        using var cancelled = new CancellationTokenSource();
        cancelled.Cancel();
        Assert.ThrowsAny<OperationCanceledException>(() => Run(service.AnalyzeAsync(entry, null, cancelled.Token)));
        Assert.ThrowsAny<OperationCanceledException>(() => Run(service.CleanAsync(result, null, cancelled.Token)));
        Assert.True(File.Exists(file));

        // Three items, namely the file, the Val value and the Whole key, with the file's 9 bytes;
        // REMOVESELF also takes the gone folder.
        Assert.Equal((3, 9L), Run(service.CleanAsync(result, null, default)));
        Assert.False(Directory.Exists(Path.Combine(_root, "gone")));
        using (var key = Registry.CurrentUser.OpenSubKey(_key))
        {
            Assert.Equal(new[] { "Other" }, key!.GetValueNames());
            Assert.Empty(key.GetSubKeyNames());
        }
        Registry.CurrentUser.DeleteSubKeyTree(_key, false);
    }

    [Fact]
    public void CustomEntriesComeFromCustomIniMarkedAsCustom()
    {
        Directory.CreateDirectory(AppSettings.SettingsFolder);
        File.Delete(CustomEntryService.CustomIniPath);
        // Without Custom.ini there are no custom entries, and a section with no keys still loads,
        // flagged IsCustom.
        Assert.Empty(Run(new CustomEntryService().LoadEnabledEntriesAsync()));
        File.WriteAllText(CustomEntryService.CustomIniPath, "[Mine]\n");
        Assert.True(Run(new CustomEntryService().LoadEnabledEntriesAsync()).Single().IsCustom);
        File.Delete(CustomEntryService.CustomIniPath);
    }
}
