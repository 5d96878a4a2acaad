namespace FluentCleaner.Models;

/// <summary>A registry key, or one value of it when ValueName is set.</summary>
public class RegistryItemToDelete
{
    public RegistryItemToDelete(string keyPath, string? valueName = null)
    {
        KeyPath = keyPath;
        ValueName = valueName;
    }

    public string KeyPath { get; }
    public string? ValueName { get; }

    /// <summary>Written as a Winapp2 RegKey: the key, or key|value.</summary>
    public override string ToString() => ValueName == null ? KeyPath : KeyPath + "|" + ValueName;
}
