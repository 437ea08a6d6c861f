/*
 * Handlers for the drawing page's floating action bar and its link feature. The rotate buttons
 * turn the single selected text box, image, rectangle or ellipse by 5 degrees about its centre. A
 * selection change opens or closes the bar and switches it between rich-text controls and media
 * controls; for text, the command buttons are pointed at the selected box. Font size, font family,
 * colour and table actions work on the selected RichTextBox, or on RTB_EMNone when the text panel
 * is visible and the canvas editing mode is None. Link actions fill a list of notes, can create a
 * new note at the front of Utilities.listNotes, and place a link button on the canvas whose hidden
 * child carries the link type and page.
 */
using NAudio.CoreAudioApi;
using NAudio.Wave;
using Ookii.Dialogs.Wpf;
using RaltaRo.Controller;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using Point = System.Windows.Point;
namespace RaltaRo;

/// <summary>
/// Interaktionslogik für EditDrawing.xaml
/// </summary>
public partial class EditDrawing : Page
{
    #region Action Bar

    #region RotateLeft_Button
    private void RotateLeft_Btn_Click(object sender, RoutedEventArgs e)
    {
        // In WPF a negative RotateTransform angle turns counter-clockwise, so each click turns the
        // element 5 degrees to the left.
        int rotationAngle = -5;
        // Acts only when exactly one element is selected and that element does not have keyboard
        // focus, so a text box that is being typed in is left alone; strokes and multi-selections
        // are ignored.
        if (ink.GetSelectedElements().Count == 1 && ink.GetSelectedElements()[0].IsFocused == false)
        {
            //-------------Change Rotation-------------//
            if (ink.GetSelectedElements()[0] is RichTextBox)
            {
                RichTextBox? rtb = ink.GetSelectedElements()[0] as RichTextBox;

                // Get the current rotation angle if the transform exists, or set it to 0
                double currentRotationAngle = 0;
                if (rtb!.RenderTransform is RotateTransform existingTransform)
                {
                    currentRotationAngle = existingTransform.Angle;
                }

                // The old transform is replaced rather than stacked, and the angle accumulates: an
                // existing 10 degrees becomes 5, then 0, then -5. A RenderTransform that is not a
                // RotateTransform is discarded and counts as 0. The pivot is half of Width and
                // Height, the element's own centre.
                rtb.RenderTransform = new RotateTransform(currentRotationAngle + rotationAngle, rtb.Width / 2, rtb.Height / 2); // Change rotation angle as needed
            }
            else if (ink.GetSelectedElements()[0] is Image)
            {
                Image? image = ink.GetSelectedElements()[0] as Image;

                // Get the current rotation angle if the transform exists, or set it to 0
                double currentRotationAngle = 0;
                if (image!.RenderTransform is RotateTransform existingTransform)
                {
                    currentRotationAngle = existingTransform.Angle;
                }

                // Same rule as for the text box: the previous angle plus -5, pivoting on half the
                // image's Width and Height.
                image.RenderTransform = new RotateTransform(currentRotationAngle + rotationAngle, image.Width / 2, image.Height / 2); // Change rotation angle as needed
            }
            else if (ink.GetSelectedElements()[0] is Rectangle)
            {
                Rectangle? rectangle = ink.GetSelectedElements()[0] as Rectangle;

                // Get the current rotation angle if the transform exists, or set it to 0
                double currentRotationAngle = 0;
                if (rectangle!.RenderTransform is RotateTransform existingTransform)
                {
                    currentRotationAngle = existingTransform.Angle;
                }

                // Same accumulation for a rectangle shape; any other transform kind on it is
                // overwritten.
                rectangle.RenderTransform = new RotateTransform(currentRotationAngle + rotationAngle, rectangle.Width / 2, rectangle.Height / 2); // Change rotation angle as needed
            }
            else if (ink.GetSelectedElements()[0] is Ellipse)
            {
                Ellipse? ellipse = ink.GetSelectedElements()[0] as Ellipse;

                // Get the current rotation angle if the transform exists, or set it to 0
                double currentRotationAngle = 0;
                if (ellipse!.RenderTransform is RotateTransform existingTransform)
                {
                    currentRotationAngle = existingTransform.Angle;
                }

                // Same accumulation for an ellipse; any other selected element type falls through
                // all branches and is not rotated.
                ellipse.RenderTransform = new RotateTransform(currentRotationAngle + rotationAngle, ellipse.Width / 2, ellipse.Height / 2); // Change rotation angle as needed
            }
        }
    }
    #endregion

