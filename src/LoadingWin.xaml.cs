using System.Windows;

namespace RaltaRo
{
    /// <summary>
    /// A small borderless window that the drawing page shows while its canvas loads.
    /// </summary>
    public partial class LoadingWin : Window
    {
        public LoadingWin()
        {
            InitializeComponent();
        }
    }
}
