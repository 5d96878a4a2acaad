/*
 * These tests build MainForm and OptionsView and switch pages by calling their private navigation
 * handlers through Ui. They check which page is visible afterwards. The first waits until the
 * cleaner summary no longer shows the loading text, then switches to Options and back. The second
 * edits the post-clean page and expects closing the window to save those edits. The third opens
 * every options page in turn.
 */
using System.Linq;
using System.Windows.Forms;
using FluentCleaner.Classic.Views;
using FluentCleaner.Classic.Views.Settings;
using FluentCleaner.Services;
using Xunit;

namespace FluentCleaner.Classic.Tests;

[Collection("UI")]
public class StartTests
{
    [Fact]
    public void MainWindowShowsCleanerThenSwitchesToOptionsAndBack()
    {
        Ui.ResetSettings();
        using var form = new MainForm();
        form.Show();
        var content = Ui.Field<Panel>(form, "pnlContent");

        // The loading text is shown while the database loads, so the test waits for it to change
        // before checking visibility.
        Assert.True(Ui.WaitFor(() => Ui.Field<TextBox>(form.Cleaner, "lblSummaryText").Text != Services.Loc.Get("Cleaner_LoadingDb")));
        Assert.True(form.Cleaner.Visible);
        // pnlContent holds both views, and whichever of its first two controls is visible must be
        // the Cleaner.
        Assert.Same(form.Cleaner, content.Controls[0].Visible ? content.Controls[0] : content.Controls[1]);

        Ui.Click(form, "NavOptions_Click");
        Assert.True(form.Options.Visible);
        Assert.False(form.Cleaner.Visible);

        Ui.Click(form, "NavCleaner_Click");
        Assert.True(Ui.WaitFor(() => form.Cleaner.Visible));
        Assert.False(form.Options.Visible);
        form.Close();
    }

    [Fact]
    public void ClosingTheWindowSavesTheOpenOptionsPage()
    {
        Ui.ResetSettings();
        var form = new MainForm();
        form.Show();
        Ui.Click(form, "NavOptions_Click");
        Ui.Click(form.Options, "NavPostClean_Click");
        var page = Ui.Field<PostCleanSettingsView>(form.Options, "_postClean");
        Ui.Field<CheckBox>(page, "chkPostCleanEnabled").Checked = true;
        Ui.Field<TextBox>(page, "txtPostCleanCommands").Text = "echo saved";

        form.Close();
        // Reload reads the saved file back, so these assertions only pass if Close wrote the edits
        // to disk.
        AppSettings.Reload();

        Assert.True(AppSettings.Instance.PostCleanEnabled);
        Assert.Equal("echo saved", AppSettings.Instance.PostCleanCommands);
    }

    [Fact]
    public void EveryOptionsPageOpens()
    {
        using var options = new OptionsView();
        foreach (var nav in new[] { "NavDatabase_Click", "NavCookies_Click", "NavExclusions_Click", "NavPostClean_Click",
                     "NavHistory_Click", "NavAi_Click", "NavScheduler_Click", "NavHandoff_Click", "NavAbout_Click" })
        {
            Ui.Click(options, nav);
            var page = Ui.Field<Control>(options, "_currentPage");
            Assert.True(page.Visible, nav);
            // Single throws unless exactly one child of pnlSubContent is visible, so this also
            // proves that the previous page was hidden.
            Assert.Same(page, Ui.Field<Panel>(options, "pnlSubContent").Controls.Cast<Control>().Single(c => c.Visible));
        }
    }
}
