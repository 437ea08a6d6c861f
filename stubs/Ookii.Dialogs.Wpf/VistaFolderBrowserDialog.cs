// Stand-in for the Ookii.Dialogs.Wpf package, which no registry here serves: only the members that
// MainWindow.Import calls, handing the work on to WPF's own folder dialog.
using Microsoft.Win32;

namespace Ookii.Dialogs.Wpf
{
    public class VistaFolderBrowserDialog
    {
        /// <summary>WPF's folder dialog always lets the user make a new folder.</summary>
        public bool ShowNewFolderButton { get; set; }

        public string SelectedPath { get; set; } = "";

        public bool? ShowDialog()
        {
            OpenFolderDialog dialog = new() { InitialDirectory = SelectedPath };
            bool? result = dialog.ShowDialog();
            if (result == true)
            {
                SelectedPath = dialog.FolderName;
            }
            return result;
        }
    }
}
