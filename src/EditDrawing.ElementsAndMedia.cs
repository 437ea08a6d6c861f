/*
 * Manages what sits on the drawing canvas ink besides strokes. LoadInkCanvas restores a saved page
 * from XAML and rebuilds each child through CloneElement, which reattaches the menus and handlers
 * that XAML saving drops. New boxes, images, clips, sound and PDFs come from buttons or drag and
 * drop, and all media goes through CreateElementFromFile, which first copies the source into the
 * note's Files folder. PlayBtnClicked and MediaEnded drive media grids by finding their Button and
 * MediaElement by type. Losing focus saves the page, thumbnail, colours and lists, and Export
 * renders every page to PNG for a PdfSharp document.
 */
using Markdig;
using Microsoft.Win32;
using Ookii.Dialogs.Wpf;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using RaltaRo.Controller;
using RaltaRo.ListContent;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml;

namespace RaltaRo
{
	/// <summary>
	/// Interaction logic for EditDrawing.xaml
	/// </summary>
	public partial class EditDrawing : Page
	{
		/// <summary>
		/// Replaces the page on ink with the saved InkCanvas in filename: strokes are copied over
		/// and children are rebuilt one by one. loadingWin is closed on every path, including read
		/// and parse errors.
		/// </summary>
		private void LoadInkCanvas(string filename)
		{
			try
			{
				using (FileStream fs = File.OpenRead(filename))
				{
					try
					{
						if (XamlReader.Load(fs) is InkCanvas importInkCanvas)
						{
							importInkCanvas.Name = "ink" + importInkCanvas.Children.Count.ToString() + 1.ToString();
							ink.Children.Clear();
							// Cloned so that ink owns its own collection; the imported canvas's
							// strokes are cleared afterwards.
							ink.Strokes = importInkCanvas.Strokes.Clone();
							importInkCanvas.Strokes.Clear();
							// Children are rebuilt rather than moved, because a WPF element can
							// have only one parent and each clone needs its handlers attached
							// again.
							importInkCanvas.Children.Cast<UIElement>().ToList().ForEach((p) =>
							{
								ink.Children.Add(CloneElement(p));
							});
						}
					}
					catch (Exception ex)
					{
						Console.WriteLine(ex.Message);
						loadingWin.Close();
					}
				}
				loadingWin.Close();
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.Message);
				loadingWin.Close();
			}
		}

		/// <summary>
		/// Clones by a XAML round trip: XamlWriter.Save writes the element and its children, and
		/// XamlReader.Load builds a fresh tree. Event handlers are not part of that text, so each
		/// known kind of element gets its handlers back below. Null gives null.
		/// </summary>
		public UIElement CloneElement(UIElement orig)
		{
			if (orig == null)
				return null;

			UIElement clone = (UIElement)XamlReader.Load(
			  XmlReader.Create(new StringReader(XamlWriter.Save(orig)), new XmlReaderSettings()));


			// The clone gets the same menu and selection handler as a box made by
			// AddText_Btn_Click.
			if (clone is RichTextBox)
			{
				Console.WriteLine("RichTextBox");
				(clone as RichTextBox).ContextMenu = (ContextMenu)Resources["CM_RTB"];
				(clone as RichTextBox).SelectionChanged += RTB_ct_SelectionChanged;
			}
			else if (clone is Grid)
			{
				Console.WriteLine("Grid");
				// This is a media grid from CreateElementFromFile: its button gets PlayBtnClicked,
				// and its MediaElement is put under manual control with MediaEnded attached.
				foreach(UIElement element in (clone as Grid).Children)
				{
					if (element is Button)
					{
						Console.WriteLine("Button");
						(element as Button).Click += PlayBtnClicked;
						(element as Button).Style = (Style)Application.Current.Resources["CustomButton"];
					}
					else if (element is MediaElement)
					{
						Console.WriteLine("MediaElement");
						(element as MediaElement).LoadedBehavior = MediaState.Manual;
						(element as MediaElement).MediaEnded += MediaEnded;

						(element as MediaElement).IsMuted = true;
						// The clip is played and stopped at once while muted, then unmuted, so it
						// is left stopped. MediaOpened is not attached here, so a restored clip
						// waits for its button.
						MediaElement media = (element as MediaElement);
						media.Play();
						media.Stop();
						media.IsMuted = false;
						media.Volume = 200;
					}
				}
			}
			else if (clone is Button)
			{
				Button? btn = (Button)clone;
				if (btn != null)
				{
					// Only buttons whose content is a StackPanel are wired to OpenLink; any other
					// button comes back without a handler.
					if (btn.Content is StackPanel)
					{
						btn.Click += OpenLink;
						btn.Style = (Style)Application.Current.Resources["CustomButton"];
					}
				}
			}

			return clone;
		}

