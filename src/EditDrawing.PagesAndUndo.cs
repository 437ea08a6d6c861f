/*
 * Code for the EditDrawing page that opens linked notes, manages stroke-strength presets and note
 * pages, and sets element properties. It also records audio, controls media elements, and keeps
 * undo, redo and copy-paste for the ink canvas. Page switching goes through ChangePage, which
 * saves the previous page's ink to its file, loads the chosen page and clears undo and redo.
 * preIndex holds the page shown now, and -1 means no page needs saving. The page list lives in
 * Utilities.pages and is written with PageController.SavePages after each add, rename or delete.
 * Undo and redo are two lists used as stacks of UndoRedoContext entries: IsRemove true marks an
 * addition that undoing removes, false marks a removal that undoing restores, and each step pushes
 * its inverse onto the other list.
 */
using Markdig.Syntax.Inlines;
using NAudio.CoreAudioApi;
using RaltaRo.Controller;
using RaltaRo.Enums;
using RaltaRo.ListContent;
using RaltaRo.Properties;
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Navigation;
using System.Windows.Shapes;
using Brushes = System.Windows.Media.Brushes;
using MediaElement = System.Windows.Controls.MediaElement;
using Orientation = System.Windows.Controls.Orientation;
using Path = System.IO.Path;

namespace RaltaRo; 

