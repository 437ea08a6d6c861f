namespace RaltaRo.ListContent
{
    /// <summary>
    /// An entry of the planner's calendar.
    /// </summary>
    public class CalendarEvent
    {
        public string Title { get; set; } = "";
        public DateTime Date { get; set; }
    }
}
