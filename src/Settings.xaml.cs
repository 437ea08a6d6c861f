/*
 * Keeps the settings page's controls and the stored application settings in step. The constructor
 * copies each stored value into its control, and each click or selection handler writes the
 * control's state back and calls Save at once, so every change is persisted without a separate
 * save step.
 */
using System.Windows;
using System.Windows.Controls;

namespace RaltaRo
{
    /// <summary>
    /// The settings page: the settings that no other screen sets, each saved when changed.
    /// </summary>
    public partial class Settings : Page
    {
        public Settings()
        {
            InitializeComponent();
            CB_LoopMedia.IsChecked = Properties.Settings.Default.LoopMedia;
            CB_Tips.IsChecked = Properties.Settings.Default.TipsActivated;
            CB_SidebarCenter.IsChecked = Properties.Settings.Default.SidebarAligntCenter;
            // The list is filled before the index is set, so the stored index selects an entry of
            // Utilities.audioDevices.
            CB_InputDevice.ItemsSource = Utilities.audioDevices;
            CB_InputDevice.SelectedIndex = Properties.Settings.Default.SoundInputDeviceID;
        }

        private void CB_LoopMedia_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked is a bool?, so comparing with true turns the unset state into false.
            Properties.Settings.Default.LoopMedia = CB_LoopMedia.IsChecked == true;
            Properties.Settings.Default.Save();
        }

        private void CB_Tips_Click(object sender, RoutedEventArgs e)
        {
            Properties.Settings.Default.TipsActivated = CB_Tips.IsChecked == true;
            Properties.Settings.Default.Save();
        }

        private void CB_SidebarCenter_Click(object sender, RoutedEventArgs e)
        {
            Properties.Settings.Default.SidebarAligntCenter = CB_SidebarCenter.IsChecked == true;
            Properties.Settings.Default.Save();
        }

        private void CB_InputDevice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Properties.Settings.Default.SoundInputDeviceID = CB_InputDevice.SelectedIndex;
            Properties.Settings.Default.Save();
        }
    }
}
