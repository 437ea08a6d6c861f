/*
 * Separates undo and redo entries for canvas elements from those for strokes.
 */
namespace RaltaRo.Enums
{
    public enum UndoRedoType
    {
        Element,
        Stroke
    }
}
