using System.IO;

namespace RaltaRo.Controller
{
    /// <summary>
    /// Looks up notes and their workspaces in Utilities.listNotes and makes a note's folders.
    /// </summary>
    public static class NoteManagement
    {
        public static void CreateWorkspaceFolders(string noteFolder, string sub)
        {
            Directory.CreateDirectory(noteFolder + sub);
        }

        /// <summary>
        /// The note's workspace, or "Set Workspace" when it has none or the index is outside the list.
        /// </summary>
        public static string GetWorkspaceOfNote(int index)
        {
            if (index < 0 || index >= Utilities.listNotes.Count || Utilities.listNotes[index].NotePad == "")
            {
                return "Set Workspace";
            }
            return Utilities.listNotes[index].NotePad;
        }

        public static int GetCountofCurrentWorkspace(string name)
        {
            return Utilities.listNotes.Count(n => n.NotePad == name);
        }

        /// <summary>The index of the first note with that name, -1 when none has it.</summary>
        public static int GetNoteIndex(string name)
        {
            return Utilities.listNotes.FindIndex(n => n.Name == name);
        }
    }
}
