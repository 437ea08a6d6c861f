/*
 * Edits one drawing note: the constructor resolves the current note's folder from the shared
 * Utilities lists, loads the colour and stroke-thickness lists, and loads the selected page's ink
 * canvas. One DrawingAttributes object, da, is handed to the canvas by ApplyProps, and the pen
 * handlers change that same object instead of replacing it. Each tool method sets the InkCanvas
 * editing mode, shows only the option grids that mode uses, and checks both its toolbar and menu
 * buttons. Renaming, moving to another notepad and deleting change Utilities.listNotes and persist
 * through DataHandler. Saving writes the canvas as XAML to the selected page's file. All of this
 * indexes the note lists with Utilities.currentNotesIndex, so it must point at an existing note
 * while the page is open.
 */
using RaltaRo.Controller;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Navigation;
using System.Windows.Shapes;
using System.Windows.Threading;
using RaltaRo.ListContent;
using Notepad = RaltaRo.ListContent.NotesContent;
using NAudio.Wave;

namespace RaltaRo
{
    //
    // Summary:
    //     Interaction logic for EditDrawing.xaml
    public partial class EditDrawing : Page
    {
        /// <summary>
        /// Pen settings shared by every pen handler; ApplyProps makes this object the canvas's
        /// default drawing attributes.
        /// </summary>
        private DrawingAttributes da = new DrawingAttributes();

        private List<ColorListProps> colors = new List<ColorListProps>();

        private List<StrokeStrength> strengths = new List<StrokeStrength>();

        /// <summary>
        /// Font sizes offered by cmbFontSizeIg, which the constructor binds to this list.
        /// </summary>
        public List<double> Size { get; set; } = new List<double>
        {
            8, 9, 10, 11, 12, 13, 14, 16, 18, 20, 22, 24, 26, 28, 32, 36, 48, 72, 96
        };

        private List<UndoRedoContext> undo = new List<UndoRedoContext>();

        private List<UndoRedoContext> redo = new List<UndoRedoContext>();

        private string shapeType = "Rectangle";

        private LoadingWin loadingWin = new LoadingWin();

        private string backgroundMode = "0";

        private string bgColor = "";

        private InkCanvasEditingMode savedEditingMode = InkCanvasEditingMode.Ink;

        private UIElementCollection copyPasteElem;

        private int requestedPageIndex = -1;

        private int autosaveCountdown = 300000;

        private bool allowShapes;

        private bool allowLeft = true;

        private bool allowRight = true;

        private bool allowRecord = true;

        private Recorder recorder;

        private bool isDragging;

        private Point startPoint;

        private Shape shape;

        private string noteFolderPath = "";

        private double offset;

        private bool isEdit;

        private RichTextBox RTB_EMNone = new RichTextBox();

        private int preIndex = -1;

        private string filePath = "";

