/*
 * Runs when a task started from a file finishes. It removes the items loaded under this load id,
 * then forwards the task to the optional callback.
 */
namespace Wrapper
{
    public class DbXmlFromFile
    {
        private DbXmlTaskDone m_Done;
        private int m_LoadId;

        public DbXmlFromFile(DbXmlTaskDone done, int load_id)
        {
            m_Done = done;
            m_LoadId = load_id;
        }

        public void Done(DbXmlTask task)
        {
            // The delete comes before the callback, so the callback runs after this load's items
            // are removed.
            DbXmlExecutor.DeleteItems(m_LoadId);
            if (m_Done != null)
            {
                m_Done(task);
            }
        }
    }
}
