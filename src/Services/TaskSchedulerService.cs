// STAGING: smallest declaration that compiles; the scheduler issue fills it.
using System;

namespace FluentCleaner.Classic.Services;

public enum SchedulerFrequency { Daily, Weekly, Logon }

internal static class TaskSchedulerService
{
    public static bool Exists() => false;
    public static (bool, string) Delete() => (false, "");
    public static (bool, string) CreateOrUpdate(SchedulerFrequency frequency, TimeSpan time, bool shutdownAfter) => (false, "");
}
