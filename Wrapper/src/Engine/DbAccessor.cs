using System;
using System.Data;

namespace Wrapper
{
    /// <summary>
    /// Access to the tables of the active database for views, scripts and binders: reading,
    /// inserting and deleting rows between Begin and End, and resolving "Par(Name)" parameters
    /// through the owning view.
    /// </summary>
    public partial class DbAccessor
    {
        /// <summary>View whose provided parameters FormatParam resolves; null for a free accessor.</summary>
        protected IDbCommonView m_View;

        /// <summary>Row added by the last Insert.</summary>
        public DataRow m_LastInserted;

        /// <summary>Text of the last error caught by an accessor call, null when none.</summary>
        public string m_LastError;

        public DbAccessor()
        {
        }

        public DbAccessor(IDbCommonView view)
        {
            m_View = view;
        }
    }
}
