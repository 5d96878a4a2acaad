/*
 * Builds the Options start page from three docked groups: version and project links, the supporter
 * record, and settings transfer. Link clicks open fixed AppLinks addresses, and the supporter
 * group reads SupporterService and renames an existing record through it. Export writes the live
 * AppSettings.Instance to a chosen file, while import saves the chosen file as the user's
 * settings, reloads them and raises SettingsImported. Both transfer directions report success in
 * lblTransferStatus and failure through ShowTransferError.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using FluentCleaner.Classic.Services;
using FluentCleaner.Services;

namespace FluentCleaner.Classic.Views.Settings
{
    /// <summary>
    /// The start page of Options: the version, the project's links, the supporter name the user
    /// recorded, and export and import of all settings. Unlike the settings pages it has no Save.
    /// </summary>
    public class AboutSettingsView : UserControl
    {
        private IContainer components;
        private GroupBox grpAbout;
        private Label lblProduct;
        private Label lblVersion;
        private LinkLabel lnkGitHub;
        private LinkLabel lnkIssues;
        private LinkLabel lnkReleases;
        private LinkLabel lnkHelp;
        private GroupBox grpSupporter;
        private Label lblSupporterStatus;
        private TextBox txtSupporterName;
        private Button btnChangeName;
        private GroupBox grpTransfer;
        private Label lblTransfer;
        private Button btnExport;
        private Button btnImport;
        private Label lblTransferStatus;

        /// <summary>
        /// Raised after imported settings replaced AppSettings.Instance and were saved, so the
        /// host can reload its pages.
        /// </summary>
        public event EventHandler? SettingsImported;

        /// <summary>
        /// Localization runs first so it replaces the designer's English, and the supporter status
        /// is read last so nothing overwrites it.
        /// </summary>
        public AboutSettingsView()
        {
            InitializeComponent();
            ApplyLocalization();
            RefreshSupporterStatus();
        }

        private void ApplyLocalization()
        {
            // The version comes from AppInfo through the localized template, replacing the
            // designer's placeholder text.
            lblVersion.Text = Loc.Format("About_Version", AppInfo.VersionString);
            lnkGitHub.Text = Loc.Get("About_LinkGitHub");
            lnkIssues.Text = Loc.Get("About_LinkIssues");
            lnkReleases.Text = Loc.Get("About_LinkReleases");
            lnkHelp.Text = Loc.Get("About_LinkHelp");
            grpSupporter.Text = Loc.Get("About_SupporterTitle");
            btnChangeName.Text = Loc.Get("About_ChangeName");
            grpTransfer.Text = Loc.Get("About_TransferTitle");
            lblTransfer.Text = Loc.Get("About_TransferDescription");
            btnExport.Text = Loc.Get("About_Export");
            btnImport.Text = Loc.Get("About_Import");
        }

        /// <summary>
        /// Reads SupporterService again. The name box and its button show only for a supporter,
        /// since only an existing record can be renamed.
        /// </summary>
        public void RefreshSupporterStatus()
        {
            var info = SupporterService.Current;
            // Without a record, info is null: the label says so and the box is emptied, so no
            // earlier name stays once a record is gone.
            lblSupporterStatus.Text = info != null
                ? Loc.Format("About_SupporterName", info.SupporterName)
                : Loc.Get("About_NotSupporter");
            txtSupporterName.Text = info?.SupporterName ?? "";
            txtSupporterName.Visible = btnChangeName.Visible = info != null;
        }

        private void BtnChangeName_Click(object sender, EventArgs e)
        {
            // Only failure is reported. Either way the status is read back, so the box shows the
            // name SupporterService now holds rather than what was typed.
            if (!SupporterService.TryUpdateName(txtSupporterName.Text))
                MessageBox.Show(FindForm(), Loc.Get("About_SaveNameFailed"), Loc.Get("About_SupporterTitle"),
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            RefreshSupporterStatus();
        }

        private void LnkGitHub_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) => AppLinks.Open(AppLinks.GitHub);

        private void LnkIssues_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) => AppLinks.Open(AppLinks.Issues);

        private void LnkReleases_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) => AppLinks.Open(AppLinks.Releases);

        private void LnkHelp_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) => AppLinks.Open(AppLinks.Help);

        private void BtnExport_Click(object sender, EventArgs e)
        {
            // The using declaration disposes the dialog when the handler returns. AddExtension
            // with DefaultExt turns a typed 'backup' into 'backup.json'.
            using var dialog = new SaveFileDialog
            {
                Filter = Loc.Get("About_JsonFilter"),
                FileName = "FluentCleaner-settings.json",
                DefaultExt = "json",
                AddExtension = true,
            };
            // Cancel writes nothing and leaves the status line unchanged.
            if (dialog.ShowDialog(FindForm()) == DialogResult.OK)
                ExportSettings(dialog.FileName);
        }

        private void BtnImport_Click(object sender, EventArgs e)
        {
            using var dialog = new OpenFileDialog
            {
                Filter = Loc.Get("About_JsonFilter"),
                CheckFileExists = true,
                Multiselect = false,
            };
            // CheckFileExists keeps the dialog from accepting a missing path, so ImportSettings
            // gets an existing file, which may still not hold settings.
            if (dialog.ShowDialog(FindForm()) == DialogResult.OK)
                ImportSettings(dialog.FileName);
        }

        /// <summary>Writes the current AppSettings, as the settings file holds them, to the path.</summary>
        private void ExportSettings(string path)
        {
            // A failed write, such as to a denied folder, is shown instead of escaping the click
            // handler, and the success line is not set.
            try
            {
                AppSettings.Instance.SaveTo(path);
                lblTransferStatus.Text = Loc.Format("About_Exported", path);
            }
            catch (Exception ex)
            {
                ShowTransferError(ex.Message);
            }
        }

        /// <summary>
        /// A file that AppSettings.Load can't read as settings changes nothing. Otherwise the
        /// imported settings are saved as the user's settings file and loaded from it, as a
        /// restart would.
        /// </summary>
        private void ImportSettings(string path)
        {
            var imported = AppSettings.Load(path);
            if (imported == null)
            {
                ShowTransferError(Loc.Get("About_ImportInvalid"));
                return;
            }
            // Saving comes before Reload, which loads from the user's settings file, so the import
            // takes effect only once it is written there. A failed save returns before Reload,
            // which leaves the running settings untouched and the event unraised.
            try
            {
                imported.Save();
            }
            catch (Exception ex)
            {
                ShowTransferError(ex.Message);
                return;
            }
            AppSettings.Reload();
            lblTransferStatus.Text = Loc.Format("About_Imported", path);
            // Raised last, so handlers see the reloaded AppSettings.Instance; with no subscriber
            // nothing is called.
            SettingsImported?.Invoke(this, EventArgs.Empty);
        }

        private void ShowTransferError(string message)
        {
            // Clearing first keeps an earlier success message from standing beside the error.
            lblTransferStatus.Text = "";
            MessageBox.Show(FindForm(), message, Loc.Get("About_TransferTitle"), MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        #region Designer code

        /// <summary>
        /// The Top-docked groups stack in reverse order of Controls.Add, so grpAbout, added last,
        /// sits at the top, followed by the supporter group and then the transfer group.
        /// AutoScrollMinSize shows scroll bars once the page is smaller than 500 by 330.
        /// </summary>
        private void InitializeComponent()
        {
            this.grpAbout = new System.Windows.Forms.GroupBox();
            this.lblProduct = new System.Windows.Forms.Label();
            this.lblVersion = new System.Windows.Forms.Label();
            this.lnkGitHub = new System.Windows.Forms.LinkLabel();
            this.lnkIssues = new System.Windows.Forms.LinkLabel();
            this.lnkReleases = new System.Windows.Forms.LinkLabel();
            this.lnkHelp = new System.Windows.Forms.LinkLabel();
            this.grpSupporter = new System.Windows.Forms.GroupBox();
            this.lblSupporterStatus = new System.Windows.Forms.Label();
            this.txtSupporterName = new System.Windows.Forms.TextBox();
            this.btnChangeName = new System.Windows.Forms.Button();
            this.grpTransfer = new System.Windows.Forms.GroupBox();
            this.lblTransfer = new System.Windows.Forms.Label();
            this.btnExport = new System.Windows.Forms.Button();
            this.btnImport = new System.Windows.Forms.Button();
            this.lblTransferStatus = new System.Windows.Forms.Label();
            this.grpAbout.SuspendLayout();
            this.grpSupporter.SuspendLayout();
            this.grpTransfer.SuspendLayout();
            this.SuspendLayout();
            this.grpAbout.Controls.Add(this.lnkHelp);
            this.grpAbout.Controls.Add(this.lnkReleases);
            this.grpAbout.Controls.Add(this.lnkIssues);
            this.grpAbout.Controls.Add(this.lnkGitHub);
            this.grpAbout.Controls.Add(this.lblVersion);
            this.grpAbout.Controls.Add(this.lblProduct);
            this.grpAbout.Dock = System.Windows.Forms.DockStyle.Top;
            this.grpAbout.Location = new System.Drawing.Point(0, 0);
            this.grpAbout.Name = "grpAbout";
            this.grpAbout.Size = new System.Drawing.Size(692, 120);
            this.grpAbout.TabIndex = 0;
            this.grpAbout.TabStop = false;
            this.lblProduct.AutoSize = true;
            this.lblProduct.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
            this.lblProduct.Location = new System.Drawing.Point(15, 20);
            this.lblProduct.Name = "lblProduct";
            this.lblProduct.Size = new System.Drawing.Size(190, 20);
            this.lblProduct.TabIndex = 0;
            this.lblProduct.Text = "FluentCleaner Classic";
            this.lblVersion.AutoSize = true;
            this.lblVersion.Location = new System.Drawing.Point(16, 48);
            this.lblVersion.Name = "lblVersion";
            this.lblVersion.Size = new System.Drawing.Size(75, 13);
            this.lblVersion.TabIndex = 1;
            this.lblVersion.Text = "Version 1.0.0";
            this.lnkGitHub.AutoSize = true;
            this.lnkGitHub.Location = new System.Drawing.Point(16, 84);
            this.lnkGitHub.Name = "lnkGitHub";
            this.lnkGitHub.Size = new System.Drawing.Size(40, 13);
            this.lnkGitHub.TabIndex = 2;
            this.lnkGitHub.TabStop = true;
            this.lnkGitHub.Text = "GitHub";
            this.lnkGitHub.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LnkGitHub_LinkClicked);
            this.lnkIssues.AutoSize = true;
            this.lnkIssues.Location = new System.Drawing.Point(136, 84);
            this.lnkIssues.Name = "lnkIssues";
            this.lnkIssues.Size = new System.Drawing.Size(85, 13);
            this.lnkIssues.TabIndex = 3;
            this.lnkIssues.TabStop = true;
            this.lnkIssues.Text = "Report an issue";
            this.lnkIssues.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LnkIssues_LinkClicked);
            this.lnkReleases.AutoSize = true;
            this.lnkReleases.Location = new System.Drawing.Point(276, 84);
            this.lnkReleases.Name = "lnkReleases";
            this.lnkReleases.Size = new System.Drawing.Size(51, 13);
            this.lnkReleases.TabIndex = 4;
            this.lnkReleases.TabStop = true;
            this.lnkReleases.Text = "Releases";
            this.lnkReleases.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LnkReleases_LinkClicked);
            this.lnkHelp.AutoSize = true;
            this.lnkHelp.Location = new System.Drawing.Point(396, 84);
            this.lnkHelp.Name = "lnkHelp";
            this.lnkHelp.Size = new System.Drawing.Size(29, 13);
            this.lnkHelp.TabIndex = 5;
            this.lnkHelp.TabStop = true;
            this.lnkHelp.Text = "Help";
            this.lnkHelp.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LnkHelp_LinkClicked);
            this.grpSupporter.Controls.Add(this.btnChangeName);
            this.grpSupporter.Controls.Add(this.txtSupporterName);
            this.grpSupporter.Controls.Add(this.lblSupporterStatus);
            this.grpSupporter.Dock = System.Windows.Forms.DockStyle.Top;
            this.grpSupporter.Location = new System.Drawing.Point(0, 120);
            this.grpSupporter.Name = "grpSupporter";
            this.grpSupporter.Size = new System.Drawing.Size(692, 90);
            this.grpSupporter.TabIndex = 1;
            this.grpSupporter.TabStop = false;
            this.grpSupporter.Text = "Supporter";
            this.lblSupporterStatus.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.lblSupporterStatus.AutoEllipsis = true;
            this.lblSupporterStatus.Location = new System.Drawing.Point(15, 22);
            this.lblSupporterStatus.Name = "lblSupporterStatus";
            this.lblSupporterStatus.Size = new System.Drawing.Size(653, 18);
            this.lblSupporterStatus.TabIndex = 0;
            this.txtSupporterName.Location = new System.Drawing.Point(18, 50);
            this.txtSupporterName.Name = "txtSupporterName";
            this.txtSupporterName.Size = new System.Drawing.Size(250, 20);
            this.txtSupporterName.TabIndex = 1;
            this.btnChangeName.Location = new System.Drawing.Point(278, 48);
            this.btnChangeName.Name = "btnChangeName";
            this.btnChangeName.Size = new System.Drawing.Size(120, 24);
            this.btnChangeName.TabIndex = 2;
            this.btnChangeName.Text = "Change name";
            this.btnChangeName.UseVisualStyleBackColor = true;
            this.btnChangeName.Click += new System.EventHandler(this.BtnChangeName_Click);
            this.grpTransfer.Controls.Add(this.lblTransferStatus);
            this.grpTransfer.Controls.Add(this.btnImport);
            this.grpTransfer.Controls.Add(this.btnExport);
            this.grpTransfer.Controls.Add(this.lblTransfer);
            this.grpTransfer.Dock = System.Windows.Forms.DockStyle.Top;
            this.grpTransfer.Location = new System.Drawing.Point(0, 210);
            this.grpTransfer.Name = "grpTransfer";
            this.grpTransfer.Size = new System.Drawing.Size(692, 120);
            this.grpTransfer.TabIndex = 2;
            this.grpTransfer.TabStop = false;
            this.grpTransfer.Text = "Settings file";
            this.lblTransfer.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.lblTransfer.Location = new System.Drawing.Point(15, 22);
            this.lblTransfer.Name = "lblTransfer";
            this.lblTransfer.Size = new System.Drawing.Size(653, 30);
            this.lblTransfer.TabIndex = 0;
            this.lblTransfer.Text = "Save all settings to a file, or replace them with the settings of such a file.";
            this.btnExport.Location = new System.Drawing.Point(18, 56);
            this.btnExport.Name = "btnExport";
            this.btnExport.Size = new System.Drawing.Size(140, 27);
            this.btnExport.TabIndex = 1;
            this.btnExport.Text = "Export settings...";
            this.btnExport.UseVisualStyleBackColor = true;
            this.btnExport.Click += new System.EventHandler(this.BtnExport_Click);
            this.btnImport.Location = new System.Drawing.Point(168, 56);
            this.btnImport.Name = "btnImport";
            this.btnImport.Size = new System.Drawing.Size(140, 27);
            this.btnImport.TabIndex = 2;
            this.btnImport.Text = "Import settings...";
            this.btnImport.UseVisualStyleBackColor = true;
            this.btnImport.Click += new System.EventHandler(this.BtnImport_Click);
            this.lblTransferStatus.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.lblTransferStatus.AutoEllipsis = true;
            this.lblTransferStatus.ForeColor = System.Drawing.Color.DimGray;
            this.lblTransferStatus.Location = new System.Drawing.Point(15, 92);
            this.lblTransferStatus.Name = "lblTransferStatus";
            this.lblTransferStatus.Size = new System.Drawing.Size(653, 18);
            this.lblTransferStatus.TabIndex = 3;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.AutoScrollMinSize = new System.Drawing.Size(500, 330);
            this.Controls.Add(this.grpTransfer);
            this.Controls.Add(this.grpSupporter);
            this.Controls.Add(this.grpAbout);
            this.Name = "AboutSettingsView";
            this.Size = new System.Drawing.Size(692, 454);
            this.grpAbout.ResumeLayout(false);
            this.grpAbout.PerformLayout();
            this.grpSupporter.ResumeLayout(false);
            this.grpSupporter.PerformLayout();
            this.grpTransfer.ResumeLayout(false);
            this.grpTransfer.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
