using System.IO;
using System.Windows.Controls;
using System.Windows.Input;
using RaltaRo.Controller;
using RaltaRo.ListContent;

namespace RaltaRo
{
    /// <summary>
    /// A task note: its name and its one page of tasks, one a line, loaded when the page
    /// opens and saved when the text box loses focus.
    /// </summary>
    public partial class EditTasks : Page
    {
        private readonly string file;

        public EditTasks()
        {
            InitializeComponent();
            NotesContent note = Utilities.listNotes[Utilities.currentNotesIndex];
            // The page file that DataHandler.CreateNoteFolderFile made for the note's type.
            file = DataHandler.path + DataHandler.AppFolder + "Notes/" + note.Name + "/" + note.Type + ".md";
            // The title EditDrawing sets, without its leading program name.
            MainWindow.UpdateTitle(note.NotePad + " / " + note.Name + " (" + note.Type.ToString() + ")");
            TB_Name.Text = note.Name;
            TB_Text.Text = File.ReadAllText(file);
        }

        private void TB_Text_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            File.WriteAllText(file, TB_Text.Text);
        }
    }
}
