/*
 * Keeps the drawing page in step with shared state and user input by polling rather than handling
 * events. Timer starts a 10 ms DispatcherTimer whose tick reads Utilities flags, keyboard focus,
 * the ink canvas selection and the undo and redo stacks, then enables, shows or retargets toolbar
 * controls. Each tick also runs Keys, which turns held key combinations into commands and rotates
 * a selected element, and Autosave, which counts ticks down to a periodic save. The mouse wheel
 * handler zooms or grows and shrinks the canvas, never shrinking it past its lowest or rightmost
 * content or below the visible area. Timer must be called to start any of this; the fields
 * allowRecord, allowLeft, allowRight and autosaveCountdown carry state between ticks.
 */
using ColorCode.Compilation.Languages;
using Microsoft.Win32;
using NAudio.Wave;
using PdfSharp.Pdf;
using RaltaRo.Controller;
using System;
using System.IO;
using System.Linq;
using System.Resources;
using System.Text.Json;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Shapes;
using System.Windows.Threading;
using RaltaRo.ListContent;
using Image = System.Windows.Controls.Image;
using ListBox = System.Windows.Controls.ListBox;

namespace RaltaRo
{
    /// <summary>
    /// Interaction logic for EditDrawing.xaml
    /// </summary>
    public partial class EditDrawing : Page
    {
        /// <summary>
        /// Starts the polling timer, which keeps running while this page is current and stops on
        /// the first tick after at least 500 ticks have passed and another page has become current.
        /// </summary>
        private void Timer()
        {
            int ticksLeft=501;
            DispatcherTimer timer=new DispatcherTimer();
            // The tick counts below, such as 100 ticks for a second, assume this interval.
            // DispatcherTimer ticks can arrive later than the interval, so the real periods can be
            // longer.
            timer.Interval = TimeSpan.FromMilliseconds(10);
            timer.Tick += (s, a) =>
            {
                ticksLeft--;

                // A page request is honoured only while this page is shown and the index is in
                // range, and is then used up. Otherwise it is cleared to -1, so a request made
                // while another page is current is dropped, not replayed later.
                if (Utilities.goToPageIndex >= 0 && Utilities.goToPageIndex < Utilities.pages.Count && Utilities.currentPage == this)
                {
                    requestedPageIndex = Utilities.goToPageIndex;
                    ChangePage(requestedPageIndex);
                    Utilities.goToPageIndex = -1;
                }
                else
                {
                    Utilities.goToPageIndex = -1;
                }
                // One-shot flag: the NewStrength element is shown once and the flag is cleared, so
                // it is not set visible again until something raises the flag.
                if (Utilities.newStrength)
                {
                    NewStrength.Visibility = Visibility.Visible;
                    Utilities.newStrength = false;
                }
                // Shortcuts are read only while the application window is active, so keys pressed
                // in other programs are ignored. Because key state is polled, most shortcuts fire
                // again on every tick while their keys stay held; only recording and the +/-
                // rotation are latched until release.
                if (Utilities.ApplicationIsActivated())
                {
                    Keys();
                    // Fires when ticksLeft is 400, 300, 200 and so on, and keeps firing at 0, -100
                    // and below, since a negative multiple of 100 also leaves a remainder of 0.
                    if (ticksLeft % 100 == 0)
                    {
                        SendLinks();
                        SetPad_btn.Content = NoteManagement.GetWorkspaceOfNote(Utilities.currentNotesIndex);
                    }
                }
                // Runs on every tick, even when the window is inactive, so the autosave countdown
                // keeps moving.
                Autosave();
                if (Utilities.currentPage != this && ticksLeft <= 0)
                {
                    timer.Stop();
                }

                // Rotation is offered only for a single selected element that does not have focus
                // and is one of the four types Keys can rotate. A focused element is excluded so
                // that typing "+" or "-" in a RichTextBox does not also turn it.
                if (ink.GetSelectedElements().Count == 1 && !ink.GetSelectedElements()[0].IsFocused)
                {
                    if (ink.GetSelectedElements()[0] is RichTextBox || ink.GetSelectedElements()[0] is Image
                        || ink.GetSelectedElements()[0] is System.Windows.Shapes.Rectangle
                        || ink.GetSelectedElements()[0] is System.Windows.Shapes.Ellipse)
                    {
                        RotateLeft_Btn.IsEnabled = true;
                        RotateRight_Btn.IsEnabled = true;
                        RotateLeft2_Btn.IsEnabled = true;
                        RotateRight2_Btn.IsEnabled = true;
                    }
                    else
                    {
                        RotateLeft_Btn.IsEnabled = false;
                        RotateRight_Btn.IsEnabled = false;
                        RotateLeft2_Btn.IsEnabled = false;
                        RotateRight2_Btn.IsEnabled = false;
                    }
                }
                else
                {
                    RotateLeft_Btn.IsEnabled = false;
                    RotateRight_Btn.IsEnabled = false;
                    RotateLeft2_Btn.IsEnabled = false;
                    RotateRight2_Btn.IsEnabled = false;
                }

                // Clearing is enabled as soon as any stroke or element is selected, since
                // ClearInkCanvasSelection drops both kinds.
                if (ink.GetSelectedElements().Count >= 1 || ink.GetSelectedStrokes().Count >= 1)
                {
                    ClearSelection_Btn.IsEnabled = true;
                    ClearSelection2_Btn.IsEnabled = true;
                }
                else
                {
                    ClearSelection_Btn.IsEnabled = false;
                    ClearSelection2_Btn.IsEnabled = false;
                }

                
                if (ink.GetSelectedElements().Count == 1 && ink.GetSelectedElements()[0] is RichTextBox)
                {
                    Property_Btn.IsEnabled  = true;
                }
                else
                {
                    Property_Btn.IsEnabled = false;
                }


                // While a RichTextBox has keyboard focus and the canvas is in None mode, which is
                // text editing, the rich text toolbar is shown.
                if (Keyboard.FocusedElement is RichTextBox && ink.EditingMode==InkCanvasEditingMode.None)
                {
                    RichText_Grid.Visibility = Visibility.Visible;
                    RTB_Hint.Visibility = Visibility.Visible;

                    RichTextBox focusedElement = Keyboard.FocusedElement as RichTextBox;
                    // RTB_EMNone keeps the last focused box, so the toolbar still has a target
                    // after focus moves to one of its own buttons.
                    RTB_EMNone =focusedElement;

                    // Setting CommandTarget makes the built-in editing, formatting and alignment
                    // commands act on this box. Otherwise they would act on whatever element holds
                    // focus when a button is clicked.
                    Undo_Btn.CommandTarget = focusedElement;
                    Redo_Btn.CommandTarget = focusedElement;

                    Cut_Btn.CommandTarget = focusedElement;
                    Copy_Btn.CommandTarget = focusedElement;
                    Paste_Btn.CommandTarget = focusedElement;

                    Bold_Btn.CommandTarget = focusedElement;
                    Italic_Btn.CommandTarget = focusedElement;
                    Underline_Btn.CommandTarget = focusedElement;

                    Bullets_Btn.CommandTarget = focusedElement;
                    Numbering_Btn.CommandTarget = focusedElement;

                    AL_Btn.CommandTarget = focusedElement;
                    AC_Btn.CommandTarget = focusedElement;
                    AR_Btn.CommandTarget = focusedElement;
                    AJ_Btn.CommandTarget = focusedElement;
                }
                else if(ink.EditingMode!=InkCanvasEditingMode.Select && !(Keyboard.FocusedElement is RichTextBox) && !(Keyboard.FocusedElement is System.Windows.Controls.Button)
                    && !(Keyboard.FocusedElement is System.Windows.Controls.ComboBox) && !(Keyboard.FocusedElement is System.Windows.Controls.ComboBoxItem))
                {
                    // The toolbar is hidden only when focus is on none of a RichTextBox, a Button,
                    // a ComboBox or a ComboBoxItem. This keeps it open while its buttons and
                    // drop-downs are used. In Select mode this branch is skipped, so the toolbar
                    // keeps its current visibility.
                    RichText_Grid.Visibility = Visibility.Collapsed;
                    RTB_Hint.Visibility = Visibility.Collapsed;
                    Property_Btn.IsEnabled = false;
                    // A new, detached RichTextBox replaces the remembered box rather than null.
                    RTB_EMNone = new RichTextBox();

                }
                // For one selected media Grid, the progress slider follows the playback position.
                // The update is skipped while the pointer is over the slider so the timer does not
                // fight a drag. If the Grid has several MediaElement children the last one wins;
                // if it has none, the placeholder created here is read instead.
                if (ink.GetSelectedElements().Count == 1 && ink.GetSelectedElements()[0] is Grid && !MediaProgress.IsMouseOver)
                {
                    MediaElement media = new MediaElement();
                    foreach (UIElement ui in ink.GetSelectedElements())
                    {
                        if(ui is Grid)
                        {
                            foreach (var item in (ui as Grid).Children)
                            {
                                if (item is MediaElement)
                                {
                                    Console.WriteLine("Media");
                                    media = item as MediaElement;
                                }
                            }
                        }

                    }
                    MediaProgress.Value = media.Position.TotalSeconds;

                }

                // Checking both the mute button and the popup keeps the popup open while the
                // pointer moves from the button into the popup.
                if (MediaMute.IsMouseOver || VolumePopUp.IsMouseOver)
                {
                    VolumePopUp.Visibility = Visibility.Visible;
                }
                else
                {
                    VolumePopUp.Visibility = Visibility.Collapsed;
                }

                // The undo and redo buttons follow the sizes of the undo and redo collections on
                // every tick, so no other code has to enable them when those collections change.
                if (undo.Count <= 0)
                {
                    btnUndo.IsEnabled=false;
                }
                else
                {
                    btnUndo.IsEnabled = true;
                }
                if (redo.Count <= 0)
                {
                    btnRedo.IsEnabled = false;
                }
                else
                {
                    btnRedo.IsEnabled = true;
                }
            };
            timer.Start();
        }

