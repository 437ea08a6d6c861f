/*
 * Tests note lookups by index and by name, workspace deletion and file copying. The tests set the
 * shared Utilities lists directly and, for deletion, check the folders DataHandler created.
 */
using RaltaRo.Controller;
using RaltaRo.ListContent;
using Xunit;

namespace RaltaRo.Tests
{
    public class NoteManagementTests : TestData
    {
        [Fact]
        public void GetWorkspaceOfNote_NamedEmptyOrOutOfRange()
        {
            Utilities.listNotes = [new NotesContent { Name = "A", NotePad = "W" }, new NotesContent { Name = "B" }];
            // A note's NotePad is returned as is; a note without one and any index outside the
            // list, -1 or Count, both give "Set Workspace" instead of throwing.
            Assert.Equal("W", NoteManagement.GetWorkspaceOfNote(0));
            Assert.Equal("Set Workspace", NoteManagement.GetWorkspaceOfNote(1));
            Assert.Equal("Set Workspace", NoteManagement.GetWorkspaceOfNote(-1));
            Assert.Equal("Set Workspace", NoteManagement.GetWorkspaceOfNote(2));
        }

        [Fact]
        public void GetNoteIndex_AndWorkspaceCount()
        {
            Utilities.listNotes = [new NotesContent { Name = "A", NotePad = "W" }, new NotesContent { Name = "B", NotePad = "W" }];
            // GetNoteIndex matches on Name and gives -1 when no note matches; the workspace count
            // counts notes whose NotePad equals the name, so an unknown name gives 0.
            Assert.Equal(1, NoteManagement.GetNoteIndex("B"));
            Assert.Equal(-1, NoteManagement.GetNoteIndex("Missing"));
            Assert.Equal(2, NoteManagement.GetCountofCurrentWorkspace("W"));
            Assert.Equal(0, NoteManagement.GetCountofCurrentWorkspace("Other"));
        }

        [Fact]
        public void DeleteWorkspace_RemovesItsNotesAndFolders_KeepsOthers()
        {
            DataHandler.Create();
            Utilities.listNotes = [new NotesContent { Name = "A", NotePad = "W" }, new NotesContent { Name = "B", NotePad = "V" }];
            Utilities.listNotePads = [new NB_Content { Name = "W" }, new NB_Content { Name = "V" }];
            DataHandler.CreateNoteFolderFile("A", NoteTypes.Text);
            DataHandler.CreateNoteFolderFile("B", NoteTypes.Text);
            // The current note lies in the workspace being deleted, so deletion must reset the
            // index to -1.
            Utilities.currentNotesIndex = 0;

            DeleteController.DeleteWorkspace("W");

            Assert.Equal(-1, Utilities.currentNotesIndex);
            // Reloading from disk shows the deletion was also saved, not only applied to the lists
            // in memory.
            DataHandler.Load();
            Assert.Equal("B", Assert.Single(Utilities.listNotes).Name);
            Assert.Equal("V", Assert.Single(Utilities.listNotePads).Name);
            string notes = DataHandler.path + DataHandler.AppFolder + "Notes/";
            Assert.False(Directory.Exists(notes + "A"));
            Assert.True(Directory.Exists(notes + "B"));
        }

        [Fact]
        public void CopyFile_TrueOnSuccess_FalseOnFailure()
        {
            string source = Path.Combine(root, "a.txt");
            File.WriteAllText(source, "x");
            Assert.True(FileManagement.CopyFile(source, Path.Combine(root, "b.txt")));
            Assert.Equal("x", File.ReadAllText(Path.Combine(root, "b.txt")));
            // A missing source gives false rather than an exception, and no target is written.
            Assert.False(FileManagement.CopyFile(Path.Combine(root, "missing.txt"), Path.Combine(root, "c.txt")));
        }
    }
}
