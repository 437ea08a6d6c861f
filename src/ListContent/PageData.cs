namespace RaltaRo.ListContent
{
    /// <summary>
    /// A page of a drawing note and the file that holds its canvas.
    /// </summary>
    public class PageData
    {
        public string Name { get; set; } = "";
        public DateTime Date { get; set; }
        public string File { get; set; } = "";
        public PageConfig Config { get; set; } = new PageConfig();
    }

    /// <summary>
    /// A page's background: BackgroundMode "0" blank, "1" grid, "2" ruled, otherwise an image path;
    /// BgColor "" or "#AARRGGBB".
    /// </summary>
    public class PageConfig
    {
        public string BackgroundMode { get; set; } = "0";
        public string BgColor { get; set; } = "";
    }
}
