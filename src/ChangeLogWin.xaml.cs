using System.IO;
using System.Windows;

namespace RaltaRo
{
    /// <summary>
    /// Shown at every start: the running version and what it changed (Changelog.txt, a resource).
    /// </summary>
    public partial class ChangeLogWin : Window
    {
        public ChangeLogWin()
        {
            InitializeComponent();
            TB_Version.Text = Utilities.Version;
            using StreamReader reader = new(Application.GetResourceStream(new Uri("Changelog.txt", UriKind.Relative)).Stream);
            TB_Changes.Text = reader.ReadToEnd();
        }

        private void Close_Btn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
