/*
 * Persists a supporter record as JSON, preferring the app folder and falling back to the user's
 * roaming app-data folder. The record is loaded once on first use into Current, and a save
 * replaces Current only after a write succeeds. Banner dismissal is kept only in memory for the
 * session.
 */
using System;
using System.IO;
using System.Text.Json;

namespace FluentCleaner.Classic.Services;

internal sealed class SupporterInfo
{
    public string SupporterName { get; set; } = "";

    public bool AcknowledgedByUser { get; set; }
}

internal static class SupporterService
{
    private static readonly string LocalPath = Path.Combine(
        AppContext.BaseDirectory, "supporter.json");
    private static readonly string RoamingPath = Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
        "FluentCleaner",
        "supporter.json");

    public static SupporterInfo? Current { get; private set; } = Load();
    public static bool IsSupporter => Current != null;
    public static bool DismissedForSession { get; private set; }
    public static bool CanShowBanner => !IsSupporter && !DismissedForSession;

    public static bool TryCreate(string name)
    {
        return TrySave(new SupporterInfo
        {
            SupporterName = name?.Trim() ?? "",
            AcknowledgedByUser = true,
        });
    }

    public static bool TryUpdateName(string name)
    {
        if (Current == null) return false;
        // Keeps the stored acknowledgement flag and changes only the name; returns false when no
        // record is loaded.
        return TrySave(new SupporterInfo
        {
            SupporterName = name?.Trim() ?? "",
            AcknowledgedByUser = Current.AcknowledgedByUser,
        });
    }

    private static bool TrySave(SupporterInfo info)
    {
        string json = JsonSerializer.Serialize(info, new JsonSerializerOptions
        {
            WriteIndented = true,
        });

        // Roaming is written only when the app-folder write fails; if both fail, Current stays
        // unchanged and false is returned.
        if (!TryWrite(LocalPath, json) && !TryWrite(RoamingPath, json))
            return false;

        Current = info;
        return true;
    }

    public static void DismissForSession()
    {
        DismissedForSession = true;
    }

    /// <summary>
    /// The app folder is checked first; a file that is missing, unreadable or not acknowledged is
    /// skipped, so the roaming copy is tried next.
    /// </summary>
    private static SupporterInfo? Load()
    {
        foreach (var path in new[] { LocalPath, RoamingPath })
        {
            try
            {
                if (!File.Exists(path)) continue;
                var info = JsonSerializer.Deserialize<SupporterInfo>(File.ReadAllText(path));
                if (info?.AcknowledgedByUser == true) return info;
            }
            catch
            {
            }
        }

        return null;
    }

    private static bool TryWrite(string path, string json)
    {
        try
        {
            // Creates the FluentCleaner folder under roaming app data on first save.
            Directory.CreateDirectory(Path.GetDirectoryName(path)!);
            File.WriteAllText(path, json);
            return true;
        }
        catch
        {
            return false;
        }
    }
}
