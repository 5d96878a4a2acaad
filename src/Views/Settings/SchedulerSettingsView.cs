/*
 * Settings page for a scheduled clean. It maps the stored frequency, time and shutdown choice onto
 * the controls and back. On Apply it creates, updates or deletes a scheduled task through
 * TaskSchedulerService. The Enabled box reflects whether the task actually exists, not a stored
 * flag. Apply first writes the control values into AppSettings and persists them, then calls the
 * scheduler, shows the returned message with a tick or cross, and refreshes the status label.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using FluentCleaner.Classic.Services;
using FluentCleaner.Services;

namespace FluentCleaner.Classic.Views.Settings
{
    public class SchedulerSettingsView : UserControl, ISettingsPage
    {
        private IContainer components;
        private GroupBox grpScheduler;
        private Label lblDesc;
        private Label lblStatus;
        private CheckBox chkEnabled;
        private Label lblFrequency;
        private ComboBox cboFrequency;
        private Label lblTime;
        private DateTimePicker dtpTime;
        private CheckBox chkShutdownAfter;
        private Button btnApply;
        private Label lblResult;
        private LinkLabel lnkOpenScheduler;

        public SchedulerSettingsView() { InitializeComponent(); ApplyLocalization(); LoadFromSettings(); }

        private void ApplyLocalization()
        {
            lnkOpenScheduler.Text = Loc.Get("Scheduler_LnkOpen");
            btnApply.Text = Loc.Get("Scheduler_BtnApply");
            chkShutdownAfter.Text = Loc.Get("Scheduler_ChkShutdown");
            lblTime.Text = Loc.Get("Scheduler_LblTime");
            // The items are cleared and re-added so localized texts replace the designer ones.
            // Their order must stay Daily, Weekly, Logon, because indices 0 to 2 are mapped to
            // those values in LoadFromSettings, Save and BtnApply_Click.
            cboFrequency.Items.Clear();
            cboFrequency.Items.AddRange(new object[] {
                Loc.Get("Scheduler_FreqDaily"), Loc.Get("Scheduler_FreqWeekly"),
                Loc.Get("Scheduler_FreqLogon") });
            lblFrequency.Text = Loc.Get("Scheduler_LblFrequency");
            chkEnabled.Text = Loc.Get("Scheduler_ChkEnabled");
            lblStatus.Text = Loc.Get("Scheduler_CheckingStatus");
            lblDesc.Text = Loc.Get("Scheduler_LblDesc");
        }

        public void LoadFromSettings()
        {
            var s = AppSettings.Instance;

            // Any unknown or missing frequency string falls back to index 0, Daily.
            cboFrequency.SelectedIndex = s.SchedulerFrequency switch
            {
                "Weekly" => 1,
                "Logon" => 2,
                _ => 0,
            };

            // An unparsable time leaves the picker unchanged. For example, "07:30" parses to 7h30m
            // and is added to today's date.
            if (TimeSpan.TryParse(s.SchedulerTime, out var time))
                dtpTime.Value = DateTime.Today.Add(time);

            chkShutdownAfter.Checked = s.SchedulerShutdownAfter;

            // The checkbox mirrors the real task, so a task removed outside the app shows as
            // disabled here.
            var exists = TaskSchedulerService.Exists();
            chkEnabled.Checked = exists;
            SetStatus(exists);

            lblResult.Text = string.Empty;

            UpdateEnabledState();
        }

        public void Save()
        {
            var s = AppSettings.Instance;
            s.SchedulerFrequency = cboFrequency.SelectedIndex switch
            {
                1 => "Weekly",
                2 => "Logon",
                _ => "Daily",
            };
            // The time is stored as 24-hour HH:mm, so 7:30 PM becomes "19:30", which
            // TimeSpan.TryParse reads back on load.
            s.SchedulerTime = dtpTime.Value.ToString("HH:mm");
            s.SchedulerShutdownAfter = chkShutdownAfter.Checked;
        }

        private void ChkEnabled_CheckedChanged(object sender, EventArgs e) => UpdateEnabledState();

        private void CboFrequency_SelectedIndexChanged(object sender, EventArgs e) => UpdateEnabledState();

        private void SetStatus(bool active)
        {
            lblStatus.Text = active
                ? Loc.Get("Scheduler_StatusActive")
                : Loc.Get("Scheduler_StatusInactive");
            lblStatus.ForeColor = active ? Color.Green : SystemColors.ControlText;
        }

        private void UpdateEnabledState()
        {
            var enabled = chkEnabled.Checked;
            // Index 2 is the logon trigger, which has no time of day, so the time picker is
            // disabled for it.
            var logon = cboFrequency.SelectedIndex == 2;
            cboFrequency.Enabled = enabled;
            dtpTime.Enabled = enabled && !logon;
            chkShutdownAfter.Enabled = enabled;
        }

        private void BtnApply_Click(object? sender, EventArgs e)
        {
            Save();
            AppSettings.Instance.Save();

            // An unticked box deletes the task rather than keeping a disabled one. The status is
            // then re-read, not assumed from the delete result.
            if (!chkEnabled.Checked)
            {
                var (removed, removeMessage) = TaskSchedulerService.Delete();
                lblResult.Text = (removed ? "✓ " : "✗ ") + removeMessage;
                SetStatus(TaskSchedulerService.Exists());
                return;
            }

            var frequency = cboFrequency.SelectedIndex switch
            {
                1 => SchedulerFrequency.Weekly,
                2 => SchedulerFrequency.Logon,
                _ => SchedulerFrequency.Daily,
            };

            // Only the picker's time of day is passed; its date part is ignored.
            var (ok, message) = TaskSchedulerService.CreateOrUpdate(
                frequency, dtpTime.Value.TimeOfDay, chkShutdownAfter.Checked);
            lblResult.Text = (ok ? "✓ " : "✗ ") + message;
            SetStatus(TaskSchedulerService.Exists());
        }

        private void LnkOpenScheduler_LinkClicked(object? sender, LinkLabelLinkClickedEventArgs e)
        {
            // Opens the Task Scheduler console through the shell. A failure to launch is caught
            // and ignored.
            try { Process.Start(new ProcessStartInfo("taskschd.msc") { UseShellExecute = true }); }
            catch { }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.grpScheduler = new GroupBox();
            this.lnkOpenScheduler = new LinkLabel();
            this.lblResult = new Label();
            this.btnApply = new Button();
            this.chkShutdownAfter = new CheckBox();
            this.dtpTime = new DateTimePicker();
            this.lblTime = new Label();
            this.cboFrequency = new ComboBox();
            this.lblFrequency = new Label();
            this.chkEnabled = new CheckBox();
            this.lblStatus = new Label();
            this.lblDesc = new Label();
            this.grpScheduler.SuspendLayout();
            this.SuspendLayout();

            this.grpScheduler.Controls.Add(this.lnkOpenScheduler);
            this.grpScheduler.Controls.Add(this.lblResult);
            this.grpScheduler.Controls.Add(this.btnApply);
            this.grpScheduler.Controls.Add(this.chkShutdownAfter);
            this.grpScheduler.Controls.Add(this.dtpTime);
            this.grpScheduler.Controls.Add(this.lblTime);
            this.grpScheduler.Controls.Add(this.cboFrequency);
            this.grpScheduler.Controls.Add(this.lblFrequency);
            this.grpScheduler.Controls.Add(this.chkEnabled);
            this.grpScheduler.Controls.Add(this.lblStatus);
            this.grpScheduler.Controls.Add(this.lblDesc);
            this.grpScheduler.Dock = DockStyle.Fill;
            this.grpScheduler.Location = new Point(0, 0);
            this.grpScheduler.Name = "grpScheduler";
            this.grpScheduler.Size = new Size(692, 454);
            this.grpScheduler.TabIndex = 0;
            this.grpScheduler.TabStop = false;

            this.lnkOpenScheduler.AutoEllipsis = true;
            this.lnkOpenScheduler.Location = new Point(15, 258);
            this.lnkOpenScheduler.Name = "lnkOpenScheduler";
            this.lnkOpenScheduler.Size = new Size(260, 13);
            this.lnkOpenScheduler.TabIndex = 10;
            this.lnkOpenScheduler.TabStop = true;
            this.lnkOpenScheduler.Text = "Open Windows Task Scheduler";
            this.lnkOpenScheduler.LinkClicked += new LinkLabelLinkClickedEventHandler(this.LnkOpenScheduler_LinkClicked);

            this.lblResult.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lblResult.AutoEllipsis = true;
            this.lblResult.Location = new Point(125, 226);
            this.lblResult.Name = "lblResult";
            this.lblResult.Size = new Size(529, 17);
            this.lblResult.TabIndex = 9;

            this.btnApply.Location = new Point(15, 221);
            this.btnApply.Name = "btnApply";
            this.btnApply.Size = new Size(100, 23);
            this.btnApply.TabIndex = 8;
            this.btnApply.Text = "Apply";
            this.btnApply.UseVisualStyleBackColor = true;
            this.btnApply.Click += new EventHandler(this.BtnApply_Click);

            this.chkShutdownAfter.AutoSize = true;
            this.chkShutdownAfter.Location = new Point(15, 189);
            this.chkShutdownAfter.Name = "chkShutdownAfter";
            this.chkShutdownAfter.Size = new Size(164, 17);
            this.chkShutdownAfter.TabIndex = 7;
            this.chkShutdownAfter.Text = "Shut down the PC afterwards";
            this.chkShutdownAfter.UseVisualStyleBackColor = true;

            this.dtpTime.Format = DateTimePickerFormat.Time;
            this.dtpTime.Location = new Point(185, 152);
            this.dtpTime.Name = "dtpTime";
            this.dtpTime.ShowUpDown = true;
            this.dtpTime.Size = new Size(100, 20);
            this.dtpTime.TabIndex = 6;

            this.lblTime.AutoSize = true;
            this.lblTime.Location = new Point(185, 136);
            this.lblTime.Name = "lblTime";
            this.lblTime.Size = new Size(30, 13);
            this.lblTime.TabIndex = 5;
            this.lblTime.Text = "Time";

            this.cboFrequency.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cboFrequency.FormattingEnabled = true;
            this.cboFrequency.Items.AddRange(new object[] { "Daily", "Weekly (Monday)", "At logon" });
            this.cboFrequency.Location = new Point(15, 152);
            this.cboFrequency.Name = "cboFrequency";
            this.cboFrequency.Size = new Size(150, 21);
            this.cboFrequency.TabIndex = 4;
            this.cboFrequency.SelectedIndexChanged += new EventHandler(this.CboFrequency_SelectedIndexChanged);

            this.lblFrequency.AutoSize = true;
            this.lblFrequency.Location = new Point(15, 136);
            this.lblFrequency.Name = "lblFrequency";
            this.lblFrequency.Size = new Size(57, 13);
            this.lblFrequency.TabIndex = 3;
            this.lblFrequency.Text = "Frequency";

            this.chkEnabled.AutoSize = true;
            this.chkEnabled.Location = new Point(15, 108);
            this.chkEnabled.Name = "chkEnabled";
            this.chkEnabled.Size = new Size(154, 17);
            this.chkEnabled.TabIndex = 2;
            this.chkEnabled.Text = "Enable scheduled cleaning";
            this.chkEnabled.UseVisualStyleBackColor = true;
            this.chkEnabled.CheckedChanged += new EventHandler(this.ChkEnabled_CheckedChanged);

            this.lblStatus.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lblStatus.AutoEllipsis = true;
            this.lblStatus.Location = new Point(15, 78);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new Size(642, 17);
            this.lblStatus.TabIndex = 1;
            this.lblStatus.Text = "Checking status…";

            this.lblDesc.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lblDesc.AutoEllipsis = true;
            this.lblDesc.Location = new Point(12, 24);
            this.lblDesc.Name = "lblDesc";
            this.lblDesc.Size = new Size(642, 54);
            this.lblDesc.TabIndex = 0;
            this.lblDesc.Text = "Runs the same clean as the /AUTO command-line switch, on a schedule via Windows " +
                "Task Scheduler. Runs only while you are logged on - no admin rights needed.";

            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoScroll = true;
            this.AutoScrollMinSize = new Size(500, 280);
            this.Controls.Add(this.grpScheduler);
            this.Name = "SchedulerSettingsView";
            this.Size = new Size(692, 454);

            this.grpScheduler.ResumeLayout(false);
            this.grpScheduler.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
