/*
 * Hosts the main window. At construction it loads the stored notes and settings, restores the note
 * that was open last, fills the title search list, and starts two DispatcherTimers and an update
 * check. A 5 ms timer polls the keyboard for shortcuts and the Ctrl+Tab switcher, keeps the
 * sidebar buttons in step with the page in MainFrame, and feeds the recent-notes list. A 200 ms
 * timer refreshes the side panel for the open note's workspace, structure links and pages. Most
 * state is shared through static members of Utilities, above all currentNotesIndex into
 * Utilities.listNotes, which each note-opening path sets before it builds the editor page for the
 * note's type. A native window hook keeps the maximized borderless window inside the monitor's
 * work area.
 */
using Ookii.Dialogs.Wpf;
using Markdig;
using Microsoft.Win32;
using RaltaRo.ListContent;
using RaltaRo.Controller;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Button = System.Windows.Controls.Button;
using RaltaRo.Web;
using System.Net.Http;
using Application = System.Windows.Application;

namespace RaltaRo
{
    public partial class MainWindow : Window
    {
        #region Fields

        /// <summary>
        /// Side panel shown last: 1 is workspace notes, 2 is structure, 3 is pages, and 0 means
        /// none has been opened yet. ToggleNoteManaging compares against it to choose between
        /// closing and switching, and UpdateNoteManagement uses it to reopen the same panel for a
        /// newly opened note.
        /// </summary>
        private int lastButton = 0;
        /// <summary>
        /// Note index seen on the previous management tick. A change re-arms allowextend, so the
        /// side panel may open itself once for the newly opened note.
        /// </summary>
        private int oldIndex = 0;

        /// <summary>
        /// Edge flags for the polled keys. Each is set when its shortcut fires and cleared once the
        /// key is seen up, so holding a key acts once instead of on every 5 ms tick.
        /// </summary>
        private bool upPressed = false;
        private bool downPressed = false;
        private bool leftPressed = false;
        private bool rightPressed = false;
        /// <summary>
        /// Shared by Ctrl+H and Ctrl+Shift+H, so after either one fires, neither fires again until
        /// H is released.
        /// </summary>
        private bool hPressed = false;
        private bool wPressed = false;
        private bool pPressed = false;
        private bool sPressed = false;
        private bool iPressed = false;

        // Prevent the app from overlaying the taskbar when maximized

        [DllImport("user32")]
        internal static extern bool GetMonitorInfo(IntPtr hMonitor, MONITORINFO lpmi);
        /// <summary>
        /// Returns the display that holds the window. WmGetMinMaxInfo passes the nearest-monitor
        /// flag, so a monitor is returned even when the window lies on no screen.
        /// </summary>
        [DllImport("User32")]
        internal static extern IntPtr MonitorFromWindow(IntPtr handle, int flags);

        // we have to import Win32 API in .NET
        // api : https://docs.microsoft.com/en-us/windows/win32/api/winuser/ns-winuser-monitorinfo?redirectedfrom=MSDN
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public class MONITORINFO
        {
            /// <summary>
            /// Win32 reads cbSize to know which structure it received, so it must hold the
            /// marshaled size. Because the type is a class, the instance is passed by reference and
            /// GetMonitorInfo fills this same object.
            /// </summary>
            public int cbSize = Marshal.SizeOf(typeof(MONITORINFO));
            public RECT rcMonitor;
            /// <summary>
            /// rcWork is the display area minus the taskbar and docked bars; rcMonitor is the whole
            /// display. WmGetMinMaxInfo uses the difference between the two.
            /// </summary>
            public RECT rcWork;
            public int dwFlags;
        }

        /// <summary>
        /// Mirrors the Win32 RECT as four ints in left, top, right, bottom order. Sequential layout
        /// keeps that order when the struct is marshaled inside MONITORINFO.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct RECT
        {
            public int left;
            public int top;
            public int right;
            public int bottom;
            /// <summary>
            /// Default value with all four edges at 0. ToString prints it in a special form.
            /// </summary>
            public static readonly RECT Empty;

            /// <summary>
            /// Width is the absolute distance between the side edges, so left 100 and right 40
            /// gives 60.
            /// </summary>
            public int Width => Math.Abs(right - left);
            public int Height => bottom - top;

            public RECT(int left, int top, int right, int bottom)
            {
                this.left = left;
                this.top = top;
                this.right = right;
                this.bottom = bottom;
            }

            public RECT(RECT rcSrc)
            {
                left = rcSrc.left;
                top = rcSrc.top;
                right = rcSrc.right;
                bottom = rcSrc.bottom;
            }

            /// <summary>
            /// True when there is no positive area. For example, left 10 and right 10 counts as
            /// empty whatever the height.
            /// </summary>
            public bool IsEmpty => left >= right || top >= bottom;

            public override string ToString()
            {
                // Only the all-zero rect prints as RECT {Empty}; any other value lists its four
                // edges.
                if (this == Empty) { return "RECT {Empty}"; }
                return $"RECT {{ left : {left} / top : {top} / right : {right} / bottom : {bottom} }}";
            }
            /// <summary>
            /// Boxed values of other types, and null, are unequal. Otherwise all four edges are
            /// compared through the == operator.
            /// </summary>
            public override bool Equals(object obj)
            {
                if (!(obj is RECT)) { return false; }
                return this == ((RECT)obj);
            }

            /// <summary>
            /// Sums the four edge hashes, so rects that are equal under == always share a hash, as
            /// Equals requires.
            /// </summary>
            public override int GetHashCode() => left.GetHashCode() + top.GetHashCode() + right.GetHashCode() + bottom.GetHashCode();

            public static bool operator ==(RECT rect1, RECT rect2) => (rect1.left == rect2.left && rect1.top == rect2.top && rect1.right == rect2.right && rect1.bottom == rect2.bottom);

            public static bool operator !=(RECT rect1, RECT rect2) => !(rect1 == rect2);
        }

        /// <summary>
        /// Two ints x and y in Win32 POINT order; MINMAXINFO embeds five of them.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct POINT
        {
#pragma warning disable IDE1006 // Nomenklaturstile
            public int x;
            public int y;
            public POINT(int x, int y)
            {
                this.x = x;
                this.y = y;
            }
#pragma warning restore IDE1006 // Nomenklaturstile
        }

        /// <summary>
        /// Same field order as the Win32 MINMAXINFO that WM_GETMINMAXINFO points to.
        /// WmGetMinMaxInfo changes only ptMaxSize and ptMaxPosition.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct MINMAXINFO
        {
            public POINT ptReserved;
            public POINT ptMaxSize;
            public POINT ptMaxPosition;
            public POINT ptMinTrackSize;
            public POINT ptMaxTrackSize;
        };
        // api : https://docs.microsoft.com/en-us/windows/win32/api/winuser/ns-winuser-minmaxinfo?redirectedfrom=MSDN

        private static IntPtr WindowProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // Hook on the window's HWND source. 0x0024 is WM_GETMINMAXINFO, which Windows sends
            // before it sizes or maximizes a window. handled stays false, so WPF's own processing
            // still runs after the structure has been rewritten, and the returned zero is not used
            // in that case.
            switch (msg)
            {
                case 0x0024:
                    WmGetMinMaxInfo(hwnd, lParam);
                    handled = false;
                    break;
            }
            return (IntPtr)0;
        }

        private static void WmGetMinMaxInfo(IntPtr hwnd, IntPtr lParam)
        {
            // Reads the structure Windows passed in, changes the maximize fields, and writes it
            // back at the end. Without the write-back only this local copy would change.
            MINMAXINFO mmi = (MINMAXINFO)Marshal.PtrToStructure(lParam, typeof(MINMAXINFO));

            // Adjust the maximized size and position to fit the work area of the correct monitor
            int MONITOR_DEFAULTTONEAREST = 0x00000002;
            // Picks the monitor the window is on, so maximizing on a second display uses that
            // display's work area.
            IntPtr monitor = MonitorFromWindow(hwnd, MONITOR_DEFAULTTONEAREST);

            if (monitor != System.IntPtr.Zero)
            {
                MONITORINFO monitorInfo = new MONITORINFO();
                GetMonitorInfo(monitor, monitorInfo);
                RECT rcWorkArea = monitorInfo.rcWork;
                RECT rcMonitorArea = monitorInfo.rcMonitor;
                // Positions are relative to the monitor, sizes come from the work area. Example: a
                // 1920x1080 monitor with a 40 px taskbar at the bottom has work area
                // 0,0,1920,1040, giving position 0,0 and size 1920x1040. With a 60 px taskbar on
                // the left, the work area starts at 60, giving position 60,0 and size 1860x1080.
                mmi.ptMaxPosition.x = Math.Abs(rcWorkArea.left - rcMonitorArea.left);
                mmi.ptMaxPosition.y = Math.Abs(rcWorkArea.top - rcMonitorArea.top);
                mmi.ptMaxSize.x = Math.Abs(rcWorkArea.right - rcWorkArea.left);
                mmi.ptMaxSize.y = Math.Abs(rcWorkArea.bottom - rcWorkArea.top);
            }

            // Copies the edited values back into the native buffer, which Windows reads once the
            // message has been processed.
            Marshal.StructureToPtr(mmi, lParam, true);
        }

        /// <summary>
        /// Entries of the title search popup. Index points into listNotes or listNotePads depending
        /// on Type, so the list is rebuilt whenever the search box is focused or its text changes.
        /// </summary>
        readonly List<SearchbarContent> searchList = [];
        /// <summary>
        /// Notes of the open note's workspace shown in the side panel; rebuilt on every management
        /// tick while that panel is shown.
        /// </summary>
        readonly List<SearchbarContent> NotepadList = [];
        /// <summary>
        /// When true, the next management tick may open the side panel by itself.
        /// ToggleNoteManaging clears it, so a panel the user closed stays closed until another note
        /// is opened.
        /// </summary>
        bool allowextend = true;
        /// <summary>
        /// Workspace name last stamped with an edit date by UpdateWSLastEdited. A change in it
        /// triggers exactly one stamp and save.
        /// </summary>
        string workspace = "";
        /// <summary>
        /// Note index seen by the 5 ms timer on its previous tick. When the current index differs,
        /// the old one goes to the recent list.
        /// </summary>
        int noteIndex = -1;

        /// <summary>
        /// Entries of the Ctrl+Tab switcher, either pages of the open note or all notes, rebuilt by
        /// AddItemsToTM.
        /// </summary>
        readonly List<SearchbarContent> tabList = [];
        #endregion Fields

        #region Constructors

