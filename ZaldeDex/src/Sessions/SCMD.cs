/*
 * Loads the session command table through a DbAccessor, tracks each row as a SessionCommand and
 * dispatches new command requests. Init must run first: it resolves column positions into
 * SCMDIndices, reads all rows and, in OnReadCmdsRows, resets finished rows to PENDING so DoCommand
 * can reuse them. DoCommand either rewrites a reusable row or, when none is free, records the
 * request and asks the database to create a row, finishing in CreateCmdDone. After loading,
 * table_ColumnChanged watches the State column and hands final states to the matching command's
 * OnStateChange.
 */
using System;
using System.Data;

using Wrapper;
using ZaldeDex.Common;

namespace ZaldeDex.Sessions
{
    /// <summary>
    /// Column positions for the command table, used by every row access here and in SessionCommand;
    /// they stay -1 until Init passes this type to IndicesFiller.Fill with the loaded table.
    /// </summary>
    public static class SCMDIndices
    {
        public static Int32 Id = -1;
        public static Int32 State = -1;
        public static Int32 Cmd = -1;
        public static Int32 CmdPar1 = -1;
        public static Int32 CmdPar2 = -1;
        public static Int32 CmdPar3 = -1;
        public static Int32 CmdPar4 = -1;
    }

    /// <summary>
    /// Snapshot of one command: its kind, its state and four numeric parameters. Handlers passed to
    /// DoCommand receive it when the command is created or changes state.
    /// </summary>
    public class SessionCommandEventArg
    {
        public SessionCmd sessCmd;
        public SessionCmdState sessCmdState;
        public decimal CmdPar1, CmdPar2, CmdPar3, CmdPar4;

        public SessionCommandEventArg(SessionCmd sessCmd, SessionCmdState sessCmdState, decimal CmdPar1, decimal CmdPar2, decimal CmdPar3, decimal CmdPar4)
        {
            this.sessCmd = sessCmd;
            this.sessCmdState = sessCmdState;
            this.CmdPar1 = CmdPar1;
            this.CmdPar2 = CmdPar2;
            this.CmdPar3 = CmdPar3;
            this.CmdPar4 = CmdPar4;
        }
    }

    /// <summary>
    /// Fixes the state to REQUEST, which Execute writes to the row's State column and which
    /// table_ColumnChanged ignores.
    /// </summary>
    public class SessionCommandRequest : SessionCommandEventArg
    {
        public SessionCommandRequest(SessionCmd sessCmd, decimal CmdPar1, decimal CmdPar2, decimal CmdPar3, decimal CmdPar4)
            : base(sessCmd, SessionCmdState.REQUEST, CmdPar1, CmdPar2, CmdPar3, CmdPar4)
        { }
    }

    public class SessionsCmdsManager
    {
        private static bool initialized = false;
        private static DataColumn stateColumn;
        /// <summary>
        /// cmdNames and cmdStates are indexed by casting an enum to int, which lines up with
        /// Enum.GetNames order only while the enum values run 0, 1, 2 without gaps.
        /// </summary>
        internal static string[] cmdNames = Enum.GetNames(typeof(SessionCmd));
        internal static string[] cmdStates = Enum.GetNames(typeof(SessionCmdState));
        /// <summary>
        /// One hash of each state name, at the same index as in cmdStates.
        /// </summary>
        internal static int[] cmdStatesHashes = GetStringArrayHashes(cmdStates);
        private static bool m_localDb;
        private static DbAccessor m_accessor;
        private static DbDataTable m_table;

        private static int[] GetStringArrayHashes(string[] strings)
        {
            int[] hashes = new int[strings.Length];

            for (int i = 0; i < strings.Length; i++)
            {
                hashes[i] = strings[i].GetHashCode();
            }

            return hashes;
        }

        /// <summary>
        /// The accessor is stored first, then Deinit clears both command collections on re-init or
        /// on null. A null accessor therefore leaves the manager uninitialized, and DoCommand
        /// throws until a later Init.
        /// </summary>
        public static void Init(DbAccessor accessor, bool localDb)
        {
            m_localDb = localDb;
            m_accessor = accessor;

            if (initialized || accessor == null)
            {
                Deinit();
            }

            if (accessor == null)
            {
                return;
            }

            initialized = true;

            String tabName = m_localDb ? "loc_ELLELIX_SEST_CMDS" : "ELLELIX_SEST_CMDS";

            m_table = m_accessor.GetTable(tabName);
            if (m_table == null)
            {
                throw new NullReferenceException("Table 'ELLELIX_SEST_CMDS' not found!");
            }

            IndicesFiller.Fill(m_table, typeof(SCMDIndices));

            // OnReadCmdsRows is registered as the callback for this read. Because initialized is
            // already true, a DoCommand issued from that callback does not throw.
            m_accessor.Begin(OnReadCmdsRows);
            m_accessor.ReadRows(tabName, "");
            m_accessor.End();
        }

        private static void Deinit()
        {
            SessionCommand.allCommands.Clear();
            SessionCommand.availableCommands.Clear();

            initialized = false;
        }

