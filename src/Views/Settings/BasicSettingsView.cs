using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using FluentCleaner.Classic.Services;
using FluentCleaner.Services;

namespace FluentCleaner.Classic.Views.Settings
{
    /// <summary>
    /// Settings page for the display language and the cleaner databases. A new language or a
    /// downloaded database only takes effect after a restart, so both end in the restart prompt.
    /// </summary>
    public class BasicSettingsView : UserControl, ISettingsPage
    {
        private IContainer components;
        private GroupBox grpLanguage;
        private Label lblLanguage;
        private ComboBox cboLanguage;
        private LinkLabel lnkTranslator;
        private GroupBox grpDatabases;
        private CheckBox chkWinapp3;
        private Button btnUpdate;
        private Label lblUpdateStatus;

        /// <summary>The languages in list order; index 0 is the system's language ("").</summary>
        private IReadOnlyList<Loc.LanguageOption> _languages = Array.Empty<Loc.LanguageOption>();
        /// <summary>True while LoadFromSettings selects the stored language, so no prompt shows.</summary>
        private bool _loading;

        /// <summary>
        /// Localization must come before LoadFromSettings, because it fills the language list that
        /// LoadFromSettings then selects from.
        /// </summary>
        public BasicSettingsView() { InitializeComponent(); ApplyLocalization(); LoadFromSettings(); }

        private void ApplyLocalization()
        {
            grpLanguage.Text = Loc.Get("BasicSettings_GrpLanguage");
            lblLanguage.Text = Loc.Get("BasicSettings_LblLanguage");
            grpDatabases.Text = Loc.Get("BasicSettings_GrpDatabases");
            chkWinapp3.Text = Loc.Get("BasicSettings_ChkWinapp3");
            btnUpdate.Text = Loc.Get("BasicSettings_BtnUpdate");

            _languages = Loc.GetAvailableLanguages();
            cboLanguage.Items.Clear();
            cboLanguage.Items.AddRange(_languages.Select(l => l.DisplayName).ToArray());

            // The translator line belongs to the translation in use and only shows when it names
            // someone; it is a link only when the translation also gives a website.
            var translator = Loc.TranslatorName;
            lnkTranslator.Visible = translator.Length > 0;
            lnkTranslator.Text = Loc.Format("BasicSettings_TranslatedBy", translator);
            lnkTranslator.LinkArea = Loc.TranslatorWebsite.Length > 0
                ? new LinkArea(0, lnkTranslator.Text.Length)
                : new LinkArea(0, 0);
        }

        public void LoadFromSettings()
        {
            var s = AppSettings.Instance;
            _loading = true;
            // A stored language with no file any more falls back to the system's (index 0).
            var index = _languages.ToList().FindIndex(l => string.Equals(l.Code, s.Language, StringComparison.OrdinalIgnoreCase));
            cboLanguage.SelectedIndex = Math.Max(index, 0);
            _loading = false;
            chkWinapp3.Checked = s.Winapp3Enabled;
        }

        /// <summary>
        /// Copies values into AppSettings.Instance only and does not call AppSettings.Save.
        /// </summary>
        public void Save()
        {
            var s = AppSettings.Instance;
            s.Language = cboLanguage.SelectedIndex > 0 ? _languages[cboLanguage.SelectedIndex].Code : "";
            s.Winapp3Enabled = chkWinapp3.Checked;
        }

        private void CboLanguage_SelectedIndexChanged(object? sender, EventArgs e)
        {
            if (_loading) return;
            SaveAndPromptRestart();
        }

        private void LnkTranslator_LinkClicked(object? sender, LinkLabelLinkClickedEventArgs e)
        {
            AppLinks.Open(Loc.TranslatorWebsite);
        }

        /// <summary>
        /// Downloads Winapp2.ini, and Winapp3.ini while its box is checked, beside the exe. A
        /// failure shows its message and leaves the button usable for another try.
        /// </summary>
        private async void BtnUpdate_Click(object? sender, EventArgs e)
        {
            btnUpdate.Enabled = false;
            lblUpdateStatus.Text = Loc.Get("BasicSettings_Updating");
            try
            {
                var characters = await DatabaseUpdateService.UpdateWinapp2Async();
                if (chkWinapp3.Checked)
                    characters += await DatabaseUpdateService.UpdateWinapp3Async();
                lblUpdateStatus.Text = Loc.Format("BasicSettings_UpdateDone", characters);
            }
            catch (Exception ex)
            {
                lblUpdateStatus.Text = Loc.Format("BasicSettings_UpdateFailed", ex.Message);
                return;
            }
            finally
            {
                btnUpdate.Enabled = true;
            }
            // The parser reads the databases only at start, so the new files load after a restart.
            SaveAndPromptRestart();
        }

