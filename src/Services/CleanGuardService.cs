/*
 * Asks the user to confirm a clean in two stages: first when a selected entry belongs to a known
 * browser that is running now, then when any selected entry carries warning text. Each stage shows
 * a Yes/No box only when it has something to list, and otherwise returns true. The entries are
 * materialized once so both stages can enumerate them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using FluentCleaner.Models;

namespace FluentCleaner.Classic.Services
{
    internal static class CleanGuardService
    {
        // (processName, displayName, LangSecRef codes)
        private static readonly (string ProcessName, string DisplayName, int[] LangSecRefs)[] KnownBrowsers =
        [
            ("chrome",  "Google Chrome",  [3029]),
            ("firefox", "Mozilla Firefox", [3026]),
            ("msedge",  "Microsoft Edge",  [3006]),
            ("opera",   "Opera",           [3027, 3035]),
            ("brave",   "Brave",           [3034]),
            ("vivaldi", "Vivaldi",         [3033]),
        ];

        public static bool ConfirmCleanGuards(IEnumerable<CleanerEntry> entries)
        {
            // A sequence that is already a collection is used as is; anything else is copied to a
            // list, so a lazy query is not run once per stage.
            var list = entries as ICollection<CleanerEntry> ?? entries.ToList();

            // Because && short-circuits, declining the browser prompt means the warnings prompt is
            // never shown.
            return ConfirmRunningBrowsers(list)
                && ConfirmWarnings(list);
        }

        private static bool ConfirmRunningBrowsers(IEnumerable<CleanerEntry> entries)
        {
            // Entries without a LangSecRef map to -1, which matches no code in KnownBrowsers.
            var selectedCodes = entries
                .Select(e => e.LangSecRef ?? -1)
                .ToHashSet();

            var affectedBrowsers = KnownBrowsers
                .Where(b => b.LangSecRefs.Any(selectedCodes.Contains))
                .Where(b => Process.GetProcessesByName(b.ProcessName).Length > 0)
                .Select(b => b.DisplayName)
                .ToList();

            if (affectedBrowsers.Count == 0)
                return true;

            return MessageBox.Show(
                Loc.Format("CleanGuard_BrowsersMessage", string.Join(", ", affectedBrowsers)),
                Loc.Get("CleanGuard_BrowsersTitle"),
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Warning) == DialogResult.Yes;
        }

        private static bool ConfirmWarnings(IEnumerable<CleanerEntry> entries)
        {
            // Identical name-and-warning texts are listed once, using ordinal comparison.
            var warnings = entries
                .Where(e => !string.IsNullOrWhiteSpace(e.Warning))
                .Select(e => $"{e.Name}\n{e.Warning}")
                .Distinct(StringComparer.Ordinal)
                .ToList();

            if (warnings.Count == 0)
                return true;

            return MessageBox.Show(
                Loc.Format("CleanGuard_WarningsMessage", string.Join("\n\n", warnings)),
                Loc.Get("CleanGuard_WarningsTitle"),
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Warning) == DialogResult.Yes;
        }
    }
}
