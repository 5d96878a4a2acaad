using System.Collections.Generic;
using FluentCleaner.Models;

namespace FluentCleaner.Services;

/// <summary>
/// Puts each entry in a tree category: the browsers and Windows by their LangSecRef codes, the
/// Winapp2 groups by theirs, then the entry's own Section, else the general one.
/// </summary>
public static class CategoryResolver
{
    public sealed class Category
    {
        public Category(string name, int order) { Name = name; Order = order; }
        public string Name { get; }
        public int Order { get; }
    }

    private static readonly Category Windows = new("Windows", 0);
    private static readonly Category Opera = new("Opera", 4);
    private static readonly Category General = new("Applications", 100);

    private static readonly Dictionary<int, Category> ByCode = new()
    {
        // Windows' own codes; only the category named "Windows" goes to the Windows tab.
        [3001] = Windows, [3002] = Windows, [3003] = Windows, [3004] = Windows, [3005] = Windows, [3025] = Windows,
        // The browsers that CleanGuardService knows.
        [3029] = new("Google Chrome", 1),
        [3026] = new("Mozilla Firefox", 2),
        [3006] = new("Microsoft Edge", 3),
        [3027] = Opera, [3035] = Opera,
        [3034] = new("Brave", 5),
        [3033] = new("Vivaldi", 6),
        // Winapp2's groups of other programs.
        [3021] = General,
        [3022] = new("Internet", 20),
        [3023] = new("Multimedia", 21),
        [3024] = new("Utilities", 22),
    };

    public static Category TryMapLangSecRef(CleanerEntry entry)
    {
        if (entry.LangSecRef is int code && ByCode.TryGetValue(code, out var category))
            return category;
        // An unknown or missing code: the Section names the category, else the general one.
        return string.IsNullOrWhiteSpace(entry.Section) ? General : new Category(entry.Section!.Trim(), 50);
    }
}
