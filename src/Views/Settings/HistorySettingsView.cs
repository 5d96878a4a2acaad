/*
 * Shows the stored clean history as a table, newest first, with a summary line giving the run
 * count and total bytes freed. It also edits whether history is tracked. LoadHistory fills
 * everything from AppSettings.Instance, and Save writes back only the tracking checkbox. Clearing
 * empties the stored history, calls the settings Save at once and reloads the view.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using FluentCleaner.Classic.Services;
using FluentCleaner.Models;
using FluentCleaner.Services;

namespace FluentCleaner.Classic.Views.Settings
{
    public class HistorySettingsView : UserControl, ISettingsPage
    {
        private IContainer components;
        private ListView lstHistory;
        private ColumnHeader colDate;
        private ColumnHeader colFreed;
        private ColumnHeader colItems;
        private Button btnClearHistory;
        private Label lblHistorySummary;
        private CheckBox chkCleanHistoryEnabled;

        public HistorySettingsView()
        {
            InitializeComponent();
            ApplyLocalization();
            LoadHistory();
        }

        private void ApplyLocalization()
        {
            chkCleanHistoryEnabled.Text = Loc.Get("History_ChkTrack");
            colDate.Text = Loc.Get("History_ColDate");
            colFreed.Text = Loc.Get("History_ColFreed");
            colItems.Text = Loc.Get("History_ColItems");
            btnClearHistory.Text = Loc.Get("History_BtnClear");
        }

        /// <summary>
        /// Also resets the tracking checkbox to its stored value, so any unsaved toggle is lost
        /// whenever this runs.
        /// </summary>
        public void LoadHistory()
        {
            chkCleanHistoryEnabled.Checked = AppSettings.Instance.CleanHistoryEnabled;
            lstHistory.Items.Clear();
            var history = AppSettings.Instance.CleanHistory;
            foreach (var h in history.OrderByDescending(h => h.Date))
            {
                // "g" gives the current culture's short date plus short time.
                var item = new ListViewItem(h.Date.ToString("g"));
                item.SubItems.Add(ScanResult.FormatBytes(h.BytesFreed));
                item.SubItems.Add(h.ItemsRemoved.ToString());
                lstHistory.Items.Add(item);
            }
            // Sums over all entries regardless of display order. For example, entries of 1,048,576
            // and 524,288 bytes give 1,572,864 for FormatBytes. An empty history yields a count of
            // 0 and a total of 0.
            var totalFreed = history.Sum(h => h.BytesFreed);
            lblHistorySummary.Text = Loc.Format("History_Summary", history.Count, ScanResult.FormatBytes(totalFreed));
        }

        public void Save()
        {
            AppSettings.Instance.CleanHistoryEnabled = chkCleanHistoryEnabled.Checked;
        }

        /// <summary>
        /// Takes effect without confirmation and saves the settings immediately, not at the page's
        /// Save. The reload then also resets the tracking checkbox to its stored value.
        /// </summary>
        private void BtnClearHistory_Click(object sender, EventArgs e)
        {
            AppSettings.Instance.CleanHistory.Clear();
            AppSettings.Instance.Save();
            LoadHistory();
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
            this.lstHistory = new System.Windows.Forms.ListView();
            this.colDate = new System.Windows.Forms.ColumnHeader();
            this.colFreed = new System.Windows.Forms.ColumnHeader();
            this.colItems = new System.Windows.Forms.ColumnHeader();
            this.btnClearHistory = new System.Windows.Forms.Button();
            this.lblHistorySummary = new System.Windows.Forms.Label();
            this.chkCleanHistoryEnabled = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            this.lstHistory.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.lstHistory.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { this.colDate, this.colFreed, this.colItems });
            this.lstHistory.FullRowSelect = true;
            this.lstHistory.HideSelection = false;
            this.lstHistory.Location = new System.Drawing.Point(12, 56);
            this.lstHistory.Name = "lstHistory";
            this.lstHistory.Size = new System.Drawing.Size(566, 386);
            this.lstHistory.TabIndex = 0;
            this.lstHistory.UseCompatibleStateImageBehavior = false;
            this.lstHistory.View = System.Windows.Forms.View.Details;
            this.colDate.Text = "Date";
            this.colDate.Width = 160;
            this.colFreed.Text = "Freed";
            this.colFreed.Width = 100;
            this.colItems.Text = "Items";
            this.colItems.Width = 80;
            this.btnClearHistory.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClearHistory.Location = new System.Drawing.Point(588, 56);
            this.btnClearHistory.Name = "btnClearHistory";
            this.btnClearHistory.Size = new System.Drawing.Size(96, 26);
            this.btnClearHistory.TabIndex = 1;
            this.btnClearHistory.Text = "Clear";
            this.btnClearHistory.UseVisualStyleBackColor = true;
            this.btnClearHistory.Click += new System.EventHandler(this.BtnClearHistory_Click);
            this.lblHistorySummary.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.lblHistorySummary.ForeColor = System.Drawing.SystemColors.GrayText;
            this.lblHistorySummary.Location = new System.Drawing.Point(8, 28);
            this.lblHistorySummary.Name = "lblHistorySummary";
            this.lblHistorySummary.Size = new System.Drawing.Size(676, 16);
            this.lblHistorySummary.TabIndex = 2;
            this.lblHistorySummary.Text = "0 runs · 0 B total freed";
            this.chkCleanHistoryEnabled.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.chkCleanHistoryEnabled.AutoSize = true;
            this.chkCleanHistoryEnabled.Location = new System.Drawing.Point(8, 8);
            this.chkCleanHistoryEnabled.Name = "chkCleanHistoryEnabled";
            this.chkCleanHistoryEnabled.Size = new System.Drawing.Size(116, 17);
            this.chkCleanHistoryEnabled.TabIndex = 3;
            this.chkCleanHistoryEnabled.Text = "Track clean history";
            this.chkCleanHistoryEnabled.UseVisualStyleBackColor = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.Controls.Add(this.btnClearHistory);
            this.Controls.Add(this.lstHistory);
            this.Controls.Add(this.lblHistorySummary);
            this.Controls.Add(this.chkCleanHistoryEnabled);
            this.Name = "HistorySettingsView";
            this.Size = new System.Drawing.Size(692, 454);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
