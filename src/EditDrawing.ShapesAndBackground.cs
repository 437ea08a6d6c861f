/*
 * Drives the colour, shape, text-format and background tools of a drawing page built on an
 * InkCanvas. Colour sliders and text boxes mirror each other, and each change refreshes a live
 * preview. A shape is drawn in three steps: a shape button saves the ink editing mode and switches
 * it to None, mouse-down creates and places the shape, mouse-move sizes it, and mouse-up restores
 * the saved mode. Background settings live in backgroundMode and bgColor: the selection handlers
 * store them in the selected page's config through WriteConfig, SetBackground redraws from them,
 * and ReadConfig loads them back. SendLinks rebuilds the shared link list from the link buttons on
 * the canvas.
 */
using Microsoft.Win32;
using RaltaRo.ListContent;
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using RaltaRo.Controller;

namespace RaltaRo
{
    public partial class EditDrawing : Page
    {
        #region Color Functions

        /// <summary>
        /// Rounds the green slider to a whole number and writes it into box_G, which raises
        /// box_G_TextChanged and sets the slider back to that integer: for example, 12.6 shows as
        /// "13" and the slider moves to 13. Errors are only logged.
        /// </summary>
        private void slider_G_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            try
            {
                box_G.Text = Math.Round(slider_G.Value).ToString();
                UpdateLiveColorPreview();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        private void box_G_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // int.Parse throws on empty or non-numeric text, such as a box the user has just
                // cleared; the catch logs it and leaves the slider where it was. Values above 255
                // are clamped, so "300" becomes "255". A negative number passes this test and goes
                // to the slider as it is.
                if (int.Parse(box_G.Text) <= 255)
                {
                    slider_G.Value = int.Parse(box_G.Text);
                }
                else
                {
                    // Rewriting the text raises this handler again, this time with "255", which
                    // then takes the first branch.
                    box_G.Text = "255";
                    slider_G.Value = int.Parse(box_G.Text);
                }
                UpdateLiveColorPreview();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Same pairing as the green channel: it rounds the blue slider into box_B, whose handler
        /// feeds the integer back to the slider.
        /// </summary>
        private void slider_B_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            try
            {
                box_B.Text = Math.Round(slider_B.Value).ToString();
                UpdateLiveColorPreview();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        private void box_B_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Same rules as green: unparsable text is logged and ignored, and anything over
                // 255 is rewritten to "255".
                if (int.Parse(box_B.Text) <= 255)
                {
                    slider_B.Value = int.Parse(box_B.Text);
                }
                else
                {
                    box_B.Text = "255";
                    slider_B.Value = int.Parse(box_B.Text);
                }
                UpdateLiveColorPreview();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Same pairing for the alpha channel, so transparency is edited as 0–255 like the colour
        /// channels.
        /// </summary>
        private void slider_A_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            try
            {
                box_A.Text = Math.Round(slider_A.Value).ToString();
                UpdateLiveColorPreview();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        private void box_A_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Same clamping as the other channels; alpha 255 is fully opaque.
                if (int.Parse(box_A.Text) <= 255)
                {
                    slider_A.Value = int.Parse(box_A.Text);
                }
                else
                {
                    box_A.Text = "255";
                    slider_A.Value = int.Parse(box_A.Text);
                }
                UpdateLiveColorPreview();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Never removes the last colour, so the list keeps at least one entry. The selected entry
        /// is removed, and each ItemsSource is cleared and reassigned so the list box and both
        /// shape combo boxes read the shortened list again. Afterwards the last remaining colour is
        /// selected.
        /// </summary>
        private void DeleteMI_Click(object sender, RoutedEventArgs e)
        {
            if (colors.Count > 1)
            {
                colors.RemoveAt(LB_Colors.SelectedIndex);
                LB_Colors.ItemsSource = null;
                LB_Colors.ItemsSource = colors;
                CB_ShapeBorder.ItemsSource = null;
                CB_ShapeBorder.ItemsSource = colors;
                CB_ShapeFill.ItemsSource = null;
                CB_ShapeFill.ItemsSource = colors;
                LB_Colors.SelectedIndex = colors.Count - 1;
            }
        }

        /// <summary>
        /// Parses the hex text with ColorConverter. For example, "#80FF0000" gives A=128, R=255,
        /// G=0, B=0. Incomplete text typed along the way throws and is only logged, so the sliders
        /// keep their values until the text parses. Setting the sliders runs their handlers, which
        /// update the boxes and the preview.
        /// </summary>
        private void TB_Hex_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                Color color = (Color)ColorConverter.ConvertFromString(TB_Hex.Text);
                slider_A.Value = color.A;
                slider_B.Value = color.B;
                slider_G.Value = color.G;
                slider_R.Value = color.R;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        #endregion

        private void SZoom_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The cast truncates rather than rounds: 1.25 shows "125%", and 0.999 shows "99%".
            TB_zoom.Text = ((int)(S_Zoom.Value * 100)).ToString() + "%";
        }

        #region Shapes

        private void Shapes_Btn_Click(object sender, RoutedEventArgs e)
        {
            // Opens the popup that holds the shape buttons.
            popup1.IsOpen = true;
        }

        private void Rectangle_Btn_Click(object sender, RoutedEventArgs e)
        {
            popup1.IsOpen = false;
            shapeType = "Rectangle";
            // The current editing mode is kept so mouse-up can restore it; a shape button clicked
            // before the shape is drawn keeps the mode saved first. Setting None stops inking, so
            // the mouse handlers can draw the shape.
            savedEditingMode = allowShapes && ink.EditingMode == InkCanvasEditingMode.None ? savedEditingMode : ink.EditingMode;
            ink.EditingMode = InkCanvasEditingMode.None;
            // Arms the next mouse-down to start a shape; Canvas_MouseUp clears this flag, so each
            // shape needs its own button click.
            allowShapes = true;

        }

        private void Ellipse_Btn_Click(object sender, RoutedEventArgs e)
        {
            popup1.IsOpen = false;
            shapeType = "Ellipse";
            // Same saving rule as the rectangle button: a mode already saved while a shape is
            // armed is kept.
            savedEditingMode = allowShapes && ink.EditingMode == InkCanvasEditingMode.None ? savedEditingMode : ink.EditingMode;
            ink.EditingMode = InkCanvasEditingMode.None;
            allowShapes = true;

        }

        private void Line_Btn_Click(object sender, RoutedEventArgs e)
        {
            popup1.IsOpen = false;
            shapeType = "Line";
            // Same as the other shape buttons; the mode is saved once and the shape type switches
            // to Line.
            savedEditingMode = allowShapes && ink.EditingMode == InkCanvasEditingMode.None ? savedEditingMode : ink.EditingMode;
            ink.EditingMode = InkCanvasEditingMode.None;
            allowShapes = true;
        }

        private void Canvas_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // A shape starts only when the left button is down, inking is off, a shape type is set
            // and a shape button has armed drawing. startPoint is what Canvas_MouseMove measures
            // the drag from.
            if (e.LeftButton == MouseButtonState.Pressed && ink.EditingMode == InkCanvasEditingMode.None && shapeType != "" && allowShapes == true)
            {
                isDragging = true;
                startPoint = e.GetPosition(ink);


                Point pressPoint = e.GetPosition(ink);
                Console.WriteLine($@"X: {pressPoint.X}, Y: {pressPoint.Y}");

                Color fillColor;
                Color borderColor;
                try
                {
                    // Colours come from the two shape combo boxes. If either has no selection, its
                    // index is -1 and the lookup throws, so both fall back to a black border with
                    // a transparent fill.
                    borderColor = colors[CB_ShapeBorder.SelectedIndex].Color;
                    fillColor = colors[CB_ShapeFill.SelectedIndex].Color;
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                    borderColor = Colors.Black;
                    fillColor = Colors.Transparent;
                }


                if (shapeType == "Rectangle")
                {
                    // The new rectangle has no size yet; Canvas_MouseMove gives it a width and
                    // height as the mouse moves.
                    shape = new Rectangle
                    {
                        Stroke = new SolidColorBrush(borderColor),
                        StrokeThickness = Math.Min(da.Height, da.Width),
                        Fill = new SolidColorBrush(fillColor)
                    };

                }
                else if (shapeType == "Ellipse")
                {

                    shape = new Ellipse
                    {
                        Stroke = new SolidColorBrush(borderColor),
                        StrokeThickness = Math.Min(da.Height, da.Width),
                        Fill = new SolidColorBrush(fillColor)
                    };

                }
                else if (shapeType == "Line")
                {

                    // The line starts at zero length. Its coordinates are relative to its own
                    // left/top, which are set to the press point below.
                    shape = new Line
                    {
                        Stroke = new SolidColorBrush(borderColor),
                        StrokeThickness = Math.Min(da.Height, da.Width),
                        X1 = 0,
                        Y1 = 0,
                        X2 = 0,
                        Y2 = 0
                    };

                }


                if (shapeType == "Line")
                {
                    // The shape is added to the canvas at the press point at once, so it stays
                    // there even if the mouse never moves.
                    ink.Children.Add(shape);
                    InkCanvas.SetLeft(shape, pressPoint.X);
                    InkCanvas.SetTop(shape, pressPoint.Y);
                }
                else
                {
                    ink.Children.Add(shape);
                    InkCanvas.SetLeft(shape, pressPoint.X);
                    InkCanvas.SetTop(shape, pressPoint.Y);
                    Console.WriteLine($@"X: {pressPoint.X}, Y: {pressPoint.Y}");
                }





            }
        }

        private void Canvas_MouseMove(object sender, MouseEventArgs e)
        {
            // Runs only while a drag is in progress and inking is still off. The field shape is
            // the object made in Canvas_MouseDown, so the Line cast holds only when shapeType was
            // "Line" at press time.
            if (isDragging && ink.EditingMode == InkCanvasEditingMode.None)
            {
                Point currentPoint = e.GetPosition(ink);
                // The box spans both points whatever the drag direction. For example, start
                // (100,50) and current (40,80) give width 60, height 30, left 40 and top 50, so
                // dragging up or left still draws.
                double width = Math.Abs(currentPoint.X - startPoint.X);
                double height = Math.Abs(currentPoint.Y - startPoint.Y);
                double x = Math.Min(startPoint.X, currentPoint.X);
                double y = Math.Min(startPoint.Y, currentPoint.Y);
                if (shapeType == "Line")
                {
                    ((Line)shape).X2 = currentPoint.X - startPoint.X;
                    ((Line)shape).Y2 = currentPoint.Y - startPoint.Y;


                }
                else
                {
                    shape.Width = width;
                    shape.Height = height;
                    InkCanvas.SetLeft(shape, x);
                    InkCanvas.SetTop(shape, y);
                }


            }
        }

        private void Canvas_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Finishes the shape and gives back the editing mode saved by the shape button. This
            // happens only if the mode is still None, so a mode changed during the drag is not
            // overwritten.
            if (e.LeftButton == MouseButtonState.Released && ink.EditingMode == InkCanvasEditingMode.None && allowShapes == true)
            {
                isDragging = false;
                allowShapes = false;
                ink.EditingMode = savedEditingMode;
            }
        }

