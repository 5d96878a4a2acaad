/*
 * Displays a caller's text read-only in a resizable monospaced box, without wrapping, titled with
 * the given name; only Close ends it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FluentCleaner.Classic.Services;

namespace FluentCleaner.Classic.Views
{
    /// <summary>
    /// Shows an entry's section as it is written in its database file, read-only.
    /// </summary>
    public class RuleLabDialog : Form
    {
        private IContainer components;
        private TextBox txtSource;
        private Button btnClose;

        /// <summary>
        /// rawText must not be null, since Split runs on it; a lone \r is not a break here and
        /// stays inside its line.
        /// </summary>
        public RuleLabDialog(string name, string rawText)
        {
            InitializeComponent();
            ApplyLocalization();
            Text = Loc.Format("RuleLab_Title", name);
            // Set as lines, so a file saved with \n alone still shows its breaks in a Windows text box.
            txtSource.Lines = rawText.Split(new[] { "\r\n", "\n" }, StringSplitOptions.None);
        }

        private void ApplyLocalization()
        {
            btnClose.Text = Loc.Get("RuleLab_BtnClose");
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Close is both AcceptButton and CancelButton, so Enter and Esc both close with Cancel;
        /// its TabIndex 0 gives it first focus rather than the text box.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtSource = new TextBox();
            this.btnClose = new Button();
            this.SuspendLayout();

            this.txtSource.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.txtSource.Font = new Font("Courier New", 9F);
            this.txtSource.Location = new Point(12, 12);
            this.txtSource.Multiline = true;
            this.txtSource.Name = "txtSource";
            this.txtSource.ReadOnly = true;
            this.txtSource.ScrollBars = ScrollBars.Both;
            this.txtSource.Size = new Size(616, 380);
            this.txtSource.TabIndex = 1;
            this.txtSource.WordWrap = false;

            this.btnClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnClose.DialogResult = DialogResult.Cancel;
            this.btnClose.Location = new Point(538, 402);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new Size(90, 26);
            this.btnClose.TabIndex = 0;
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = true;

            this.AcceptButton = this.btnClose;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnClose;
            this.ClientSize = new Size(640, 440);
            this.Controls.Add(this.txtSource);
            this.Controls.Add(this.btnClose);
            this.MinimizeBox = false;
            this.Name = "RuleLabDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Source";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
