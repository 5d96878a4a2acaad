/*
 * Edits the three AI fields of AppSettings.Instance as a settings page. LoadFromSettings fills the
 * boxes and Save copies them back, so calling LoadFromSettings again before Save discards unsaved
 * edits.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FluentCleaner.Classic.Services;
using FluentCleaner.Services;

namespace FluentCleaner.Classic.Views.Settings
{
    /// <summary>
    /// Settings page for Explain with AI: the address of an OpenAI-compatible chat-completions
    /// endpoint, the API key sent to it and the model asked.
    /// </summary>
    public class AiSettingsView : UserControl, ISettingsPage
    {
        private IContainer components;
        private GroupBox grpAi;
        private Label lblEndpoint;
        private TextBox txtEndpoint;
        private Label lblApiKey;
        private TextBox txtApiKey;
        private Label lblModel;
        private TextBox txtModel;
        private Label lblHint;

        /// <summary>
        /// Localization runs after InitializeComponent so it replaces the designer's English text.
        /// </summary>
        public AiSettingsView()
        {
            InitializeComponent();
            ApplyLocalization();
            LoadFromSettings();
        }

        private void ApplyLocalization()
        {
            lblEndpoint.Text = Loc.Get("Ai_LblEndpoint");
            lblApiKey.Text = Loc.Get("Ai_LblApiKey");
            lblModel.Text = Loc.Get("Ai_LblModel");
            lblHint.Text = Loc.Get("Ai_Hint");
        }

        /// <summary>
        /// Every box is overwritten, and values show exactly as stored, which after a Save is
        /// already trimmed.
        /// </summary>
        public void LoadFromSettings()
        {
            var s = AppSettings.Instance;
            txtEndpoint.Text = s.AiEndpoint;
            txtApiKey.Text = s.AiApiKey;
            txtModel.Text = s.AiModel;
        }

        /// <summary>
        /// Copies values into AppSettings.Instance only and does not call AppSettings.Save. Spaces
        /// pasted around a value are dropped.
        /// </summary>
        public void Save()
        {
            var s = AppSettings.Instance;
            // Trim removes only leading and trailing white space: '  abc  ' becomes 'abc', a blank
            // box stores an empty string, and inner spaces stay. No format is checked.
            s.AiEndpoint = txtEndpoint.Text.Trim();
            s.AiApiKey = txtApiKey.Text.Trim();
            s.AiModel = txtModel.Text.Trim();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Masking on the key box changes only what is drawn; its Text, and so the stored value,
        /// holds the full key. Each box anchors left and right so it widens with the page.
        /// </summary>
        private void InitializeComponent()
        {
            this.grpAi = new GroupBox();
            this.lblEndpoint = new Label();
            this.txtEndpoint = new TextBox();
            this.lblApiKey = new Label();
            this.txtApiKey = new TextBox();
            this.lblModel = new Label();
            this.txtModel = new TextBox();
            this.lblHint = new Label();
            this.grpAi.SuspendLayout();
            this.SuspendLayout();

            this.grpAi.Controls.Add(this.lblEndpoint);
            this.grpAi.Controls.Add(this.txtEndpoint);
            this.grpAi.Controls.Add(this.lblApiKey);
            this.grpAi.Controls.Add(this.txtApiKey);
            this.grpAi.Controls.Add(this.lblModel);
            this.grpAi.Controls.Add(this.txtModel);
            this.grpAi.Controls.Add(this.lblHint);
            this.grpAi.Dock = DockStyle.Fill;
            this.grpAi.Location = new Point(0, 0);
            this.grpAi.Name = "grpAi";
            this.grpAi.Size = new Size(692, 454);
            this.grpAi.TabIndex = 0;
            this.grpAi.TabStop = false;

            this.lblEndpoint.AutoSize = true;
            this.lblEndpoint.Location = new Point(12, 24);
            this.lblEndpoint.Name = "lblEndpoint";
            this.lblEndpoint.Size = new Size(130, 13);
            this.lblEndpoint.TabIndex = 0;
            this.lblEndpoint.Text = "Chat-completions address";

            this.txtEndpoint.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.txtEndpoint.Location = new Point(12, 42);
            this.txtEndpoint.Name = "txtEndpoint";
            this.txtEndpoint.Size = new Size(668, 20);
            this.txtEndpoint.TabIndex = 1;

            this.lblApiKey.AutoSize = true;
            this.lblApiKey.Location = new Point(12, 74);
            this.lblApiKey.Name = "lblApiKey";
            this.lblApiKey.Size = new Size(45, 13);
            this.lblApiKey.TabIndex = 2;
            this.lblApiKey.Text = "API key";

            this.txtApiKey.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.txtApiKey.Location = new Point(12, 92);
            this.txtApiKey.Name = "txtApiKey";
            this.txtApiKey.Size = new Size(668, 20);
            this.txtApiKey.TabIndex = 3;
            this.txtApiKey.UseSystemPasswordChar = true;

            this.lblModel.AutoSize = true;
            this.lblModel.Location = new Point(12, 124);
            this.lblModel.Name = "lblModel";
            this.lblModel.Size = new Size(36, 13);
            this.lblModel.TabIndex = 4;
            this.lblModel.Text = "Model";

            this.txtModel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.txtModel.Location = new Point(12, 142);
            this.txtModel.Name = "txtModel";
            this.txtModel.Size = new Size(668, 20);
            this.txtModel.TabIndex = 5;

            this.lblHint.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lblHint.ForeColor = SystemColors.GrayText;
            this.lblHint.Location = new Point(12, 176);
            this.lblHint.Name = "lblHint";
            this.lblHint.Size = new Size(668, 48);
            this.lblHint.TabIndex = 6;
            this.lblHint.Text = "The entry's name and its text are sent to this address when you choose Explain with AI.";

            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.grpAi);
            this.Name = "AiSettingsView";
            this.Size = new Size(692, 454);

            this.grpAi.ResumeLayout(false);
            this.grpAi.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
