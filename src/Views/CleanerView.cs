/*
 * Shows the cleaner screen. It loads parsed cleaner entries and the enabled custom entries, keeps
 * only those whose detection passes, and lists them by category in two checkable trees; the check
 * state is saved to settings after changes made in the trees or their menu. Analyze runs
 * CleaningService.AnalyzeAsync over the checked entries, or over entries picked from a tree's
 * context menu, and fills a summary list backed by _lastScan; a row can be opened into a per-entry
 * detail list. Run Cleaner and the detail Delete button pass scan results to RunCleanAsync, which
 * deletes them, records history and drops the cleaned rows. While _cts is set, the started
 * operation's button acts as Cancel, and _busy holds off other analyses, cleans and handoffs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using FluentCleaner.Classic.Services;
using FluentCleaner.Models;
using FluentCleaner.Services;

namespace FluentCleaner.Classic.Views
{
    public class CleanerView : UserControl
    {
        /// <summary>
        /// These are static so that the static LoadEntriesCoreAsync, which has no instance, can
        /// share them with every view.
        /// </summary>
        private static readonly Winapp2Parser _parser = new Winapp2Parser();
        private static readonly DetectionService _detection = new DetectionService();
        private static readonly CustomEntryService _customEntries = new CustomEntryService();
        private readonly CleaningService _cleaner = new CleaningService();
        /// <summary>
        /// Maps each category node to the entries under it and is rebuilt by PopulateTrees. Its
        /// keys also carry the bold fonts that the next rebuild disposes.
        /// </summary>
        private readonly Dictionary<TreeNode, List<CleanerEntry>> _categoryEntries = new Dictionary<TreeNode, List<CleanerEntry>>();
        /// <summary>
        /// Maps each entry node in either tree to its entry. Category nodes are not keys here,
        /// which is how the handlers tell an entry node from a category node.
        /// </summary>
        private readonly Dictionary<TreeNode, CleanerEntry> _entryNodes = new Dictionary<TreeNode, CleanerEntry>();
        /// <summary>
        /// Holds the results of the last analysis that have something to delete. Run Cleaner cleans
        /// from this list, and each cleaned result is removed from it afterwards.
        /// </summary>
        private List<ScanResult> _lastScan = new List<ScanResult>();
        private List<CleanerEntry> _allEntries = new List<CleanerEntry>();
        /// <summary>
        /// Set while code changes check boxes itself, so Tree_AfterCheck neither cascades nor saves
        /// the selection for those changes.
        /// </summary>
        private bool _suppressCheckEvents;
        /// <summary>
        /// Created at the start of RunAnalyzeAsync or RunCleanAsync and cleared when their loops
        /// end. While it is set, the Analyze and Run Cleaner click handlers cancel it instead of
        /// starting new work.
        /// </summary>
        private CancellationTokenSource _cts;
        /// <summary>
        /// Set by SetBusy, so also true while the tree menu's Clean analyzes and while a clean runs
        /// its post-clean tasks; no second analysis or clean starts while it is set.
        /// </summary>
        private bool _busy;
        /// <summary>
        /// The scan result shown in the detail panel, or null while the summary is shown.
        /// DetailSortKey and the detail Delete button read it.
        /// </summary>
        private ScanResult _detailResult;
        /// <summary>
        /// _contextEntry is set only when an entry node was right-clicked. _contextEntries holds
        /// what the tree menu's Analyze and Clean act on, and _contextNodes holds what its check
        /// commands change.
        /// </summary>
        private CleanerEntry _contextEntry;
        private List<CleanerEntry> _contextEntries = new List<CleanerEntry>();
        private List<TreeNode> _contextNodes = new List<TreeNode>();
        /// <summary>
        /// Each list has its own sorter, so each keeps its own sort column and order.
        /// </summary>
        private readonly Services.ListViewColumnSorter _summarySorter = new Services.ListViewColumnSorter();
        private readonly Services.ListViewColumnSorter _detailSorter = new Services.ListViewColumnSorter();
        /// <summary>
        /// The detail row under the last right-click, or null if the click hit no row. The detail
        /// menu handlers read its path or its registry tag.
        /// </summary>
        private ListViewItem _contextDetailItem;

        private IContainer components;
        private Panel pnlTop;
        private ProgressBar progressBar;
        private Label lblProgressPercent;
        private Panel pnlBottom;
        private Button btnClean;
        private Button btnAnalyze;
        private SplitContainer splitMain;
        private TabControl tabCategories;
        private TabPage tabWindows;
        private TreeView treeWindows;
        private TabPage tabApplications;
        private TreeView treeApps;
        private GroupBox grpResults;
        private TextBox lblSummaryText;
        private Panel pnlSummary;
        private ListView lvSummary;
        private ColumnHeader colSummaryEntry;
        private ColumnHeader colSummaryFiles;
        private ColumnHeader colSummaryReg;
        private ColumnHeader colSummarySize;
        private Panel pnlDetail;
        private Panel pnlDetailHeader;
        private Button btnBack;
        private Button btnDetailDelete;
        private Label lblDetailTitle;
        private ListView lvDetail;
        private ColumnHeader colDetailType;
        private ColumnHeader colDetailPath;
        private ColumnHeader colDetailSize;
        private ContextMenuStrip cmTreeEntry;
        private ToolStripMenuItem miCheckAll;
        private ToolStripMenuItem miUncheckAll;
        private ToolStripSeparator sepTreeMenu1;
        private ToolStripMenuItem miAnalyzeEntry;
        private ToolStripMenuItem miCleanEntry;
        private ToolStripMenuItem miExplainEntry;
        private ToolStripMenuItem miShowSource;
        private ToolStripSeparator sepTreeMenu2;
        private ToolStripMenuItem miRestoreDefault;
        private ContextMenuStrip cmDetailEntry;
        private ToolStripMenuItem miOpenFolder;
        private ToolStripSeparator miDetailSep;
        private ToolStripMenuItem miExcludeFile;
        private ToolStripMenuItem miExcludeFolder;
        private ToolStripMenuItem miExcludeRegistry;

        public CleanerView()
        {
            InitializeComponent();
            ApplyLocalization();
            // The sorters are attached only here. Later code changes their key, column and order
            // and then calls Sort.
            lvSummary.ListViewItemSorter = _summarySorter;
            lvDetail.ListViewItemSorter = _detailSorter;
        }

        /// <summary>
        /// Replaces the designer's fixed English texts with localized ones looked up by key. It
        /// must run after InitializeComponent, because the controls have to exist first.
        /// </summary>
        private void ApplyLocalization()
        {
            btnClean.Text = Loc.Get("Cleaner_BtnRun");
            btnAnalyze.Text = Loc.Get("Cleaner_BtnAnalyze");
            tabWindows.Text = Loc.Get("Cleaner_TabWindows");
            tabApplications.Text = Loc.Get("Cleaner_TabApplications");

            miCheckAll.Text = Loc.Get("Cleaner_MiCheckAll");
            miUncheckAll.Text = Loc.Get("Cleaner_MiUncheckAll");
            miAnalyzeEntry.Text = Loc.Get("Cleaner_MiAnalyze");
            miCleanEntry.Text = Loc.Get("Cleaner_MiClean");
            miExplainEntry.Text = Loc.Get("Cleaner_MiExplain");
            miShowSource.Text = Loc.Get("Cleaner_MiShowSource");
            miRestoreDefault.Text = Loc.Get("Cleaner_MiRestoreDefault");

            colDetailType.Text = Loc.Get("Cleaner_ColType");
            colDetailPath.Text = Loc.Get("Cleaner_ColPath");
            colDetailSize.Text = Loc.Get("Cleaner_ColSize");
            
            miOpenFolder.Text = Loc.Get("Cleaner_MiOpenFolder");
            miExcludeFile.Text = Loc.Get("Cleaner_MiExcludeFile");
            miExcludeFolder.Text = Loc.Get("Cleaner_MiExcludeFolder");
            miExcludeRegistry.Text = Loc.Get("Cleaner_MiExcludeRegistry");

            btnBack.Text = Loc.Get("Cleaner_BtnBack");
            btnDetailDelete.Text = Loc.Get("Cleaner_BtnDelete");
            colSummaryEntry.Text = Loc.Get("Cleaner_ColEntry");
            colSummaryFiles.Text = Loc.Get("Cleaner_ColFiles");
            colSummaryReg.Text = Loc.Get("Cleaner_ColRegistry");
            colSummarySize.Text = Loc.Get("Cleaner_ColSize");

            lblSummaryText.Text = Loc.Get("Cleaner_Ready");
        }

        /// <summary>
        /// Loads the cleaner database and the enabled custom entries and builds the category tree.
        /// </summary>
        public async Task LoadEntriesAsync()
        {
            SetStatus(Loc.Get("Cleaner_LoadingDb"));
            // showProgress: false keeps the progress bar hidden, because loading reports no
            // progress. Analyze and Run Cleaner stay disabled until the finally block.
            SetBusy(true, showProgress: false);
            try
            {
                // Parsing and detection run on a thread-pool thread. The trees are built after the
                // await, back on the caller's context.
                var (allEntries, totalDbEntries) = await Task.Run(() => LoadEntriesCoreAsync());
                _allEntries = allEntries;
                PopulateTrees(allEntries);
                // The status shows how many entries passed detection out of how many distinct
                // names were loaded.
                SetStatus(Loc.Format("Cleaner_AnalysisReady", allEntries.Count, totalDbEntries));
            }
            catch (Exception ex)
            {
                // A failure is reported in the status text rather than thrown to the caller. If it
                // happens before the assignment above, the previous trees and _allEntries stay as
                // they were.
                SetStatus(Loc.Format("Cleaner_LoadFailed", ex.Message));
            }
            finally
            {
                SetBusy(false);
            }
        }
        
        /// <summary>
        /// Reloads only the custom entries, without parsing the database files again, and keeps
        /// those whose detection passes. It then rebuilds both trees, and PopulateTrees reapplies
        /// any saved check state.
        /// </summary>
        public async Task RefreshCustomEntriesAsync()
        {
            var customEntries = await Task.Run(async () =>
            {
                var loaded = await _customEntries.LoadEnabledEntriesAsync();
                return loaded.Where(entry => _detection.IsInstalled(entry)).ToList();
            });

            // Remove old custom entries from the in-memory list to avoid duplicates
            _allEntries.RemoveAll(e => e.IsCustom);
            _allEntries.AddRange(customEntries);
            
            // Re-populate trees with the updated full list
            PopulateTrees(_allEntries);
        }

        /// <summary>
        /// Loads and filters entries on a background thread. Only installed programs are shown.
        /// The command line loads its entries here too.
        /// </summary>
        internal static async Task<(List<CleanerEntry> entries, int totalCount)> LoadEntriesCoreAsync()
        {
            var settings = AppSettings.Instance;
            var allEntries = new List<CleanerEntry>();
            // Paths are parsed in order. Because later entries overwrite earlier ones by name
            // below, an entry in a later file replaces one with the same name from an earlier
            // file.
            var pathsToLoad = settings.ResolveDatabasePaths();
            
            foreach (var path in pathsToLoad)
            {
                 allEntries.AddRange(await _parser.ParseFileAsync(path));
            }

            // Custom entries are added last, so a custom entry replaces a database entry with the
            // same name.
            allEntries.AddRange(await _customEntries.LoadEnabledEntriesAsync());

            // Show program rows only when Detect/IsInstalled matches; IsInstalled is the single gate.
            var canonical = new Dictionary<string, CleanerEntry>(StringComparer.OrdinalIgnoreCase);
            // Names are compared ignoring case. For example, an entry "Temp" from a file and a
            // custom entry "temp" leave only the custom one.
            foreach (var entry in allEntries)
                canonical[entry.Name] = entry;

            var filtered = canonical.Values
                .Where(entry => _detection.IsInstalled(entry))
                .ToList();
            // The second value counts distinct names before the detection filter. For example, 900
            // names of which 300 pass give (300 entries, 900).
            return (filtered, canonical.Count);
        }

        /// <summary>
        /// Rebuilds the category tree from the filtered entries, preserving the persisted
        /// check selection (or applying defaults on first run).
        /// </summary>
        private void PopulateTrees(List<CleanerEntry> entries)
        {
            // The trees and both maps are cleared together, so lookups by node only succeed for
            // nodes of this build.
            treeWindows.Nodes.Clear();
            treeApps.Nodes.Clear();
            // The bold fonts of the previous build go with their category nodes.
            foreach (var category in _categoryEntries.Keys)
                category.NodeFont.Dispose();
            _categoryEntries.Clear();
            _entryNodes.Clear();

            // Each entry is paired with its resolved category and grouped by category name. The
            // groups are ordered by the smallest Order among their members, so a category's
            // position follows its lowest-ordered entry.
            var categoryGroups = entries
                .Select(e => new { Entry = e, Category = CategoryResolver.TryMapLangSecRef(e) })
                .GroupBy(x => x.Category.Name)
                .OrderBy(g => g.Min(x => x.Category.Order));

            foreach (var categoryGroup in categoryGroups)
            {
                // Only the group named Windows goes to the Windows tab; every other category goes
                // to the Applications tab.
                var tree = categoryGroup.Key == "Windows" ? treeWindows : treeApps;
                var categoryNode = new TreeNode(categoryGroup.Key + "    ")
                {
                    ForeColor = Color.FromArgb(19, 109, 236),
                    NodeFont = new Font(tree.Font, FontStyle.Bold)
                };
                
                var categoryList = new List<CleanerEntry>();
                // Entries are sorted by name within a category. An entry with a warning gets a
                // trailing asterisk and shows the warning as its tooltip.
                foreach (var item in categoryGroup.OrderBy(x => x.Entry.Name))
                {
                    var entry = item.Entry;
                    var hasWarning = !string.IsNullOrEmpty(entry.Warning);
                    // Check boxes start from each entry's Default flag, and ApplySelection may
                    // overwrite them below.
                    var node = new TreeNode(hasWarning ? entry.Name + " *" : entry.Name)
                    {
                        Checked = entry.Default
                    };
                    
                    if (hasWarning)
                    {
                        node.ToolTipText = entry.Warning;
                    }

                    categoryNode.Nodes.Add(node);
                    _entryNodes[node] = entry;
                    categoryList.Add(entry);
                }
                
                _categoryEntries[categoryNode] = categoryList;
                tree.Nodes.Add(categoryNode);
            }

            // ApplySelection runs after every node exists and is registered in _entryNodes, which
            // it needs to match nodes to names.
            ApplySelection(treeWindows);
            ApplySelection(treeApps);
            treeWindows.ExpandAll();
            treeApps.ExpandAll();
        }

        /// <summary>
        /// Restores the user's saved check selection; a no-op on first run, leaving the
        /// Default flags in place.
        /// </summary>
        private void ApplySelection(TreeView tree)
        {
            var settings = AppSettings.Instance;
            if (!settings.HasSavedCleanerSelection)
                return;

            // Only saved names are checked, so an entry added since the selection was saved starts
            // unchecked, whatever its Default flag.
            var selection = settings.SelectedEntries;
            // Suppression stops the restore from cascading to children or writing the selection
            // back.
            _suppressCheckEvents = true;
            foreach (TreeNode category in tree.Nodes)
            {
                foreach (TreeNode child in category.Nodes)
                {
                    if (!_entryNodes.TryGetValue(child, out var entry))
                        continue;
                    child.Checked = selection.Contains(entry.Name);
                }
            }
            _suppressCheckEvents = false;
        }

        private void Tree_AfterCheck(object sender, TreeViewEventArgs e)
        {
            if (_suppressCheckEvents || e.Node == null)
                return;

            // Checking a category copies its state to all of its children. Suppression keeps each
            // child's own AfterCheck from cascading or saving, so the selection is saved only
            // once.
            _suppressCheckEvents = true;
            try
            {
                if (e.Node.Nodes.Count > 0)
                {
                    foreach (TreeNode child in e.Node.Nodes)
                        child.Checked = e.Node.Checked;
                }
            }
            finally
            {
                _suppressCheckEvents = false;
            }

            // Saved after every user toggle. Toggling an entry node does not change its category's
            // box.
            SaveSelection();
        }

        /// <summary>
        /// Acts on right-clicks only. It selects the clicked node, fills the context fields the
        /// tree menu acts on, and enables the menu items to match.
        /// </summary>
        private void Tree_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (e.Button != MouseButtons.Right)
                return;

            ((TreeView)sender).SelectedNode = e.Node;

            // An entry node targets just that one entry.
            if (_entryNodes.TryGetValue(e.Node, out var entry))
            {
                _contextEntry = entry;
                _contextEntries = new List<CleanerEntry> { entry };
                _contextNodes = new List<TreeNode> { e.Node };
            }
            else if (_categoryEntries.ContainsKey(e.Node))
            {
                // For a category node, Analyze and Clean target only its checked children, while
                // the check commands act on all of them. For example, a category with 5 entries of
                // which 2 are checked analyzes 2, but Uncheck all changes 5.
                _contextEntry = null;
                _contextNodes = e.Node.Nodes.Cast<TreeNode>().ToList();
                _contextEntries = _contextNodes
                    .Where(n => n.Checked)
                    .Select(n => _entryNodes[n])
                    .ToList();
            }
            else
            {
                // Anything else clears every target, which disables all the action items.
                _contextEntry = null;
                _contextEntries = new List<CleanerEntry>();
                _contextNodes = new List<TreeNode>();
            }

            // Analyze and Clean stay disabled while busy. Their handlers check _busy again,
            // because it can change after the menu opens.
            miAnalyzeEntry.Enabled = _contextEntries.Count > 0 && !_busy;
            miCleanEntry.Enabled = _contextEntries.Count > 0 && !_busy;
            miExplainEntry.Enabled = _contextEntry != null;
            miShowSource.Enabled = _contextEntry != null;
            miCheckAll.Enabled = _contextNodes.Count > 0;
            miUncheckAll.Enabled = _contextNodes.Count > 0;
            miRestoreDefault.Enabled = _contextNodes.Count > 0;
        }

        private void SaveSelection()
        {
            var settings = AppSettings.Instance;
            // Collects checked entries from both trees, sets CleanerSelectionInitialized and then
            // saves the settings.
            settings.SelectedEntries = CollectChecked();
            settings.CleanerSelectionInitialized = true;
            settings.Save();
        }

        private HashSet<string> CollectChecked()
        {
            // The set is case-insensitive, matching the name comparison used when entries load, so
            // duplicate names collapse into one.
            var names = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (var kvp in _entryNodes)
            {
                if (kvp.Key.Checked)
                    names.Add(kvp.Value.Name);
            }
            return names;
        }

        private List<CleanerEntry> GetCheckedEntries()
        {
            // Returns the checked entries from both trees. Category nodes are never returned,
            // because they are not keys of _entryNodes.
            return _entryNodes
                .Where(kvp => kvp.Key.Checked)
                .Select(kvp => kvp.Value)
                .ToList();
        }

        /// <summary>
        /// External handoff entry point: checks exactly the shared cleaner IDs, then runs
        /// analysis on that selection.
        /// </summary>
        internal async Task<List<string>> AnalyzeCrapCheckThisHandoffAsync(HashSet<string> names)
        {
            // A handoff is refused while an analysis or clean runs.
            if (_busy)
                throw new InvalidOperationException(Loc.Get("Handoff_Busy"));

            // The checks become exactly the given names, and every other entry is unchecked. A
            // category is checked only when all its children are, so 3 of 4 checked leaves it
            // unchecked.
            _suppressCheckEvents = true;
            try
            {
                foreach (var kvp in _entryNodes)
                    kvp.Key.Checked = names.Contains(kvp.Value.Name);
                foreach (var category in _categoryEntries.Keys)
                    category.Checked = category.Nodes.Cast<TreeNode>().All(node => node.Checked);
            }
            finally
            {
                _suppressCheckEvents = false;
            }

            // Requested names that match no loaded entry are returned as skipped, compared
            // ignoring case. For example, asking for A and Z when only A is loaded returns [Z].
            var selected = GetCheckedEntries();
            var skipped = names.Except(selected.Select(entry => entry.Name), StringComparer.OrdinalIgnoreCase).ToList();
            // The first checked node is brought into view, and the view switches to the tab of the
            // tree that holds it.
            var firstChecked = _entryNodes.Keys.FirstOrDefault(node => node.Checked);
            if (firstChecked != null)
            {
                tabCategories.SelectedTab = firstChecked.TreeView == treeWindows ? tabWindows : tabApplications;
                firstChecked.TreeView.SelectedNode = firstChecked;
                firstChecked.EnsureVisible();
            }
            // The checks set here are not saved, because suppression skipped SaveSelection. With
            // no matching names, the analysis still runs over zero entries and reports zero
            // totals.
            await RunAnalyzeAsync(selected);
            // The status is written only if the control still exists after the await. The handoff
            // line goes above the summary text that RunAnalyzeAsync wrote.
            if (!IsDisposed)
                SetStatus(Loc.Format("Handoff_Received", selected.Count) + Environment.NewLine + lblSummaryText.Text, emphasize: true);
            return skipped;
        }

        private async void MiAnalyzeEntry_Click(object sender, EventArgs e)
        {
            if (_contextEntries.Count == 0 || _busy)
                return;
            await RunAnalyzeAsync(_contextEntries);
        }

        private async void MiCleanEntry_Click(object sender, EventArgs e)
        {
            if (_contextEntries.Count == 0 || _busy)
                return;

            // Same confirmation Run Cleaner enforces for checked Internal=No entries.
            if (!CleanGuardService.ConfirmCleanGuards(_contextEntries))
                return;

            // The tree menu's Clean has no earlier scan, so it analyzes first, without progress
            // reports or cancellation. Results with nothing to delete are dropped.
            SetBusy(true);
            var results = new List<ScanResult>();
            int totalFiles = 0;
            int totalReg = 0;
            long totalBytes = 0;

            foreach (var entry in _contextEntries)
            {
                SetStatus(Loc.Format("Cleaner_Analyzing", entry.Name));
                var result = await _cleaner.AnalyzeAsync(entry, null, default(CancellationToken));
                if (result.FilesToDelete.Count > 0 || result.RegistryToDelete.Count > 0)
                {
                    results.Add(result);
                    totalFiles += result.FilesToDelete.Count;
                    totalReg += result.RegistryToDelete.Count;
                    totalBytes += result.TotalBytes;
                }
            }

            // Busy is cleared before the confirmation dialog, and RunCleanAsync sets it again if
            // the user agrees.
            SetBusy(false);

            if (results.Count == 0)
            {
                SetStatus(Loc.Get("Cleaner_NothingToClean"));
                return;
            }

            // Names the single entry, or gives the count when a category was right-clicked.
            var name = _contextEntries.Count == 1 ? _contextEntries[0].Name : Loc.Format("Cleaner_MultipleEntries", _contextEntries.Count);
            var confirm = MessageBox.Show(
                Loc.Format("Cleaner_ConfirmDelete", totalFiles, totalReg, name, ScanResult.FormatBytes(totalBytes)),
                Loc.Get("Common_RunCleanerTitle"), MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
            if (confirm != DialogResult.Yes)
                return;

            // These results are not in _lastScan or the summary list, so RunCleanAsync finds no
            // rows of theirs to remove.
            await RunCleanAsync(results);
        }

        private void MiExplainEntry_Click(object sender, EventArgs e)
        {
            if (_contextEntry == null)
                return;
            // The entry is copied into a local because the Shown handler runs later, when
            // _contextEntry may already point to another entry.
            var entry = _contextEntry;
            using (var dlg = new ExplainDialog(entry.Name))
            {
                // Loading starts in the Shown event, after the dialog has appeared.
                dlg.Shown += async (s, ev) => await dlg.LoadAsync(entry);
                dlg.ShowDialog(FindForm());
            }
        }

        private void MiShowSource_Click(object sender, EventArgs e)
        {
            if (_contextEntry == null)
                return;
            // Opens the entry's name and raw source text in RuleLabDialog, modal to the containing
            // form.
            using (var lab = new RuleLabDialog(_contextEntry.Name, _contextEntry.RawText))
            {
                lab.ShowDialog(FindForm());
            }
        }

        private void SetContextNodesChecked(bool value)
        {
            if (_contextNodes.Count == 0)
                return;
            // Sets every context node while events are suppressed, then saves once. When a
            // category's children are changed this way, the category's own box stays as it was.
            _suppressCheckEvents = true;
            foreach (var node in _contextNodes)
                node.Checked = value;
            _suppressCheckEvents = false;
            SaveSelection();
        }

        private void MiCheckAll_Click(object sender, EventArgs e)
        {
            SetContextNodesChecked(true);
        }

        private void MiUncheckAll_Click(object sender, EventArgs e)
        {
            SetContextNodesChecked(false);
        }

        private void MiRestoreDefault_Click(object sender, EventArgs e)
        {
            if (_contextNodes.Count == 0)
                return;

            _suppressCheckEvents = true;
            // Resets each context node to its entry's Default flag. Nodes without an entry are
            // left alone.
            foreach (var node in _contextNodes)
            {
                if (_entryNodes.TryGetValue(node, out var entry))
                    node.Checked = entry.Default;
            }
            _suppressCheckEvents = false;
            SaveSelection();
        }

        private async void BtnAnalyze_Click(object sender, EventArgs e)
        {
            // During an analysis this button reads Cancel, and a click cancels the analysis.
            // During a clean SetBusy has disabled it, so a click here never cancels a clean.
            if (_cts != null)
            {
                _cts.Cancel();
                return;
            }

            var entries = GetCheckedEntries();
            if (entries.Count == 0)
            {
                SetStatus(Loc.Get("Cleaner_NothingSelected"));
                return;
            }

            await RunAnalyzeAsync(entries);
        }

        private async Task RunAnalyzeAsync(List<CleanerEntry> entries)
        {
            _cts = new CancellationTokenSource();
            SetBusy(true);
            // SetBusy disables both buttons, and Analyze is enabled again straight away so it can
            // act as Cancel.
            btnAnalyze.Enabled = true;
            btnAnalyze.Text = Loc.Get("Common_Cancel");
            // Old results are dropped before the loop, so a cancelled run keeps only what it found
            // up to that point.
            _lastScan.Clear();
            ShowSummary();
            lvSummary.Items.Clear();
            long totalBytes = 0;

            // Progress<T> posts each report to the context it was created on, so SetStatus
            // receives the reports on the UI thread.
            var progress = new Progress<string>(s => SetStatus(s));
            int totalFiles = 0;
            int totalRegItems = 0;
            bool cancelled = false;
            int done = 0;
            // With zero entries, SetProgress uses a maximum of 1, so the bar shows 0%.
            SetProgress(0, entries.Count);

            try
            {
                foreach (var entry in entries)
                {
                    SetStatus(Loc.Format("Cleaner_Analyzing", entry.Name)); // "Analyzing X"
                    var result = await _cleaner.AnalyzeAsync(entry, progress, _cts.Token);
                    // An entry with nothing to delete adds no row and is not kept in _lastScan,
                    // but it still advances the progress.
                    if (result.FilesToDelete.Count > 0 || result.RegistryToDelete.Count > 0)
                    {
                        _lastScan.Add(result);
                        totalBytes += result.TotalBytes;
                        totalFiles += result.FilesToDelete.Count;
                        totalRegItems += result.RegistryToDelete.Count;
                        AddSummaryRow(result);
                    }
                    SetProgress(++done, entries.Count);
                }
            }
            catch (OperationCanceledException)
            {
                // Cancellation stops the loop. Rows already added stay, and the title says the
                // analysis was cancelled.
                cancelled = true;
            }
            finally
            {
                // Progress reports that the last entry posted are handled first, so none of them
                // overwrites the summary below; the view is idle only once that is written.
                await Task.Yield();
                btnAnalyze.Text = Loc.Get("Cleaner_BtnAnalyze");
                _cts.Dispose();
                _cts = null;
                SetBusy(false);
            }

            // Sorts by total bytes, largest first, using the numeric keys from SummarySortKey
            // rather than the formatted size text.
            _summarySorter.KeySelector = SummarySortKey;
            _summarySorter.SortColumn = 3;
            _summarySorter.Order = SortOrder.Descending;
            lvSummary.Sort();

            // Measure the effective column width so the dash row lines up with the
            // summary columns even when the result text lives in a proportional font.
            var title = cancelled ? Loc.Get("Cleaner_AnalysisCancelled") : Loc.Get("Cleaner_AnalysisComplete");
            var columnWidth = lvSummary.Columns.Cast<ColumnHeader>().Sum(column => column.Width);
            var dashWidth = TextRenderer.MeasureText(new string('-', 100), lblSummaryText.Font, Size.Empty, TextFormatFlags.NoPadding).Width;
            // For example, columns adding up to 345 pixels and 100 dashes measuring 500 pixels
            // give 345 * 100 / 500 = 69 dashes. Math.Max keeps at least one dash.
            var dashCount = Math.Max(1, columnWidth * 100 / dashWidth);
            var border = new string('-', dashCount);

            var statusText = title
                + "\r\n" + border
                + "\r\n" + Loc.Format("Cleaner_ToBeRemoved", ScanResult.FormatBytes(totalBytes), totalFiles, totalRegItems)
                + "\r\n" + border
                + "\r\n\r\n" + Loc.Get("Cleaner_DetailsHeader")
                + "\r\n" + border;
            SetStatus(statusText, emphasize: true);
        }

        private async void BtnClean_Click(object sender, EventArgs e)
        {
            // During a clean this button reads Cancel, and a click cancels the clean rather than
            // starting another.
            if (_cts != null)
            {
                _cts.Cancel();
                return;
            }

            // Run Cleaner only cleans what the last analysis found; it never scans on its own.
            if (_lastScan.Count == 0)
            {
                SetStatus(Loc.Get("Cleaner_RunAnalyzeFirst"));
                return;
            }

            // Hard guard: if any scanned entry is an Advanced (Internal=No) heuristic, the user
            // has to confirm the exact entry name before we touch the file system.
            if (!CleanGuardService.ConfirmCleanGuards(_lastScan.Select(result => result.Entry).ToList()))
                return;

            var confirm = MessageBox.Show(
                Loc.Get("Cleaner_ConfirmCleanAll"),
                Loc.Get("Common_RunCleanerTitle"), MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
            if (confirm != DialogResult.Yes)
                return;

            // Passes a copy. After a cancellation, _lastScan keeps the results that were not
            // cleaned, and they can still be cleaned later.
            await RunCleanAsync(new List<ScanResult>(_lastScan));
        }

        /// <summary>
        /// Deletes the results produced by an analysis.
        /// </summary>
        private async Task RunCleanAsync(List<ScanResult> scans)
        {
            _cts = new CancellationTokenSource();
            SetBusy(true);
            // Run Cleaner becomes the Cancel button even when the clean was started from the tree
            // menu or the detail panel.
            btnClean.Enabled = true;
            btnClean.Text = Loc.Get("Common_Cancel");

            var progress = new Progress<string>(s => SetStatus(s));
            int totalCount = 0;
            long totalBytes = 0;
            var cleaned = new List<ScanResult>();
            int done = 0;
            SetProgress(0, scans.Count);
            bool cancelled = false;
            // Repainting of the summary list is suspended for the run and resumed in the finally
            // block.
            lvSummary.BeginUpdate();

            try
            {
                foreach (var result in scans)
                {
                    SetStatus(Loc.Format("Cleaner_Cleaning", result.Entry.Name));
                    // CleanAsync returns the item count and bytes freed for one result. These add
                    // up for the history row and the final status.
                    var (count, bytes) = await _cleaner.CleanAsync(result, progress, _cts.Token);
                    totalCount += count;
                    totalBytes += bytes;
                    // A result counts as cleaned only once CleanAsync has returned for it. The
                    // result interrupted by cancellation is not added.
                    cleaned.Add(result);
                    SetProgress(++done, scans.Count);
                }
            }
            catch (OperationCanceledException)
            {
                cancelled = true;
            }
            finally
            {
                lvSummary.EndUpdate();
                btnClean.Text = Loc.Get("Cleaner_BtnRun");
                _cts.Dispose();
                _cts = null;
            }

            // Nothing is recorded when no result finished, for example when a clean is cancelled
            // during its first entry.
            if (cleaned.Count > 0)
            {
                await RecordCleanAsync(totalCount, totalBytes);

                // Only rows that were actually cleaned are removed; on a cancellation the
                // rest stay in lvSummary and _lastScan and are still cleanable.
                foreach (var result in cleaned)
                {
                    _lastScan.Remove(result);
                    RemoveSummaryRow(result);
                }
            }

            // As after an analysis, the queued progress reports go first.
            await Task.Yield();
            SetBusy(false);
            var title = cancelled ? Loc.Get("Cleaner_Cancelled") : Loc.Get("Cleaner_Done");
            SetStatus(Loc.Format("Cleaner_DoneStatus", title, totalCount, ScanResult.FormatBytes(totalBytes)),
                emphasize: true);
        }

        /// <summary>
        /// Adds the history row of a finished clean and runs the post-clean commands; the command
        /// line's clean does the same.
        /// </summary>
        internal static async Task RecordCleanAsync(int totalCount, long totalBytes)
        {
            var settings = AppSettings.Instance;
            // With history disabled no row is added, but the settings are still saved and the
            // post-clean tasks still run.
            if (settings.CleanHistoryEnabled)
            {
                settings.CleanHistory.Add(new CleanHistoryEntry(DateTime.Now, totalBytes, totalCount));
                // Trim the log so it can never grow without bound.
                const int maxHistoryEntries = 50;
                // New rows are appended, so the oldest sit at the front. With 51 rows, one
                // RemoveAt(0) leaves the newest 50.
                while (settings.CleanHistory.Count > maxHistoryEntries)
                    settings.CleanHistory.RemoveAt(0);
            }
            settings.Save();
            await PostCleanTaskRunner.RunAsync();
        }

        private void LvSummary_SizeChanged(object sender, EventArgs e)
        {
            // Keep the Entry column filling the remaining width while the numeric columns stay fixed.
            var fixedWidth = colSummaryFiles.Width + colSummaryReg.Width + colSummarySize.Width;
            // For example, a client width of 384 minus 50 + 55 + 80 for the fixed columns and 4
            // spare gives 195. A narrower list keeps at least 120.
            colSummaryEntry.Width = Math.Max(120, lvSummary.ClientSize.Width - fixedWidth - 4);
        }

        private void AddSummaryRow(ScanResult result)
        {
            // The scan result goes in Tag, and sorting, double-click and row removal all find the
            // result through it.
            var item = new ListViewItem(result.Entry.Name) { Tag = result };
            item.SubItems.Add(result.FilesToDelete.Count.ToString());
            item.SubItems.Add(result.RegistryToDelete.Count.ToString());
            item.SubItems.Add(result.FormattedSize);
            lvSummary.Items.Add(item);
        }

        /// <summary>Drops a cleaned entry's summary row so it can no longer be cleaned again.</summary>
        private void RemoveSummaryRow(ScanResult result)
        {
            // Matches by reference to the exact ScanResult and stops at the first match.
            foreach (ListViewItem item in lvSummary.Items)
            {
                if (item.Tag != result)
                    continue;
                lvSummary.Items.Remove(item);
                break;
            }
        }

        private void LvSummary_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // Opens the detail panel for the first selected row. A row without a ScanResult tag is
            // ignored.
            if ((lvSummary.SelectedItems.Count > 0 ? lvSummary.SelectedItems[0] : null)?.Tag is not ScanResult result)
                return;

            ShowDetail(result);
        }

        private void LvSummary_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // The key selector is set before every sort, so typed keys are compared instead of
            // cell text.
            _summarySorter.KeySelector = SummarySortKey;
            _summarySorter.ToggleSort(e.Column);
            lvSummary.Sort();
        }

        private void LvDetail_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            _detailSorter.KeySelector = DetailSortKey;
            _detailSorter.ToggleSort(e.Column);
            lvDetail.Sort();
        }

        private static IComparable SummarySortKey(ListViewItem item, int column)
        {
            if (item.Tag is ScanResult result)
            {
                // Column 0 sorts by name, and columns 1 to 3 by numeric counts and byte totals. As
                // a result 10 files sorts after 9, while as text it would come before.
                return column switch
                {
                    0 => result.Entry.Name,
                    1 => result.FilesToDelete.Count,
                    2 => result.RegistryToDelete.Count,
                    3 => result.TotalBytes,
                    _ => item.SubItems[column].Text
                };
            }
            return item.SubItems[column].Text;
        }

        private IComparable DetailSortKey(ListViewItem item, int column)
        {
            // The size column sorts by the byte count found by path in the shown result. Registry
            // rows and paths without a size get -1, so they sort below every file; other columns
            // compare text.
            if (column == 2)
            {
                var path = item.SubItems[1].Text;
                return _detailResult != null && _detailResult.FileSizes.TryGetValue(path, out var size) ? size : -1L;
            }
            return item.SubItems[column].Text;
        }

        private void BtnBack_Click(object sender, EventArgs e)
        {
            ShowSummary();
        }

        private void ShowSummary()
        {
            // Clearing _detailResult makes the detail Delete handler do nothing until a row is
            // opened again.
            _detailResult = null;
            pnlDetail.Visible = false;
            pnlSummary.Visible = true;
        }

        private void ShowDetail(ScanResult result)
        {
            _detailResult = result;
            lblDetailTitle.Text = result.Entry.Name;

            // One row per file and per registry item, files first. For example, 3 files and 2 keys
            // fill slots 0 to 2 and 3 to 4.
            var items = new ListViewItem[result.FilesToDelete.Count + result.RegistryToDelete.Count];
            int i = 0;
            foreach (var path in result.FilesToDelete)
            {
                // A file missing from FileSizes gets a size of 0, the value TryGetValue leaves on
                // a miss.
                result.FileSizes.TryGetValue(path, out var bytes);
                items[i++] = new ListViewItem(new[] { Loc.Get("Common_File"), path, ScanResult.FormatBytes(bytes) });
            }
            foreach (var reg in result.RegistryToDelete)
            {
                // Registry rows carry their item in Tag, which LvDetail_MouseUp uses to enable the
                // registry exclusion. File rows are recognized by their type text instead.
                items[i++] = new ListViewItem(new[] { Loc.Get("Common_Registry"), reg.ToString(), "" }) { Tag = reg };
            }

            // All rows are added in one batch between BeginUpdate and EndUpdate.
            lvDetail.BeginUpdate();
            lvDetail.Items.Clear();
            lvDetail.Items.AddRange(items);
            lvDetail.EndUpdate();

            pnlSummary.Visible = false;
            pnlDetail.Visible = true;
        }

        private async void BtnDetailDelete_Click(object sender, EventArgs e)
        {
            if (_detailResult == null || _busy)
                return;

            var result = _detailResult;
            // Internal=No entries go through the exact-typed confirmation before any deletion.
            if (!CleanGuardService.ConfirmCleanGuards(new[] { result.Entry }))
                return;

            var confirm = MessageBox.Show(
                Loc.Format("Cleaner_ConfirmDelete", result.FilesToDelete.Count, result.RegistryToDelete.Count, result.Entry.Name, result.FormattedSize),
                Loc.Get("Common_RunCleanerTitle"), MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
            if (confirm != DialogResult.Yes)
                return;

            // The view goes back to the summary before cleaning, and the deleted result's row is
            // removed from it once cleaned.
            ShowSummary();
            await RunCleanAsync(new List<ScanResult> { result });
        }

        private void LvDetail_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right)
                return;

            // Remembers the row under the cursor for the menu handlers. An empty spot stores null
            // and disables every item.
            var hit = lvDetail.GetItemAt(e.X, e.Y);
            _contextDetailItem = hit;
            
            if (hit != null)
            {
                hit.Selected = true;
                hit.Focused = true;
            }

            // Files are recognized by the localized type text in the first column, so it must
            // match the text ShowDetail wrote.
            var isFile = hit != null && hit.SubItems[0].Text == Loc.Get("Common_File");
            var isReg = hit?.Tag is RegistryItemToDelete;

            miOpenFolder.Enabled = isFile;
            miExcludeFile.Enabled = isFile;
            miExcludeFolder.Enabled = isFile;
            miExcludeRegistry.Enabled = isReg;
        }

        private void MiOpenFolder_Click(object sender, EventArgs e)
        {
            var path = _contextDetailItem?.SubItems[1].Text;
            if (string.IsNullOrEmpty(path)) return;

            try
            {
                // Explorer opens the containing folder with the file selected, and any failure to
                // start it is ignored.
                Process.Start("explorer.exe", $"/select,\"{path}\"");
            }
            catch { }
        }

        private void MiExcludeFile_Click(object sender, EventArgs e)
        {
            var path = _contextDetailItem?.SubItems[1].Text;
            if (string.IsNullOrEmpty(path)) return;

            var folder = Path.GetDirectoryName(path);
            var fileName = Path.GetFileName(path);
            if (string.IsNullOrEmpty(folder) || string.IsNullOrEmpty(fileName)) return;

            // The rule is FILE, the folder and the file name joined by '|'. For example,
            // C:\Temp\a.log gives FILE|C:\Temp|a.log.
            AddGlobalExclusion($"FILE|{folder}|{fileName}");
        }

        private void MiExcludeFolder_Click(object sender, EventArgs e)
        {
            var path = _contextDetailItem?.SubItems[1].Text;
            if (string.IsNullOrEmpty(path)) return;

            var folder = Path.GetDirectoryName(path);
            if (string.IsNullOrEmpty(folder)) return;

            // Excludes the file's parent folder rather than the file. For example, C:\Temp\a.log
            // gives PATH|C:\Temp.
            AddGlobalExclusion($"PATH|{folder}");
        }

        private void MiExcludeRegistry_Click(object sender, EventArgs e)
        {
            if (_contextDetailItem?.Tag is not RegistryItemToDelete reg)
                return;

            AddGlobalExclusion($"REG|{reg.KeyPath}");
        }

        private void AddGlobalExclusion(string rule)
        {
            var settings = AppSettings.Instance;
            // A rule already present, ignoring case, is not added again, but exclusions are still
            // switched on and the settings saved. The lists on screen are left as they are.
            if (!settings.GlobalExclusions.Any(r => string.Equals(r, rule, StringComparison.OrdinalIgnoreCase)))
            {
                settings.GlobalExclusions.Add(rule);
            }
            settings.GlobalExclusionsEnabled = true;
            settings.Save();

            SetStatus(Loc.Get("Cleaner_AddedExclusion"));
        }

        private void SetStatus(string text, bool emphasize = false)
        {
            // Clean runs on a background thread; hop to the UI thread before touching
            // controls created there.
            if (lblSummaryText.InvokeRequired)
            {
                lblSummaryText.Invoke(new Action(() => SetStatus(text, emphasize)));
                return;
            }
            lblSummaryText.Text = text;
            // Emphasized text, used for the final summaries, is black; other status text is gray.
            lblSummaryText.ForeColor = emphasize ? Color.Black : Color.Gray;
        }

        private void SetBusy(bool busy, bool showProgress = true)
        {
            // Visibility is set only when becoming busy, so the bar and percent stay visible with
            // their last values after the work ends.
            if (busy)
            {
                progressBar.Visible = showProgress;
                lblProgressPercent.Visible = showProgress;
            }
            _busy = busy;
            btnAnalyze.Enabled = !busy;
            btnClean.Enabled = !busy;
        }

        private void SetProgress(int done, int total)
        {
            // The maximum is at least 1, and the value is clamped to 0 through Maximum. For
            // example, 3 of 8 gives 300 / 8 = 37%, because integer division rounds down.
            progressBar.Maximum = Math.Max(total, 1);
            progressBar.Value = Math.Min(Math.Max(done, 0), progressBar.Maximum);
            lblProgressPercent.Text = string.Format("{0}%", progressBar.Value * 100 / progressBar.Maximum);
        }

        protected override void Dispose(bool disposing)
        {
            // Disposing the designer container also disposes both context menus, which were
            // created inside it.
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and places every control, wires the event handlers, and sets the default English
        /// texts that ApplyLocalization then replaces.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            pnlTop = new Panel();
            progressBar = new ProgressBar();
            lblProgressPercent = new Label();
            pnlBottom = new Panel();
            btnClean = new Button();
            btnAnalyze = new Button();
            splitMain = new SplitContainer();
            tabCategories = new TabControl();
            tabWindows = new TabPage();
            treeWindows = new TreeView();
            cmTreeEntry = new ContextMenuStrip(components);
            miCheckAll = new ToolStripMenuItem();
            miUncheckAll = new ToolStripMenuItem();
            sepTreeMenu1 = new ToolStripSeparator();
            miAnalyzeEntry = new ToolStripMenuItem();
            miCleanEntry = new ToolStripMenuItem();
            miExplainEntry = new ToolStripMenuItem();
            miShowSource = new ToolStripMenuItem();
            sepTreeMenu2 = new ToolStripSeparator();
            miRestoreDefault = new ToolStripMenuItem();
            tabApplications = new TabPage();
            treeApps = new TreeView();
            grpResults = new GroupBox();
            pnlDetail = new Panel();
            lvDetail = new ListView();
            colDetailType = new ColumnHeader();
            colDetailPath = new ColumnHeader();
            colDetailSize = new ColumnHeader();
            cmDetailEntry = new ContextMenuStrip(components);
            miOpenFolder = new ToolStripMenuItem();
            miDetailSep = new ToolStripSeparator();
            miExcludeFile = new ToolStripMenuItem();
            miExcludeFolder = new ToolStripMenuItem();
            miExcludeRegistry = new ToolStripMenuItem();
            pnlDetailHeader = new Panel();
            lblDetailTitle = new Label();
            btnBack = new Button();
            btnDetailDelete = new Button();
            pnlSummary = new Panel();
            lvSummary = new ListView();
            colSummaryEntry = new ColumnHeader();
            colSummaryFiles = new ColumnHeader();
            colSummaryReg = new ColumnHeader();
            colSummarySize = new ColumnHeader();
            lblSummaryText = new TextBox();
            pnlTop.SuspendLayout();
            pnlBottom.SuspendLayout();
            ((ISupportInitialize)splitMain).BeginInit();
            splitMain.Panel1.SuspendLayout();
            splitMain.Panel2.SuspendLayout();
            splitMain.SuspendLayout();
            tabCategories.SuspendLayout();
            tabWindows.SuspendLayout();
            cmTreeEntry.SuspendLayout();
            tabApplications.SuspendLayout();
            grpResults.SuspendLayout();
            pnlDetail.SuspendLayout();
            cmDetailEntry.SuspendLayout();
            pnlDetailHeader.SuspendLayout();
            pnlSummary.SuspendLayout();
            SuspendLayout();

            // pnlTop
            pnlTop.Controls.Add(progressBar);
            pnlTop.Controls.Add(lblProgressPercent);
            pnlTop.Dock = DockStyle.Top;
            pnlTop.Location = new Point(0, 0);
            pnlTop.Name = "pnlTop";
            pnlTop.Size = new Size(390, 14);
            pnlTop.TabIndex = 1;

            // progressBar
            progressBar.Dock = DockStyle.Fill;
            progressBar.Location = new Point(0, 0);
            progressBar.Name = "progressBar";
            progressBar.Size = new Size(339, 14);
            progressBar.Style = ProgressBarStyle.Continuous;
            progressBar.TabIndex = 1;
            progressBar.Visible = false;

            // lblProgressPercent
            lblProgressPercent.BackColor = Color.Transparent;
            lblProgressPercent.Dock = DockStyle.Right;
            lblProgressPercent.ForeColor = Color.Black;
            lblProgressPercent.Location = new Point(339, 0);
            lblProgressPercent.Name = "lblProgressPercent";
            lblProgressPercent.Size = new Size(51, 14);
            lblProgressPercent.TabIndex = 0;
            lblProgressPercent.TextAlign = ContentAlignment.MiddleCenter;
            lblProgressPercent.Visible = false;

            // pnlBottom
            pnlBottom.Controls.Add(btnClean);
            pnlBottom.Controls.Add(btnAnalyze);
            pnlBottom.Dock = DockStyle.Bottom;
            pnlBottom.Location = new Point(0, 468);
            pnlBottom.Name = "pnlBottom";
            pnlBottom.Size = new Size(390, 40);
            pnlBottom.TabIndex = 2;

            // btnClean
            btnClean.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnClean.AutoEllipsis = true;
            btnClean.Location = new Point(267, 7);
            btnClean.Name = "btnClean";
            btnClean.Size = new Size(120, 30);
            btnClean.TabIndex = 1;
            btnClean.Text = "Run Cleaner";
            btnClean.UseVisualStyleBackColor = true;
            btnClean.Click += BtnClean_Click;

            // btnAnalyze
            btnAnalyze.AutoEllipsis = true;
            btnAnalyze.Location = new Point(0, 7);
            btnAnalyze.Name = "btnAnalyze";
            btnAnalyze.Size = new Size(130, 30);
            btnAnalyze.TabIndex = 0;
            btnAnalyze.Text = "Analyze";
            btnAnalyze.UseVisualStyleBackColor = true;
            btnAnalyze.Click += BtnAnalyze_Click;

            // splitMain
            splitMain.Dock = DockStyle.Fill;
            splitMain.Location = new Point(6, 6);
            splitMain.Name = "splitMain";
            splitMain.Panel1.Controls.Add(tabCategories);
            splitMain.Panel2.Controls.Add(grpResults);
            splitMain.Panel2.Controls.Add(pnlBottom);
            splitMain.Panel2.Controls.Add(pnlTop);
            splitMain.Size = new Size(688, 508);
            splitMain.SplitterDistance = 294;
            splitMain.TabIndex = 1;

            // tabCategories
            tabCategories.Controls.Add(tabWindows);
            tabCategories.Controls.Add(tabApplications);
            tabCategories.Dock = DockStyle.Fill;
            tabCategories.Location = new Point(0, 0);
            tabCategories.Name = "tabCategories";
            tabCategories.SelectedIndex = 0;
            tabCategories.Size = new Size(294, 508);
            tabCategories.TabIndex = 0;

            // tabWindows
            tabWindows.Controls.Add(treeWindows);
            tabWindows.Location = new Point(4, 22);
            tabWindows.Name = "tabWindows";
            tabWindows.Padding = new Padding(3);
            tabWindows.Size = new Size(286, 482);
            tabWindows.TabIndex = 0;
            tabWindows.Text = "Windows";
            tabWindows.UseVisualStyleBackColor = true;

            // treeWindows
            treeWindows.BorderStyle = BorderStyle.None;
            treeWindows.CheckBoxes = true;
            treeWindows.ContextMenuStrip = cmTreeEntry;
            treeWindows.Dock = DockStyle.Fill;
            treeWindows.Location = new Point(3, 3);
            treeWindows.Name = "treeWindows";
            treeWindows.ShowLines = false;
            treeWindows.ShowPlusMinus = false;
            treeWindows.ShowRootLines = false;
            treeWindows.Size = new Size(280, 476);
            treeWindows.TabIndex = 0;
            treeWindows.AfterCheck += Tree_AfterCheck;
            treeWindows.NodeMouseClick += Tree_NodeMouseClick;

            // cmTreeEntry
            cmTreeEntry.Items.AddRange(new ToolStripItem[] { miCheckAll, miUncheckAll, sepTreeMenu1, miAnalyzeEntry, miCleanEntry, miExplainEntry, miShowSource, sepTreeMenu2, miRestoreDefault });
            cmTreeEntry.Name = "cmTreeEntry";
            cmTreeEntry.RenderMode = ToolStripRenderMode.System;
            cmTreeEntry.Size = new Size(182, 170);

            // miCheckAll
            miCheckAll.Name = "miCheckAll";
            miCheckAll.Size = new Size(181, 22);
            miCheckAll.Text = "Check all";
            miCheckAll.Click += MiCheckAll_Click;

            // miUncheckAll
            miUncheckAll.Name = "miUncheckAll";
            miUncheckAll.Size = new Size(181, 22);
            miUncheckAll.Text = "Uncheck all";
            miUncheckAll.Click += MiUncheckAll_Click;

            // sepTreeMenu1
            sepTreeMenu1.Name = "sepTreeMenu1";
            sepTreeMenu1.Size = new Size(178, 6);

            // miAnalyzeEntry
            miAnalyzeEntry.Name = "miAnalyzeEntry";
            miAnalyzeEntry.Size = new Size(181, 22);
            miAnalyzeEntry.Text = "Analyze";
            miAnalyzeEntry.Click += MiAnalyzeEntry_Click;

            // miCleanEntry
            miCleanEntry.Name = "miCleanEntry";
            miCleanEntry.Size = new Size(181, 22);
            miCleanEntry.Text = "Clean";
            miCleanEntry.Click += MiCleanEntry_Click;

            // miExplainEntry
            miExplainEntry.Name = "miExplainEntry";
            miExplainEntry.Size = new Size(181, 22);
            miExplainEntry.Text = "Explain with AI";
            miExplainEntry.Click += MiExplainEntry_Click;

            // miShowSource
            miShowSource.Name = "miShowSource";
            miShowSource.Size = new Size(181, 22);
            miShowSource.Text = "Show source";
            miShowSource.Click += MiShowSource_Click;

            // sepTreeMenu2
            sepTreeMenu2.Name = "sepTreeMenu2";
            sepTreeMenu2.Size = new Size(178, 6);

            // miRestoreDefault
            miRestoreDefault.Name = "miRestoreDefault";
            miRestoreDefault.Size = new Size(181, 22);
            miRestoreDefault.Text = "Restore default state";
            miRestoreDefault.Click += MiRestoreDefault_Click;

            // tabApplications
            tabApplications.Controls.Add(treeApps);
            tabApplications.Location = new Point(4, 22);
            tabApplications.Name = "tabApplications";
            tabApplications.Padding = new Padding(3);
            tabApplications.Size = new Size(286, 482);
            tabApplications.TabIndex = 1;
            tabApplications.Text = "Applications";
            tabApplications.UseVisualStyleBackColor = true;

            // treeApps
            treeApps.BorderStyle = BorderStyle.None;
            treeApps.CheckBoxes = true;
            treeApps.ContextMenuStrip = cmTreeEntry;
            treeApps.Dock = DockStyle.Fill;
            treeApps.Location = new Point(3, 3);
            treeApps.Name = "treeApps";
            treeApps.ShowLines = false;
            treeApps.ShowPlusMinus = false;
            treeApps.ShowRootLines = false;
            treeApps.Size = new Size(280, 476);
            treeApps.TabIndex = 0;
            treeApps.AfterCheck += Tree_AfterCheck;
            treeApps.NodeMouseClick += Tree_NodeMouseClick;

            // grpResults
            grpResults.Controls.Add(pnlDetail);
            grpResults.Controls.Add(pnlSummary);
            grpResults.Controls.Add(lblSummaryText);
            grpResults.Dock = DockStyle.Fill;
            grpResults.Location = new Point(0, 14);
            grpResults.Name = "grpResults";
            grpResults.Size = new Size(390, 454);
            grpResults.TabIndex = 0;
            grpResults.TabStop = false;

            // pnlDetail
            pnlDetail.Controls.Add(lvDetail);
            pnlDetail.Controls.Add(pnlDetailHeader);
            pnlDetail.Dock = DockStyle.Fill;
            pnlDetail.Location = new Point(3, 112);
            pnlDetail.Name = "pnlDetail";
            pnlDetail.Size = new Size(384, 339);
            pnlDetail.TabIndex = 1;
            pnlDetail.Visible = false;

            // lvDetail
            lvDetail.BorderStyle = BorderStyle.None;
            lvDetail.Columns.AddRange(new ColumnHeader[] { colDetailType, colDetailPath, colDetailSize });
            lvDetail.ContextMenuStrip = cmDetailEntry;
            lvDetail.Dock = DockStyle.Fill;
            lvDetail.FullRowSelect = true;
            lvDetail.HideSelection = false;
            lvDetail.Location = new Point(0, 28);
            lvDetail.Name = "lvDetail";
            lvDetail.Size = new Size(384, 311);
            lvDetail.TabIndex = 1;
            lvDetail.UseCompatibleStateImageBehavior = false;
            lvDetail.View = View.Details;
            lvDetail.ColumnClick += LvDetail_ColumnClick;
            lvDetail.MouseUp += LvDetail_MouseUp;

            // colDetailType
            colDetailType.Text = "Type";
            colDetailType.Width = 70;

            // colDetailPath
            colDetailPath.Text = "Path";
            colDetailPath.Width = 220;

            // colDetailSize
            colDetailSize.Text = "Size";
            colDetailSize.TextAlign = HorizontalAlignment.Right;
            colDetailSize.Width = 80;

            // cmDetailEntry
            cmDetailEntry.Items.AddRange(new ToolStripItem[] { miOpenFolder, miDetailSep, miExcludeFile, miExcludeFolder, miExcludeRegistry });
            cmDetailEntry.Name = "cmDetailEntry";
            cmDetailEntry.Size = new Size(200, 98);

            // miOpenFolder
            miOpenFolder.Name = "miOpenFolder";
            miOpenFolder.Size = new Size(199, 22);
            miOpenFolder.Text = "Open folder";
            miOpenFolder.Click += MiOpenFolder_Click;

            // miDetailSep
            miDetailSep.Name = "miDetailSep";
            miDetailSep.Size = new Size(196, 6);

            // miExcludeFile
            miExcludeFile.Name = "miExcludeFile";
            miExcludeFile.Size = new Size(199, 22);
            miExcludeFile.Text = "Exclude this file";
            miExcludeFile.Click += MiExcludeFile_Click;

            // miExcludeFolder
            miExcludeFolder.Name = "miExcludeFolder";
            miExcludeFolder.Size = new Size(199, 22);
            miExcludeFolder.Text = "Exclude this folder";
            miExcludeFolder.Click += MiExcludeFolder_Click;

            // miExcludeRegistry
            miExcludeRegistry.Name = "miExcludeRegistry";
            miExcludeRegistry.Size = new Size(199, 22);
            miExcludeRegistry.Text = "Exclude this registry key";
            miExcludeRegistry.Click += MiExcludeRegistry_Click;

            // pnlDetailHeader
            pnlDetailHeader.Controls.Add(lblDetailTitle);
            pnlDetailHeader.Controls.Add(btnBack);
            pnlDetailHeader.Controls.Add(btnDetailDelete);
            pnlDetailHeader.Dock = DockStyle.Top;
            pnlDetailHeader.Location = new Point(0, 0);
            pnlDetailHeader.Name = "pnlDetailHeader";
            pnlDetailHeader.Size = new Size(384, 28);
            pnlDetailHeader.TabIndex = 0;

            // lblDetailTitle
            lblDetailTitle.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            lblDetailTitle.AutoEllipsis = true;
            lblDetailTitle.Location = new Point(152, 7);
            lblDetailTitle.Name = "lblDetailTitle";
            lblDetailTitle.Size = new Size(162, 17);
            lblDetailTitle.TabIndex = 1;

            // btnBack
            btnBack.FlatAppearance.BorderColor = Color.LightSteelBlue;
            btnBack.FlatStyle = FlatStyle.Flat;
            btnBack.Location = new Point(3, 3);
            btnBack.Name = "btnBack";
            btnBack.Size = new Size(143, 22);
            btnBack.TabIndex = 0;
            btnBack.Text = "< View summary results";
            btnBack.UseVisualStyleBackColor = true;
            btnBack.Click += BtnBack_Click;

            // btnDetailDelete
            btnDetailDelete.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnDetailDelete.FlatAppearance.BorderColor = Color.RosyBrown;
            btnDetailDelete.FlatStyle = FlatStyle.Flat;
            btnDetailDelete.Location = new Point(320, 3);
            btnDetailDelete.Name = "btnDetailDelete";
            btnDetailDelete.Size = new Size(60, 22);
            btnDetailDelete.TabIndex = 2;
            btnDetailDelete.Text = "Delete";
            btnDetailDelete.UseVisualStyleBackColor = true;
            btnDetailDelete.Click += BtnDetailDelete_Click;

            // pnlSummary
            pnlSummary.Controls.Add(lvSummary);
            pnlSummary.Dock = DockStyle.Fill;
            pnlSummary.Location = new Point(3, 112);
            pnlSummary.Name = "pnlSummary";
            pnlSummary.Size = new Size(384, 339);
            pnlSummary.TabIndex = 0;
            pnlSummary.Visible = false;

            // lvSummary
            lvSummary.BorderStyle = BorderStyle.None;
            lvSummary.Columns.AddRange(new ColumnHeader[] { colSummaryEntry, colSummaryFiles, colSummaryReg, colSummarySize });
            lvSummary.Dock = DockStyle.Fill;
            lvSummary.FullRowSelect = true;
            lvSummary.HideSelection = false;
            lvSummary.Location = new Point(0, 0);
            lvSummary.Name = "lvSummary";
            lvSummary.Size = new Size(384, 339);
            lvSummary.TabIndex = 0;
            lvSummary.UseCompatibleStateImageBehavior = false;
            lvSummary.View = View.Details;
            lvSummary.ColumnClick += LvSummary_ColumnClick;
            lvSummary.SizeChanged += LvSummary_SizeChanged;
            lvSummary.MouseDoubleClick += LvSummary_MouseDoubleClick;

            // colSummaryEntry
            colSummaryEntry.Text = "Entry";
            colSummaryEntry.Width = 160;

            // colSummaryFiles
            colSummaryFiles.Text = "Files";
            colSummaryFiles.Width = 50;

            // colSummaryReg
            colSummaryReg.Text = "Registry";
            colSummaryReg.Width = 55;

            // colSummarySize
            colSummarySize.Text = "Size";
            colSummarySize.Width = 80;

            // lblSummaryText
            lblSummaryText.BackColor = Color.White;
            lblSummaryText.BorderStyle = BorderStyle.None;
            lblSummaryText.Dock = DockStyle.Top;
            lblSummaryText.ForeColor = Color.DimGray;
            lblSummaryText.Location = new Point(3, 16);
            lblSummaryText.Margin = new Padding(5, 3, 3, 3);
            lblSummaryText.Multiline = true;
            lblSummaryText.Name = "lblSummaryText";
            lblSummaryText.ReadOnly = true;
            lblSummaryText.Size = new Size(384, 96);
            lblSummaryText.TabIndex = 2;
            lblSummaryText.TabStop = false;
            lblSummaryText.Text = "Ready";
            lblSummaryText.WordWrap = false;

            // CleanerView
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(splitMain);
            Name = "CleanerView";
            Padding = new Padding(6);
            Size = new Size(700, 520);

            pnlTop.ResumeLayout(false);
            pnlBottom.ResumeLayout(false);
            splitMain.Panel1.ResumeLayout(false);
            splitMain.Panel2.ResumeLayout(false);
            ((ISupportInitialize)splitMain).EndInit();
            splitMain.ResumeLayout(false);
            tabCategories.ResumeLayout(false);
            tabWindows.ResumeLayout(false);
            cmTreeEntry.ResumeLayout(false);
            tabApplications.ResumeLayout(false);
            grpResults.ResumeLayout(false);
            grpResults.PerformLayout();
            pnlDetail.ResumeLayout(false);
            cmDetailEntry.ResumeLayout(false);
            pnlDetailHeader.ResumeLayout(false);
            pnlSummary.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
