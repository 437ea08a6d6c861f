using System.Windows;
using System.Windows.Controls;

namespace RaltaRo
{
    // SKELETON: to be filled by the windows-and-pages work.
    public partial class TellBox : Window
    {
        public TellBox(string message, string title) { }
        public TellBox(string message, string title, Visibility cancel, int mode) { }
        public TellBox(string message, string title, Visibility cancel, int mode, int index) { }
    }
}