		/// <summary>
		/// Removes text boxes whose text is empty or only whitespace, except a box that is
		/// currently selected. Indices are collected first and removed from the highest down, so
		/// each removal leaves the lower indices valid: for [1, 3], child 3 goes before child 1.
		/// </summary>
		private void DeleteEmptyRTB()
		{
			try
			{
				List<int> removeIndices = new List<int>();
				for (int i = 0; i < ink.Children.Count; i++)
				{
					if (ink.Children[i] is RichTextBox)
					{
						bool isSelected = false;
						RichTextBox box = ink.Children[i] as RichTextBox;
						TextRange textRange = new TextRange(box.Document.ContentStart, box.Document.ContentEnd);
						foreach (UIElement el in ink.GetSelectedElements())
						{
							if (el is RichTextBox)
							{
								if ((el as RichTextBox) == box)
								{
									isSelected = true;
								}
							}
						}
						if (string.IsNullOrEmpty(textRange.Text.Trim()) && !isSelected)
						{
							removeIndices.Add(i);
						}
					}
				}
				if (removeIndices.Count > 0)
				{
					for (int y = removeIndices.Count - 1; y >= 0; y--)
					{
						ink.Children.RemoveAt(removeIndices[y]);
					}
				}
			}
			catch (Exception ex)
			{
				// Errors are shown to the user in a TellBox instead of being rethrown.
				new TellBox(ex.Message, "Error by cleaning up").ShowDialog();
			}
		}

		private void ink_LostFocus(object sender, RoutedEventArgs e)
		{
			// A page that was left may lose its focus late (e.g. the link button that opened a
			// text note), after a text or task note emptied the pages: there is no page to save to.
			if (preIndex >= Utilities.pages.Count)
			{
				return;
			}
			//Saving Stuff
			SaveInkCanvas(Utilities.pages[preIndex].File);
			DeleteEmptyRTB();
			// The thumbnail path must match the one DataHandler.DeleteNoteFolderFile removes:
			// Thumbnails/, then the note name, then .png.
			TakeCover(DataHandler.path + DataHandler.AppFolder + "Thumbnails/" + TB_Name.Text + ".png");
			DataHandler.SaveColors(colors);
			// The note lists are saved too, so the ImagePath that TakeCover just set reaches
			// notes.json.
			DataHandler.Save();
			Console.WriteLine("Saved Draw");
		}

