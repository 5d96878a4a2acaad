using System.Linq;
using FluentCleaner.Models;

namespace FluentCleaner.Services;

/// <summary>
/// Decides whether the program an entry cleans is on this machine.
/// </summary>
public class DetectionService
{
    /// <summary>
    /// An entry without Detect or DetectFile keys is always installed; otherwise one existing
    /// registry key or one existing path (wildcards included) is enough.
    /// </summary>
    public bool IsInstalled(CleanerEntry entry)
    {
        if (entry.Detects.Count == 0 && entry.DetectFiles.Count == 0)
            return true;

        return entry.Detects.Any(KeyExists)
            || entry.DetectFiles.Any(path => CleaningService.ExpandPaths(path).Count > 0);
    }

    private static bool KeyExists(string keyPath)
    {
        using var key = CleaningService.OpenKey(keyPath, false);
        return key != null;
    }
}
