/*
 * Hosts the settings section: a left column of sub-navigation buttons, a title header and a
 * content panel into which one of six page controls is swapped through NavigationManager. Each
 * page instance is created once and reused, so switching back to a page keeps its state. Before
 * any switch, ShowPage saves the outgoing page if it implements ISettingsPage and then persists
 * AppSettings, so edits are stored before another page is shown. LoadFromSettings refreshes five
 * of the pages from stored settings, leaving the About page out. A dismissible banner across the
 * top offers a donation link.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FluentCleaner.Classic.Services;
using FluentCleaner.Classic.Views.Settings;
using FluentCleaner.Services;

namespace FluentCleaner.Classic.Views
{
    public class SettingsView : UserControl
    {
        /// <summary>
        /// Created only after InitializeComponent, because it needs pnlSubContent to exist.
        /// </summary>
        private readonly NavigationManager _subNav;
        /// <summary>
        /// Holds the page now shown; it is null until the constructor's first ShowPage, so that
        /// first call's SaveCurrentPage does nothing.
        /// </summary>
        private Control _currentPage;

        private IContainer components;
        private Panel pnlSubContent;
        private Panel pnlHeader;
        private Label lblPageTitle;
        private Panel pnlSubNav;
        private Button btnNavDatabase;
        private Button btnNavExclusions;
        private Button btnNavPostClean;
        private Button btnNavHistory;
        private Button btnNavAi;
        private Button btnNavAbout;
        private Panel pnlDonation;
        private Label lblDonationTitle;
        private Label lblDonationMessage;
        private Button btnDonateSupport;
        private Button btnDonateLater;
        private Button btnDonationClose;

        /// <summary>
        /// Pages are built eagerly and kept for the control's lifetime; ShowPage swaps these same
        /// instances in and out.
        /// </summary>
        private readonly BasicSettingsView _database = new BasicSettingsView();
        private readonly ExclusionsSettingsView _exclusions = new ExclusionsSettingsView();
        private readonly PostCleanSettingsView _postClean = new PostCleanSettingsView();
        private readonly HistorySettingsView _history = new HistorySettingsView();
        private readonly AiSettingsView _ai = new AiSettingsView();
        private readonly AboutSettingsView _about = new AboutSettingsView();

        public SettingsView()
        {
            InitializeComponent();
            _subNav = new NavigationManager(pnlSubContent);

            SelectSubNavButton(btnNavDatabase);
            ShowPage(_database, "Cleaner Databases");
        }

        /// <summary>
        /// Persists the current page so switching sections never loses unsaved edits.
        /// </summary>
        public void SaveCurrentPage()
        {
            // Pages that do not implement ISettingsPage, and the null before the first page, skip
            // both saves.
            if (_currentPage is ISettingsPage page)
            {
                page.Save();
                // Page values are written into AppSettings first, then the whole settings object
                // is persisted.
                AppSettings.Instance.Save();
            }
        }

        public void LoadFromSettings()
        {
            _database.LoadFromSettings();
            _exclusions.LoadFromSettings();
            _postClean.LoadFromSettings();
            _history.LoadHistory();
            _ai.LoadFromSettings();
        }

        private void NavDatabase_Click(object sender, EventArgs e)
        {
            SelectSubNavButton(btnNavDatabase);
            ShowPage(_database, "Cleaner Databases");
        }

        private void NavExclusions_Click(object sender, EventArgs e)
        {
            SelectSubNavButton(btnNavExclusions);
            ShowPage(_exclusions, "Exclusions");
        }

        private void NavPostClean_Click(object sender, EventArgs e)
        {
            SelectSubNavButton(btnNavPostClean);
            ShowPage(_postClean, "Post-Clean Tasks");
        }

        private void NavHistory_Click(object sender, EventArgs e)
        {
            SelectSubNavButton(btnNavHistory);
            // History is reloaded on each visit so that entries added since the last view appear.
            _history.LoadHistory();
            ShowPage(_history, "Clean History");
        }

        private void NavAi_Click(object sender, EventArgs e)
        {
            SelectSubNavButton(btnNavAi);
            ShowPage(_ai, "AI Explanations");
        }

        private void NavAbout_Click(object sender, EventArgs e)
        {
            SelectSubNavButton(btnNavAbout);
            ShowPage(_about, "About");
        }

        private void BtnDonateSupport_Click(object sender, EventArgs e)
        {
            AppLinks.Open("https://www.paypal.com/donate/?hosted_button_id=YOUR_BUTTON_ID");
        }

        private void BtnDonateLater_Click(object sender, EventArgs e)
        {
            DismissDonationBanner();
        }

        private void BtnDonationClose_Click(object sender, EventArgs e)
        {
            DismissDonationBanner();
        }

        private void DismissDonationBanner()
        {
            // Only hides the banner on this control instance; nothing is persisted, so a new
            // SettingsView shows it again.
            pnlDonation.Visible = false;
        }

        /// <summary>
        /// Shows <paramref name="view"/> in the content region.
        /// </summary>
        private void ShowPage(Control view, string title)
        {
            // Save before swapping so the outgoing page's edits are stored while it is still
            // _currentPage.
            SaveCurrentPage();
            lblPageTitle.Text = title;
            _subNav.SwitchView(view, false);
            _currentPage = view;
        }

        private void SelectSubNavButton(Button selected)
        {
            // Highlights the selected button in light blue and resets the other five to white; a
            // new nav button has to be added to this array to take part.
            Button[] all = { btnNavDatabase, btnNavExclusions, btnNavPostClean, btnNavHistory, btnNavAi, btnNavAbout };
            foreach (Button btn in all)
            {
                btn.BackColor = (btn == selected) ? Color.FromArgb(193, 210, 238) : Color.White;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            pnlSubContent = new Panel();
            pnlHeader = new Panel();
            lblPageTitle = new Label();
            pnlSubNav = new Panel();
            btnNavAbout = new Button();
            btnNavAi = new Button();
            btnNavHistory = new Button();
            btnNavPostClean = new Button();
            btnNavExclusions = new Button();
            btnNavDatabase = new Button();
            pnlDonation = new Panel();
            btnDonationClose = new Button();
            btnDonateLater = new Button();
            btnDonateSupport = new Button();
            lblDonationMessage = new Label();
            lblDonationTitle = new Label();
            pnlHeader.SuspendLayout();
            pnlSubNav.SuspendLayout();
            pnlDonation.SuspendLayout();
            SuspendLayout();

            // pnlSubContent
            pnlSubContent.BackColor = Color.White;
            pnlSubContent.Dock = DockStyle.Fill;
            pnlSubContent.Location = new Point(132, 100);
            pnlSubContent.Name = "pnlSubContent";
            pnlSubContent.Padding = new Padding(4);
            pnlSubContent.Size = new Size(568, 420);
            pnlSubContent.TabIndex = 0;

            // pnlHeader
            pnlHeader.BackColor = Color.Transparent;
            pnlHeader.Controls.Add(lblPageTitle);
            pnlHeader.Dock = DockStyle.Top;
            pnlHeader.Location = new Point(132, 68);
            pnlHeader.Name = "pnlHeader";
            pnlHeader.Size = new Size(568, 32);
            pnlHeader.TabIndex = 1;

            // lblPageTitle
            lblPageTitle.AutoSize = true;
            lblPageTitle.Font = new Font("Microsoft Sans Serif", 12f, FontStyle.Bold);
            lblPageTitle.Location = new Point(12, 6);
            lblPageTitle.Name = "lblPageTitle";
            lblPageTitle.Size = new Size(76, 20);
            lblPageTitle.TabIndex = 0;
            lblPageTitle.Text = "Settings";

            // pnlSubNav
            pnlSubNav.AutoScroll = true;
            pnlSubNav.BackColor = Color.White;
            pnlSubNav.Controls.Add(btnNavAbout);
            pnlSubNav.Controls.Add(btnNavAi);
            pnlSubNav.Controls.Add(btnNavHistory);
            pnlSubNav.Controls.Add(btnNavPostClean);
            pnlSubNav.Controls.Add(btnNavExclusions);
            pnlSubNav.Controls.Add(btnNavDatabase);
            pnlSubNav.Dock = DockStyle.Left;
            pnlSubNav.Location = new Point(0, 68);
            pnlSubNav.Name = "pnlSubNav";
            pnlSubNav.Padding = new Padding(10);
            pnlSubNav.Size = new Size(132, 452);
            pnlSubNav.TabIndex = 2;

            // btnNavAbout
            btnNavAbout.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btnNavAbout.FlatAppearance.BorderColor = Color.DodgerBlue;
            btnNavAbout.FlatStyle = FlatStyle.Flat;
            btnNavAbout.Location = new Point(10, 410);
            btnNavAbout.Name = "btnNavAbout";
            btnNavAbout.Size = new Size(106, 32);
            btnNavAbout.TabIndex = 5;
            btnNavAbout.Text = "About";
            btnNavAbout.UseVisualStyleBackColor = true;
            btnNavAbout.Click += NavAbout_Click;

            // btnNavAi
            btnNavAi.FlatAppearance.BorderColor = Color.DodgerBlue;
            btnNavAi.FlatStyle = FlatStyle.Flat;
            btnNavAi.Location = new Point(13, 158);
            btnNavAi.Name = "btnNavAi";
            btnNavAi.Size = new Size(106, 32);
            btnNavAi.TabIndex = 4;
            btnNavAi.Text = "AI";
            btnNavAi.UseVisualStyleBackColor = true;
            btnNavAi.Click += NavAi_Click;

            // btnNavHistory
            btnNavHistory.FlatAppearance.BorderColor = Color.DodgerBlue;
            btnNavHistory.FlatStyle = FlatStyle.Flat;
            btnNavHistory.Location = new Point(13, 120);
            btnNavHistory.Name = "btnNavHistory";
            btnNavHistory.Size = new Size(106, 32);
            btnNavHistory.TabIndex = 3;
            btnNavHistory.Text = "History";
            btnNavHistory.UseVisualStyleBackColor = true;
            btnNavHistory.Click += NavHistory_Click;

            // btnNavPostClean
            btnNavPostClean.FlatAppearance.BorderColor = Color.DodgerBlue;
            btnNavPostClean.FlatStyle = FlatStyle.Flat;
            btnNavPostClean.Location = new Point(13, 82);
            btnNavPostClean.Name = "btnNavPostClean";
            btnNavPostClean.Size = new Size(106, 32);
            btnNavPostClean.TabIndex = 2;
            btnNavPostClean.Text = "Tasks";
            btnNavPostClean.UseVisualStyleBackColor = true;
            btnNavPostClean.Click += NavPostClean_Click;

            // btnNavExclusions
            btnNavExclusions.FlatAppearance.BorderColor = Color.DodgerBlue;
            btnNavExclusions.FlatStyle = FlatStyle.Flat;
            btnNavExclusions.Location = new Point(13, 44);
            btnNavExclusions.Name = "btnNavExclusions";
            btnNavExclusions.Size = new Size(106, 32);
            btnNavExclusions.TabIndex = 1;
            btnNavExclusions.Text = "Exclusions";
            btnNavExclusions.UseVisualStyleBackColor = true;
            btnNavExclusions.Click += NavExclusions_Click;

            // btnNavDatabase
            btnNavDatabase.FlatAppearance.BorderColor = Color.DodgerBlue;
            btnNavDatabase.FlatStyle = FlatStyle.Flat;
            btnNavDatabase.Location = new Point(13, 6);
            btnNavDatabase.Name = "btnNavDatabase";
            btnNavDatabase.Size = new Size(106, 32);
            btnNavDatabase.TabIndex = 0;
            btnNavDatabase.Text = "Databases";
            btnNavDatabase.UseVisualStyleBackColor = true;
            btnNavDatabase.Click += NavDatabase_Click;

            // pnlDonation
            pnlDonation.BackColor = Color.FromArgb(255, 247, 205);
            pnlDonation.Controls.Add(btnDonationClose);
            pnlDonation.Controls.Add(btnDonateLater);
            pnlDonation.Controls.Add(btnDonateSupport);
            pnlDonation.Controls.Add(lblDonationMessage);
            pnlDonation.Controls.Add(lblDonationTitle);
            pnlDonation.Dock = DockStyle.Top;
            pnlDonation.Location = new Point(0, 0);
            pnlDonation.Name = "pnlDonation";
            pnlDonation.Size = new Size(700, 68);
            pnlDonation.TabIndex = 3;

            // btnDonationClose
            btnDonationClose.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnDonationClose.FlatAppearance.BorderSize = 0;
            btnDonationClose.FlatStyle = FlatStyle.Flat;
            btnDonationClose.Font = new Font("Microsoft Sans Serif", 8f);
            btnDonationClose.Location = new Point(676, 0);
            btnDonationClose.Name = "btnDonationClose";
            btnDonationClose.Size = new Size(20, 20);
            btnDonationClose.TabIndex = 4;
            btnDonationClose.TabStop = false;
            btnDonationClose.Text = "✕";
            btnDonationClose.UseVisualStyleBackColor = true;
            btnDonationClose.Click += BtnDonationClose_Click;

            // btnDonateLater
            btnDonateLater.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnDonateLater.FlatStyle = FlatStyle.Flat;
            btnDonateLater.Location = new Point(590, 18);
            btnDonateLater.Name = "btnDonateLater";
            btnDonateLater.Size = new Size(80, 28);
            btnDonateLater.TabIndex = 3;
            btnDonateLater.Text = "Maybe later";
            btnDonateLater.UseVisualStyleBackColor = true;
            btnDonateLater.Click += BtnDonateLater_Click;

            // btnDonateSupport
            btnDonateSupport.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnDonateSupport.BackColor = Color.FromArgb(155, 38, 131);
            btnDonateSupport.Cursor = Cursors.Hand;
            btnDonateSupport.FlatAppearance.BorderSize = 0;
            btnDonateSupport.FlatStyle = FlatStyle.Flat;
            btnDonateSupport.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
            btnDonateSupport.ForeColor = Color.White;
            btnDonateSupport.Location = new Point(457, 18);
            btnDonateSupport.Name = "btnDonateSupport";
            btnDonateSupport.Size = new Size(127, 28);
            btnDonateSupport.TabIndex = 2;
            btnDonateSupport.Text = "Support the project";
            btnDonateSupport.UseVisualStyleBackColor = false;
            btnDonateSupport.Click += BtnDonateSupport_Click;

            // lblDonationMessage
            lblDonationMessage.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            lblDonationMessage.AutoEllipsis = true;
            lblDonationMessage.Location = new Point(14, 26);
            lblDonationMessage.Name = "lblDonationMessage";
            lblDonationMessage.Size = new Size(437, 36);
            lblDonationMessage.TabIndex = 1;
            lblDonationMessage.Text = "Put a lot of work into this — if it helps you and you feel like saying thanks, a donation would really mean a lot. ♥";

            // lblDonationTitle
            lblDonationTitle.AutoSize = true;
            lblDonationTitle.Font = new Font("Tahoma", 9.75f, FontStyle.Bold, GraphicsUnit.Point, 0);
            lblDonationTitle.Location = new Point(14, 8);
            lblDonationTitle.Name = "lblDonationTitle";
            lblDonationTitle.Size = new Size(236, 16);
            lblDonationTitle.TabIndex = 0;
            lblDonationTitle.Text = "FluentCleaner is going open source.";

            // SettingsView
            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(pnlSubContent);
            Controls.Add(pnlHeader);
            Controls.Add(pnlSubNav);
            Controls.Add(pnlDonation);
            Name = "SettingsView";
            Size = new Size(700, 520);

            pnlHeader.ResumeLayout(false);
            pnlHeader.PerformLayout();
            pnlSubNav.ResumeLayout(false);
            pnlDonation.ResumeLayout(false);
            pnlDonation.PerformLayout();
            ResumeLayout(false);
        }
    }
}
