using System.Windows;
using System.Windows.Ink;
using RaltaRo.Enums;

namespace RaltaRo.ListContent
{
    /// <summary>
    /// One undo or redo step of the drawing page: an element or a stroke that was added
    /// (IsRemove: undoing removes it) or removed.
    /// </summary>
    public class UndoRedoContext
    {
        public bool IsRemove { get; set; }
        public UndoRedoType Type { get; set; }
        public UIElement UIElement { get; set; }
        public Stroke Stroke { get; set; }
        public int Index { get; set; }
    }
}
