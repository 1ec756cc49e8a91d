using System.Collections.Generic;
using System.Data;

namespace Wrapper
{
    /// <summary>
    /// Base of every binder of a view. Fill shows the data of the needed parameters; the view
    /// calls it when a parameter the binder read through GetNeededPar is (re)loaded, and passes row
    /// changes to DataChanged while the binder's events are set. Controls are enabled only while
    /// the binder is Enabled and its data Accessible.
    /// </summary>
    public abstract class DbAssignItem
    {
        public IDbCommonView m_View;
        protected List<object> m_Controls = new List<object>();
        bool m_Accessible = true;
        bool m_Enabled = true;
        internal bool m_EventsSet = true;

        protected DbAssignItem(IDbCommonView view)
        {
            m_View = view;
        }

        public IDbCommonView GetView()
        {
            return m_View;
        }

        public bool Accessible
        {
            get { return m_Accessible; }
            set
            {
                if (m_Accessible == value)
                    return;
                m_Accessible = value;
                RefreshEnabled();
            }
        }

        public bool Enabled
        {
            get { return m_Enabled; }
            set
            {
                m_Enabled = value;
                RefreshEnabled();
            }
        }

        public void RefreshEnabled()
        {
            SetEnabled(m_Enabled && m_Accessible);
        }

        public virtual void SetEnabled(bool enabled)
        {
            foreach (object control in m_Controls)
            {
                if (control is System.Windows.Forms.Control)
                    ((System.Windows.Forms.Control)control).Enabled = enabled;
                else
                    SetWpfEnabled(control, enabled);
            }
        }

        /// <summary>
        /// Kept apart so that WinForms-only use never loads the WPF assemblies.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static void SetWpfEnabled(object control, bool enabled)
        {
            System.Windows.UIElement element = control as System.Windows.UIElement;
            if (element != null)
                element.IsEnabled = enabled;
        }

        public DataView GetNeededPar(int par)
        {
            return m_View.GetNeededPar(this, par);
        }

        public int GetIndex(DataView dv, string column)
        {
            if (dv == null || dv.Table == null)
                return -1;
            return dv.Table.Columns.IndexOf(column);
        }

        /// <summary>
        /// Shows the current data of the needed parameters.
        /// </summary>
        public abstract void Fill();

        /// <summary>
        /// A row of a parameter this binder uses changed.
        /// </summary>
        internal virtual void DataChanged(DbNeededPar par, SetDataEvent e)
        {
            Fill();
        }

        internal virtual bool UsesPar(int par)
        {
            return false;
        }

        public virtual void SetEvents()
        {
            m_EventsSet = true;
        }

        public virtual void DisposeEvents()
        {
            m_EventsSet = false;
        }

        /// <summary>
        /// Called once when the view is disposed, after DisposeEvents.
        /// </summary>
        public virtual void BeforeDispose()
        {
            m_Controls.Clear();
        }
    }
}
