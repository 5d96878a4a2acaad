using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using FluentCleaner.Models;

namespace FluentCleaner.Services;

/// <summary>
/// Reads a Winapp2-format INI file: one entry per [Section], with the keys that detect and clean
/// it. Comment lines (;) and unknown keys are kept in RawText only.
/// </summary>
public class Winapp2Parser
{
    // Numbered keys such as FileKey12; Detect and DetectFile may also stand without a number.
    private static readonly Regex NumberedKey = new(@"^(Detect|DetectFile|FileKey|RegKey|ExcludeKey)\d*$", RegexOptions.IgnoreCase);

    public async Task<List<CleanerEntry>> ParseFileAsync(string path)
    {
        var lines = await Task.Run(() => File.ReadAllLines(path));
        var entries = new List<CleanerEntry>();
        CleanerEntry? current = null;
        var raw = new List<string>();

        void Finish()
        {
            if (current == null)
                return;
            current.RawText = string.Join(Environment.NewLine, raw).TrimEnd();
            entries.Add(current);
        }

        foreach (var line in lines)
        {
            var text = line.Trim();
            if (text.StartsWith("[") && text.EndsWith("]"))
            {
                Finish();
                // "[Chrome Cookies *]" gives the name "Chrome Cookies".
                var name = text.Substring(1, text.Length - 2).Trim();
                if (name.EndsWith(" *"))
                    name = name.Substring(0, name.Length - 2).TrimEnd();
                current = new CleanerEntry { Name = name };
                raw = new List<string>();
            }
            // Lines before the first section belong to no entry.
            if (current == null)
                continue;
            raw.Add(line);

            var eq = text.IndexOf('=');
            if (text.StartsWith(";") || eq <= 0)
                continue;
            var key = text.Substring(0, eq).Trim();
            var value = text.Substring(eq + 1).Trim();

            var match = NumberedKey.Match(key);
            if (match.Success)
            {
                var list = match.Groups[1].Value.ToLowerInvariant() switch
                {
                    "detect" => current.Detects,
                    "detectfile" => current.DetectFiles,
                    "filekey" => current.FileKeys,
                    "regkey" => current.RegKeys,
                    _ => current.ExcludeKeys
                };
                list.Add(value);
            }
            else if (key.Equals("LangSecRef", StringComparison.OrdinalIgnoreCase))
                current.LangSecRef = int.TryParse(value, out var code) ? code : null;
            else if (key.Equals("Section", StringComparison.OrdinalIgnoreCase))
                current.Section = value;
            else if (key.Equals("Warning", StringComparison.OrdinalIgnoreCase))
                current.Warning = value;
            else if (key.Equals("Default", StringComparison.OrdinalIgnoreCase))
                current.Default = value.Equals("True", StringComparison.OrdinalIgnoreCase);
        }
        Finish();
        return entries;
    }
}
