/*
 * Holds the same selection fields as SourceListCfg in a separate DbCustomItem type, with the same
 * starting values of id -1, SourceType.None and an empty subtype.
 */
using System;
using Wrapper;

namespace ZaldeDex.Sources
{
    public class SourceListWPFCfg : DbCustomItem
    {
        #region member variables
        public decimal m_SelectedSourceId;
        public SourceType m_SelectedSourceType;
        public string m_SelectedSubType;
        #endregion

        #region constructors
        public SourceListWPFCfg()
        {
            m_SelectedSourceId = -1;
            m_SelectedSourceType = SourceType.None;
            m_SelectedSubType = String.Empty;
        }
        #endregion

    }
}
