namespace RaltaRo.ListContent
{
    /// <summary>
    /// A note as listed in the notes file.
    /// </summary>
    public class NotesContent
    {
        public string Name { get; set; } = "";
        public DateTime Date { get; set; }
        public string DateString { get; set; } = "";
        public NoteTypes Type { get; set; }
        /// <summary>The name of the note's workspace; empty when it has none.</summary>
        public string NotePad { get; set; } = "";
        public string TypeIcon { get; set; } = "";
        public string ImagePath { get; set; } = "";
        public int PageIndex { get; set; }
    }
}
