/*
 * Base class for WPF session panels. It tracks one session row through a DbRowHolder and removes
 * itself from its Panel when that row is deleted, while pot handling is left to subclasses through
 * empty virtual members. The base constructor calls InitializeHolders first, so SessionHolder
 * already exists when this constructor registers it under the sessions table hash. Handle then
 * routes incoming session rows to it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using Wrapper;
using System.Windows.Controls;
using System.Windows;
using ZaldeDex.Sessions.EventArg;
using ZaldeDex.Sessions.Pots;
using ZaldeDex.Constants;

using ZaldeDex.Common;
using System.Data;

namespace ZaldeDex.Sessions {
    public class BasicSessionPropWPF : DbChangeControlHandler {
        protected SessionPropWPFConfig m_cfg;

        public BasicSessionPropWPF() :
            base() {
            DataContext = SessionContext = new SessionDataContext();
            m_holders[NetSpkTable.ELLELIX_SEST_SESSIONS_hash] = SessionHolder;
        }

        protected override void InitializeHolders() {
            base.InitializeHolders();
            SessionHolder = new DbRowHolder();
            SessionHolder.DataChanged += new EventHandler(SessionHolder_DataChanged);
        }

        public override bool HandleDbChange(DataRow row) {
            int sessionId = GetSessionId(row);
            int tableHash = row.Table.TableName.GetHashCode();
            // True only for a row of the sessions table whose id equals Cfg.id, so Cfg must be set
            // before changes arrive.
            return Cfg.id == sessionId && tableHash == NetSpkTable.ELLELIX_SEST_SESSIONS_hash;
        }

        protected virtual void SessionHolder_DataChanged(object sender, EventArgs args) {
            if (SessionHolder.Row.RowState == DataRowState.Deleted) {
                Remove();
            }
        }

        public virtual void Scale(int factor) {
        }

        public ScaleTransform GetScaleTransform(int factor) {
            // Maps a percentage to 70% of it: factor 100 gives 0.7 and factor 50 gives 0.35.
            double s = 0.7 * factor / 100d;
            return new ScaleTransform(s, s);
        }

        public virtual bool CheckPot(decimal id) {
            return false;
        }

        public virtual void AddNormalPot(SessionPotWPF pot) {
        }

        public virtual SessionPotWPF CreatePot(DataRow drv, Dictionary<decimal, DbAssignSession.SessionSource>[] sources, DbWpfView view) {
            return null;
        }

        public bool Remove() {
            // Returns false when the parent is not a Panel, and the control stays attached.
            Panel panel = Parent as Panel;
            if (panel == null) {
                return false;
            } else {
                panel.Children.Remove(this);
                return true;
            }
        }
               
        public SessionDataContext SessionContext { get; set; }        

        public DbRowHolder SessionHolder { get; private set; }

        public bool Freeride { get; set; }

        public SessionPropWPFConfig Cfg {
            get { return m_cfg; }
            set {
                // Once a config is held, a new one only copies its order, pot order, minimized
                // state and expanded-pots flag into it, so the held object and its id stay the
                // same. Assigning null clears it.
                if (m_cfg != null && value != null) {
                    SessionPropWPFConfig otherProp = value;
                    m_cfg.order = otherProp.order;
                    m_cfg.potOrder = otherProp.potOrder;
                    m_cfg.minimized = otherProp.minimized;
                    m_cfg.expandedPotsFlag = otherProp.expandedPotsFlag;
                } else {
                    m_cfg = value;
                }
            }
        }

        public BasicMasterPotWPF MasterPot { get; protected set; }

        public virtual UIElementCollection Pots {
            get { return null; }
        }
    }
}
