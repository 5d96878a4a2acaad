using System.Windows.Forms;

namespace FluentCleaner.Classic.Services;

/// <summary>
/// Shows one view at a time in a host panel: the view is docked into the host on its first visit
/// and the one shown before is hidden, so each view keeps its state.
/// </summary>
public sealed class NavigationManager
{
    private readonly Panel _host;

    public NavigationManager(Panel host)
    {
        _host = host;
    }

    public Control? Current { get; private set; }

    /// <summary>
    /// With <paramref name="focusView"/> false the focus stays where it was, for example on the
    /// navigation button that was clicked.
    /// </summary>
    public void SwitchView(Control view, bool focusView = true)
    {
        if (!_host.Controls.Contains(view))
        {
            view.Dock = DockStyle.Fill;
            _host.Controls.Add(view);
        }
        if (Current != null && Current != view)
            Current.Visible = false;
        view.Visible = true;
        view.BringToFront();
        Current = view;
        if (focusView)
            view.SelectNextControl(null, true, true, true, false);
    }
}