        public MainWindow()
        {
            // Runs before the XAML is loaded, so the accent resources are already set when the
            // markup is first loaded.
            CheckAccentColor();
            InitializeComponent();

            // The HWND exists only once the source is initialized, so the hook that serves
            // WM_GETMINMAXINFO is attached here rather than directly in the constructor.
            SourceInitialized += (s, e) =>
            {
                IntPtr handle = (new WindowInteropHelper(this)).Handle;
                HwndSource.FromHwnd(handle).AddHook(new HwndSourceHook(WindowProc));
            };

            // Minimize and close first switch to a single-border style. OnActivated sets the style
            // back to None once the window is active again.
            min_btn.Click += (s, e) => { WindowStyle = WindowStyle.SingleBorderWindow; WindowState = WindowState.Minimized; };
            max_btn.Click += ToggleMaximize;
            close_btn.Click += (s, e) => { WindowStyle = WindowStyle.SingleBorderWindow; Close(); };
            // Any close (Alt+F4, taskbar) moves focus off the open note as the close button does,
            // so its LostFocus saves it.
            Closing += (s, e) => FocusManager.SetFocusedElement(this, close_btn);

            // On first run, the default data folder from DataHandler is stored in the settings. On
            // later runs, the stored folder replaces DataHandler.path before any data is touched.
            if (String.IsNullOrEmpty(RaltaRo.Properties.Settings.Default.UserDataLocation))
            {
                RaltaRo.Properties.Settings.Default.UserDataLocation = DataHandler.path;
                RaltaRo.Properties.Settings.Default.Save();
            }
            else
            {
                DataHandler.path = RaltaRo.Properties.Settings.Default.UserDataLocation;
            }

            // Order matters: set the path, then Create, then Load, then the calendar events. Every
            // later step reads Utilities.listNotes and listNotePads, which are filled here.
            DataHandler.Create();
            DataHandler.Load();
            Utilities.calendarEvents = DataHandler.LoadEvents();

            #region Customization

            UpdateOverview(); // Needs to load methods/data first

            // In system mode, the OS dark-mode value 0 or 1 is copied into Theme, and any other
            // result leaves Theme unchanged. Outside system mode, only Theme 2 is applied here,
            // through Themes.SetTheme with the stored ThemeID.
            if (RaltaRo.Properties.Settings.Default.IsSystemMode)
            {
                if (Utilities.IsDarkModeEnabled() == 0)
                {
                    RaltaRo.Properties.Settings.Default.Theme = 0;
                    RaltaRo.Properties.Settings.Default.Save();
                }
                else if (Utilities.IsDarkModeEnabled() == 1)
                {
                    RaltaRo.Properties.Settings.Default.Theme = 1;
                    RaltaRo.Properties.Settings.Default.Save();
                }
            }
            else
            {
                if (RaltaRo.Properties.Settings.Default.Theme == 2)
                {
                    Themes.SetTheme(RaltaRo.Properties.Settings.Default.ThemeID);
                }
            }

            #endregion Customization

            // After Customization to show the pre-open page and don't get overriden by notepage
            MainFrame.Content = new Notes();
            Home_Btn.IsChecked = true;

            // Open note from last lifecircle
            if (RaltaRo.Properties.Settings.Default.LastNoteIndex >= 0 && RaltaRo.Properties.Settings.Default.LastNoteIndex < Utilities.listNotes.Count)
            {
                // The check above keeps the index in range. The try catches failures while
                // creating the note's files or the editor and only logs them, leaving the Notes
                // page shown. currentNotesIndex is already set at that point, and stays set for a
                // note of another type too.
                try
                {
                    Utilities.currentNotesIndex = RaltaRo.Properties.Settings.Default.LastNoteIndex;
                    NoteTypes type = Utilities.listNotes[Utilities.currentNotesIndex].Type;
                    if (type == NoteTypes.Tasks)
                    {
                        // Each opening path calls CreateNoteFolderFile with the note's name and
                        // type before it builds the editor, so the page is constructed after that
                        // call.
                        DataHandler.CreateNoteFolderFile(Utilities.listNotes[Utilities.currentNotesIndex].Name, type);
                        MainFrame.Content = new EditTasks();
                    }
                    else if (type == NoteTypes.Text)
                    {
                        DataHandler.CreateNoteFolderFile(Utilities.listNotes[Utilities.currentNotesIndex].Name, type);
                        MainFrame.Content = new EditText();
                    }
                    else if (type == NoteTypes.Draw)
                    {
                        DataHandler.CreateNoteFolderFile(Utilities.listNotes[Utilities.currentNotesIndex].Name, type);
                        MainFrame.Content = new EditDrawing();
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                }
            }

            Console.WriteLine(Environment.SpecialFolder.MyDocuments);

            // Initial search entries: one per note, then one per workspace, each with Index into
            // its own list.
            for (int i = 0; i < Utilities.listNotes.Count; i++)
            {
                searchList.Add(new SearchbarContent
                {
                    Text = "Open " + Utilities.listNotes[i].Name,
                    Type = SearchEnum.Note,
                    Index = i,
                    Link = ""
                });
            }

            for (int i = 0; i < Utilities.listNotePads.Count; i++)
            {
                searchList.Add(new SearchbarContent
                {
                    Text = "View Notes in " + Utilities.listNotePads[i].Name,
                    Type = SearchEnum.Workspace,
                    Index = i,
                    Link = ""
                });
            }

            // ItemsSource is cleared first because the same list instance is assigned again.
            // Reassigning the same reference would not make the ListBox re-read it, and a List
            // raises no change events. The same pattern recurs for every list in this window.
            LB_search.ItemsSource = null;
            LB_search.ItemsSource = searchList;

            #region Settings

            // Index 0 means start with Windows and 1 means don't, matching
            // CB_AutoStart_SelectionChanged.
            if (RaltaRo.Properties.Settings.Default.AutoStart)
            {
                CB_AutoStart.SelectedIndex = 0;
            }
            else
            {
                CB_AutoStart.SelectedIndex = 1;
            }

            // Maps the stored backup frequency, counted in app closes (see OnClosed), to its radio
            // button. -1 and any unknown value select Never.
            switch (RaltaRo.Properties.Settings.Default.BU_Frequency)
            {
                case -1:
                    RB_never.IsChecked = true;
                    break;
                case 1:
                    RB_bu_always.IsChecked = true;
                    break;
                case 5:
                    RB_bu_five.IsChecked = true;
                    break;
                case 10:
                    RB_bu_ten.IsChecked = true;
                    break;
                default:
                    RB_never.IsChecked = true;
                    break;
            }

            // Index layout: 0 is system, 1 is Theme 0, 2 is Theme 1, and custom themes start at 3.
            // For example, ThemeID 2 gives index 5. CB_Mode_SelectionChanged passes the same index
            // to Themes.SetMode.
            if (RaltaRo.Properties.Settings.Default.IsSystemMode)
            {
                CB_Mode.SelectedIndex = 0;
            }
            else if (RaltaRo.Properties.Settings.Default.Theme == 0)
            {
                CB_Mode.SelectedIndex = 1;
            }
            else if (RaltaRo.Properties.Settings.Default.Theme == 1)
            {
                CB_Mode.SelectedIndex = 2;
            }
            else if (RaltaRo.Properties.Settings.Default.Theme == 2)
            {
                CB_Mode.SelectedIndex = RaltaRo.Properties.Settings.Default.ThemeID + 3;
            }

            // A first run shows the inline setup dialog and sets isDialogOpen, which pauses the
            // keyboard shortcuts until the dialog closes. The daily hint appears only when the
            // setup dialog does not.
            if (RaltaRo.Properties.Settings.Default.IsWelcome)
            {
                SetupDialog.Visibility = Visibility.Visible;
                Utilities.isDialogOpen = true;
            }
            else if (RaltaRo.Properties.Settings.Default.TipsActivated)
            {
                new DailyHint().Show();
            }

            #endregion Settings

            // Sets the shared SidebarAlign resource from the setting: Center or Stretch.
            if (RaltaRo.Properties.Settings.Default.SidebarAligntCenter)
            {
                Application.Current.Resources["SidebarAlign"] = VerticalAlignment.Center;
            }
            else
            {
                Application.Current.Resources["SidebarAlign"] = VerticalAlignment.Stretch;
            }

            // Both timers are DispatcherTimers on the UI thread, so their ticks never run at the
            // same time as event handlers. CheckForUpdate is async void and returns at its first
            // await, so the constructor does not wait for the network.
            Timer();
            ManagementTimer();
            CheckForUpdate();

            CheckAudioInputDevice();
        }

        private void CheckAudioInputDevice()
        {
            // Fills Utilities.audioDevices first. A stored device ID at or past the count, such as
            // ID 3 with three devices, falls back to 0.
            Audio.GetAudioInputDevices();

            if(RaltaRo.Properties.Settings.Default.SoundInputDeviceID >= Utilities.audioDevices.Count)
            {
                RaltaRo.Properties.Settings.Default.SoundInputDeviceID = 0; // Default device
                RaltaRo.Properties.Settings.Default.Save();
            }
        }

        private void CheckAccentColor()
        {
            // The sum of R, G and B ranges from 0 to 765. At most 200 (for example 30+60+90=180)
            // or at least 500 (for example 200+200+200=600) sets the SystemColor brush to
            // DeepSkyBlue. Anything in between stores the glass color under the SystemColorColor
            // resource.
            Color accentcolor = SystemParameters.WindowGlassColor;
            int rgb = (accentcolor.R + accentcolor.G + accentcolor.B);

            if (rgb <= 200)
            {
                Application.Current.Resources["SystemColor"] = Brushes.DeepSkyBlue;
            }
            else if (rgb >= 500)
            {
                Application.Current.Resources["SystemColor"] = Brushes.DeepSkyBlue;
            }
            else
            {
                Application.Current.Resources["SystemColorColor"] = SystemParameters.WindowGlassColor;
            }
        }

        private void UpdateOverview()
        {
            // NewUpdate is flipped each time it equals Utilities.showUpdate, so the import
            // question is asked on one start only. The settings are saved and the change-log
            // window is shown on every start.
            if (RaltaRo.Properties.Settings.Default.NewUpdate == Utilities.showUpdate)
            {
                RaltaRo.Properties.Settings.Default.NewUpdate = !RaltaRo.Properties.Settings.Default.NewUpdate;

                // Offered only when the running version string is exactly v0.9.0. Both the old
                // folder and the new folder under the user's Documents must exist; otherwise an
                // error box is shown and nothing is imported.
                if (Utilities.Version == "v0.9.0")
                {
                    var confirmed = (new TellBox("Would you like to import your old notes? If so, make sure your notes are backed up in case something goes wrong with the import!\nRestart required!", "Update to v0.9.0", Visibility.Visible, 0)).ShowDialog();
                    if (confirmed == true)
                    {
                        string pathOld = @"C:\Users\" + Environment.UserName + @"\Documents\BELTAZO-NoTas";
                        string pathNew = @"C:\Users\" + Environment.UserName + @"\Documents\Notivity";
                        if (Directory.Exists(pathOld) && Directory.Exists(pathNew))
                        {
                            DataHandler.ImportOlderFiles(pathOld, pathNew);
                        }
                        else
                        {
                            _ = new TellBox("At least one of the required file paths does not exist!", "Error").ShowDialog();
                        }
                    }
                }
            }

            RaltaRo.Properties.Settings.Default.Save();

            new ChangeLogWin().Show();
        }

        private async void CheckForUpdate()
        {
            // Get Versions
            await GetWebData.GetVersion();
            // GetVersion fills the server version strings before GetChangelog runs. Only after
            // both have completed does the channel decide which server version to compare against.
            await GetWebData.GetChangelog();

            // Channels 0, 1 and 2 compare against ServerVersion, ServerStableVersion and
            // ServerDevVersion in CheckifVersionHigher, and the same number is handed to
            // UpdaterWin. Any other channel shows nothing.
            if (Utilities.UpdateChannel == 0)
            {
                if (CheckifVersionHigher(0))
                {
                    new UpdaterWin(0).Show();
                    await Console.Out.WriteLineAsync("Version != serverVersion");
                }
            }
            else if (Utilities.UpdateChannel == 1)
            {
                if (CheckifVersionHigher(1))
                {
                    new UpdaterWin(1).Show();
                    await Console.Out.WriteLineAsync("Version != serverVersion");
                }
            }
            else if (Utilities.UpdateChannel == 2)
            {
                if (CheckifVersionHigher(2))
                {
                    new UpdaterWin(2).Show();
                    await Console.Out.WriteLineAsync("Version != ServerDevVersion");
                }
            }
        }

        private bool CheckifVersionHigher(int channel)
        {
            // Each version is read as single digits at positions 1, 3 and 5 of a string shaped
            // like v0.9.0, giving major 0, minor 9 and patch 0. All three server strings are
            // parsed before the channel is checked. A string that is too short or has a non-digit
            // there throws, and the catch turns that into false.
            try
            {
                // Get specific information out of versions
                int version_Local_Big = int.Parse(Utilities.Version.Substring(1, 1));
                int version_Local_Medium = int.Parse(Utilities.Version.Substring(3, 1));
                int version_Local_Small = int.Parse(Utilities.Version.Substring(5, 1));

                int serverDEVversion_Big = int.Parse(Utilities.ServerDevVersion.Substring(1, 1));
                int serverDEVversion_Medium = int.Parse(Utilities.ServerDevVersion.Substring(3, 1));
                int serverDEVversion_Small = int.Parse(Utilities.ServerDevVersion.Substring(5, 1));

                int serverSTABLEversion_Big = int.Parse(Utilities.ServerStableVersion.Substring(1, 1));
                int serverSTABLEversion_Medium = int.Parse(Utilities.ServerStableVersion.Substring(3, 1));
                int serverSTABLEversion_Small = int.Parse(Utilities.ServerStableVersion.Substring(5, 1));


                int serverversion_Big = int.Parse(Utilities.ServerVersion.Substring(1, 1));
                int serverversion_Medium = int.Parse(Utilities.ServerVersion.Substring(3, 1));
                int serverversion_Small = int.Parse(Utilities.ServerVersion.Substring(5, 1));

                // Compares major, then minor, then patch, stopping at the first difference. Local
                // v0.9.0 against server v0.9.1 reaches the patch step, where 1 > 0 gives true.
                // Against v0.8.5, minor 8 < 9 ends in false. Equal versions give false.
                if (channel == 0)
                {
                    if (serverversion_Big > version_Local_Big)
                        return true;

                    if (serverversion_Big == version_Local_Big)
                    {
                        if (serverversion_Medium > version_Local_Medium)
                            return true;

                        if (serverversion_Medium == version_Local_Medium)
                        {
                            if (serverversion_Small > version_Local_Small)
                                return true;
                        }
                    }

                    return false;
                }
                else if (channel == 1)
                {
                    // Same comparison against the stable server version.
                    if (serverSTABLEversion_Big > version_Local_Big)
                        return true;

                    if (serverSTABLEversion_Big == version_Local_Big)
                    {
                        if (serverSTABLEversion_Medium > version_Local_Medium)
                            return true;

                        if (serverSTABLEversion_Medium == version_Local_Medium)
                        {
                            if (serverSTABLEversion_Small > version_Local_Small)
                                return true;
                        }
                    }

                    return false;
                }
                else if(channel == 2)
                {
                    // Same comparison against the dev server version. An unknown channel falls
                    // through to the false below.
                    if (serverDEVversion_Big > version_Local_Big)
                        return true;

                    if (serverDEVversion_Big == version_Local_Big)
                    {
                        if (serverDEVversion_Medium > version_Local_Medium)
                            return true;

                        if (serverDEVversion_Medium == version_Local_Medium)
                        {
                            if (serverDEVversion_Small > version_Local_Small)
                                return true;
                        }
                    }
                }

                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        #endregion Constructors

        protected override void OnClosed(EventArgs e)
        {
            // Automatic backups count app closes. BU_Time is decremented on each close; on
            // reaching 0 it is reset to BU_Frequency and a backup is made. With frequency 5
            // freshly chosen (time 5), the fifth close backs up, and with 1 every close does.
            // Never (-1) or a time of 0 skips the whole block.
            if (RaltaRo.Properties.Settings.Default.BU_Frequency > -1 && RaltaRo.Properties.Settings.Default.BU_Time > 0)
            {
                RaltaRo.Properties.Settings.Default.BU_Time--;

                if (RaltaRo.Properties.Settings.Default.BU_Time == 0)
                {
                    RaltaRo.Properties.Settings.Default.BU_Time = RaltaRo.Properties.Settings.Default.BU_Frequency;
                    Console.WriteLine("BACKUP!!!");
                    DataHandler.CreateBackUp();
                }

                RaltaRo.Properties.Settings.Default.Save();
            }

            // The open note's index is stored so the next start can reopen it. Shutdown then ends
            // the application, including any other windows still open.
            base.OnClosed(e);
            RaltaRo.Properties.Settings.Default.LastNoteIndex = Utilities.currentNotesIndex;
            RaltaRo.Properties.Settings.Default.Save();
            Application.Current.Shutdown();
        }

        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);

            // "Refresh" WindowStyle
            if (this.WindowStyle != WindowStyle.None)
            {
                // The style is set back to None at ApplicationIdle, after higher-priority work
                // from the activation has run. This undoes the single-border style set before
                // minimize and maximize.
                Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new DispatcherOperationCallback(unused =>
                {
                    this.WindowStyle = WindowStyle.None;
                    return null;
                }), null);
            }

            // IsMenuDropAlignmentOff is compared as a string. "0" keeps the popup at the search
            // bar's left edge; any other value shifts it right by the bar's width.
            if (Utilities.IsMenuDropAlignmentOff == "0")
            {
                SearchResults_PopUp.HorizontalOffset = 0;
            }
            else
            {
                SearchResults_PopUp.HorizontalOffset = TitleSearchBar.ActualWidth;
            }
        }

