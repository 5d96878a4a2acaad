// STAGING: smallest declaration that compiles; the engine issue fills it.
using FluentCleaner.Models;

namespace FluentCleaner.Services;

public static class CategoryResolver
{
    public sealed class Category
    {
        public Category(string name, int order) { Name = name; Order = order; }
        public string Name { get; }
        public int Order { get; }
    }

    public static Category TryMapLangSecRef(CleanerEntry entry) => new("Applications", 0);
}
