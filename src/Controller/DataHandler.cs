/*
 * Keeps the program's lists on disk as indented JSON and manages the note folders beside them.
 * Every path is built at call time from the writable path field plus AppFolder, so all methods
 * follow any change to path. Create should run before Load. On a first start, Create fills
 * Utilities.listNotes and listNotePads and saves them, and Load then replaces both shared lists
 * from notes.json and workspaces.json. Colours, stroke strengths and events fall back to defaults
 * or empty lists when their files are missing, and Import and CreateBackUp copy whole folder trees
 * into or out of the app folder.
 */
using System.IO;
using System.IO.Compression;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Windows.Media;
using RaltaRo.ListContent;

namespace RaltaRo.Controller
{
    /// <summary>
    /// Reads and writes the program's data under path + AppFolder: the notes, workspaces, colours,
    /// strengths and events files (JSON), the notes' folders, imports and backups.
    /// </summary>
    public static class DataHandler
    {
        /// <summary>
        /// Public and writable, and no path is cached, so reassigning it moves every later read,
        /// write, import and backup to the new root. The default is the user's Documents folder,
        /// which GetFolderPath returns without a trailing separator.
        /// </summary>
        public static string path = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);

        /// <summary>The app folder under path, as the callers build it: Notes/, Thumbnails/, Cache/.</summary>
        public const string AppFolder = "/Notivity/App/";

        /// <summary>
        /// Enums are written as their member names, so a note's Type is stored as text such as
        /// "Draw". Renaming a NoteTypes member makes older files fail to deserialize, while
        /// reordering members does not.
        /// </summary>
        internal static readonly JsonSerializerOptions options = new() { WriteIndented = true, Converters = { new JsonStringEnumConverter() } };

        /// <summary>
        /// Joins path and AppFolder as plain text, so the result mixes backslashes and forward
        /// slashes; Windows path APIs accept both.
        /// </summary>
        private static string App => path + AppFolder;

        /// <summary>
        /// The note's name is used as the folder name as it stands, so the folder must move
        /// whenever the name changes (RenameNotes does this). The trailing slash lets callers
        /// append file names directly.
        /// </summary>
        private static string NoteFolder(string name) => App + "Notes/" + name + "/";

        /// <summary>A colour as stored: Color is "#AARRGGBB" text.</summary>
        private class StoredColor
        {
            public string Color { get; set; } = "";
            public string Text { get; set; } = "";
        }

        /// <summary>
        /// Used only when colors.json yields no entries. Each value is "#AARRGGBB" with full alpha,
        /// and LoadColors builds each label from the channels.
        /// </summary>
        private static readonly string[] defaultColors =
        [
            "#FFFFFFFF", "#FFC0C0C0", "#FF808080", "#FFFF0000", "#FFFFA500", "#FFFFFF00", "#FF008000", "#FF00FFFF",
            "#FF0000FF", "#FF800080", "#FFFF69B4", "#FF8B4513", "#FF000000", "#FF8B0000", "#FF006400", "#FF00008B"
        ];

        /// <summary>
        /// A missing file gives an empty list, and so does a file whose JSON is the literal null,
        /// through the ?? fallback. Malformed JSON throws to the caller.
        /// </summary>
        private static List<T> Read<T>(string file)
        {
            return File.Exists(file) ? JsonSerializer.Deserialize<List<T>>(File.ReadAllText(file), options) ?? [] : [];
        }

        private static void Write<T>(string file, List<T> list)
        {
            // Rewrites the whole file each time, so every save stores the full list in its current
            // order.
            File.WriteAllText(file, JsonSerializer.Serialize(list, options));
        }

