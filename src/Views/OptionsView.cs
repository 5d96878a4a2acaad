/*
 * Hosts a settings screen with a left column of navigation buttons, a header and a content panel
 * in which one settings page is shown at a time. Each button handler highlights its button and
 * calls ShowPage. ShowPage saves the page being left, sets the header text and swaps the chosen
 * page into the content panel through NavigationManager. The page instances are created once and
 * reused, so an edit stays on a page across switches. LoadFromSettings pushes stored values back
 * into the pages. The donation banner follows SupporterService, and a file picked on the handoff
 * page is passed out through HandoffRequested.
 */
using FluentCleaner.Classic.Services;
using FluentCleaner.Classic.Views.Settings;
using FluentCleaner.Services;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace FluentCleaner.Classic.Views
{
    public class OptionsView : UserControl
    {
        private readonly NavigationManager _subNav;
        /// <summary>
        /// Null until the first ShowPage. SaveCurrentPage does nothing while it is null or holds a
        /// page that is not an ISettingsPage.
        /// </summary>
        private Control? _currentPage;

        /// <summary>
        /// Each page is built once with this control and kept for its lifetime. Switching back to a
        /// page shows the same instance with its controls as they were left.
        /// </summary>
        private readonly BasicSettingsView _database = new();
        private readonly CookiesSettingsView _cookies = new();
        private readonly ExclusionsSettingsView _exclusions = new();
        private readonly PostCleanSettingsView _postClean = new();
        private readonly HistorySettingsView _history = new();
        private readonly AiSettingsView _ai = new();
        private readonly SchedulerSettingsView _scheduler = new();
        private readonly HandoffSettingsView _handoff = new();
        private readonly AboutSettingsView _about = new();
        /// <summary>
        /// Raised with the path passed by the handoff page's HandoffFileSelected event, so the
        /// owner of this control can act on the file.
        /// </summary>
        public event Action<string>? HandoffRequested;

        /// <summary>
        /// InitializeComponent must run first because ApplyLocalization and RefreshDonationBanner
        /// set properties on controls it creates. The localized texts then replace the designer
        /// defaults.
        /// </summary>
        public OptionsView()
        {
            InitializeComponent();
            ApplyLocalization();
            RefreshDonationBanner();

            // After an import on the About page, every page is reloaded so no page keeps showing
            // values from before the import.
            _about.SettingsImported += (_, _) => LoadFromSettings();
            _handoff.HandoffFileSelected += path => HandoffRequested?.Invoke(path);

            // Created after InitializeComponent because it needs pnlSubContent. It must also exist
            // before ShowDefaultPage, whose ShowPage call switches views through it.
            _subNav = new NavigationManager(pnlSubContent);
            // At construction _currentPage is still null, so the save inside ShowPage does nothing
            // on this first call.
            ShowDefaultPage();
        }

        public void ShowDefaultPage()
        {
            SelectSubNavButton(btnNavAbout);
            _about.RefreshSupporterStatus();
            ShowPage(_about, Loc.Get("Options_TitleAbout"));
        }

        public void SaveCurrentPage()
        {
            // The page's own Save runs before AppSettings.Instance.Save, so whatever the page
            // writes is part of that save.
            if (_currentPage is ISettingsPage page)
            {
                page.Save();
                AppSettings.Instance.Save();
            }
        }

        /// <summary>
        /// History is refreshed through LoadHistory, while the handoff and About pages are not
        /// reloaded here. The banner is rechecked too, because an import may change supporter
        /// state.
        /// </summary>
        public void LoadFromSettings()
        {
            _database.LoadFromSettings();
            _cookies.LoadFromSettings();
            _exclusions.LoadFromSettings();
            _postClean.LoadFromSettings();
            _history.LoadHistory();
            _ai.LoadFromSettings();
            _scheduler.LoadFromSettings();
            RefreshDonationBanner();
        }

        private void NavDatabase_Click(object? sender, EventArgs e)
        {
            SelectSubNavButton(btnNavDatabase);
            ShowPage(_database, Loc.Get("Options_TitleBasic"), Loc.Get("Options_SubtitleBasic"));
        }

        private void NavExclusions_Click(object? sender, EventArgs e)
        {
            SelectSubNavButton(btnNavExclusions);
            ShowPage(_exclusions, Loc.Get("Options_TitleExclusions"), Loc.Get("Options_SubtitleExclusions"));
        }

        /// <summary>
        /// The page is switched and shown before the await, so it appears at once while its domain
        /// list is refreshed afterwards.
        /// </summary>
        private async void NavCookies_Click(object? sender, EventArgs e)
        {
            SelectSubNavButton(btnNavCookies);
            ShowPage(_cookies, Loc.Get("Options_TitleCookies"), Loc.Get("Options_SubtitleCookies"));
            await _cookies.RefreshDomainsAsync();
        }

        private void NavPostClean_Click(object? sender, EventArgs e)
        {
            SelectSubNavButton(btnNavPostClean);
            ShowPage(_postClean, Loc.Get("Options_TitlePostClean"), Loc.Get("Options_SubtitlePostClean"));
        }

        private void NavHistory_Click(object? sender, EventArgs e)
        {
            SelectSubNavButton(btnNavHistory);
            ShowPage(_history, Loc.Get("Options_TitleHistory"), Loc.Get("Options_SubtitleHistory"));
            // Reloaded on each visit so the history list is current when shown. ShowPage has
            // saved the page first, so a second click keeps an unsaved change to the check box.
            _history.LoadHistory();
        }

        private void NavAi_Click(object? sender, EventArgs e)
        {
            SelectSubNavButton(btnNavAi);
            ShowPage(_ai, Loc.Get("Options_TitleAi"), Loc.Get("Options_SubtitleAi"));
        }

        private void NavScheduler_Click(object? sender, EventArgs e)
        {
            SelectSubNavButton(btnNavScheduler);
            ShowPage(_scheduler, Loc.Get("Options_TitleScheduler"), Loc.Get("Options_SubtitleScheduler"));
            // Reloaded on each visit so the page reflects the stored schedule. ShowPage has saved
            // the page first, so a second click keeps its unsaved edits.
            _scheduler.LoadFromSettings();
        }

        private void NavHandoff_Click(object? sender, EventArgs e)
        {
            SelectSubNavButton(btnNavHandoff);
            ShowPage(_handoff, Loc.Get("Options_TitleHandoff"), Loc.Get("Options_SubtitleHandoff"));
        }

        /// <summary>
        /// Goes through ShowDefaultPage so the About page's supporter status is refreshed on every
        /// visit, not only at startup.
        /// </summary>
        private void NavAbout_Click(object? sender, EventArgs e) => ShowDefaultPage();

        private void BtnDonateSupport_Click(object? sender, EventArgs e)
        {
            using var dialog = new SupportDialog();
            dialog.ShowDialog(FindForm());
            // Supporting in the dialog can change whether the banner may still show and the name
            // the About page shows.
            RefreshDonationBanner();
            _about.RefreshSupporterStatus();
        }

        /// <summary>
        /// The banner is dismissed only for the session. RefreshDonationBanner then reads
        /// CanShowBanner again to hide the panel.
        /// </summary>
        private void BtnDonationClose_Click(object? sender, EventArgs e)
        {
            SupporterService.DismissForSession();
            RefreshDonationBanner();
        }

        private void RefreshDonationBanner()
        {
            pnlDonation.Visible = SupporterService.CanShowBanner;
        }

        /// <summary>
        /// Saving first means leaving a page never loses its edits. Clicking the current page's
        /// button again also saves it before showing it. An empty subtitle, as the About page uses,
        /// hides the subtitle label instead of leaving a blank line.
        /// </summary>
        private void ShowPage(Control view, string title, string subtitle = "")
        {
            SaveCurrentPage();
            lblPageTitle.Text = title;
            lblPageSubtitle.Text = subtitle;
            lblPageSubtitle.Visible = subtitle.Length > 0;
            _subNav.SwitchView(view);
            _currentPage = view;
        }

        private void ApplyLocalization()
        {
            btnNavDatabase.Text = Loc.Get("Options_NavBasic");
            btnNavCookies.Text = Loc.Get("Options_NavCookies");
            btnNavExclusions.Text = Loc.Get("Options_NavExclusions");
            btnNavPostClean.Text = Loc.Get("Options_NavPostClean");
            btnNavHistory.Text = Loc.Get("Options_NavHistory");
            btnNavAi.Text = Loc.Get("Options_NavAi");
            btnNavScheduler.Text = Loc.Get("Options_NavScheduler");
            btnNavHandoff.Text = Loc.Get("Options_NavHandoff");
            btnNavAbout.Text = Loc.Get("Options_NavAbout");
            lblDonationTitle.Text = Loc.Get("Options_DonationTitle");
            lblDonationMessage.Text = Loc.Get("Options_DonationMessage");
            btnDonateSupport.Text = Loc.Get("Options_DonationSupport");
        }

        /// <summary>
        /// Gives the chosen button a light blue background and resets all the others to white. A
        /// new navigation button must be added to this array, or it keeps its highlight after
        /// another page is chosen.
        /// </summary>
        private void SelectSubNavButton(Button selected)
        {
            var buttons = new[] { btnNavDatabase, btnNavCookies, btnNavExclusions, btnNavPostClean, btnNavHistory, btnNavAi, btnNavScheduler, btnNavHandoff, btnNavAbout };
            foreach (var b in buttons)
                b.BackColor = ReferenceEquals(b, selected)
                    ? Color.FromArgb(193, 210, 238)
                    : Color.White;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The container handed to NavigationManager. Pages are swapped in and out of it and fill
        /// it, since it is docked to Fill.
        /// </summary>
        private System.Windows.Forms.Panel pnlSubContent;
        private System.Windows.Forms.Panel pnlHeader;
        private System.Windows.Forms.Label lblPageTitle;
        private System.Windows.Forms.Label lblPageSubtitle;

        private System.Windows.Forms.Panel pnlSubNav;
        private System.Windows.Forms.Button btnNavDatabase;
        private System.Windows.Forms.Button btnNavCookies;
        private System.Windows.Forms.Button btnNavExclusions;
        private System.Windows.Forms.Button btnNavPostClean;
        private System.Windows.Forms.Button btnNavHistory;
        private System.Windows.Forms.Button btnNavAi;
        private System.Windows.Forms.Button btnNavScheduler;
        private System.Windows.Forms.Button btnNavHandoff;
        private System.Windows.Forms.Button btnNavAbout;
        /// <summary>
        /// Docked at the top and added last to Controls, so it sits above the header, the
        /// navigation column and the content. Hiding it lets those take up its space.
        /// </summary>
        private System.Windows.Forms.Panel pnlDonation;
        private System.Windows.Forms.Label lblDonationTitle;
        private System.Windows.Forms.Label lblDonationMessage;
        private System.Windows.Forms.Button btnDonateSupport;
        private System.Windows.Forms.Button btnDonationClose;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            pnlSubContent = new Panel();
            pnlHeader = new Panel();
            lblPageSubtitle = new Label();
            lblPageTitle = new Label();
            pnlSubNav = new Panel();
            btnNavAbout = new Button();
            btnNavHandoff = new Button();
            btnNavScheduler = new Button();
            btnNavAi = new Button();
            btnNavHistory = new Button();
            btnNavPostClean = new Button();
            btnNavExclusions = new Button();
            btnNavCookies = new Button();
            btnNavDatabase = new Button();
            pnlDonation = new Panel();
            btnDonationClose = new Button();
            btnDonateSupport = new Button();
            lblDonationMessage = new Label();
            lblDonationTitle = new Label();
            pnlHeader.SuspendLayout();
            pnlSubNav.SuspendLayout();
            pnlDonation.SuspendLayout();
            SuspendLayout();
            // 
            // pnlSubContent
            // 
            pnlSubContent.BackColor = Color.White;
            pnlSubContent.Dock = DockStyle.Fill;
            pnlSubContent.Location = new Point(140, 125);
            pnlSubContent.Name = "pnlSubContent";
            pnlSubContent.Padding = new Padding(4);
            pnlSubContent.Size = new Size(552, 387);
            pnlSubContent.TabIndex = 0;
            // 
            // pnlHeader
            // 
            pnlHeader.BackColor = Color.FromArgb(103, 103, 103);
            pnlHeader.Controls.Add(lblPageSubtitle);
            pnlHeader.Controls.Add(lblPageTitle);
            pnlHeader.Dock = DockStyle.Top;
            pnlHeader.Location = new Point(140, 76);
            pnlHeader.Name = "pnlHeader";
            pnlHeader.Padding = new Padding(10, 0, 0, 0);
            pnlHeader.Size = new Size(552, 49);
            pnlHeader.TabIndex = 1;
            // 
            // lblPageSubtitle
            // 
            lblPageSubtitle.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            lblPageSubtitle.AutoEllipsis = true;
            lblPageSubtitle.Font = new Font("Microsoft Sans Serif", 8F);
            lblPageSubtitle.ForeColor = Color.White;
            lblPageSubtitle.Location = new Point(4, 30);
            lblPageSubtitle.Name = "lblPageSubtitle";
            lblPageSubtitle.Size = new Size(524, 15);
            lblPageSubtitle.TabIndex = 1;
            // 
            // lblPageTitle
            // 
            lblPageTitle.AutoSize = true;
            lblPageTitle.Font = new Font("Microsoft Sans Serif", 13F);
            lblPageTitle.ForeColor = Color.White;
            lblPageTitle.Location = new Point(2, 5);
            lblPageTitle.Name = "lblPageTitle";
            lblPageTitle.Size = new Size(75, 22);
            lblPageTitle.TabIndex = 0;
            lblPageTitle.Text = "Settings";
            // 
            // pnlSubNav
            // 
            pnlSubNav.AutoScroll = true;
            pnlSubNav.AutoScrollMargin = new Size(0, 50);
            pnlSubNav.AutoScrollMinSize = new Size(130, 300);
            pnlSubNav.BackColor = Color.White;
            pnlSubNav.Controls.Add(btnNavAbout);
            pnlSubNav.Controls.Add(btnNavHandoff);
            pnlSubNav.Controls.Add(btnNavScheduler);
            pnlSubNav.Controls.Add(btnNavAi);
            pnlSubNav.Controls.Add(btnNavHistory);
            pnlSubNav.Controls.Add(btnNavPostClean);
            pnlSubNav.Controls.Add(btnNavExclusions);
            pnlSubNav.Controls.Add(btnNavCookies);
            pnlSubNav.Controls.Add(btnNavDatabase);
            pnlSubNav.Dock = DockStyle.Left;
            pnlSubNav.Location = new Point(8, 76);
            pnlSubNav.Name = "pnlSubNav";
            pnlSubNav.Padding = new Padding(10);
            pnlSubNav.Size = new Size(132, 436);
            pnlSubNav.TabIndex = 2;
            // 
            // btnNavHandoff
            // 
            btnNavHandoff.AutoEllipsis = true;
            btnNavHandoff.FlatAppearance.BorderColor = Color.FromArgb(153, 180, 209);
            btnNavHandoff.FlatStyle = FlatStyle.Flat;
            btnNavHandoff.Location = new Point(13, 272);
            btnNavHandoff.Name = "btnNavHandoff";
            btnNavHandoff.Size = new Size(106, 32);
            btnNavHandoff.TabIndex = 7;
            btnNavHandoff.Text = "Handoff API";
            btnNavHandoff.UseVisualStyleBackColor = true;
            btnNavHandoff.Click += NavHandoff_Click;
            // 
            // btnNavAbout
            // 
            btnNavAbout.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btnNavAbout.AutoEllipsis = true;
            btnNavAbout.FlatAppearance.BorderColor = Color.FromArgb(153, 180, 209);
            btnNavAbout.FlatStyle = FlatStyle.Flat;
            btnNavAbout.Location = new Point(13, 394);
            btnNavAbout.Name = "btnNavAbout";
            btnNavAbout.Size = new Size(106, 32);
            btnNavAbout.TabIndex = 5;
            btnNavAbout.Text = "About";
            btnNavAbout.UseVisualStyleBackColor = true;
            btnNavAbout.Click += NavAbout_Click;
            // 
            // btnNavScheduler
            // 
            btnNavScheduler.AutoEllipsis = true;
            btnNavScheduler.FlatAppearance.BorderColor = Color.FromArgb(153, 180, 209);
            btnNavScheduler.FlatStyle = FlatStyle.Flat;
            btnNavScheduler.Location = new Point(13, 234);
            btnNavScheduler.Name = "btnNavScheduler";
            btnNavScheduler.Size = new Size(106, 32);
            btnNavScheduler.TabIndex = 6;
            btnNavScheduler.Text = "Scheduler";
            btnNavScheduler.UseVisualStyleBackColor = true;
            btnNavScheduler.Click += NavScheduler_Click;
            // 
            // btnNavAi
            // 
            btnNavAi.AutoEllipsis = true;
            btnNavAi.FlatAppearance.BorderColor = Color.FromArgb(153, 180, 209);
            btnNavAi.FlatStyle = FlatStyle.Flat;
            btnNavAi.Location = new Point(13, 196);
            btnNavAi.Name = "btnNavAi";
            btnNavAi.Size = new Size(106, 32);
            btnNavAi.TabIndex = 4;
            btnNavAi.Text = "AI";
            btnNavAi.UseVisualStyleBackColor = true;
            btnNavAi.Click += NavAi_Click;
            // 
            // btnNavHistory
            // 
            btnNavHistory.AutoEllipsis = true;
            btnNavHistory.FlatAppearance.BorderColor = Color.FromArgb(153, 180, 209);
            btnNavHistory.FlatStyle = FlatStyle.Flat;
            btnNavHistory.Location = new Point(13, 158);
            btnNavHistory.Name = "btnNavHistory";
            btnNavHistory.Size = new Size(106, 32);
            btnNavHistory.TabIndex = 3;
            btnNavHistory.Text = "History";
            btnNavHistory.UseVisualStyleBackColor = true;
            btnNavHistory.Click += NavHistory_Click;
            // 
            // btnNavPostClean
            // 
            btnNavPostClean.AutoEllipsis = true;
            btnNavPostClean.FlatAppearance.BorderColor = Color.FromArgb(153, 180, 209);
            btnNavPostClean.FlatStyle = FlatStyle.Flat;
            btnNavPostClean.Location = new Point(13, 120);
            btnNavPostClean.Name = "btnNavPostClean";
            btnNavPostClean.Size = new Size(106, 32);
            btnNavPostClean.TabIndex = 2;
            btnNavPostClean.Text = "Tasks";
            btnNavPostClean.UseVisualStyleBackColor = true;
            btnNavPostClean.Click += NavPostClean_Click;
            // 
            // btnNavExclusions
            // 
            btnNavExclusions.AutoEllipsis = true;
            btnNavExclusions.FlatAppearance.BorderColor = Color.FromArgb(153, 180, 209);
            btnNavExclusions.FlatStyle = FlatStyle.Flat;
            btnNavExclusions.Location = new Point(13, 82);
            btnNavExclusions.Name = "btnNavExclusions";
            btnNavExclusions.Size = new Size(106, 32);
            btnNavExclusions.TabIndex = 1;
            btnNavExclusions.Text = "Exclusions";
            btnNavExclusions.UseVisualStyleBackColor = true;
            btnNavExclusions.Click += NavExclusions_Click;
            // 
            // btnNavCookies
            // 
            btnNavCookies.AutoEllipsis = true;
            btnNavCookies.FlatAppearance.BorderColor = Color.FromArgb(153, 180, 209);
            btnNavCookies.FlatStyle = FlatStyle.Flat;
            btnNavCookies.Location = new Point(13, 44);
            btnNavCookies.Name = "btnNavCookies";
            btnNavCookies.Size = new Size(106, 32);
            btnNavCookies.TabIndex = 1;
            btnNavCookies.Text = "Cookies";
            btnNavCookies.UseVisualStyleBackColor = true;
            btnNavCookies.Click += NavCookies_Click;
            // 
            // btnNavDatabase
            // 
            btnNavDatabase.AutoEllipsis = true;
            btnNavDatabase.FlatAppearance.BorderColor = Color.FromArgb(153, 180, 209);
            btnNavDatabase.FlatStyle = FlatStyle.Flat;
            btnNavDatabase.Location = new Point(13, 6);
            btnNavDatabase.Name = "btnNavDatabase";
            btnNavDatabase.Size = new Size(106, 32);
            btnNavDatabase.TabIndex = 0;
            btnNavDatabase.Text = "Basic Settings";
            btnNavDatabase.UseVisualStyleBackColor = true;
            btnNavDatabase.Click += NavDatabase_Click;
            // 
            // pnlDonation
            // 
            pnlDonation.BackColor = Color.FromArgb(255, 247, 205);
            pnlDonation.Controls.Add(btnDonationClose);
            pnlDonation.Controls.Add(btnDonateSupport);
            pnlDonation.Controls.Add(lblDonationMessage);
            pnlDonation.Controls.Add(lblDonationTitle);
            pnlDonation.Dock = DockStyle.Top;
            pnlDonation.Location = new Point(8, 8);
            pnlDonation.Name = "pnlDonation";
            pnlDonation.Size = new Size(684, 68);
            pnlDonation.TabIndex = 3;
            // 
            // btnDonationClose
            // 
            btnDonationClose.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnDonationClose.FlatAppearance.BorderSize = 0;
            btnDonationClose.FlatStyle = FlatStyle.Flat;
            btnDonationClose.Font = new Font("Microsoft Sans Serif", 8F);
            btnDonationClose.Location = new Point(660, 0);
            btnDonationClose.Name = "btnDonationClose";
            btnDonationClose.Size = new Size(20, 20);
            btnDonationClose.TabIndex = 4;
            btnDonationClose.TabStop = false;
            btnDonationClose.Text = "✕";
            btnDonationClose.UseVisualStyleBackColor = true;
            btnDonationClose.Click += BtnDonationClose_Click;
            // 
            // btnDonateSupport
            // 
            btnDonateSupport.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnDonateSupport.AutoEllipsis = true;
            btnDonateSupport.BackColor = Color.FromArgb(155, 38, 131);
            btnDonateSupport.Cursor = Cursors.Hand;
            btnDonateSupport.FlatAppearance.BorderSize = 0;
            btnDonateSupport.FlatStyle = FlatStyle.Flat;
            btnDonateSupport.Font = new Font("Microsoft Sans Serif", 9.25F);
            btnDonateSupport.ForeColor = Color.White;
            btnDonateSupport.Location = new Point(521, 18);
            btnDonateSupport.Name = "btnDonateSupport";
            btnDonateSupport.Size = new Size(133, 28);
            btnDonateSupport.TabIndex = 2;
            btnDonateSupport.Text = "Support the project";
            btnDonateSupport.UseVisualStyleBackColor = false;
            btnDonateSupport.Click += BtnDonateSupport_Click;
            // 
            // lblDonationMessage
            // 
            lblDonationMessage.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            lblDonationMessage.AutoEllipsis = true;
            lblDonationMessage.Location = new Point(14, 29);
            lblDonationMessage.Name = "lblDonationMessage";
            lblDonationMessage.Size = new Size(501, 26);
            lblDonationMessage.TabIndex = 1;
            lblDonationMessage.Text = "Independent, ad-free and built without telemetry — if FluentCleaner helps you, your support keeps it moving.";
            // 
            // lblDonationTitle
            // 
            lblDonationTitle.AutoSize = true;
            lblDonationTitle.Font = new Font("Tahoma", 10F, FontStyle.Bold);
            lblDonationTitle.Location = new Point(14, 8);
            lblDonationTitle.Name = "lblDonationTitle";
            lblDonationTitle.Size = new Size(164, 17);
            lblDonationTitle.TabIndex = 0;
            lblDonationTitle.Text = "Support FluentCleaner";
            // 
            // OptionsView
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(pnlSubContent);
            Controls.Add(pnlHeader);
            Controls.Add(pnlSubNav);
            Controls.Add(pnlDonation);
            Name = "OptionsView";
            Padding = new Padding(8);
            Size = new Size(700, 520);
            pnlHeader.ResumeLayout(false);
            pnlHeader.PerformLayout();
            pnlSubNav.ResumeLayout(false);
            pnlDonation.ResumeLayout(false);
            pnlDonation.PerformLayout();
            ResumeLayout(false);
        }
        #endregion Component Designer generated code
    }
}
