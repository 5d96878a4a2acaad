// STAGING: smallest declaration that compiles; the engine issue fills it.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using FluentCleaner.Models;

namespace FluentCleaner.Services;

public class CleaningService
{
    public static IReadOnlyList<string> ProtectedPaths { get; } = new List<string>();

    public Task<ScanResult> AnalyzeAsync(CleanerEntry entry, IProgress<string>? progress, CancellationToken token) =>
        Task.FromResult(new ScanResult(entry));

    public Task<(int count, long bytes)> CleanAsync(ScanResult result, IProgress<string>? progress, CancellationToken token) =>
        Task.FromResult((0, 0L));
}
