/*
 * Exercises DataHandler's on-disk store through the shared Utilities lists. Create prepares the
 * app folder, Save and Load move listNotes and listNotePads to and from disk, and the per-note
 * methods create, rename, delete and import folders under App + "Notes/". Test inputs are built
 * under root, taken from TestData.
 */
using System.IO.Compression;
using RaltaRo.Controller;
using RaltaRo.ListContent;
using Xunit;

namespace RaltaRo.Tests
{
    public class DataHandlerTests : TestData
    {
        /// <summary>
        /// Built by plain concatenation, so AppFolder must end in a separator for the appended
        /// "Notes/", "Thumbnails" and "Cache" to be subfolders.
        /// </summary>
        private string App => DataHandler.path + DataHandler.AppFolder;

        [Fact]
        public void Create_WritesFirstWorkspaceAndDrawingNoteOnce()
        {
            // A first Create makes the folders and seeds one workspace holding one drawing note
            // with its own folder.
            DataHandler.Create();
            Assert.True(Directory.Exists(App + "Thumbnails") && Directory.Exists(App + "Cache"));
            DataHandler.Load();
            NotesContent note = Assert.Single(Utilities.listNotes);
            Assert.Equal(NoteTypes.Draw, note.Type);
            Assert.Equal(Assert.Single(Utilities.listNotePads).Name, note.NotePad);
            Assert.True(Directory.Exists(App + "Notes/" + note.Name));

            // After renaming and saving, a second Create must leave the saved data alone: one note
            // remains, still named Changed.
            note.Name = "Changed";
            DataHandler.Save();
            DataHandler.Create();
            DataHandler.Load();
            Assert.Equal("Changed", Assert.Single(Utilities.listNotes).Name);
        }

        [Fact]
        public void SaveLoad_KeepNotesAndWorkspaces_MissingFilesGiveEmptyLists()
        {
            // A stray entry added before anything exists checks that Load replaces the lists
            // rather than appending, and that missing data files load as empty lists.
            Utilities.listNotes.Add(new NotesContent());
            DataHandler.Load();
            Assert.Empty(Utilities.listNotes);
            Assert.Empty(Utilities.listNotePads);

            DataHandler.Create();
            Utilities.listNotes = [new NotesContent { Name = "A", Type = NoteTypes.Tasks, NotePad = "W", PageIndex = 2 }];
            Utilities.listNotePads = [new NB_Content { Name = "W", LastEditedNote = 1 }];
            DataHandler.Save();
            Utilities.listNotes = [];
            Utilities.listNotePads = [];
            DataHandler.Load();
            NotesContent note = Assert.Single(Utilities.listNotes);
            // Comparing tuples checks every field in one assertion and shows all values on
            // failure.
            Assert.Equal(("A", NoteTypes.Tasks, "W", 2), (note.Name, note.Type, note.NotePad, note.PageIndex));
            Assert.Equal(("W", 1), (Utilities.listNotePads[0].Name, Utilities.listNotePads[0].LastEditedNote));
        }

        [Fact]
        public void CreateNoteFolderFile_MakesTheTextPageOnce()
        {
            DataHandler.Create();
            DataHandler.CreateNoteFolderFile("T", NoteTypes.Text);
            // A new text note gets an empty Text.md; the second call must not overwrite the
            // content written in between.
            Assert.Equal("", File.ReadAllText(App + "Notes/T/Text.md"));
            File.WriteAllText(App + "Notes/T/Text.md", "kept");
            DataHandler.CreateNoteFolderFile("T", NoteTypes.Text);
            Assert.Equal("kept", File.ReadAllText(App + "Notes/T/Text.md"));

            DataHandler.CreateNoteFolderFile("K", NoteTypes.Tasks);
            Assert.True(File.Exists(App + "Notes/K/Tasks.md"));
            // A drawing note gets its folder only, with no files, while a tasks note gets
            // Tasks.md.
            DataHandler.CreateNoteFolderFile("D", NoteTypes.Draw);
            Assert.Empty(Directory.GetFiles(App + "Notes/D"));
        }