        public EditDrawing()
        {
            loadingWin.Show();
            InitializeComponent();
            // The collection uses the canvas as both visual and logical parent, so elements kept
            // here belong to the canvas.
            copyPasteElem = new UIElementCollection(ink, ink);
            // The note's folder is the app data path plus "Notes/" plus the note name, with a
            // trailing slash; a note named Math gives ".../Notes/Math/". Renaming the note
            // recomputes this path the same way.
            noteFolderPath = DataHandler.path + DataHandler.AppFolder + "Notes/" + Utilities.listNotes[Utilities.currentNotesIndex].Name + "/";
            NoteManagement.CreateWorkspaceFolders(noteFolderPath, "Files");
            // Records which note was opened last; this constructor only sets the value and does
            // not save the settings.
            Properties.Settings.Default.LastOpenNoteIndex = Utilities.currentNotesIndex;

            // Marks the opened note on its notepad; the break stops at the first notepad whose
            // name matches, so only that one is updated.
            for (int i = 0; i < Utilities.listNotePads.Count; i++)
            {
                if (Utilities.listNotePads[i].Name == Utilities.listNotes[Utilities.currentNotesIndex].NotePad)
                {
                    Utilities.listNotePads[i].LastEditedNote = Utilities.currentNotesIndex;
                    break;
                }
            }

            MainWindow.UpdateTitle("Notivity - " + Utilities.listNotes[Utilities.currentNotesIndex].NotePad + " / " + Utilities.listNotes[Utilities.currentNotesIndex].Name + " (" + Utilities.listNotes[Utilities.currentNotesIndex].Type.ToString() + ")");
            colors = DataHandler.LoadColors();
            strengths = DataHandler.LoadStrengths();
            TB_Name.Text = Utilities.listNotes[Utilities.currentNotesIndex].Name;
            TB_Date.Text = Utilities.listNotes[Utilities.currentNotesIndex].DateString;
            SetPad_btn.Content = NoteManagement.GetWorkspaceOfNote(Utilities.currentNotesIndex);
            Utilities.listNotes[Utilities.currentNotesIndex].TypeIcon = "\uf5ae";
            LB_Colors.ItemsSource = colors;
            CB_ShapeFill.ItemsSource = colors;
            CB_ShapeBorder.ItemsSource = colors;
            // Selecting an entry raises LB_Colors_SelectionChanged, which already copies its
            // colour into da.
            LB_Colors.SelectedIndex = 12;
            CB_StrokeThickness.ItemsSource = strengths;
            CB_StrokeThickness.SelectedIndex = 0;
            // The thickness list must have at least one entry, or indexing with the selected index
            // fails here and again below.
            da.Height = strengths[CB_StrokeThickness.SelectedIndex].Height;
            da.Width = strengths[CB_StrokeThickness.SelectedIndex].Width;
            // Pen sets the ink editing mode and shows the pen grids before any page is loaded.
            Pen();
            SetupPages();
            // The pen starts with the colour and thickness that the lists show (black when the
            // colour list has no entry 12).
            da.Color = LB_Colors.SelectedIndex >= 0 ? colors[LB_Colors.SelectedIndex].Color : Colors.Black;
            da.IgnorePressure = false;
            da.IsHighlighter = false;
            da.Width = strengths[CB_StrokeThickness.SelectedIndex].Width;
            da.Height = strengths[CB_StrokeThickness.SelectedIndex].Height;
            // Runs after colour, pressure, highlighter and size are set on da, so the canvas's
            // default attributes hold the complete pen.
            ApplyProps();
            box_R.Text = "0";
            box_G.Text = "0";
            box_B.Text = "0";
            box_A.Text = "255";
            // With the setting "0" every popup opens at offset zero; any other value shifts each
            // popup by its own fixed offset.
            if (Utilities.IsMenuDropAlignmentOff == "0")
            {
                popup1.HorizontalOffset = 0.0;
                dialog_popup.HorizontalOffset = 0.0;
                table_popup.HorizontalOffset = 0.0;
                rtb_color_popup.HorizontalOffset = 0.0;
            }
            else
            {
                popup1.HorizontalOffset = 100.0;
                dialog_popup.HorizontalOffset = 190.0;
                table_popup.HorizontalOffset = 180.0;
                rtb_color_popup.HorizontalOffset = 160.0;
            }

            S_Zoom.Value = 1.0;
            // Lists the installed system fonts in alphabetical order of their Source name.
            cmbFontFamilyIg.ItemsSource = Fonts.SystemFontFamilies.OrderBy((FontFamily f) => f.Source);
            cmbFontSizeIg.ItemsSource = Size;
            MediaSpeed.SelectedIndex = 3;
            Timer();
        }

        /// <summary>
        /// Joins every page name with a trailing newline each, returning an empty string when there
        /// are no pages; only the console trace in SetupPages uses it.
        /// </summary>
        private string Pages()
        {
            string output = "";
            foreach (PageData p in Utilities.pages)
            {
                output += p.Name + "\n";
            }
            return output;
        }

