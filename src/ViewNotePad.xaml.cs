using System.Windows.Controls;
using RaltaRo.ListContent;

namespace RaltaRo
{
    /// <summary>
    /// A workspace (its index in listNotePads): its name and its notes; choosing one opens it.
    /// </summary>
    public partial class ViewNotePad : Page
    {
        public ViewNotePad(int index)
        {
            InitializeComponent();
            string name = Utilities.listNotePads[index].Name;
            TB_Name.Text = name;
            LB_Notes.ItemsSource = Utilities.listNotes.FindAll(note => note.NotePad == name);
        }

        private void LB_Notes_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (LB_Notes.SelectedItem is NotesContent note)
            {
                Notes.Open(this, note);
            }
        }
    }
}
