using RaltaRo.ListContent;

namespace RaltaRo.Controller
{
    // SKELETON: to be filled by the data-layer work.
    public static class DataHandler
    {
        public static string path = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);

        /// <summary>The app folder under path, as the callers build it: Notes/, Thumbnails/, Cache/.</summary>
        public const string AppFolder = "/Notivity/App/";

        public static void Create() { }
        public static void Load() { }
        public static void Save() { }
        public static List<ColorListProps> LoadColors() => [];
        public static void SaveColors(List<ColorListProps> colors) { }
        public static List<StrokeStrength> LoadStrengths() => [];
        public static void SaveStrengths(List<StrokeStrength> strengths) { }
        public static List<CalendarEvent> LoadEvents() => [];
        public static void CreateNoteFolderFile(string name, NoteTypes type) { }
        public static void DeleteNoteFolderFile(string name) { }
        public static void RenameNotes(string oldName, string newName) { }
        public static void Import(string folder) { }
        public static void ImportOlderFiles(string oldRoot, string newRoot) { }
        public static void CreateBackUp() { }
    }
}
