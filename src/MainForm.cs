using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FluentCleaner.Classic.Services;
using FluentCleaner.Classic.Views;

namespace FluentCleaner.Classic;

/// <summary>
/// The main window: a navigation bar with Cleaner and Options, and one content panel that shows
/// either view through <see cref="NavigationManager"/>.
/// </summary>
public class MainForm : Form
{
    private readonly NavigationManager _nav;
    private readonly CleanerView _cleaner = new();
    private readonly OptionsView _options = new();

    private IContainer components;
    private Panel pnlNav;
    private Button btnNavCleaner;
    private Button btnNavOptions;
    private Panel pnlContent;

    public MainForm()
    {
        InitializeComponent();
        ApplyLocalization();
        _nav = new NavigationManager(pnlContent);
        ShowView(_cleaner, btnNavCleaner);
    }

    internal CleanerView Cleaner => _cleaner;
    internal OptionsView Options => _options;

    private void ApplyLocalization()
    {
        Text = Loc.Get("Main_Title");
        btnNavCleaner.Text = Loc.Get("Main_NavCleaner");
        btnNavOptions.Text = Loc.Get("Main_NavOptions");
    }

    protected override async void OnShown(EventArgs e)
    {
        base.OnShown(e);
        await _cleaner.LoadEntriesAsync();
    }

    protected override void OnFormClosing(FormClosingEventArgs e)
    {
        _options.SaveCurrentPage();
        base.OnFormClosing(e);
    }

    private async void NavCleaner_Click(object? sender, EventArgs e)
    {
        if (_nav.Current == _cleaner)
            return;
        // Leaving Options saves the page on screen; custom entries may have changed meanwhile.
        _options.SaveCurrentPage();
        ShowView(_cleaner, btnNavCleaner);
        await _cleaner.RefreshCustomEntriesAsync();
    }

    private void NavOptions_Click(object? sender, EventArgs e)
    {
        if (_nav.Current == _options)
            return;
        ShowView(_options, btnNavOptions);
    }

    private void ShowView(Control view, Button selected)
    {
        _nav.SwitchView(view);
        foreach (var b in new[] { btnNavCleaner, btnNavOptions })
            b.BackColor = ReferenceEquals(b, selected) ? Color.FromArgb(193, 210, 238) : Color.White;
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
            components.Dispose();
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        components = new Container();
        pnlNav = new Panel();
        btnNavCleaner = new Button();
        btnNavOptions = new Button();
        pnlContent = new Panel();
        pnlNav.SuspendLayout();
        SuspendLayout();

        // pnlNav
        pnlNav.BackColor = Color.White;
        pnlNav.Controls.Add(btnNavOptions);
        pnlNav.Controls.Add(btnNavCleaner);
        pnlNav.Dock = DockStyle.Left;
        pnlNav.Name = "pnlNav";
        pnlNav.Padding = new Padding(8);
        pnlNav.Size = new Size(100, 560);
        pnlNav.TabIndex = 0;

        // btnNavCleaner
        btnNavCleaner.FlatAppearance.BorderColor = Color.FromArgb(153, 180, 209);
        btnNavCleaner.FlatStyle = FlatStyle.Flat;
        btnNavCleaner.Location = new Point(8, 8);
        btnNavCleaner.Name = "btnNavCleaner";
        btnNavCleaner.Size = new Size(84, 60);
        btnNavCleaner.TabIndex = 0;
        btnNavCleaner.Text = "Cleaner";
        btnNavCleaner.Click += NavCleaner_Click;

        // btnNavOptions
        btnNavOptions.FlatAppearance.BorderColor = Color.FromArgb(153, 180, 209);
        btnNavOptions.FlatStyle = FlatStyle.Flat;
        btnNavOptions.Location = new Point(8, 74);
        btnNavOptions.Name = "btnNavOptions";
        btnNavOptions.Size = new Size(84, 60);
        btnNavOptions.TabIndex = 1;
        btnNavOptions.Text = "Options";
        btnNavOptions.Click += NavOptions_Click;

        // pnlContent
        pnlContent.Dock = DockStyle.Fill;
        pnlContent.Name = "pnlContent";
        pnlContent.TabIndex = 1;

        // MainForm
        AutoScaleDimensions = new SizeF(6F, 13F);
        AutoScaleMode = AutoScaleMode.Font;
        ClientSize = new Size(820, 560);
        Controls.Add(pnlContent);
        Controls.Add(pnlNav);
        MinimumSize = new Size(760, 520);
        Name = "MainForm";
        StartPosition = FormStartPosition.CenterScreen;
        Text = "FluentCleaner Classic";
        pnlNav.ResumeLayout(false);
        ResumeLayout(false);
    }
}
