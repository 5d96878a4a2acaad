/*
 * Drives the About page, the support dialog and the donation banner through their private handlers
 * and fields with the Ui helpers, then checks what reaches SupporterService and AppSettings.
 * SupporterService keeps its record and the banner's dismissal in static properties. Each test
 * therefore begins by deleting the supporter file from both folders and calling NewRun to reload
 * those properties, and NewRun is called again mid-test to play a restart. The settings tests
 * reset AppSettings first and call AppSettings.Reload at the end, which proves that edits reached
 * the disk and were not only shown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using FluentCleaner.Classic.Services;
using FluentCleaner.Classic.Views;
using FluentCleaner.Classic.Views.Settings;
using FluentCleaner.Services;
using Xunit;

namespace FluentCleaner.Classic.Tests;

/// <summary>
/// The UI collection keeps these tests from running in parallel with the other UI classes, which
/// share the same static settings and supporter state.
/// </summary>
[Collection("UI")]
public class AboutTests : IDisposable
{
    // Where SupporterService writes: beside the exe (the test bin folder), else the roaming folder.
    private static readonly string[] SupporterFiles = { Path.Combine(AppContext.BaseDirectory, "supporter.json"),
        Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "FluentCleaner", "supporter.json") };

    /// <summary>
    /// xUnit makes a new instance for each test, so calling Dispose here gives every test a clean
    /// start, even after a run that failed partway.
    /// </summary>
    public AboutTests() => Dispose();

    public void Dispose()
    {
        foreach (var path in SupporterFiles)
        {
            // AFailedAcknowledgementSaysSo creates folders at these paths so that the file write
            // fails; File.Delete can't remove such a folder, so it is removed first.
            if (Directory.Exists(path)) Directory.Delete(path);
            File.Delete(path);
        }
        // Reloading after the delete leaves Current at whatever Load returns when no file exists,
        // and clears the dismissal.
        NewRun();
    }

    /// <summary>Reads the supporter record again and forgets the banner's dismissal, as a new start would.</summary>
    private static void NewRun()
    {
        var service = typeof(SupporterService);
        // Load is private, so reflection calls it and stores its result in Current, the same way a
        // fresh process would fill it.
        service.GetProperty("Current")!.SetValue(null, service.GetMethod("Load", BindingFlags.NonPublic | BindingFlags.Static)!.Invoke(null, null));
        service.GetProperty("DismissedForSession")!.SetValue(null, false);
    }

    private static Form Shown(OptionsView options)
    {
        // A sized, shown form gives the banner panel a parent and a layout, so that its Visible
        // property reports what the user would see.
        var form = new Form { Width = 800, Height = 600 };
        form.Controls.Add(options);
        form.Show();
        return form;
    }

    private static bool BannerShown(OptionsView options) => Ui.Field<Panel>(options, "pnlDonation").Visible;

    [Fact]
    public void OptionsOpensOnAboutWithTheVersion()
    {
        using var options = new OptionsView();
        // A new OptionsView has About as its current page.
        var about = Assert.IsType<AboutSettingsView>(Ui.Field<Control>(options, "_currentPage"));
        Assert.Equal("Version 1.0.0", Ui.Field<Label>(about, "lblVersion").Text);
    }

    [Fact]
    public void DonationBuildsThePayPalAddressForTheChosenAmountAndCurrency()
    {
        using var dialog = new SupportDialog();
        Ui.Field<ComboBox>(dialog, "cboAmount").SelectedItem = 20;
        Ui.Field<ComboBox>(dialog, "cboCurrency").SelectedItem = "USD";
        var url = (string)Ui.Call(dialog, "DonationUrl")!;
        Assert.StartsWith("https://www.paypal.com/cgi-bin/webscr?cmd=_donations&business=", url);
        // The chosen amount 20 and currency USD must appear as adjacent query parameters, with
        // another parameter after them.
        Assert.Contains("&amount=20&currency_code=USD&", url);
    }

    [Fact]
    public void AcknowledgingHidesTheBannerAndAboutShowsTheNameAfterARestartWhereItCanBeChanged()
    {
        var options = new OptionsView();
        using var form = Shown(options);
        Assert.True(BannerShown(options));
        // The donate click opens the support dialog modally and does not return until it closes,
        // so this timer runs inside that modal loop, fills in the name and acknowledges.
        var timer = new Timer { Interval = 50 };
        timer.Tick += (_, _) =>
        {
            if (Application.OpenForms.OfType<SupportDialog>().FirstOrDefault() is not { } dialog) return;
            // The timer is stopped before acting, so the acknowledgement is clicked only once even
            // if later ticks still find the dialog.
            timer.Stop();
            // The padding checks trimming: after the restart the name box holds the trimmed name.
            Ui.Field<TextBox>(dialog, "txtName").Text = " Ada ";
            Ui.Click(dialog, "BtnAcknowledge_Click");
        };
        timer.Start();
        Ui.Click(options, "BtnDonateSupport_Click");

        // By now the dialog has closed and the click has returned, so the banner state already
        // reflects the acknowledgement.
        Assert.False(BannerShown(options));
        Assert.Contains("Ada.", Ui.Field<Label>(Ui.Field<AboutSettingsView>(options, "_about"), "lblSupporterStatus").Text);
        // This plays a restart: the name shown next comes from the supporter file, not from
        // memory.
        NewRun();
        using var about = new AboutSettingsView();
        var name = Ui.Field<TextBox>(about, "txtSupporterName");
        Assert.Equal("Ada", name.Text);
        name.Text = "Ada King";
        Ui.Click(about, "BtnChangeName_Click");
        // A second restart confirms that the changed name was written to the file.
        NewRun();
        Assert.Equal("Ada King", SupporterService.Current!.SupporterName);
    }

    [Fact]
    public void TheBannersCloseButtonHidesItForThisRunOnly()
    {
        var options = new OptionsView();
        using (Shown(options))
        {
            Assert.True(BannerShown(options));
            Ui.Click(options, "BtnDonationClose_Click");
            Assert.False(BannerShown(options));
        }
        var again = new OptionsView();
        // A new OptionsView in the same run keeps the banner hidden, because the dismissal lives
        // in a static property rather than on the view.
        using (Shown(again)) Assert.False(BannerShown(again));
        NewRun();
        var next = new OptionsView();
        // Only NewRun clears the dismissal, and with no supporter file the banner comes back.
        using (Shown(next)) Assert.True(BannerShown(next));
    }

    [Fact]
    public void ImportingExportedSettingsShowsTheExportedValuesOnEveryPage()
    {
        Ui.ResetSettings();
        var path = Path.GetTempFileName();
        using var options = new OptionsView();
        var about = Ui.Field<AboutSettingsView>(options, "_about");
        var commands = Ui.Field<TextBox>(Ui.Field<PostCleanSettingsView>(options, "_postClean"), "txtPostCleanCommands");
        var exclusions = Ui.Field<ListBox>(Ui.Field<ExclusionsSettingsView>(options, "_exclusions"), "lstExclusions");
        // Each page writes its edits into AppSettings when it is left, so Edit navigates away from
        // each page after changing it; without that the export would miss the edits.
        void Edit(string command, params string[] excluded)
        {
            Ui.Click(options, "NavPostClean_Click");
            commands.Text = command;
            Ui.Click(options, "NavExclusions_Click");
            exclusions.Items.Clear();
            exclusions.Items.AddRange(excluded);
            Ui.Click(options, "NavAbout_Click");
        }

        Edit("echo exported", "PATH|/tmp/kept");
        Ui.Call(about, "ExportSettings", path);
        // Changing the command and clearing the exclusions gives the import something to overwrite
        // on both pages.
        Edit("echo changed");
        Ui.Call(about, "ImportSettings", path);

        // The open pages show the imported values at once, without being rebuilt.
        Assert.Equal("echo exported", commands.Text);
        Assert.Equal(new[] { "PATH|/tmp/kept" }, exclusions.Items.Cast<string>());
        // Reloading from disk shows that the import was also saved, not only placed on the screen.
        AppSettings.Reload();
        Assert.Equal("echo exported", AppSettings.Instance.PostCleanCommands);
        File.Delete(path);
    }

    [Fact]
    public void ImportingAFileWithNoSettingsShowsTheErrorAndChangesNothing()
    {
        Ui.ResetSettings();
        AppSettings.Instance.PostCleanCommands = "echo kept";
        AppSettings.Instance.Save();
        var settings = AppSettings.Instance;
        var path = Path.GetTempFileName();
        using var about = new AboutSettingsView();
        var raised = false;
        about.SettingsImported += (_, _) => raised = true;
        // Not JSON, and a JSON object that names none of the settings.
        foreach (var text in new[] { "notes, not settings", "{\"hello\": \"world\"}" })
        {
            File.WriteAllText(path, text);
            var seen = new List<string>();
            using (Ui.AnswerDialogs(seen, DialogResult.OK)) Ui.Call(about, "ImportSettings", path);
            Assert.Contains(Loc.Get("About_ImportInvalid"), Assert.Single(seen));
        }

        // SettingsImported must stay unraised and AppSettings.Instance must remain the same
        // object, so a failed import replaces nothing.
        Assert.False(raised);
        Assert.Same(settings, AppSettings.Instance);
        AppSettings.Reload();
        Assert.Equal("echo kept", AppSettings.Instance.PostCleanCommands);
        File.Delete(path);
    }

    [Fact]
    public void AFailedAcknowledgementSaysSoAndKeepsTheDialogOpen()
    {
        // A folder at each supporter file path makes the save fail on both locations.
        foreach (var path in SupporterFiles) Directory.CreateDirectory(path);
        using var dialog = new SupportDialog();
        Ui.Field<TextBox>(dialog, "txtName").Text = "Grace";
        var seen = new List<string>();

        using (Ui.AnswerDialogs(seen, DialogResult.OK)) Ui.Click(dialog, "BtnAcknowledge_Click");

        Assert.Contains(Loc.Get("Support_SaveFailed"), Assert.Single(seen));
        // DialogResult None means the acknowledge handler did not close the dialog after the
        // error.
        Assert.Equal(DialogResult.None, dialog.DialogResult);
        Assert.False(SupporterService.IsSupporter);
    }
}
