/*
 * Shows one fixed shortcut hint, picked by the day of the year, in a window that its button
 * closes.
 */
using System.Windows;

namespace RaltaRo
{
    /// <summary>
    /// Shown at start when hints are on: one of the program's keyboard shortcuts, a new one each
    /// day of the year.
    /// </summary>
    public partial class DailyHint : Window
    {
        /// <summary>
        /// Order matters: the index comes from the day of the year, so adding, removing or moving
        /// entries changes which hint every day shows.
        /// </summary>
        private static readonly string[] hints =
        [
            "Ctrl+F puts the cursor in the search bar.",
            "Ctrl+H takes you home to all your notes.",
            "Ctrl+Shift+W opens the workspace panel.",
            "Ctrl+N adds a note to the workspace of the open note.",
            "Ctrl+Shift+I imports a note folder.",
            "Ctrl+Shift+H opens the structure panel.",
            "Ctrl+Shift+P opens the pages panel.",
            "Ctrl+Shift+S opens the settings.",
            "Hold Ctrl and press Tab for the tab menu: the arrow keys choose, Enter opens.",
            "In a drawing, Ctrl+S saves the page.",
            "In a drawing, Ctrl+W clears the canvas.",
            "In a drawing, Ctrl+Shift+C opens the page background settings.",
            "In a drawing, Ctrl+Shift+G opens the shapes.",
            "In a drawing, Ctrl+Shift+E exports the note as a PDF.",
            "In a drawing, Ctrl+Shift+A adds a link.",
            "In a drawing, Ctrl+Shift+R starts or stops a recording.",
            "In a drawing, Ctrl+1 to Ctrl+5 pick select, pen, eraser, stroke eraser and view.",
            "In a drawing, + and - rotate the selected element.",
        ];

        public DailyHint()
        {
            InitializeComponent();
            // DayOfYear runs from 1 to 366 and there are 18 hints, so the cycle repeats every 18
            // days. Day 1 shows the second hint, day 18 the first, and day 40 (40 % 18 = 4) the
            // fifth.
            TB_Hint.Text = hints[DateTime.Today.DayOfYear % hints.Length];
        }

        private void Close_Btn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
