using System.Windows.Controls;
using RaltaRo.Controller;
using RaltaRo.ListContent;

namespace RaltaRo
{
    /// <summary>
    /// The home page: every note with its date; choosing one opens it.
    /// </summary>
    public partial class Notes : Page
    {
        public Notes()
        {
            InitializeComponent();
            LB_Notes.ItemsSource = Utilities.listNotes;
        }

        private void LB_Notes_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (LB_Notes.SelectedItem is NotesContent note)
            {
                Open(this, note);
            }
        }

        /// <summary>
        /// Opens the note in the page's frame the way the main window does: the page of its type.
        /// </summary>
        public static void Open(Page page, NotesContent note)
        {
            Utilities.currentNotesIndex = Utilities.listNotes.IndexOf(note);
            if (note.Type == NoteTypes.Tasks)
            {
                DataHandler.CreateNoteFolderFile(note.Name, note.Type);
                page.NavigationService.Navigate(new EditTasks());
            }
            else if (note.Type == NoteTypes.Text)
            {
                DataHandler.CreateNoteFolderFile(note.Name, note.Type);
                page.NavigationService.Navigate(new EditText());
            }
            else if (note.Type == NoteTypes.Draw)
            {
                DataHandler.CreateNoteFolderFile(note.Name, note.Type);
                page.NavigationService.Navigate(new EditDrawing());
            }
        }
    }
}
