using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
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
    private readonly string? _handoffFile;

    private IContainer components;
    private Panel pnlNav;
    private Button btnNavCleaner;
    private Button btnNavOptions;
    private Panel pnlContent;

    /// <param name="handoffFile">A selection file from /FROMCRAPCHECK, analyzed once the entries
    /// have loaded; null when there is none.</param>
    public MainForm(string? handoffFile = null)
    {
        InitializeComponent();
        ApplyLocalization();
        _nav = new NavigationManager(pnlContent);
        ShowView(_cleaner, btnNavCleaner);
        _handoffFile = handoffFile;
        _options.HandoffRequested += async path => await RunHandoffAsync(path);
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
        if (_handoffFile != null)
            await RunHandoffAsync(_handoffFile);
    }

    /// <summary>
    /// Reads a selection file, a JSON array of entry names, and analyzes exactly those entries on
    /// the Cleaner view. A file that cannot be read or is no such array, and a refusal while a run
    /// is active, show as messages and nothing is analyzed.
    /// </summary>
    internal async Task RunHandoffAsync(string path)
    {
        HashSet<string> names;
        try
        {
            var list = JsonSerializer.Deserialize<string[]>(File.ReadAllText(path));
            // "null" and null items parse, but are no names.
            if (list == null || list.Contains(null))
                throw new JsonException();
            names = new HashSet<string>(list, StringComparer.OrdinalIgnoreCase);
        }
        catch (JsonException)
        {
            ShowHandoffMessage(Loc.Format("Handoff_NotNames", path));
            return;
        }
        catch (Exception ex)
        {
            ShowHandoffMessage(Loc.Format("Handoff_ReadFailed", path, ex.Message));
            return;
        }

        ShowView(_cleaner, btnNavCleaner);
        List<string> skipped;
        try
        {
            skipped = await _cleaner.AnalyzeCrapCheckThisHandoffAsync(names);
        }
        catch (InvalidOperationException ex)
        {
            // Thrown with Handoff_Busy while an analysis or clean runs.
            ShowHandoffMessage(ex.Message);
            return;
        }
        if (skipped.Count > 0)
            ShowHandoffMessage(Loc.Format("Handoff_Skipped", string.Join(Environment.NewLine, skipped)), MessageBoxIcon.Information);
    }

    private void ShowHandoffMessage(string text, MessageBoxIcon icon = MessageBoxIcon.Warning) =>
        MessageBox.Show(this, text, Loc.Get("Options_TitleHandoff"), MessageBoxButtons.OK, icon);

    protected override void OnFormClosing(FormClosingEventArgs e)
    {
        if (_nav.Current == _options)
            _options.SaveCurrentPage();
        base.OnFormClosing(e);
    }

    private async void NavCleaner_Click(object? sender, EventArgs e)
    {
        if (_nav.Current == _cleaner)
            return;
        // Custom entries may have changed while Options was shown.
        ShowView(_cleaner, btnNavCleaner);
        await _cleaner.RefreshCustomEntriesAsync();
    }

    private void NavOptions_Click(object? sender, EventArgs e)
    {
        if (_nav.Current == _options)
            return;
        // The Cleaner may have changed settings (exclusions, history) while Options was hidden.
        _options.LoadFromSettings();
        ShowView(_options, btnNavOptions);
    }

    /// <summary>Leaving Options, by its button or by a handoff, saves the page on screen.</summary>
    private void ShowView(Control view, Button selected)
    {
        if (_nav.Current == _options && view != _options)
            _options.SaveCurrentPage();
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
