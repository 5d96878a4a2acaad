/*
 * Tests the cookie settings page and cookie cleaning against SQLite stores written into the real
 * roaming AppData folder: a store at the Opera path with the Chromium table layout, a Firefox
 * store, and an Opera GX file that is not a database. MakeStores deletes both browser folders
 * first, so each test starts from exactly these stores. The page is driven through its private
 * handlers and fields by Ui.Click and Ui.Field, and background refresh or delete work is awaited
 * by polling with Ui.WaitFor. File dialogs are answered by a WinForms timer that finds the modal
 * dialog, types the path and presses its accept button.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using FluentCleaner.Classic.Services;
using FluentCleaner.Classic.Views;
using FluentCleaner.Classic.Views.Settings;
using FluentCleaner.Services;
using Microsoft.Data.Sqlite;
using Xunit;

namespace FluentCleaner.Classic.Tests;

[Collection("UI")]
public class CookieTests
{
    private static readonly string Roaming = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
    private static readonly string Opera = Path.Combine(Roaming, "Opera Software", "Opera Stable", "Network", "Cookies");
    private static readonly string Firefox = Path.Combine(Roaming, "Mozilla", "Firefox", "Profiles", "p1", "cookies.sqlite");

    /// <summary>An Opera (Chromium) and a Firefox store, and an Opera GX store that is no database.</summary>
    private static void MakeStores()
    {
        Ui.ResetSettings();
        foreach (string browser in new[] { "Opera Software", "Mozilla" })
            if (Directory.Exists(Path.Combine(Roaming, browser))) Directory.Delete(Path.Combine(Roaming, browser), true);
        // example.com appears with and without a leading dot and mail.example.com as a separate
        // host, so the page must trim dots and list example.com once.
        Store(Opera, "CREATE TABLE cookies(host_key TEXT NOT NULL, name TEXT NOT NULL)", "cookies", "host_key",
            ".example.com", "example.com", "mail.example.com", ".ads.net");
        // These hosts differ in case from the Opera ones, and the page is expected to list them in
        // lower case.
        Store(Firefox, "CREATE TABLE moz_cookies(id INTEGER PRIMARY KEY, name TEXT, host TEXT)", "moz_cookies", "host",
            ".Shop.org", ".Example.COM");
        // A plain text file where a store is looked for, so the scan has to cope with a file it
        // cannot open as a database.
        string broken = Path.Combine(Roaming, "Opera Software", "Opera GX Stable", "Cookies");
        Directory.CreateDirectory(Path.GetDirectoryName(broken));
        File.WriteAllText(broken, "not a database");
    }

    private static void Store(string path, string create, string table, string column, params string[] hosts)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        Sql(path, create);
        // Each host becomes one row with the cookie name c.
        foreach (string host in hosts) Sql(path, $"INSERT INTO {table}({column}, name) VALUES ('{host}', 'c')");
    }

    private static List<string> Sql(string path, string sql)
    {
        // Pooling=False releases the file when the connection is disposed, so the code under test
        // can later rewrite or delete the store.
        using var connection = new SqliteConnection($"Data Source={path};Pooling=False");
        connection.Open();
        using var command = connection.CreateCommand();
        command.CommandText = sql;
        using var reader = command.ExecuteReader();
        var rows = new List<string>();
        while (reader.Read()) rows.Add(reader.GetString(0));
        return rows;
    }

    /// <summary>Shows the view in a window, as ListView selections need one under Mono.</summary>
    private static T Shown<T>(T view) where T : Control
    {
        new Form { Controls = { view } }.Show();
        return view;
    }

    // Waits on the test's thread, as EngineTests does.
    private static T Run<T>(System.Threading.Tasks.Task<T> task) => task.GetAwaiter().GetResult();

    private static string[] Items(ListView list) => list.Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();

    private static CookiesSettingsView Refreshed()
    {
        var page = Shown(new CookiesSettingsView());
        Ui.Click(page, "BtnRefresh_Click");
        // Refresh disables its button while it runs, so an enabled button together with listed
        // rows means the scan has finished.
        Assert.True(Ui.WaitFor(() => Ui.Field<Button>(page, "btnRefresh").Enabled && Items(Ui.Field<ListView>(page, "lvAvailable")).Length > 0));
        return page;
    }

    [Fact]
    public void RefreshListsDomainsAndCountsTheStoreThatIsNoDatabase()
    {
        MakeStores();
        var page = Refreshed();
        Assert.Equal(new[] { "ads.net", "example.com", "mail.example.com", "shop.org" }, Items(Ui.Field<ListView>(page, "lvAvailable")));
        // The status is compared with Cookies_StatusUnavailable formatted with 4, 3 and 1, where
        // the 4 matches the four listed domains.
        Assert.Equal(Loc.Format("Cookies_StatusUnavailable", 4, 3, 1), Ui.Field<Label>(page, "lblStatus").Text);
    }

    [Fact]
    public void KeepRemoveSearchAndTheKeepListComesBackAfterARestart()
    {
        MakeStores();
        var options = Shown(new OptionsView());
        Ui.Click(options, "NavCookies_Click");
        var page = Ui.Field<CookiesSettingsView>(options, "_cookies");
        var available = Ui.Field<ListView>(page, "lvAvailable");
        var kept = Ui.Field<ListView>(page, "lvKept");
        // Opening the Cookies page fills the available list by itself, which the wait confirms
        // with four domains.
        Assert.True(Ui.WaitFor(() => available.Items.Count == 4));
        // The Keep button, a double-click and the context menu each move the first available row,
        // in turn ads.net, example.com and mail.example.com, into the keep list.
        available.Items[0].Selected = true;
        Ui.Click(page, "BtnKeep_Click");
        available.Items[0].Selected = true;
        Ui.Click(page, "LvAvailable_DoubleClick");
        available.Items[0].Selected = true;
        Ui.Field<ToolStripMenuItem>(page, "miKeep").PerformClick();
        Assert.Equal(new[] { "ads.net", "example.com", "mail.example.com" }, Items(kept));
        // Remove and a double-click take back ads.net and then example.com, leaving only
        // mail.example.com kept.
        kept.Items[0].Selected = true;
        Ui.Click(page, "BtnRemove_Click");
        kept.Items[0].Selected = true;
        Ui.Click(page, "LvKept_DoubleClick");
        Assert.Equal(new[] { "mail.example.com" }, Items(kept));
        // EXA finds example.com but not mail.example.com, which is kept and so absent from the
        // available list; the search ignores case.
        Ui.Field<TextBox>(page, "txtSearchAvailable").Text = "EXA";
        Assert.Equal(new[] { "example.com" }, Items(available));
        Ui.Field<TextBox>(page, "txtSearchKept").Text = "zzz";
        Assert.Empty(Items(kept));

        // After the page switch, a settings reload and a new OptionsView must still show the kept
        // domain, so it has to be saved by then.
        Ui.Click(options, "NavExclusions_Click");
        AppSettings.Reload();
        options = new OptionsView();
        Ui.Click(options, "NavCookies_Click");
        Assert.Equal(new[] { "mail.example.com" }, Items(Ui.Field<ListView>(Ui.Field<CookiesSettingsView>(options, "_cookies"), "lvKept")));
    }

    [Fact]
    public void DeleteRemovesTheDomainsCookiesFromEveryStoreAndSelectsTheNextRow()
    {
        MakeStores();
        var page = Refreshed();
        var available = Ui.Field<ListView>(page, "lvAvailable");
        // Selects example.com, the second row.
        available.Items[1].Selected = true;
        Ui.Click(page, "DeleteSelected_Click");
        var status = Ui.Field<Label>(page, "lblStatus");
        Assert.True(Ui.WaitFor(() => status.Text == Loc.Format("Cookies_DeleteUnavailable", 1)));
        Assert.Equal(new[] { "ads.net", "mail.example.com", "shop.org" }, Items(available));
        // After the delete, the row that took the deleted row's place is selected.
        Assert.Equal("mail.example.com", available.SelectedItems[0].Text);
        // Both example.com rows in Opera and .Example.COM in Firefox are gone, so matching ignores
        // the leading dot and case, while the subdomain mail.example.com keeps its cookie.
        Assert.Equal(new[] { "mail.example.com", ".ads.net" }, Sql(Opera, "SELECT host_key FROM cookies"));
        Assert.Equal(new[] { ".Shop.org" }, Sql(Firefox, "SELECT host FROM moz_cookies"));
    }

    [Fact]
    public void ImportSkipsCommentsAndBlankLinesAndExportWritesTheKeepList()
    {
        MakeStores();
        var page = new CookiesSettingsView();
        string file = Path.GetTempFileName();
        // A # comment, a blank line, a ; comment, a bracketed header and a padded, double-dotted,
        // upper-case host; only ads.net and example.com come out, the padded host having become a
        // duplicate of example.com.
        File.WriteAllLines(file, new[] { "# mine", "", "; old", "[list]", "  ..Example.COM ", "ads.net", "example.com" });
        // The dialog helper is started before the click, because the dialog blocks the click until
        // it is answered.
        using (AnswerFileDialog(file)) Ui.Click(page, "Import_Click");
        Assert.Equal(new[] { "ads.net", "example.com" }, Items(Ui.Field<ListView>(page, "lvKept")));

        string export = file + ".txt";
        using (AnswerFileDialog(export)) Ui.Click(page, "Export_Click");
        Assert.Equal(new[] { "ads.net", "example.com" }, File.ReadAllLines(export));
    }

    [Fact]
    public void CleaningACookieEntryKeepsTheKeptDomainsCookiesOrWithoutAKeepListDeletesTheStore()
    {
        MakeStores();
        // Loads the real winapp2 database and takes its Firefox cookies entry, so this test needs
        // that file to be present.
        var entry = Run(new Winapp2Parser().ParseFileAsync(DatabaseUpdateService.Winapp2LocalPath)).Single(e => e.Name == "Mozilla Firefox Cookies");
        var service = new CleaningService();
        // With shop.org kept, only the .Shop.org row is left; with an empty keep list the whole
        // cookies.sqlite file is deleted.
        AppSettings.Instance.CookieDomainsToKeep = new() { "shop.org" };
        Run(service.CleanAsync(Run(service.AnalyzeAsync(entry, null, default)), null, default));
        Assert.Equal(new[] { ".Shop.org" }, Sql(Firefox, "SELECT host FROM moz_cookies"));

        AppSettings.Instance.CookieDomainsToKeep.Clear();
        Run(service.CleanAsync(Run(service.AnalyzeAsync(entry, null, default)), null, default));
        Assert.False(File.Exists(Firefox));
    }

    /// <summary>Types the path into the file dialog that opens next and presses its Open or Save button.</summary>
    private static IDisposable AnswerFileDialog(string path)
    {
        // A WinForms timer ticks on the UI thread, so it still fires inside the modal dialog's
        // message loop while the click is blocked.
        var timer = new Timer { Interval = 50 };
        timer.Tick += (_, _) =>
        {
            // The first open modal form with an accept button is taken as the dialog; until one
            // appears, each tick does nothing.
            var form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal && f.AcceptButton != null);
            if (form == null) return;
            timer.Stop();
            // The file name box is the editable drop-down combo; its text is set and then the
            // accept button is pressed.
            Controls(form).OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
            ((Button)form.AcceptButton).PerformClick();
        };
        timer.Start();
        // Returned so that the using block disposes the timer once the click has returned.
        return timer;
    }

    /// <summary>
    /// Walks every nested control depth-first, each parent before its children.
    /// </summary>
    private static IEnumerable<Control> Controls(Control control) =>
        control.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Controls(c)));
}
