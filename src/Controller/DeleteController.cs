namespace RaltaRo.Controller
{
    /// <summary>
    /// Deletes a workspace with all of its notes.
    /// </summary>
    public static class DeleteController
    {
        /// <summary>
        /// Deletes the workspace's notes (folders and entries) and the workspace, closes the open
        /// note (currentNotesIndex -1) and saves.
        /// </summary>
        public static void DeleteWorkspace(string name)
        {
            foreach (var note in Utilities.listNotes.Where(n => n.NotePad == name))
            {
                DataHandler.DeleteNoteFolderFile(note.Name);
            }
            Utilities.listNotes.RemoveAll(n => n.NotePad == name);
            Utilities.listNotePads.RemoveAll(w => w.Name == name);
            Utilities.currentNotesIndex = -1;
            DataHandler.Save();
        }
    }
}