public partial class EditDrawing{
    /// <summary>
    /// Saves the current page, the notes and the colors before anything else, then reads the
    /// clicked link button's StackPanel: child 0 holds the target name and child 2 the note type.
    /// Website and File links go to the shell with the name as target. Other types look up the
    /// first note with that name, and nothing more happens if none matches.
    /// </summary>
    private void LinkOpen(object sender){
        SaveInkCanvas(Utilities.pages[LB_Pages.SelectedIndex].File);
        DataHandler.Save();
        DataHandler.SaveColors(colors);
        if (sender is Button button && button.Content is StackPanel sp) {
            if (sp.Children[0] is TextBlock nameText && sp.Children[1] is TextBlock iconText &&
                sp.Children[2] is TextBlock type) {
                if (type.Text != NoteTypes.Website.ToString()) {
                    if (type.Text != NoteTypes.File.ToString()) {
                        int index = -1;
                        // Linear search by name; the first note whose name matches wins.
                        for (var i = 0; i < Utilities.listNotes.Count; i++) {
                            if (nameText.Text == Utilities.listNotes[i].Name) {
                                index = i;
                                break;
                            }
                        }
                        if (index >= 0) {
                            Utilities.currentNotesIndex = index;
                            // The page index to open is carried, plus one, in the FontSize of the
                            // type TextBlock, not in its text.
                            Utilities.listNotes[Utilities.currentNotesIndex].PageIndex = (int)type.FontSize - 1;
                            // Task and text notes open on their own editor pages, while a drawing
                            // note is loaded into this page in place, so every piece of per-note
                            // state below is refreshed.
                            if (Utilities.listNotes[Utilities.currentNotesIndex].Type == NoteTypes.Tasks) {
                                DataHandler.CreateNoteFolderFile(Utilities.listNotes[Utilities.currentNotesIndex].Name,
                                    Utilities.listNotes[Utilities.currentNotesIndex].Type);
                                NavigationService.GetNavigationService(this)?.Navigate(new Uri("EditTasks.xaml",UriKind.RelativeOrAbsolute));
                            } else if(Utilities.listNotes[Utilities.currentNotesIndex].Type == NoteTypes.Text){
                                DataHandler.CreateNoteFolderFile(Utilities.listNotes[Utilities.currentNotesIndex].Name,
                                    Utilities.listNotes[Utilities.currentNotesIndex].Type);
                                NavigationService.GetNavigationService(this)?.Navigate(new Uri("EditText.xaml",UriKind.RelativeOrAbsolute));
                            }else if(Utilities.listNotes[Utilities.currentNotesIndex].Type == NoteTypes.Draw){
                                DataHandler.CreateNoteFolderFile(Utilities.listNotes[Utilities.currentNotesIndex].Name,
                                    Utilities.listNotes[Utilities.currentNotesIndex].Type);
                                // Remembers the note as last opened, both in settings and on its
                                // notepad; only the first notepad whose name matches is updated.
                                Properties.Settings.Default.LastOpenNoteIndex = Utilities.currentNotesIndex;
                                for (var i = 0; i < Utilities.listNotePads.Count; i++) {
                                    if (Utilities.listNotePads[i].Name ==
                                        Utilities.listNotes[Utilities.currentNotesIndex].NotePad) {
                                        Utilities.listNotePads[i].LastEditedNote = Utilities.currentNotesIndex;
                                        break;
                                    }
                                }
                                MainWindow.UpdateTitle("Notivity - " + Utilities.listNotes[Utilities.currentNotesIndex].NotePad + " / " + Utilities.listNotes[Utilities.currentNotesIndex].Name + " (" + Utilities.listNotes[Utilities.currentNotesIndex].Type + ")");
                                colors = DataHandler.LoadColors();
                                TB_Name.Text = Utilities.listNotes[Utilities.currentNotesIndex].Name;
                                TB_Date.Text = Utilities.listNotes[Utilities.currentNotesIndex].DateString;
                                // An empty notepad name means the note is in no workspace, so the
                                // button offers to set one.
                                if (Utilities.listNotes[Utilities.currentNotesIndex].NotePad == "") {
                                    SetPad_btn.Content = "Set Workspace";
                                }else{
                                    SetPad_btn.Content = Utilities.listNotes[Utilities.currentNotesIndex].NotePad;
                                }

                                Utilities.listNotes[Utilities.currentNotesIndex].TypeIcon = "\uf5ae";
                                // The pages are the linked note's, and the page shown now was saved above.
                                noteFolderPath = DataHandler.path + DataHandler.AppFolder + "Notes/" + Utilities.listNotes[Utilities.currentNotesIndex].Name + "/";
                                // With preIndex at -1, ChangePage skips its save and can't mistake
                                // the new note's page for the one shown, so the old note's ink is
                                // not written into a page file of the linked note.
                                preIndex = -1;
                                SetupPages();
                                ReadConfig();
                                NavigationService.GetNavigationService(this)?.Navigate(new Uri("EditDrawing.xaml",UriKind.RelativeOrAbsolute));
                            }
                        }
                    } else {
                        // UseShellExecute lets the system choose the program for the path; any
                        // failure, such as a missing file, is shown in a dialog instead of being
                        // thrown.
                        try {
                            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo {
                                FileName = nameText.Text,
                                UseShellExecute = true
                            });
                        }catch (Exception e) {
                            new TellBox(e.Message ?? "", "Error")
                                .ShowDialog();
                        }
                    }
                } else {
                    // Website links take the same shell route as file links, with the name text as
                    // the address.
                    try {
                        System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo {
                            FileName = nameText.Text,
                            UseShellExecute = true
                        });
                    }catch (Exception e) {
                        new TellBox(e.Message ?? "", "Error")
                            .ShowDialog();
                    }
                }
            }
        }
    }
    
    #region ComboBox Stroke Strength

    private void CB_ChooseLinkedNote_SelectionChanged(object sender, SelectionChangedEventArgs e) {
        var comboBox = sender as ComboBox;
        // With no note chosen (index below 1), there are no pages to pick, so the page chooser is
        // hidden.
        if (comboBox.SelectedIndex < 1) {
            CB_ChoosePage.Visibility = Visibility.Collapsed;
        }
        else {
            // Old entries are cleared first, so the list holds only the chosen note's pages, in
            // the order LoadPages returns them.
            CB_ChoosePage.Items.Clear();
            // Item 0 of the combo box is "None". Note entries start at index 1, so index 1 maps
            // to listNotes[0].
            foreach (var page in PageController.LoadPages(DataHandler.path + DataHandler.AppFolder + "Notes/" + Utilities.listNotes[comboBox.SelectedIndex-1].Name + "/")) {
                CB_ChoosePage.Items.Add(page.Name);
            }
            CB_ChoosePage.Visibility = Visibility.Visible;
        }
    }
    
    //Save Button new strength
    private void SaveStrength_Btn_Click(object sender, RoutedEventArgs e) {
        // Both boxes must parse as integers from 1 to 500; for example "0", "600" or "abc" in
        // either box shows the error and leaves the typed text in place.
        if (int.TryParse(TB_Width.Text, out var width) && int.TryParse(TB_Height.Text, out var height) &&
            width > 0 && width <= 500 && height > 0 && height <= 500) {
            strengths.Add(new StrokeStrength() {
                Width = width,
                Height = height
            });
            TB_Width.Text = string.Empty;
            TB_Height.Text = string.Empty;
            NewStrength.Visibility = Visibility.Collapsed;
            // Setting ItemsSource to null and back makes the combo box rebuild from the list,
            // which now holds the new entry; assigning the same list again alone would not refresh
            // it.
            CB_StrokeThickness.ItemsSource = null;
            CB_StrokeThickness.ItemsSource = strengths;
            DataHandler.SaveStrengths(strengths);
            // The list is saved before the selection moves, and the last index is the strength
            // just added.
            CB_StrokeThickness.SelectedIndex = strengths.Count - 1;
        }
        else {
            new TellBox("Only numbers between 1 and 500", "Error")
                .ShowDialog();
        }
    }
    
    //Add button new strength: the page's timer shows the NewStrength panel
    private void AddStrength_Btn_Click(object sender, RoutedEventArgs e) {
        Utilities.newStrength = true;
    }

    //Close button new strength
    private void CloseStrength_Btn_Click(object sender, RoutedEventArgs e) {
        // Closing discards the typed values without saving anything.
        TB_Width.Text = string.Empty;
        TB_Height.Text = string.Empty;
        NewStrength.Visibility = Visibility.Collapsed;
    }

    #endregion
    
    #region Buttons Page Controls

    private void AddPage_Btn_Click(object sender, RoutedEventArgs e) {
        // isEdit stays false here, so the next save creates a new page.
        TBK_PagesTitle.Text = "Add Page";
        EditPage.Visibility = Visibility.Visible;
    }
    
    /// <summary>
    /// Needs a selected page, since SelectedIndex indexes Utilities.pages directly; setting isEdit
    /// makes the next save rename this page instead of creating one.
    /// </summary>
    private void EditPageData(object sender, RoutedEventArgs e) {
        TBK_PagesTitle.Text = "Edit "+Utilities.pages[LB_Pages.SelectedIndex].Name;
        TB_PageName.Text = Utilities.pages[LB_Pages.SelectedIndex].Name;
        isEdit = true;
        EditPage.Visibility = Visibility.Visible;
    }

    private void SavePage_Btn_Click(object sender, RoutedEventArgs e) {
        // The name is refused if it holds a space or any character Windows forbids in file names:
        // " / \ : * ? < > |.
        if (!TB_PageName.Text.Contains("\"") && !TB_PageName.Text.Contains(" ") && !TB_PageName.Text.Contains("/") &&
            !TB_PageName.Text.Contains("\\") && !TB_PageName.Text.Contains(":") && !TB_PageName.Text.Contains("*") &&
            !TB_PageName.Text.Contains("?") && !TB_PageName.Text.Contains("<") && !TB_PageName.Text.Contains(">") &&
            !TB_PageName.Text.Contains("|")) {
            // A name counts as taken if a .nts or a .md file with it exists in the note folder, so
            // renaming a page to its own current name also lands in the error branch.
            if (!File.Exists(Path.Combine(noteFolderPath, TB_PageName.Text + ".nts")) && !File.Exists(Path.Combine(noteFolderPath, TB_PageName.Text + ".md"))) {
                if (isEdit) {
                    var oldName = Utilities.pages[LB_Pages.SelectedIndex].Name;
                    Utilities.pages[LB_Pages.SelectedIndex].Name = TB_PageName.Text.Trim();
                    // RenamePage returns the new file path, which replaces File so later saves and
                    // loads use the renamed file.
                    Utilities.pages[LB_Pages.SelectedIndex].File =
                        PageController.RenamePage(oldName, TB_PageName.Text, noteFolderPath);
                    // Resetting ItemsSource clears the selection, so the index is kept and
                    // restored; ChangePage ignores the -1 in between, and restoring the index
                    // already in preIndex reloads nothing.
                    var tempIndex = LB_Pages.SelectedIndex;
                    LB_Pages.ItemsSource = null;
                    LB_Pages.ItemsSource = Utilities.pages;
                    LB_Pages.SelectedIndex = tempIndex;
                    isEdit = false;
                }
                else {
                    // CreatePage returns the path of the new page file, which the PageData entry
                    // keeps.
                    var file = PageController.CreatePage(TB_PageName.Text, noteFolderPath,true);
                    Utilities.pages.Add(new PageData() {
                        Name = TB_PageName.Text.Trim(),
                        Date = DateTime.Now,
                        File = file
                    });
                    LB_Pages.ItemsSource = null;
                    LB_Pages.ItemsSource = Utilities.pages;
                    // Selecting the new last page fires SelectionChanged, so ChangePage saves the
                    // page shown and loads the new one.
                    LB_Pages.SelectedIndex = Utilities.pages.Count - 1;
                }
                // The page list is written after both a rename and an add, and the dialog only
                // closes on success.
                PageController.SavePages(Utilities.pages, noteFolderPath);
                EditPage.Visibility = Visibility.Collapsed;
            }
            else {
                new TellBox("This name already exists! ", "Error")
                    .ShowDialog();
            }
        }
        else {
            new TellBox("The following characters are not allowed:\r\nSpace \" / \\ : * ? < > |", "Error")
                .ShowDialog();
        }
    }
    
    private void CancelPage_Btn_Click(object sender, RoutedEventArgs e) {
        // Clearing isEdit keeps a cancelled rename from turning the next Add Page into a rename.
        EditPage.Visibility = Visibility.Collapsed;
        isEdit = false;
    }

    /***
     * Page change
     **/
    private void LB_Pages_SelectionChanged(object sender, SelectionChangedEventArgs e) {
        ChangePage(LB_Pages.SelectedIndex);
    }

    /// <summary>
    /// Skips index -1 (no selection, as after an ItemsSource reset) and the page already shown.
    /// Setting LB_Pages.SelectedIndex below re-enters through SelectionChanged, but it stops at the
    /// preIndex check because preIndex is set first.
    /// </summary>
    private void ChangePage(int index) {
        if (index >= 0 && preIndex != index) {
            if (preIndex >= 0) {
                // The page being left is saved to its own file before the new page replaces the
                // canvas content.
                SaveInkCanvas(Utilities.pages[preIndex].File);
            }
            preIndex = index;
            LoadInkCanvas(Utilities.pages[index].File);
            // Undo and redo steps belong to the page they were taken on.
            undo.Clear();
            redo.Clear();
            LB_Pages.SelectedIndex = index;
            // The note remembers this page, so it can reopen on it.
            Utilities.listNotes[Utilities.currentNotesIndex].PageIndex = index;
            ReadConfig();
        }
    }

    private void DeletePage_Btn_Click(object sender, RoutedEventArgs e) {
        var confirmed = new TellBox("Are you sure you want to delete \""+Utilities.pages[LB_Pages.SelectedIndex].Name+"\"?\r\nThis cannot be undone.", "Error")
            .ShowDialog();
        // Only a true dialog result counts as confirmation; any other result leaves the pages
        // untouched.
        if (confirmed ==true) {
            if (Utilities.pages.Count > 1) {
                var tempIndex = LB_Pages.SelectedIndex;
                // Selection moves to page 0 before the removal. ChangePage then saves and leaves
                // the doomed page while its entry still exists. preIndex is cleared after the
                // removal, so page 0 is loaded afresh even when the doomed page was page 0.
                LB_Pages.SelectedIndex = 0;
                EditPage.Visibility = Visibility.Collapsed;
                isEdit = false;
                // The file is deleted by page name before the entry is removed, and then the
                // shorter list is saved. For example, with pages A, B and C and B selected, A is
                // shown, B's file and entry go, and the list becomes A, C.
                PageController.DeletePage(noteFolderPath, Utilities.pages[tempIndex].Name);
                Utilities.pages.RemoveAt(tempIndex);
                PageController.SavePages(Utilities.pages, noteFolderPath);
                LB_Pages.ItemsSource = null;
                LB_Pages.ItemsSource = Utilities.pages;
                preIndex = -1;
                LB_Pages.SelectedIndex = 0;
            } else {
                new TellBox("You can't delete all Pages!", "Error")
                    .ShowDialog();
            }
        }
    }
    #endregion

    #region Properties Box
    //Öffnet das Propertie Admin Config
    private void Property_Btn_Click(object sender, RoutedEventArgs e) {
        PropsConfig.Visibility = Visibility.Visible;
        ActionBar_PU.IsOpen = false;
        // The colors list is bound each time the panel opens, so the combo box indexes match the
        // list SaveProps reads from.
        CB_RTBColor.ItemsSource = colors;
    }
    //Speichert Properties für elemente
    private void SaveProps_Btn_Click(object sender, RoutedEventArgs e) {
        // Properties apply only when exactly one element is selected and it is a RichTextBox. The
        // transparent box wins over a chosen color, and with neither set the background stays as
        // it is. The panel closes in every case.
        if (ink.GetSelectedElements().Count == 1) {
            if (ink.GetSelectedElements()[0] is RichTextBox rtb) {
                if (CHB_RTBTransparent.IsChecked == true) {
                    rtb.Background = Brushes.Transparent;
                }
                else {
                    if (CB_RTBColor.SelectedIndex >= 0) {
                        rtb.Background = new SolidColorBrush(colors[CB_RTBColor.SelectedIndex].Color);
                    }
                }
            }
        }
        PropsConfig.Visibility = Visibility.Collapsed;
    }
    private void CloseActionbar_Btn_Click(object sender, RoutedEventArgs e) {
        ActionBar_PU.IsOpen = false;
    }
    //Hiden PropertiesConfig
    private void PropsConfigClose_Btn_Click(object sender, RoutedEventArgs e) {
        PropsConfig.Visibility = Visibility.Collapsed;
    }

    #endregion

    #region Audio Recorder
    //Record Button 
    private void Recorder_Btn_Click(object sender, RoutedEventArgs e) {
        Recording();
    }
    private void Recording() {
        // Nothing happens without an audio device; otherwise the toggle's new checked state
        // decides whether to start or stop.
        if (Utilities.audioDevices.Count > 0) {
            if (Recorder_Btn.IsChecked == true) {
                StartRecording();
            }
            else {
                StopRecording();
            }
        }
    }
    private void StartRecording() {
        // Starting needs a device and no recording already running; a null recorder counts as not
        // recording.
        if (Utilities.audioDevices.Count > 0 && recorder?.isRecording != true) {
            string dir = noteFolderPath + "Files/";
            // The file name is built from the short date with dots and slashes removed, plus hour,
            // minute and second without padding. For example, 9:05:07 becomes "957", so two
            // recordings within the same second share a name.
            string name = $"voice_{DateTime.Now.ToShortDateString().Replace(".", "").Replace("/", "")}_{DateTime.Now.Hour}{DateTime.Now.Minute}{DateTime.Now.Second}.wav";
            // filePath is kept so StopRecording can place the finished file on the canvas.
            filePath = Path.Combine(dir, name);
            // Records from the input device stored in settings into the note's Files folder.
            recorder = new Recorder(Properties.Settings.Default.SoundInputDeviceID, dir, name);
            recorder.StartRecording();
        }
        else {
            new TellBox("Please plug in a microphone!", "Error")
                .ShowDialog();
            // Unchecks the toggle so the button doesn't show a recording that never started.
            Recorder_Btn.IsChecked = false;
        }
    }
    private void StopRecording() {
        // Stopping needs a recorder that is recording. The recorded file then becomes a canvas
        // element through CreateElementFromFile, and this addition gets no undo entry.
        if (Utilities.audioDevices.Count > 0 && recorder?.isRecording == true) {
            recorder.StopRecording();
            ink.Children.Add(CreateElementFromFile(filePath));
        }
        else {
            new TellBox("Please plug in a microphone!", "Error")
                .ShowDialog();
            Recorder_Btn.IsChecked = false;
        }
    }
    #endregion

    #region Media Interactions
    
    private void MediaSpeed_SelectionChanged(object sender, SelectionChangedEventArgs e) {
        // Acts only when the single selected element is a Grid, and uses the last MediaElement
        // child found. If the Grid has none, the speed is set on a new MediaElement that isn't on
        // the canvas.
        if (MediaSpeed.SelectedIndex >= 0 && ink.GetSelectedElements().Count == 1 &&
            ink.GetSelectedElements()[0] is Grid) {
            var mediaElement = new MediaElement();
            foreach (UIElement element in ink.GetSelectedElements()) {
                if (element is Grid g) {
                    foreach (var child in g.Children) {
                        if (child is MediaElement media) {
                            Console.WriteLine("Media");
                            mediaElement = media;
                        }
                    }
                }
            }
            var speed = 1d;
            // Indexes 0 to 7 step by 0.25 from 0.25 to 2, so index 5 gives 1.5; any other index
            // keeps the default of 1.
            switch (MediaSpeed.SelectedIndex) {
                case 0: speed = 0.25; break; case 1: speed = 0.5; break; case 2: speed = 0.75; break; case 3: speed = 1; break;
                case 4: speed = 1.25; break; case 5: speed= 1.5; break; case 6: speed = 1.75; break; case 7: speed = 2; break;
            }
            mediaElement.SpeedRatio = speed;
        }
    }

    //use volume of Media
    private void MediaVolume_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e) {
        if (ink.GetSelectedElements().Count == 1 && ink.GetSelectedElements()[0] is Grid) {
            var mediaElement = new MediaElement();
            foreach (UIElement element in ink.GetSelectedElements()) {
                if (element is Grid g) {
                    foreach (var child in g.Children) {
                        if (child is MediaElement media) {
                            Console.WriteLine("Media");
                            mediaElement = media;
                        }
                    }
                }                    
            }
            // The slider value is divided by 100 to fit MediaElement's 0 to 1 volume range, so 50
            // gives 0.5.
            mediaElement.Volume = e.NewValue/100;
        }
    }

    //mute
    private void MediaMute_Click(object sender, RoutedEventArgs e) {
        if (ink.GetSelectedElements().Count == 1 && ink.GetSelectedElements()[0] is Grid) {
            var button = sender as Button;
            var mediaElement = new MediaElement();
            foreach (UIElement element in ink.GetSelectedElements()) {
                if (element is Grid g) {
                    foreach (var child in g.Children) {
                        if (child is MediaElement media) {
                            Console.WriteLine("Media");
                            mediaElement = media;
                        }
                    }
                }                    
            }
            // Flips the mute state and swaps the button glyph to match the new state.
            if (mediaElement.IsMuted) {
                mediaElement.IsMuted = false;
                button.Content = "\uf028";
            }
            else {
                mediaElement.IsMuted = true;
                button.Content = "\uf6a9";
            }

        }
    }

    private void MediaProgress_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e) {
        // Seeks only while the pointer is over the progress slider, so value changes made while
        // the pointer is elsewhere, such as ones set from code, don't move playback.
        if (ink.GetSelectedElements().Count == 1 && ink.GetSelectedElements()[0] is Grid && MediaProgress.IsMouseOver) {
            var mediaElement = new MediaElement();
            foreach (UIElement element in ink.GetSelectedElements()) {
                if (element is Grid g) {
                    foreach (var child in g.Children) {
                        if (child is MediaElement media) {
                            Console.WriteLine("Media");
                            mediaElement = media;
                        }
                    }
                }                    
            }
            var position = e.NewValue;
            // The value, in seconds, is split into rounded hours, minutes and seconds, and
            // negative parts balance out. For example, 2000 gives h = round(0.556) = 1, m =
            // round(-26.67) = -27 and s = round(20) = 20, and TimeSpan(1, -27, 20) is 33:20, or
            // 2000 seconds. Fractions of a second are lost.
            int h = (int)Math.Round(position / 60.0 / 60.0);
            int m = (int)Math.Round((position / 60.0 / 60.0 - h) * 60);
            int s = (int)Math.Round(((position / 60.0 / 60.0 - h) * 60 - m) * 60);
            mediaElement.Position = new TimeSpan(h, m, s);
        }
    }

    #endregion
    
    #region InkCanvas
    
    // Make that is same Size
    private void ink_SizeChanged(object sender, SizeChangedEventArgs e) {
        // Pins the explicit Width and Height to the size the canvas was actually laid out at.
        ink.Width = ink.ActualWidth;
        ink.Height = ink.ActualHeight;
    }

    // Undo Button
    private void btnUndo_Click(object sender, RoutedEventArgs e) {
        // In Select mode the selection is cleared first, so undo acts on an unselected canvas.
        if (ink.EditingMode == InkCanvasEditingMode.Select) {
            ClearInkCanvasSelection();
        }
        if (undo.Count > 0) {
            // The last entry is the stack top. Each branch applies it, pushes the opposite entry
            // onto redo and then pops it from undo.
            if (undo[^1].IsRemove) {
                if (undo[^1].Type == UndoRedoType.Element) {
                    // An addition entry holds the element that was added, so that element is
                    // removed wherever it now stands.
                    ink.Children.Remove(undo[^1].UIElement);
                    redo.Add(new UndoRedoContext() {
                        IsRemove = false,
                        Type = UndoRedoType.Element,
                        UIElement = undo[^1].UIElement,
                    });
                    undo.RemoveAt(undo.Count-1);
                }
                else if (undo[^1].Type == UndoRedoType.Stroke) {
                    ink.Strokes.Remove(undo[^1].Stroke);
                    redo.Add(new UndoRedoContext() {
                        IsRemove = false,
                        Type = UndoRedoType.Stroke,
                        Stroke = undo[^1].Stroke,
                    });
                    undo.RemoveAt(undo.Count - 1);
                }
            }
            else {
                if (undo[^1].Type == UndoRedoType.Element) {
                    // A removed element comes back as a clone, and the redo entry points at that
                    // clone on the canvas, so a following redo removes the right object.
                    ink.Children.Add(CloneElement(undo[^1].UIElement));
                    redo.Add(new UndoRedoContext() {
                        IsRemove = true,
                        Type = UndoRedoType.Element,
                        UIElement = ink.Children[ink.Children.Count - 1],
                        Index = ink.Children.Count - 1
                    });
                    undo.RemoveAt(undo.Count - 1);
                }
                else if (undo[^1].Type == UndoRedoType.Stroke) {
                    // Strokes are re-added as the same Stroke object, so a later redo can remove
                    // it by reference.
                    ink.Strokes.Add(undo[^1].Stroke);
                    redo.Add(new UndoRedoContext() {
                        IsRemove = true,
                        Type = UndoRedoType.Stroke,
                        Stroke = undo[^1].Stroke,
                    });
                    undo.RemoveAt(undo.Count - 1);
                }
            }
        }
        
    }
    //Redo button
    private void btnRedo_Click(object sender, RoutedEventArgs e) {
        // Mirrors undo: the last redo entry is applied, its inverse is pushed onto undo, and then
        // it is popped.
        if (redo.Count > 0) {
            if (redo[^1].IsRemove) {
                if (redo[^1].Type == UndoRedoType.Element) {
                    // The element leaving the canvas is stored on undo as a clone, which undo
                    // later adds back.
                    ink.Children.Remove(redo[^1].UIElement);
                    undo.Add(new UndoRedoContext() {
                        IsRemove = false,
                        Type = UndoRedoType.Element,
                        UIElement = CloneElement(redo[^1].UIElement),
                    });
                    redo.RemoveAt(redo.Count-1);
                }
                else if (redo[^1].Type == UndoRedoType.Stroke) {
                    ink.Strokes.Remove(redo[^1].Stroke);
                    undo.Add(new UndoRedoContext() {
                        IsRemove = false,
                        Type = UndoRedoType.Stroke,
                        Stroke = redo[^1].Stroke,
                    });
                    redo.RemoveAt(redo.Count - 1);
                }
            }
            else {
                if (redo[^1].Type == UndoRedoType.Element) {
                    // As in undo, a clone is added, and the undo entry points at the clone that
                    // now stands on the canvas.
                    ink.Children.Add(CloneElement(redo[^1].UIElement));
                    undo.Add(new UndoRedoContext() {
                        IsRemove = true,
                        Type = UndoRedoType.Element,
                        UIElement = ink.Children[ink.Children.Count - 1],
                        Index = ink.Children.Count - 1
                    });
                    redo.RemoveAt(redo.Count - 1);
                }
                else if (redo[^1].Type == UndoRedoType.Stroke) {
                    ink.Strokes.Add(redo[^1].Stroke);
                    undo.Add(new UndoRedoContext() {
                        IsRemove = true,
                        Type = UndoRedoType.Stroke,
                        Stroke = redo[^1].Stroke,
                    });
                    redo.RemoveAt(redo.Count - 1);
                }
            }
        }
    }


    private void ink_StrokeErasing(object sender, InkCanvasStrokeErasingEventArgs e) {
        // An erased stroke becomes a removal entry that holds the original Stroke, so undo adds
        // that same stroke back.
        undo.Add(new UndoRedoContext() {
            IsRemove = false,
            Stroke = e.Stroke,
            Type = UndoRedoType.Stroke
        });
    }
    private void DeleteRedoUndo() {
        // Records every selected element and stroke as a removal entry, storing clones for undo to
        // add back. It removes nothing itself, so it must run while the selection still exists.
        foreach (UIElement element in ink.GetSelectedElements()) {
            undo.Add(new UndoRedoContext() {
                IsRemove = false,
                UIElement = CloneElement(element),
                Type = UndoRedoType.Element
            });
        }
        foreach (Stroke stroke in ink.GetSelectedStrokes()) {
            undo.Add(new UndoRedoContext() {
                IsRemove = false,
                Stroke = stroke.Clone(),
                Type = UndoRedoType.Stroke
            });
        }
    }

    //Button Delete for Image
    private void DeleteElemBtn_Click(object sender, RoutedEventArgs e) {
        // Only records the selection for undo; the button does nothing else here.
        DeleteRedoUndo();
    }

    private void AddRedoUndo(UIElement element) {
        // Index assumes the element was just appended as the last child; undo and redo remove by
        // reference, not by this index.
        undo.Add(new UndoRedoContext() {
            IsRemove = true,
            UIElement = element,
            Type = UndoRedoType.Element,
            Index = ink.Children.Count - 1
        });
    }

    private void AddRedoUndo(Stroke stroke) {
        undo.Add(new UndoRedoContext() {
            IsRemove = true,
            Stroke = stroke,
            Type = UndoRedoType.Stroke
        });
    }

    private void ink_StrokeCollected(object sender, InkCanvasStrokeCollectedEventArgs e) {
        // Each newly drawn stroke becomes an addition entry, so undo removes it.
        AddRedoUndo(e.Stroke);
    }
    
    //Buttons System keydown to confirm Them
    private void ink_PreviewKeyDown(object sender, KeyEventArgs e) {
        // A preview key event arrives before the canvas's own key handling and isn't marked
        // handled, so Delete is recorded while the selection still exists and the key still
        // reaches the canvas.
        if (e.Key == Key.Delete) {
            DeleteRedoUndo();
        }

        // Ctrl+X copies and then records the removal, Ctrl+C only copies, and Ctrl+V pastes the
        // stored element copies.
        if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl)) {
            if (e.Key == Key.X) {
                CopyUIElement();
                DeleteRedoUndo();
            } else if (e.Key == Key.C) {
                CopyUIElement();
            } else if (e.Key == Key.V) {
                PasteUIElement();
            }
        }
    }

    private void btnCut1_Click(object sender, RoutedEventArgs e) {
        CopyUIElement();
        DeleteRedoUndo();
    }

    private void btnCopy1_Click(object sender, RoutedEventArgs e) {
        CopyUIElement();
    }

    //Pastes element into canvas
    private void btnPaste1_Click(object sender, RoutedEventArgs e) {
        // The strokes selected before pasting are captured so the new ones can be told apart.
        var selectedBefore = ink.GetSelectedStrokes();
        PasteUIElement();
        // Strokes that the paste newly selected are also recorded as additions, so undo can
        // remove them; strokes selected before it were not pasted.
        if (ink.GetSelectedStrokes().Count > 0) {
            foreach (Stroke stroke in ink.GetSelectedStrokes()) {
                if (!selectedBefore.Contains(stroke)) AddRedoUndo(stroke);
            }
        }
    }

    private void PasteUIElement() {
        if (copyPasteElem.Count > 0) {
            foreach (UIElement element in copyPasteElem) {
                // Each paste clones the stored copy again, shifts it 10 units right and down from
                // where it was copied, adds it and records it as an addition.
                var clone = CloneElement(element);
                InkCanvas.SetLeft(clone, InkCanvas.GetLeft(clone)+10);
                InkCanvas.SetTop(clone, InkCanvas.GetTop(clone) + 10);
                ink.Children.Add(clone);
                AddRedoUndo(clone);
            }
        }
    }
    private void CopyUIElement() {
        // Both the element list and the system clipboard are cleared, then clones of the selected
        // elements are stored, so later edits to the originals don't change what gets pasted.
        // Strokes are not stored here.
        copyPasteElem.Clear();
        Clipboard.Clear();
        foreach (UIElement element in ink.GetSelectedElements()) {
            copyPasteElem.Add(CloneElement(element));
        }
    }
    #endregion
}