        /// <summary>
        /// Called once per tick, so at the 10 ms interval a reset value of 300000 gives a nominal
        /// gap of 3000 seconds (50 minutes) between saves. The test is for exactly 0. The save uses
        /// the page selected in LB_Pages, then saves the shared data, then the colour list.
        /// </summary>
        private void Autosave()
        {
            autosaveCountdown--;
            if (autosaveCountdown == 0)
            {
                autosaveCountdown = 300000;
                SaveInkCanvas(Utilities.pages[LB_Pages.SelectedIndex].File);
                DataHandler.Save();

                DataHandler.SaveColors(colors);
                Console.WriteLine("Autosave Draw");
            }
        }

        /// <summary>
        /// Only the left Ctrl, Shift, Alt and Windows keys are checked. Each combination requires
        /// or excludes Shift explicitly, so for example Ctrl+S and Ctrl+Shift+S are never confused.
        /// </summary>
        private void Keys()
        {
            if (Keyboard.IsKeyDown(Key.LeftCtrl) && !Keyboard.IsKeyDown(Key.LeftShift) && !Keyboard.IsKeyDown(Key.LWin) && !Keyboard.IsKeyDown(Key.LeftAlt) && Keyboard.IsKeyDown(Key.S))
            {
                SaveButton();
            }
            if (Keyboard.IsKeyDown(Key.LeftCtrl) && !Keyboard.IsKeyDown(Key.LeftShift) && !Keyboard.IsKeyDown(Key.LWin) && !Keyboard.IsKeyDown(Key.LeftAlt) && Keyboard.IsKeyDown(Key.W))
            {
                Clear();
            }
            if (Keyboard.IsKeyDown(Key.LeftCtrl) && Keyboard.IsKeyDown(Key.LeftShift) && !Keyboard.IsKeyDown(Key.LWin) && !Keyboard.IsKeyDown(Key.LeftAlt) && Keyboard.IsKeyDown(Key.C))
            {
                OpenConfig();
            }
            if (Keyboard.IsKeyDown(Key.LeftCtrl) && Keyboard.IsKeyDown(Key.LeftShift) && !Keyboard.IsKeyDown(Key.LWin) && !Keyboard.IsKeyDown(Key.LeftAlt) && Keyboard.IsKeyDown(Key.R) && pen_btn.IsChecked==true)
            {
                color_popup.IsOpen = true;
            }
            if (Keyboard.IsKeyDown(Key.LeftCtrl) && Keyboard.IsKeyDown(Key.LeftShift) && !Keyboard.IsKeyDown(Key.LWin) && !Keyboard.IsKeyDown(Key.LeftAlt) && Keyboard.IsKeyDown(Key.G))
            {
                popup1.IsOpen = true;
            }
            if (Keyboard.IsKeyDown(Key.LeftCtrl) && Keyboard.IsKeyDown(Key.LeftShift) && !Keyboard.IsKeyDown(Key.LWin) && !Keyboard.IsKeyDown(Key.LeftAlt) && Keyboard.IsKeyDown(Key.E))
            {
                Export();
            }
            if (Keyboard.IsKeyDown(Key.LeftCtrl) && Keyboard.IsKeyDown(Key.LeftShift) && !Keyboard.IsKeyDown(Key.LWin) && !Keyboard.IsKeyDown(Key.LeftAlt) && Keyboard.IsKeyDown(Key.A))
            {
                AddLink();
            }
            // allowRecord latches the toggle: after one start or stop it is cleared, so holding
            // the keys across many ticks does not flip the recording back and forth.
            if (Keyboard.IsKeyDown(Key.LeftCtrl) && Keyboard.IsKeyDown(Key.LeftShift) && !Keyboard.IsKeyDown(Key.LWin) && !Keyboard.IsKeyDown(Key.LeftAlt) && Keyboard.IsKeyDown(Key.R) && allowRecord)
            {
                if (Recorder_Btn.IsChecked == false)
                {
                    Recorder_Btn.IsChecked = true;
                    StartRecording();
                }
                else
                {
                    Recorder_Btn.IsChecked = false;
                    StopRecording();
                }
                allowRecord= false;
            }
            // The latch is re-armed only once Ctrl, Shift and R are all released, so each new
            // press toggles recording once.
            if (Keyboard.IsKeyUp(Key.LeftCtrl) && Keyboard.IsKeyUp(Key.LeftShift) && !Keyboard.IsKeyDown(Key.LWin) && !Keyboard.IsKeyDown(Key.LeftAlt) && Keyboard.IsKeyUp(Key.R) && !allowRecord)
            {
                allowRecord = true;
            }

            // Ctrl plus 1 to 5, on the top row or the numpad, picks the select, pen, erase, stroke
            // erase or view tool. These are ignored while the tab menu is open, so those keys can
            // be used there.
            if (!Utilities.isTabMenuOpen && Keyboard.IsKeyDown(Key.LeftCtrl) && !Keyboard.IsKeyDown(Key.LeftShift) && !Keyboard.IsKeyDown(Key.LWin) && !Keyboard.IsKeyDown(Key.LeftAlt))
            {
                if (Keyboard.IsKeyDown(Key.D1) || Keyboard.IsKeyDown(Key.NumPad1)) { Select(); }
            }
            if (!Utilities.isTabMenuOpen && Keyboard.IsKeyDown(Key.LeftCtrl) && !Keyboard.IsKeyDown(Key.LeftShift) && !Keyboard.IsKeyDown(Key.LWin) && !Keyboard.IsKeyDown(Key.LeftAlt))
            {
                if (Keyboard.IsKeyDown(Key.D2) || Keyboard.IsKeyDown(Key.NumPad2)) { Pen(); }
            }
            if (!Utilities.isTabMenuOpen && Keyboard.IsKeyDown(Key.LeftCtrl) && !Keyboard.IsKeyDown(Key.LeftShift) && !Keyboard.IsKeyDown(Key.LWin) && !Keyboard.IsKeyDown(Key.LeftAlt))
            {
                if (Keyboard.IsKeyDown(Key.D3) || Keyboard.IsKeyDown(Key.NumPad3)) { Erase(); }
            }
            if (!Utilities.isTabMenuOpen && Keyboard.IsKeyDown(Key.LeftCtrl) && !Keyboard.IsKeyDown(Key.LeftShift) && !Keyboard.IsKeyDown(Key.LWin) && !Keyboard.IsKeyDown(Key.LeftAlt))
            {
                if (Keyboard.IsKeyDown(Key.D4) || Keyboard.IsKeyDown(Key.NumPad4)) { StrokeErase(); }
            }
            if (!Utilities.isTabMenuOpen && Keyboard.IsKeyDown(Key.LeftCtrl) && !Keyboard.IsKeyDown(Key.LeftShift) && !Keyboard.IsKeyDown(Key.LWin) && !Keyboard.IsKeyDown(Key.LeftAlt))
            {
                if (Keyboard.IsKeyDown(Key.D5) || Keyboard.IsKeyDown(Key.NumPad5)) { View(); }
            }
            // Pressing "+" adds 5 degrees and "-" subtracts 5. allowRight and allowLeft stop a
            // held key from turning the element again until it is released. On ticks with no new
            // press, direction stays 0 and the transform is rebuilt at the same angle.
            if (ink.GetSelectedElements().Count == 1 && !ink.GetSelectedElements()[0].IsFocused)
            {
                int direction = 0;
                if (Keyboard.IsKeyDown(Key.OemPlus) && allowRight)
                {
                    direction = 5;
                    allowRight = false;
                }
                else if (Keyboard.IsKeyDown(Key.OemMinus) && allowLeft)
                {
                    direction = -5;
                    allowLeft = false;
                }
                if (Keyboard.IsKeyUp(Key.OemPlus) && !allowRight)
                {
                    allowRight = true;
                }
                else if (Keyboard.IsKeyUp(Key.OemMinus) && !allowLeft)
                {
                    allowLeft = true;
                }

                if (ink.GetSelectedElements()[0] is RichTextBox)
                {
                    RichTextBox rich = ink.GetSelectedElements()[0] as RichTextBox;
                    if (rich != null)
                    {
                        double LastRotation = 0;
                        // Any RenderTransform that is not a RotateTransform counts as 0 degrees
                        // and is replaced. For example, a 200 by 100 box at 30 degrees becomes 35
                        // degrees about (100, 50) after "+".
                        var existingTransform = rich.RenderTransform as RotateTransform;

                        if (existingTransform != null)
                        {
                            LastRotation = existingTransform.Angle;
                        }
                        rich.RenderTransform = new RotateTransform(LastRotation + (direction), rich.Width / 2.0, rich.Height / 2.0);
                    }
                }
                else if (ink.GetSelectedElements()[0] is Image)
                {
                    Image img = ink.GetSelectedElements()[0] as Image;
                    if (img != null)
                    {
                        double LastRotation = 0;
                        var existingTransform = img.RenderTransform as RotateTransform;

                        if (existingTransform != null)
                        {
                            LastRotation = existingTransform.Angle;
                        }
                        // Same steps as for the RichTextBox: the angle is read from an existing
                        // RotateTransform or taken as 0, then the transform is rebuilt around half
                        // the set Width and Height.
                        img.RenderTransform = new RotateTransform(LastRotation + (direction), img.Width / 2.0, img.Height / 2.0);
                    }
                }
                else if (ink.GetSelectedElements()[0] is System.Windows.Shapes.Rectangle)
                {
                    System.Windows.Shapes.Rectangle rect = ink.GetSelectedElements()[0] as System.Windows.Shapes.Rectangle;
                    if (rect != null)
                    {
                        double LastRotation = 0;
                        var existingTransform = rect.RenderTransform as RotateTransform;

                        if (existingTransform != null)
                        {
                            LastRotation = existingTransform.Angle;
                        }
                        // Rectangles rotate in the same way, about half their set Width and
                        // Height.
                        rect.RenderTransform = new RotateTransform(LastRotation + (direction), rect.Width / 2.0, rect.Height / 2.0);
                    }
                }
                else if (ink.GetSelectedElements()[0] is System.Windows.Shapes.Ellipse)
                {
                    System.Windows.Shapes.Ellipse ellip = ink.GetSelectedElements()[0] as System.Windows.Shapes.Ellipse;
                    if (ellip != null)
                    {
                        double LastRotation = 0;
                        var existingTransform = ellip.RenderTransform as RotateTransform;

                        if (existingTransform != null)
                        {
                            LastRotation = existingTransform.Angle;
                        }
                        // Ellipses rotate in the same way. Elements of any other type are left
                        // unchanged even when "+" or "-" is pressed.
                        ellip.RenderTransform = new RotateTransform(LastRotation + (direction), ellip.Width / 2.0, ellip.Height / 2.0);
                    }
                }
            }

        }