    #region RotateRight_Button
    private void RotateRight_Btn_Click(object sender, RoutedEventArgs e)
    {
        // A positive angle turns clockwise, mirroring the left button. The angle is not wrapped:
        // 355 becomes 360, then 365.
        int rotationAngle = 5;
        // Same guard as the left button: one selected element, not focused.
        if (ink.GetSelectedElements().Count == 1 && ink.GetSelectedElements()[0].IsFocused == false)
        {
            //-------------Change Rotation-------------//
            if (ink.GetSelectedElements()[0] is RichTextBox)
            {
                RichTextBox? rtb = ink.GetSelectedElements()[0] as RichTextBox;

                // Get the current rotation angle if the transform exists, or set it to 0
                double currentRotationAngle = 0;
                if (rtb!.RenderTransform is RotateTransform existingTransform)
                {
                    currentRotationAngle = existingTransform.Angle;
                }

                // Previous angle plus 5 about the box centre; for example, 0 becomes 5 and -5
                // becomes 0.
                rtb.RenderTransform = new RotateTransform(currentRotationAngle + rotationAngle, rtb.Width / 2, rtb.Height / 2); // Change rotation angle as needed
            }
            else if (ink.GetSelectedElements()[0] is Image)
            {
                Image? image = ink.GetSelectedElements()[0] as Image;

                // Get the current rotation angle if the transform exists, or set it to 0
                double currentRotationAngle = 0;
                if (image!.RenderTransform is RotateTransform existingTransform)
                {
                    currentRotationAngle = existingTransform.Angle;
                }

                image.RenderTransform = new RotateTransform(currentRotationAngle + rotationAngle, image.Width / 2, image.Height / 2); // Change rotation angle as needed
            }
            else if (ink.GetSelectedElements()[0] is Rectangle)
            {
                Rectangle? rectangle = ink.GetSelectedElements()[0] as Rectangle;

                // Get the current rotation angle if the transform exists, or set it to 0
                double currentRotationAngle = 0;
                if (rectangle!.RenderTransform is RotateTransform existingTransform)
                {
                    currentRotationAngle = existingTransform.Angle;
                }

                rectangle.RenderTransform = new RotateTransform(currentRotationAngle + rotationAngle, rectangle.Width / 2, rectangle.Height / 2); // Change rotation angle as needed
            }
            else if (ink.GetSelectedElements()[0] is Ellipse)
            {
                Ellipse? ellipse = ink.GetSelectedElements()[0] as Ellipse;

                // Get the current rotation angle if the transform exists, or set it to 0
                double currentRotationAngle = 0;
                if (ellipse!.RenderTransform is RotateTransform existingTransform)
                {
                    currentRotationAngle = existingTransform.Angle;
                }

                ellipse.RenderTransform = new RotateTransform(currentRotationAngle + rotationAngle, ellipse.Width / 2, ellipse.Height / 2); // Change rotation angle as needed
            }
        }
    }
    #endregion

