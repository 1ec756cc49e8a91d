/*
 * Holds the user settings that AppMain reads and writes as XML through XmlSerializer. Public
 * instance fields become elements, while static fields and firstRun are left out.
 */
using System;

using CommonUtils;
using System.Xml.Serialization;


namespace CommonAppAPI
{
    [Serializable()]
    public class AppPref
    {
        /// <summary>
        /// Set only in memory, by AppMain.LoadSettings, when no settings file could be used.
        /// </summary>
        [NonSerialized]
        [XmlIgnore]
        public bool firstRun;

        public bool m_IsMaximized;

        public bool m_ShowBasicViewName;
        public bool m_ShowVisiblePar;
        public string m_Language;

        public int m_MainX;
        public int m_MainY;
        public int m_MainSizeX;
        public int m_MainSizeY;
        /// <summary>
        /// Default size for a new window; these fields are static, so they are not stored in the
        /// file.
        /// </summary>
        public static int m_InitialSizeX = 648;
        public static int m_InitialSizeY = 488;

        // Start view settings
        public string m_StartView;

        // Development settings

        public bool m_ShowDebugTexts;

        // Xml debug window settings
        public int m_XmlDebugType;
        public int m_XmlDebugTab;
        public int m_MainTabControlPosition;
        public bool m_XmlDebugOptimize;

        public bool m_showPassword;

        /// <summary>
        /// XmlSerializer runs this constructor before filling in the elements that are present, so
        /// these values stand for any element missing from the file.
        /// </summary>
        public AppPref()
        {
            m_ShowDebugTexts = true;
            m_MainSizeX = m_InitialSizeX;
            m_MainSizeY = m_InitialSizeY;

            m_XmlDebugTab = (int)XmlTypes.SESSION_REQUEST;	//SESSION_REQUEST
            m_ShowBasicViewName = false;
            m_ShowVisiblePar = false;
            m_StartView = "TREE_SESSIONS_WPF";
            m_Language = "En";
            m_MainTabControlPosition = 0;
            m_IsMaximized = false;

            m_XmlDebugOptimize = false;
        }

        public void SetLocation(int x, int y)
        {
            m_MainX = x;
            m_MainY = y;
        }

        public void SetSize(int x, int y)
        {
            m_MainSizeX = x;
            m_MainSizeY = y;
        }
    }
}
