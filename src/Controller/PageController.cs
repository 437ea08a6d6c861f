using System.IO;
using System.Text.Json;
using RaltaRo.ListContent;

namespace RaltaRo.Controller
{
    /// <summary>
    /// The pages of one note folder: the page list (pages.json) and the page files, drawing pages
    /// "name.nts" (an InkCanvas in XAML) and markdown pages "name.md".
    /// </summary>
    public static class PageController
    {
        /// <summary>What a new drawing page holds: an empty InkCanvas, so loading it clears the canvas.</summary>
        public const string EmptyInkCanvas = "<InkCanvas xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\" />";

        /// <summary>
        /// The saved page list, empty when there is none. Page files live in the folder, so File is
        /// set to the folder's file: a moved or imported note still finds its pages.
        /// </summary>
        public static List<PageData> LoadPages(string folder)
        {
            if (!File.Exists(folder + "pages.json"))
            {
                return [];
            }
            List<PageData> pages = JsonSerializer.Deserialize<List<PageData>>(File.ReadAllText(folder + "pages.json"), DataHandler.options) ?? [];
            foreach (PageData p in pages)
            {
                p.File = folder + Path.GetFileName(p.File);
            }
            return pages;
        }

        public static void SavePages(List<PageData> pages, string folder)
        {
            File.WriteAllText(folder + "pages.json", JsonSerializer.Serialize(pages, DataHandler.options));
        }

        /// <summary>
        /// Writes a new drawing (.nts) or markdown (.md) page unless its file exists, and returns the
        /// file's path.
        /// </summary>
        public static string CreatePage(string name, string folder, bool drawing)
        {
            string file = folder + name + (drawing ? ".nts" : ".md");
            if (!File.Exists(file))
            {
                File.WriteAllText(file, drawing ? EmptyInkCanvas : "");
            }
            return file;
        }

        public static PageData GetFirstPage(string folder)
        {
            return new PageData { Name = "Page1", Date = DateTime.Now, File = CreatePage("Page1", folder, true) };
        }

        public static string RenamePage(string oldName, string newName, string folder)
        {
            string newFile = folder + newName + ".nts";
            File.Move(folder + oldName + ".nts", newFile);
            return newFile;
        }

        public static void DeletePage(string folder, string name)
        {
            File.Delete(folder + name + ".nts");
        }
    }
}
