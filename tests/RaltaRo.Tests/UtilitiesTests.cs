/*
 * CheckName returns the first "NoteN" name, counting from 1, that is not taken; a note whose name
 * merely contains it, as "Note1-Note4" contains Note4, also takes it, so Note5 is returned.
 */
using RaltaRo.ListContent;
using Xunit;

namespace RaltaRo.Tests
{
    public class UtilitiesTests : TestData
    {
        [Fact]
        public void CheckName_SkipsTheNamesThatNotesHave()
        {
            Assert.Equal("Note1", Utilities.CheckName());

            Utilities.listNotes.Add(new NotesContent { Name = "Note1" });
            Utilities.listNotes.Add(new NotesContent { Name = "Note3" });
            Assert.Equal("Note2", Utilities.CheckName());

            Utilities.listNotes.Add(new NotesContent { Name = "Note2" });
            Utilities.listNotes.Add(new NotesContent { Name = "Note1-Note4" });
            Assert.Equal("Note5", Utilities.CheckName());
        }
    }
}