        /// <summary>
        /// The new instance reads settings.json as it starts, before this one closes and saves its
        /// page, so the page's values are written first.
        /// </summary>
        private void SaveAndPromptRestart()
        {
            Save();
            AppSettings.Instance.Save();
            RestartPrompt.Show(FindForm());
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
            this.grpLanguage = new GroupBox();
            this.lnkTranslator = new LinkLabel();
            this.cboLanguage = new ComboBox();
            this.lblLanguage = new Label();
            this.grpDatabases = new GroupBox();
            this.lblUpdateStatus = new Label();
            this.btnUpdate = new Button();
            this.chkWinapp3 = new CheckBox();
            this.grpLanguage.SuspendLayout();
            this.grpDatabases.SuspendLayout();
            this.SuspendLayout();

            this.grpLanguage.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.grpLanguage.Controls.Add(this.lnkTranslator);
            this.grpLanguage.Controls.Add(this.cboLanguage);
            this.grpLanguage.Controls.Add(this.lblLanguage);
            this.grpLanguage.Location = new Point(0, 0);
            this.grpLanguage.Name = "grpLanguage";
            this.grpLanguage.Size = new Size(692, 84);
            this.grpLanguage.TabIndex = 0;
            this.grpLanguage.TabStop = false;
            this.grpLanguage.Text = "Language";

            this.lnkTranslator.AutoEllipsis = true;
            this.lnkTranslator.Location = new Point(12, 56);
            this.lnkTranslator.Name = "lnkTranslator";
            this.lnkTranslator.Size = new Size(400, 13);
            this.lnkTranslator.TabIndex = 2;
            this.lnkTranslator.TabStop = true;
            this.lnkTranslator.Text = "Translated by";
            this.lnkTranslator.LinkClicked += new LinkLabelLinkClickedEventHandler(this.LnkTranslator_LinkClicked);

            this.cboLanguage.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cboLanguage.FormattingEnabled = true;
            this.cboLanguage.Location = new Point(140, 24);
            this.cboLanguage.Name = "cboLanguage";
            this.cboLanguage.Size = new Size(220, 21);
            this.cboLanguage.TabIndex = 1;
            this.cboLanguage.SelectedIndexChanged += new EventHandler(this.CboLanguage_SelectedIndexChanged);

            this.lblLanguage.AutoEllipsis = true;
            this.lblLanguage.Location = new Point(12, 27);
            this.lblLanguage.Name = "lblLanguage";
            this.lblLanguage.Size = new Size(122, 13);
            this.lblLanguage.TabIndex = 0;
            this.lblLanguage.Text = "Display language:";

            this.grpDatabases.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.grpDatabases.Controls.Add(this.lblUpdateStatus);
            this.grpDatabases.Controls.Add(this.btnUpdate);
            this.grpDatabases.Controls.Add(this.chkWinapp3);
            this.grpDatabases.Location = new Point(0, 92);
            this.grpDatabases.Name = "grpDatabases";
            this.grpDatabases.Size = new Size(692, 96);
            this.grpDatabases.TabIndex = 1;
            this.grpDatabases.TabStop = false;
            this.grpDatabases.Text = "Cleaner databases";

            this.lblUpdateStatus.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lblUpdateStatus.AutoEllipsis = true;
            this.lblUpdateStatus.Location = new Point(160, 60);
            this.lblUpdateStatus.Name = "lblUpdateStatus";
            this.lblUpdateStatus.Size = new Size(520, 17);
            this.lblUpdateStatus.TabIndex = 2;

            this.btnUpdate.Location = new Point(12, 55);
            this.btnUpdate.Name = "btnUpdate";
            this.btnUpdate.Size = new Size(140, 23);
            this.btnUpdate.TabIndex = 1;
            this.btnUpdate.Text = "Update databases";
            this.btnUpdate.UseVisualStyleBackColor = true;
            this.btnUpdate.Click += new EventHandler(this.BtnUpdate_Click);

            this.chkWinapp3.AutoSize = true;
            this.chkWinapp3.Location = new Point(12, 26);
            this.chkWinapp3.Name = "chkWinapp3";
            this.chkWinapp3.Size = new Size(300, 17);
            this.chkWinapp3.TabIndex = 0;
            this.chkWinapp3.Text = "Also load Winapp3.ini (extra entries for advanced users)";
            this.chkWinapp3.UseVisualStyleBackColor = true;

            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.grpDatabases);
            this.Controls.Add(this.grpLanguage);
            this.Name = "BasicSettingsView";
            this.Size = new Size(692, 454);

            this.grpLanguage.ResumeLayout(false);
            this.grpDatabases.ResumeLayout(false);
            this.grpDatabases.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
