/*
 * Settings page that edits the post-clean on/off flag and a free-text block of commands against
 * the shared AppSettings instance. The constructor builds the controls, localizes the checkbox,
 * then loads the values. Save only copies them back into the instance and leaves persisting to the
 * caller.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FluentCleaner.Classic.Services;
using FluentCleaner.Services;
namespace FluentCleaner.Classic.Views.Settings
{
    public class PostCleanSettingsView : UserControl, ISettingsPage
    {
        private IContainer components;
        private GroupBox grpPostClean;
        private CheckBox chkPostCleanEnabled;
        private TextBox txtPostCleanCommands;

        public PostCleanSettingsView() { InitializeComponent(); ApplyLocalization(); LoadFromSettings(); }

        private void ApplyLocalization()
        {
            chkPostCleanEnabled.Text = Loc.Get("PostClean_ChkEnabled");
        }

        public void LoadFromSettings()
        {
            var s = AppSettings.Instance;
            chkPostCleanEnabled.Checked = s.PostCleanEnabled;
            txtPostCleanCommands.Text = s.PostCleanCommands;
            // Setting Checked to its current value raises no CheckedChanged, so the text box state
            // is synced here explicitly after loading.
            UpdateEnabledState();
        }

        public void Save()
        {
            var s = AppSettings.Instance;
            s.PostCleanEnabled = chkPostCleanEnabled.Checked;
            s.PostCleanCommands = txtPostCleanCommands.Text;
        }

        private void ChkPostCleanEnabled_CheckedChanged(object sender, EventArgs e) => UpdateEnabledState();

        /// <summary>
        /// The command box can be edited only while the checkbox is ticked. Its text is kept and
        /// saved either way.
        /// </summary>
        private void UpdateEnabledState() => txtPostCleanCommands.Enabled = chkPostCleanEnabled.Checked;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.grpPostClean = new GroupBox();
            this.txtPostCleanCommands = new TextBox();
            this.chkPostCleanEnabled = new CheckBox();
            this.grpPostClean.SuspendLayout();
            this.SuspendLayout();

            this.grpPostClean.Controls.Add(this.txtPostCleanCommands);
            this.grpPostClean.Controls.Add(this.chkPostCleanEnabled);
            this.grpPostClean.Dock = DockStyle.Fill;
            this.grpPostClean.Location = new Point(0, 0);
            this.grpPostClean.Name = "grpPostClean";
            this.grpPostClean.Size = new Size(692, 454);
            this.grpPostClean.TabIndex = 0;
            this.grpPostClean.TabStop = false;

            this.txtPostCleanCommands.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.txtPostCleanCommands.Font = new Font("Courier New", 8.25F);
            this.txtPostCleanCommands.Location = new Point(12, 48);
            this.txtPostCleanCommands.Multiline = true;
            this.txtPostCleanCommands.Name = "txtPostCleanCommands";
            this.txtPostCleanCommands.ScrollBars = ScrollBars.Vertical;
            this.txtPostCleanCommands.Size = new Size(668, 396);
            this.txtPostCleanCommands.TabIndex = 1;

            this.chkPostCleanEnabled.AutoSize = true;
            this.chkPostCleanEnabled.Location = new Point(12, 24);
            this.chkPostCleanEnabled.Name = "chkPostCleanEnabled";
            this.chkPostCleanEnabled.Size = new Size(152, 17);
            this.chkPostCleanEnabled.TabIndex = 0;
            this.chkPostCleanEnabled.Text = "Run post-clean commands";
            this.chkPostCleanEnabled.UseVisualStyleBackColor = true;
            this.chkPostCleanEnabled.CheckedChanged += new EventHandler(this.ChkPostCleanEnabled_CheckedChanged);

            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.grpPostClean);
            this.Name = "PostCleanSettingsView";
            this.Size = new Size(692, 454);

            this.grpPostClean.ResumeLayout(false);
            this.grpPostClean.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
