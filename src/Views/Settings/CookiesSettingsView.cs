/*
 * Manages a list of cookie domains to keep: a background scan fills the left list with detected
 * domains not already kept, and the user moves domains between the two lists, deletes their
 * cookies, or imports and exports the keep list as text. Two case-insensitive sets hold all state,
 * and every action changes a set and then calls RefreshLists, which rebuilds both ListViews from
 * the sets and the search boxes. A _loading flag stops scans and deletes from overlapping and
 * disables Refresh while one runs. LoadFromSettings replaces the kept set from AppSettings, and
 * Save writes it back sorted.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using FluentCleaner.Classic.Services;
using FluentCleaner.Services;

namespace FluentCleaner.Classic.Views.Settings
{
    /// <summary>Cookie exception manager with an automatic available list and explicit keep list.</summary>
    public partial class CookiesSettingsView : UserControl, ISettingsPage
    {
        /// <summary>
        /// Domains from the last scan only; replaced on each scan. The ignore-case comparer makes
        /// "Example.com" and "example.com" one entry.
        /// </summary>
        private readonly HashSet<string> _detected = new(StringComparer.OrdinalIgnoreCase);
        private readonly HashSet<string> _kept = new(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Set by both scan and delete; whichever starts second returns without doing anything.
        /// </summary>
        private bool _loading;

        /// <summary>
        /// InitializeComponent must run first because the later steps touch its controls. No scan
        /// happens here, so the available list stays empty until RefreshDomainsAsync is called.
        /// </summary>
        public CookiesSettingsView()
        {
            InitializeComponent();
            ApplyLocalization();
            LoadFromSettings();
            ResizeListColumns();
        }

        private void ApplyLocalization()
        {
            colAvailable.Text = Loc.Get("Cookies_Available");
            colKept.Text       = Loc.Get("Cookies_Kept");
            SetCueBanner(txtSearchAvailable, Loc.Get("Cookies_Search"));
            SetCueBanner(txtSearchKept, Loc.Get("Cookies_Search"));
            btnRefresh.Text    = Loc.Get("Cookies_Refresh");
            miKeep.Text        = Loc.Get("Cookies_MiKeep");
            miDelete.Text      = Loc.Get("Cookies_MiDelete");
            miRemove.Text      = Loc.Get("Cookies_MiRemove");
            miImport.Text      = Loc.Get("Cookies_MiImport");
            miExport.Text      = Loc.Get("Cookies_MiExport");
            miSelectAllAvailable.Text = miSelectAllKept.Text = Loc.Get("Cookies_MiSelectAll");
        }

        /// <summary>
        /// The set is cleared first, so a repeated call replaces the kept domains rather than
        /// merging. Entries that normalize to an empty string are dropped.
        /// </summary>
        public void LoadFromSettings()
        {
            _kept.Clear();
            foreach (string domain in AppSettings.Instance.CookieDomainsToKeep
                         .Select(CookieService.NormalizeDomain))
                if (domain.Length > 0) _kept.Add(domain);
            RefreshLists();
        }

        /// <summary>
        /// Sorting gives the stored list a stable order however the set was filled.
        /// </summary>
        public void Save()
        {
            AppSettings.Instance.CookieDomainsToKeep = _kept
                .OrderBy(domain => domain, StringComparer.OrdinalIgnoreCase)
                .ToList();
        }

        /// <summary>
        /// Task.Run keeps the scan off the UI thread; the code after the await updates controls
        /// directly. The finally block re-enables Refresh even if the scan throws, and the
        /// exception still reaches the caller.
        /// </summary>
        public async Task RefreshDomainsAsync()
        {
            if (_loading) return;
            _loading = true;
            btnRefresh.Enabled = false;
            lblStatus.Text = Loc.Get("Cookies_Scanning");
            try
            {
                var result = await Task.Run(CookieService.ScanDomains);
                _detected.Clear();
                foreach (string domain in result.Domains) _detected.Add(domain);
                RefreshLists();
                // With 12 domains, 3 stores found and 1 unavailable, the unavailable variant is
                // used; with 0 unavailable the shorter message is shown.
                lblStatus.Text = result.StoresUnavailable > 0
                    ? Loc.Format("Cookies_StatusUnavailable", result.Domains.Count, result.StoresFound,
                        result.StoresUnavailable)
                    : Loc.Format("Cookies_Status", result.Domains.Count, result.StoresFound);
            }
            finally
            {
                _loading = false;
                btnRefresh.Enabled = true;
            }
        }

        /// <summary>
        /// Adding an already kept domain does nothing. The rebuild then hides kept domains from the
        /// available list.
        /// </summary>
        private void BtnKeep_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem item in lvAvailable.SelectedItems) _kept.Add(item.Text);
            RefreshLists();
        }

        /// <summary>
        /// A removed domain reappears in the available list only if it was found by the last scan.
        /// </summary>
        private void BtnRemove_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem item in lvKept.SelectedItems) _kept.Remove(item.Text);
            RefreshLists();
        }

        /// <summary>
        /// The first selected index is taken before the lists are rebuilt so the selection can move
        /// to whatever row takes its place afterwards.
        /// </summary>
        private async void DeleteSelected_Click(object sender, EventArgs e)
        {
            int nextIndex = lvAvailable.SelectedIndices.Count > 0 ? lvAvailable.SelectedIndices[0] : -1;
            string[] domains = lvAvailable.SelectedItems.Cast<ListViewItem>()
                .Select(item => item.Text)
                .ToArray();
            // Returns when a scan or delete is running or nothing is selected.
            if (_loading || domains.Length == 0) return;
            _loading = true;
            btnRefresh.Enabled = false;
            lblStatus.Text = Loc.Get("Cookies_Scanning");
            int unavailable = 0;
            try { unavailable = await Task.Run(() => CookieService.DeleteDomains(domains)); }
            finally
            {
                // The flag has to be cleared here, before the rescan, because RefreshDomainsAsync
                // returns at once while _loading is true.
                _loading = false;
                btnRefresh.Enabled = true;
            }
            await RefreshDomainsAsync();
            SelectNearestItem(lvAvailable, nextIndex);
            // Written after the rescan so it replaces the scan's status text.
            if (unavailable > 0) lblStatus.Text = Loc.Format("Cookies_DeleteUnavailable", unavailable);
        }

        /// <summary>
        /// Both menus share this handler, so the sender decides which list is selected.
        /// </summary>
        private void SelectAll_Click(object? sender, EventArgs e)
        {
            var list = sender == miSelectAllKept ? lvKept : lvAvailable;
            list.BeginUpdate();
            foreach (ListViewItem item in list.Items) item.Selected = true;
            list.EndUpdate();
            list.Focus();
        }

        /// <summary>
        /// Clamps to the last row: preferred index 5 with 3 rows left selects index 2. A negative
        /// index or an empty list selects nothing.
        /// </summary>
        private static void SelectNearestItem(ListView list, int preferredIndex)
        {
            if (preferredIndex < 0 || list.Items.Count == 0) return;
            var item = list.Items[Math.Min(preferredIndex, list.Items.Count - 1)];
            item.Selected = true;
            item.Focused = true;
            item.EnsureVisible();
            list.Focus();
        }

        /// <summary>
        /// Imported domains are merged into the kept set, not replacing it. Lines that are blank or
        /// start with "#", ";" or "[" are skipped.
        /// </summary>
        private void Import_Click(object sender, EventArgs e)
        {
            using var dialog = new OpenFileDialog();
            dialog.Filter = Loc.Get("Cookies_TextFileFilter");
            dialog.Multiselect = false;
            if (dialog.ShowDialog(this) != DialogResult.OK) return;

            try
            {
                foreach (string line in File.ReadLines(dialog.FileName))
                {
                    string trimmed = line.Trim();
                    if (trimmed.Length == 0 || trimmed.StartsWith("#")
                        || trimmed.StartsWith(";")
                        || trimmed.StartsWith("["))
                        continue;
                    string domain = CookieService.NormalizeDomain(trimmed);
                    if (domain.Length > 0) _kept.Add(domain);
                }
                RefreshLists();
            }
            catch (Exception ex)
            {
                // Any read error is shown in the status label; domains added before the error stay
                // in the kept set.
                lblStatus.Text = ex.Message;
            }
        }

        private void Export_Click(object sender, EventArgs e)
        {
            using var dialog = new SaveFileDialog();
            dialog.Filter = Loc.Get("Cookies_TextFileFilter");
            dialog.FileName = "cookies.txt";
            dialog.DefaultExt = "txt";
            dialog.AddExtension = true;
            if (dialog.ShowDialog(this) != DialogResult.OK) return;

            try
            {
                // One domain per line, in the same order Save uses.
                File.WriteAllLines(dialog.FileName, _kept
                    .OrderBy(domain => domain, StringComparer.OrdinalIgnoreCase));
            }
            catch (Exception ex)
            {
                lblStatus.Text = ex.Message;
            }
        }

        private async void BtnRefresh_Click(object sender, EventArgs e)
        {
            await RefreshDomainsAsync();
        }

        private void Search_TextChanged(object sender, EventArgs e)
        {
            RefreshLists();
        }

        private void LvAvailable_DoubleClick(object sender, EventArgs e)
        {
            BtnKeep_Click(sender, e);
        }

        private void LvKept_DoubleClick(object sender, EventArgs e)
        {
            BtnRemove_Click(sender, e);
        }

        /// <summary>
        /// A right click on an unselected row selects only that row, so the context menu acts on
        /// it. A right click on empty space clears the selection, which disables the menu's
        /// selection actions. Other buttons are ignored.
        /// </summary>
        private void CookieList_MouseDown(object? sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right || sender is not ListView list) return;
            var item = list.GetItemAt(e.X, e.Y);
            if (item == null) { list.SelectedItems.Clear(); return; }
            if (!item.Selected) { list.SelectedItems.Clear(); item.Selected = true; }
        }

        /// <summary>
        /// Shared by both menus, so it sets every item in both whichever menu opens.
        /// </summary>
        private void CookieMenu_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            miKeep.Enabled = miDelete.Enabled = lvAvailable.SelectedItems.Count > 0;
            miRemove.Enabled = lvKept.SelectedItems.Count > 0;
            miExport.Enabled = _kept.Count > 0;
            miSelectAllAvailable.Enabled = lvAvailable.Items.Count > 0;
            miSelectAllKept.Enabled = lvKept.Items.Count > 0;
        }

        private void RefreshLists()
        {
            // Kept domains are filtered out here, so no domain shows in both lists.
            FillList(lvAvailable, _detected.Where(domain => !_kept.Contains(domain)), txtSearchAvailable.Text);
            FillList(lvKept, _kept, txtSearchKept.Text);
            ResizeListColumns();
        }

        /// <summary>
        /// Items are recreated on every call, so the selection is carried over by text. The filter
        /// is a case-insensitive substring match: "goo" matches both "google.com" and
        /// "accounts.google.com".
        /// </summary>
        private static void FillList(ListView list, IEnumerable<string> domains, string search)
        {
            var selected = list.SelectedItems.Cast<ListViewItem>().Select(item => item.Text)
                .ToHashSet(StringComparer.OrdinalIgnoreCase);
            string filter = search.Trim();
            var rows = domains
                .Where(domain => filter.Length == 0
                                 || domain.IndexOf(filter, StringComparison.CurrentCultureIgnoreCase) >= 0)
                .OrderBy(domain => domain, StringComparer.CurrentCultureIgnoreCase)
                .Select(domain => new ListViewItem(domain) { Selected = selected.Contains(domain) })
                .ToArray();
            list.BeginUpdate();
            list.Items.Clear();
            list.Items.AddRange(rows);
            list.EndUpdate();
        }

        private void CookiesSettingsView_Resize(object sender, EventArgs e)
        {
            ResizeListColumns();
        }

        private void ResizeListColumns()
        {
            // Math.Max keeps the width from going negative when a list has no client width.
            colAvailable.Width = Math.Max(0, lvAvailable.ClientSize.Width - 1);
            colKept.Width = Math.Max(0, lvKept.ClientSize.Width - 1);
        }

        private static void SetCueBanner(TextBox textBox, string text)
        {
            // The parameter of 1 keeps the hint visible while the box has focus, until text is
            // typed.
            const int editCueBannerMessage = 0x1501;
            // Reading Handle creates the control's window if it does not exist yet, so this works
            // before the control is shown.
            SendMessage(textBox.Handle, editCueBannerMessage, (IntPtr)1, text);
        }

        /// <summary>
        /// The Unicode charset marshals the text as UTF-16 for the edit control.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        private static extern IntPtr SendMessage(IntPtr window, int message, IntPtr parameter, string text);
    }
}
