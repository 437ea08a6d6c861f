namespace RaltaRo.Controller
{
    // SKELETON: to be filled by the data-layer work.
    public static class FileManagement
    {
        public static bool CopyFile(string source, string target) => false;
    }
}