        private void mainwindow_StateChanged(object sender, EventArgs e)
        {
            // Swaps the maximize button glyph, and when maximized adds a 7.5 margin on the left,
            // right and bottom of the content grid.
            if (mainwindow.WindowState == WindowState.Normal)
            {
                max_btn.Content = "\uF065";
                ContentGrid.Margin = new Thickness(0, 0, 0, 0);
            }
            else if (mainwindow.WindowState == WindowState.Maximized)
            {
                max_btn.Content = "\uF066";
                ContentGrid.Margin = new Thickness(7.5, 0, 7.5, 7.5);
            }
        }

        public static void UpdateTitle(string title)
        {
            // Sets the WindowTitle application resource, which anything bound to it picks up. The
            // method is static so pages without a window reference can call it.
            Application.Current.Resources["WindowTitle"] = title;
        }

        #region Button-Events

        private void ToggleNoteManaging(int button)
        {
            // Clears allowextend first, so any manual open or close counts as the user's choice.
            // The management timer then stops opening panels on its own until another note is
            // opened.
            allowextend = false;

            // Closes only when the panel is open (at least 50 px wide) and the same button is
            // pressed again; otherwise it opens at 200 px. Example: with the panel open on 1,
            // pressing 2 keeps it open and records 2, and pressing 2 again closes it and unchecks
            // all three buttons.
            if (Notemanaging.ActualWidth >= 50 && lastButton == button)
            {
                Notemanaging.Width = new GridLength(0, GridUnitType.Pixel);
                Corner.Visibility = Visibility.Visible;
                NotesInPad_Btn.IsChecked = false;
                Structure_Btn.IsChecked = false;
                Pages_Btn.IsChecked = false;

            }
            else
            {
                Notemanaging.Width = new GridLength(200, GridUnitType.Pixel);
                Corner.Visibility = Visibility.Collapsed;
                lastButton = button;
            }
        }

        private void Home_Btn_Click(object sender, RoutedEventArgs e)
        {
            // Leaving a note stores -1, so the next start does not reopen it. Owned windows are
            // closed and the side panel is collapsed, and its three buttons are unchecked.
            Utilities.currentNotesIndex = -1;
            RaltaRo.Properties.Settings.Default.LastNoteIndex = Utilities.currentNotesIndex;
            RaltaRo.Properties.Settings.Default.Save();
            MainFrame.Content = new Notes();
            CloseChilds();
            Notemanaging.Width = new GridLength(0, GridUnitType.Pixel);
            Corner.Visibility = Visibility.Visible;
            NotesInPad_Btn.IsChecked = false;
            Structure_Btn.IsChecked = false;
            Pages_Btn.IsChecked = false;
        }

        private void Planner_Btn_Click(object sender, RoutedEventArgs e)
        {
            // Same reset as Home_Btn_Click before the calendar page is shown.
            Utilities.currentNotesIndex = -1;
            RaltaRo.Properties.Settings.Default.LastNoteIndex = Utilities.currentNotesIndex;
            RaltaRo.Properties.Settings.Default.Save();
            MainFrame.Content = new CalendarPage();
            CloseChilds();
            Notemanaging.Width = new GridLength(0, GridUnitType.Pixel);
            Corner.Visibility = Visibility.Visible;
            NotesInPad_Btn.IsChecked = false;
            Structure_Btn.IsChecked = false;
            Pages_Btn.IsChecked = false;
        }

        private void NotesInPad_Btn_Click(object sender, RoutedEventArgs e)
        {
            // ToggleNoteManaging decides whether to open or close. The three content grids are
            // switched in either case, so only the workspace grid is visible inside the panel.
            ToggleNoteManaging(1);
            g_Notepad.Visibility = Visibility.Visible;
            g_Structure.Visibility = Visibility.Collapsed;
            g_Pages.Visibility = Visibility.Collapsed;
            allowextend = false;
        }

        private void Structure_Btn_Click(object sender, RoutedEventArgs e)
        {
            ToggleNoteManaging(2);
            g_Notepad.Visibility = Visibility.Collapsed;
            g_Structure.Visibility = Visibility.Visible;
            g_Pages.Visibility = Visibility.Collapsed;
        }

        private void Pages_Btn_Click(object sender, RoutedEventArgs e)
        {
            ToggleNoteManaging(3);
            g_Notepad.Visibility = Visibility.Collapsed;
            g_Structure.Visibility = Visibility.Collapsed;
            g_Pages.Visibility = Visibility.Visible;
        }

        private void Settings_btn_Click(object sender, RoutedEventArgs e)
        {
            Settings();
        }

        private void Settings()
        {
            // Same reset as Home_Btn_Click, shared by the settings button and the Ctrl+Shift+S
            // shortcut.
            Utilities.currentNotesIndex = -1;
            RaltaRo.Properties.Settings.Default.LastNoteIndex = Utilities.currentNotesIndex;
            RaltaRo.Properties.Settings.Default.Save();
            MainFrame.Content = new Settings();
            CloseChilds();
            Notemanaging.Width = new GridLength(0, GridUnitType.Pixel);
            Corner.Visibility = Visibility.Visible;
            NotesInPad_Btn.IsChecked = false;
            Structure_Btn.IsChecked = false;
            Pages_Btn.IsChecked = false;
        }

        #endregion Button-Events

        #region NoteManagement

