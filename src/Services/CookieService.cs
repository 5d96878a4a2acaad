// STAGING: smallest declaration that compiles; the cookies issue fills it.
using System.Collections.Generic;

namespace FluentCleaner.Classic.Services;

internal static class CookieService
{
    internal sealed class ScanResult
    {
        public List<string> Domains { get; } = new();
        public int StoresFound { get; set; }
        public int StoresUnavailable { get; set; }
    }

    public static string NormalizeDomain(string domain) => domain.Trim().ToLowerInvariant().TrimStart('.');
    public static ScanResult ScanDomains() => new();
    public static int DeleteDomains(string[] domains) => 0;
}
