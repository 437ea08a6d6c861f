namespace RaltaRo.ListContent
{
    /// <summary>
    /// A page rendered to a picture for the PDF export.
    /// </summary>
    public class DrawPDFExportModel
    {
        public string filePath { get; set; } = "";
        public double Width { get; set; }
        public double Height { get; set; }
    }
}
