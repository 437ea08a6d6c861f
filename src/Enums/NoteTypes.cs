/*
 * Kinds of note; DataHandler stores them by name in notes.json.
 */
namespace RaltaRo
{
    public enum NoteTypes
    {
        None,
        Tasks,
        Text,
        Draw,
        Website,
        File
    }
}
