// STAGING: smallest declaration that compiles; the AI issue fills it.
using System.Windows.Forms;

namespace FluentCleaner.Classic.Views;

public class RuleLabDialog : Form
{
    public RuleLabDialog(string name, string rawText) { }
}
