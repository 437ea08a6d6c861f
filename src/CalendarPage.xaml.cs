using System.Windows.Controls;

namespace RaltaRo
{
    /// <summary>
    /// The planner: a calendar and the events of the chosen day, today at first.
    /// </summary>
    public partial class CalendarPage : Page
    {
        public CalendarPage()
        {
            InitializeComponent();
            Cal.SelectedDate = DateTime.Today;
        }

        private void Cal_SelectedDatesChanged(object sender, SelectionChangedEventArgs e)
        {
            LB_Events.ItemsSource = Utilities.calendarEvents.FindAll(ev => ev.Date.Date == Cal.SelectedDate);
        }
    }
}