        /// <summary>
        /// Makes the app folders. On the first start (no notes file) it writes one workspace holding
        /// one drawing note, so that there is a note to open.
        /// </summary>
        public static void Create()
        {
            // CreateDirectory does nothing when the folder already exists, so Create can run on
            // every start.
            Directory.CreateDirectory(App + "Notes/");
            Directory.CreateDirectory(App + "Thumbnails/");
            Directory.CreateDirectory(App + "Cache/");
            // Only notes.json marks a first start; if it exists but workspaces.json is gone, no
            // workspace is made here.
            if (!File.Exists(App + "notes.json"))
            {
                Utilities.listNotePads = [new NB_Content { Name = "Workspace", LastEditedNote = 0, LastEditedDate = DateTime.Now }];
                // NotePad matches the workspace Name above, which is how a note is tied to its
                // workspace; Import copies this field from the open note in the same way.
                Utilities.listNotes = [new NotesContent { Name = "Note1", Date = DateTime.Now, DateString = DateTime.Now.ToShortDateString(), Type = NoteTypes.Draw, NotePad = "Workspace", TypeIcon = "\uf5ae" }];
                // A Draw note, so only its empty folder is made before the lists are saved.
                CreateNoteFolderFile("Note1", NoteTypes.Draw);
                Save();
            }
        }

        public static void Load()
        {
            // Replaces both shared lists wholesale, so any unsaved changes held in them are lost.
            // Missing files leave the lists empty.
            Utilities.listNotes = Read<NotesContent>(App + "notes.json");
            Utilities.listNotePads = Read<NB_Content>(App + "workspaces.json");
        }

        public static void Save()
        {
            Write(App + "notes.json", Utilities.listNotes);
            Write(App + "workspaces.json", Utilities.listNotePads);
        }

        public static List<ColorListProps> LoadColors()
        {
            // Stored entries always win, and the defaults below are added only when none were
            // read. Saving an empty palette therefore brings the sixteen defaults back on the next
            // load.
            List<StoredColor> stored = Read<StoredColor>(App + "colors.json");
            List<ColorListProps> colors = [];
            foreach (StoredColor s in stored)
            {
                colors.Add(new ColorListProps { Color = (Color)ColorConverter.ConvertFromString(s.Color), Text = s.Text });
            }
            if (stored.Count == 0)
            {
                foreach (string hex in defaultColors)
                {
                    Color c = (Color)ColorConverter.ConvertFromString(hex);
                    // The label comes from the channels: "#FF808080" gives "R: 128; G: 128; B:
                    // 128; A: 255".
                    colors.Add(new ColorListProps { Color = c, Text = "R: " + c.R + "; G: " + c.G + "; B: " + c.B + "; A: " + c.A });
                }
            }
            return colors;
        }

        public static void SaveColors(List<ColorListProps> colors)
        {
            List<StoredColor> stored = [];
            foreach (ColorListProps c in colors)
            {
                // Colours go out as text through Utilities.ToHex and come back through
                // ColorConverter in LoadColors, so the two forms must agree.
                stored.Add(new StoredColor { Color = Utilities.ToHex(c.Color), Text = c.Text });
            }
            Write(App + "colors.json", stored);
        }

        public static List<StrokeStrength> LoadStrengths()
        {
            List<StrokeStrength> strengths = Read<StrokeStrength>(App + "strengths.json");
            // An empty or missing file gives three square sizes: 2, 5 and 10. These defaults reach
            // the disk only when SaveStrengths is called.
            return strengths.Count > 0 ? strengths : [new StrokeStrength { Width = 2, Height = 2 }, new StrokeStrength { Width = 5, Height = 5 }, new StrokeStrength { Width = 10, Height = 10 }];
        }

        public static void SaveStrengths(List<StrokeStrength> strengths)
        {
            Write(App + "strengths.json", strengths);
        }

        public static List<CalendarEvent> LoadEvents()
        {
            // There are no defaults here; a missing events.json simply yields an empty list.
            return Read<CalendarEvent>(App + "events.json");
        }

        /// <summary>
        /// Makes sure the note's folder exists and, for a text or task note, its text page.
        /// </summary>
        public static void CreateNoteFolderFile(string name, NoteTypes type)
        {
            Directory.CreateDirectory(NoteFolder(name));
            // Only text and task notes get a page here, named by the enum member ("Text" or
            // "Tasks"); a drawing note gets just its folder.
            if (type == NoteTypes.Text || type == NoteTypes.Tasks)
            {
                PageController.CreatePage(type.ToString(), NoteFolder(name), false);
            }
        }

        public static void DeleteNoteFolderFile(string name)
        {
            if (Directory.Exists(NoteFolder(name)))
            {
                // The delete is recursive, so every page and media file copied into the note goes
                // with it.
                Directory.Delete(NoteFolder(name), true);
            }
            // The thumbnail is named after the note, matching the path ink_LostFocus passes to
            // TakeCover. File.Delete does not throw when the file itself is absent.
            File.Delete(App + "Thumbnails/" + name + ".png");
        }

