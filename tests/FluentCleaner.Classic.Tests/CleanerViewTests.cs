/*
 * Runs the Cleaner view's jobs through its private handlers: listing entries, analysis, sorting,
 * details, cleaning, exclusions and the tree menu. Each test writes a Custom.ini whose {root} and
 * {key} placeholders point into a fresh temp folder and a fresh HKCU key, and saves which entries
 * are ticked. Start then opens the main window and waits for "Ready:". Click waits until a job is
 * over, which it detects when _cts is null and Analyze is enabled again, so assertions never see a
 * half-finished run. Registry keys are deleted at the end of the tests that create them. The last
 * test covers the Exclusions and History pages, which save when left.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using FluentCleaner.Classic.Views;
using FluentCleaner.Classic.Views.Settings;
using FluentCleaner.Models;
using FluentCleaner.Services;
using Microsoft.Win32;
using Xunit;
using L = FluentCleaner.Classic.Services.Loc;

namespace FluentCleaner.Classic.Tests;

// The Cleaner view's jobs through its handlers, on entries of a test Custom.ini.
[Collection("UI")]
public class CleanerViewTests
{
    /// <summary>
    /// A unique folder and registry key for each instance keep tests from seeing each other's files
    /// or values.
    /// </summary>
    private readonly string _root = Path.Combine(Path.GetTempPath(), "fc-" + Guid.NewGuid().ToString("N"));
    private readonly string _key = @"Software\FluentCleanerTests\" + Guid.NewGuid().ToString("N");

    private string Make(string relative, int bytes = 1)
    {
        var path = Path.Combine(_root, relative);
        Directory.CreateDirectory(Path.GetDirectoryName(path)!);
        // The file gets the given number of zero bytes, so sizes in the results can be predicted.
        File.WriteAllBytes(path, new byte[bytes]);
        return path;
    }

    // Starts the main window on a Custom.ini and saved ticks.
    private MainForm Start(string? ini, params string[] ticked)
    {
        // A null ini means a restart: the Custom.ini and settings on disk are kept as the previous
        // Start left them.
        if (ini != null)
        {
            Ui.ResetSettings();
            Directory.CreateDirectory(AppSettings.SettingsFolder);
            File.WriteAllText(CustomEntryService.CustomIniPath, ini.Replace("{root}", _root).Replace("{key}", @"HKCU\" + _key));
            AppSettings.Instance.SelectedEntries = new HashSet<string>(ticked, StringComparer.OrdinalIgnoreCase);
            // With no ticks, CleanerSelectionInitialized is false and entries marked Default=True
            // start ticked, as Tool A shows in the first test.
            AppSettings.Instance.CleanerSelectionInitialized = ticked.Length > 0;
            AppSettings.Instance.Save();
        }
        var form = new MainForm();
        form.Show();
        Assert.True(Ui.WaitFor(() => Status(form.Cleaner).StartsWith("Ready:")));
        return form;
    }

    private static string Status(CleanerView view) => Ui.Field<TextBox>(view, "lblSummaryText").Text;
    private static ListView Summary(CleanerView view) => Ui.Field<ListView>(view, "lvSummary");
    private static string[] Rows(ListView list) => list.Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();

    /// <summary>
    /// Searches top-level nodes and their direct children, comparing trimmed text, and returns null
    /// if nothing matches.
    /// </summary>
    private static TreeNode Node(CleanerView view, string tree, string text) => Ui.Field<TreeView>(view, tree).Nodes
        .Cast<TreeNode>().SelectMany(c => new[] { c }.Concat(c.Nodes.Cast<TreeNode>())).FirstOrDefault(n => n.Text.Trim() == text);

    private static void Click(CleanerView view, string handler)
    {
        Ui.Click(view, handler);
        // A job is over only when _cts is cleared and Analyze is enabled again; waiting on the
        // status text alone would not show that.
        Assert.True(Ui.WaitFor(() => Ui.Field<object>(view, "_cts") == null && Ui.Field<Button>(view, "btnAnalyze").Enabled));
    }

    private static void RightClick(CleanerView view, string tree, string text) =>
        Ui.Call(view, "Tree_NodeMouseClick", Ui.Field<TreeView>(view, tree), new TreeNodeMouseClickEventArgs(Node(view, tree, text), MouseButtons.Right, 1, 0, 0));

    [Fact]
    public void StartListsInstalledEntriesByCategoryAndRestoresTicks()
    {
        Directory.CreateDirectory(Path.Combine(_root, "app"));
        // Tool B is listed because its DetectFile pattern matches the app folder made above; Tool
        // C is not listed because its Detect key is never created, and Shell Bits goes to the
        // Windows tree because of its LangSecRef.
        using (var form = Start("[Tool A]\nSection=Tt\nDefault=True\n[Tool B *]\nSection=Tt\nWarning=Careful\nDetectFile={root}\\ap*\n" +
                                "[Tool C]\nSection=Tt\nDetect={key}\n[Shell Bits]\nLangSecRef=3025\n"))
        {
            var category = Node(form.Cleaner, "treeApps", "Tt");
            Assert.Equal(new[] { "Tool A", "Tool B *" }, category.Nodes.Cast<TreeNode>().Select(n => n.Text));
            Assert.NotNull(Node(form.Cleaner, "treeWindows", "Shell Bits"));
            // Tool A is ticked by Default=True; Tool B, whose name has the warning star, is not.
            Assert.True(category.Nodes[0].Checked);
            Assert.False(category.Nodes[1].Checked);
            category.Nodes[1].Checked = true;
        }
        AppSettings.Reload();
        // The tick is stored as "tool b", without the star.
        Assert.Contains("tool b", AppSettings.Instance.SelectedEntries);
        using var again = Start(null);
        Assert.True(Node(again.Cleaner, "treeApps", "Tool B *").Checked);
    }

    [Fact]
    public void AnalyzeListsLargestFirstSortsShowsDetailsAndCancelKeepsFound()
    {
        Make("one/a.log", 10); Make("two/x.bin", 1000); Make("two/deep/y.bin", 2000); Make("two/z.log", 5);
        using var reg = Registry.CurrentUser.CreateSubKey(_key);
        reg.SetValue("Val", "x");
        using var form = Start("[Cx 1]\nSection=Cx\nFileKey1={root}\\one|*.log\n[Cx 2]\nSection=Cx\nFileKey1={root}\\two|*.bin|RECURSE\n" +
                               "[Cx 3]\nSection=Cx\nRegKey1={key}|Val\n", "Cx 1", "Cx 2", "Cx 3");
        var view = form.Cleaner;
        Click(view, "BtnAnalyze_Click");
        Assert.StartsWith(L.Get("Cleaner_AnalysisComplete"), Status(view));
        // The total is 10 + 1000 + 2000 = 3010 bytes, shown as 2.9 KB, over 3 files (z.log doesn't
        // match *.bin) and 1 registry value.
        Assert.Contains(L.Format("Cleaner_ToBeRemoved", "2.9 KB", 3, 1), Status(view));
        // Rows are in size order: Cx 2 with 3000 bytes, Cx 1 with 10, then Cx 3, which has only a
        // registry value.
        Assert.Equal(new[] { "Cx 2", "Cx 1", "Cx 3" }, Rows(Summary(view)));

        // Clicking column 0 sorts by name.
        Ui.Call(view, "LvSummary_ColumnClick", null, new ColumnClickEventArgs(0));
        Assert.Equal(new[] { "Cx 1", "Cx 2", "Cx 3" }, Rows(Summary(view)));

        Summary(view).Items[1].Selected = true;
        Ui.Call(view, "LvSummary_MouseDoubleClick", null, new MouseEventArgs(MouseButtons.Left, 2, 0, 0, 0));
        // After the name sort, row 1 is Cx 2, whose detail list holds the two .bin files.
        Assert.Equal(2, Ui.Field<ListView>(view, "lvDetail").Items.Count);
        Ui.Click(view, "BtnBack_Click");
        Assert.True(Ui.Field<Panel>(view, "pnlSummary").Visible);

        // Cancel is clicked as the second entry's analysis starts.
        var status = Ui.Field<TextBox>(view, "lblSummaryText");
        // Clicking Analyze while Cx 2 is being analyzed cancels the run, so only Cx 1's result is
        // kept.
        status.TextChanged += (_, _) => { if (status.Text == L.Format("Cleaner_Analyzing", "Cx 2")) Ui.Click(view, "BtnAnalyze_Click"); };
        Click(view, "BtnAnalyze_Click");
        Assert.StartsWith(L.Get("Cleaner_AnalysisCancelled"), Status(view));
        Assert.Equal(new[] { "Cx 1" }, Rows(Summary(view)));
        // _lastScan holds one result, so the results found before the cancel are the ones kept for
        // cleaning.
        Assert.Single(Ui.Field<List<ScanResult>>(view, "_lastScan"));
        Registry.CurrentUser.DeleteSubKeyTree(_key, false);
    }

    [Fact]
    public void RunCleanerWarnsConfirmsDeletesRecordsHistoryAndRunsPostCleanCommands()
    {
        var file = Make("w/a.tmp", 100);
        using (var reg = Registry.CurrentUser.CreateSubKey(_key)) reg.SetValue("Val", "x");
        using var form = Start("[Wx *]\nSection=Wx\nWarning=Wipes all.\nFileKey1={root}\\w|*.tmp\nRegKey1={key}|Val\n", "Wx");
        AppSettings.Instance.PostCleanEnabled = true;
        AppSettings.Instance.PostCleanCommands = $"echo ran > \"{_root}/post.txt\"";
        var view = form.Cleaner;
        Click(view, "BtnAnalyze_Click");
        var seen = new List<string>();
        // Every dialog is answered Yes: the entry's warning and the confirmation to clean all.
        using (Ui.AnswerDialogs(seen, DialogResult.Yes))
        {
            Click(view, "BtnClean_Click");
        }
        Assert.StartsWith(L.Get("Cleaner_Done"), Status(view));
        Assert.Contains(seen, text => text.Contains("Wipes all."));
        Assert.Contains(seen, text => text.Contains(L.Get("Cleaner_ConfirmCleanAll")));
        Assert.False(File.Exists(file));
        using (var reg = Registry.CurrentUser.OpenSubKey(_key)) Assert.Null(reg!.GetValue("Val"));
        Assert.Empty(Summary(view).Items);
        var run = AppSettings.Instance.CleanHistory.Single();
        // One 100-byte file and one registry value make 2 items and 100 bytes freed.
        Assert.Equal((2, 100L), (run.ItemsRemoved, run.BytesFreed));
        Assert.Equal("ran", File.ReadAllText(Path.Combine(_root, "post.txt")).Trim());
        Registry.CurrentUser.DeleteSubKeyTree(_key, false);
    }

    [Fact]
    public void TreeMenuChecksRestoresDefaultsAndCleansTheCategorysTickedEntries()
    {
        var kept = Make("t2/b.dat"); var gone = Make("t1/a.dat");
        using var form = Start("[Ty 1]\nSection=Ty\nDefault=True\nFileKey1={root}\\t1|*.*\n[Ty 2]\nSection=Ty\nFileKey1={root}\\t2|*.*\n", "Ty 2");
        var view = form.Cleaner;
        var nodes = Node(view, "treeApps", "Ty").Nodes.Cast<TreeNode>().ToList();
        RightClick(view, "treeApps", "Ty");
        // Uncheck all gives FF and check all gives TT; restore default gives TF because only Ty 1
        // has Default=True.
        foreach (var (item, ticks) in new[] { ("MiUncheckAll_Click", "FF"), ("MiCheckAll_Click", "TT"), ("MiRestoreDefault_Click", "TF") })
        {
            Ui.Click(view, item);
            Assert.Equal(ticks, string.Concat(nodes.Select(n => n.Checked ? "T" : "F")));
        }
        // The restore is also written into SelectedEntries, leaving only Ty 1 of this category.
        Assert.Equal(new[] { "Ty 1" }, AppSettings.Instance.SelectedEntries.Where(n => n.StartsWith("Ty")));

        // The menu's Analyze on Ty 2, picked while Analyze runs, is refused: the run lists Ty 1 alone.
        var status = Ui.Field<TextBox>(view, "lblSummaryText");
        var once = true;
        status.TextChanged += (_, _) =>
        {
            if (!once || status.Text != L.Format("Cleaner_Analyzing", "Ty 1")) return;
            once = false;
            // This runs once, as Ty 1's analysis begins; the menu's Analyze on Ty 2 must be
            // refused because a run is already going.
            RightClick(view, "treeApps", "Ty 2");
            Ui.Click(view, "MiAnalyzeEntry_Click");
        };
        Click(view, "BtnAnalyze_Click");
        Assert.Equal(new[] { "Ty 1" }, Rows(Summary(view)));

        RightClick(view, "treeApps", "Ty");
        // Analyze from the category's menu covers only its ticked entries, which is now Ty 1
        // alone.
        Click(view, "MiAnalyzeEntry_Click");
        Assert.Equal(new[] { "Ty 1" }, Rows(Summary(view)));
        using (Ui.AnswerDialogs(new List<string>(), DialogResult.Yes))
            Click(view, "MiCleanEntry_Click");
        // The category clean deletes Ty 1's file and leaves Ty 2's file, which is unticked.
        Assert.Equal((false, true), (File.Exists(gone), File.Exists(kept)));
    }

    [Fact]
    public void DetailListOpensFolderExcludesAndDeletesOneResult()
    {
        var a = Make("d/a.log"); var b = Make("d/sub/b.log"); var c = Make("d/c.log");
        Registry.CurrentUser.CreateSubKey(_key)!.Dispose();
        using var form = Start("[Dz]\nSection=Dz\nFileKey1={root}\\d|*.log|RECURSE\nRegKey1={key}\n", "Dz");
        var view = form.Cleaner;
        var detail = Ui.Field<ListView>(view, "lvDetail");
        // The double-click handler is passed null arguments, so it acts on the selected summary
        // row only.
        void Analyze() { Click(view, "BtnAnalyze_Click"); Summary(view).Items[0].Selected = true; Ui.Call(view, "LvSummary_MouseDoubleClick", null, null); }
        void RightClickRow(string text)
        {
            var item = detail.Items.Cast<ListViewItem>().Single(i => i.SubItems[1].Text == text);
            // The point lies 2 pixels inside the row's bounds, so the hit test finds that row.
            Ui.Call(view, "LvDetail_MouseUp", null, new MouseEventArgs(MouseButtons.Right, 1, item.Bounds.X + 2, item.Bounds.Y + 2, 0));
        }
        Analyze();
        RightClickRow(a);
        Ui.Click(view, "MiOpenFolder_Click");
        // Open folder starts explorer, which writes the path it received into explorer.log under
        // STUB_LOG_DIR.
        var log = Environment.GetEnvironmentVariable("STUB_LOG_DIR") + "/explorer.log";
        Assert.True(Ui.WaitFor(() => File.Exists(log) && File.ReadAllText(log).Contains(a)));
        Ui.Click(view, "MiExcludeFile_Click");
        RightClickRow(b);
        Ui.Click(view, "MiExcludeFolder_Click");
        RightClickRow(@"HKCU\" + _key);
        Ui.Click(view, "MiExcludeRegistry_Click");
        // A file exclusion is stored as FILE|folder|file name.
        Assert.Contains($"FILE|{Path.GetDirectoryName(a)}|a.log", AppSettings.Instance.GlobalExclusions);

        Analyze();
        // After a.log (the file), sub (b.log's folder) and the registry key are excluded, only
        // c.log is found.
        Assert.Equal(new[] { c }, detail.Items.Cast<ListViewItem>().Select(i => i.SubItems[1].Text));
        using (Ui.AnswerDialogs(new List<string>(), DialogResult.Yes))
            Click(view, "BtnDetailDelete_Click");
        // Delete from the detail list removes only the listed file; the excluded files stay.
        Assert.Equal((false, true), (File.Exists(c), File.Exists(a) && File.Exists(b)));
        Registry.CurrentUser.DeleteSubKeyTree(_key, false);
    }

    [Fact]
    public void AnalyzeWithNothingTickedAndRunCleanerBeforeAnalysisSaySo()
    {
        // Saving "nothing" as the only tick marks the selection as initialized, so Solo stays
        // unticked.
        using var form = Start("[Solo]\nSection=Solo\n", "nothing");
        Click(form.Cleaner, "BtnAnalyze_Click");
        Assert.Equal(L.Get("Cleaner_NothingSelected"), Status(form.Cleaner));
        Click(form.Cleaner, "BtnClean_Click");
        // Without a finished analysis, Run Cleaner only asks for one.
        Assert.Equal(L.Get("Cleaner_RunAnalyzeFirst"), Status(form.Cleaner));
    }

    [Fact]
    public void ExclusionsAndHistoryPagesSaveWhenLeftAndComeBackAfterRestart()
    {
        Ui.ResetSettings();
        AppSettings.Instance.CleanHistory.Add(new CleanHistoryEntry(DateTime.Now, 2048, 3));
        using (var form = new MainForm())
        {
            form.Show();
            Ui.Click(form, "NavOptions_Click");
            Ui.Click(form.Options, "NavExclusions_Click");
            Ui.Click(form, "NavCleaner_Click");
            // The exclusion is added while the page is away, so the page must reload the list each
            // time it is opened.
            AppSettings.Instance.GlobalExclusions.Add("PATH|/tmp/a"); // as the Cleaner's detail list adds one
            Ui.Click(form, "NavOptions_Click");
            var page = Ui.Field<ExclusionsSettingsView>(form.Options, "_exclusions");
            var box = Ui.Field<TextBox>(page, "txtNewExclusion");
            var list = Ui.Field<ListBox>(page, "lstExclusions");
            // A whitespace-only exclusion is ignored; only the REG line is added.
            foreach (var text in new[] { "   ", "REG|HKCU\\Software\\X" }) { box.Text = text; Ui.Click(page, "BtnAddExclusion_Click"); }
            Assert.Equal(new[] { "PATH|/tmp/a", "REG|HKCU\\Software\\X" }, list.Items.Cast<string>());
            list.SelectedIndex = 0;
            Ui.Click(page, "BtnRemoveExclusion_Click");
            Ui.Field<CheckBox>(page, "chkExclusionsEnabled").Checked = false;
            var seen = new List<string>();
            using (Ui.AnswerDialogs(seen, DialogResult.OK))
            {
                Ui.Call(page, "LnkProtectedPaths_LinkClicked", null, null);
            }
            // The protected paths link shows a message that contains the settings folder.
            Assert.Contains(AppSettings.SettingsFolder, seen.Single());

            Ui.Click(form.Options, "NavHistory_Click");
            var history = Ui.Field<HistorySettingsView>(form.Options, "_history");
            // The single saved run of 2048 bytes is summed as 1 run and 2 KB.
            Assert.Equal(L.Format("History_Summary", 1, "2 KB"), Ui.Field<Label>(history, "lblHistorySummary").Text);
            Ui.Click(history, "BtnClearHistory_Click");
            Assert.Empty(Ui.Field<ListView>(history, "lstHistory").Items);
            Ui.Field<CheckBox>(history, "chkCleanHistoryEnabled").Checked = false;
            Ui.Click(form.Options, "NavExclusions_Click");
            // Leaving Options saves the current page, the Exclusions page here, with its removal
            // and the unticked switch.
            Ui.Click(form, "NavCleaner_Click");
            // Added after the page was saved, this exclusion survives because leaving the page
            // does not overwrite later changes.
            AppSettings.Instance.GlobalExclusions.Add("PATH|/tmp/b");
            AppSettings.Instance.Save();
            form.Close();
        }
        AppSettings.Reload();
        // PATH|/tmp/a was removed on the page, so only the added REG line and the later
        // PATH|/tmp/b remain.
        Assert.Equal(new[] { "REG|HKCU\\Software\\X", "PATH|/tmp/b" }, AppSettings.Instance.GlobalExclusions);
        Assert.False(AppSettings.Instance.GlobalExclusionsEnabled);
        Assert.False(AppSettings.Instance.CleanHistoryEnabled);
        // Clear and the unticked switch on the History page were saved when that page was left for
        // Exclusions.
        Assert.Empty(AppSettings.Instance.CleanHistory);
    }
}
