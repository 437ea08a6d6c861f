using System.Windows;

namespace RaltaRo
{
    /// <summary>
    /// Shown when the server has a newer version on the update channel (0 latest, 1 stable, 2 dev):
    /// that version and its changelog.
    /// </summary>
    public partial class UpdaterWin : Window
    {
        public UpdaterWin(int channel)
        {
            InitializeComponent();
            string[] versions = [Utilities.ServerVersion, Utilities.ServerStableVersion, Utilities.ServerDevVersion];
            TB_Version.Text = "Version " + versions[channel] + " is available (you have " + Utilities.Version + ").";
            TB_Changelog.Text = Utilities.Changelog;
        }

        private void Close_Btn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
