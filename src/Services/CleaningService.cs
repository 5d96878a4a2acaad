using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using FluentCleaner.Models;
using Microsoft.Win32;

namespace FluentCleaner.Services;

/// <summary>
/// Finds what an entry's FileKeys and RegKeys cover on this machine and deletes it, skipping
/// what the entry's ExcludeKeys, the global exclusions or the protected paths cover.
/// </summary>
public class CleaningService
{
    private static readonly char Sep = Path.DirectorySeparatorChar;

    /// <summary>The Winapp2 variables, any case; other names are read from the environment.</summary>
    private static readonly Dictionary<string, Func<string>> Variables = new(StringComparer.OrdinalIgnoreCase)
    {
        ["LocalAppData"] = () => Folder(Environment.SpecialFolder.LocalApplicationData),
        ["AppData"] = () => Folder(Environment.SpecialFolder.ApplicationData),
        ["UserProfile"] = () => Folder(Environment.SpecialFolder.UserProfile),
        ["Documents"] = () => Folder(Environment.SpecialFolder.MyDocuments),
        ["ProgramFiles"] = () => Folder(Environment.SpecialFolder.ProgramFiles),
        ["CommonAppData"] = () => Folder(Environment.SpecialFolder.CommonApplicationData),
        ["ProgramData"] = () => Folder(Environment.SpecialFolder.CommonApplicationData),
        ["WinDir"] = () => Folder(Environment.SpecialFolder.Windows),
        ["SystemRoot"] = () => Folder(Environment.SpecialFolder.Windows),
        ["Temp"] = () => Path.GetTempPath().TrimEnd(Sep),
        ["Tmp"] = () => Path.GetTempPath().TrimEnd(Sep),
    };

    /// <summary>Folders whose content is never deleted, whatever an entry says.</summary>
    public static IReadOnlyList<string> ProtectedPaths { get; } = BuildProtectedPaths();

    public Task<ScanResult> AnalyzeAsync(CleanerEntry entry, IProgress<string>? progress, CancellationToken token) =>
        Task.Run(() => Analyze(entry, progress, token), token);

    public Task<(int count, long bytes)> CleanAsync(ScanResult result, IProgress<string>? progress, CancellationToken token) =>
        Task.Run(() => Clean(result, progress, token), token);

    private static ScanResult Analyze(CleanerEntry entry, IProgress<string>? progress, CancellationToken token)
    {
        var result = new ScanResult(entry);
        var settings = AppSettings.Instance;
        var rules = entry.ExcludeKeys
            .Concat(settings.GlobalExclusionsEnabled ? settings.GlobalExclusions : Enumerable.Empty<string>())
            .Select(rule => rule.Split('|'))
            .ToList();

        foreach (var fileKey in entry.FileKeys)
        {
            token.ThrowIfCancellationRequested();
            // path|patterns separated by ;|RECURSE or REMOVESELF
            var parts = fileKey.Split('|');
            var patterns = parts.Length > 1 && parts[1].Trim().Length > 0 ? parts[1].Split(';') : new[] { "*" };
            var recurse = parts.Length > 2 && parts[2].Trim().Length > 0;
            foreach (var folder in ExpandPaths(parts[0]).Where(Directory.Exists))
            {
                progress?.Report(folder);
                foreach (var pattern in patterns)
                {
                    foreach (var file in GetFiles(folder, pattern.Trim(), recurse))
                    {
                        token.ThrowIfCancellationRequested();
                        if (result.FileSizes.ContainsKey(file) || IsProtected(file) || IsExcludedFile(file, rules))
                            continue;
                        try
                        {
                            result.FileSizes[file] = new FileInfo(file).Length;
                            result.FilesToDelete.Add(file);
                        }
                        catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
                        {
                            // Gone since it was listed, as cache files often are.
                        }
                    }
                }
            }
        }

        foreach (var regKey in entry.RegKeys)
        {
            token.ThrowIfCancellationRequested();
            // A key, or key|value.
            var parts = regKey.Split('|');
            var keyPath = parts[0].Trim().TrimEnd('\\');
            using var key = OpenKey(keyPath, false);
            if (key == null || IsExcludedKey(keyPath, rules))
                continue;
            if (parts.Length == 1)
                result.RegistryToDelete.Add(new RegistryItemToDelete(keyPath));
            else if (key.GetValueNames().Contains(parts[1], StringComparer.OrdinalIgnoreCase))
                result.RegistryToDelete.Add(new RegistryItemToDelete(keyPath, parts[1]));
        }
        return result;
    }

