/*
 * These tests drive the scheduler settings view through the Ui helpers, which set its private
 * controls, invoke its handlers by name and read its status label, while the scheduled task's
 * details are checked in the schtasks.json file under CommandLineTests.Stub. The first test
 * applies each frequency, reloads settings to check they were persisted, then unticks Enabled and
 * applies again to remove the task. The second only checks that the link handler produces
 * taskschd.log. The third creates a task through the service, runs it with schtasks.exe and checks
 * what the run cleaned and logged.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using FluentCleaner.Classic.Services;
using FluentCleaner.Classic.Views.Settings;
using FluentCleaner.Services;
using Xunit;

namespace FluentCleaner.Classic.Tests;

[Collection("UI")]
public class SchedulerTests
{
    [Fact]
    public void ApplyCreatesTheTaskForEachFrequencyAndUntickedApplyDeletesIt()
    {
        Ui.ResetSettings();
        using (var page = new SchedulerSettingsView())
        {
            Ui.Field<CheckBox>(page, "chkEnabled").Checked = true;
            Ui.Field<DateTimePicker>(page, "dtpTime").Value = DateTime.Today.AddHours(19).AddMinutes(5);
            // Weekly (index 1) is applied last, so the file read after the loop and the reopened
            // view both reflect a weekly task.
            foreach (var (index, schedule) in new[] { (0, "\"DAILY\""), (2, "\"ONLOGON\""), (1, "\"WEEKLY\"") })
            {
                Ui.Field<ComboBox>(page, "cboFrequency").SelectedIndex = index;
                // Shutdown is ticked only for the weekly pass, which is why the final command line
                // must end in --shutdown.
                Ui.Field<CheckBox>(page, "chkShutdownAfter").Checked = index == 1;
                Ui.Click(page, "BtnApply_Click");
                Assert.Equal(Loc.Get("Scheduler_StatusActive"), Ui.Field<Label>(page, "lblStatus").Text);
                Assert.Contains(schedule, File.ReadAllText(CommandLineTests.Stub("schtasks.json")));
            }
            var task = File.ReadAllText(CommandLineTests.Stub("schtasks.json"));
            Assert.Contains("\"MON\"", task);
            // The picker was set to today plus 19 hours and 5 minutes, so the recorded start time
            // is 19:05.
            Assert.Contains("\"19:05\"", task);
            Assert.Contains("FluentCleaner.Classic.exe\\\" /AUTO --shutdown\"", task);
        }

        // Reload re-reads settings from disk, so the reopened view shows what Apply saved rather
        // than values still held in memory.
        AppSettings.Reload();
        using var reopened = new SchedulerSettingsView();
        Assert.Equal(1, Ui.Field<ComboBox>(reopened, "cboFrequency").SelectedIndex);
        Assert.Equal("19:05", Ui.Field<DateTimePicker>(reopened, "dtpTime").Value.ToString("HH:mm"));
        Assert.True(Ui.Field<CheckBox>(reopened, "chkShutdownAfter").Checked);
        Assert.True(Ui.Field<CheckBox>(reopened, "chkEnabled").Checked);

        Ui.Field<CheckBox>(reopened, "chkEnabled").Checked = false;
        Ui.Click(reopened, "BtnApply_Click");
        Assert.Equal(Loc.Get("Scheduler_StatusInactive"), Ui.Field<Label>(reopened, "lblStatus").Text);
        Assert.False(TaskSchedulerService.Exists());
    }

    [Fact]
    public void TheLinkOpensTaskScheduler()
    {
        using var page = new SchedulerSettingsView();
        Ui.Call(page, "LnkOpenScheduler_LinkClicked", null, null);
        // WaitFor polls, so the log file does not have to exist the moment the handler returns.
        Assert.True(Ui.WaitFor(() => File.Exists(CommandLineTests.Stub("taskschd.log"))));
    }

    [Fact]
    public void RunningTheTaskCleansTheSavedSelectionAndWritesAutoLog()
    {
        var dirs = CommandLineTests.MakeEntries();
        // Written by hand and read first thing at the program's start: only the non-Default entry.
        File.WriteAllText(AppSettings.SettingsPath, "{\"SelectedEntries\": [\"try other\"], \"CleanerSelectionInitialized\": true}");
        // The 9:00 daily time plays no part in the result, because /Run below starts the task at
        // once.
        TaskSchedulerService.CreateOrUpdate(SchedulerFrequency.Daily, TimeSpan.FromHours(9), false);

        using (var run = Process.Start(new ProcessStartInfo("schtasks.exe", "/Run /TN \"FluentCleaner Classic\"") { UseShellExecute = false }))
            run.WaitForExit();

        Assert.True(File.Exists(Path.Combine(dirs[0], "a.tmp")));
        // Only the selected "try other" entry is cleaned, so the file in dirs[0] stays and the one
        // in dirs[1] is gone.
        Assert.False(File.Exists(Path.Combine(dirs[1], "a.tmp")));
        // Carriage returns are dropped so the match works whatever line endings the log uses.
        Assert.Contains(" clean\n  Try Other: 1 files", File.ReadAllText(CommandLineTests.AutoLog).Replace("\r", ""));
    }
}