        private void UpdateNoteManagement()
        {
            // A changed note index re-arms allowextend, which lets the block below reopen the side
            // panel once for the new note.
            if (oldIndex != Utilities.currentNotesIndex)
            {
                allowextend = true;
                oldIndex = Utilities.currentNotesIndex;
            }

            if (NotesInPad_Btn.IsChecked == true)
            {
                // The list is rebuilt only while the name box is not focused, so the timer never
                // overwrites a workspace name the user is typing.
                if (Utilities.currentNotesIndex >= 0 && !NotepadName_TB.IsFocused)
                {
                    int padIndex = 0;
                    NotepadList.Clear();
                    // Every note whose NotePad equals this string is listed. When the string is
                    // empty, that means every note that has no workspace.
                    string notePad = Utilities.listNotes[Utilities.currentNotesIndex].NotePad;

                    NotepadName_TB.IsReadOnly = false;
                    NewNoteinWS_Btn.Visibility = Visibility.Visible;
                    import_btn.Visibility = Visibility.Visible;
                    ViewWS_Btn.Visibility = Visibility.Visible;
                    EditWorkspace_Btn.Visibility = Visibility.Visible;
                    DeleteWorkspace_Btn.Visibility = Visibility.Visible;
                    WS_Image.Visibility = Visibility.Visible;

                    if (!string.IsNullOrEmpty(notePad))
                    {
                        // The image is reloaded only when the workspace differs from the displayed
                        // name. If no workspace matches, padIndex stays 0 and the first workspace's
                        // image is used.
                        if (notePad != NotepadName_TB.Text)
                        {
                            for (int i = 0; i < Utilities.listNotePads.Count; i++)
                            {
                                if (Utilities.listNotePads[i].Name == notePad)
                                {
                                    padIndex = i;
                                    break;
                                }
                            }

                            try
                            {
                                WS_Image.Source = new BitmapImage(new Uri(Utilities.listNotePads[padIndex].Image));
                            }
                            catch (Exception e)
                            {
                                Console.WriteLine(e.Message);
                                WS_Image.Source = new BitmapImage();
                            }
                        }

                        NotepadName_TB.Text = notePad;
                    }
                    else
                    {
                        NotepadName_TB.Text = "Other Notes without a Notepad";
                    }

                    string icon = string.Empty;

                    // Walks every note and keeps those in the same workspace. Index is the
                    // position in listNotes, which LB_NotesinPad_SelectionChanged uses to open the
                    // note.
                    for (int i = 0; i < Utilities.listNotes.Count; i++)
                    {
                        switch (Utilities.listNotes[i].Type)
                        {
                            case NoteTypes.Tasks:
                                icon = "\uF0AE";
                                break;

                            case NoteTypes.Text:
                                icon = "\uF15C";
                                break;

                            case NoteTypes.Draw:
                                icon = "\uF5AE";
                                break;

                            case NoteTypes.None:
                            default:
                                break;
                        }

                        if (Utilities.listNotes[i].NotePad == notePad)
                        {
                            NotepadList.Add(new SearchbarContent
                            {
                                Index = i,
                                Link = "",
                                Text = Utilities.listNotes[i].Name,
                                Type = SearchEnum.Note,
                                TypeIcon = icon
                            });
                        }
                    }

                    // Rebound on each tick so the panel follows notes added, renamed or moved
                    // since the last tick.
                    LB_NotesinPad.ItemsSource = null;
                    LB_NotesinPad.ItemsSource = NotepadList;
                }
                else if (!NotepadName_TB.IsFocused)
                {
                    // With no open note, the panel shows a placeholder and hides every workspace
                    // action. This also disables Ctrl+N and Ctrl+Shift+I, which check these
                    // buttons' visibility.
                    LB_NotesinPad.ItemsSource = null;
                    NotepadName_TB.Text = "No Workspace opened";
                    NotepadName_TB.IsReadOnly = true;
                    NewNoteinWS_Btn.Visibility = Visibility.Collapsed;
                    import_btn.Visibility = Visibility.Collapsed;
                    EditWorkspace_Btn.Visibility = Visibility.Collapsed;
                    WS_Image.Visibility = Visibility.Collapsed;
                    DeleteWorkspace_Btn.Visibility = Visibility.Collapsed;
                    ViewWS_Btn.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                // Auto-open runs only while a note is open and allowextend is set, and it restores
                // the panel used last. With lastButton 0 it defaults to the workspace panel.
                if (NotesInPad_Btn.IsChecked == false && Utilities.currentNotesIndex >= 0 && allowextend)
                {
                    if (lastButton == 1)
                    {
                        g_Notepad.Visibility = Visibility.Visible;
                        g_Structure.Visibility = Visibility.Collapsed;
                        g_Pages.Visibility = Visibility.Collapsed;
                        NotesInPad_Btn.IsChecked = true;
                        ToggleNoteManaging(1);
                    }
                    else if (lastButton == 2)
                    {
                        g_Notepad.Visibility = Visibility.Collapsed;
                        g_Structure.Visibility = Visibility.Visible;
                        g_Pages.Visibility = Visibility.Collapsed;
                        Structure_Btn.IsChecked = true;
                        ToggleNoteManaging(2);
                    }
                    else if (lastButton == 3)
                    {
                        g_Notepad.Visibility = Visibility.Collapsed;
                        g_Structure.Visibility = Visibility.Collapsed;
                        g_Pages.Visibility = Visibility.Visible;
                        ToggleNoteManaging(3);
                    }
                    else
                    {
                        g_Notepad.Visibility = Visibility.Visible;
                        g_Structure.Visibility = Visibility.Collapsed;
                        g_Pages.Visibility = Visibility.Collapsed;
                        NotesInPad_Btn.IsChecked = true;
                        ToggleNoteManaging(1);
                    }
                }
                else if (Structure_Btn.IsChecked == true)
                {
                    // With the structure panel checked, its link lists are refreshed on every
                    // tick. The pages list is refreshed separately by UpdatePages.
                    StructureLinksUpdate();
                }
            }
        }

        private void StructureLinksUpdate()
        {
            // Both lists are rebound on each call because linksInThisNote and recentlyOpened are
            // plain lists changed in place.
            if (Utilities.currentNotesIndex >= 0)
            {
                LB_LinkIn.Visibility = Visibility.Visible;
                LB_opened.Visibility = Visibility.Visible;
                NoNote1.Visibility = Visibility.Collapsed;
                NoNote2.Visibility = Visibility.Collapsed;

                LB_LinkIn.ItemsSource = null;
                LB_LinkIn.ItemsSource = Utilities.linksInThisNote;

                LB_opened.ItemsSource = null;
                LB_opened.ItemsSource = Utilities.recentlyOpened;
            }
            else
            {
                LB_LinkIn.Visibility = Visibility.Collapsed;
                NoNote1.Visibility = Visibility.Visible;
            }
        }

        private void LastNotes(int index)
        {
            // Out-of-range indices, including -1 for no note, are ignored. The newest entry goes
            // to the front and the list is cut to five, so a sixth insert drops the oldest. Path
            // holds the note's name for the lookup in LB_opened_SelectionChanged.
            if (index >= 0 && index < Utilities.listNotes.Count)
            {
                Utilities.recentlyOpened.Insert(0, new LinkSidebarContext
                {
                    IconUC = Utilities.listNotes[index].TypeIcon,
                    Index = index,
                    Name = Utilities.listNotes[index].Name,
                    Path = Utilities.listNotes[index].Name,
                    Type = Utilities.listNotes[index].Type
                });

                if (Utilities.recentlyOpened.Count > 5)
                {
                    Utilities.recentlyOpened.RemoveRange(5, Utilities.recentlyOpened.Count - 5);
                }
            }
        }

        private void UpdateWSLastEdited()
        {
            // Stamps the open note's workspace with the current time and saves, once per change of
            // workspace. Opening three notes in the same workspace stamps it once; switching to a
            // note in another workspace stamps that one. A name with no matching workspace is
            // remembered but nothing is saved.
            if (Utilities.currentNotesIndex >= 0 && Utilities.currentNotesIndex < Utilities.listNotes.Count)
            {
                string notePad = Utilities.listNotes[Utilities.currentNotesIndex].NotePad;

                if (workspace != notePad)
                {
                    this.workspace = notePad;

                    for (int i = 0; i < Utilities.listNotePads.Count; i++)
                    {
                        if (workspace == Utilities.listNotePads[i].Name)
                        {
                            Utilities.listNotePads[i].LastEditedDate = DateTime.Now;
                            DataHandler.Save();
                            break;
                        }
                    }
                }
            }
        }

        private void UpdatePages()
        {
            // Shows the pages of the open note from Utilities.pages, rebound on each tick. With no
            // valid note, a placeholder title and an empty list are shown.
            if (Utilities.currentNotesIndex >= 0 && Utilities.currentNotesIndex < Utilities.listNotes.Count)
            {
                LB_Pages.ItemsSource = null;
                LB_Pages.ItemsSource = Utilities.pages;
                TB_PagesTitle.Text = "Pages of " + Utilities.listNotes[Utilities.currentNotesIndex].Name;
            }
            else
            {
                TB_PagesTitle.Text = "No Note opened";
                LB_Pages.ItemsSource = null;
            }
        }

        #endregion NoteManagement

        private void ManagementTimer()
        {
            // Every 200 ms, refreshes the side panel, the workspace edit date and the pages list.
            // All three are skipped while Utilities.isPresentation is set.
            DispatcherTimer timer = new ();
            timer.Interval = TimeSpan.FromMilliseconds(200);
            timer.Tick += (_, _) => {
                if (!Utilities.isPresentation)
                {
                    UpdateNoteManagement();
                    UpdateWSLastEdited();
                    UpdatePages();
                }
            };
            timer.Start();
        }

        #region Keys

        private void Timer()
        {
            // Polls every 5 ms. Besides the shortcuts, it keeps the sidebar buttons in step with
            // whatever page MainFrame shows, however it got there, and records recently opened
            // notes.
            DispatcherTimer timer = new ();
            timer.Interval = TimeSpan.FromMilliseconds(5);
            timer.Tick += (_, _) =>
            {
                #region API-Keys

                // Shortcuts wait while a dialog is open; they would change the note it works on.
                if (Utilities.ApplicationIsActivated() && !Utilities.isDialogOpen)
                {
                    Keys();
                }

                #endregion API-Keys

                #region SidebarAlgnment

                // Compares against the page object seen last, so the buttons are set once per
                // navigation rather than on every tick. A new instance of the same page type also
                // counts as a change.
                if (Utilities.currentPage != MainFrame.Content)
                {
                    Utilities.currentPage = MainFrame.Content;

                    if (Utilities.currentPage is Settings _)
                    {
                        Settings_btn.IsChecked = true;
                    }
                    else if (
                        Utilities.currentPage is Notes ||
                        Utilities.currentPage is EditDrawing ||
                        Utilities.currentPage is EditTasks ||
                        Utilities.currentPage is EditText ||
                        Utilities.currentPage is ViewNotePad)
                    {
                        Home_Btn.IsChecked = true;
                    }
                    else if (Utilities.currentPage is CalendarPage || Utilities.currentPage is DashboardPage)
                    {
                        Planner_Btn.IsChecked = true;
                    }
                }

                // When the open note changes, the previously open note is added to the recent
                // list. LastNotes ignores -1 and an index no longer in the list.
                if (Utilities.currentNotesIndex != noteIndex)
                {
                    LastNotes(noteIndex);
                    noteIndex = Utilities.currentNotesIndex;
                }

                #endregion SidebarAlgnment
            };
            timer.Start();
        }

        private void Keys()
        {
            #region CheckForKeysUp

            // Each tick clears the flag of at most one released key, checked in the order H, W, P,
            // S, I. A flag behind one that was cleared waits for a later tick.
            if (Keyboard.IsKeyUp(Key.H) && hPressed == true)
            {
                hPressed = false;
            }
            else if (Keyboard.IsKeyUp(Key.W) && wPressed == true)
            {
                wPressed = false;
            }
            else if (Keyboard.IsKeyUp(Key.P) && pPressed == true)
            {
                pPressed = false;
            }
            else if (Keyboard.IsKeyUp(Key.S) && sPressed == true)
            {
                sPressed = false;
            }
            else if (Keyboard.IsKeyUp(Key.I) && iPressed == true)
            {
                iPressed = false;
            }

            #endregion CheckForKeysUp

            #region CheckForKeysDown

            // Ctrl+F has no edge flag. Focusing and selecting again on each tick while the keys
            // are held changes nothing further.
            if (Keyboard.IsKeyDown(Key.LeftCtrl) && !Keyboard.IsKeyDown(Key.LeftShift) && !Keyboard.IsKeyDown(Key.LWin) && !Keyboard.IsKeyDown(Key.LeftAlt) && Keyboard.IsKeyDown(Key.F))
            {
                TitleSearchBar.Focus();
                TitleSearchBar.SelectAll();
            }
            // Ctrl+H without Shift goes home with the same reset as Home_Btn_Click.
            if (Keyboard.IsKeyDown(Key.LeftCtrl) && !Keyboard.IsKeyDown(Key.LeftShift) && !Keyboard.IsKeyDown(Key.LWin) && !Keyboard.IsKeyDown(Key.LeftAlt) && Keyboard.IsKeyDown(Key.H) && hPressed == false)
            {
                Utilities.currentNotesIndex = -1;
                RaltaRo.Properties.Settings.Default.LastNoteIndex = Utilities.currentNotesIndex;
                RaltaRo.Properties.Settings.Default.Save();
                MainFrame.Content = new Notes();
                CloseChilds();
                Notemanaging.Width = new GridLength(0, GridUnitType.Pixel);
                Corner.Visibility = Visibility.Visible;
                NotesInPad_Btn.IsChecked = false;
                Structure_Btn.IsChecked = false;
                hPressed = true;
            }
            // Ctrl+Shift+W opens or closes the workspace panel like its button, and also checks
            // that button.
            if (Keyboard.IsKeyDown(Key.LeftCtrl) && Keyboard.IsKeyDown(Key.LeftShift) && !Keyboard.IsKeyDown(Key.LWin) && !Keyboard.IsKeyDown(Key.LeftAlt) && Keyboard.IsKeyDown(Key.W) && wPressed == false)
            {
                ToggleNoteManaging(1);
                g_Notepad.Visibility = Visibility.Visible;
                g_Structure.Visibility = Visibility.Collapsed;
                g_Pages.Visibility = Visibility.Collapsed;
                allowextend = false;
                NotesInPad_Btn.IsChecked = true;
                wPressed = true;
            }
            // New note and import need an open note: the dialog title and the import take its
            // workspace name.
            if (Keyboard.IsKeyDown(Key.LeftCtrl) && !Keyboard.IsKeyDown(Key.LeftShift) && !Keyboard.IsKeyDown(Key.LWin) && !Keyboard.IsKeyDown(Key.LeftAlt) && Keyboard.IsKeyDown(Key.N) && NewNoteinWS_Btn.Visibility == Visibility.Visible && Utilities.currentNotesIndex >= 0)
            {
                // No edge flag is needed here: once isDialogOpen is set, the timer stops calling
                // Keys until the dialog closes.
                AddNoteWindow.Visibility = Visibility.Visible;
                Utilities.isDialogOpen = true;
                TB_DialogTitle.Text = "Add note to " + Utilities.listNotes[Utilities.currentNotesIndex].NotePad;
            }
            if (Keyboard.IsKeyDown(Key.LeftCtrl) && Keyboard.IsKeyDown(Key.LeftShift) && !Keyboard.IsKeyDown(Key.LWin) && !Keyboard.IsKeyDown(Key.LeftAlt) && Keyboard.IsKeyDown(Key.I) && import_btn.Visibility == Visibility.Visible && Utilities.currentNotesIndex >= 0 && iPressed == false)
            {
                // Set before the import's modal dialogs, during which this timer goes on ticking.
                iPressed = true;
                Import();
            }
            // Ctrl+Shift+H opens or closes the structure panel, sharing hPressed with Ctrl+H.
            if (Keyboard.IsKeyDown(Key.LeftCtrl) && Keyboard.IsKeyDown(Key.LeftShift) && !Keyboard.IsKeyDown(Key.LWin) && !Keyboard.IsKeyDown(Key.LeftAlt) && Keyboard.IsKeyDown(Key.H) && hPressed == false)
            {
                ToggleNoteManaging(2);
                g_Notepad.Visibility = Visibility.Collapsed;
                g_Structure.Visibility = Visibility.Visible;
                g_Pages.Visibility = Visibility.Collapsed;
                Structure_Btn.IsChecked = true;
                hPressed = true;
            }
            // Ctrl+Shift+P opens or closes the pages panel.
            if (Keyboard.IsKeyDown(Key.LeftCtrl) && Keyboard.IsKeyDown(Key.LeftShift) && !Keyboard.IsKeyDown(Key.LWin) && !Keyboard.IsKeyDown(Key.LeftAlt) && Keyboard.IsKeyDown(Key.P) && pPressed == false)
            {
                ToggleNoteManaging(3);
                g_Notepad.Visibility = Visibility.Collapsed;
                g_Structure.Visibility = Visibility.Collapsed;
                g_Pages.Visibility = Visibility.Visible;
                pPressed = true;
            }
            // Ctrl+Shift+S opens the settings page through the same reset as the settings button.
            if (Keyboard.IsKeyDown(Key.LeftCtrl) && Keyboard.IsKeyDown(Key.LeftShift) && !Keyboard.IsKeyDown(Key.LWin) && !Keyboard.IsKeyDown(Key.LeftAlt) && Keyboard.IsKeyDown(Key.S) && sPressed == false)
            {
                Settings();
                sPressed = true;
            }

            // The tab switcher lives only while left Ctrl is held without Win or Alt. Releasing
            // Ctrl hides it in the else branch below.
            if (Keyboard.IsKeyDown(Key.LeftCtrl) && !Keyboard.IsKeyDown(Key.LWin) && !Keyboard.IsKeyDown(Key.LeftAlt))
            {
                // Ctrl+Tab opens the switcher only while it is hidden, so holding Tab does not
                // rebuild it. It lists pages when a note is open and has pages; otherwise it lists
                // the notes.
                if (Keyboard.IsKeyDown(Key.LeftCtrl) && !Keyboard.IsKeyDown(Key.LeftShift) && !Keyboard.IsKeyDown(Key.LWin) && !Keyboard.IsKeyDown(Key.LeftAlt) && Keyboard.IsKeyDown(Key.Tab) && Tabmenu.Visibility == Visibility.Collapsed)
                {
                    Tabmenu.Visibility = Visibility.Visible;
                    Utilities.isTabMenuOpen = true;
                    if (Utilities.currentNotesIndex >= 0)
                    {
                        AddItemsToTM(true);
                    }
                    else
                    {
                        AddItemsToTM(false);
                    }
                }

                if (Utilities.isTabMenuOpen)
                {
                    // Enter has no edge flag and repeats while held. OpenNote skips a note that is
                    // already open and, for a page, only sets the same page again.
                    if (Keyboard.IsKeyDown(Key.Enter))
                    {
                        if (LB_TMNotes.SelectedIndex >= 0)
                        {
                            OpenNote();
                        }
                    }

                    if (tabList.Count >= 1)
                    {
                        // 1 switches to pages and 2 to notes, each only when its radio is not
                        // already checked.
                        if (Keyboard.IsKeyDown(Key.D1) && RB_Pages.IsChecked == false)
                        {
                            AddItemsToTM(true);
                        }
                        else if (Keyboard.IsKeyDown(Key.D2) && RB_Notes.IsChecked == false)
                        {
                            AddItemsToTM(false);
                        }

                        // Up and Down move by four entries, Left and Right by one, clamped at the
                        // ends. With 10 entries, Down from 7 goes to 9 and Up from 2 goes to 0.
                        // Left at 0 and Right at the last entry do nothing.
                        if (Keyboard.IsKeyDown(Key.Up) && upPressed == false)
                        {
                            if (LB_TMNotes.SelectedIndex - 4 >= 0)
                            {
                                LB_TMNotes.SelectedIndex -= 4;
                            }
                            else
                            {
                                LB_TMNotes.SelectedIndex = 0;
                            }
                            upPressed = true;
                        }
                        else if (Keyboard.IsKeyDown(Key.Down) && downPressed == false)
                        {
                            if (LB_TMNotes.SelectedIndex + 4 <= LB_TMNotes.Items.Count - 1)
                            {
                                LB_TMNotes.SelectedIndex += 4;
                            }
                            else
                            {
                                LB_TMNotes.SelectedIndex = LB_TMNotes.Items.Count - 1;
                            }

                            downPressed = true;
                        }
                        else if (Keyboard.IsKeyDown(Key.Left) && leftPressed == false)
                        {
                            if (LB_TMNotes.SelectedIndex - 1 >= 0)
                            {
                                LB_TMNotes.SelectedIndex -= 1;
                            }
                            leftPressed = true;
                        }
                        else if (Keyboard.IsKeyDown(Key.Right) && rightPressed == false)
                        {
                            if (LB_TMNotes.SelectedIndex + 1 <= LB_TMNotes.Items.Count - 1)
                            {
                                LB_TMNotes.SelectedIndex += 1;
                            }
                            rightPressed = true;
                        }

                        // Arrow flags are released one per tick, the same way as the letter keys
                        // above.
                        if (Keyboard.IsKeyUp(Key.Up) && upPressed == true)
                        {
                            upPressed = false;
                        }
                        else if (Keyboard.IsKeyUp(Key.Down) && downPressed == true)
                        {
                            downPressed = false;
                        }
                        else if (Keyboard.IsKeyUp(Key.Left) && leftPressed == true)
                        {
                            leftPressed = false;
                        }
                        else if (Keyboard.IsKeyUp(Key.Right) && rightPressed == true)
                        {
                            rightPressed = false;
                        }
                    }
                }
            }
            else
            {
                // Releasing Ctrl, or pressing Win or Alt with it, hides the switcher without
                // opening anything.
                Tabmenu.Visibility = Visibility.Collapsed;
                Utilities.isTabMenuOpen = false;
            }

            #endregion CheckForKeysDown
        }

        #endregion Keys

        #region TabMenu

        private void AddItemsToTM(bool page)
        {
            // Fills tabList with the open note's pages when page is true and pages exist;
            // otherwise with all notes. It checks the matching radio either way. Note entries
            // carry their type name in Link for the detail text, and Index is the list position.
            tabList.Clear();

            if (page && Utilities.currentNotesIndex >= 0 && Utilities.pages.Count >= 1)
            {
                for (int i = 0; i < Utilities.pages.Count; i++)
                {
                    tabList.Add(new SearchbarContent
                    {
                        Text = Utilities.pages[i].Name,
                        Index = i,
                        Type = SearchEnum.Page
                    });
                }

                RB_Pages.IsChecked = true;
                TitleTMPages.Text = "Pages";
            }
            else
            {
                for (int i = 0; i < Utilities.listNotes.Count; i++)
                {
                    tabList.Add(new SearchbarContent
                    {
                        Text = Utilities.listNotes[i].Name,
                        Index = i,
                        TypeIcon = Utilities.listNotes[i].TypeIcon,
                        Type = SearchEnum.Note,
                        Link = Utilities.listNotes[i].Type.ToString()
                    });
                }

                RB_Notes.IsChecked = true;
                TitleTMPages.Text = "Notes";
            }

            LB_TMNotes.ItemsSource = null;
            LB_TMNotes.ItemsSource = tabList;

            // The first entry is selected, so Enter and the arrow keys have a starting point. An
            // empty list leaves nothing selected.
            if (tabList.Count >= 1)
            {
                LB_TMNotes.SelectedIndex = 0;
            }
        }

        private void LB_TMNotes_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (LB_TMNotes.SelectedIndex >= 0)
            {
                OpenNote();
            }
        }

