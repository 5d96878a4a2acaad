/*
 * Edits the global exclusion list and its on/off switch, both held in AppSettings.Instance. The
 * constructor builds the controls, applies localized text, then copies the stored flag and entries
 * into the checkbox and list box. Adds and removes only change the list box until Save assigns the
 * checkbox state and a new list of the box's strings back to the settings object. The checkbox
 * enables or disables every editing control, both on load and on each toggle. The link shows
 * CleaningService.ProtectedPaths in a message box.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using FluentCleaner.Classic.Services;
using FluentCleaner.Services;

namespace FluentCleaner.Classic.Views.Settings
{
    public class ExclusionsSettingsView : UserControl, ISettingsPage
    {
        private IContainer components;
        private GroupBox grpExclusions;
        private CheckBox chkExclusionsEnabled;
        private ListBox lstExclusions;
        private TextBox txtNewExclusion;
        private Label lblExclusionTip;
        private Label lblExclusionExamples;
        private Button btnAddExclusion;
        private Button btnRemoveExclusion;
        private LinkLabel lnkProtectedPaths;

        /// <summary>
        /// The order matters: localization and loading both need the controls that
        /// InitializeComponent creates.
        /// </summary>
        public ExclusionsSettingsView()
        {
            InitializeComponent();
            ApplyLocalization();
            LoadFromSettings();
        }

        private void ApplyLocalization()
        {
            btnRemoveExclusion.Text = Loc.Get("Exclusions_BtnRemove");
            btnAddExclusion.Text = Loc.Get("Exclusions_BtnAdd");
            chkExclusionsEnabled.Text = Loc.Get("Exclusions_ChkEnabled");
            lnkProtectedPaths.Text = Loc.Get("Exclusions_LnkProtectedPaths");
            lblExclusionTip.Text = Loc.Get("Exclusions_Tip");
            lblExclusionExamples.Text = Loc.Get("Exclusions_Examples");
        }

        /// <summary>
        /// Rebuilds the list from scratch, so a second call drops unsaved adds and removes.
        /// UpdateEnabledState is also called directly because CheckedChanged does not fire when the
        /// stored flag equals the current Checked value.
        /// </summary>
        public void LoadFromSettings()
        {
            var settings = AppSettings.Instance;
            chkExclusionsEnabled.Checked = settings.GlobalExclusionsEnabled;
            lstExclusions.Items.Clear();
            foreach (var e in settings.GlobalExclusions)
                lstExclusions.Items.Add(e);
            UpdateEnabledState();
        }

        /// <summary>
        /// Builds a new list from the box's items in display order, so the settings object never
        /// holds the list box's own collection.
        /// </summary>
        public void Save()
        {
            var settings = AppSettings.Instance;
            settings.GlobalExclusionsEnabled = chkExclusionsEnabled.Checked;
            settings.GlobalExclusions = lstExclusions.Items.Cast<string>().ToList();
        }

        /// <summary>
        /// Only blank input is rejected. Duplicates and format are not checked, so "  C:\Temp " is
        /// stored as "C:\Temp" even when already listed. The text box is cleared only after a
        /// successful add.
        /// </summary>
        private void BtnAddExclusion_Click(object sender, EventArgs e)
        {
            var value = txtNewExclusion.Text.Trim();
            if (value.Length == 0)
                return;
            lstExclusions.Items.Add(value);
            txtNewExclusion.Clear();
        }

        /// <summary>
        /// SelectedIndex is -1 when nothing is selected, and in that case the click does nothing.
        /// </summary>
        private void BtnRemoveExclusion_Click(object sender, EventArgs e)
        {
            if (lstExclusions.SelectedIndex >= 0)
                lstExclusions.Items.RemoveAt(lstExclusions.SelectedIndex);
        }

        private void ChkExclusionsEnabled_CheckedChanged(object sender, EventArgs e)
        {
            UpdateEnabledState();
        }

        /// <summary>
        /// Disabling only blocks editing: the entries stay in the list and are still written by
        /// Save.
        /// </summary>
        private void UpdateEnabledState()
        {
            var enabled = chkExclusionsEnabled.Checked;
            txtNewExclusion.Enabled = enabled;
            lstExclusions.Enabled = enabled;
            btnAddExclusion.Enabled = enabled;
            btnRemoveExclusion.Enabled = enabled;
        }

        /// <summary>
        /// The message is the localized description, then a blank line, then one protected path per
        /// line.
        /// </summary>
        private void LnkProtectedPaths_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            var text = Loc.Get("Exclusions_ProtectedPathsDesc") + Environment.NewLine + Environment.NewLine
                + string.Join(Environment.NewLine, CleaningService.ProtectedPaths);
            MessageBox.Show(this, text, Loc.Get("Exclusions_ProtectedPathsTitle"),
                MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        #region Designer code

        private void InitializeComponent()
        {
            this.grpExclusions = new System.Windows.Forms.GroupBox();
            this.btnRemoveExclusion = new System.Windows.Forms.Button();
            this.btnAddExclusion = new System.Windows.Forms.Button();
            this.txtNewExclusion = new System.Windows.Forms.TextBox();
            this.lblExclusionTip = new System.Windows.Forms.Label();
            this.lblExclusionExamples = new System.Windows.Forms.Label();
            this.lstExclusions = new System.Windows.Forms.ListBox();
            this.chkExclusionsEnabled = new System.Windows.Forms.CheckBox();
            this.lnkProtectedPaths = new System.Windows.Forms.LinkLabel();
            this.grpExclusions.SuspendLayout();
            this.SuspendLayout();
            this.grpExclusions.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.grpExclusions.Controls.Add(this.btnRemoveExclusion);
            this.grpExclusions.Controls.Add(this.btnAddExclusion);
            this.grpExclusions.Controls.Add(this.txtNewExclusion);
            this.grpExclusions.Controls.Add(this.lblExclusionTip);
            this.grpExclusions.Controls.Add(this.lblExclusionExamples);
            this.grpExclusions.Controls.Add(this.lstExclusions);
            this.grpExclusions.Controls.Add(this.chkExclusionsEnabled);
            this.grpExclusions.Controls.Add(this.lnkProtectedPaths);
            this.grpExclusions.Location = new System.Drawing.Point(0, 0);
            this.grpExclusions.Name = "grpExclusions";
            this.grpExclusions.Size = new System.Drawing.Size(692, 454);
            this.grpExclusions.TabIndex = 0;
            this.grpExclusions.TabStop = false;
            this.btnRemoveExclusion.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnRemoveExclusion.AutoEllipsis = true;
            this.btnRemoveExclusion.Location = new System.Drawing.Point(584, 117);
            this.btnRemoveExclusion.Name = "btnRemoveExclusion";
            this.btnRemoveExclusion.Size = new System.Drawing.Size(96, 26);
            this.btnRemoveExclusion.TabIndex = 4;
            this.btnRemoveExclusion.Text = "Remove";
            this.btnRemoveExclusion.UseVisualStyleBackColor = true;
            this.btnRemoveExclusion.Click += new System.EventHandler(this.BtnRemoveExclusion_Click);
            this.btnAddExclusion.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAddExclusion.AutoEllipsis = true;
            this.btnAddExclusion.Location = new System.Drawing.Point(584, 85);
            this.btnAddExclusion.Name = "btnAddExclusion";
            this.btnAddExclusion.Size = new System.Drawing.Size(96, 26);
            this.btnAddExclusion.TabIndex = 3;
            this.btnAddExclusion.Text = "Add";
            this.btnAddExclusion.UseVisualStyleBackColor = true;
            this.btnAddExclusion.Click += new System.EventHandler(this.BtnAddExclusion_Click);
            this.txtNewExclusion.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.txtNewExclusion.Location = new System.Drawing.Point(12, 85);
            this.txtNewExclusion.Name = "txtNewExclusion";
            this.txtNewExclusion.Size = new System.Drawing.Size(566, 20);
            this.txtNewExclusion.TabIndex = 2;
            this.lblExclusionTip.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.lblExclusionTip.AutoEllipsis = true;
            this.lblExclusionTip.ForeColor = System.Drawing.SystemColors.GrayText;
            this.lblExclusionTip.Location = new System.Drawing.Point(12, 46);
            this.lblExclusionTip.Name = "lblExclusionTip";
            this.lblExclusionTip.Size = new System.Drawing.Size(566, 15);
            this.lblExclusionTip.TabIndex = 6;
            this.lblExclusionTip.Text = "Tip: Right-click an analysis result to exclude it automatically.";
            this.lblExclusionExamples.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.lblExclusionExamples.AutoEllipsis = true;
            this.lblExclusionExamples.ForeColor = System.Drawing.SystemColors.GrayText;
            this.lblExclusionExamples.Location = new System.Drawing.Point(12, 67);
            this.lblExclusionExamples.Name = "lblExclusionExamples";
            this.lblExclusionExamples.Size = new System.Drawing.Size(566, 15);
            this.lblExclusionExamples.TabIndex = 7;
            this.lblExclusionExamples.Text = "Examples: PATH|C:\\Temp · FILE|C:\\Logs|*.log · REG|HKCU\\Software\\Example";
            this.lstExclusions.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.lstExclusions.Location = new System.Drawing.Point(12, 111);
            this.lstExclusions.Name = "lstExclusions";
            this.lstExclusions.Size = new System.Drawing.Size(566, 329);
            this.lstExclusions.TabIndex = 1;
            this.chkExclusionsEnabled.AutoSize = true;
            this.chkExclusionsEnabled.Location = new System.Drawing.Point(12, 24);
            this.chkExclusionsEnabled.Name = "chkExclusionsEnabled";
            this.chkExclusionsEnabled.Size = new System.Drawing.Size(142, 17);
            this.chkExclusionsEnabled.TabIndex = 0;
            this.chkExclusionsEnabled.Text = "Enable global exclusions";
            this.chkExclusionsEnabled.UseVisualStyleBackColor = true;
            this.chkExclusionsEnabled.CheckedChanged += new System.EventHandler(this.ChkExclusionsEnabled_CheckedChanged);
            this.lnkProtectedPaths.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lnkProtectedPaths.AutoEllipsis = true;
            this.lnkProtectedPaths.Location = new System.Drawing.Point(408, 25);
            this.lnkProtectedPaths.Name = "lnkProtectedPaths";
            this.lnkProtectedPaths.Size = new System.Drawing.Size(170, 13);
            this.lnkProtectedPaths.TabIndex = 5;
            this.lnkProtectedPaths.TabStop = true;
            this.lnkProtectedPaths.Text = "View protected paths";
            this.lnkProtectedPaths.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.lnkProtectedPaths.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LnkProtectedPaths_LinkClicked);
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.Controls.Add(this.grpExclusions);
            this.Name = "ExclusionsSettingsView";
            this.Size = new System.Drawing.Size(692, 454);
            this.grpExclusions.ResumeLayout(false);
            this.grpExclusions.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
