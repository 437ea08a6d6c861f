using System.Windows;

namespace RaltaRo
{
    /// <summary>
    /// A popped-out markdown window: the main window closes any that are open when another note
    /// opens; nothing opens one yet.
    /// </summary>
    public class PopOutMarkdown_Win : Window
    {
    }
}
