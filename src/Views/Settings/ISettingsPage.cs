namespace FluentCleaner.Classic.Views.Settings;

/// <summary>A settings page that writes its edits into AppSettings.Instance when it is left.</summary>
public interface ISettingsPage
{
    void Save();
}
