using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using FluentCleaner.Models;

namespace FluentCleaner.Services;

/// <summary>
/// The user's own entries, kept in a Winapp2-format Custom.ini in the settings folder.
/// </summary>
public class CustomEntryService
{
    public static string CustomIniPath => Path.Combine(AppSettings.SettingsFolder, "Custom.ini");

    /// <summary>No file gives no entries.</summary>
    public async Task<List<CleanerEntry>> LoadEnabledEntriesAsync()
    {
        if (!File.Exists(CustomIniPath))
            return new List<CleanerEntry>();

        var entries = await new Winapp2Parser().ParseFileAsync(CustomIniPath);
        foreach (var entry in entries)
            entry.IsCustom = true;
        return entries;
    }
}
