/*
 * Wraps each row of the session command table in an object that carries a one-shot completion
 * handler, and keeps three static collections: all commands by Id, reusable ones, and ones still
 * waiting for a database row. A command created without a row sits in the prepared list until
 * FinishCommand pairs it with the row the database returned. A command with a row is rewritten by
 * Execute and answered through OnStateChange when its State column leaves REQUEST. Each object
 * owns one list node, so it belongs to at most one of the two lists at a time.
 */
using System;
using System.Collections.Generic;
using System.Data;

using ZaldeDex.Common;

namespace ZaldeDex.Sessions
{
    internal class SessionCommand
    {
        /// <summary>
        /// Commands whose rows can be rewritten. DoCommand takes the first one, and Execute removes
        /// it.
        /// </summary>
        internal static LinkedList<SessionCommand> availableCommands = new LinkedList<SessionCommand>();
        /// <summary>
        /// Keyed by the row's Id value; table_ColumnChanged uses it to route state changes.
        /// </summary>
        internal static Dictionary<decimal, SessionCommand> allCommands = new Dictionary<decimal, SessionCommand>();
        /// <summary>
        /// Commands without a row, waiting for CreateCmdDone. FinishCommand searches them in
        /// insertion order and removes the match.
        /// </summary>
        private static LinkedList<SessionCommand> m_preparedCommands = new LinkedList<SessionCommand>();


        public DataRow m_row;
        private LinkedListNode<SessionCommand> m_listNode;
        /// <summary>
        /// One-shot: cleared right after it is called in FinishCommand and in OnStateChange.
        /// </summary>
        public SessionCommandEventHandler StateChange;
        /// <summary>
        /// Set only between PrepareCommand and FinishCommand; while it is set, Execute refuses to
        /// run.
        /// </summary>
        private SessionCommandRequest m_asyncRequest;

        public SessionCommand(DataRow row)
        {
            m_listNode = new LinkedListNode<SessionCommand>(this);
            m_row = row;
        }

        public LinkedListNode<SessionCommand> ListNode { get { return m_listNode; } }

        /// <summary>
        /// Matches on the command name plus exact equality of all four parameters. Of two prepared
        /// identical requests, the older one is finished first.
        /// </summary>
        private static bool ComparePreparedCommandWithDataRow(SessionCommand command, DataRow row)
        {
            return (
                (String)row[SCMDIndices.Cmd] == SessionsCmdsManager.cmdNames[(int)command.m_asyncRequest.sessCmd] &&
                (decimal)row[SCMDIndices.CmdPar1] == command.m_asyncRequest.CmdPar1 &&
                (decimal)row[SCMDIndices.CmdPar2] == command.m_asyncRequest.CmdPar2 &&
                (decimal)row[SCMDIndices.CmdPar3] == command.m_asyncRequest.CmdPar3 &&
                (decimal)row[SCMDIndices.CmdPar4] == command.m_asyncRequest.CmdPar4);
        }

        internal static SessionCommand PrepareCommand(SessionCommandRequest request, SessionCommandEventHandler stateChangeHandler)
        {
            SessionCommand cmd = new SessionCommand(null);

            cmd.m_asyncRequest = request;
            cmd.StateChange = stateChangeHandler;

            m_preparedCommands.AddLast(cmd.m_listNode);

            return cmd;
        }

        /// <summary>
        /// The handler receives the original request, whose state is REQUEST, not the returned
        /// row's state. The node is unlinked through its own List, so removal works whichever list
        /// holds it.
        /// </summary>
        internal static SessionCommand FinishCommand(DataRow row)
        {
            SessionCommand command = null;
            SessionCommandRequest request;

            foreach (SessionCommand item in m_preparedCommands)
            {
                if (ComparePreparedCommandWithDataRow(item, row))
                {
                    command = item;
                    break;
                }
            }

            if (command == null || command.m_row != null || command.m_asyncRequest == null)
            {
                throw new Exception("Command not prepared for async call!");
            }

            request = command.m_asyncRequest;

            command.m_asyncRequest = null;
            command.m_row = row;

            if (command.StateChange != null)
            {
                command.StateChange(request);
                command.StateChange = null;
            }

            if (command.m_listNode.List != null)
            {
                command.m_listNode.List.Remove(command.m_listNode);
            }

            return command;
        }

        /// <summary>
        /// Needs a row and no outstanding async request. The handler is not called here; it fires
        /// from OnStateChange once the State column changes to a state that table_ColumnChanged
        /// passes on.
        /// </summary>
        public void Execute(SessionCommandRequest request, SessionCommandEventHandler stateChangeHandler)
        {
            if (m_row == null || m_asyncRequest != null)
            {
                throw new Exception("Command waiting for async call!");
            }

            StateChange = stateChangeHandler;

            if (m_listNode.List != null)
            {
                m_listNode.List.Remove(m_listNode);
            }

            m_row[SCMDIndices.Cmd] = SessionsCmdsManager.cmdNames[(int)request.sessCmd];
            m_row[SCMDIndices.CmdPar1] = request.CmdPar1;
            m_row[SCMDIndices.CmdPar2] = request.CmdPar2;
            m_row[SCMDIndices.CmdPar3] = request.CmdPar3;
            m_row[SCMDIndices.CmdPar4] = request.CmdPar4;
            // Writing REQUEST triggers table_ColumnChanged, which skips that state, so no handler
            // fires here. Saved (as CreateCmdDone saves a new row), so the request reaches the device.
            m_row[SCMDIndices.State] = SessionsCmdsManager.cmdStates[(int)request.sessCmdState];

            Wrapper.DbMain.CheckSaved(false, false, null);
        }

        /// <summary>
        /// Arguments are read from m_row; since ColumnChanged is raised after the value is stored,
        /// they show the new state when m_row is the changed row. The handler runs once, then the
        /// row goes back to PENDING and is accepted, so the reset does not remain as an unsaved
        /// change.
        /// </summary>
        internal void OnStateChange(DataRow row)
        {
            SessionCommandEventArg arg = new SessionCommandEventArg(
                Utils.String2Enum<SessionCmd>((String)m_row[SCMDIndices.Cmd]),
                Utils.String2Enum<SessionCmdState>((String)m_row[SCMDIndices.State]),
                (decimal)m_row[SCMDIndices.CmdPar1],
                (decimal)m_row[SCMDIndices.CmdPar2],
                (decimal)m_row[SCMDIndices.CmdPar3],
                (decimal)m_row[SCMDIndices.CmdPar4]);

            if (StateChange != null)
            {
                StateChange(arg);
                StateChange = null;
            }

            // The command rejoins availableCommands only when the changed row is a different
            // object from m_row, m_row is not PENDING, and the command is not already listed;
            // Contains scans the whole list.
            if (m_row != row && availableCommands != null && (String)m_row[SCMDIndices.State] != SessionsCmdsManager.cmdStates[(int)SessionCmdState.PENDING] &&
                    !availableCommands.Contains(m_listNode.Value))
            {
                availableCommands.AddLast(m_listNode);
            }

            m_row[SCMDIndices.State] = SessionsCmdsManager.cmdStates[(int)SessionCmdState.PENDING];
            m_row.AcceptChanges();
        }
    }
}
