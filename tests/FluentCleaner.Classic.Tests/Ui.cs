using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using FluentCleaner.Services;

namespace FluentCleaner.Classic.Tests;

/// <summary>Reaches a view's private controls and handlers, as a user's click would.</summary>
internal static class Ui
{
    private const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

    public static T Field<T>(object owner, string name) =>
        (T)owner.GetType().GetField(name, Any)!.GetValue(owner);

    public static object? Call(object owner, string method, params object?[] args) =>
        owner.GetType().GetMethod(method, Any)!.Invoke(owner, args);

    /// <summary>Calls an event handler such as BtnApply_Click with empty event arguments.</summary>
    public static void Click(object owner, string handler) => Call(owner, handler, null, EventArgs.Empty);

    /// <summary>Runs the message loop until the condition holds or the time runs out.</summary>
    public static bool WaitFor(Func<bool> condition, int milliseconds = 10000)
    {
        var end = DateTime.Now.AddMilliseconds(milliseconds);
        while (!condition())
        {
            if (DateTime.Now > end) return false;
            Application.DoEvents();
            System.Threading.Thread.Sleep(10);
        }
        return true;
    }

    /// <summary>
    /// Answers every modal dialog that opens (message boxes included) until disposed: records the
    /// dialog's text and the text of its labels, then closes it with the next answer of the list
    /// (the last one repeats).
    /// </summary>
    public static IDisposable AnswerDialogs(List<string> seen, params DialogResult[] answers)
    {
        var timer = new Timer { Interval = 50 };
        var known = new HashSet<Form>(Application.OpenForms.Cast<Form>());
        int next = 0;
        timer.Tick += (_, _) =>
        {
            foreach (var form in Application.OpenForms.Cast<Form>().Where(f => f.Modal && !known.Contains(f)).ToList())
            {
                known.Add(form);
                // Mono's message box paints its text itself and keeps it in a private field.
                var message = form.GetType().GetField("msgbox_text", Any)?.GetValue(form);
                seen.Add(form.Text + "\n" + message + "\n" + string.Join("\n", Texts(form)));
                form.DialogResult = answers[Math.Min(next++, answers.Length - 1)];
            }
        };
        timer.Start();
        return timer;
    }

    private static IEnumerable<string> Texts(Control control) =>
        control.Controls.Cast<Control>().SelectMany(c => new[] { c.Text }.Concat(Texts(c)));

    /// <summary>Deletes the saved settings and loads the defaults, as a first start would.</summary>
    public static void ResetSettings()
    {
        if (File.Exists(AppSettings.SettingsPath)) File.Delete(AppSettings.SettingsPath);
        AppSettings.Reload();
    }
}
