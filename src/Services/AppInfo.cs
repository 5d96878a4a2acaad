namespace FluentCleaner.Classic.Services;

internal static class AppInfo
{
    /// <summary>The assembly's version, for example "1.0.0".</summary>
    public static string VersionString => typeof(AppInfo).Assembly.GetName().Version?.ToString(3) ?? "0.0.0";
}
