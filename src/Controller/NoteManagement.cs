namespace RaltaRo.Controller
{
    // SKELETON: to be filled by the data-layer work.
    public static class NoteManagement
    {
        public static void CreateWorkspaceFolders(string noteFolder, string sub) { }
        public static string GetWorkspaceOfNote(int index) => "Set Workspace";
        public static int GetCountofCurrentWorkspace(string name) => 0;
        public static int GetNoteIndex(string name) => -1;
    }
}
