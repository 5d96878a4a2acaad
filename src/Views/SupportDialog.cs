// STAGING: smallest declaration that compiles; the About issue fills it.
using System.Windows.Forms;

namespace FluentCleaner.Classic.Views;

public class SupportDialog : Form
{
}