        private static void OnReadCmdsRows()
        {
            SessionCommand sessCmd;

            foreach (DataRow row in m_table.Rows)
            {
                // Every row is registered by Id. Rows in REQUEST or PENDING stay out of the
                // reusable list, while rows in any other state are reset to PENDING and offered to
                // DoCommand.
                SessionCmdState state = Utils.String2Enum<SessionCmdState>((String)row[SCMDIndices.State]);
                sessCmd = new SessionCommand(row);
                SessionCommand.allCommands[(decimal)row[SCMDIndices.Id]] = sessCmd;

                switch (state)
                {
                    case SessionCmdState.REQUEST:
                    case SessionCmdState.PENDING:
                        break;
                    default:
                        // AcceptChanges keeps this reset from counting as a pending change. The
                        // ColumnChanged handler is not attached yet, so no command callback fires.
                        row[SCMDIndices.State] = cmdStates[(int)SessionCmdState.PENDING];
                        row.AcceptChanges();

                        SessionCommand.availableCommands.AddLast(sessCmd.ListNode);
                        break;
                }
            }

            // Attached only after the loop, so the resets above go unobserved.
            m_table.ColumnChanged += new DataColumnChangeEventHandler(table_ColumnChanged);
            stateColumn = m_table.Columns[SCMDIndices.State];

            // An empty table gets a first row: a NONE request with -1 parameters and an empty
            // handler goes through DoCommand. With no reusable rows, DoCommand takes the create
            // path.
            if (SessionCommand.allCommands.Count == 0)
            {
                DoCommand(new SessionCommandRequest(SessionCmd.NONE, -1, -1, -1, -1), delegate(SessionCommandEventArg l_arg) { });
            }
        }

        /// <summary>
        /// ColumnChanged is raised after the value is stored, and only State changes matter.
        /// REQUEST, PENDING and IGNORE are skipped, which also absorbs the PENDING write that
        /// OnStateChange makes, so the handler does not loop. Any other state is routed by the
        /// row's Id, and unknown Ids are ignored.
        /// </summary>
        private static void table_ColumnChanged(object sender, DataColumnChangeEventArgs e)
        {
            if (e.Column != stateColumn) return;

            switch (Utils.String2Enum<SessionCmdState>((String)e.ProposedValue))
            {
                case SessionCmdState.REQUEST:
                case SessionCmdState.PENDING:
                case SessionCmdState.IGNORE:
                    break;

                default:
                    SessionCommand l_cmd = null;
                    if (SessionCommand.allCommands.TryGetValue((decimal)e.Row[SCMDIndices.Id], out l_cmd ))
                    {
                        l_cmd.OnStateChange(e.Row);
                    }

                    break;
            }
        }

        /// <summary>
        /// The oldest reusable row is preferred: Execute removes it from availableCommands and
        /// rewrites it. Otherwise the request is recorded first, so CreateCmdDone can match the
        /// returned row to it and call onDoneHandler.
        /// </summary>
        public static void DoCommand(SessionCommandRequest request, SessionCommandEventHandler onDoneHandler)
        {
            if (!initialized)
            {
                throw new Exception(String.Format("Call ZaldeDex.Sessions.SessionsCmdsManager.Init(DbAccessor accessor, bool localDb) first!"));
            }

            if (SessionCommand.availableCommands.Count > 0)
            {
                SessionCommand.availableCommands.First.Value.Execute(request, onDoneHandler);
            }
            else
            {
                SessionCommand.PrepareCommand(request, onDoneHandler);
                CreateCmd(request);
            }
        }

        /// <summary>
        /// Each overload turns the enum into its name and runs the SessionCmd database script
        /// asynchronously, with CreateCmdDone as the callback.
        /// </summary>
        internal static void CreateCmd(SessionCmd sessCmd, decimal CmdPar1, decimal CmdPar2, decimal CmdPar3, decimal CmdPar4)
        {
            CreateCmd(cmdNames[(int)sessCmd], CmdPar1, CmdPar2, CmdPar3, CmdPar4);
        }

        internal static void CreateCmd(SessionCommandRequest request)
        {
            CreateCmd(cmdNames[(int)request.sessCmd], request.CmdPar1, request.CmdPar2, request.CmdPar3, request.CmdPar4);
        }

        internal static void CreateCmd(string cmd, decimal CmdPar1, decimal CmdPar2, decimal CmdPar3, decimal CmdPar4)
        {
            DbXmlExecutor.Execute("SessionCmd", CreateCmdDone, cmd, CmdPar1, CmdPar2, CmdPar3, CmdPar4, false);
        }

        /// <summary>
        /// A null task ends silently. Otherwise FinishCommand matches the returned row to its
        /// prepared request, calls that request's handler and throws if nothing matches. The
        /// command is then registered under the row's Id, so later state changes reach it.
        /// </summary>
        private static void CreateCmdDone(DbXmlTask task)
        {
            if (task == null) return;

            DataRow row = (((task.GetVar("SessionCmdRet", true) as DbXmlDataRow).GetRow(1))) as DataRow;
            DbMain.CheckSaved(false, false, null);

            SessionCommand sessCmd = SessionCommand.FinishCommand(row);

            if (row != null)
            {
                if (sessCmd != null)
                {
                    SessionCommand.allCommands[(decimal)row[SCMDIndices.Id]] = sessCmd;
                }
            }
            else
            {
                throw new NullReferenceException("Database returned empty data row for command!");
            }
        }
    }
}
