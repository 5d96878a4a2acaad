// STAGING: smallest declaration that compiles; the engine issue fills it.
using System.Collections.Generic;
using System.Threading.Tasks;
using FluentCleaner.Models;

namespace FluentCleaner.Services;

public class Winapp2Parser
{
    public Task<List<CleanerEntry>> ParseFileAsync(string path) => Task.FromResult(new List<CleanerEntry>());
}
