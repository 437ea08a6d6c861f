using System.IO;
using System.Windows.Controls;
using System.Windows.Input;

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
            file = EditText.Open(TB_Name, TB_Text);
        }

        private void TB_Text_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            File.WriteAllText(file, TB_Text.Text);
        }
    }
}
