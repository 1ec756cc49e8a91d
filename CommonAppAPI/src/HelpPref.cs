/*
 * Help lookup table loaded from the Hix file. m_HelpNames[i] names a language and m_Helps[i] holds
 * that language's help entries.
 */
using System;
using System.Collections.Generic;

using CommonUtils;

namespace CommonAppAPI
{
    [Serializable()]
    public class HelpPref
    {
        public List<List<HelpConfig>> m_Helps;
        public List<string> m_HelpNames;
        public string m_HelpFile;

        public HelpPref()
        {
            m_HelpNames = new List<string>();
            m_Helps = new List<List<HelpConfig>>();
            m_HelpFile = "index.html";
        }

        public void HelpHandler(object sender, EventArgs e)
        {
            if (sender == null)
                return;

            // The sender's text serves as the help key.
            ShowHelp(sender.ToString());
        }

        /// <summary>
        /// Uses the first name equal to the current language (case-sensitive). When there is no
        /// match, or the matched name has no list at the same index, nothing is shown.
        /// </summary>
        public void ShowHelp(string sender)
        {
            string language = AppMain.m_AppPref.m_Language;

            for (int i = 0; i < m_HelpNames.Count; i++)
            {
                if (language == m_HelpNames[i])
                {
                    if (i >= m_Helps.Count) return;

                    CommonUtils.HelpService.ActHelp(m_Helps[i], sender, language);

                    return;
                }
            }
        }
    }
}
