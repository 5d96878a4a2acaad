using System;

namespace FluentCleaner.Models;

/// <summary>One finished clean, as the History page lists it.</summary>
public class CleanHistoryEntry
{
    public CleanHistoryEntry(DateTime date, long bytesFreed, int itemsRemoved)
    {
        Date = date;
        BytesFreed = bytesFreed;
        ItemsRemoved = itemsRemoved;
    }

    public DateTime Date { get; }
    public long BytesFreed { get; }
    public int ItemsRemoved { get; }
}
