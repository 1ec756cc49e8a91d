/*
 * Provides the shared base for script commands: Init binds a command to its task and parsed node,
 * the subclass's Execute does the work, and Done reports completion. Done behaves differently
 * depending on whether the caller flagged the command as running inside Execute. OptimizeHint
 * counts repeated hints in the executor's shared dictionary.
 */
using System;

namespace Wrapper
{  
    public class DbXmlOptimizeHint
    {
        public int m_Pos;
        public int m_Count;
    }


    public abstract class DbXmlCmd
    {
        protected DbXmlTask m_Task;
        protected DbXmlNode m_Node;
        private bool m_InExecute = false;
        private bool m_Finished = false;
        private string m_Error = null;

        public abstract void Execute();

        public bool InExecute { set { m_InExecute = value; } }
        public bool Finished { get { return m_Finished; } }

        public string Error { get { return m_Error; } set { m_Error = value; } }
        public virtual int MaxDebugLevel { get { return 0; } }

        public virtual void Init(DbXmlTask task, DbXmlNode node)
        {
            m_Task = task;
            m_Node = node;
            m_InExecute = false;
        }

        /// <summary>
        /// When InExecute is set, completion is only recorded in Finished for the caller to check;
        /// otherwise the task is notified directly with the current Error.
        /// </summary>
        public void Done()
        {
            if (m_InExecute)
            {
                m_Finished = true;
                return;
            }

            m_Task.CommandDone(Error);
        }

        public void OptimizeHint(string format, params object[] pars)
        {
            if (DbXmlExecutor.m_OptimizeHints == null)
            {
                return;
            }

            // Hits with identical source, line and hint text share one counter, so a hint hit
            // three times shows as (3). The previous output position, starting at -1, is passed
            // back so the same entry is rewritten.
            string key = String.Concat(m_Node.m_Source, ", line:", m_Node.m_Line, ", Hint:", String.Format(format, pars));
            DbXmlOptimizeHint hint;
            if (DbXmlExecutor.m_OptimizeHints.TryGetValue(key, out hint))
            {
                hint.m_Count++;
            }
            else
            {
                hint = new DbXmlOptimizeHint();
                hint.m_Count = 1;
                hint.m_Pos = -1;
                DbXmlExecutor.m_OptimizeHints.Add(key, hint);
            }

            hint.m_Pos = WrapperMain.OutDebug(hint.m_Pos, WrapperOutputType.Optimize,
                String.Format("({0}): line {1}", hint.m_Count, key));
        }

    }
}
