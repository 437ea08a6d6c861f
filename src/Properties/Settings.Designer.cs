//------------------------------------------------------------------------------
// The program's user settings, kept by ApplicationSettingsBase in the user's config file.
//------------------------------------------------------------------------------

namespace RaltaRo.Properties
{
    public sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default => defaultInstance;

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("False")]
        public bool LoopMedia
        {
            get => (bool)this["LoopMedia"];
            set => this["LoopMedia"] = value;
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("-1")]
        public int LastOpenNoteIndex
        {
            get => (int)this["LastOpenNoteIndex"];
            set => this["LastOpenNoteIndex"] = value;
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("-1")]
        public int LastNoteIndex
        {
            get => (int)this["LastNoteIndex"];
            set => this["LastNoteIndex"] = value;
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("")]
        public string UserDataLocation
        {
            get => (string)this["UserDataLocation"];
            set => this["UserDataLocation"] = value;
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("True")]
        public bool IsSystemMode
        {
            get => (bool)this["IsSystemMode"];
            set => this["IsSystemMode"] = value;
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("0")]
        public int Theme
        {
            get => (int)this["Theme"];
            set => this["Theme"] = value;
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("0")]
        public int ThemeID
        {
            get => (int)this["ThemeID"];
            set => this["ThemeID"] = value;
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("False")]
        public bool AutoStart
        {
            get => (bool)this["AutoStart"];
            set => this["AutoStart"] = value;
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("-1")]
        public int BU_Frequency
        {
            get => (int)this["BU_Frequency"];
            set => this["BU_Frequency"] = value;
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("-1")]
        public int BU_Time
        {
            get => (int)this["BU_Time"];
            set => this["BU_Time"] = value;
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("True")]
        public bool IsWelcome
        {
            get => (bool)this["IsWelcome"];
            set => this["IsWelcome"] = value;
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("True")]
        public bool TipsActivated
        {
            get => (bool)this["TipsActivated"];
            set => this["TipsActivated"] = value;
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("False")]
        public bool SidebarAligntCenter
        {
            get => (bool)this["SidebarAligntCenter"];
            set => this["SidebarAligntCenter"] = value;
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("True")]
        public bool NewUpdate
        {
            get => (bool)this["NewUpdate"];
            set => this["NewUpdate"] = value;
        }

        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("0")]
        public int SoundInputDeviceID
        {
            get => (int)this["SoundInputDeviceID"];
            set => this["SoundInputDeviceID"] = value;
        }

        /// <summary>The address of the update server that GetWebData asks for versions and changelog.</summary>
        [global::System.Configuration.UserScopedSetting]
        [global::System.Configuration.DefaultSettingValue("http://localhost:5080/")]
        public string UpdateServer
        {
            get => (string)this["UpdateServer"];
            set => this["UpdateServer"] = value;
        }
    }
}
