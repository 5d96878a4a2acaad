using System;
using System.IO;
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

    /// <summary>Deletes the saved settings and loads the defaults, as a first start would.</summary>
    public static void ResetSettings()
    {
        if (File.Exists(AppSettings.SettingsPath)) File.Delete(AppSettings.SettingsPath);
        AppSettings.Reload();
    }
}
