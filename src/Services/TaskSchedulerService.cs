using System;
using System.Diagnostics;

namespace FluentCleaner.Classic.Services;

public enum SchedulerFrequency { Daily, Weekly, Logon }

/// <summary>
/// Keeps one Windows scheduled task, named after the program, through schtasks.exe. The task
/// starts the program with /AUTO, the same clean as the command line's --clean.
/// </summary>
internal static class TaskSchedulerService
{
    private const string TaskName = "FluentCleaner Classic";

    public static bool Exists() => Run($"/Query /TN \"{TaskName}\"").Item1;

    public static (bool, string) Delete() => Run($"/Delete /TN \"{TaskName}\" /F");

    /// <summary>
    /// /F replaces an existing task, so this both creates and updates. The at-logon trigger takes
    /// no time.
    /// </summary>
    public static (bool, string) CreateOrUpdate(SchedulerFrequency frequency, TimeSpan time, bool shutdownAfter)
    {
        var schedule = frequency switch
        {
            SchedulerFrequency.Weekly => $"/SC WEEKLY /D MON /ST {time:hh\\:mm}",
            SchedulerFrequency.Logon => "/SC ONLOGON",
            _ => $"/SC DAILY /ST {time:hh\\:mm}",
        };
        // The quotes around the exe path are escaped inside the quoted /TR value. For example:
        // /TR "\"C:\Apps\FluentCleaner.Classic.exe\" /AUTO --shutdown"
        var exe = typeof(TaskSchedulerService).Assembly.Location;
        var command = $"\\\"{exe}\\\" /AUTO" + (shutdownAfter ? " --shutdown" : "");
        return Run($"/Create /F /TN \"{TaskName}\" /TR \"{command}\" {schedule}");
    }

    /// <summary>Whether schtasks succeeded, with its message; a failure to start it is the message.</summary>
    private static (bool, string) Run(string arguments)
    {
        try
        {
            var psi = new ProcessStartInfo("schtasks.exe", arguments)
            {
                UseShellExecute = false,
                CreateNoWindow = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            using var proc = Process.Start(psi);
            var output = proc.StandardOutput.ReadToEnd() + proc.StandardError.ReadToEnd();
            proc.WaitForExit();
            return (proc.ExitCode == 0, output.Trim());
        }
        catch (Exception ex)
        {
            return (false, ex.Message);
        }
    }
}
