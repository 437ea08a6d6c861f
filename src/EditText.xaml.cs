using System.IO;
using System.Windows.Controls;
using System.Windows.Input;
using RaltaRo.Controller;
using RaltaRo.ListContent;

namespace RaltaRo
{
    /// <summary>
    /// A text note: its name and its one text page, loaded when the page opens and saved
    /// when the text box loses focus.
    /// </summary>
    public partial class EditText : Page
    {
        private readonly string file;

        public EditText()
        {
            InitializeComponent();
            file = Open(TB_Name, TB_Text);
        }

        /// <summary>
        /// Shows the open note's name and its one text page (also for EditTasks); returns the file.
        /// </summary>
        internal static string Open(TextBlock name, TextBox text)
        {
            NotesContent note = Utilities.listNotes[Utilities.currentNotesIndex];
            // The page file that DataHandler.CreateNoteFolderFile made for the note's type.
            string file = DataHandler.path + DataHandler.AppFolder + "Notes/" + note.Name + "/" + note.Type + ".md";
            // The title EditDrawing sets, without its leading program name.
            MainWindow.UpdateTitle(note.NotePad + " / " + note.Name + " (" + note.Type.ToString() + ")");
            // The links and pages that a drawing page filled are not this note's.
            Utilities.linksInThisNote.Clear();
            Utilities.pages.Clear();
            name.Text = note.Name;
            text.Text = File.ReadAllText(file);
            return file;
        }

        private void TB_Text_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            File.WriteAllText(file, TB_Text.Text);
        }
    }
}
