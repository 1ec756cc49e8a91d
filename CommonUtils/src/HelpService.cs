using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace CommonUtils
{
    /// <summary>
    /// Help page of one view (entry of the help table in Hix.xml): m_View is the full type name of
    /// the view, m_Page the help file of that view inside Help\&lt;language&gt;\.
    /// </summary>
    [Serializable()]
    public class HelpConfig
    {
        public string m_View;
        public string m_Page;

        public HelpConfig()
        {
        }

        public HelpConfig(string view, string page)
        {
            m_View = view;
            m_Page = page;
        }
    }

    public static class HelpService
    {
        /// <summary>
        /// Opens a help file with the program registered for it (browser, CHM viewer). A relative
        /// path is taken from the folder of the executable. Returns false when the file is missing or
        /// nothing opens it.
        /// </summary>
        public static bool ShowHelp(string path)
        {
            path = path.Replace('\\', Path.DirectorySeparatorChar);
            if (!Path.IsPathRooted(path))
            {
                Assembly entry = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();
                path = Path.Combine(Path.GetDirectoryName(entry.Location), path);
            }
            if (!File.Exists(path))
            {
                return false;
            }
            try
            {
                ProcessStartInfo info = new ProcessStartInfo(path);
                info.UseShellExecute = true;
                Process.Start(info);
            }
            catch (Win32Exception)
            {
                // Mono (Linux) does not pass a document to the desktop's opener itself.
                try
                {
                    Process.Start(new ProcessStartInfo("xdg-open", "\"" + path + "\"") { UseShellExecute = false });
                }
                catch (Win32Exception)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Shows the help page of the view named by sender ("Namespace.Type" or a control's
        /// ToString, "Namespace.Type, Text: ...") from Help\language\. False when the view has no page.
        /// </summary>
        public static bool ActHelp(List<HelpConfig> helps, string sender, string language)
        {
            string view = sender;
            int comma = view.IndexOf(',');
            if (comma >= 0)
            {
                view = view.Substring(0, comma);
            }
            foreach (HelpConfig help in helps)
            {
                if (help.m_View == view && !string.IsNullOrEmpty(help.m_Page))
                {
                    return ShowHelp(Path.Combine("Help", language, help.m_Page));
                }
            }
            return false;
        }
    }
}