        [Fact]
        public void RenameNotes_MovesAndDeleteNoteFolderFile_RemovesFolderAndThumbnail()
        {
            DataHandler.Create();
            DataHandler.CreateNoteFolderFile("Old", NoteTypes.Text);
            DataHandler.RenameNotes("Old", "New");
            Assert.False(Directory.Exists(App + "Notes/Old"));
            Assert.True(File.Exists(App + "Notes/New/Text.md"));

            // An empty PNG named after the note gives DeleteNoteFolderFile a thumbnail to remove.
            File.WriteAllText(App + "Thumbnails/New.png", "");
            DataHandler.DeleteNoteFolderFile("New");
            Assert.False(Directory.Exists(App + "Notes/New"));
            Assert.False(File.Exists(App + "Thumbnails/New.png"));
        }

        [Fact]
        public void Import_AddsNoteOfDetectedTypeUnderFreeName()
        {
            DataHandler.Create();
            DataHandler.Load();
            // The current note matters: the imported drawing is later expected in that note's
            // workspace.
            Utilities.currentNotesIndex = 0;
            // The drawing source folder takes the first note's name, so Import must choose a free
            // name, here Note2. The trailing slash is needed because PageController joins folder
            // and file by concatenation.
            string taken = Path.Combine(root, "src", Utilities.listNotes[0].Name) + "/";
            Directory.CreateDirectory(taken);
            PageController.SavePages([PageController.GetFirstPage(taken)], taken);
            string tasks = Path.Combine(root, "src", "Mine");
            Directory.CreateDirectory(tasks);
            File.WriteAllText(Path.Combine(tasks, "Tasks.md"), "- [ ] a");

            // Import picks the note type from the folder's contents: a saved .nts page gives a
            // drawing note, a Tasks.md gives a tasks note.
            DataHandler.Import(taken);
            DataHandler.Import(tasks);

            DataHandler.Load();
            Assert.Equal(3, Utilities.listNotes.Count);
            NotesContent draw = Utilities.listNotes[1];
            Assert.Equal(("Note2", NoteTypes.Draw, Utilities.listNotes[0].NotePad), (draw.Name, draw.Type, draw.NotePad));
            string folder = App + "Notes/Note2/";
            // The page file is copied into the new note's folder, under the note's new name.
            Assert.Equal(folder + "Page1.nts", Assert.Single(PageController.LoadPages(folder)).File);
            Assert.Equal(("Mine", NoteTypes.Tasks), (Utilities.listNotes[2].Name, Utilities.listNotes[2].Type));
            Assert.Equal("- [ ] a", File.ReadAllText(App + "Notes/Mine/Tasks.md"));
        }

        [Fact]
        public void ImportOlderFiles_CopiesANestedTree()
        {
            string oldRoot = Path.Combine(root, "old");
            Directory.CreateDirectory(Path.Combine(oldRoot, "App", "Notes", "A", "Files"));
            Directory.CreateDirectory(Path.Combine(oldRoot, "Empty"));
            File.WriteAllText(Path.Combine(oldRoot, "App", "Notes", "A", "Text.md"), "text");

            // The copy recurses to any depth and keeps empty directories, both the nested Files
            // folder and the top-level Empty one.
            DataHandler.ImportOlderFiles(oldRoot, Path.Combine(root, "new"));

            Assert.Equal("text", File.ReadAllText(Path.Combine(root, "new", "App", "Notes", "A", "Text.md")));
            Assert.True(Directory.Exists(Path.Combine(root, "new", "App", "Notes", "A", "Files")));
            Assert.True(Directory.Exists(Path.Combine(root, "new", "Empty")));
        }

        [Fact]
        public void CreateBackUp_WritesAZipHoldingTheNotesFile()
        {
            DataHandler.Create();
            DataHandler.CreateBackUp();
            // The backup is written to a Backups folder beside the app folder, and it must be the
            // only zip there.
            string zip = Assert.Single(Directory.GetFiles(App + "../Backups", "*.zip"));
            using ZipArchive archive = ZipFile.OpenRead(zip);
            Assert.Contains(archive.Entries, e => e.FullName == "notes.json");
        }

        [Fact]
        public void Strengths_DefaultAndRoundTrip()
        {
            DataHandler.Create();
            Assert.NotEmpty(DataHandler.LoadStrengths());

            // Saving replaces the stored list rather than adding to it, so exactly one entry comes
            // back.
            DataHandler.SaveStrengths([new StrokeStrength { Width = 7, Height = 9 }]);
            StrokeStrength s = Assert.Single(DataHandler.LoadStrengths());
            Assert.Equal((7.0, 9.0), (s.Width, s.Height));
        }
    }
}
