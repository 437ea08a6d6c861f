using System.IO;

namespace RaltaRo.Controller
{
    /// <summary>
    /// File copies that report failure instead of throwing.
    /// </summary>
    public static class FileManagement
    {
        /// <summary>Copies source to target: true on success, false when the copy fails.</summary>
        public static bool CopyFile(string source, string target)
        {
            try
            {
                File.Copy(source, target);
                return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return false;
            }
        }
    }
}
