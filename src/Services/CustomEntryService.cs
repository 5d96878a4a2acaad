// STAGING: smallest declaration that compiles; the engine issue fills it.
using System.Collections.Generic;
using System.Threading.Tasks;
using FluentCleaner.Models;

namespace FluentCleaner.Services;

public class CustomEntryService
{
    public Task<List<CleanerEntry>> LoadEnabledEntriesAsync() => Task.FromResult(new List<CleanerEntry>());
}
