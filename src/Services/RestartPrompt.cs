using System.Diagnostics;
using System.Windows.Forms;

namespace FluentCleaner.Classic.Services;

/// <summary>
/// Shared "restart now?" prompt. Spawns a new instance of the app and exits
/// the current one when the user agrees.
/// </summary>
internal static class RestartPrompt
{
    public static void Show(IWin32Window owner)
    {
        var result = MessageBox.Show(
            owner,
            Loc.Get("Common_RestartMessage"),
            Loc.Get("Common_RestartTitle"),
            MessageBoxButtons.YesNo,
            MessageBoxIcon.Question);

        if (result != DialogResult.Yes)
            return;

        // The new instance starts before Exit, and Exit only begins shutdown, so both instances
        // briefly coexist.
        Process.Start(Application.ExecutablePath);
        Application.Exit();
    }
}
