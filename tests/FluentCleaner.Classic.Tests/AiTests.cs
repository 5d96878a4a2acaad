/*
 * Checks the AI settings page and the AI explanation of a cleaner entry. The explanation is
 * requested from the tree's context menu, directly from ExplainDialog, or from ExplanationService.
 * Tests that need an answer start the ai-server process and point AppSettings at the URL it
 * prints; the others use an empty key, a port with no listener or a wrong path to reach each
 * failure branch. StartOnEntry writes a Custom.ini around the Source section and right-clicks that
 * entry, which the Explain and Show source menu items then act on. Dispose deletes that Custom.ini
 * after each test.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.IO;
using System.Windows.Forms;
using FluentCleaner.Classic.Services;
using FluentCleaner.Classic.Views;
using FluentCleaner.Classic.Views.Settings;
using FluentCleaner.Models;
using FluentCleaner.Services;
using Xunit;

namespace FluentCleaner.Classic.Tests;

[Collection("UI")]
public class AiTests : IDisposable
{
    // A section as written in a database file, comment and unknown key included.
    private const string Source = "[Foo Viewer *]\r\n; its caches\r\nSection=Foo\r\nHint=x\r\nFileKey1=%AppData%\\Foo\\Cache|*.*|RECURSE\r\nRegKey1=HKCU\\Software\\Foo|MRU";
    /// <summary>
    /// Entry is built directly from Source, so the dialog and service tests don't need the main
    /// window or a Custom.ini.
    /// </summary>
    private static readonly CleanerEntry Entry = new() { Name = "Foo Viewer", RawText = Source };

    // Starts the main window on a Custom.ini holding Source and right-clicks the entry in the tree.
    private static MainForm StartOnEntry()
    {
        Directory.CreateDirectory(AppSettings.SettingsFolder);
        // Another section after Source and a comment line before it check that only the entry's
        // own lines are taken as its text.
        File.WriteAllText(CustomEntryService.CustomIniPath, "; custom\r\n" + Source + "\r\n\r\n[Other]\r\nSection=Foo\r\n");
        var form = new MainForm();
        form.Show();
        var nodes = Ui.Field<Dictionary<TreeNode, CleanerEntry>>(form.Cleaner, "_entryNodes");
        // Entries load in the background, so the test waits until the entry appears in the tree's
        // node map.
        Assert.True(Ui.WaitFor(() => nodes.Values.Any(e => e.Name == "Foo Viewer")));
        var node = nodes.Single(kv => kv.Value.Name == "Foo Viewer").Key;
        // The right-click makes this node the target of the tree's context menu items.
        Ui.Call(form.Cleaner, "Tree_NodeMouseClick", node.TreeView, new TreeNodeMouseClickEventArgs(node, MouseButtons.Right, 1, 0, 0));
        return form;
    }

    [Fact]
    public void AiPageValuesAreThereAfterRestart()
    {
        Ui.ResetSettings();
        var form = new MainForm();
        form.Show();
        Ui.Click(form, "NavOptions_Click");
        Ui.Click(form.Options, "NavAi_Click");
        var page = Ui.Field<AiSettingsView>(form.Options, "_ai");
        Ui.Field<TextBox>(page, "txtEndpoint").Text = "http://127.0.0.1:1/v1/chat/completions";
        Ui.Field<TextBox>(page, "txtApiKey").Text = " sk-test ";
        Ui.Field<TextBox>(page, "txtModel").Text = "tiny";
        // Closing the form is what saves the page: none of the text changes was saved explicitly.
        form.Close();

        AppSettings.Reload();
        using var again = new AiSettingsView();
        Assert.Equal("http://127.0.0.1:1/v1/chat/completions", Ui.Field<TextBox>(again, "txtEndpoint").Text);
        // The key was typed with spaces around it and comes back trimmed.
        Assert.Equal("sk-test", Ui.Field<TextBox>(again, "txtApiKey").Text);
        Assert.Equal("tiny", Ui.Field<TextBox>(again, "txtModel").Text);
    }

    [Fact]
    public void ExplainFromTheTreeMenuShowsTheStandInsAnswer()
    {
        using var server = StartStandIn(out var url);
        Use(url, "sk-test");
        using var form = StartOnEntry();
        string? shown = null;
        // The dialog first shows Explain_Waiting; the timer skips it until a real answer arrives
        // or 15 seconds pass, then records title, name and answer joined by bars and closes the
        // dialog.
        var end = DateTime.Now.AddSeconds(15);
        using var timer = new Timer { Interval = 50, Enabled = true };
        timer.Tick += (_, _) =>
        {
            foreach (var dlg in Application.OpenForms.OfType<ExplainDialog>().ToList())
            {
                var text = Ui.Field<TextBox>(dlg, "txtAnswer").Text;
                if (text == Loc.Get("Explain_Waiting") && DateTime.Now < end) continue;
                shown = dlg.Text + "|" + Ui.Field<Label>(dlg, "lblName").Text + "|" + text;
                dlg.Close();
            }
        };
        // The timer ticks while this click is in progress, so the dialog is read and closed before
        // the click returns and the assertions run.
        Ui.Click(form.Cleaner, "MiExplainEntry_Click");

        Assert.StartsWith("Explain with AI|Foo Viewer|Foo Viewer is an entry", shown);
        // The RECURSE flag on FileKey1 becomes "subfolders too", and the mask *.* is named as the
        // files to match.
        Assert.Contains("%AppData%\\Foo\\Cache (files matching *.*, subfolders too)", shown);
        Assert.Contains("HKCU\\Software\\Foo (value MRU)", shown);
    }

    [Fact]
    public void WithNoKeyTheDialogSaysWhereToSetOneAndSendsNothing()
    {
        Use("http://127.0.0.1:1/v1/chat/completions", "");
        using var dlg = new ExplainDialog(Entry.Name);
        var load = dlg.LoadAsync(Entry);
        // Finished without waiting: no request was begun.
        Assert.True(load.IsCompleted);
        Assert.Contains("Options > AI", Ui.Field<TextBox>(dlg, "txtAnswer").Text);
    }

    [Fact]
    public void WithTheStandInStoppedTheDialogShowsTheError()
    {
        // FreePort's listener is already stopped, so nothing accepts on that port and the request
        // fails to connect.
        Use("http://127.0.0.1:" + FreePort() + "/v1/chat/completions", "sk-test");
        using var dlg = new ExplainDialog(Entry.Name);
        var load = dlg.LoadAsync(Entry);
        Assert.True(Ui.WaitFor(() => load.IsCompleted));
        // Formatting Explain_Error with an empty argument gives the text before the error message,
        // and the answer must start with it.
        Assert.StartsWith(Loc.Format("Explain_Error", ""), Ui.Field<TextBox>(dlg, "txtAnswer").Text);
    }

    [Fact]
    public void HttpErrorsComeBackAsErrors()
    {
        using (StartStandIn(out var url))
        {
            // The ai-server process answers only under /v1/, so the /v2/ path returns 404, which
            // comes back as an HttpRequestException.
            Use(url.Replace("/v1/", "/v2/"), "sk-test");
            var error = Failure();
            Assert.Equal("HttpRequestException", error.GetType().Name);
            Assert.Contains("404", error.Message);
        }
    }

    [Fact]
    public void ShowSourceShowsTheEntrysTextAsInTheFile()
    {
        Ui.ResetSettings();
        using var form = StartOnEntry();
        var seen = new List<string>();
        using (Ui.AnswerDialogs(seen, DialogResult.Cancel))
            Ui.Click(form.Cleaner, "MiShowSource_Click");

        Assert.Equal("Source of Foo Viewer", seen.Single().Split('\n')[0]);
        // The dialog text is the title line, then the section exactly as Source holds it (comment
        // and Hint line included, line breaks as on this platform), then the Close button's text.
        Assert.EndsWith("\n" + Source.Replace("\r\n", Environment.NewLine) + "\nClose", seen.Single());
    }

    public void Dispose() => File.Delete(CustomEntryService.CustomIniPath);

    private static Exception Failure()
    {
        var ask = ExplanationService.ExplainAsync(Entry);
        Assert.True(Ui.WaitFor(() => ask.IsCompleted));
        // A faulted task wraps its exception in an AggregateException, so the inner one is the
        // real error.
        return ask.Exception!.InnerException!;
    }

    private static void Use(string endpoint, string key)
    {
        Ui.ResetSettings();
        AppSettings.Instance.AiEndpoint = endpoint;
        AppSettings.Instance.AiApiKey = key;
    }

    private static int FreePort()
    {
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        // Port 0 makes the system pick a free port; it is read back and the listener released, so
        // the port is free but unserved.
        var port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    /// <summary>Starts stubs/ai-server on a free port; disposing stops it.</summary>
    private static IDisposable StartStandIn(out string url)
    {
        var p = Process.Start(new ProcessStartInfo("ai-server", "0") { UseShellExecute = false, RedirectStandardOutput = true });
        // The argument "0" asks for a free port; the first output line carries the URL as its
        // third space-separated word.
        url = p.StandardOutput.ReadLine()!.Split(' ')[2];
        return new Stopper(p);
    }

    private sealed class Stopper(Process p) : IDisposable
    {
        /// <summary>
        /// Kill ends the server process, and Dispose then releases the Process handle.
        /// </summary>
        public void Dispose() { p.Kill(); p.Dispose(); }
    }
}