        /// <summary>
        /// Returns the size: X is Width and Y is Height. These are the set Width
        /// and Height, not the rendered size. Types not listed give (0, 0), so they count only by
        /// their position.
        /// </summary>
        private Point GetUIElementSize(UIElement ui)
        {
            if(ui is RichTextBox)
            {
                RichTextBox rbox = ui as RichTextBox;
                return new Point(rbox.Width, rbox.Height);
            }
            else if(ui is Grid)
            {
                Grid grid = ui as Grid;
                return new Point(grid.Width, grid.Height);
            }
            else if (ui is Ellipse)
            {
                Ellipse ellip = ui as Ellipse;
                return new Point(ellip.Width, ellip.Height);
            }
            else if (ui is System.Windows.Shapes.Rectangle)
            {
                System.Windows.Shapes.Rectangle rect = ui as System.Windows.Shapes.Rectangle;
                return new Point(rect.Width, rect.Height);
            }
            else if (ui is System.Windows.Shapes.Line)
            {
                System.Windows.Shapes.Line line = ui as System.Windows.Shapes.Line;
                return new Point(line.Width, line.Height);
            }
            else if (ui is System.Windows.Controls.Image)
            {
                Image img = ui as Image;
                return new Point(img.Width, img.Height);
            }
            return new Point(0, 0);
        }

