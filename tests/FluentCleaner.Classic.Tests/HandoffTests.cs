/*
 * Tests handing a JSON list of entry names to the main window, from the Handoff settings page and
 * from a file given to MainForm's constructor. The constructor writes the three entries into
 * Custom.ini over one temp folder and saves the selection, and Dispose deletes Custom.ini and the
 * folder. Message boxes are answered through Ui.AnswerDialogs, which collects their texts in _seen
 * so tests can check what was shown. Ticked reads the checked tree nodes and Analyzed the summary
 * rows, both from the cleaner view's private fields.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using FluentCleaner.Classic.Services;
using FluentCleaner.Classic.Views.Settings;
using FluentCleaner.Models;
using FluentCleaner.Services;
using Xunit;

namespace FluentCleaner.Classic.Tests;

/// <summary>
/// Selection files from the Handoff page and /FROMCRAPCHECK, on custom entries made for the test:
/// Handoff A and B installed, Handoff Missing not; the saved selection is B alone.
/// </summary>
[Collection("UI")]
public class HandoffTests : IDisposable
{
    private readonly string _dir = Path.Combine(Path.GetTempPath(), "handoff-" + Guid.NewGuid().ToString("N"));
    private readonly string _custom = Path.Combine(AppSettings.SettingsFolder, "Custom.ini");
    private readonly List<string> _seen = new();

    public HandoffTests()
    {
        Ui.ResetSettings();
        Directory.CreateDirectory(_dir);
        Directory.CreateDirectory(AppSettings.SettingsFolder);
        File.WriteAllText(Path.Combine(_dir, "a.tmp"), "12345");
        File.WriteAllText(_custom, string.Join("\n", new[] { "A", "B", "Missing" }.Select(name =>
            $"[Handoff {name} *]\nLangSecRef=3021\nDetectFile={(name == "Missing" ? _dir + "/none" : _dir)}\nFileKey1={_dir}|*.tmp\n")));
        AppSettings.Instance.SelectedEntries = new HashSet<string> { "Handoff B" };
        AppSettings.Instance.CleanerSelectionInitialized = true;
        AppSettings.Instance.Save();
    }

    public void Dispose()
    {
        File.Delete(_custom);
        Directory.Delete(_dir, true);
    }

    private string Selection(string json)
    {
        var path = Path.Combine(_dir, "selection.json");
        File.WriteAllText(path, json);
        return path;
    }

    private static MainForm Start(string? handoffFile = null)
    {
        var form = new MainForm(handoffFile);
        form.Show();
        // A ticked entry appears only once the entries have loaded, so later steps start from a
        // loaded tree.
        Assert.True(Ui.WaitFor(() => Ticked(form).Length > 0));
        return form;
    }

    private static string[] Ticked(MainForm form) =>
        Ui.Field<Dictionary<TreeNode, CleanerEntry>>(form.Cleaner, "_entryNodes")
            .Where(pair => pair.Key.Checked).Select(pair => pair.Value.Name).OrderBy(name => name).ToArray();

    // The summary rows once no analysis runs.
    private static string[] Analyzed(MainForm form) => Ui.Field<object>(form.Cleaner, "_cts") != null ? Array.Empty<string>() :
        Ui.Field<ListView>(form.Cleaner, "lvSummary").Items.Cast<ListViewItem>().Select(item => item.Text).OrderBy(name => name).ToArray();

    private void Run(MainForm form, string path)
    {
        using (Ui.AnswerDialogs(_seen, DialogResult.OK))
        {
            // The handoff is started and waited for inside the dialog scope, so any message box it
            // raises is answered and recorded.
            var run = form.RunHandoffAsync(path);
            Assert.True(Ui.WaitFor(() => run.IsCompleted));
        }
    }

    [Fact]
    public void HandoffPageButtonAnalyzesExactlyTheNamedEntriesAndKeepsTheSavedSelection()
    {
        var form = Start();
        Ui.Click(form, "NavOptions_Click");
        using (Ui.AnswerDialogs(_seen, DialogResult.OK))
        {
            // Calls the page's HandoffFileSelected callback with the file, as picking it would;
            // the lower-case name shows that names match regardless of case.
            Ui.Field<Action<string>>(Ui.Field<HandoffSettingsView>(form.Options, "_handoff"), "HandoffFileSelected")(Selection("[\"handoff a\"]"));
            Assert.True(Ui.WaitFor(() => Analyzed(form).SequenceEqual(new[] { "Handoff A" })));
        }

        // The handoff switches to the cleaner view and ticks only A, yet after a reload and a new
        // window B is ticked, so the handoff selection was not saved.
        Assert.True(form.Cleaner.Visible);
        Assert.Equal(new[] { "Handoff A" }, Ticked(form));
        Assert.Empty(_seen);
        form.Close();
        AppSettings.Reload();
        using var again = Start();
        Assert.Equal(new[] { "Handoff B" }, Ticked(again));
    }

    [Fact]
    public void CommandLineFileIsAnalyzedOnceTheEntriesHaveLoaded()
    {
        using var form = Start(Selection("[\"Handoff A\", \"Handoff B\"]"));
        // The file passed to the constructor waits until the entries have loaded, then both named
        // entries are ticked and analyzed.
        Assert.True(Ui.WaitFor(() => Analyzed(form).SequenceEqual(new[] { "Handoff A", "Handoff B" })));
        Assert.Equal(new[] { "Handoff A", "Handoff B" }, Ticked(form));
    }

    [Fact]
    public void UnknownAndNotInstalledNamesAreListedAsSkipped()
    {
        using var form = Start();
        Run(form, Selection("[\"Handoff A\", \"Handoff Missing\", \"Nope\"]"));

        // Both skipped names go into one message, joined by a newline, and A is still analyzed.
        Assert.Contains(Loc.Format("Handoff_Skipped", "Handoff Missing" + Environment.NewLine + "Nope"), _seen.Single());
        Assert.Equal(new[] { "Handoff A" }, Ticked(form));
    }

    [Theory]
    [InlineData("{\"names\": [\"Handoff A\"]}")]
    [InlineData("[\"Handoff A\", null]")]
    [InlineData(null)]
    public void FileThatIsNoArrayOfNamesShowsItsErrorAndAnalyzesNothing(string? json)
    {
        using var form = Start();
        // The null case reads a file that does not exist; its expected text is Handoff_ReadFailed
        // with an empty detail, trimmed, so only that leading part is compared.
        var path = json == null ? Path.Combine(_dir, "absent.json") : Selection(json);
        Run(form, path);

        var expected = json == null ? Loc.Format("Handoff_ReadFailed", path, "").TrimEnd() : Loc.Format("Handoff_NotNames", path);
        Assert.Contains(expected, _seen.Single());
        // A bad file analyzes nothing and leaves the saved selection B ticked.
        Assert.Empty(Analyzed(form));
        Assert.Equal(new[] { "Handoff B" }, Ticked(form));
    }

    [Fact]
    public void HandoffWhileAnAnalysisRunsIsRefusedWithTheBusyMessage()
    {
        using var form = Start();
        var path = Selection("[\"Handoff A\"]");
        System.Threading.Tasks.Task? handoff = null;
        // The analysis writes its first status before it awaits anything, so the handoff comes mid-run.
        Ui.Field<TextBox>(form.Cleaner, "lblSummaryText").TextChanged += (_, _) => handoff ??= form.RunHandoffAsync(path);
        using (Ui.AnswerDialogs(_seen, DialogResult.OK))
        {
            Ui.Click(form.Cleaner, "BtnAnalyze_Click");
            // The click analyzes the saved selection B; the handoff that arrives mid-run is
            // refused with Handoff_Busy, so the ticks and the summary stay B.
            Assert.True(Ui.WaitFor(() => handoff!.IsCompleted && Analyzed(form).Length > 0));
        }

        Assert.Contains(Loc.Get("Handoff_Busy"), _seen.Single());
        Assert.Equal(new[] { "Handoff B" }, Ticked(form));
        Assert.Equal(new[] { "Handoff B" }, Analyzed(form));
    }
}
