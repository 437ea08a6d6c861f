using RaltaRo.ListContent;

namespace RaltaRo.Controller
{
    // SKELETON: to be filled by the data-layer work.
    public static class PageController
    {
        public static List<PageData> LoadPages(string folder) => [];
        public static void SavePages(List<PageData> pages, string folder) { }
        public static string CreatePage(string name, string folder, bool drawing) => "";
        public static PageData GetFirstPage(string folder) => new();
        public static string RenamePage(string oldName, string newName, string folder) => "";
        public static void DeletePage(string folder, string name) { }
    }
}
