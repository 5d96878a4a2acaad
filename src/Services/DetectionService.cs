// STAGING: smallest declaration that compiles; the engine issue fills it.
using FluentCleaner.Models;

namespace FluentCleaner.Services;

public class DetectionService
{
    public bool IsInstalled(CleanerEntry entry) => true;
}