		private void TakeCover(string path)
		{
			try
			{
				// The thumbnail is as wide as ink and about 9/16 of that in height, at 96 dpi so
				// that pixels equal layout units. An ink 1600 wide gives 1600 × 900 (1600 / 1.7777
				// ≈ 900.05, truncated), and only the top band of CanvasGrid is captured. A zero
				// width makes the constructor throw, and the catch below logs it.
				RenderTargetBitmap bitmap = new RenderTargetBitmap((int)ink.ActualWidth, (int)(ink.ActualWidth / 1.7777), 96, 96, PixelFormats.Default);
				bitmap.Render(CanvasGrid);
				PngBitmapEncoder png = new PngBitmapEncoder();
				png.Frames.Add(BitmapFrame.Create(bitmap));
				Stream stream = File.Create(path);
				png.Save(stream);
				stream.Close();
				// Records the path on the current note; the DataHandler.Save that follows in
				// ink_LostFocus persists it.
				Utilities.listNotes[Utilities.currentNotesIndex].ImagePath = path;
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.Message);
			}
		}

		private void AddText_Btn_Click(object sender, RoutedEventArgs e)
		{
			RichTextBox rtb = new RichTextBox();
			// A new box is 300 × 160 at (50, 50), with its blocks cleared so it starts empty. It
			// is registered for undo and selected on ink straight away.
			rtb.Width = 300;
			rtb.Height = 160;
			rtb.Style = (Style)Application.Current.Resources["CanvasRTB"];
			rtb.Document.Blocks.Clear();
			rtb.ContextMenu = (ContextMenu)Resources["CM_RTB"];
			rtb.SelectionChanged += RTB_ct_SelectionChanged;
			ink.Children.Add(rtb);
			InkCanvas.SetLeft(rtb, 50);
			InkCanvas.SetTop(rtb, 50);
			AddRedoUndo(rtb);
			ink.Select(new List<UIElement>() { rtb });
		}

		private void AddImage_Btn_Click(object sender, RoutedEventArgs e)
		{
			OpenFileDialog fileDialog = new OpenFileDialog();
			fileDialog.Filter = "PNG|*.png|JPG|*.jpg;*.jpeg|GIF|*.gif|Bitmap|*.bmp|WEBP|*.webp|ICO|*.ico|All files|*.*";
			if ((bool)fileDialog.ShowDialog())
			{
				UIElement element = CreateElementFromFile(fileDialog.FileName);
				if (element == null) return; // "All files" may pick a type that gives no element
				ink.Children.Add(element);
				AddRedoUndo(element);
			}
		}

		private void AddVideo_Btn_Click(object sender, RoutedEventArgs e)
		{
			OpenFileDialog fileDialog = new OpenFileDialog();
			fileDialog.Filter = "MP4|*.mp4|MOV|*.mov|All files|*.*";
			if ((bool)fileDialog.ShowDialog())
			{
				UIElement element = CreateElementFromFile(fileDialog.FileName);
				if (element == null) return; // "All files" may pick a type that gives no element
				ink.Children.Add(element);
				AddRedoUndo(element);
			}
		}

		private void AddAudio_Btn_Click(object sender, RoutedEventArgs e)
		{
			OpenFileDialog fileDialog = new OpenFileDialog();
			fileDialog.Filter = "Wave Audio|*.wav|MP3|*.mp3|All files|*.*";
			if ((bool)fileDialog.ShowDialog())
			{
				UIElement element = CreateElementFromFile(fileDialog.FileName);
				if (element == null) return; // "All files" may pick a type that gives no element
				ink.Children.Add(element);
				AddRedoUndo(element);
			}
		}

		private void AddPDF_Btn_Click(object sender, RoutedEventArgs e)
		{
			OpenFileDialog fileDialog = new OpenFileDialog();
			fileDialog.Filter = "PDF|*.pdf";
			if ((bool)fileDialog.ShowDialog())
			{
				UIElement element = CreateElementFromFile(fileDialog.FileName);
				ink.Children.Add(element);
				AddRedoUndo(element);
			}
		}

		private void ExportPNG_Btn_Click(object sender, RoutedEventArgs e)
		{
			Export();
		}
		/// <summary>
		/// Renders every page in turn, then builds the PDF from the PNGs. The loop relies on
		/// selecting index i in LB_Pages to put that page on CanvasGrid, and UpdateLayout brings
		/// ActualWidth and the content up to date before Render. LB_Pages is left on the last page
		/// afterwards.
		/// </summary>
		private void Export()
		{
			var dialog = new SaveFileDialog();
			dialog.FileName = TB_Name.Text;
			dialog.Filter = "Portable Document Format|*.pdf";
			if ((bool)dialog.ShowDialog())
			{
				List<DrawPDFExportModel> drawPDFExportModels = new List<DrawPDFExportModel>();
				PdfDocument pdf = new PdfDocument();

				for (int i = 0; i < Utilities.pages.Count; i++)
				{
					LB_Pages.SelectedIndex = i;
					CanvasGrid.UpdateLayout();
					// Each page's PNG goes to Cache/ under the page's name and is read back in the
					// second loop.
					string path = DataHandler.path + DataHandler.AppFolder + "Cache/" + Utilities.pages[i].Name + ".png";
					// Uses twice the pixels at twice the dpi. For an 800 × 450 grid the bitmap is
					// 1600 × 900 pixels at 192 dpi, while bitmap.Width and Height still report 800
					// × 450 layout units. Those units become the PDF page size, so each page keeps
					// the canvas size at double sharpness.
					RenderTargetBitmap bitmap = new RenderTargetBitmap((int)CanvasGrid.ActualWidth * 2, (int)CanvasGrid.ActualHeight * 2, 192, 192, PixelFormats.Default);
					bitmap.Render(CanvasGrid);
					PngBitmapEncoder png = new PngBitmapEncoder();
					png.Frames.Add(BitmapFrame.Create(bitmap));
					using (Stream stream = File.Create(path))
					{
						png.Save(stream);
						drawPDFExportModels.Add(new DrawPDFExportModel()
						{
							filePath = path,
							Width = bitmap.Width, 
							Height = bitmap.Height,
						});
					}
				}

				for(int i = 0; i < drawPDFExportModels.Count; i++)
				{
					// Pages are added in the same order as the models, so pdf.Pages[i] is the page
					// just added.
					pdf.Pages.Add(new PdfPage() { Width = drawPDFExportModels[i].Width, Height = drawPDFExportModels[i].Height });
					using XGraphics xGraphics = XGraphics.FromPdfPage(pdf.Pages[i]);
					using XImage xImage = XImage.FromFile(drawPDFExportModels[i].filePath);
					xGraphics.DrawImage(xImage, 0, 0, drawPDFExportModels[i].Width, drawPDFExportModels[i].Height);
				}

				// Makes code-page encodings available to the PDF writer before Save.
				Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
				pdf.Save(dialog.FileName);
				pdf.Close();
			}
		}

		private void inkCanvas_DragEnter(object sender, DragEventArgs e)
		{
			e.Effects = DragDropEffects.None; //Standard-Effekt ist überall None
			if (e.Data.GetDataPresent(DataFormats.FileDrop)) //Wir wollen nur Dateien, die reingezogen werden
			{
				string[] drags = (string[])e.Data.GetData(DataFormats.FileDrop);
				// Only a single supported file shows the copy cursor, but inkCanvas_Drop itself
				// takes several files and skips any that give no element.
				if (drags.Length == 1 && IsFileSupported(drags[0]))//und nur wenn das Dateiformat unterstützt wird
					e.Effects = DragDropEffects.Copy;
			}
		}

		private void inkCanvas_DragOver(object sender, DragEventArgs e)
		{
			e.Handled = true; //Event handled.
		}

		private void inkCanvas_Drop(object sender, DragEventArgs e)
		{
			string[] drags = (string[])e.Data.GetData(DataFormats.FileDrop); //String Array der Dateipfade holen
			if (drags?.Length >= 1)
			{ //Null, wenn keine Dateien gezogen werden (z. B. Text); dann wird nichts eingefügt
				foreach (string file in drags)
				{ //nochmal jede einzelne Datei prüfen
					UIElement element = CreateElementFromFile(file);
					if (element != null)
					{
						// Every dropped file is placed at the same drop point, so several files
						// stack on top of each other.
						Point wPoint = e.GetPosition(ink);
						InkCanvas.SetLeft(element, wPoint.X);
						InkCanvas.SetTop(element, wPoint.Y);
						ink.Children.Add(element);
						AddRedoUndo(element);
					}
				}
			}
		}

		private bool IsFileSupported(string filePath)
		{
			// This list must stay in step with the cases in CreateElementFromFile. Both compare
			// lower-case extensions, so "Photo.PNG" passes.
			string extension = Path.GetExtension(filePath).ToLower();
			return extension == ".jpg" || extension == ".jpeg" || extension == ".png" || extension == ".gif" || extension == ".bmp" || extension == ".webp" || extension == ".ico" || extension == ".avi" || extension == ".mov" || extension == ".mp4" || extension == ".mp3" || extension == ".wav" ||extension == ".pdf";
		}

		/// <summary>
		/// MediaElement has no public property for its play state, so this reads the private
		/// _helper field and its _currentState by reflection. It depends on those internal field
		/// names being present.
		/// </summary>
		private MediaState GetMediaState(MediaElement myMedia)
		{
			object helperObject = typeof(MediaElement).GetField("_helper",
					BindingFlags.NonPublic | BindingFlags.Instance).GetValue(myMedia);
			return (MediaState)helperObject.GetType().GetField(
					"_currentState", BindingFlags.NonPublic | BindingFlags.Instance).
					GetValue(helperObject);
		}

		private UIElement CreateElementFromFile(string filePath)
		{
			#region Src-Copy

			// The copy's name is "media", then the short date with "." and "/" removed, then hour,
			// minute, second, millisecond, microsecond and nanosecond without padding, then the
			// original extension. If FileManagement.CopyFile returns false, the element points at
			// the original file instead of a copy in the note's Files folder.
			string copyPath = noteFolderPath + @"Files/media" + DateTime.Now.ToShortDateString().Replace(".", "").Replace("/", "") + DateTime.Now.Hour + DateTime.Now.Minute + DateTime.Now.Second + DateTime.Now.Millisecond + DateTime.Now.Microsecond + DateTime.Now.Nanosecond + Path.GetExtension(filePath);
			if (FileManagement.CopyFile(filePath, copyPath))
			{
				filePath = copyPath;
			}

			#endregion Src-Copy
			// The extension is lower-cased so ".JPG" matches, while the file itself keeps its
			// original extension.
			string extension = Path.GetExtension(filePath).ToLower();
			switch (extension)
			{
				case ".jpg":
				case ".png":
				case ".gif":
				case ".bmp":
				case ".ico":
				case ".jpeg":
				case ".webp":
					{
						BitmapImage bitmap = new BitmapImage(new Uri(filePath));
						System.Windows.Controls.Image image = new System.Windows.Controls.Image { Source = bitmap };
						// The image is shown at a quarter of the bitmap's size in layout units: a
						// 1200 × 800 image at 96 dpi becomes 300 × 200.
						image.Width = bitmap.Width / 4;
						image.Height = bitmap.Height / 4;

						//Save element
						return image;
					}
				case ".mp4":
				case ".avi":
				case ".mov":
					{
						Grid grid = new Grid();
						grid.ToolTip = Path.GetFileNameWithoutExtension(filePath);
						grid.Width = 530;
						grid.Height = 300;
						MediaElement media = new MediaElement { Source = new Uri(filePath), MinWidth = 100, MinHeight = 60, UnloadedBehavior = MediaState.Stop};
						Button btn = new Button() { Content = "\uF04C", FontFamily = (FontFamily)Application.Current.Resources["FAsolid"], Style = (Style)Application.Current.Resources["CustomButton"], Width = 40, Height = 40, Margin = new Thickness(10), HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Bottom };
						media.MediaOpened += MediaOpened;
						media.MediaEnded += MediaEnded;
						media.Volume = 200;
						// MediaElement accepts Play, Pause and Stop only under Manual. The video
						// starts here, and MediaOpened calls Play again once the source is open.
						media.LoadedBehavior = MediaState.Manual;
						media.Play();
						
						btn.Click += PlayBtnClicked;
						// The grid holds one MediaElement and one Button, which PlayBtnClicked and
						// MediaEnded find by type. The button is added last, so it draws above the
						// video.
						grid.Children.Add(media);
						grid.Children.Add(btn);
						return grid;
					}
				case ".mp3":
				case ".wav":
					{
						Grid grid = new Grid();
						grid.ToolTip = Path.GetFileNameWithoutExtension(filePath);
						MediaElement media = new MediaElement { Source = new Uri(filePath), MinWidth = 150, MinHeight = 60, LoadedBehavior = MediaState.Manual, UnloadedBehavior = MediaState.Stop};
						Button btn = new Button() { Content = "\uF04C", FontFamily = (FontFamily)Application.Current.Resources["FAsolid"], Style = (Style)Application.Current.Resources["CustomButton"], IsHitTestVisible = true, Width = 40, Height = 40, Margin = new Thickness(10), HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Bottom };
						media.MediaOpened += MediaOpened;
						media.MediaEnded += MediaEnded;
						media.Volume = 200;
						media.LoadedBehavior = MediaState.Manual;
						// The sound is played and stopped at once; MediaOpened is attached as for
						// video.
						media.Play();
						media.Stop();

						btn.Click += PlayBtnClicked;

						TextBlock logo = new TextBlock() { Text = "\uF028", FontFamily = (FontFamily)Application.Current.Resources["FAsolid"], Foreground = Brushes.Black, HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center, FontSize = 24};
						grid.Children.Add(media);
						// Child order sets the drawing order: the icon draws over the media, and
						// the button over both.
						grid.Children.Add(logo);
						grid.Children.Add(btn);
						return grid;
					}
				case ".pdf":
					{
						// The PDF is shown in a 350 × 620 WebView2 pointed at the copied file.
						return new Microsoft.Web.WebView2.Wpf.WebView2() { Source = new Uri(filePath), Width = 350, Height = 620};
					}
				default:
					// Any other extension gives null; the image, video, audio and drop paths check
					// for it.
					return null;
			}
		}

		/// <summary>
		/// Starts playback as soon as the source has opened.
		/// </summary>
		private void MediaOpened(object sender, RoutedEventArgs e)
		{
			(sender as MediaElement).Play();
		}

		/// <summary>
		/// At the end of a clip, Stop rewinds it and the button in the media's own grid is reset.
		/// If the parent is not a Grid, the glyph goes to a new detached Button and nothing visible
		/// changes. With LoopMedia on, the clip plays again from the start.
		/// </summary>
		private void MediaEnded(object sender, RoutedEventArgs e)
		{
			MediaElement media = (sender as MediaElement);
			media.LoadedBehavior = MediaState.Manual;

			Button button = new Button();

			// The finished media's own grid holds the button to reset.
			foreach (UIElement element in new[] { (UIElement)media.Parent })
			{
				if (element is Grid)
				{
					foreach (object child in (element as Grid).Children)
					{
						if (child is Button)
						{
							Console.WriteLine("Button");
							button = (child as Button);
						}
					}
				}
			}

			media.Stop();
			button.Content = "\uF04C";
			Console.WriteLine(GetMediaState(media));
			if (Properties.Settings.Default.LoopMedia)
			{
				media.Play();
			}
		}

		/// <summary>
		/// Finds the MediaElement and Button to act on. When several selected grids hold media, the
		/// last one found wins; when none does, the calls go to the detached objects made here.
		/// Nothing happens unless view_btn is unchecked.
		/// </summary>
		private void PlayBtnClicked(object sender, RoutedEventArgs e)
		{
			Button button = new Button();
			MediaElement media = new MediaElement();

			// A grid's own button acts on its grid; the media bar's button on the selected media.
			foreach (UIElement element in (sender as Button).Parent is Grid ? new[] { (UIElement)(sender as Button).Parent } : ink.GetSelectedElements().ToArray())
			{
				if (element is Grid)
				{
					foreach (object child in (element as Grid).Children)
					{
						if (child is MediaElement)
						{
							Console.WriteLine("Media");
							media = (child as MediaElement);
						}
						else if (child is Button)
						{
							button = (child as Button);
						}
					}
				}
			}

			if (view_btn.IsChecked == false)
			{
				// Playing media pauses, and media in any other state plays. The grid's button and
				// the MediaPlayPause button end up showing the same glyph.
				if (GetMediaState(media) == MediaState.Play)
				{
					media.Pause();
					button.Content = "\uF04B";
					MediaPlayPause.Content = "\uF04B";
				}
				else
				{
					media.Play();
					button.Content = "\uF04C";
					MediaPlayPause.Content = "\uF04C";
				}
			}
		}

		private void SaveColor_Btn_Click(object sender, RoutedEventArgs e)
		{
			// Slider values are cast to byte, which drops any fraction, while the label uses the
			// raw values: a slider at 12.5 stores 12 but reads "R: 12.5".
			System.Windows.Media.Color color = System.Windows.Media.Color.FromArgb((byte)slider_A.Value, (byte)slider_R.Value, (byte)slider_G.Value, (byte)slider_B.Value);
			colors.Add(new ColorListProps() { Color = color, Text = "R: " + slider_R.Value + "; G: " + slider_G.Value + "; B: " + slider_B.Value + "; A: " + slider_A.Value });

			LB_Colors.SelectedIndex = 0;
			// List<ColorListProps> raises no change notifications, so each control's ItemsSource
			// is cleared and set again to show the new entry. The selection then moves to the new
			// entry, which is the last item.
			LB_Colors.ItemsSource = null;
			LB_Colors.ItemsSource = colors;
			CB_ShapeFill.ItemsSource = null;
			CB_ShapeFill.ItemsSource = colors;
			CB_ShapeBorder.ItemsSource = null;
			CB_ShapeBorder.ItemsSource = colors;
			LB_Colors.SelectedIndex = colors.Count - 1;

			// The palette changes only in memory here; ink_LostFocus writes it out with
			// DataHandler.SaveColors.
			color_popup.IsOpen = false;
		}

		private void UpdateLiveColorPreview()
		{
			// The hex uses the same order as colors.json: A=255, R=0, G=128, B=255 shows
			// "#FF0080FF" in TB_Hex.
			var color = System.Windows.Media.Color.FromArgb((byte)slider_A.Value, (byte)slider_R.Value, (byte)slider_G.Value, (byte)slider_B.Value);
			colorPicker.Background = new SolidColorBrush(color);

			//Convert to Hex
			TB_Hex.Text = $"#{color.A:X2}{color.R:X2}{color.G:X2}{color.B:X2}";
		}

		private void slider_R_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
		{
			try
			{
				// This feeds box_R_TextChanged, which writes the whole number back to the slider,
				// so a slider at 12.6 shows "13" and is snapped to 13.
				box_R.Text = Math.Round(slider_R.Value).ToString();
				UpdateLiveColorPreview();
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.Message);
			}
		}

		private void box_R_TextChanged(object sender, TextChangedEventArgs e)
		{
			try
			{
				// Text that is empty or not a number throws here and is only logged, leaving the
				// slider as it was; anything over 255 is rewritten to "255" first.
				if (int.Parse(box_R.Text) <= 255)
				{
					slider_R.Value = int.Parse(box_R.Text);
				}
				else
				{
					box_R.Text = "255";
					slider_R.Value = int.Parse(box_R.Text);
				}
				UpdateLiveColorPreview();
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.Message);
			}
		}
	}
}