        public static void RenameNotes(string oldName, string newName)
        {
            // Moves only the folder; the note's entry in listNotes and its thumbnail name are left
            // as they are. Directory.Move throws if the target already exists.
            Directory.Move(NoteFolder(oldName), NoteFolder(newName));
        }

        /// <summary>
        /// Copies a note folder into Notes/ under its own name, or a new one when a note has it, and
        /// adds it to the open note's workspace as the type its files show.
        /// </summary>
        public static void Import(string folder)
        {
            NoteTypes type;
            string icon;
            // The checks run in this order, so a folder holding any .nts file is a drawing even if
            // it also has Tasks.md, and Tasks.md wins over Text.md.
            if (Directory.GetFiles(folder, "*.nts").Length > 0)
            {
                type = NoteTypes.Draw;
                icon = "\uf5ae";
            }
            else if (File.Exists(Path.Combine(folder, "Tasks.md")))
            {
                type = NoteTypes.Tasks;
                icon = "\uf0ae";
            }
            else if (File.Exists(Path.Combine(folder, "Text.md")))
            {
                type = NoteTypes.Text;
                icon = "\uf15c";
            }
            else
            {
                // When no known note file is found, nothing is copied or added; this console line
                // is the only trace.
                Console.WriteLine("No note files in " + folder);
                return;
            }

            // Trimming comes first because GetFileName of "D:\Export\MyNote\" is "", while the
            // trimmed "D:\Export\MyNote" gives "MyNote".
            string name = Path.GetFileName(folder.TrimEnd('/', '\\'));
            if (NoteManagement.GetNoteIndex(name) >= 0 || Directory.Exists(NoteFolder(name)))
            {
                // A name already used by a note or by an existing folder is replaced by whatever
                // Utilities.CheckName() returns, and the imported folder's own name is dropped.
                name = Utilities.CheckName();
            }
            CopyFolder(folder, NoteFolder(name));
            // The new note joins the workspace of the note at Utilities.currentNotesIndex, so that
            // index must point into listNotes when Import is called.
            Utilities.listNotes.Add(new NotesContent
            {
                Name = name,
                Date = DateTime.Now,
                DateString = DateTime.Now.ToShortDateString(),
                Type = type,
                NotePad = Utilities.listNotes[Utilities.currentNotesIndex].NotePad,
                TypeIcon = icon
            });
            Save();
        }

        public static void ImportOlderFiles(string oldRoot, string newRoot)
        {
            // Copies the whole tree with overwrite, so files already in newRoot under the same
            // relative path are replaced.
            CopyFolder(oldRoot, newRoot);
        }

        /// <summary>
        /// Directories are made first so that each file's target folder exists, which also carries
        /// empty folders over. Files are then copied with overwrite, keeping relative paths: with
        /// target "B", the file "A/Files/x.png" from source "A" lands at "B/Files/x.png".
        /// </summary>
        private static void CopyFolder(string source, string target)
        {
            Directory.CreateDirectory(target);
            foreach (string dir in Directory.GetDirectories(source, "*", SearchOption.AllDirectories))
            {
                Directory.CreateDirectory(Path.Combine(target, Path.GetRelativePath(source, dir)));
            }
            foreach (string file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
            {
                File.Copy(file, Path.Combine(target, Path.GetRelativePath(source, file)), true);
            }
        }

        /// <summary>
        /// Zips the app folder into Backups/ beside it, named by date and time.
        /// </summary>
        public static void CreateBackUp()
        {
            try
            {
                // Resolving ".." puts Backups beside the app folder rather than inside it, so a
                // backup never zips earlier backups.
                string backups = Path.GetFullPath(App + "../Backups/");
                Directory.CreateDirectory(backups);
                // The name is exact to the second. A second backup in the same second finds the
                // file already there, and ZipFile throws into the catch below.
                ZipFile.CreateFromDirectory(App, backups + DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss") + ".zip");
            }
            catch (Exception ex)
            {
                // Failures are only logged; the caller gets no result and no exception.
                Console.WriteLine(ex.Message);
            }
        }
    }
}