        private void RB_PagesClicked(object sender, RoutedEventArgs e)
        {
            AddItemsToTM(true);
        }

        private void RB_NotesClicked(object sender, RoutedEventArgs e)
        {
            AddItemsToTM(false);
        }

        private void OpenNote()
        {
            // For a page, the selected position is written to goToPageIndex; tabList is in
            // Utilities.pages order. For a note that is not already open, currentNotesIndex is
            // set, the editor for its type is built and pop-out markdown windows are closed. The
            // menu is hidden in every valid case, while isTabMenuOpen stays set until Ctrl is
            // released.
            if (LB_TMNotes.SelectedIndex >= 0 && LB_TMNotes.SelectedIndex < tabList.Count)
            {
                if (tabList[LB_TMNotes.SelectedIndex].Type == SearchEnum.Page)
                {
                    Utilities.goToPageIndex = LB_TMNotes.SelectedIndex;
                }
                else if (tabList[LB_TMNotes.SelectedIndex].Type == SearchEnum.Note && Utilities.currentNotesIndex != tabList[LB_TMNotes.SelectedIndex].Index)
                {
                    Utilities.currentNotesIndex = tabList[LB_TMNotes.SelectedIndex].Index;

                    NoteTypes type = Utilities.listNotes[Utilities.currentNotesIndex].Type;
                    if (type == NoteTypes.Tasks)
                    {
                        DataHandler.CreateNoteFolderFile(Utilities.listNotes[Utilities.currentNotesIndex].Name, type);
                        MainFrame.Content = new EditTasks();
                    }
                    else if (type == NoteTypes.Text)
                    {
                        DataHandler.CreateNoteFolderFile(Utilities.listNotes[Utilities.currentNotesIndex].Name, type);
                        MainFrame.Content = new EditText();
                    }
                    else if (type == NoteTypes.Draw)
                    {
                        DataHandler.CreateNoteFolderFile(Utilities.listNotes[Utilities.currentNotesIndex].Name, type);
                        MainFrame.Content = new EditDrawing();
                    }

                    // Every open PopOutMarkdown_Win is closed when a note is opened from here, as
                    // in the other note lists.
                    foreach (Window window in Application.Current.Windows)
                    {
                        if (window.GetType() == typeof(PopOutMarkdown_Win))
                        {
                            window.Close();
                        }
                    }
                }

                Tabmenu.Visibility = Visibility.Collapsed;
            }
        }

