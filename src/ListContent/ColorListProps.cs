/*
 * One palette colour and its label; DataHandler stores it as hex text.
 */
using System.Windows.Media;

namespace RaltaRo.ListContent
{
    public class ColorListProps
    {
        public Color Color { get; set; }
        public string Text { get; set; } = "";
    }
}
