using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using ApplicationStyle;

namespace NetSpkStyle
{
    /// <summary>
    /// Application style of the NetSpk tray icon: names of the programs it starts and of the
    /// Windows service it controls. ApplicationStyleFactoryManager loads it from NetSpkStyle.dll.
    /// The programs are expected in the folder of this library.
    /// </summary>
    public class NetSpkStyle : ITrayIconApplicationStyle
    {
        private readonly string m_Directory = Path.GetDirectoryName(typeof(NetSpkStyle).Assembly.Location);
        private readonly Dictionary<string, object> m_Settings = new Dictionary<string, object>
        {
            { "ServiceName", "NetSpkSrv" },
            { "ServiceFilename", "NetSpkSrv.exe" },
        };

        public string ApplicationName
        {
            get { return "NetSpkTrayIcon"; }
        }

        public IDictionary<string, object> Settings
        {
            get { return m_Settings; }
        }

        public string PanelName
        {
            get { return "ZaldeDex.exe"; }
        }

        public string PanelDirectory
        {
            get { return m_Directory; }
        }

        public string ConsoleName
        {
            get { return "NetSpkConsole.exe"; }
        }

        public string PlayerName
        {
            get { return "NetSpkPlayer.exe"; }
        }

        public string ServerFullName
        {
            get { return "NetSpk Server"; }
        }

        public string ServerDirectory
        {
            get { return m_Directory; }
        }

        public string Copyright
        {
            get { return "NetSpk"; }
        }

        /// <summary>
        /// A new blank bitmap on every call; the caller disposes it.
        /// </summary>
        public Bitmap AboutDialogImage
        {
            get
            {
                Bitmap bmp = new Bitmap(64, 64);
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    g.Clear(SystemColors.Control);
                }
                return bmp;
            }
        }
    }
}
