using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FluentCleaner.Services;
using Microsoft.Data.Sqlite;

namespace FluentCleaner.Classic.Services;

/// <summary>
/// Reads and deletes cookies in the cookie stores (SQLite databases) of the browsers that
/// CleanGuardService lists, and keeps the keep list's cookies when cleaning deletes a store.
/// </summary>
internal static class CookieService
{
    internal sealed class ScanResult
    {
        public List<string> Domains { get; } = new();
        public int StoresFound { get; set; }
        public int StoresUnavailable { get; set; }
    }

    private static readonly string[] ChromiumStores = [Path.Combine("Network", "Cookies"), "Cookies"];

    // The folders of the database's browser entries. A store lies in the folder itself (Opera's
    // profile) or in one of its profile folders.
    private static readonly (Environment.SpecialFolder Root, string Folder, string[] Stores, string Table, string Column)[] Browsers =
    [
        (Environment.SpecialFolder.LocalApplicationData, Path.Combine("Google", "Chrome", "User Data"), ChromiumStores, "cookies", "host_key"),
        (Environment.SpecialFolder.LocalApplicationData, Path.Combine("Microsoft", "Edge", "User Data"), ChromiumStores, "cookies", "host_key"),
        (Environment.SpecialFolder.LocalApplicationData, Path.Combine("BraveSoftware", "Brave-Browser", "User Data"), ChromiumStores, "cookies", "host_key"),
        (Environment.SpecialFolder.LocalApplicationData, Path.Combine("Vivaldi", "User Data"), ChromiumStores, "cookies", "host_key"),
        (Environment.SpecialFolder.ApplicationData, Path.Combine("Opera Software", "Opera Stable"), ChromiumStores, "cookies", "host_key"),
        (Environment.SpecialFolder.ApplicationData, Path.Combine("Opera Software", "Opera GX Stable"), ChromiumStores, "cookies", "host_key"),
        (Environment.SpecialFolder.ApplicationData, Path.Combine("Mozilla", "Firefox", "Profiles"), ["cookies.sqlite"], "moz_cookies", "host"),
    ];

    private record struct Store(string Path, string Table, string Column);

    /// <summary>Trimmed, lower case, without leading dots; empty means "not a domain".</summary>
    public static string NormalizeDomain(string domain) => domain.Trim().ToLowerInvariant().TrimStart('.');

    /// <summary>The distinct domains of every store that can be read.</summary>
    public static ScanResult ScanDomains()
    {
        var result = new ScanResult();
        var domains = new HashSet<string>();
        foreach (var store in FindStores())
        {
            result.StoresFound++;
            try { domains.UnionWith(ReadDomains(store)); }
            catch (SqliteException) { result.StoresUnavailable++; }
        }
        result.Domains.AddRange(domains);
        return result;
    }

    /// <summary>Deletes the domains' cookies from every store; returns the stores it could not change.</summary>
    public static int DeleteDomains(string[] domains)
    {
        int unavailable = 0;
        foreach (var store in FindStores())
        {
            try { Delete(store, domains); }
            catch (SqliteException) { unavailable++; }
        }
        return unavailable;
    }

    /// <summary>
    /// Called for a file that cleaning is about to delete. When the file is a browser's cookie
    /// store and the keep list is not empty, deletes the other domains' cookies from it instead
    /// and returns true: the file must stay. Otherwise returns false and the file goes.
    /// </summary>
    public static bool KeepCookies(string path)
    {
        var kept = new HashSet<string>(AppSettings.Instance.CookieDomainsToKeep.Select(NormalizeDomain));
        kept.Remove("");
        // Cleaning calls this for every file it deletes: only a file named as a store is looked
        // up among the stores.
        string name = Path.GetFileName(path);
        if (kept.Count == 0 || !Browsers.Any(b => b.Stores.Any(s => Path.GetFileName(s).Equals(name, StringComparison.OrdinalIgnoreCase))))
            return false;
        string fullPath = Path.GetFullPath(path);
        var store = FindStores().FirstOrDefault(s => string.Equals(Path.GetFullPath(s.Path), fullPath, StringComparison.OrdinalIgnoreCase));
        if (store.Path == null) return false;
        // A store that cannot be changed stays whole, so the kept cookies are not lost with it.
        try { Delete(store, ReadDomains(store).Where(domain => !kept.Contains(domain))); }
        catch (SqliteException) { }
        return true;
    }

    private static IEnumerable<Store> FindStores() => Browsers
        .SelectMany(browser =>
        {
            string folder = Path.Combine(Environment.GetFolderPath(browser.Root), browser.Folder);
            return (Directory.Exists(folder) ? Directory.GetDirectories(folder).Prepend(folder) : [])
                .SelectMany(profile => browser.Stores.Select(name =>
                    new Store(Path.Combine(profile, name), browser.Table, browser.Column)));
        })
        .Where(store => File.Exists(store.Path))
        // Opera's Network folder, taken as a profile, finds the store of Opera's own folder again.
        .Distinct();

    private static HashSet<string> ReadDomains(Store store)
    {
        using var connection = Open(store);
        using var command = connection.CreateCommand();
        command.CommandText = $"SELECT DISTINCT {store.Column} FROM {store.Table}";
        using var reader = command.ExecuteReader();
        var domains = new HashSet<string>();
        while (reader.Read())
        {
            string domain = NormalizeDomain(reader.GetString(0));
            if (domain.Length > 0) domains.Add(domain);
        }
        return domains;
    }

    private static void Delete(Store store, IEnumerable<string> domains)
    {
        using var connection = Open(store);
        using var transaction = connection.BeginTransaction();
        using var command = connection.CreateCommand();
        // A domain's cookies are stored under the host itself and under its dotted form, in any
        // case: the host is normalized as NormalizeDomain does.
        command.CommandText = $"DELETE FROM {store.Table} WHERE ltrim(lower(trim({store.Column})), '.') = $domain";
        var parameter = command.Parameters.Add("$domain", SqliteType.Text);
        foreach (string domain in domains)
        {
            parameter.Value = domain;
            command.ExecuteNonQuery();
        }
        transaction.Commit();
    }

    private static SqliteConnection Open(Store store)
    {
        // No pooling, so no handle stays open on a store that cleaning may delete next; a store
        // that a running browser locks fails after a second instead of the default thirty.
        var connection = new SqliteConnection(new SqliteConnectionStringBuilder
        {
            DataSource = store.Path, Mode = SqliteOpenMode.ReadWrite, Pooling = false, DefaultTimeout = 1,
        }.ToString());
        connection.Open();
        return connection;
    }
}
