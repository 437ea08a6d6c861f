using System.Windows;

namespace RaltaRo
{
    /// <summary>
    /// The program's message box, shown with ShowDialog: OK gives true, Cancel (shown as the
    /// caller says) false. Mode 2 asks before a note is deleted and shows that note's name and date.
    /// </summary>
    public partial class TellBox : Window
    {
        public TellBox(string message, string title) : this(message, title, Visibility.Collapsed, 0) { }

        public TellBox(string message, string title, Visibility cancel, int mode) : this(message, title, cancel, mode, -1) { }

        public TellBox(string message, string title, Visibility cancel, int mode, int index)
        {
            InitializeComponent();
            Title = title;
            TB_Message.Text = message;
            Cancel_Btn.Visibility = cancel;
            if (mode == 2)
            {
                TB_Note.Text = Utilities.listNotes[index].Name + "   " + Utilities.listNotes[index].DateString;
                TB_Note.Visibility = Visibility.Visible;
            }
        }

        private void OK_Btn_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void Cancel_Btn_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
