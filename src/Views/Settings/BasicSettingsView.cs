// STAGING: smallest declaration that compiles; its issue fills it.
using System;
using System.Windows.Forms;

namespace FluentCleaner.Classic.Views.Settings;

public class BasicSettingsView : UserControl, ISettingsPage
{
    public void LoadFromSettings() { }
    public void Save() { }
}
