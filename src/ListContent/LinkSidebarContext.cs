namespace RaltaRo.ListContent
{
    /// <summary>
    /// An entry of the structure panel: a link in the open note or a recently opened note.
    /// </summary>
    public class LinkSidebarContext
    {
        public string IconUC { get; set; } = "";
        public string Name { get; set; } = "";
        public NoteTypes Type { get; set; }
        public string Path { get; set; } = "";
        public int Index { get; set; }
    }
}
