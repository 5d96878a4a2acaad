using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using FluentCleaner.Classic.Services;
using FluentCleaner.Models;
using FluentCleaner.Services;

namespace FluentCleaner.Classic.Views
{
    /// <summary>
    /// Shows what the AI service says about one entry. The caller shows the dialog first and then
    /// awaits LoadAsync, so the waiting text is on screen while the request runs.
    /// </summary>
    public class ExplainDialog : Form
    {
        private IContainer components;
        private Label lblName;
        private TextBox txtAnswer;
        private Button btnClose;

        public ExplainDialog(string name)
        {
            InitializeComponent();
            ApplyLocalization();
            lblName.Text = name;
        }

        private void ApplyLocalization()
        {
            Text = Loc.Get("Explain_Title");
            btnClose.Text = Loc.Get("Explain_BtnClose");
            txtAnswer.Text = Loc.Get("Explain_Waiting");
        }

        /// <summary>
        /// The waiting text set on creation stays until the answer comes. With no API key saved,
        /// says where to set one and sends nothing. Otherwise shows the answer, or the error when
        /// the request fails or times out.
        /// </summary>
        public async Task LoadAsync(CleanerEntry entry)
        {
            if (string.IsNullOrWhiteSpace(AppSettings.Instance.AiApiKey))
            {
                txtAnswer.Text = Loc.Get("Explain_NoKey");
                return;
            }
            try
            {
                // Set as lines, because answers break lines with \n alone, which a Windows text box
                // does not show as a break.
                txtAnswer.Lines = (await ExplanationService.ExplainAsync(entry)).Split(new[] { "\r\n", "\n" }, StringSplitOptions.None);
            }
            catch (Exception ex)
            {
                // The innermost message names the cause, such as a refused connection.
                txtAnswer.Text = Loc.Format("Explain_Error", ex.GetBaseException().Message);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.lblName = new Label();
            this.txtAnswer = new TextBox();
            this.btnClose = new Button();
            this.SuspendLayout();

            this.lblName.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lblName.Font = new Font("Segoe UI", 11F, FontStyle.Bold);
            this.lblName.Location = new Point(12, 12);
            this.lblName.Name = "lblName";
            this.lblName.Size = new Size(536, 24);
            this.lblName.TabIndex = 2;

            this.txtAnswer.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.txtAnswer.Location = new Point(12, 44);
            this.txtAnswer.Multiline = true;
            this.txtAnswer.Name = "txtAnswer";
            this.txtAnswer.ReadOnly = true;
            this.txtAnswer.ScrollBars = ScrollBars.Vertical;
            this.txtAnswer.Size = new Size(536, 300);
            this.txtAnswer.TabIndex = 1;

            this.btnClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnClose.DialogResult = DialogResult.Cancel;
            this.btnClose.Location = new Point(458, 354);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new Size(90, 26);
            this.btnClose.TabIndex = 0;
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = true;

            this.AcceptButton = this.btnClose;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnClose;
            this.ClientSize = new Size(560, 392);
            this.Controls.Add(this.lblName);
            this.Controls.Add(this.txtAnswer);
            this.Controls.Add(this.btnClose);
            this.MinimizeBox = false;
            this.MaximizeBox = false;
            this.Name = "ExplainDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Explain with AI";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
