using System.Windows.Controls;

namespace RaltaRo
{
    /// <summary>
    /// The dashboard page: the main window checks the planner button when it shows; nothing opens
    /// one yet.
    /// </summary>
    public class DashboardPage : Page
    {
    }
}
