/*
 * Holds one DataRow, passes database-driven updates to subclasses through OnSetData, and writes
 * control edits back into the row through SafeRowSet. While SetData runs, the m_changingFromDb
 * flag is raised, so any edit that the update itself triggers is not written back into the row.
 */
using System.Data;

namespace ZaldeDex.Sessions
{
    public abstract class DbControlBasicMapper : IDbControlMapper
    {
        // useful for constructors where assignment order can be a problem
        bool m_changingFromDb=false;
        public bool IsChangingFromDb
        {
            get { return m_changingFromDb; }
        }
        public delegate bool FilterRowHandler(DataRow dr);
        protected FilterRowHandler FilterRow;

        public object Tag
        {
            get { return null; }
        }

        protected DataRow m_row;
        public DataRow Row
        {
            get { return m_row; }
            set
            {
                // When a filter is set and it rejects the row, the assignment is dropped and the
                // previous row stays.
                if (FilterRow == null || (FilterRow != null && FilterRow(value)))
                    m_row = value;
            }
        }
        public void SetData(DataRow dr)
        {
            m_changingFromDb = true;
            Row = dr;
            // If SetData is re-entered while SafeRowSet is writing, OnSetData is skipped, so that
            // write does not refresh the controls again.
            if (!safeRowSetInProgress)
                OnSetData(dr);
            m_changingFromDb = false;
        }

        protected abstract void OnSetData(DataRow dr);

        private bool safeRowSetInProgress = false;
        protected void SafeRowSet(int rowIndex, object value)
        {
            safeRowSetInProgress = true;
            
            // Writes are dropped while a database load is in progress or when no row is set.
            if (!m_changingFromDb && Row!=null) 
                Row[rowIndex] = value;
            
            safeRowSetInProgress = false;
        }
    }
}
