/*
 * Hosts one child view whose type and parameter are chosen through a DbCommonVariableView helper.
 * It forwards the configuration calls to that helper and builds the chosen view by reflection. The
 * placeholder label is hidden once a variable parameter is set, and the created view fills this
 * control.
 */
using System;
using System.Reflection;

namespace Wrapper
{
    public partial class DbVariableView : DbBasicView, Wrapper.IDbCommonVariableView
    {
        private DbCommonVariableView m_Helper;

        public DbVariableView()
            : base()
        {
            InitializeComponent();
            m_Helper = new DbCommonVariableView(this);
        }

        /// <summary>
        /// Does nothing until the helper has an active type. That type must have a public
        /// parameterless constructor and derive from DbBasicView; otherwise GetConstructor returns
        /// null or the cast fails. The new view is added and initialised with the helper's active
        /// parameter before ActViewChanged fires and before it is docked.
        /// </summary>
        public void CreateView()
        {
            if (m_Helper.m_ActType != null)
            {
                ConstructorInfo conInfo;
                conInfo = m_Helper.m_ActType.GetConstructor(new Type[] { });
                m_Helper.m_ActView = (DbBasicView)conInfo.Invoke(new object[] { });
                AddChildView(m_Helper.m_ActView);
                DbBasicView.InitView((DbBasicView)m_Helper.m_ActView, m_Helper.m_ActParam);
                ActViewChanged(m_Helper.m_ActView);
                ((DbBasicView)m_Helper.m_ActView).Dock = System.Windows.Forms.DockStyle.Fill;
                ((DbBasicView)m_Helper.m_ActView).Parent = this;
            }
        }

        public void CreateView(object par, bool update_transfering)
        {
            m_Helper.CreateView(par, update_transfering);
        }

        /// <summary>
        /// Hides the placeholder label before the helper records the parameter.
        /// </summary>
        protected void SetVariablePar(int par, string column)
        {
            this.label1.Visible = false;
            m_Helper.SetVariablePar(par, column);
        }

        protected void SetVariablePar(string provided_par)
        {
            this.label1.Visible = false;
            m_Helper.SetVariablePar(provided_par);
        }

        protected void AddView(object value, Type view)
        {
            m_Helper.AddView(value, view);
        }

        protected void AddView(object value, Type view, object param)
        {
            m_Helper.AddView(value, view, param);
        }

        protected void SetDefaultView(Type view)
        {
            m_Helper.SetDefaultView(view);
        }

        protected void SetDefaultView(Type view, object param)
        {
            m_Helper.SetDefaultView(view, param);
        }

        public override void AddProvidedParFromParent(params string[] parent_par_names)
        {
            m_Helper.AddProvidedParFromParent(parent_par_names);
        }

        /// <summary>
        /// Called with the new child after it has been initialised; the base implementation does
        /// nothing.
        /// </summary>
        public virtual void ActViewChanged(IDbCommonView view) { }

        #region IDbCommonView Members

        bool IDbCommonView.Enabled
        {
            get
            {
                return base.Enabled;
            }
            set
            {
                base.Enabled = value;
            }
        }

        /// <summary>
        /// Read-only through the interface; it returns the control's own Visible value.
        /// </summary>
        bool IDbCommonView.Visible
        {
            get
            {
                return base.Visible;
            }

        }

        string IDbCommonView.Name
        {
            get
            {
                return base.Name;
            }
            set
            {
                base.Name = value;
            }
        }

        #endregion
    }
}
