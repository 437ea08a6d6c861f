using System.Windows;

namespace RaltaRo
{
    /// <summary>
    /// The application: starts the main window and holds the shared resources.
    /// </summary>
    public partial class App : Application
    {
    }
}
