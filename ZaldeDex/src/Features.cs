/*
 * Holds feature key strings grouped by screen: one plain constant, then four nested static classes
 * for the panel menu, its audio source pages, NetMic button actions and the administrator menu.
 * Each nested class uses its own type name as a prefix, so every key reads ClassName.Item, for
 * example Control_Panel_Menu.Sessions. The prefix keeps equal item names apart, such as the two
 * Sessions keys and the two Playlist keys.
 */
namespace ZaldeDex
{
    /// <summary>
    /// Trida nahrazujici priznaky v databazi. U zbytku entit databaz bude nahrazena kodem.
    /// </summary>
    public static class Features
    {
        #region Test feature

        /// <summary>
        /// A plain constant with no prefix, so its value is just its own identifier text.
        /// </summary>
        public const string Control_Panel_Logged = "Control_Panel_Logged";

        #endregion

        #region Control_Panel_Menu

        public static class Control_Panel_Menu
        {
            /// <summary>
            /// typeof(...).Name gives the simple nested class name, without Features or the
            /// namespace, so renaming the class changes every key below it. FeatureName must stay
            /// declared first, because static initializers run in text order and a key set earlier
            /// would see null, giving ".Sessions".
            /// </summary>
            private static readonly string FeatureName = typeof(Control_Panel_Menu).Name;

            /// <summary>
            /// Yields Control_Panel_Menu.Sessions, distinct from
            /// Control_Panel_Administrator_Menu.Sessions.
            /// </summary>
            public static readonly string Sessions = FeatureName + "." + "Sessions";
            public static readonly string Destinations_And_Zones = FeatureName + "." + "Destinations_And_Zones";
            public static readonly string Audio_Sources = FeatureName + "." + "Audio_Sources";
            public static readonly string Scheduler = FeatureName + "." + "Scheduler";
            public static readonly string MicroSD = FeatureName + "." + "MicroSD";
            public static readonly string Users = FeatureName + "." + "Users";
            public static readonly string Administrator = FeatureName + "." + "Administrator";
        }

        #endregion

        #region Control_Panel_Audio_Sources

        /// <summary>
        /// Eleven keys, one per audio source kind, each prefixed Control_Panel_Audio_Sources.
        /// </summary>
        public static class Control_Panel_Audio_Sources
        {
            private static readonly string FeatureName = typeof(Control_Panel_Audio_Sources).Name;

            public static readonly string Hardware_Input = FeatureName + "." + "Hardware_Input";
            public static readonly string Playlist = FeatureName + "." + "Playlist";
            public static readonly string Internet_Radio = FeatureName + "." + "Internet_Radio";
            public static readonly string User_Input = FeatureName + "." + "User_Input";
            public static readonly string NetMic = FeatureName + "." + "NetMic";
            public static readonly string NetStreamer = FeatureName + "." + "NetStreamer";
            public static readonly string Set_Of_User_Inputs = FeatureName + "." + "Set_Of_User_Inputs";
            public static readonly string VoIP = FeatureName + "." + "VoIP";
            public static readonly string RTP = FeatureName + "." + "RTP";
            /// <summary>
            /// The field is SIPMike but the suffix is SipMike, so the value is
            /// Control_Panel_Audio_Sources.SipMike; compare by the string, not the field name.
            /// </summary>
            public static readonly string SIPMike = FeatureName + "." + "SipMike";
            public static readonly string Bridge = FeatureName + "." + "Bridge";
        }

        #endregion

        #region Control_Panel_NetMic_Button_Action

        public static class Control_Panel_NetMic_Button_Action
        {
            private static readonly string FeatureName = typeof(Control_Panel_NetMic_Button_Action).Name;

            public static readonly string None = FeatureName + "." + "None";
            public static readonly string Destination = FeatureName + "." + "Destination";
            /// <summary>
            /// Yields Control_Panel_NetMic_Button_Action.Playlist, separate from
            /// Control_Panel_Audio_Sources.Playlist.
            /// </summary>
            public static readonly string Playlist = FeatureName + "." + "Playlist";
        }

        #endregion

        #region Control_Panel_Administrator_Menu

        /// <summary>
        /// Fifteen keys for administrator pages, each prefixed Control_Panel_Administrator_Menu.
        /// </summary>
        public static class Control_Panel_Administrator_Menu
        {
            private static readonly string FeatureName = typeof(Control_Panel_Administrator_Menu).Name;

            public static readonly string General = FeatureName + "." + "General";
            public static readonly string Audio_Devices = FeatureName + "." + "Audio_Devices";
            public static readonly string Sessions = FeatureName + "." + "Sessions";
            public static readonly string Licenses = FeatureName + "." + "Licenses";
            public static readonly string Multicast_Addresses = FeatureName + "." + "Multicast_Addresses";
            public static readonly string API = FeatureName + "." + "API";
            public static readonly string Communication_Properties = FeatureName + "." + "Communication_Properties";
            public static readonly string Expanded_Settings = FeatureName + "." + "Expanded_Settings";
            public static readonly string NetSpeaker_Connections = FeatureName + "." + "NetSpeaker_Connections";
            public static readonly string NetSpeaker_Scanner = FeatureName + "." + "NetSpeaker_Scanner";
            public static readonly string Server_Authorization = FeatureName + "." + "Server_Authorization";
            public static readonly string Database = FeatureName + "." + "Database";
            public static readonly string Trace = FeatureName + "." + "Trace";
            public static readonly string XML_Scripts_Settings = FeatureName + "." + "XML_Scripts_Settings";
            public static readonly string File_Manager = FeatureName + "." + "File_Manager";
        }

        #endregion
    }
}
