using System;
using System.IO;

namespace CommonUtils
{
    /// <summary>
    /// Where an application keeps its files: settings in the user's roaming application data
    /// folder, data (device lists and the like) in the local application data folder, each
    /// under Company\Application.
    /// </summary>
    public class AppStorage
    {
        private string m_ConfigPath;
        private string m_DataPath;

        public AppStorage(string company, string application)
        {
            m_ConfigPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), company, application);
            m_DataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), company, application);
        }

        public string GetConfigPath()
        {
            return m_ConfigPath;
        }

        public string GetConfigFilePath(string fileName)
        {
            return Path.Combine(m_ConfigPath, fileName);
        }

        /// <summary>The data folder; it is created when missing.</summary>
        public string GetDataPath()
        {
            if (!Directory.Exists(m_DataPath))
            {
                Directory.CreateDirectory(m_DataPath);
            }
            return m_DataPath;
        }
    }
}
