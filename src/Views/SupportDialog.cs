/*
 * Offers donation links and records a supporter name through SupporterService. The two drop-down
 * lists supply the amount and currency that DonationUrl hands to AppLinks. Close returns Cancel,
 * and only a successful TryCreate sets OK, so a caller can read the result to know whether the
 * record was saved.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using FluentCleaner.Classic.Services;

namespace FluentCleaner.Classic.Views
{
    /// <summary>
    /// Ways to support the project: a PayPal donation of a chosen amount and currency, Ko-fi, and
    /// a name box that records the user's own acknowledgement. Closes with OK only after that
    /// record was saved.
    /// </summary>
    public class SupportDialog : Form
    {
        private IContainer components;
        private Label lblIntro;
        private GroupBox grpDonate;
        private Label lblAmount;
        private ComboBox cboAmount;
        private ComboBox cboCurrency;
        private Button btnPayPal;
        private LinkLabel lnkKoFi;
        private GroupBox grpAcknowledge;
        private Label lblAcknowledge;
        private Label lblName;
        private TextBox txtName;
        private Button btnAcknowledge;
        private Button btnClose;

        public SupportDialog()
        {
            InitializeComponent();
            // The selections below need the items that InitializeComponent added, so they must
            // come after it.
            ApplyLocalization();
            // 5 EUR is preselected; any other pair of the lists may be chosen.
            cboAmount.SelectedIndex = 1;
            cboCurrency.SelectedIndex = 0;
        }

        private void ApplyLocalization()
        {
            Text = Loc.Get("Support_Title");
            lblIntro.Text = Loc.Get("Support_Intro");
            grpDonate.Text = Loc.Get("Support_DonateTitle");
            lblAmount.Text = Loc.Get("Support_Amount");
            btnPayPal.Text = Loc.Get("Support_PayPal");
            lnkKoFi.Text = Loc.Get("Support_KoFi");
            grpAcknowledge.Text = Loc.Get("Support_AcknowledgeTitle");
            lblAcknowledge.Text = Loc.Get("Support_AcknowledgeText");
            lblName.Text = Loc.Get("Support_Name");
            btnAcknowledge.Text = Loc.Get("Support_Acknowledge");
            btnClose.Text = Loc.Get("Support_Close");
        }

        /// <summary>The PayPal address for the amount and currency chosen in the lists.</summary>
        private string DonationUrl() =>
            AppLinks.CreatePayPalDonationUrl((int)cboAmount.SelectedItem, (string)cboCurrency.SelectedItem);

        /// <summary>
        /// The casts in DonationUrl need a selection in both lists, which the constructor sets. The
        /// lists hold boxed ints and strings, so choosing 10 and USD casts back to 10 and "USD".
        /// </summary>
        private void BtnPayPal_Click(object sender, EventArgs e) => AppLinks.Open(DonationUrl());

        private void LnkKoFi_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) => AppLinks.Open(AppLinks.KoFi);

        /// <summary>
        /// Setting DialogResult on a modal form closes it. The name goes to TryCreate exactly as
        /// typed, untrimmed.
        /// </summary>
        private void BtnAcknowledge_Click(object sender, EventArgs e)
        {
            // A failed save leaves the dialog open so the user can try again or close it.
            if (SupporterService.TryCreate(txtName.Text))
                DialogResult = DialogResult.OK;
            else
                MessageBox.Show(this, Loc.Get("Support_SaveFailed"), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        #region Designer code

        /// <summary>
        /// DropDownList keeps both lists to their fixed items, so SelectedItem is never typed text.
        /// Esc triggers btnClose, which returns Cancel, the same result as closing the window.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblIntro = new System.Windows.Forms.Label();
            this.grpDonate = new System.Windows.Forms.GroupBox();
            this.lblAmount = new System.Windows.Forms.Label();
            this.cboAmount = new System.Windows.Forms.ComboBox();
            this.cboCurrency = new System.Windows.Forms.ComboBox();
            this.btnPayPal = new System.Windows.Forms.Button();
            this.lnkKoFi = new System.Windows.Forms.LinkLabel();
            this.grpAcknowledge = new System.Windows.Forms.GroupBox();
            this.lblAcknowledge = new System.Windows.Forms.Label();
            this.lblName = new System.Windows.Forms.Label();
            this.txtName = new System.Windows.Forms.TextBox();
            this.btnAcknowledge = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.grpDonate.SuspendLayout();
            this.grpAcknowledge.SuspendLayout();
            this.SuspendLayout();
            this.lblIntro.Location = new System.Drawing.Point(12, 12);
            this.lblIntro.Name = "lblIntro";
            this.lblIntro.Size = new System.Drawing.Size(436, 32);
            this.lblIntro.TabIndex = 0;
            this.lblIntro.Text = "FluentCleaner Classic is free. If it helps you, you can support its development.";
            this.grpDonate.Controls.Add(this.lnkKoFi);
            this.grpDonate.Controls.Add(this.btnPayPal);
            this.grpDonate.Controls.Add(this.cboCurrency);
            this.grpDonate.Controls.Add(this.cboAmount);
            this.grpDonate.Controls.Add(this.lblAmount);
            this.grpDonate.Location = new System.Drawing.Point(12, 50);
            this.grpDonate.Name = "grpDonate";
            this.grpDonate.Size = new System.Drawing.Size(436, 88);
            this.grpDonate.TabIndex = 1;
            this.grpDonate.TabStop = false;
            this.grpDonate.Text = "Donate";
            this.lblAmount.AutoSize = true;
            this.lblAmount.Location = new System.Drawing.Point(12, 26);
            this.lblAmount.Name = "lblAmount";
            this.lblAmount.Size = new System.Drawing.Size(46, 13);
            this.lblAmount.TabIndex = 0;
            this.lblAmount.Text = "Amount:";
            this.cboAmount.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboAmount.Items.AddRange(new object[] { 3, 5, 10, 20, 50 });
            this.cboAmount.Location = new System.Drawing.Point(90, 22);
            this.cboAmount.Name = "cboAmount";
            this.cboAmount.Size = new System.Drawing.Size(70, 21);
            this.cboAmount.TabIndex = 1;
            this.cboCurrency.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboCurrency.Items.AddRange(new object[] { "EUR", "USD", "GBP", "CHF" });
            this.cboCurrency.Location = new System.Drawing.Point(168, 22);
            this.cboCurrency.Name = "cboCurrency";
            this.cboCurrency.Size = new System.Drawing.Size(70, 21);
            this.cboCurrency.TabIndex = 2;
            this.btnPayPal.Location = new System.Drawing.Point(250, 20);
            this.btnPayPal.Name = "btnPayPal";
            this.btnPayPal.Size = new System.Drawing.Size(170, 25);
            this.btnPayPal.TabIndex = 3;
            this.btnPayPal.Text = "Donate with PayPal";
            this.btnPayPal.UseVisualStyleBackColor = true;
            this.btnPayPal.Click += new System.EventHandler(this.BtnPayPal_Click);
            this.lnkKoFi.AutoSize = true;
            this.lnkKoFi.Location = new System.Drawing.Point(12, 60);
            this.lnkKoFi.Name = "lnkKoFi";
            this.lnkKoFi.Size = new System.Drawing.Size(90, 13);
            this.lnkKoFi.TabIndex = 4;
            this.lnkKoFi.TabStop = true;
            this.lnkKoFi.Text = "Support on Ko-fi";
            this.lnkKoFi.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LnkKoFi_LinkClicked);
            this.grpAcknowledge.Controls.Add(this.btnAcknowledge);
            this.grpAcknowledge.Controls.Add(this.txtName);
            this.grpAcknowledge.Controls.Add(this.lblName);
            this.grpAcknowledge.Controls.Add(this.lblAcknowledge);
            this.grpAcknowledge.Location = new System.Drawing.Point(12, 146);
            this.grpAcknowledge.Name = "grpAcknowledge";
            this.grpAcknowledge.Size = new System.Drawing.Size(436, 118);
            this.grpAcknowledge.TabIndex = 2;
            this.grpAcknowledge.TabStop = false;
            this.grpAcknowledge.Text = "Already supporting?";
            this.lblAcknowledge.Location = new System.Drawing.Point(12, 20);
            this.lblAcknowledge.Name = "lblAcknowledge";
            this.lblAcknowledge.Size = new System.Drawing.Size(410, 44);
            this.lblAcknowledge.TabIndex = 0;
            this.lblAcknowledge.Text = "Record your name on this PC as a supporter. It is your own note: nothing is checked, and it hides the support banner.";
            this.lblName.AutoSize = true;
            this.lblName.Location = new System.Drawing.Point(12, 78);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(38, 13);
            this.lblName.TabIndex = 1;
            this.lblName.Text = "Name:";
            this.txtName.Location = new System.Drawing.Point(90, 74);
            this.txtName.Name = "txtName";
            this.txtName.Size = new System.Drawing.Size(150, 20);
            this.txtName.TabIndex = 2;
            this.btnAcknowledge.Location = new System.Drawing.Point(250, 72);
            this.btnAcknowledge.Name = "btnAcknowledge";
            this.btnAcknowledge.Size = new System.Drawing.Size(170, 25);
            this.btnAcknowledge.TabIndex = 3;
            this.btnAcknowledge.Text = "Record me as a supporter";
            this.btnAcknowledge.UseVisualStyleBackColor = true;
            this.btnAcknowledge.Click += new System.EventHandler(this.BtnAcknowledge_Click);
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Location = new System.Drawing.Point(373, 274);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 25);
            this.btnClose.TabIndex = 3;
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnClose;
            this.ClientSize = new System.Drawing.Size(460, 310);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.grpAcknowledge);
            this.Controls.Add(this.grpDonate);
            this.Controls.Add(this.lblIntro);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SupportDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Support FluentCleaner";
            this.grpDonate.ResumeLayout(false);
            this.grpDonate.PerformLayout();
            this.grpAcknowledge.ResumeLayout(false);
            this.grpAcknowledge.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
