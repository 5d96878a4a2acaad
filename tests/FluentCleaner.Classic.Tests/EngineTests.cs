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

/// <summary>The rules of the parser, the category resolver, detection and the cleaner.</summary>
[Collection("UI")]
public class EngineTests
{
    // Under %AppData%, which tests/run points at a fresh folder.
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
        var entry = new CleanerEntry { Name = "E" };
        entry.FileKeys.AddRange(fileKeys);
        return entry;
    }

    // Synchronous waits keep every test on the runner's thread, as the UI tests need.
    private static T Run<T>(Task<T> task) => task.GetAwaiter().GetResult();

    private string Var(string relative) => "%aPpDaTa%\\" + Path.GetFileName(_root) + "\\" + relative;

    [Fact]
    public void ParserReadsSectionsKeysAndRawText()
    {
        var path = Path.Combine(_root, "db.ini");
        Directory.CreateDirectory(_root);
        var chrome = "[Chrome Bits *]\nLangSecRef=3029\nSection=Web\nDefault=TRUE\nWarning=Signs you out.\nDetect=HKCU\\A\nDetect2=HKCU\\B\n" +
                     "DetectFile1=%LocalAppData%\\C\nFileKey1=%Temp%|*.log|RECURSE\nFileKey2=%Temp%\\x|a;b\nRegKey1=HKCU\\A|V\nExcludeKey1=FILE|%Temp%|keep.log";
        File.WriteAllText(path, "; header comment\nStray=1\n" + chrome + "\n\n[Plain]\nLangSecRef=abc\n");

        var entries = Run(new Winapp2Parser().ParseFileAsync(path));

        Assert.Equal(new[] { "Chrome Bits", "Plain" }, entries.Select(e => e.Name));
        var e = entries[0];
        Assert.Equal((3029, "Web", true, "Signs you out."), (e.LangSecRef!.Value, e.Section, e.Default, e.Warning));
        Assert.Equal(new[] { "HKCU\\A", "HKCU\\B" }, e.Detects);
        Assert.Equal(new[] { "%LocalAppData%\\C" }, e.DetectFiles);
        Assert.Equal(new[] { "%Temp%|*.log|RECURSE", "%Temp%\\x|a;b" }, e.FileKeys);
        Assert.Equal(new[] { "HKCU\\A|V" }, e.RegKeys);
        Assert.Equal(new[] { "FILE|%Temp%|keep.log" }, e.ExcludeKeys);
        Assert.Equal(chrome.Replace("\n", Environment.NewLine), e.RawText);
        Assert.Null(entries[1].LangSecRef);
        Assert.False(entries[1].Default);
        Assert.Throws<FileNotFoundException>(() => Run(new Winapp2Parser().ParseFileAsync(path + ".missing")));
    }

    [Fact]
    public void ResolverMapsBrowsersWindowsSectionsAndUnknownCodes()
    {
        string Name(int? code, string? section = null) => CategoryResolver.TryMapLangSecRef(new CleanerEntry { LangSecRef = code, Section = section }).Name;
        Assert.Equal("Google Chrome", Name(3029));
        Assert.Equal("Mozilla Firefox", Name(3026));
        Assert.Equal(Name(3027), Name(3035));
        Assert.Equal("Windows", Name(3025));
        Assert.Equal("Windows", Name(3001));
        Assert.Equal("My Tools", Name(9999, "My Tools"));
        Assert.Equal("Applications", Name(9999));
        Assert.Equal("Applications", Name(null));
        Assert.True(CategoryResolver.TryMapLangSecRef(new CleanerEntry { LangSecRef = 3025 }).Order
            < CategoryResolver.TryMapLangSecRef(new CleanerEntry { LangSecRef = 3029 }).Order);
    }

    [Fact]
    public void DetectionNeedsOneExistingKeyOrPathWhenAnyIsGiven()
    {
        Make("Prog 1/app.exe");
        bool Installed(string[] detects, string[] files)
        {
            var entry = new CleanerEntry();
            entry.Detects.AddRange(detects);
            entry.DetectFiles.AddRange(files);
            return new DetectionService().IsInstalled(entry);
        }
        Registry.CurrentUser.CreateSubKey(_key)!.Dispose();
        Assert.True(Installed(new string[0], new string[0]));
        Assert.True(Installed(new[] { @"HKCU\" + _key }, new string[0]));
        Assert.True(Installed(new[] { @"HKCU\Software\NoSuchFcKey" }, new[] { Var(@"Prog*\app.exe") }));
        Assert.False(Installed(new[] { @"HKEY_CURRENT_USER\Software\NoSuchFcKey", "NOHIVE\\X" }, new[] { Var("Nothing*"), @"%WinDir%\explorer.exe" }));
        Registry.CurrentUser.DeleteSubKeyTree(_key, false);
    }

    [Fact]
    public void AnalyzeResolvesVariablesAndWildcardsAndSkipsExcludedAndProtected()
    {
        var top = Make(@"p1/logs/a.log", 5); var deep = Make(@"p1/logs/old/b.txt", 7); var other = Make(@"p2/logs/c.log", 3);
        Make(@"p2/logs/keep.log"); Make("p1/logs/x.bin");
        var entry = Entry(Var(@"p*\logs|*.log;*.txt"), Var(@"p1\logs|*.txt|RECURSE"), @"%AppData%\FluentCleaner|*.*", @"%WinDir%\Temp|*.*", "%NoSuchFcVar%|*.*");
        entry.ExcludeKeys.Add("FILE|" + Var("p2\\logs") + "|k*.log");
        Directory.CreateDirectory(AppSettings.SettingsFolder);
        AppSettings.Instance.Save();
        AppSettings.Instance.GlobalExclusions = new() { "PATH|" + Path.Combine(_root, "P1") };

        var result = Run(new CleaningService().AnalyzeAsync(entry, null, default));
        Assert.Equal(new[] { other }, result.FilesToDelete);

        AppSettings.Instance.GlobalExclusionsEnabled = false;
        var all = Run(new CleaningService().AnalyzeAsync(entry, null, default));
        Assert.Equal(new[] { top, deep, other }, all.FilesToDelete.OrderBy(f => f));
        Assert.Equal(15, all.TotalBytes);
        Assert.Contains(AppSettings.SettingsFolder, CleaningService.ProtectedPaths);
        Ui.ResetSettings();
    }

    [Fact]
    public void CleanDeletesFilesFoldersKeysAndValuesAndHonoursCancel()
    {
        var file = Make("gone/sub/a.dat", 9);
        using (var key = Registry.CurrentUser.CreateSubKey(_key + @"\Whole")) key.SetValue("Stay", "1");
        using (var key = Registry.CurrentUser.CreateSubKey(_key)) { key.SetValue("Val", "1"); key.SetValue("Other", "1"); }
        var entry = Entry(Var("gone|*.*|REMOVESELF"));
        entry.RegKeys.AddRange(new[] { @"HKCU\" + _key + "|Val", @"HKCU\" + _key + @"\Whole", @"HKCU\" + _key + "|Missing", @"HKCU\" + _key + @"\Missing" });
        var service = new CleaningService();
        var result = Run(service.AnalyzeAsync(entry, null, default));
        Assert.Equal(new[] { @"HKCU\" + _key + "|Val", @"HKCU\" + _key + @"\Whole" }, result.RegistryToDelete.Select(r => r.ToString()));

        using var cancelled = new CancellationTokenSource();
        cancelled.Cancel();
        Assert.ThrowsAny<OperationCanceledException>(() => Run(service.AnalyzeAsync(entry, null, cancelled.Token)));
        Assert.ThrowsAny<OperationCanceledException>(() => Run(service.CleanAsync(result, null, cancelled.Token)));
        Assert.True(File.Exists(file));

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
        Assert.Empty(Run(new CustomEntryService().LoadEnabledEntriesAsync()));
        File.WriteAllText(CustomEntryService.CustomIniPath, "[Mine]\nFileKey1=%Temp%|*.x\n");
        var entry = Run(new CustomEntryService().LoadEnabledEntriesAsync()).Single();
        Assert.True(entry.IsCustom);
        File.Delete(CustomEntryService.CustomIniPath);
    }
}