        #endregion

        #region Main Functions

        private void Clear_Btn_Click(object sender, RoutedEventArgs e)
        {
            Clear();
        }

        private void Clear()
        {
            // Asks for confirmation through TellBox; only a true result clears. Both collections
            // are emptied: Children holds shapes and other placed elements, and Strokes holds the
            // ink.
            if (new TellBox("Do you want to clear the canvas?", "Clear Canvas", Visibility.Visible, 0).ShowDialog() == true)
            {
                ink.Children.Clear();
                ink.Strokes.Clear();
            }
        }

        private void Clear_Btn_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Clears the same two collections at once, without the confirmation dialog.
            ink.Children.Clear();
            ink.Strokes.Clear();
        }

        private void RTB_ct_SelectionChanged(object sender, RoutedEventArgs e)
        {
            RichTextBox richTextBox = sender as RichTextBox;
            if (richTextBox != null)
            {
                // Relies on a fixed context-menu layout. Item 0 is a StackPanel whose first child
                // StackPanel holds the font-family and font-size combo boxes; item 1 is a
                // StackPanel whose first three children are the bold, italic and underline
                // toggles.
                StackPanel fontPanel = ((richTextBox.ContextMenu.Items[0] as StackPanel)).Children[0] as StackPanel;
                StackPanel stylePanel = richTextBox.ContextMenu.Items[1] as StackPanel;
                ComboBox fontFamilyCombo = ((fontPanel).Children[0] as ComboBox);
                ComboBox fontSizeCombo = ((fontPanel).Children[1] as ComboBox);
                ToggleButton boldToggle = ((stylePanel).Children[0] as ToggleButton);
                ToggleButton italicToggle = ((stylePanel).Children[1] as ToggleButton);
                ToggleButton underlineToggle = ((stylePanel).Children[2] as ToggleButton);
                object value;

                //BOLD TOGGLE
                value = richTextBox.Selection.GetPropertyValue(TextElement.FontWeightProperty);
                // GetPropertyValue returns UnsetValue when the selection mixes values, so a partly
                // bold selection shows both bold toggles unchecked.
                boldToggle.IsChecked = (value != DependencyProperty.UnsetValue) && (value.Equals(FontWeights.Bold));
                Bold_Btn.IsChecked = (value != DependencyProperty.UnsetValue) && (value.Equals(FontWeights.Bold));

                //ITALIC TOGGLE
                value = richTextBox.Selection.GetPropertyValue(TextElement.FontStyleProperty);
                italicToggle.IsChecked = (value != DependencyProperty.UnsetValue) && (value.Equals(FontStyles.Italic));
                Italic_Btn.IsChecked = (value != DependencyProperty.UnsetValue) && (value.Equals(FontStyles.Italic));

                //UNDERLINE TOGGLE
                value = richTextBox.Selection.GetPropertyValue(Inline.TextDecorationsProperty);
                underlineToggle.IsChecked = (value != DependencyProperty.UnsetValue) && (value.Equals(TextDecorations.Underline));
                Underline_Btn.IsChecked = (value != DependencyProperty.UnsetValue) && (value.Equals(TextDecorations.Underline));

                value = richTextBox.Selection.GetPropertyValue(TextElement.FontFamilyProperty);
                // Both the context-menu combo boxes and the toolbar combo boxes receive the
                // selection's font family and size, so the two sets of controls match.
                fontFamilyCombo.SelectedItem = value;
                cmbFontFamilyIg.SelectedItem = value;
                value = richTextBox.Selection.GetPropertyValue(TextElement.FontSizeProperty);
                fontSizeCombo.Text = value.ToString();
                cmbFontSizeIg.Text = value.ToString();

            }


        }

