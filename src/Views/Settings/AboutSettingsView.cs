// STAGING: smallest declaration that compiles; its issue fills it.
using System;
using System.Windows.Forms;

namespace FluentCleaner.Classic.Views.Settings;

public class AboutSettingsView : UserControl
{
    public event EventHandler? SettingsImported;
    public void RefreshSupporterStatus() { }
}
