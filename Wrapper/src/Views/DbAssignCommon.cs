using System;
using System.Collections.Generic;
using System.Data;

namespace Wrapper
{
    /// <summary>
    /// Binder base working with a list of its own parameters: AddPar registers a needed parameter
    /// of the view with the columns the binder reads, GetPar(index) gives its data view (null while
    /// the parameter is not loaded or lacks a column). SetData is called with null after a load (once
    /// every needed parameter has data; before that ClearData) and with the changed row after a row
    /// change.
    /// </summary>
    public abstract class DbAssignCommon : DbAssignItem
    {
        class Par
        {
            public int m_Par;
            public bool m_Needed;
            public DbAssignColumn[] m_Columns;
        }

        readonly List<Par> m_Pars = new List<Par>();

        /// <summary>
        /// A binder that works on what this one shows (e.g. marks the nodes this one builds); it is
        /// filled again after every SetData of this one.
        /// </summary>
        public DbAssignCommon Child { get; set; }

        protected DbAssignCommon(IDbCommonView view)
            : base(view)
        {
        }

        /// <summary>
        /// Registers needed parameter par with the columns used; returns the local index for GetPar.
        /// A needed (true) parameter makes the binder inaccessible while it has no data.
        /// </summary>
        public int AddPar(int par, bool needed, params DbAssignColumn[] columns)
        {
            Par p = new Par();
            p.m_Par = par;
            p.m_Needed = needed;
            p.m_Columns = columns ?? new DbAssignColumn[0];
            m_Pars.Add(p);
            return m_Pars.Count - 1;
        }

        public int AddPar(int par, bool needed, string column, Type type)
        {
            return AddPar(par, needed, new DbAssignColumn(column, type));
        }

        public void AddControl(object control)
        {
            if (control != null)
                m_Controls.Add(control);
        }

        public DataView GetPar(int index)
        {
            if (index < 0 || index >= m_Pars.Count)
                return null;
            Par p = m_Pars[index];
            DataView dv = GetNeededPar(p.m_Par);
            if (dv == null)
                return null;
            foreach (DbAssignColumn col in p.m_Columns)
                if (col != null && col.m_Column != null && GetIndex(dv, col.m_Column) < 0)
                    return null;
            return dv;
        }

        /// <summary>
        /// Local index of the parameter whose table the event's row belongs to, -1 for none or null.
        /// </summary>
        public int GetParFromEvent(SetDataEvent e)
        {
            if (e == null || e.m_Row == null)
                return -1;
            for (int i = 0; i < m_Pars.Count; i++)
            {
                DataView dv = GetNeededPar(m_Pars[i].m_Par);
                if (dv != null && dv.Table == e.m_Row.Table)
                    return i;
            }
            return -1;
        }

        internal override bool UsesPar(int par)
        {
            foreach (Par p in m_Pars)
                if (p.m_Par == par)
                    return true;
            return false;
        }

        public override void Fill()
        {
            bool accessible = true;
            for (int i = 0; i < m_Pars.Count; i++)
                if (m_Pars[i].m_Needed && GetPar(i) == null)
                    accessible = false;
            Accessible = accessible;
            if (accessible && AllParsLoaded())
                SetData(null);
            else
                ClearData();
            if (Child != null)
                Child.Fill();
        }

        internal override void DataChanged(DbNeededPar par, SetDataEvent e)
        {
            if (!AllParsLoaded())
                return;
            SetData(e);
            if (Child != null)
                Child.Fill();
        }

        /// <summary>
        /// A binder reads its parameters without checking them, so it gets no data until all of
        /// them are loaded (one whose provided parameter is not set yet is not).
        /// </summary>
        bool AllParsLoaded()
        {
            foreach (Par p in m_Pars)
                if (GetNeededPar(p.m_Par) == null)
                    return false;
            return true;
        }

        /// <summary>
        /// Shows the data; e is null after a (re)load, else the changed row.
        /// </summary>
        public abstract void SetData(SetDataEvent e);

        /// <summary>
        /// Empties what the binder shows while a needed parameter has no data.
        /// </summary>
        public virtual void ClearData()
        {
        }
    }
}
