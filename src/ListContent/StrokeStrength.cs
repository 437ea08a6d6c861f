/*
 * A pen size as width and height, kept in strengths.json.
 */
namespace RaltaRo.ListContent
{
    public class StrokeStrength
    {
        public double Width { get; set; }
        public double Height { get; set; }
    }
}
