using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using CommonUtils;
using ZaldeDex.Common;

namespace ZaldeDex
{
    /// <summary>
    /// The control panel's own settings of this machine, kept in LocalSettings.xml in the config
    /// folder.
    /// </summary>
    [Serializable]
    public class AdminLocalSettings
    {
        /// <summary>Narrowest column width when detail lists fit their columns.</summary>
        public int m_detailedViewMinimumColumnHeaderWidth = 60;
        /// <summary>The hardware output used for listening in to a session; -1 is none.</summary>
        public decimal m_listeningInHwId = -1;
        public bool m_destinationsTreeShowBigIcons;
        public bool m_sessionCanBeDeselected;
        public bool m_showFreerideSessions;
        public bool m_generatedPlaylistsEnabled;
        public bool m_showSites;
    }

    /// <summary>
    /// The user's key and mouse mapping of the sessions screen, kept in ActionMapping.xml.
    /// </summary>
    [Serializable]
    public class AdminActionMappingPref
    {
        public UIActionsManager m_SessionsUIManager = new UIActionsManager();
    }

    /// <summary>
    /// State the views of the control panel share: the config storage, the local settings, the
    /// user's rights and the image lists of the speaker and source lists. Init runs once at start
    /// (after login), SaveSettings at exit.
    /// </summary>
    public static class AdminMain
    {
        public const string LocalSettingsFile = "LocalSettings.xml";
        public const string ActionMappingFile = "ActionMapping.xml";

        public static AppStorage m_ConfigStorage;
        public static AdminLocalSettings m_localSettings = new AdminLocalSettings();
        public static AdminActionMappingPref m_UserActionMapping;
        /// <summary>Set at login: whether the logged user administers the system.</summary>
        public static bool m_UserIsAdmin;

        private static ImageList s_SpeakersListSmallImages;
        private static ImageList s_SpeakersListLargeImages;
        private static ImageList s_SourcesListSmallImages;
        private static ImageList s_SourcesListLargeImages;

        /// <summary>
        /// Set while a view saves each change at once (the sessions screen) rather than on request.
        /// </summary>
        public static bool AutoSave { get; set; }

        public static bool GeneratedPlaylistsEnabled
        {
            get { return m_localSettings.m_generatedPlaylistsEnabled; }
        }

        public static bool ShowSites
        {
            get { return m_localSettings.m_showSites; }
        }

        /// <summary>
        /// Image lists of the speaker lists: ten images, then the same ten highlighted.
        /// </summary>
        public static ImageList SpeakersListSmallImages
        {
            get { return s_SpeakersListSmallImages ?? (s_SpeakersListSmallImages = CreateImageList(20, 16)); }
        }

        public static ImageList SpeakersListLargeImages
        {
            get { return s_SpeakersListLargeImages ?? (s_SpeakersListLargeImages = CreateImageList(20, 32)); }
        }

        /// <summary>
        /// Image lists of the source lists: five images, then the same five highlighted.
        /// </summary>
        public static ImageList SourcesListSmallImages
        {
            get { return s_SourcesListSmallImages ?? (s_SourcesListSmallImages = CreateImageList(10, 16)); }
        }

        public static ImageList SourcesListLargeImages
        {
            get { return s_SourcesListLargeImages ?? (s_SourcesListLargeImages = CreateImageList(10, 32)); }
        }

        /// <summary>
        /// Loads the local settings and the action mapping from the storage's config folder;
        /// missing or broken files give the defaults.
        /// </summary>
        public static void Init(AppStorage configStorage)
        {
            m_ConfigStorage = configStorage;
            Directory.CreateDirectory(configStorage.GetConfigPath());
            AdminLocalSettings settings = null;
            Serializer.Deserialize(configStorage.GetConfigFilePath(LocalSettingsFile), ref settings);
            m_localSettings = settings ?? new AdminLocalSettings();
            AdminActionMappingPref mapping = null;
            if (Serializer.Deserialize(configStorage.GetConfigFilePath(ActionMappingFile), ref mapping))
                m_UserActionMapping = mapping;
        }

        public static void SaveSettings()
        {
            if (m_ConfigStorage == null)
                return;
            Serializer.Serialize(m_ConfigStorage.GetConfigFilePath(LocalSettingsFile), m_localSettings);
            if (m_UserActionMapping != null)
                Serializer.Serialize(m_ConfigStorage.GetConfigFilePath(ActionMappingFile), m_UserActionMapping);
        }

        /// <summary>
        /// A new image list with the same size, depth and images, for a control that changes its
        /// list without touching the shared one.
        /// </summary>
        public static ImageList CloneImageList(ImageList source)
        {
            ImageList clone = new ImageList();
            clone.ColorDepth = source.ColorDepth;
            clone.ImageSize = source.ImageSize;
            clone.TransparentColor = source.TransparentColor;
            foreach (Image image in source.Images)
                clone.Images.Add((Image)image.Clone());
            return clone;
        }

        private static ImageList CreateImageList(int count, int size)
        {
            ImageList list = new ImageList();
            list.ColorDepth = ColorDepth.Depth32Bit;
            list.ImageSize = new Size(size, size);
            for (int i = 0; i < count; i++)
                list.Images.Add(new Bitmap(size, size));
            return list;
        }
    }
}
