using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;
using FluentCleaner.Classic.Services;
using FluentCleaner.Models;

namespace FluentCleaner.Services;

/// <summary>
/// The user's settings, kept as JSON in the program's folder under the user's application data
/// and loaded once. A missing or unreadable file gives the defaults.
/// </summary>
public sealed class AppSettings
{
    private static readonly JsonSerializerOptions JsonOptions = new()
    {
        WriteIndented = true,
        // Set here, as GetTypeInfo in Load needs a resolver before the first Serialize sets one.
        TypeInfoResolver = new DefaultJsonTypeInfoResolver(),
    };

    /// <summary>%AppData%\FluentCleaner, the folder that also holds Custom.ini and auto.log.</summary>
    public static string SettingsFolder => Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "FluentCleaner");
    public static string SettingsPath => Path.Combine(SettingsFolder, "settings.json");

    public static AppSettings Instance { get; private set; } = Load(SettingsPath) ?? new AppSettings();

    public string Language { get; set; } = "";
    public bool Winapp3Enabled { get; set; }

    /// <summary>Read into this set, so its case-insensitive comparer stays.</summary>
    [JsonObjectCreationHandling(JsonObjectCreationHandling.Populate)]
    public HashSet<string> SelectedEntries { get; set; } = new(StringComparer.OrdinalIgnoreCase);
    /// <summary>True once the user's ticks have been saved; until then the Default flags apply.</summary>
    public bool CleanerSelectionInitialized { get; set; }
    [JsonIgnore]
    public bool HasSavedCleanerSelection => CleanerSelectionInitialized;

    public bool CleanHistoryEnabled { get; set; } = true;
    public List<CleanHistoryEntry> CleanHistory { get; set; } = new();

    public bool PostCleanEnabled { get; set; }
    public string PostCleanCommands { get; set; } = "";

    public bool GlobalExclusionsEnabled { get; set; } = true;
    public List<string> GlobalExclusions { get; set; } = new();

    public List<string> CookieDomainsToKeep { get; set; } = new();

    public string SchedulerFrequency { get; set; } = "Daily";
    public string SchedulerTime { get; set; } = "09:00";
    public bool SchedulerShutdownAfter { get; set; }

    public string AiEndpoint { get; set; } = "";
    public string AiApiKey { get; set; } = "";
    public string AiModel { get; set; } = "";

    /// <summary>
    /// The database files to load, in order: Winapp2.ini beside the exe, then Winapp3.ini when it
    /// is switched on and present.
    /// </summary>
    public List<string> ResolveDatabasePaths()
    {
        var paths = new List<string> { DatabaseUpdateService.Winapp2LocalPath };
        if (Winapp3Enabled && File.Exists(DatabaseUpdateService.Winapp3LocalPath))
            paths.Add(DatabaseUpdateService.Winapp3LocalPath);
        return paths;
    }

    public void Save() => SaveTo(SettingsPath);

    /// <summary>Writes these settings as the settings file holds them, for example to export them.</summary>
    public void SaveTo(string path)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(path)!);
        File.WriteAllText(path, JsonSerializer.Serialize(this, JsonOptions));
    }

    /// <summary>Reads the saved file again, as a restart would.</summary>
    public static void Reload() => Instance = Load(SettingsPath) ?? new AppSettings();

    /// <summary>
    /// Null when the file is missing, unreadable or holds no settings object: a JSON object that
    /// names none of the settings is none.
    /// </summary>
    public static AppSettings? Load(string path)
    {
        try
        {
            if (!File.Exists(path))
                return null;
            using var doc = JsonDocument.Parse(File.ReadAllText(path));
            // The names that the serializer reads, so ignored and static properties don't count.
            var known = JsonOptions.GetTypeInfo(typeof(AppSettings)).Properties;
            return doc.RootElement.EnumerateObject().Any(p => known.Any(k => k.Name == p.Name))
                ? doc.RootElement.Deserialize<AppSettings>(JsonOptions)
                : null;
        }
        catch
        {
            return null;
        }
    }
}
