/*
 * WPF Button subclass carrying a note's ID, name, type and page index, adding no behaviour.
 */
using System.Windows.Controls;

namespace RaltaRo.Linking
{
    public class LinkingButton: Button
    {
        public int NoteID { get; set; }
        public string NoteName { get; set; }
        public NoteTypes Type { get; set; }
        public int PageIndex { get; set; }
    }
}
