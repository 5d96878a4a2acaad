/*
 * Checks the Basic settings page: the language choice with its restart prompt, the database update
 * and the Winapp3 switch. A restart is played by calling AppSettings.Reload and then building a
 * new page or a new MainForm. The update test serves two small ini files from a temp folder
 * through a Python server on port 443. The host-down test starts no server, so the update fails.
 * Every test restores the files it changed in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using FluentCleaner.Classic.Services;
using FluentCleaner.Classic.Views.Settings;
using FluentCleaner.Models;
using FluentCleaner.Services;
using Xunit;

namespace FluentCleaner.Classic.Tests;

[Collection("UI")]
public class BasicSettingsTests
{
    /// <summary>
    /// These are the local database paths that the update writes and the main window reads.
    /// </summary>
    private static readonly string Winapp2 = DatabaseUpdateService.Winapp2LocalPath, Winapp3 = DatabaseUpdateService.Winapp3LocalPath;

    [Fact]
    public void PickingAnotherLanguagePromptsRestartThenShowsThatFile()
    {
        Ui.ResetSettings();
        var file = Path.Combine(AppContext.BaseDirectory, "Localization", "xx.json");
        // The two _Meta_ keys supply the name listed in the combo and the translator line; only
        // one page string is translated, to check that it gets used.
        File.WriteAllText(file, "{\"_Meta_LanguageDisplayName\":\"Xx\",\"_Meta_TranslatorName\":\"Ann\",\"BasicSettings_GrpLanguage\":\"Sprache\"}");
        var (culture, uiCulture) = (CultureInfo.CurrentCulture, CultureInfo.CurrentUICulture);
        try
        {
            var page = new BasicSettingsView();
            var combo = Ui.Field<ComboBox>(page, "cboLanguage");
            Assert.Equal(Loc.Get("BasicSettings_LangSystem"), combo.Text);
            Assert.False(Ui.Field<LinkLabel>(page, "lnkTranslator").Visible);
            var seen = new List<string>();
            // Answering No declines the immediate restart, yet the language choice is still saved,
            // as the Reload below shows.
            using (Ui.AnswerDialogs(seen, DialogResult.No))
                combo.SelectedItem = "Xx";
            Assert.Contains(Loc.Get("Common_RestartMessage"), Assert.Single(seen));

            // The restart: settings read again, Program's Loc.Init, a new page.
            AppSettings.Reload();
            Assert.Equal("xx", AppSettings.Instance.Language);
            // Loc.Init is called as Program calls it at start, with the saved language.
            Loc.Init(AppSettings.Instance.Language);
            page = new BasicSettingsView();
            Assert.Equal("Xx", Ui.Field<ComboBox>(page, "cboLanguage").Text);
            Assert.Equal("Sprache", Ui.Field<GroupBox>(page, "grpLanguage").Text);
            var translator = Ui.Field<LinkLabel>(page, "lnkTranslator");
            Assert.True(translator.Visible);
            Assert.Equal(Loc.Format("BasicSettings_TranslatedBy", "Ann"), translator.Text);
            // Without a website the line is no link.
            Assert.Equal(0, translator.LinkArea.Length);
        }
        finally
        {
            File.Delete(file);
            // Restores the English strings and the cultures captured before the test, so later
            // tests in the collection start from the same state.
            Loc.Init("en");
            (CultureInfo.CurrentCulture, CultureInfo.CurrentUICulture) = (culture, uiCulture);
        }
    }

    [Fact]
    public void UpdateFromTheStandInWritesBothFilesShowsTheCountAndPromptsRestart()
    {
        Ui.ResetSettings();
        var original = File.ReadAllText(Winapp2);
        var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
        string two = "[Served Two *]\nSection=Windows\n", three = "[Served Three *]\n";
        File.WriteAllText(Path.Combine(folder, "Winapp2.ini"), two);
        File.WriteAllText(Path.Combine(folder, "Winapp3.ini"), three);
        using var server = StartServer(folder);
        try
        {
            var page = new BasicSettingsView();
            // With Winapp3 ticked, the update fetches both files.
            Ui.Field<CheckBox>(page, "chkWinapp3").Checked = true;
            var seen = new List<string>();
            using (Ui.AnswerDialogs(seen, DialogResult.No))
            {
                Ui.Click(page, "BtnUpdate_Click");
                // The restart prompt is the last step of the update, so the test waits up to 40
                // seconds for it.
                Assert.True(Ui.WaitFor(() => seen.Count > 0, 40000));
            }
            // The count is the bytes written: 31 for the Winapp2 text plus 17 for Winapp3, so 48.
            Assert.Equal(Loc.Format("BasicSettings_UpdateDone", (long)(two.Length + three.Length)), Ui.Field<Label>(page, "lblUpdateStatus").Text);
            Assert.Contains(Loc.Get("Common_RestartMessage"), seen[0]);
            Assert.Equal(two, File.ReadAllText(Winapp2));
            Assert.Equal(three, File.ReadAllText(Winapp3));
            // Saved before the prompt, so the new instance lists the entries of both new files.
            Assert.Subset(new HashSet<string> { "Served Two", "Served Three" }, ListedAfterRestart());
        }
        finally
        {
            // Killing the server and restoring the original Winapp2 keep this test from changing
            // the database that other tests read.
            server.Kill();
            File.WriteAllText(Winapp2, original);
            File.Delete(Winapp3);
            Directory.Delete(folder, true);
        }
    }

    [Fact]
    public void Winapp3SwitchShowsOrHidesItsEntriesAfterRestart()
    {
        Ui.ResetSettings();
        File.WriteAllText(Winapp3, "[Third *]\nSection=Windows\n");
        try
        {
            var page = new BasicSettingsView();
            foreach (var on in new[] { true, false })
            {
                Ui.Field<CheckBox>(page, "chkWinapp3").Checked = on;
                // page.Save writes the checkbox into AppSettings.Instance, and
                // AppSettings.Instance.Save writes it to disk, which the Reload in
                // ListedAfterRestart reads.
                page.Save();
                AppSettings.Instance.Save();
                Assert.Equal(on, ListedAfterRestart().Contains("Third"));
            }
        }
        finally
        {
            File.Delete(Winapp3);
        }
    }

    [Fact]
    public void UpdateWithTheHostDownShowsTheErrorKeepsTheFilesAndTheButton()
    {
        Ui.ResetSettings();
        var before = File.ReadAllText(Winapp2);
        var page = new BasicSettingsView();
        var status = Ui.Field<Label>(page, "lblUpdateStatus");
        var failed = Loc.Format("BasicSettings_UpdateFailed", "");
        var seen = new List<string>();
        using (Ui.AnswerDialogs(seen, DialogResult.No))
        {
            Ui.Click(page, "BtnUpdate_Click");
            // With no server running, the status shows the failure text; the check is on its
            // prefix because the error message follows it.
            Assert.True(Ui.WaitFor(() => status.Text.StartsWith(failed), 40000));
            // A short wait gives any restart prompt time to appear, so that Assert.Empty below can
            // fail on it.
            Ui.WaitFor(() => seen.Count > 0, 500);
        }
        // The status must be longer than the bare prefix, so an actual error message was added.
        Assert.True(status.Text.Length > failed.Length);
        Assert.Empty(seen);
        Assert.True(Ui.Field<Button>(page, "btnUpdate").Enabled);
        // A failed update leaves Winapp2 as it was and creates no Winapp3.
        Assert.Equal(before, File.ReadAllText(Winapp2));
        Assert.False(File.Exists(Winapp3));
    }

    /// <summary>Reads the settings again and starts the main window, as a restart does.</summary>
    private static HashSet<string> ListedAfterRestart()
    {
        AppSettings.Reload();
        using var form = new MainForm();
        form.Show();
        // The summary text starts with "Ready:" once the entries have loaded, so _allEntries is
        // complete only after that.
        Assert.True(Ui.WaitFor(() => Ui.Field<TextBox>(form.Cleaner, "lblSummaryText").Text.StartsWith("Ready:")));
        var names = new HashSet<string>(Ui.Field<List<CleanerEntry>>(form.Cleaner, "_allEntries").Select(e => e.Name));
        form.Close();
        return names;
    }

    /// <summary>Starts stubs/database-server.py on port 443 and waits until it serves.</summary>
    private static Process StartServer(string folder)
    {
        var root = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(root, "stubs", "database-server.py"))) root = Path.GetDirectoryName(root.TrimEnd('/'))!;
        var process = Process.Start(new ProcessStartInfo("python3", $"\"{Path.Combine(root, "stubs", "database-server.py")}\" \"{folder}\"")
            { UseShellExecute = false, RedirectStandardOutput = true })!;
        // The server prints "serving" once it is listening, so the update cannot start too early.
        Assert.Equal("serving", process.StandardOutput.ReadLine());
        return process;
    }
}
