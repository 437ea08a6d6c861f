namespace RaltaRo.ListContent
{
    /// <summary>
    /// An entry of the search results, the workspace panel and the tab menu.
    /// </summary>
    public class SearchbarContent
    {
        public string Text { get; set; } = "";
        public SearchEnum Type { get; set; }
        public int Index { get; set; }
        public string Link { get; set; } = "";
        public string TypeIcon { get; set; } = "";
    }
}
