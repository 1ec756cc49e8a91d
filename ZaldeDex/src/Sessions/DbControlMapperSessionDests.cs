/*
 * Keeps a session's destination controls in step with its destination rows. The LOCAL_HW row only
 * sets and receives the listeningIn checkbox. For other rows, OnSetData uses the row's state to
 * create, update or remove a DestinationControl in the pot's destinationsPanel, finding existing
 * controls by the DestId of the DataRow held in their Tag.
 */
using System;
using System.Data;
using ZaldeDex.Sessions.Pots;
using DatabaseModel;

namespace ZaldeDex.Sessions
{
    public class DbControlMapperSessionDests : DbControlBasicMapper
    {
        private SessionProp m_sessionProp;
        public object Tag { get { return m_sessionProp; } }
        /// <summary>
        /// Only the listeningIn handler is hooked here. OnSetData does nothing until a pot is set.
        /// </summary>
        public MasterPot MasterPot
        {
            get { return m_masterPot; }
            set
            {
                m_masterPot = value;
                if (m_masterPot != null)
                {
                    m_masterPot.listeningIn.CheckedChanged += new EventHandler(listeningIn_CheckedChanged);
                }
            }
        }

        private void listeningIn_CheckedChanged(object sender, EventArgs e)
        {
            SafeRowSet(SDIndices.Flags_ACTIVE, m_masterPot.listeningIn.Checked);
        }

        public SessionProp SessionProp
        {
            get { return m_sessionProp; }
            set { m_sessionProp = value; }
        }
        private MasterPot m_masterPot;

        /// <summary>
        /// The filter delegate goes to the base FilterRow member. A null sessionProp then throws
        /// NullReferenceException.
        /// </summary>
        public DbControlMapperSessionDests(SessionProp sessionProp, FilterRowHandler filterRowDelegate)
        {
            FilterRow = filterRowDelegate;
            if (sessionProp == null)
            {
                throw new NullReferenceException("Parameter 'sessionProp' couldn't be null!");
            }
            m_sessionProp = sessionProp;
        }
        protected override void OnSetData(DataRow dr)
        {
            if (m_masterPot == null)
            {
                return;
            }
            
            // A deleted row has only its Original version readable and reading Current would
            // throw, so the lookups below use drv.
            DataRowVersion drv = (dr.RowState == DataRowState.Deleted) ? DataRowVersion.Original : DataRowVersion.Current;
            
            // The LOCAL_HW destination never gets a panel control. It only drives the listeningIn
            // checkbox.
            if ((string)dr[SDIndices.Type, drv] == "LOCAL_HW")
            {
                m_masterPot.listeningIn.Checked = (bool)dr[SDIndices.Flags_ACTIVE, drv];
                return;
            }

            DataRowState rs = dr.RowState;
            switch (rs)
            {
                case DataRowState.Added:
                    {
                        DestinationControl dst;
                        // A new row becomes a new DestinationControl in destinationsPanel, created
                        // by DbAssignSession.
                        DbAssignSession.CreateDestinationControl(dr, out dst, m_masterPot.destinationsPanel);
                    }
                    break;
                case DataRowState.Modified:
                    {
                        // Updates only the first control whose Tag row has the same DestId. If
                        // none matches, nothing happens. Each control's Tag is cast to DataRow
                        // without a check.
                        foreach (var dstc in m_masterPot.destinationsPanel.Controls)
                        {
                            decimal dID = (decimal)dr[SDIndices.DestId, drv];
                            if ((decimal)((DataRow)((DestinationControl)dstc).Tag)[SDIndices.DestId, drv] == dID)
                            {
                                DbAssignSession.UpdateDestinationControl((DestinationControl)dstc, dr);
                                break;
                            }
                        }
                    }
                    break;
                case DataRowState.Deleted:
                    {
                        foreach (var dstc in m_masterPot.destinationsPanel.Controls)
                        {
                            decimal dID = (decimal)dr[SDIndices.DestId, DataRowVersion.Original];
                            if ((decimal)((DataRow)((DestinationControl)dstc).Tag)[SDIndices.DestId, DataRowVersion.Original] == dID)
                            {
                                // The loop stops at the first match, so one deleted row removes at
                                // most one control.
                                m_masterPot.destinationsPanel.Controls.Remove((System.Windows.Forms.Control)dstc);
                                break;
                            }
                        }
                    }
                    break;
            }
        }
    }
}