        private void cmbFontFamily_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cmb = sender as ComboBox;
            if (cmb.SelectedItem != null)
            {
                // Starts with a new, unattached RichTextBox, so if no rich text box is selected on
                // the canvas the font is applied to that throwaway box and nothing visible
                // changes.
                RichTextBox rt = new RichTextBox();

                foreach (UIElement element in ink.GetSelectedElements())
                {
                    if (element is RichTextBox)
                    {
                        // Stops at the first selected rich text box in selection order.
                        rt = element as RichTextBox;
                        break;
                    }

                }
                rt.Selection.ApplyPropertyValue(TextElement.FontFamilyProperty, cmb.SelectedItem);
                Console.WriteLine("Output1");
            }
        }

        private void cmbFontSize_TextChanged(object sender, TextChangedEventArgs e)
        {
            ComboBox cmb = sender as ComboBox;
            try
            {
                RichTextBox rt = new RichTextBox();

                // Unlike the font-family handler there is no break, so the last selected rich text
                // box receives the size.
                foreach (UIElement element in ink.GetSelectedElements())
                {
                    if (element is RichTextBox)
                    {
                        rt = element as RichTextBox;
                    }
                }
                // Passes the combo text as the size; text the selection cannot accept as a font
                // size throws and is only logged.
                rt.Selection.ApplyPropertyValue(TextElement.FontSizeProperty, cmb.Text);
                Console.WriteLine("Output2");
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        private void cmbFontFamilyMI_Loaded(object sender, RoutedEventArgs e)
        {
            (sender as ComboBox).ItemsSource = Fonts.SystemFontFamilies.OrderBy(f => f.Source);
        }

        private void cmbFontSizeMI_Loaded(object sender, RoutedEventArgs e)
        {
            (sender as ComboBox).ItemsSource = Size;
        }

        private void cBackground_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The grid and ruled lines are laid out from ActualWidth and ActualHeight, so the
            // background is rebuilt whenever the canvas is resized.
            SetBackground();
            Console.WriteLine("Test SizeChanged");
        }

        private void SetBackground()
        {
            if (cBackground != null)
            {
                // Each call rebuilds from scratch: old lines are removed, the background returns
                // to white and the image path is blanked before the colour and mode are reapplied.
                cBackground.Children.Clear();
                cBackground.Background = Brushes.White;
                TB_ImagePath.Text = "";

                Brush lineColor = Brushes.DarkGray;

                if (!string.IsNullOrEmpty(bgColor))
                {
                    Color color;
                    color = (Color)ColorConverter.ConvertFromString(bgColor);
                    cBackground.Background = new SolidColorBrush(color);

                    // A channel sum below 383, about half of the 765 maximum, counts as a dark
                    // background and gets lighter grey lines. For example, #303030 sums to 144 and
                    // gets lines of grey 185; white sums to 765 and keeps DarkGray.
                    if (color.R + color.G + color.B < 383)
                    {
                        lineColor = new SolidColorBrush(Color.FromRgb(185, 185, 185));
                    }

                    for (int i = 0; i < colors.Count; i++)
                    {
                        // Selects the matching entry in the background-colour combo; the
                        // comparison includes alpha, so a colour differing only in transparency is
                        // not matched.
                        if (colors[i].Color == color)
                        {
                            CB_BGColor.SelectedIndex = i;
                            break;
                        }
                    }
                }
                if (this.backgroundMode == "0")
                {
                    CB_Background.SelectedIndex = 0;
                }
                else if (this.backgroundMode == "1")
                {
                    // Grid mode draws a line every 20 pixels starting at 20, so none lies on the
                    // edge. A 100-pixel-high canvas gets horizontal lines at 20, 40, 60 and 80,
                    // followed by vertical lines drawn the same way across the width.
                    for (int i = 20; i < cBackground.ActualHeight; i += 20)
                    {
                        Line l = new Line();
                        l.X1 = 0;
                        l.X2 = cBackground.ActualWidth;
                        l.Stroke = lineColor;
                        l.StrokeThickness = 2;
                        cBackground.Children.Add(l);
                        Canvas.SetTop(l, i);
                        Console.WriteLine("vertical " + i);
                    }

                    for (int i = 20; i < cBackground.ActualWidth; i += 20)
                    {
                        Line l = new Line();
                        l.Y1 = 0;
                        l.Y2 = cBackground.ActualHeight;
                        l.Stroke = lineColor;
                        l.StrokeThickness = 2;
                        cBackground.Children.Add(l);
                        Canvas.SetLeft(l, i);
                        Console.WriteLine("horizontal " + i);
                    }
                    CB_Background.SelectedIndex = 1;
                }
                else if (this.backgroundMode == "2")
                {
                    // Ruled mode draws horizontal lines every 50 pixels, inset 20 pixels from each
                    // side.
                    for (int i = 50; i < cBackground.ActualHeight; i += 50)
                    {
                        Line l = new Line();
                        l.X1 = 20;
                        l.X2 = cBackground.ActualWidth - 20;
                        l.Stroke = lineColor;
                        l.StrokeThickness = 2;
                        cBackground.Children.Add(l);
                        Canvas.SetTop(l, i);
                        Console.WriteLine("vertical " + i);
                    }
                    CB_Background.SelectedIndex = 2;
                }
                else
                {
                    // Any other value of two or more characters is treated as an image path or URI
                    // and stretched to fill, centred, over the canvas. If loading fails the error
                    // is logged and the plain colour from above stays.
                    if (this.backgroundMode.Length >= 2)
                    {
                        try
                        {
                            ImageBrush bg = new ImageBrush(new BitmapImage(new Uri(this.backgroundMode, UriKind.RelativeOrAbsolute)));
                            bg.Stretch = Stretch.UniformToFill;
                            bg.AlignmentX = AlignmentX.Center;
                            bg.AlignmentY = AlignmentY.Center;
                            cBackground.Background = bg;
                            CB_Background.SelectedIndex = 3;
                            TB_ImagePath.Text = this.backgroundMode;
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex.Message);
                        }
                    }
                }
            }


        }

        #endregion

        #region config
        private void WriteConfig()
        {
            try
            {
                // Stores both settings in the config of the page selected in LB_Pages, then saves
                // every page to noteFolderPath. With no page selected the index is -1, the lookup
                // throws, and nothing is saved.
                Utilities.pages[LB_Pages.SelectedIndex].Config.BackgroundMode = this.backgroundMode;
                Utilities.pages[LB_Pages.SelectedIndex].Config.BgColor = this.bgColor;

                PageController.SavePages(Utilities.pages, this.noteFolderPath);

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        private void ReadConfig()
        {
            try
            {             
                // Loads the selected page's settings and redraws. If the lookup throws,
                // SetBackground is skipped and the old background remains.
                this.backgroundMode = Utilities.pages[LB_Pages.SelectedIndex].Config.BackgroundMode;     
                this.bgColor = Utilities.pages[LB_Pages.SelectedIndex].Config.BgColor;

                SetBackground();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        private void Config_Btn_Click(object sender, RoutedEventArgs e)
        {
            OpenConfig();
        }

        private void OpenConfig()
        {
            // Opens the settings panel only when it is collapsed, judged by a width of zero. It
            // rebinds the colour list so recent additions and deletions appear, then plays the
            // MenuT300 storyboard.
            if (ConfigPopUp.ActualWidth <= 0)
            {
                CB_BGColor.ItemsSource = null;
                CB_BGColor.ItemsSource = colors;
                (this.FindResource("MenuT300") as BeginStoryboard).Storyboard.Begin();
            }
        }

        private void CB_Background_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Choices 0–2 map directly to the mode strings "0", "1" and "2", each saved and then
            // redrawn. Choice 3 only shows the image controls; the mode changes to an image path
            // once a file is picked in BrowseImage_Btn_Click.
            if (CB_Background.SelectedIndex == 0)
            {
                this.backgroundMode = "0";
                WriteConfig();
                SetBackground();
                SP_Image.Visibility = Visibility.Collapsed;
            }
            else if (CB_Background.SelectedIndex == 1)
            {
                this.backgroundMode = "1";
                WriteConfig();
                SetBackground();
                SP_Image.Visibility = Visibility.Collapsed;
            }
            else if (CB_Background.SelectedIndex == 2)
            {
                this.backgroundMode = "2";
                WriteConfig();
                SetBackground();
                SP_Image.Visibility = Visibility.Collapsed;
            }
            else if (CB_Background.SelectedIndex == 3)
            {
                SP_Image.Visibility = Visibility.Visible;
            }
        }

        private void BrowseImage_Btn_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog open = new OpenFileDialog();

            // Each pair of the filter is a label followed by its patterns; JPG accepts both .jpg
            // and .jpeg.
            open.Filter = "PNG|*.png" + "|JPG|*.jpg;*.jpeg" + "|GIF|*.gif" + "|Bitmap|*.bmp" + "|WEBP|*.webp" + "|ICO|*.ico" + "|All files|*.*";

            if (open.ShowDialog() == true)
            {
                TB_ImagePath.Text = open.FileName;
                // The chosen file path itself becomes backgroundMode, which SetBackground treats
                // as an image because it is longer than one character.
                this.backgroundMode = TB_ImagePath.Text;
                WriteConfig();
                SetBackground();
            }
        }

        private void TB_BGColor_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (CB_BGColor.SelectedIndex >= 0)
            {
                // Stores the colour as a hex string, which SetBackground parses back with
                // ColorConverter.
                bgColor = Utilities.ToHex(colors[CB_BGColor.SelectedIndex].Color);
                WriteConfig();
                SetBackground();
            }
        }

        private void ink_GotFocus(object sender, RoutedEventArgs e)
        {
            // Closes the settings panel with the MenuT0 storyboard when the canvas takes focus,
            // but only if the panel is open.
            if (ConfigPopUp.ActualWidth > 0)
            {
                (this.FindResource("MenuT0") as BeginStoryboard).Storyboard.Begin();
            }
        }

        #endregion

        private void SendLinks()
        {
            // The shared list is emptied first, so if an exception stops the loop it holds only
            // the links collected before the failure.
            Utilities.linksInThisNote.Clear();
            try
            {
                foreach (object frameworkElement in ink.Children)
                {
                    if (frameworkElement is Button)
                    {
                        Button button = frameworkElement as Button;
                        if ((button != null) && button.Content is StackPanel)
                        {
                            StackPanel panel = button.Content as StackPanel;
                            // A link button's content must be a StackPanel whose first three
                            // TextBlocks hold the name, icon and type. The type text must be a
                            // NoteTypes name, otherwise Enum.Parse throws and ends the scan. The
                            // name also serves as the path.
                            TextBlock nameBlock = (panel.Children[0] as TextBlock);
                            TextBlock iconBlock = (panel.Children[1] as TextBlock);
                            TextBlock typeBlock = (panel.Children[2] as TextBlock);
                            Utilities.linksInThisNote.Add(new LinkSidebarContext { IconUC = iconBlock.Text, Name = nameBlock.Text, Type = Enum.Parse<NoteTypes>(typeBlock.Text), Path = nameBlock.Text });
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

        }


    }
}
