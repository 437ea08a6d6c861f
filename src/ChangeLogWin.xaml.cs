using System.Windows;
using System.Windows.Controls;

namespace RaltaRo
{
    // SKELETON: to be filled by the windows-and-pages work.
    public partial class ChangeLogWin : Window
    {

    }
}
