/*
 * Holds a source type and an optional subtype together with a localisation key. Its string form is
 * the translated text of that key, so list and combo controls that display items by ToString show
 * the localised label.
 */
using System;
using CommonUtils;

namespace ZaldeDex.Sources
{
    public class FilterItem
    {
        #region Member variables
        private string m_localizeKey;
        #endregion

        #region Properties
        public SourceType SrcType { get; private set; }
        public string SubType { get; private set; }
        #endregion


        #region Constructors
        /// <summary>
        /// Used when there is no subtype: SubType becomes String.Empty rather than null.
        /// </summary>
        public FilterItem(SourceType st, string localizeKey)
        {
            Initialize(st, String.Empty, localizeKey);
        }

        public FilterItem(SourceType st, string subType, string localizedKey)
        {
            Initialize(st, subType, localizedKey);
        }
        #endregion

        private void Initialize(SourceType st, string subType, string localizedKey)
        {
            SrcType = st;
            SubType = subType;
            m_localizeKey = localizedKey;
        }

        public override string ToString()
        {
            return National.GetText(m_localizeKey);
        }
    }
}
