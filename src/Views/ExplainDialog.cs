// STAGING: smallest declaration that compiles; the AI issue fills it.
using System.Threading.Tasks;
using System.Windows.Forms;
using FluentCleaner.Models;

namespace FluentCleaner.Classic.Views;

public class ExplainDialog : Form
{
    public ExplainDialog(string name) { }
    public Task LoadAsync(CleanerEntry entry) => Task.CompletedTask;
}