    #region ink_SelectionChanged
    /// <summary>
    /// Runs on every selection change and picks which half of the action bar is shown: text tools
    /// for a single RichTextBox, media tools for a single Grid, and neither otherwise.
    /// </summary>
    private void ink_SelectionChanged(object sender, EventArgs e)
    {
        //---------Action Border---------//
        //Change Action Bar visibility
        if (ink.GetSelectedElements().Count >= 1 || ink.GetSelectedStrokes().Count >= 1)
        {
            // Any selection, whether elements or ink strokes, keeps the bar open.
            ActionBar_PU.IsOpen = true;
        }
        else
        {
            ActionBar_PU.IsOpen = false;
            // When nothing is selected, the properties panel is hidden together with the bar.
            PropsConfig.Visibility = Visibility.Collapsed;
        }
        //---------Action Border---------//

        //.........Action Bar Change...........//
        if (ink.GetSelectedElements().Count == 1 && ink.GetSelectedElements()[0] is RichTextBox)
        {
            MediaGrid.Visibility = Visibility.Collapsed;
            Media_Hint.Visibility = Visibility.Collapsed;

            RichText_Grid.Visibility = Visibility.Visible;
            RTB_Hint.Visibility = Visibility.Visible;

            // CommandTarget makes the editing commands on these buttons act on the selected box
            // instead of on whatever holds keyboard focus, which is needed because clicking a bar
            // button moves focus away from the box.
            var rtb = ink.GetSelectedElements()[0] as RichTextBox;
            Undo_Btn.CommandTarget = rtb;
            Redo_Btn.CommandTarget = rtb;
            Cut_Btn.CommandTarget = rtb;
            Copy_Btn.CommandTarget = rtb;
            Paste_Btn.CommandTarget = rtb;
            Bold_Btn.CommandTarget = rtb;
            Italic_Btn.CommandTarget = rtb;
            Underline_Btn.CommandTarget = rtb;
            Bullets_Btn.CommandTarget = rtb;
            Numbering_Btn.CommandTarget = rtb;
            AL_Btn.CommandTarget = rtb;
            AC_Btn.CommandTarget = rtb;
            AR_Btn.CommandTarget = rtb;
            AJ_Btn.CommandTarget = rtb;

        }
        else if (ink.GetSelectedElements().Count == 1 && ink.GetSelectedElements()[0] is Grid)
        {
            MediaGrid.Visibility = Visibility.Visible;
            Media_Hint.Visibility = Visibility.Visible;

            RichText_Grid.Visibility = Visibility.Collapsed;
            RTB_Hint.Visibility = Visibility.Collapsed;

            // A fresh MediaElement is the starting value, so the controls below always have an
            // object to read. Inside the selected Grid, the last MediaElement child found replaces
            // it.
            MediaElement media = new MediaElement();
            foreach (UIElement child in ink.GetSelectedElements())
            {
                if (child is Grid grid)
                {
                    foreach (var item in grid.Children)
                    {
                        if (item is MediaElement)
                        {
                            Console.WriteLine("Media");
                            media = item as MediaElement;
                        }
                    }
                }
            }
            // The slider works in seconds. Its maximum is the media length (0 while none is
            // known) and its value is the current position.
            MediaProgress.Maximum = media.NaturalDuration.HasTimeSpan ? media.NaturalDuration.TimeSpan.TotalSeconds : 0;
            MediaProgress.Value = media.Position.TotalSeconds;
            // MediaElement.Volume runs from 0 to 1 and the slider from 0 to 100; a volume of 0.4
            // shows as 40.
            MediaVolume.Value = media.Volume * 100;
            // The mute button shows one glyph while muted and another while sound is on.
            if (media.IsMuted)
            {
                MediaMute.Content = "\uf6a9";
            }
            else
            {
                MediaMute.Content = "\uf028";
            }
            // Maps the playback speed onto the speed list in steps of 0.25: 0.25 selects item 0
            // and 2 selects item 7, so 1.5 selects item 5. Any other ratio matches no case and
            // leaves the current selection as it is.
            switch (media.SpeedRatio)
            {
                case 0.25:
                    MediaSpeed.SelectedIndex = 0;
                    break;
                case 0.5:
                    MediaSpeed.SelectedIndex = 1;
                    break;
                case 0.75:
                    MediaSpeed.SelectedIndex = 2;
                    break;
                case 1:
                    MediaSpeed.SelectedIndex = 3;
                    break;
                case 1.25:
                    MediaSpeed.SelectedIndex = 4;
                    break;
                case 1.5:
                    MediaSpeed.SelectedIndex = 5;
                    break;
                case 1.75:
                    MediaSpeed.SelectedIndex = 6;
                    break;
                case 2:
                    MediaSpeed.SelectedIndex = 7;
                    break;
            }
        }
        else
        {
            // Neither text nor media: both tool groups are collapsed, though the bar itself may
            // still be open for shapes or strokes.
            RichText_Grid.Visibility = Visibility.Collapsed;
            RTB_Hint.Visibility = Visibility.Collapsed;

            MediaGrid.Visibility = Visibility.Collapsed;
            Media_Hint.Visibility = Visibility.Collapsed;
        }
    }
    #endregion
    #endregion

