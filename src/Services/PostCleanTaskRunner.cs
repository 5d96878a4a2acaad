/*
 * Runs each line of the post-clean command setting through cmd.exe, one after another, when the
 * feature is enabled.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using FluentCleaner.Services;

namespace FluentCleaner.Classic.Services;

/// <summary>
/// Runs the user's configured post-clean commands, one per line, waiting up to
/// ten seconds for each.
/// </summary>
internal static class PostCleanTaskRunner
{
    public static async Task RunAsync()
    {
        var settings = AppSettings.Instance;
        if (!settings.PostCleanEnabled || string.IsNullOrWhiteSpace(settings.PostCleanCommands))
            return;

        // Splitting on both CR and LF with empty entries removed handles CRLF endings;
        // whitespace-only lines are kept.
        var commands = settings.PostCleanCommands.Split(
            new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);

        foreach (var raw in commands)
        {
            try
            {
                var psi = new ProcessStartInfo("cmd.exe", "/c " + raw)
                {
                    UseShellExecute = false,
                    CreateNoWindow = true,
                };
                using var proc = Process.Start(psi);
                if (proc != null)
                    await Task.Run(() => proc.WaitForExit(10_000));
            }
            catch
            {
            }
        }
    }
}