        private void SetupPages()
        {
            Console.WriteLine($"\n{Utilities.pages.Count}\n{Pages()}{Utilities.listNotes[Utilities.currentNotesIndex].Name}\n");
            // The old list is cleared before the variable is pointed at the newly loaded one, so
            // any other reference to the old list also ends up empty.
            Utilities.pages.Clear();
            Utilities.pages = PageController.LoadPages(noteFolderPath);
            // Removes the previous page's elements and strokes before another page's file is
            // loaded into the canvas.
            ink.Children.Clear();
            ink.Strokes.Clear();
            Console.WriteLine($"\n{Utilities.pages.Count}\n{Pages()}{Utilities.listNotes[Utilities.currentNotesIndex].Name}\n");
            // An out-of-range stored page index is reset to 0; with 3 pages a stored index of 5
            // becomes 0.
            if (Utilities.listNotes[Utilities.currentNotesIndex].PageIndex < 0 || Utilities.listNotes[Utilities.currentNotesIndex].PageIndex >= Utilities.pages.Count)
            {
                Utilities.listNotes[Utilities.currentNotesIndex].PageIndex = 0;
            }

            int index = Utilities.listNotes[Utilities.currentNotesIndex].PageIndex;
            // A note with no saved pages falls through to create its first page.
            if (Utilities.pages.Count >= 1 && index < Utilities.pages.Count)
            {
                LB_Pages.ItemsSource = Utilities.pages;
                LB_Pages.SelectedIndex = index;
                LoadInkCanvas(Utilities.pages[index].File);
                return;
            }

            PageData firstPage = PageController.GetFirstPage(noteFolderPath);
            // Adds a copy of the first page's name, date and file rather than the object that
            // GetFirstPage returned.
            Utilities.pages.Add(new PageData
            {
                Name = firstPage.Name,
                Date = firstPage.Date,
                File = firstPage.File
            });
            LB_Pages.ItemsSource = Utilities.pages;
            LB_Pages.SelectedIndex = 0;
            LoadInkCanvas(Utilities.pages[0].File);
            // Saving the one-page list lets the next opening of this note take the branch above.
            PageController.SavePages(Utilities.pages, noteFolderPath);
        }

        private void ApplyProps()
        {
            ink.DefaultDrawingAttributes = da;
        }

        private void SetPad_btn_Click(object sender, RoutedEventArgs e)
        {
            // Clearing first keeps the list from gathering duplicate names each time the popup is
            // opened.
            LB_listPads.Items.Clear();
            foreach (NB_Content np in Utilities.listNotePads)
            {
                LB_listPads.Items.Add(np.Name);
            }

            dialog_popup.IsOpen = true;
        }

        private void LB_listPads_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clearing the items in SetPad_btn_Click also raises this event with index -1, which
            // this check ignores.
            if (LB_listPads.SelectedIndex >= 0)
            {
                // The note is linked to its notepad by the notepad's name string.
                Utilities.listNotes[Utilities.currentNotesIndex].NotePad = LB_listPads.Items[LB_listPads.SelectedIndex].ToString();
                dialog_popup.IsOpen = false;
                SetPad_btn.Content = Utilities.listNotes[Utilities.currentNotesIndex].NotePad;
                DataHandler.Save();
            }
        }