    #region Font Comboboxes changed
    #region FontSize
    private void cmbFontSizeIg_TextChanged(object sender, TextChangedEventArgs e)
    {
        // Targets the selected element when exactly one is selected and a size is chosen.
        // Otherwise it falls back to RTB_EMNone, but only while the text tools are visible and the
        // canvas is in editing mode None.
        if (cmbFontSizeIg.SelectedIndex >= 0 && ink.GetSelectedElements().Count == 1)
        {
            var comboBox = sender as ComboBox;
            var rtb = ink.GetSelectedElements()[0] as RichTextBox;
            // Any exception from applying the size, such as size text that cannot be turned into a
            // font size, is only written to the console and the selection stays unchanged.
            try
            {
                rtb.Selection.ApplyPropertyValue(TextElement.FontSizeProperty, comboBox.Text);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
        else if (RichText_Grid.Visibility == Visibility.Visible && ink.EditingMode == InkCanvasEditingMode.None)
        {
            var comboBox = sender as ComboBox;
            var rtb = RTB_EMNone;
            try
            {
                rtb.Selection.ApplyPropertyValue(TextElement.FontSizeProperty, comboBox.Text);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
    }
    #endregion

    #region FontFamily
    private void cmbFontFamilyIg_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        // Same target choice as the font size handler: the single selected element first,
        // otherwise RTB_EMNone when the text panel is visible and the editing mode is None.
        if(cmbFontFamilyIg.SelectedIndex >= 0 && ink.GetSelectedElements().Count == 1)
        {
            var comboBox = sender as ComboBox;
            var rtb = ink.GetSelectedElements()[0] as RichTextBox;
            if (comboBox!.SelectedItem != null)
            {
                // The combo's SelectedItem itself is used as the FontFamily value; when nothing is
                // selected, nothing is applied.
                rtb!.Selection.ApplyPropertyValue(TextElement.FontFamilyProperty, comboBox.SelectedItem);
            }
        }
        else if (RichText_Grid.Visibility == Visibility.Visible && ink.EditingMode == InkCanvasEditingMode.None)
        {
            var comboBox = sender as ComboBox;
            var rtb = RTB_EMNone;
            if (comboBox!.SelectedItem != null)
            {
                rtb!.Selection.ApplyPropertyValue(TextElement.FontFamilyProperty, comboBox.SelectedItem);
            }
        }
    }
    #endregion

    #region Color
    private void color_pu_Click(object sender, RoutedEventArgs e)
    {
        // Clearing ItemsSource before setting it again makes the list rebuild from the current
        // colors collection each time the popup opens.
        LB_c.ItemsSource = null;
        LB_c.ItemsSource = colors;
        rtb_color_popup.IsOpen = true;
    }
    private void LB_c_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        // Target choice follows the font handlers: the single selected element, else RTB_EMNone
        // under the same visibility and editing-mode condition.
        if (ink.GetSelectedElements().Count == 1)
        {
            var rtb = ink.GetSelectedElements()[0] as RichTextBox;
            if (colors.Count > 0 && LB_c.SelectedIndex >= 0)
            {
                // The list position indexes straight into colors, so the list must show colors in
                // the same order. A new brush is built from the entry's Color, and the popup
                // closes only after a colour has been applied.
                var selected = new SolidColorBrush(colors[LB_c.SelectedIndex].Color);
                rtb!.Selection.ApplyPropertyValue(TextElement.ForegroundProperty, selected);
                rtb_color_popup.IsOpen = false;
            }
        }
        else if (RichText_Grid.Visibility == Visibility.Visible && ink.EditingMode == InkCanvasEditingMode.None)
        {
            var rtb = RTB_EMNone;
            if (colors.Count > 0 && LB_c.SelectedIndex >= 0)
            {
                var selected = new SolidColorBrush(colors[LB_c.SelectedIndex].Color);
                rtb!.Selection.ApplyPropertyValue(TextElement.ForegroundProperty, selected);
                rtb_color_popup.IsOpen = false;
            }
        }
    }
    #endregion
    #endregion

    #region Table
    private void Table_Btn_Click(object sender, RoutedEventArgs e)
    {
        table_popup.IsOpen = true;
    }

    private void TableAdd_Btn_Click(object sender, RoutedEventArgs e)
    {
        table_popup.IsOpen = false;
        // Both fields must parse as integers, otherwise no table is added. The fields are cleared
        // in either case.
        if (int.TryParse(TB_Rows.Text, out int rows) && int.TryParse(TB_Cols.Text, out int cols))
        {
            AddTableToRichTextBox(rows, cols);
        }
        TB_Cols.Text = "";
        TB_Rows.Text = "";
    }

    /// <summary>
    /// Builds an empty rows-by-columns table in a rich text box. The target is the single selected
    /// element, else RTB_EMNone under the usual visibility and editing-mode condition, else a newly
    /// created RichTextBox.
    /// </summary>
    public void AddTableToRichTextBox(int rows, int columns)
    {
        RichTextBox rtb = new RichTextBox();
        if (ink.GetSelectedElements().Count == 1)
        {
            rtb = (ink.GetSelectedElements()[0] as RichTextBox)!;
        }
        else if (RichText_Grid.Visibility == Visibility.Visible && ink.EditingMode == InkCanvasEditingMode.None)
        {
            rtb = RTB_EMNone;
        }

        // Create a table and add it to the RichTextBox's Document.
        Table table = new Table();
        // The table is appended as the last block of the document, not at the caret.
        rtb.Document.Blocks.Add(table);
        // A cell spacing of 0 makes neighbouring cell borders meet with no gap.
        table.CellSpacing = 0;
        // Define columns for the table.
        for (int ii = 0; ii < columns; ii++)
        {
            table.Columns.Add(new TableColumn());
        }

        // Add rows to the table.
        TableRowGroup trg = new TableRowGroup();
        table.RowGroups.Add(trg);
        // Each row receives exactly columns cells, so 2 rows and 3 columns give 6 cells. A count
        // of 0 or less skips the loops and leaves an empty table in the document. Each cell takes
        // the page's TableCell style, and its local 1-unit black border overrides the same
        // settings from that style.
        for (int i = 0; i < rows; i++)
        {
            // Create a row and add it to the table.
            TableRow newRow = new TableRow();
            trg.Rows.Add(newRow);

            // Add cells to the row.
            for (int j = 0; j < columns; j++)
            {
                // Create a cell with an empty paragraph.
                TableCell cell = new TableCell(new Paragraph())
                {
                    //Normal Cell
                    Style = (Style)Resources["TableCell"],
                    BorderThickness = new Thickness(1),
                    BorderBrush = Brushes.Black
                };
                // Add the cell to the row.
                newRow.Cells.Add(cell);
            }
        }
    }
    #endregion

    #region Link
    #region UI Update
    private void AddLink_Btn_Click(object sender, RoutedEventArgs e)
    {
        AddLink();
    }

    private void AddLink()
    {
        // The note list is rebuilt before the panel is shown, so notes created since the last
        // opening are included.
        UpdateCB_Link();
        SetupLink.Visibility = Visibility.Visible;
    }

    private void UpdateCB_Link()
    {
        // The list is filled afresh; "None" always takes the first slot, before the note names.
        CB_ChooseLinkedNote.Items.Clear();
        CB_ChooseLinkedNote.Items.Add("None");
        CB_ChooseLinkedNote.SelectedIndex = 0;
        // Names are added in listNotes order after "None", so combo item i (from 1 up) matches
        // listNotes[i - 1] at the time of filling.
        foreach (var item in Utilities.listNotes)
        {
            CB_ChooseLinkedNote.Items.Add(item.Name);
        }
    }
    #endregion

    #region Create Link Window
    private void CloseSetupLink_Btn_Click(object sender, RoutedEventArgs e)
    {
        SetupLink.Visibility = Visibility.Collapsed;
    }

    private void NewNote_Btn_Click(object sender, RoutedEventArgs e)
    {
        AddNoteWindow.Visibility = Visibility.Visible;
    }

    private void SearchFileLink_Btn_Click(object sender, RoutedEventArgs e)
    {
        Microsoft.Win32.OpenFileDialog ofd = new Microsoft.Win32.OpenFileDialog();
        ofd.Filter = "All files|*.*";
        // The chosen path goes into the file field; cancelling the dialog leaves the field as it
        // was.
        if (ofd.ShowDialog() == true)
        {
            TB_FileLink.Text = ofd.FileName;
        }
    }
    #endregion

    #region Create New Note Window

    private void CloseAddNote_Btn_Click(object sender, RoutedEventArgs e)
    {
        AddNoteWindow.Visibility = Visibility.Collapsed;
    }

    /// <summary>
    /// Creates a task note named from TB_Name plus the suffix returned by Utilities.CheckName(),
    /// then selects it as the link target.
    /// </summary>
    private void AddTaskNote_Btn_Click(object sender, RoutedEventArgs e)
    {
        //Disable Window
        AddNoteWindow.Visibility = Visibility.Collapsed;

        //Check if Note exists with same name
        string name = TB_Name.Text + "-" + Utilities.CheckName();

        //Create Note
        Utilities.listNotes.Insert(0, new ListContent.NotesContent()
        {
            Name = name,
            Date = DateTime.Now,
            DateString = DateTime.Now.ToShortDateString(),
            Type = NoteTypes.Tasks,
            NotePad = Utilities.listNotes[Utilities.currentNotesIndex].NotePad,
            TypeIcon = "\uf0ae",
            ImagePath = "pack://application:,,,/BELTAZO-NoTas;component/img/TaskMode.png"
        });

        // The note's folder and file are created first, then the note list is saved with the new
        // entry.
        DataHandler.CreateNoteFolderFile(name, NoteTypes.Tasks);
        DataHandler.Save();
        // The new note was inserted at index 0, which moves every existing note down one place.
        // Incrementing the index keeps it on the note being edited. The NotePad above was read
        // before the insert, so it comes from that same note.
        Utilities.currentNotesIndex++;
        // The list is refilled so the new name exists among its items before it is selected by
        // text.
        UpdateCB_Link();
        CB_ChooseLinkedNote.Text = name;

    }

    /// <summary>
    /// Same steps as the task-note handler, with the Text note type and its icon and image.
    /// </summary>
    private void AddTextNote_Btn_Click(object sender, RoutedEventArgs e)
    {
        //Disable Window
        AddNoteWindow.Visibility = Visibility.Collapsed;

        //Check if Note exists with same name
        string name = TB_Name.Text + "-" + Utilities.CheckName();

        //Create Note
        Utilities.listNotes.Insert(0, new ListContent.NotesContent()
        {
            Name = name,
            Date = DateTime.Now,
            DateString = DateTime.Now.ToShortDateString(),
            Type = NoteTypes.Text,
            NotePad = Utilities.listNotes[Utilities.currentNotesIndex].NotePad,
            TypeIcon = "\uf15c",
            ImagePath = "pack://application:,,,/BELTAZO-NoTas;component/img/TextMode.png"
        });

        DataHandler.CreateNoteFolderFile(name, NoteTypes.Text);
        DataHandler.Save();
        // Keeps currentNotesIndex on the current note after the insert at index 0 shifted the
        // list.
        Utilities.currentNotesIndex++;
        UpdateCB_Link();
        CB_ChooseLinkedNote.Text = name;
    }

    /// <summary>
    /// Same steps as the task-note handler, with the Draw note type and its icon and image.
    /// </summary>
    private void AddDrawNote_Btn_Click(object sender, RoutedEventArgs e)
    {
        //Disable Window
        AddNoteWindow.Visibility = Visibility.Collapsed;

        //Check if Note exists with same name
        string name = TB_Name.Text + "-" + Utilities.CheckName();

        //Create Note
        Utilities.listNotes.Insert(0, new ListContent.NotesContent()
        {
            Name = name,
            Date = DateTime.Now,
            DateString = DateTime.Now.ToShortDateString(),
            Type = NoteTypes.Draw,
            NotePad = Utilities.listNotes[Utilities.currentNotesIndex].NotePad,
            TypeIcon = "\uf5ae",
            ImagePath = "pack://application:,,,/BELTAZO-NoTas;component/img/DrawMode.png"
        });

        DataHandler.CreateNoteFolderFile(name, NoteTypes.Draw);
        DataHandler.Save();
        // Keeps currentNotesIndex on the current note after the insert at index 0 shifted the
        // list.
        Utilities.currentNotesIndex++;
        UpdateCB_Link();
        CB_ChooseLinkedNote.Text = name;
    }
    #endregion

    #region Apply Link
    private void ApplyLink_Btn_Click(object sender, RoutedEventArgs e)
    {
        // The selected tab decides the link kind: 0 links to a note, 1 to a website, and 2 or 3 to
        // a file.
        if (TC_LinkS.SelectedIndex == 0)
        {
            // Index 0 ("None") is rejected as a link target.
            if (CB_ChooseLinkedNote.SelectedIndex >= 1)
            {
                Console.WriteLine(Utilities.listNotes.Count + " Items in listNotes");
                Console.WriteLine(CB_ChooseLinkedNote.SelectedIndex - 1 + " Index");
                // A link is refused when the chosen note name equals the text in TB_Name.
                if (CB_ChooseLinkedNote.Text != TB_Name.Text)
                {
                    // The note's icon and type are looked up by name through
                    // NoteManagement.GetNoteIndex. The page index comes from CB_ChoosePage, where
                    // -1 (no page chosen) becomes page 0 in AddLinktoCanvas.
                    AddLinktoCanvas(CB_ChooseLinkedNote.Text, Utilities.listNotes[NoteManagement.GetNoteIndex(CB_ChooseLinkedNote.Text)].TypeIcon, Utilities.listNotes[NoteManagement.GetNoteIndex(CB_ChooseLinkedNote.Text)].Type, CB_ChoosePage.SelectedIndex);
                    SetupLink.Visibility = Visibility.Collapsed;
                }
                else new TellBox($"Error while linking \"{TB_Name.Text}\" with \"{CB_ChooseLinkedNote.Text}\"", "Error").ShowDialog();
            }
            else new TellBox("please make sure that you have entered valid values.", "Error").ShowDialog();
        }
        else if (TC_LinkS.SelectedIndex == 1)
        {

            if (TB_WebLink.Text.StartsWith("http://") || TB_WebLink.Text.StartsWith("https://"))
            {
                AddLinktoCanvas(TB_WebLink.Text, "\uf1eb", NoteTypes.Website, 0);
                SetupLink.Visibility = Visibility.Collapsed;
            }
            else new TellBox("Make sure that you have entered a valid web url, starting with http(s)://.", "Error").ShowDialog();
        }
        else if (TC_LinkS.SelectedIndex == 2 || TC_LinkS.SelectedIndex == 3)
        {
            // For files, only emptiness is checked; whether the path exists is not checked here.
            if (!string.IsNullOrEmpty(TB_FileLink.Text))
            {
                AddLinktoCanvas(TB_FileLink.Text, "\uf56e", NoteTypes.File, 0);
                SetupLink.Visibility = Visibility.Collapsed;
            }
            else new TellBox("Make sure that you have specified a valid file path.", "Error").ShowDialog();
        }
    }

    private void AddLinktoCanvas(string name, string iconUC, NoteTypes type, int index)
    {
        // Builds a fixed 110 by 40 link button. Its tags label the button ("linkButton") and each
        // child ("text", "icon", "type"), so the parts can be told apart by tag.
        Button button = new Button() { Width = 110, Height = 40 };

        button.Style = Application.Current.Resources["CustomButton"] as Style;

        button.Tag = "linkButton";

        // StackPanel for Button Content
        StackPanel panel = new StackPanel { Orientation = Orientation.Horizontal };
        panel.HorizontalAlignment = HorizontalAlignment.Right;

        TextBlock textName = new TextBlock { FontSize = 14 };
        textName.Tag = "text";
        textName.Text = name;
        // MaxWidth 70 keeps the name inside the 110-wide button next to the icon, so a long name
        // is cut off.
        textName.MaxWidth = 70;

        TextBlock icon = new TextBlock();
        icon.VerticalAlignment = VerticalAlignment.Center;
        icon.FontSize = 16;
        // The icon is a glyph drawn in the application's FAsolid font resource.
        icon.FontFamily = (FontFamily)Application.Current.Resources["FAsolid"];
        icon.Margin = new Thickness(10, 0, 0, 0);
        icon.Tag = "icon";
        icon.Text = iconUC;

        // This hidden block carries the link type as text, and the page index plus one in its
        // FontSize (a FontSize must be above 0; no page chosen counts as page 0).
        TextBlock typeBlock = new TextBlock();
        typeBlock.Visibility = Visibility.Collapsed;
        typeBlock.Tag = "type";
        typeBlock.Text = type.ToString();
        // Page index 2 is stored as FontSize 3; a SelectedIndex of -1 is clamped to 0 and stored
        // as 1.
        typeBlock.FontSize = Math.Max(index, 0) + 1;

        panel.Children.Add(textName);
        panel.Children.Add(icon);
        panel.Children.Add(typeBlock);

        button.Content = panel;
        // Every link button shares the OpenLink handler, which receives the clicked button as
        // sender.
        button.Click += OpenLink;

        // Add the button to the ink
        ink.Children.Add(button);

        // Add an undo action
        AddRedoUndo(button);
        // Set the button's position
        InkCanvas.SetLeft(button, 245);
        // New links always appear at the same canvas spot, 245 across and 80 down, whatever the
        // current view.
        InkCanvas.SetTop(button, 80);
    }
    private void OpenLink(object sender, EventArgs e)
    {
        // In presentation mode a click on a link does nothing; otherwise the clicked button is
        // passed on to LinkOpen.
        if (!Utilities.isPresentation)
        {
            LinkOpen(sender);
        }

    }
    #endregion
    #endregion
}
