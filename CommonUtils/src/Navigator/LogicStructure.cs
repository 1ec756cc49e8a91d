/*
 * Set stores the definitions and rebuilds the label text at once, and the same rebuild runs
 * whenever National raises its language-changed event, so the path follows a language switch
 * without another Set call. The constructor subscribes to that static event and Dispose
 * unsubscribes, so the event does not keep a disposed label referenced.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace CommonUtils.Navigator
{
    /// <summary>
    /// Shows the path to the open control in the logic structure ("Sessions > Sources"), in the
    /// current language.
    /// </summary>
    public class LogicStructure : Label
    {
        public const string Separator = " > ";

        private CommonControlDef[] m_Path;

        public LogicStructure()
        {
            AutoEllipsis = true;
            National.OnLanguageChanged += National_OnLanguageChanged;
        }

        public void Set(CommonControlDef[] path)
        {
            m_Path = path;
            ShowPath();
        }

        private void ShowPath()
        {
            List<string> texts = new List<string>();
            if (m_Path != null)
            {
                foreach (CommonControlDef def in m_Path)
                {
                    // Null entries and entries with no text are skipped, so they add no empty
                    // segment and no doubled separator.
                    if (def != null && !string.IsNullOrEmpty(def.m_Text))
                    {
                        // A text that is a known key is translated, and any other text is shown as
                        // it is.
                        texts.Add(National.TextExists(def.m_Text) ? National.GetText(def.m_Text) : def.m_Text);
                    }
                }
            }
            // A null path, or one with no usable entry, leaves the label empty.
            Text = string.Join(Separator, texts.ToArray());
        }

        private void National_OnLanguageChanged(string lang_id)
        {
            ShowPath();
        }

        protected override void Dispose(bool disposing)
        {
            National.OnLanguageChanged -= National_OnLanguageChanged;
            base.Dispose(disposing);
        }
    }
}
