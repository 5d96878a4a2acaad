/*
 * A settings page that explains handoff. It shows localized text, fixed sample command lines, and
 * a link that opens an inspector URL built from the app's version string. A button lets the user
 * pick one existing file. The page does not process that path itself but passes it to whoever
 * subscribes to HandoffFileSelected. Unlike the other pages, it has no load or save step.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using FluentCleaner.Classic.Services;

namespace FluentCleaner.Classic.Views.Settings
{
    public class HandoffSettingsView : UserControl
    {
        private IContainer components;
        private GroupBox grpHandoff;
        private Label lblDescription;
        private LinkLabel lnkInspector;
        private Button btnOpenFile;
        private Label lblTemporary;
        private Label lblDeveloperTitle;
        private TextBox txtCommand;
        private Label lblCliTitle;
        private Label lblCliDescription;
        private TextBox txtCliCommands;

        /// <summary>
        /// Raised with the full path of the chosen file. With no subscriber, the selection goes
        /// nowhere.
        /// </summary>
        public event Action<string> HandoffFileSelected;

        public HandoffSettingsView()
        {
            InitializeComponent();
            ApplyLocalization();
        }

        private void ApplyLocalization()
        {
            lblDescription.Text = Loc.Get("Handoff_Description");
            lnkInspector.Text = Loc.Get("Handoff_OpenInspector");
            btnOpenFile.Text = Loc.Get("Handoff_AnalyzeFile");
            lblTemporary.Text = Loc.Get("Handoff_Temporary");
            lblDeveloperTitle.Text = Loc.Get("Handoff_DeveloperTitle");
            lblCliTitle.Text = Loc.Get("Cli_Title");
            lblCliDescription.Text = Loc.Get("Cli_Description");
        }

        private void LnkInspector_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            AppLinks.Open(AppLinks.CreateInspectorUrl("classic", AppInfo.VersionString));
        }

        /// <summary>
        /// The containing form owns the dialog, and the using block disposes it once it closes.
        /// Cancel raises no event.
        /// </summary>
        private void BtnOpenFile_Click(object sender, EventArgs e)
        {
            using (var dialog = new OpenFileDialog
            {
                Filter = Loc.Get("Handoff_FileFilter"),
                Title = Loc.Get("Handoff_OpenDialogTitle"),
                CheckFileExists = true,
                Multiselect = false,
                RestoreDirectory = true
            })
            {
                if (dialog.ShowDialog(FindForm()) == DialogResult.OK)
                    HandoffFileSelected?.Invoke(dialog.FileName);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        #region Designer code

        /// <summary>
        /// The two read-only command boxes keep the text set here, because ApplyLocalization does
        /// not replace it.
        /// </summary>
        private void InitializeComponent()
        {
            this.grpHandoff = new System.Windows.Forms.GroupBox();
            this.txtCommand = new System.Windows.Forms.TextBox();
            this.lblDeveloperTitle = new System.Windows.Forms.Label();
            this.txtCliCommands = new System.Windows.Forms.TextBox();
            this.lblCliDescription = new System.Windows.Forms.Label();
            this.lblCliTitle = new System.Windows.Forms.Label();
            this.lblTemporary = new System.Windows.Forms.Label();
            this.btnOpenFile = new System.Windows.Forms.Button();
            this.lnkInspector = new System.Windows.Forms.LinkLabel();
            this.lblDescription = new System.Windows.Forms.Label();
            this.grpHandoff.SuspendLayout();
            this.SuspendLayout();
            this.grpHandoff.Controls.Add(this.txtCliCommands);
            this.grpHandoff.Controls.Add(this.lblCliDescription);
            this.grpHandoff.Controls.Add(this.lblCliTitle);
            this.grpHandoff.Controls.Add(this.txtCommand);
            this.grpHandoff.Controls.Add(this.lblDeveloperTitle);
            this.grpHandoff.Controls.Add(this.lblTemporary);
            this.grpHandoff.Controls.Add(this.btnOpenFile);
            this.grpHandoff.Controls.Add(this.lnkInspector);
            this.grpHandoff.Controls.Add(this.lblDescription);
            this.grpHandoff.Dock = System.Windows.Forms.DockStyle.Top;
            this.grpHandoff.Location = new System.Drawing.Point(0, 0);
            this.grpHandoff.Name = "grpHandoff";
            this.grpHandoff.Size = new System.Drawing.Size(692, 407);
            this.grpHandoff.TabIndex = 0;
            this.grpHandoff.TabStop = false;
            this.txtCommand.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.txtCommand.BackColor = System.Drawing.Color.White;
            this.txtCommand.Font = new System.Drawing.Font("Consolas", 8.25F);
            this.txtCommand.Location = new System.Drawing.Point(18, 224);
            this.txtCommand.Name = "txtCommand";
            this.txtCommand.ReadOnly = true;
            this.txtCommand.Size = new System.Drawing.Size(650, 20);
            this.txtCommand.TabIndex = 5;
            this.txtCommand.Text = "FluentCleaner.Classic.exe /FROMCRAPCHECK \"selection.json\"";
            this.lblDeveloperTitle.AutoSize = true;
            this.lblDeveloperTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.lblDeveloperTitle.Location = new System.Drawing.Point(15, 203);
            this.lblDeveloperTitle.Name = "lblDeveloperTitle";
            this.lblDeveloperTitle.Size = new System.Drawing.Size(132, 13);
            this.lblDeveloperTitle.TabIndex = 4;
            this.lblDeveloperTitle.Text = "For tools and scripts";
            this.txtCliCommands.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.txtCliCommands.BackColor = System.Drawing.Color.White;
            this.txtCliCommands.Font = new System.Drawing.Font("Consolas", 8.25F);
            this.txtCliCommands.Location = new System.Drawing.Point(18, 318);
            this.txtCliCommands.Multiline = true;
            this.txtCliCommands.Name = "txtCliCommands";
            this.txtCliCommands.ReadOnly = true;
            this.txtCliCommands.Size = new System.Drawing.Size(650, 77);
            this.txtCliCommands.TabIndex = 8;
            this.txtCliCommands.Text = "FluentCleaner.Classic.exe --analyze\r\nFluentCleaner.Classic.exe --analyze --category \"Google Chrome\"\r\nFluentCleaner.Classic.exe --clean\r\nFluentCleaner.Classic.exe --clean --category \"Google Chrome\"\r\nFluentCleaner.Classic.exe --clean --shutdown";
            this.lblCliDescription.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.lblCliDescription.ForeColor = System.Drawing.Color.DimGray;
            this.lblCliDescription.Location = new System.Drawing.Point(15, 278);
            this.lblCliDescription.Name = "lblCliDescription";
            this.lblCliDescription.Size = new System.Drawing.Size(653, 34);
            this.lblCliDescription.TabIndex = 7;
            this.lblCliDescription.Text = "Analyze or clean the saved Cleaner selection without opening the app. Add --category to narrow the run. Results are written to %AppData%\\FluentCleaner\\auto.log.";
            this.lblCliTitle.AutoSize = true;
            this.lblCliTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.lblCliTitle.Location = new System.Drawing.Point(15, 257);
            this.lblCliTitle.Name = "lblCliTitle";
            this.lblCliTitle.Size = new System.Drawing.Size(89, 13);
            this.lblCliTitle.TabIndex = 6;
            this.lblCliTitle.Text = "Command line";
            this.lblTemporary.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.lblTemporary.ForeColor = System.Drawing.Color.DimGray;
            this.lblTemporary.Location = new System.Drawing.Point(15, 137);
            this.lblTemporary.Name = "lblTemporary";
            this.lblTemporary.Size = new System.Drawing.Size(653, 42);
            this.lblTemporary.TabIndex = 3;
            this.lblTemporary.Text = "The handoff selection is used for this analysis only. Your saved Cleaner selection is not changed, and nothing is cleaned automatically.";
            this.btnOpenFile.Location = new System.Drawing.Point(18, 94);
            this.btnOpenFile.Name = "btnOpenFile";
            this.btnOpenFile.Size = new System.Drawing.Size(170, 27);
            this.btnOpenFile.TabIndex = 2;
            this.btnOpenFile.Text = "Analyze handoff file...";
            this.btnOpenFile.UseVisualStyleBackColor = true;
            this.btnOpenFile.Click += new System.EventHandler(this.BtnOpenFile_Click);
            this.lnkInspector.AutoSize = true;
            this.lnkInspector.Location = new System.Drawing.Point(15, 66);
            this.lnkInspector.Name = "lnkInspector";
            this.lnkInspector.Size = new System.Drawing.Size(165, 13);
            this.lnkInspector.TabIndex = 1;
            this.lnkInspector.TabStop = true;
            this.lnkInspector.Text = "Open FluentCleaner Inspector →";
            this.lnkInspector.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LnkInspector_LinkClicked);
            this.lblDescription.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.lblDescription.Location = new System.Drawing.Point(15, 23);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Size = new System.Drawing.Size(653, 36);
            this.lblDescription.TabIndex = 0;
            this.lblDescription.Text = "FluentCleaner Handoff lets Inspector and compatible tools pass a cleaner selection to Classic. The names are checked against local signatures and analyzed on this PC.";
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.AutoScrollMinSize = new System.Drawing.Size(500, 407);
            this.Controls.Add(this.grpHandoff);
            this.Name = "HandoffSettingsView";
            this.Size = new System.Drawing.Size(692, 454);
            this.grpHandoff.ResumeLayout(false);
            this.grpHandoff.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