        /// <summary>
        /// With Ctrl, the wheel moves the zoom slider by 0.1 per notch. With no modifier, it
        /// changes the canvas height by 10. With Shift, it changes the width by 10. Wheel up
        /// shrinks and wheel down grows. Any other combination of modifiers does nothing.
        /// </summary>
        private void ink_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (Keyboard.IsKeyDown(Key.LeftCtrl) && !Keyboard.IsKeyDown(Key.LeftShift) && !Keyboard.IsKeyDown(Key.LWin) && !Keyboard.IsKeyDown(Key.LeftAlt))
            {
                if (e.Delta > 0)
                {
                    S_Zoom.Value += 0.1;
                }
                else
                {
                    S_Zoom.Value -= 0.1;
                }
            }
            else if (!Keyboard.IsKeyDown(Key.LeftCtrl) && !Keyboard.IsKeyDown(Key.LeftShift) && !Keyboard.IsKeyDown(Key.LWin) && !Keyboard.IsKeyDown(Key.LeftAlt))
            {
                if(e.Delta > 0)
                {
                    // Finds the lowest content edge, which is the larger of the lowest element
                    // bottom and the lowest stroke point.
                    var elements = ink.Children;
                    var strokes = ink.Strokes;
                    Point elementsMax = new Point(0, 0), strokeMax = new Point(0, 0);
                    Point max = new Point(0, 0);
                    foreach (UIElement ui in elements)
                    {
                        // An element's bottom is its InkCanvas top plus its set Height from
                        // GetUIElementSize. Types that size does not list count as height 0.
                        if (elementsMax.Y < InkCanvas.GetTop(ui) + GetUIElementSize(ui).Y) elementsMax.Y = InkCanvas.GetTop(ui) + GetUIElementSize(ui).Y;
                    }
                    foreach (Stroke stroke in strokes)
                    {
                        Point currentStrokeMax = new Point(0, 0);
                        foreach (StylusPoint stp in stroke.StylusPoints)
                        {
                            // Only stylus point positions are compared, so stroke thickness is not
                            // counted in the lowest edge.
                            if (currentStrokeMax.Y < stp.Y) currentStrokeMax = (Point)stp;
                        }
                        if (strokeMax.Y < currentStrokeMax.Y) strokeMax.Y = currentStrokeMax.Y;
                    }
                    if (elementsMax.Y > strokeMax.Y) max.Y = elementsMax.Y;
                    else max.Y = strokeMax.Y;

                    // Shrinks only if the new height still covers the content and the visible
                    // CanvasArea. Example: content bottom 480, area 400, height 500 gives 490,
                    // then 480; at 480 the next step would give 470, which is below 480, so the
                    // height stops there.
                    if (ink.Height - 10 >= max.Y && ink.Height - 10 >= CanvasArea.ActualHeight) ink.Height -= 10;
                }
                else
                {
                    // Growing has no check, so each notch adds 10 without limit.
                    ink.Height += 10;
                }
                Console.WriteLine("TestHeight " + ink.Height);
            }
            else if (!Keyboard.IsKeyDown(Key.LeftCtrl) && Keyboard.IsKeyDown(Key.LeftShift) && !Keyboard.IsKeyDown(Key.LWin) && !Keyboard.IsKeyDown(Key.LeftAlt))
            {
                Console.WriteLine("TestWidth " + ink.Width);
                if (e.Delta > 0)
                { 
                    // Same search as for height, along X: elements count by InkCanvas left plus
                    // set Width, strokes by their rightmost stylus point.
                    var elements = ink.Children;
                    var strokes = ink.Strokes;
                    Point elementsMax = new Point(0, 0), strokeMax=new Point(0,0);
                    Point max=new Point(0,0);
                    foreach (UIElement ui in elements)
                    {
                        if (elementsMax.X < InkCanvas.GetLeft(ui) + GetUIElementSize(ui).X) elementsMax.X = InkCanvas.GetLeft(ui) + GetUIElementSize(ui).X;
                    }
                    foreach(Stroke stroke in strokes)
                    {
                        Point currentStrokeMax = new Point(0, 0);
                        foreach(StylusPoint stp in stroke.StylusPoints)
                        {
                            if (currentStrokeMax.X < stp.X) currentStrokeMax = (Point)stp;
                        }
                        if (strokeMax.X < currentStrokeMax.X) strokeMax.X = currentStrokeMax.X;
                    }
                    if (elementsMax.X > strokeMax.X) max.X = elementsMax.X;
                    else max.X = strokeMax.X;

                    // Shrinks the width only while the new width still covers the rightmost
                    // content and the visible area's width.
                    if (ink.Width-10>=max.X && ink.Width - 10 >= CanvasArea.ActualWidth) ink.Width -= 10;
                }
                else
                {
                    ink.Width += 10;
                    // After widening, the view scrolls to the right edge so the newly added space
                    // is in view.
                    SV_1.ScrollToRightEnd();
                }
            }
        }

        private void ClearSelection_Btn_Click(object sender, RoutedEventArgs e)
        {
            ClearInkCanvasSelection();
        }

        private void ClearInkCanvasSelection()
        {
            // Passing null for both the strokes and the elements leaves nothing selected, which
            // clears strokes and elements together.
            ink.Select(null, null);
        }
    }
}
