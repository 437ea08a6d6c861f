namespace RaltaRo.ListContent
{
    /// <summary>
    /// A workspace: a named group of notes with a picture.
    /// </summary>
    public class NB_Content
    {
        public string Name { get; set; } = "";
        public string Image { get; set; } = "";
        public int LastEditedNote { get; set; }
        public DateTime LastEditedDate { get; set; }
    }
}
