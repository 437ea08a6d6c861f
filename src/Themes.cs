using System.Windows;
using System.Windows.Media;

namespace RaltaRo
{
    /// <summary>
    /// Stores the chosen light/dark/system mode and applies its palette to the theme brushes.
    /// </summary>
    public static class Themes
    {
        /// <summary>
        /// 0 follows the system, 1 light, 2 dark. System keeps the stored theme when Windows
        /// can't tell its mode.
        /// </summary>
        public static void SetMode(int index)
        {
            if (index == 0)
            {
                RaltaRo.Properties.Settings.Default.IsSystemMode = true;
                int dark = Utilities.IsDarkModeEnabled();
                if (dark == 1)
                {
                    RaltaRo.Properties.Settings.Default.Theme = 1;
                }
                else if (dark == 0)
                {
                    RaltaRo.Properties.Settings.Default.Theme = 0;
                }
            }
            else if (index == 1)
            {
                RaltaRo.Properties.Settings.Default.IsSystemMode = false;
                RaltaRo.Properties.Settings.Default.Theme = 0;
            }
            else if (index == 2)
            {
                RaltaRo.Properties.Settings.Default.IsSystemMode = false;
                RaltaRo.Properties.Settings.Default.Theme = 1;
            }
            RaltaRo.Properties.Settings.Default.Save();
            SetTheme(RaltaRo.Properties.Settings.Default.Theme);
        }

        /// <summary>
        /// Palette 1 is dark, any other light.
        /// </summary>
        public static void SetTheme(int id)
        {
            if (id == 1)
            {
                Application.Current.Resources["BackgroundBrush"] = new SolidColorBrush(Color.FromRgb(0x20, 0x20, 0x20));
                Application.Current.Resources["ForegroundBrush"] = new SolidColorBrush(Colors.White);
            }
            else
            {
                Application.Current.Resources["BackgroundBrush"] = new SolidColorBrush(Colors.White);
                Application.Current.Resources["ForegroundBrush"] = new SolidColorBrush(Colors.Black);
            }
        }
    }
}
