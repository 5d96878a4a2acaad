using System.Collections.Generic;

namespace FluentCleaner.Models;

/// <summary>
/// One section of a Winapp2-format database: its name, its flags and the keys that detect and
/// clean it, as the parser read them.
/// </summary>
public class CleanerEntry
{
    public string Name { get; set; } = "";
    public int? LangSecRef { get; set; }
    /// <summary>The Section key, which names a category for entries without a known code.</summary>
    public string? Section { get; set; }
    public string? Warning { get; set; }
    public bool Default { get; set; }
    public bool IsCustom { get; set; }
    /// <summary>The section as written in its file, header included.</summary>
    public string RawText { get; set; } = "";
    /// <summary>Detect and DetectN registry keys.</summary>
    public List<string> Detects { get; } = new();
    /// <summary>DetectFile and DetectFileN paths.</summary>
    public List<string> DetectFiles { get; } = new();
    public List<string> FileKeys { get; } = new();
    public List<string> RegKeys { get; } = new();
    public List<string> ExcludeKeys { get; } = new();
}