        private void LB_TMNotes_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Shows the entry's name and, for notes, its mode from the type name kept in Link.
            // Page entries have no Link, so the mode text keeps its previous value.
            if (LB_TMNotes.SelectedIndex >= 0)
            {
                TB_ItemName.Text = tabList[LB_TMNotes.SelectedIndex].Text;

                if (tabList[LB_TMNotes.SelectedIndex].Link == NoteTypes.Tasks.ToString())
                {
                    TB_ItemType.Text = "Tasks Mode";
                }
                else if (tabList[LB_TMNotes.SelectedIndex].Link == NoteTypes.Text.ToString())
                {
                    TB_ItemType.Text = "Text Mode";
                }
                else if (tabList[LB_TMNotes.SelectedIndex].Link == NoteTypes.Draw.ToString())
                {
                    TB_ItemType.Text = "Draw Mode";
                }
            }
        }

        #endregion TabMenu

        void CloseChilds()
        {
            // Closes every window owned by this one. Used when leaving a note for the home,
            // planner or settings page.
            foreach (Window window in this.OwnedWindows)
            {
                window.Close();
            }
        }

        #region SearchBar

        private void TitleSearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Rebuilds the results from scratch with a case-sensitive substring match on names,
            // notes first and then workspaces. Empty text matches everything. Example: Work
            // matches "Work log" but not "work log".
            searchList.Clear();
            for (int i = 0; i < Utilities.listNotes.Count; i++)
            {
                if (Utilities.listNotes[i].Name.Contains(TitleSearchBar.Text))
                {
                    searchList.Add(new SearchbarContent
                    {
                        Text = "Open " + Utilities.listNotes[i].Name,
                        Type = SearchEnum.Note,
                        Index = i,
                        Link = ""
                    });
                }
            }

            for (int i = 0; i < Utilities.listNotePads.Count; i++)
            {
                if (Utilities.listNotePads[i].Name.Contains(TitleSearchBar.Text))
                {
                    searchList.Add(new SearchbarContent
                    {
                        Text = "View Notes in " + Utilities.listNotePads[i].Name,
                        Type = SearchEnum.Workspace,
                        Index = i,
                        Link = ""
                    });
                }
            }

            // This exact query text adds a hidden Internal entry with Index 1, which
            // LB_search_SelectionChanged turns into reopening the setup dialog.
            if (TitleSearchBar.Text == "WSD Dialog")
            {
                searchList.Add(new SearchbarContent
                {
                    Text = "Reopen Setup Dialog",
                    Index = 1,
                    Link = "",
                    Type = SearchEnum.Internal
                });
            }

            LB_search.ItemsSource = null;
            LB_search.ItemsSource = searchList;
        }

        private void TitleSearchBar_GotFocus(object sender, RoutedEventArgs e)
        {
            // The entries hold list indices, which new and deleted notes shift.
            TitleSearchBar_TextChanged(sender, null);
            if (Utilities.IsMenuDropAlignmentOff == "0")
            {
                SearchResults_PopUp.HorizontalOffset = 0;
            }
            else
            {
                SearchResults_PopUp.HorizontalOffset = TitleSearchBar.ActualWidth;
            }

            // TopGrid is shown together with the popup; a click on it (TopGrid_MouseDown) closes
            // both.
            SearchResults_PopUp.IsOpen = true;
            TopGrid.Visibility = Visibility.Visible;
        }

        private void TitleSearchBar_LostFocus(object sender, RoutedEventArgs e)
        {
            SearchResults_PopUp.IsOpen = false;
            TopGrid.Visibility = Visibility.Collapsed;
        }

        #endregion SearchBar

        private void LB_search_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Each entry's Type says which list its Index belongs to. Workspace opens the
            // workspace view and clears the open note; Note opens the editor for that note's type.
            // UnselectAll lets the same entry be picked again. It raises this handler once more
            // with index -1, which the check skips.
            if (searchList.Count >= 1)
            {
                if (LB_search.SelectedIndex >= 0)
                {
                    if (searchList[LB_search.SelectedIndex].Type == SearchEnum.Workspace)
                    {
                        Utilities.currentNotesIndex = -1;
                        MainFrame.Content = new ViewNotePad(searchList[LB_search.SelectedIndex].Index);
                    }
                    else if (searchList[LB_search.SelectedIndex].Type == SearchEnum.Note)
                    {
                        Utilities.currentNotesIndex = searchList[LB_search.SelectedIndex].Index;

                        NoteTypes type = Utilities.listNotes[Utilities.currentNotesIndex].Type;
                        if (type == NoteTypes.Tasks)
                        {
                            DataHandler.CreateNoteFolderFile(Utilities.listNotes[Utilities.currentNotesIndex].Name, type);
                            MainFrame.Content = new EditTasks();
                        }
                        else if (type == NoteTypes.Text)
                        {
                            DataHandler.CreateNoteFolderFile(Utilities.listNotes[Utilities.currentNotesIndex].Name, type);
                            MainFrame.Content = new EditText();
                        }
                        else if (type == NoteTypes.Draw)
                        {
                            DataHandler.CreateNoteFolderFile(Utilities.listNotes[Utilities.currentNotesIndex].Name, type);
                            MainFrame.Content = new EditDrawing();
                        }
                    }
                    else if (searchList[LB_search.SelectedIndex].Type == SearchEnum.Internal)
                    {
                        if (searchList[LB_search.SelectedIndex].Index == 1)
                        {
                            SearchResults_PopUp.IsOpen = false;
                            SetupDialog.Visibility = Visibility.Visible;
                            Utilities.isDialogOpen = true;
                        }
                    }

                    LB_search.UnselectAll();
                }
            }
        }

        private void CancelSetup_Btn_Click(object sender, RoutedEventArgs e)
        {
            // SetupProgress.Value is the current page, 1 to 5. Back steps one page: going from 2
            // to 1 shows page 1 and renames this button to Skip, and going from 5 to 4 renames
            // Continue back to Next. On page 1 the button acts as Skip: it closes the dialog and
            // clears IsWelcome, so the dialog does not show on the next start.
            if (SetupProgress.Value > 1)
            {
                SetupProgress.Value--;

                switch (SetupProgress.Value)
                {
                    case 1:
                        Page1.Visibility = Visibility.Visible;
                        Page2.Visibility = Visibility.Collapsed;
                        Page3.Visibility = Visibility.Collapsed;
                        Page4.Visibility = Visibility.Collapsed;
                        Page5.Visibility = Visibility.Collapsed;
                        CancelSetup_Btn.Content = "Skip";
                        break;
                    case 2:
                        Page1.Visibility = Visibility.Collapsed;
                        Page2.Visibility = Visibility.Visible;
                        Page3.Visibility = Visibility.Collapsed;
                        Page4.Visibility = Visibility.Collapsed;
                        Page5.Visibility = Visibility.Collapsed;
                        break;
                    case 3:
                        Page1.Visibility = Visibility.Collapsed;
                        Page2.Visibility = Visibility.Collapsed;
                        Page3.Visibility = Visibility.Visible;
                        Page4.Visibility = Visibility.Collapsed;
                        Page5.Visibility = Visibility.Collapsed;
                        break;
                    case 4:
                        Page1.Visibility = Visibility.Collapsed;
                        Page2.Visibility = Visibility.Collapsed;
                        Page3.Visibility = Visibility.Collapsed;
                        Page4.Visibility = Visibility.Visible;
                        Page5.Visibility = Visibility.Collapsed;
                        ContinueSetup_Btn.Content = "Next";
                        break;
                    case 5:
                        Page1.Visibility = Visibility.Collapsed;
                        Page2.Visibility = Visibility.Collapsed;
                        Page3.Visibility = Visibility.Collapsed;
                        Page4.Visibility = Visibility.Collapsed;
                        Page5.Visibility = Visibility.Visible;
                        break;
                }
            }
            else
            {
                SetupDialog.Visibility = Visibility.Collapsed;
                Utilities.isDialogOpen = false;
                RaltaRo.Properties.Settings.Default.IsWelcome = false;
                RaltaRo.Properties.Settings.Default.Save();
            }
        }

        private void ContinueSetup_Btn_Click(object sender, RoutedEventArgs e)
        {
            // Forward counterpart. Going from 1 to 2 renames the left button to Back, and going
            // from 4 to 5 renames this one to Finish. On page 5 it closes the dialog like Skip and
            // clears IsWelcome. Case 1 is never reached after an increment.
            if (SetupProgress.Value < 5)
            {
                SetupProgress.Value++;

                switch (SetupProgress.Value)
                {
                    case 1:
                        Page1.Visibility = Visibility.Visible;
                        Page2.Visibility = Visibility.Collapsed;
                        Page3.Visibility = Visibility.Collapsed;
                        Page4.Visibility = Visibility.Collapsed;
                        Page5.Visibility = Visibility.Collapsed;
                        break;
                    case 2:
                        Page1.Visibility = Visibility.Collapsed;
                        Page2.Visibility = Visibility.Visible;
                        Page3.Visibility = Visibility.Collapsed;
                        Page4.Visibility = Visibility.Collapsed;
                        Page5.Visibility = Visibility.Collapsed;
                        CancelSetup_Btn.Content = "Back";
                        break;
                    case 3:
                        Page1.Visibility = Visibility.Collapsed;
                        Page2.Visibility = Visibility.Collapsed;
                        Page3.Visibility = Visibility.Visible;
                        Page4.Visibility = Visibility.Collapsed;
                        Page5.Visibility = Visibility.Collapsed;
                        break;
                    case 4:
                        Page1.Visibility = Visibility.Collapsed;
                        Page2.Visibility = Visibility.Collapsed;
                        Page3.Visibility = Visibility.Collapsed;
                        Page4.Visibility = Visibility.Visible;
                        Page5.Visibility = Visibility.Collapsed;
                        break;
                    case 5:
                        Page1.Visibility = Visibility.Collapsed;
                        Page2.Visibility = Visibility.Collapsed;
                        Page3.Visibility = Visibility.Collapsed;
                        Page4.Visibility = Visibility.Collapsed;
                        Page5.Visibility = Visibility.Visible;
                        ContinueSetup_Btn.Content = "Finish";
                        break;
                }
            }
            else
            {
                SetupDialog.Visibility = Visibility.Collapsed;
                Utilities.isDialogOpen = false;
                RaltaRo.Properties.Settings.Default.IsWelcome = false;
                RaltaRo.Properties.Settings.Default.Save();
            }
        }

        private void SettingsLink_Btn_Click(object sender, RoutedEventArgs e)
        {
            // Leaves setup for the settings page. The dialog is hidden but IsWelcome stays set, so
            // it shows again on the next start.
            Utilities.currentNotesIndex = -1;
            RaltaRo.Properties.Settings.Default.LastNoteIndex = Utilities.currentNotesIndex;
            RaltaRo.Properties.Settings.Default.Save();
            MainFrame.Content = new Settings();
            SetupDialog.Visibility = Visibility.Collapsed;
            Utilities.isDialogOpen = false;
        }

        private void CB_Mode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The index follows the layout set in the constructor: 0 is system, 1 and 2 are the
            // fixed themes, and 3 and up are custom themes.
            Themes.SetMode(CB_Mode.SelectedIndex);
        }

        private void CB_AutoStart_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            using RegistryKey rk = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run", true);

            // Uses the current user's Run key, disposed at the end of the method by the using
            // declaration. The value is written only when it is missing and removed only when it
            // is present, and the AutoStart setting changes only together with the registry.
            if (CB_AutoStart.SelectedIndex == 0)
            {
                if (rk.GetValue("Notivity") == null)
                {
                    RaltaRo.Properties.Settings.Default.AutoStart = true;
                    // The running executable's full path is stored, so Windows starts this file at
                    // logon.
                    string path = Process.GetCurrentProcess().MainModule.FileName;
                    rk.SetValue("Notivity", path);
                }
            }
            else if (CB_AutoStart.SelectedIndex == 1)
            {
                if (rk.GetValue("Notivity") != null)
                {
                    RaltaRo.Properties.Settings.Default.AutoStart = false;
                    rk.DeleteValue("Notivity", false);
                }
            }

            RaltaRo.Properties.Settings.Default.Save();
        }

        private void RB_bu_always_Click(object sender, RoutedEventArgs e)
        {
            // Frequency and countdown are set equal, so a new interval counts from this choice. A
            // frequency of 1 backs up on every close.
            RaltaRo.Properties.Settings.Default.BU_Frequency = 1;
            RaltaRo.Properties.Settings.Default.BU_Time = 1;
            RaltaRo.Properties.Settings.Default.Save();
        }

        private void RB_bu_five_Click(object sender, RoutedEventArgs e)
        {
            // A backup on every fifth close, counting from now.
            RaltaRo.Properties.Settings.Default.BU_Frequency = 5;
            RaltaRo.Properties.Settings.Default.BU_Time = 5;
            RaltaRo.Properties.Settings.Default.Save();
        }

        private void RB_never_Click(object sender, RoutedEventArgs e)
        {
            // -1 in both fields makes OnClosed skip backups entirely.
            RaltaRo.Properties.Settings.Default.BU_Frequency = -1;
            RaltaRo.Properties.Settings.Default.BU_Time = -1;
            RaltaRo.Properties.Settings.Default.Save();
        }

        private void RB_bu_ten_Click(object sender, RoutedEventArgs e)
        {
            // A backup on every tenth close, counting from now.
            RaltaRo.Properties.Settings.Default.BU_Frequency = 10;
            RaltaRo.Properties.Settings.Default.BU_Time = 10;
            RaltaRo.Properties.Settings.Default.Save();
        }

        private void LB_NotesinPad_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Entries hold listNotes positions. After opening, the selection is cleared so the
            // same note can be clicked again; this re-enters here with index -1, which the check
            // skips.
            if (NotepadList.Count >= 1 && LB_NotesinPad.SelectedIndex >= 0)
            {
                if (NotepadList[LB_NotesinPad.SelectedIndex].Type == SearchEnum.Note)
                {
                    Utilities.currentNotesIndex = NotepadList[LB_NotesinPad.SelectedIndex].Index;

                    NoteTypes type = Utilities.listNotes[Utilities.currentNotesIndex].Type;
                    if (type == NoteTypes.Tasks)
                    {
                        DataHandler.CreateNoteFolderFile(Utilities.listNotes[Utilities.currentNotesIndex].Name, type);
                        MainFrame.Content = new EditTasks();
                    }
                    else if (type == NoteTypes.Text)
                    {
                        DataHandler.CreateNoteFolderFile(Utilities.listNotes[Utilities.currentNotesIndex].Name, type);
                        MainFrame.Content = new EditText();
                    }
                    else if (type == NoteTypes.Draw)
                    {
                        DataHandler.CreateNoteFolderFile(Utilities.listNotes[Utilities.currentNotesIndex].Name, type);
                        MainFrame.Content = new EditDrawing();
                    }

                    foreach (Window window in Application.Current.Windows)
                    {
                        if (window.GetType() == typeof(PopOutMarkdown_Win))
                        {
                            window.Close();
                        }
                    }
                }

                LB_NotesinPad.UnselectAll();
            }
        }

        private void import_btn_Click(object sender, RoutedEventArgs e)
        {
            Import();
        }

        private void Import()
        {
            // A modal warning comes first, then the folder picker. DataHandler.Import runs only
            // when a folder was confirmed. The keyboard timer keeps ticking while these dialogs
            // are open.
            _ = new TellBox("Make sure you select a note folder! \r\nModified files can break during import, so also make sure that the folder is complete.", "Warning").ShowDialog();
            VistaFolderBrowserDialog dlg = new();
            dlg.ShowNewFolderButton = true;
            if (dlg.ShowDialog() == true)
            {
                DataHandler.Import(dlg.SelectedPath);
            }
        }

        private void NewNoteinWS_Btn_Click(object sender, RoutedEventArgs e)
        {
            // Needs an open note, because the title reads its workspace. The button is visible
            // only while a note is open.
            AddNoteWindow.Visibility = Visibility.Visible;
            Utilities.isDialogOpen = true;
            TB_DialogTitle.Text = "Add note to " + Utilities.listNotes[Utilities.currentNotesIndex].NotePad;
        }

        private void NotepadName_TB_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Only the user's typing renames, and only a workspace the note is in; the timer's
            // text and the placeholder of a note without one rename nothing.
            if (Utilities.currentNotesIndex >= 0 && !string.IsNullOrEmpty(NotepadName_TB.Text.Trim()) && NotepadName_TB.IsFocused && !string.IsNullOrEmpty(Utilities.listNotes[Utilities.currentNotesIndex].NotePad))
            {
                TextBox tb = sender as TextBox;
                bool nameIsFree = true;

                // nameIsFree stays true only when the typed name is not used by any workspace.
                foreach (NB_Content item in Utilities.listNotePads)
                {
                    if (item.Name == tb.Text.Trim())
                    {
                        nameIsFree = false;
                        break;
                    }
                }

                // The workspace's old name is read from the note before any rename. padIndex stays
                // 0 when no workspace has that name.
                string oldNotePad = Utilities.listNotes[Utilities.currentNotesIndex].NotePad;

                int padIndex = 0;
                for (int i = 0; i < Utilities.listNotePads.Count; i++)
                {
                    if (oldNotePad == Utilities.listNotePads[i].Name)
                    {
                        padIndex = i;
                        break;
                    }
                }

                // A free name renames on every keystroke: the workspace and every note in it get
                // the new text, and the window title is rebuilt. Example with workspaces Home and
                // Work, renaming Home: typing Wor renames it to Wor. Adding k gives Work, which is
                // taken, so an error shows and the box returns to Wor.
                if (nameIsFree)
                {
                    Utilities.listNotePads[padIndex].Name = tb.Text;

                    foreach (NotesContent item in Utilities.listNotes)
                    {
                        if (item.NotePad == oldNotePad)
                        {
                            item.NotePad = tb.Text;
                        }
                    }

                    UpdateTitle("Notivity - " + Utilities.listNotes[Utilities.currentNotesIndex].NotePad + " / " + Utilities.listNotes[Utilities.currentNotesIndex].Name + " (" + Utilities.listNotes[Utilities.currentNotesIndex].Type.ToString() + ")");
                }
                else
                {
                    // A taken name that is the workspace's own, such as the unchanged name
                    // retyped, gives no error.
                    if (tb.Text != Utilities.listNotePads[padIndex].Name)
                    {
                        _ = new TellBox("This name is already taken", "Error").ShowDialog();
                        tb.Text = Utilities.listNotePads[padIndex].Name;
                    }
                }
                // Saves after every change that passes the checks above, including the reverted
                // case.
                DataHandler.Save();
            }
        }

        private void NotepadName_TB_LostFocus(object sender, RoutedEventArgs e)
        {
            // Catches a box left empty or blank, which TextChanged never applies. The text then
            // still differs from the note's workspace, so an error shows and the real name is put
            // back.
            if (Utilities.currentNotesIndex >= 0 && NotepadName_TB.Text != Utilities.listNotes[Utilities.currentNotesIndex].NotePad)
            {
                _ = new TellBox("Please make sure that you use a valid name.", "Error").ShowDialog();
                NotepadName_TB.Text = Utilities.listNotes[Utilities.currentNotesIndex].NotePad;
            }
        }

        private void AddTaskNote_Btn_Click(object sender, RoutedEventArgs e)
        {
            // Closes the dialog, then inserts the new note at index 0. The initializer reads the
            // workspace from the open note before Insert shifts every index by one.
            // currentNotesIndex is then set to 0, the new note, before its editor is built.
            // CheckName supplies the name, and the note's folder and file are created before the
            // save.
            AddNoteWindow.Visibility = Visibility.Collapsed;
            Utilities.isDialogOpen = false;

            // Create Note
            string name = Utilities.CheckName();
            Utilities.listNotes.Insert(0, new NotesContent {
                Name = name,
                Date = DateTime.Now,
                DateString = DateTime.Now.ToShortDateString(),
                Type = NoteTypes.Tasks,
                NotePad = Utilities.listNotes[Utilities.currentNotesIndex].NotePad,
                TypeIcon = "\uF0AE",
                ImagePath = "pack://application:,,,/BELTAZO-NoTas;component/img/TaskMode.png"
            });
            DataHandler.CreateNoteFolderFile(name, NoteTypes.Tasks);
            DataHandler.Save();
            Utilities.currentNotesIndex = 0;
            MainFrame.Content = new EditTasks();
        }

        private void AddTextNote_Btn_Click(object sender, RoutedEventArgs e)
        {
            // Same steps as AddTaskNote_Btn_Click, for a text note.
            AddNoteWindow.Visibility = Visibility.Collapsed;
            Utilities.isDialogOpen = false;

            // Create Note
            string name = Utilities.CheckName();
            Utilities.listNotes.Insert(0, new NotesContent {
                Name = name,
                Date = DateTime.Now,
                DateString = DateTime.Now.ToShortDateString(),
                Type = NoteTypes.Text,
                NotePad = Utilities.listNotes[Utilities.currentNotesIndex].NotePad,
                TypeIcon = "\uF15C",
                ImagePath = "pack://application:,,,/BELTAZO-NoTas;component/img/TextMode.png"
            });
            DataHandler.CreateNoteFolderFile(name, NoteTypes.Text);
            DataHandler.Save();
            Utilities.currentNotesIndex = 0;
            MainFrame.Content = new EditText();
        }

        private void AddDrawNote_Btn_Click(object sender, RoutedEventArgs e)
        {
            // Same steps as AddTaskNote_Btn_Click, for a drawing note.
            AddNoteWindow.Visibility = Visibility.Collapsed;
            Utilities.isDialogOpen = false;

            // Create Note
            string name = Utilities.CheckName();
            Utilities.listNotes.Insert(0, new NotesContent {
                Name = name,
                Date = DateTime.Now,
                DateString = DateTime.Now.ToShortDateString(),
                Type = NoteTypes.Draw,
                NotePad = Utilities.listNotes[Utilities.currentNotesIndex].NotePad,
                TypeIcon = "\uF5AE",
                ImagePath = "pack://application:,,,/BELTAZO-NoTas;component/img/DrawMode.png"
            });
            DataHandler.CreateNoteFolderFile(name, NoteTypes.Draw);
            DataHandler.Save();
            Utilities.currentNotesIndex = 0;
            MainFrame.Content = new EditDrawing();
        }

        private void ViewWS_Btn_Click(object sender, RoutedEventArgs e)
        {
            // Finds the workspace by the name in the side panel's box, opens its view and clears
            // the open note. With no match, the page stays unchanged.
            for (int i = 0; i < Utilities.listNotePads.Count; i++)
            {
                if (Utilities.listNotePads[i].Name == NotepadName_TB.Text)
                {
                    MainFrame.Content = new ViewNotePad(i);
                    Utilities.currentNotesIndex = -1;
                    break;
                }
            }
        }

        private void EditWorkspace_Btn_Click(object sender, RoutedEventArgs e)
        {
            // Setting isDialogOpen pauses the keyboard shortcuts while the edit dialog is shown.
            EditWSDialog.Visibility = Visibility.Visible;
            Utilities.isDialogOpen = true;
        }

        private void EditSearchIMG_Btn_Click(object sender, RoutedEventArgs e)
        {
            // Only fills the path box; nothing is stored until the dialog is confirmed.
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = "PNG|*.png|JPG|*.jpg;*.jpeg|GIF|*.gif|Bitmap|*.bmp|WEBP|*.webp|ICO|*.ico|All files|*.*";
            if (dlg.ShowDialog() == true)
            {
                TB_WSImage.Text = dlg.FileName;
            }
        }

        private void EditCancelSetup_Btn_Click(object sender, RoutedEventArgs e)
        {
            EditWSDialog.Visibility = Visibility.Collapsed;
            Utilities.isDialogOpen = false;
        }

        private void EditContinueSetup_Btn_Click(object sender, RoutedEventArgs e)
        {
            // Needs a non-blank path to an existing file. The workspace is found by the open
            // note's workspace name, falling back to index 0. Its Image is set and saved, and the
            // side-panel image is reloaded; a load failure shows an empty image instead of
            // throwing.
            if (!string.IsNullOrEmpty(TB_WSImage.Text.Trim()))
            {
                if (File.Exists(TB_WSImage.Text.Trim()))
                {
                    int index = 0;
                    for (int i = 0; i < Utilities.listNotePads.Count; i++)
                    {
                        if (Utilities.listNotePads[i].Name == Utilities.listNotes[Utilities.currentNotesIndex].NotePad)
                        {
                            index = i;
                            break;
                        }
                    }

                    Utilities.listNotePads[index].Image = TB_WSImage.Text.Trim();
                    DataHandler.Save();
                    try
                    {
                        WS_Image.Source = new BitmapImage(new Uri(Utilities.listNotePads[index].Image));
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.Message);
                        WS_Image.Source = new BitmapImage();
                    }
                    EditWSDialog.Visibility = Visibility.Collapsed;
                    Utilities.isDialogOpen = false;
                }
                else
                {
                    _ = new TellBox("The selected file does not exist, please select another file..", "Error").ShowDialog();
                }
            }
            else
            {
                _ = new TellBox("Please make sure that you use valid names.", "Error").ShowDialog();
            }
        }

        private void DeleteWorkspace_Btn_Click(object sender, RoutedEventArgs e)
        {
            // The name shown in the side panel is the one deleted. Only a confirmed dialog deletes
            // it, through DeleteController, and then returns to the notes page.
            var confirmed = (new TellBox("Do you really want to delete " + NotepadName_TB.Text + "? All included notes will be deleted as well. This can never be undone!", "Delete "+ NotepadName_TB.Text, Visibility.Visible, 0)).ShowDialog();
            if (confirmed == true)
            {
                DeleteController.DeleteWorkspace(NotepadName_TB.Text);
                MainFrame.Content = new Notes();
            }
        }

        private void CloseAddNote_Btn_Click(object sender, RoutedEventArgs e)
        {
            AddNoteWindow.Visibility = Visibility.Collapsed;
            Utilities.isDialogOpen = false;
        }

        private void LB_LinkIn_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // File and Website entries are opened by the shell with their Path, and a failure
            // shows its message. For note entries, Path holds a note name that is looked up in
            // listNotes. A name no longer present makes the entry do nothing.
            if (LB_LinkIn.SelectedIndex >= 0)
            {
                NoteTypes type = Utilities.linksInThisNote[LB_LinkIn.SelectedIndex].Type;

                if (type == NoteTypes.File)
                {
                    try
                    {
                        Process.Start(
                            new ProcessStartInfo(Utilities.linksInThisNote[LB_LinkIn.SelectedIndex].Path)
                            {
                                UseShellExecute = true
                            }
                            );
                    }
                    catch (Exception ex)
                    {
                        _ = new TellBox(ex.Message ?? "", "Error").ShowDialog();
                    }
                }
                else if (type == NoteTypes.Website)
                {
                    try
                    {
                        Process.Start(
                            new ProcessStartInfo(Utilities.linksInThisNote[LB_LinkIn.SelectedIndex].Path)
                            {
                                UseShellExecute = true
                            }
                            );
                    }
                    catch (Exception ex)
                    {
                        _ = new TellBox(ex.Message ?? "", "Error").ShowDialog();
                    }
                }
                else if (type == NoteTypes.Draw && GetNoteIndex(Utilities.linksInThisNote[LB_LinkIn.SelectedIndex].Path) >= 0)
                {
                    // Switches the open note and builds the editor for the linked type after its
                    // folder and file are created; pop-out markdown windows are then closed. The
                    // Text and Tasks branches below do the same.
                    Utilities.currentNotesIndex = GetNoteIndex(Utilities.linksInThisNote[LB_LinkIn.SelectedIndex].Path);
                    DataHandler.CreateNoteFolderFile(Utilities.listNotes[Utilities.currentNotesIndex].Name, NoteTypes.Draw);
                    MainFrame.Content = new EditDrawing();
                    foreach (Window window in Application.Current.Windows)
                    {
                        if (window.GetType() == typeof(PopOutMarkdown_Win))
                        {
                            window.Close();
                        }
                    }
                }
                else if (type == NoteTypes.Text && GetNoteIndex(Utilities.linksInThisNote[LB_LinkIn.SelectedIndex].Path) >= 0)
                {
                    Utilities.currentNotesIndex = GetNoteIndex(Utilities.linksInThisNote[LB_LinkIn.SelectedIndex].Path);
                    DataHandler.CreateNoteFolderFile(Utilities.listNotes[Utilities.currentNotesIndex].Name, NoteTypes.Text);
                    MainFrame.Content = new EditText();
                    foreach (Window window in Application.Current.Windows)
                    {
                        if (window.GetType() == typeof(PopOutMarkdown_Win))
                        {
                            window.Close();
                        }
                    }
                }
                else if (type == NoteTypes.Tasks && GetNoteIndex(Utilities.linksInThisNote[LB_LinkIn.SelectedIndex].Path) >= 0)
                {
                    Utilities.currentNotesIndex = GetNoteIndex(Utilities.linksInThisNote[LB_LinkIn.SelectedIndex].Path);
                    DataHandler.CreateNoteFolderFile(Utilities.listNotes[Utilities.currentNotesIndex].Name, NoteTypes.Tasks);
                    MainFrame.Content = new EditTasks();

                    foreach (Window window in Application.Current.Windows)
                    {
                        if (window.GetType() == typeof(PopOutMarkdown_Win))
                        {
                            window.Close();
                        }
                    }
                }
            }
        }

        int GetNoteIndex(string name)
        {
            // Returns the first note whose name equals the given one exactly, or -1 when none
            // does.
            for (int i = 0; i < Utilities.listNotes.Count; i++)
            {
                if (name == Utilities.listNotes[i].Name)
                {
                    return i;
                }
            }

            return -1;
        }

        private void LB_opened_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The entry is found by its name, as new and deleted notes shift the indices.
            if (LB_opened.SelectedIndex >= 0 && NoteManagement.GetNoteIndex(Utilities.recentlyOpened[LB_opened.SelectedIndex].Path) >= 0)
            {
                Utilities.currentNotesIndex = NoteManagement.GetNoteIndex(Utilities.recentlyOpened[LB_opened.SelectedIndex].Path);

                NoteTypes type = Utilities.listNotes[Utilities.currentNotesIndex].Type;
                if (type == NoteTypes.Tasks)
                {
                    DataHandler.CreateNoteFolderFile(Utilities.listNotes[Utilities.currentNotesIndex].Name, type);
                    MainFrame.Content = new EditTasks();
                }
                else if (type == NoteTypes.Text)
                {
                    DataHandler.CreateNoteFolderFile(Utilities.listNotes[Utilities.currentNotesIndex].Name, type);
                    MainFrame.Content = new EditText();
                }
                else if (type == NoteTypes.Draw)
                {
                    DataHandler.CreateNoteFolderFile(Utilities.listNotes[Utilities.currentNotesIndex].Name, type);
                    MainFrame.Content = new EditDrawing();
                }

                foreach (Window window in Application.Current.Windows)
                {
                    if (window.GetType() == typeof(PopOutMarkdown_Win))
                    {
                        window.Close();
                    }
                }
            }
        }

        private void LB_Pages_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Hands the chosen position in Utilities.pages to the editor through
            // Utilities.goToPageIndex.
            if (LB_Pages.SelectedIndex >= 0)
            {
                Utilities.goToPageIndex = LB_Pages.SelectedIndex;
            }
        }

        private void LB_NotesinPad_GotFocus(object sender, RoutedEventArgs e)
        {
        }

        private void TopGrid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // The overlay shown with the search popup catches clicks outside it and closes both.
            SearchResults_PopUp.IsOpen = false;
            TopGrid.Visibility = Visibility.Collapsed;
        }

        private void ToggleMaximize(object s, RoutedEventArgs e)
        {
            // The style goes to single border before the state changes, as with minimize, and
            // OnActivated sets it back to None. Toggles between Maximized and Normal.
            this.WindowStyle = WindowStyle.SingleBorderWindow;
            this.WindowState = WindowState == WindowState.Maximized ? WindowState.Normal : WindowState.Maximized;
        }
    }
}