    private static (int count, long bytes) Clean(ScanResult result, IProgress<string>? progress, CancellationToken token)
    {
        int count = 0;
        long bytes = 0;
        foreach (var file in result.FilesToDelete)
        {
            token.ThrowIfCancellationRequested();
            try
            {
                // A file gone since the analysis, or in use, is skipped.
                if (!File.Exists(file))
                    continue;
                File.Delete(file);
                count++;
                bytes += result.FileSizes.TryGetValue(file, out var size) ? size : 0;
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
            }
        }

        // REMOVESELF: the folder and its subfolders go too, once the files above left them empty.
        foreach (var parts in result.Entry.FileKeys.Select(k => k.Split('|'))
                     .Where(p => p.Length > 2 && p[2].Trim().Equals("REMOVESELF", StringComparison.OrdinalIgnoreCase)))
        {
            foreach (var folder in ExpandPaths(parts[0]).Where(Directory.Exists))
            {
                token.ThrowIfCancellationRequested();
                try
                {
                    // Deepest first, so a folder is empty once its subfolders are gone.
                    var folders = Directory.GetDirectories(folder, "*", SearchOption.AllDirectories)
                        .OrderByDescending(dir => dir.Length).Append(folder);
                    foreach (var dir in folders.Where(dir => !IsProtected(dir) && !Directory.EnumerateFileSystemEntries(dir).Any()))
                        Directory.Delete(dir);
                }
                catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
                {
                }
            }
        }

        foreach (var item in result.RegistryToDelete)
        {
            token.ThrowIfCancellationRequested();
            progress?.Report(item.ToString());
            try
            {
                if (item.ValueName != null)
                {
                    using var key = OpenKey(item.KeyPath, true);
                    if (key == null)
                        continue;
                    key.DeleteValue(item.ValueName, false);
                }
                else
                {
                    var cut = item.KeyPath.LastIndexOf('\\');
                    using var parent = OpenKey(item.KeyPath.Substring(0, cut), true);
                    if (parent == null)
                        continue;
                    parent.DeleteSubKeyTree(item.KeyPath.Substring(cut + 1), false);
                }
                count++;
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is System.Security.SecurityException)
            {
            }
        }
        return (count, bytes);
    }