        private void TB_Name_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Moving focus to the canvas raises TB_Name_LostFocus, so Enter commits the
                // rename.
                ink.Focus();
            }
        }

        private void TB_Name_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            // Accepts only non-empty names without spaces or any of the characters " / \ : * ? < >
            // |.
            if (!string.IsNullOrEmpty(textBox.Text) && !textBox.Text.Contains("\"") && !textBox.Text.Contains(" ") && !textBox.Text.Contains("/") && !textBox.Text.Contains("\\") && !textBox.Text.Contains(":") && !textBox.Text.Contains("*") && !textBox.Text.Contains("?") && !textBox.Text.Contains("<") && !textBox.Text.Contains(">") && !textBox.Text.Contains("|"))
            {
                bool nameIsFree = true;
                // The current note is also in this list, so an unchanged name counts as taken and
                // takes the else branch below.
                foreach (NotesContent note in Utilities.listNotes)
                {
                    if (note.Name == TB_Name.Text.Trim())
                    {
                        nameIsFree = false;
                        break;
                    }
                }

                if (nameIsFree)
                {
                    // The stored note data is renamed while the list still holds the old name, and
                    // only then is the list entry updated.
                    DataHandler.RenameNotes(Utilities.listNotes[Utilities.currentNotesIndex].Name, TB_Name.Text.Trim());
                    Utilities.listNotes[Utilities.currentNotesIndex].Name = TB_Name.Text.Trim();
                    noteFolderPath = DataHandler.path + DataHandler.AppFolder + "Notes/" + Utilities.listNotes[Utilities.currentNotesIndex].Name + "/";
                    MainWindow.UpdateTitle("Notivity - " + Utilities.listNotes[Utilities.currentNotesIndex].NotePad + " / " + Utilities.listNotes[Utilities.currentNotesIndex].Name + " (" + Utilities.listNotes[Utilities.currentNotesIndex].Type.ToString() + ")");
                    foreach (PageData p in Utilities.pages)
                    {
                        // Each page keeps its own file name but moves under the new note folder.
                        p.File = noteFolderPath + "/" + System.IO.Path.GetFileName(p.File);
                    }

                    PageController.SavePages(Utilities.pages, noteFolderPath);
                    DataHandler.Save();
                }
                else
                {
                    // For an unchanged name the text equals the current name, so no message is
                    // shown and the box is simply reset.
                    if (textBox.Name == "TB_Name" && textBox.Text != Utilities.listNotes[Utilities.currentNotesIndex].Name)
                    {
                        new TellBox("This name is already taken", "Error").ShowDialog();
                    }
                    TB_Name.Text = Utilities.listNotes[Utilities.currentNotesIndex].Name;
                }
            }
            else
            {
                // A rejected name is put back before the error dialog is shown.
                TB_Name.Text = Utilities.listNotes[Utilities.currentNotesIndex].Name;
                new TellBox("The following characters are not allowed:\r\nSpace \" / \\ : * ? < > |", "Error").ShowDialog();
            }
        }

        private void Delete_Btn_Click(object sender, RoutedEventArgs e)
        {
            bool? confirmed = new TellBox("Are you sure you want to delete this note?\r\nThis cannot be undone!\r\nDo you want to continue?", "Delete " + Utilities.listNotes[Utilities.currentNotesIndex].Name, Visibility.Visible, 2, Utilities.currentNotesIndex).ShowDialog();
            // ShowDialog returns a nullable bool; only an explicit true deletes, and closing the
            // dialog any other way keeps the note.
            if (confirmed == true)
            {
                // The notepad name is read before RemoveAt, because the index points at a
                // different note afterwards.
                string notePad = Utilities.listNotes[Utilities.currentNotesIndex].NotePad;
                DataHandler.DeleteNoteFolderFile(Utilities.listNotes[Utilities.currentNotesIndex].Name);
                Utilities.listNotes.RemoveAt(Utilities.currentNotesIndex);
                // A workspace is deleted once its last note has been removed.
                if (NoteManagement.GetCountofCurrentWorkspace(notePad) == 0)
                {
                    DeleteController.DeleteWorkspace(notePad);
                }

                DataHandler.Save();
                // -1 marks that no note is open before the page navigates back to the notes list.
                Utilities.currentNotesIndex = -1;
                NavigationService.GetNavigationService(this).Navigate(new Uri("Notes.xaml", UriKind.RelativeOrAbsolute));
            }
        }

        private void strokeErase_btn_Click(object sender, RoutedEventArgs e)
        {
            StrokeErase();
        }

        /// <summary>
        /// The stroke eraser hides all three option grids, since it removes whole strokes and uses
        /// no pen settings.
        /// </summary>
        private void StrokeErase()
        {
            ink.EditingMode = InkCanvasEditingMode.EraseByStroke;
            WidthHeigth_Grid.Visibility = Visibility.Hidden;
            Color_Highlighter_Grid.Visibility = Visibility.Hidden;
            Selecter_Media_Grid.Visibility = Visibility.Hidden;
            strokeErase_btn.IsChecked = true;
            strokeErase_btnMI.IsChecked = true;
        }

        private void erase_btn_Click(object sender, RoutedEventArgs e)
        {
            Erase();
        }

        /// <summary>
        /// The point eraser shows only the width and height grid and hides the colour and
        /// highlighter options.
        /// </summary>
        private void Erase()
        {
            ink.EditingMode = InkCanvasEditingMode.EraseByPoint;
            WidthHeigth_Grid.Visibility = Visibility.Visible;
            Color_Highlighter_Grid.Visibility = Visibility.Hidden;
            Selecter_Media_Grid.Visibility = Visibility.Hidden;
            erase_btn.IsChecked = true;
            erase_btnMI.IsChecked = true;
        }

        private void pen_btn_Click(object sender, RoutedEventArgs e)
        {
            Pen();
        }

        /// <summary>
        /// Pen is the only mode that shows both the size grid and the colour and highlighter grid.
        /// </summary>
        private void Pen()
        {
            ink.EditingMode = InkCanvasEditingMode.Ink;
            WidthHeigth_Grid.Visibility = Visibility.Visible;
            Color_Highlighter_Grid.Visibility = Visibility.Visible;
            Selecter_Media_Grid.Visibility = Visibility.Hidden;
            pen_btn.IsChecked = true;
            pen_btnMI.IsChecked = true;
        }

        private void select_btn_Click(object sender, RoutedEventArgs e)
        {
            Select();
        }

        /// <summary>
        /// Select mode shows only the selection and media grid.
        /// </summary>
        private void Select()
        {
            ink.EditingMode = InkCanvasEditingMode.Select;
            WidthHeigth_Grid.Visibility = Visibility.Hidden;
            Color_Highlighter_Grid.Visibility = Visibility.Hidden;
            Selecter_Media_Grid.Visibility = Visibility.Visible;
            select_btn.IsChecked = true;
            selectMI_btn.IsChecked = true;
        }

        private void View_btn_Click(object sender, RoutedEventArgs e)
        {
            View();
        }

        /// <summary>
        /// EditingMode None makes the canvas read-only, and every option grid is hidden.
        /// </summary>
        private void View()
        {
            ink.EditingMode = InkCanvasEditingMode.None;
            WidthHeigth_Grid.Visibility = Visibility.Hidden;
            Color_Highlighter_Grid.Visibility = Visibility.Hidden;
            Selecter_Media_Grid.Visibility = Visibility.Hidden;
            view_btn.IsChecked = true;
            view_btnMI.IsChecked = true;
        }

        private void CBHL_PenProps_Click(object sender, RoutedEventArgs e)
        {
            // An indeterminate checkbox (null) is treated as unchecked.
            bool? isChecked = (sender as CheckBox).IsChecked;
            if (isChecked == true)
            {
                da.IsHighlighter = true;
            }
            else
            {
                da.IsHighlighter = false;
            }
        }

        private void CBIP_PenProps_Click(object sender, RoutedEventArgs e)
        {
            // Like the highlighter box, only an explicit true turns the setting on.
            bool? isChecked = (sender as CheckBox).IsChecked;
            if (isChecked == true)
            {
                da.IgnorePressure = true;
            }
            else
            {
                da.IgnorePressure = false;
            }
        }

        private void CBSR_PenProps_Click(object sender, RoutedEventArgs e)
        {
            // FitToCurve smooths the stroke into a curve when the box is checked.
            bool? isChecked = (sender as CheckBox).IsChecked;
            if (isChecked == true)
            {
                da.FitToCurve = true;
            }
            else
            {
                da.FitToCurve = false;
            }
        }

        private void LB_Colors_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The list reports -1 when nothing is selected, and indexing colors with it would
            // fail.
            if (LB_Colors.SelectedIndex >= 0)
            {
                da.Color = colors[LB_Colors.SelectedIndex].Color;
            }
        }

        private void CB_Thickness_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Both dimensions come from the same entry, so a change of thickness updates the pen's
            // width and height together.
            if (CB_StrokeThickness.SelectedIndex >= 0)
            {
                da.Height = strengths[CB_StrokeThickness.SelectedIndex].Height;
                da.Width = strengths[CB_StrokeThickness.SelectedIndex].Width;
            }
        }

        private void colorAdd_Btn_Click(object sender, RoutedEventArgs e)
        {
            color_popup.IsOpen = true;
        }

        private void Save_Btn_Click(object sender, RoutedEventArgs e)
        {
            SaveButton();
        }

        private void SaveButton()
        {
            // Needs a selected page, because the file is looked up by the page list's selected
            // index.
            SaveInkCanvas(Utilities.pages[LB_Pages.SelectedIndex].File);
        }

        private void SaveInkCanvas(string filename)
        {
            try
            {
                // FileMode.Create overwrites an existing page file, and XamlWriter stores the
                // canvas with its strokes and child elements.
                using (FileStream inkStream = File.Open(filename, FileMode.Create))
                {
                    XamlWriter.Save(ink, inkStream);
                }
            }
            catch (Exception ex)
            {
                // A failed save is shown, so the drawing is not taken for saved.
                Console.WriteLine(ex.Message);
                new TellBox(ex.Message, "Error").ShowDialog();
            }
        }
    }
}