    /// <summary>
    /// Opens HKCU\..., HKLM\..., HKCR\... or HKU\... (short or long hive names); null when the
    /// key is missing or the path names no subkey.
    /// </summary>
    internal static RegistryKey? OpenKey(string keyPath, bool writable)
    {
        var cut = keyPath.IndexOf('\\');
        if (cut <= 0)
            return null;
        var hive = keyPath.Substring(0, cut).ToUpperInvariant() switch
        {
            "HKCU" or "HKEY_CURRENT_USER" => Registry.CurrentUser,
            "HKLM" or "HKEY_LOCAL_MACHINE" => Registry.LocalMachine,
            "HKCR" or "HKEY_CLASSES_ROOT" => Registry.ClassesRoot,
            "HKU" or "HKEY_USERS" => Registry.Users,
            _ => null
        };
        try
        {
            return hive?.OpenSubKey(keyPath.Substring(cut + 1), writable);
        }
        catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is System.Security.SecurityException)
        {
            return null;
        }
    }

    /// <summary>
    /// The existing files and folders that a Winapp2 path names, with its variables resolved and
    /// its wildcards expanded in every part. Paths are built with the machine's separator, since
    /// Mono's Directory.GetFiles throws for backslashes.
    /// </summary>
    internal static List<string> ExpandPaths(string rawPath)
    {
        var path = ResolvePath(rawPath);
        var found = new List<string>();
        if (path == null || !Path.IsPathRooted(path))
            return found;

        var root = Path.GetPathRoot(path);
        var current = new List<string> { root };
        var parts = path.Substring(root.Length).Split(new[] { Sep }, StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < parts.Length; i++)
        {
            var last = i == parts.Length - 1;
            var next = new List<string>();
            foreach (var dir in current)
            {
                if (parts[i].IndexOfAny(new[] { '*', '?' }) < 0)
                {
                    var candidate = Path.Combine(dir, parts[i]);
                    if (Directory.Exists(candidate) || (last && File.Exists(candidate)))
                        next.Add(candidate);
                    continue;
                }
                try
                {
                    next.AddRange(Directory.GetDirectories(dir, parts[i]));
                    if (last)
                        next.AddRange(Directory.GetFiles(dir, parts[i]));
                }
                catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
                {
                }
            }
            current = next;
        }
        return current.Where(p => Directory.Exists(p) || File.Exists(p)).ToList();
    }

    /// <summary>
    /// "%LocalAppData%\Google" gives the machine's path with its own separators; null when a
    /// variable has no value here (such as %WinDir% off Windows), so nothing is cleaned there.
    /// </summary>
    internal static string? ResolvePath(string rawPath)
    {
        var unresolved = false;
        var path = Regex.Replace(rawPath.Trim(), "%([^%]+)%", match =>
        {
            var name = match.Groups[1].Value;
            var value = Variables.TryGetValue(name, out var get) ? get() : Environment.GetEnvironmentVariable(name);
            if (string.IsNullOrEmpty(value))
                unresolved = true;
            return value ?? "";
        });
        if (unresolved)
            return null;
        path = path.Replace('\\', Sep).Replace('/', Sep);
        return path.Length > 1 ? path.TrimEnd(Sep) : path;
    }

    private static string Folder(Environment.SpecialFolder folder) => Environment.GetFolderPath(folder).TrimEnd(Sep);

    private static IEnumerable<string> GetFiles(string folder, string pattern, bool recurse)
    {
        try
        {
            return Directory.GetFiles(folder, pattern, recurse ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly);
        }
        catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
        {
            return Enumerable.Empty<string>();
        }
    }

    /// <summary>
    /// PATH|folder[|patterns] covers the folder and all below it; FILE|folder|patterns covers
    /// the matching files directly in the folder. Folders and names may hold wildcards.
    /// </summary>
    private static bool IsExcludedFile(string file, List<string[]> rules)
    {
        var dir = Path.GetDirectoryName(file) ?? "";
        var name = Path.GetFileName(file);
        foreach (var rule in rules.Where(r => r.Length > 1))
        {
            var kind = rule[0].Trim().ToUpperInvariant();
            var folder = ResolvePath(rule[1]);
            if (folder == null || (kind != "PATH" && kind != "FILE"))
                continue;
            var inFolder = Like(dir, folder) || (kind == "PATH" && Like(dir, folder + Sep + "*"));
            var patterns = rule.Length > 2 && rule[2].Trim().Length > 0 ? rule[2].Split(';') : new[] { "*" };
            if (inFolder && patterns.Any(pattern => Like(name, pattern.Trim())))
                return true;
        }
        return false;
    }

    /// <summary>REG|key covers the key and every key below it.</summary>
    private static bool IsExcludedKey(string keyPath, List<string[]> rules) =>
        rules.Any(rule => rule.Length > 1 && rule[0].Trim().Equals("REG", StringComparison.OrdinalIgnoreCase)
            && (keyPath.Equals(rule[1].Trim().TrimEnd('\\'), StringComparison.OrdinalIgnoreCase)
                || keyPath.StartsWith(rule[1].Trim().TrimEnd('\\') + "\\", StringComparison.OrdinalIgnoreCase)));

    private static bool IsProtected(string path) =>
        ProtectedPaths.Any(p => path.Equals(p, StringComparison.OrdinalIgnoreCase)
            || path.StartsWith(p + Sep, StringComparison.OrdinalIgnoreCase));

    /// <summary>Wildcard match, any case; "*.*" matches every name, with or without a dot.</summary>
    private static bool Like(string text, string pattern) =>
        pattern == "*.*" || Regex.IsMatch(text,
            "^" + Regex.Escape(pattern).Replace(@"\*", ".*").Replace(@"\?", ".") + "$", RegexOptions.IgnoreCase);

    private static List<string> BuildProtectedPaths()
    {
        var paths = new List<string>();
        var windows = Folder(Environment.SpecialFolder.Windows);
        if (windows.Length > 0)
            paths.AddRange(new[] { "System32", "SysWOW64", "WinSxS" }.Select(name => Path.Combine(windows, name)));
        var profile = Folder(Environment.SpecialFolder.UserProfile);
        if (profile.Length > 0)
            paths.AddRange(new[] { "Desktop", "Documents", "Downloads", "Music", "Pictures", "Videos" }.Select(name => Path.Combine(profile, name)));
        // The program's own files, its settings and Custom.ini.
        paths.Add(AppContext.BaseDirectory.TrimEnd(Sep));
        paths.Add(AppSettings.SettingsFolder);
        return paths;
    }
}
