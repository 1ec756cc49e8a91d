/*
 * Tracks every open modal WinForms form and WPF window in static lists, so other code can ask
 * whether a modal is showing, or disable or close them all at once. When a DbModalForm is shown it
 * registers itself, applies localized texts, raises LoadCustomConfig and then initializes its
 * DbBasicView controls with m_Par. On close it restores the previous tooltip, raises
 * SaveCustomConfig, unregisters and calls WrapperMain.SetMainFormEnabled. DbModalFormWithParams
 * adds a hidden DbBasicView that stores named provided parameters, and it initializes views nested
 * at any depth.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Windows;

namespace Wrapper
{
    public partial class DbModalForm : Form
    {
        /// <summary>
        /// These lists are static and shared by all instances, so ModalShowed reports true while
        /// any registered form or window in the process is open.
        /// </summary>
        public static List<Form> m_Forms = new List<Form>();
        public static List<Window> m_Windows = new List<Window>();
        public bool m_ForceClose;
        public object m_Par;

        Type m_CustomConfigType;
        bool m_SerializeCustomConfig;
        ToolTip m_BackupToolTip;

        public static bool ModalShowed
        {
            get { return m_Forms.Count > 0 || m_Windows.Count > 0; }
        }

        public DbModalForm()
        {
            InitializeComponent();
            // Custom config is not serialized unless AddCustomConfig later asks for it.
            m_SerializeCustomConfig = false;

            // The current national tooltip is saved before this form's toolTip1 replaces it, and
            // ModalForm_FormClosed puts the saved one back.
            m_BackupToolTip = CommonUtils.National.GetToolTip();
            CommonUtils.National.SetToolTip(toolTip1);
        }

        public DbModalForm(object par)
            : this()
        {
            m_Par = par;
        }

        public void SetParameter(object par)
        {
            m_Par = par;
        }

        /// <summary>
        /// Only direct children of the form are checked, so a view inside a panel or group box is
        /// skipped here; DbModalFormWithParams overrides this to recurse.
        /// </summary>
        protected virtual void InitBasicViews()
        {
            foreach (Control control in Controls)
            {
                DbBasicView view = control as DbBasicView;
                if (view != null)
                {
                    DbBasicView.InitView(view, m_Par);
                }
            }
        }

        /// <summary>
        /// A null type returns early and keeps whatever type was set before.
        /// </summary>
        public void AddCustomConfig(Type ConfigType, bool Serialize)
        {
            if (ConfigType == null)
            {
                return;
            }
            // Only the immediate base type is compared: for class A : DbCustomItem and class B :
            // A, A is accepted and B throws.
            if (ConfigType.BaseType != typeof(DbCustomItem))
            {
                throw new SystemException(string.Format("Type '{0}' does not inherit from DbCustomItem", ConfigType.ToString()));
            }
            m_CustomConfigType = ConfigType;
            m_SerializeCustomConfig = Serialize;
        }

        /// <summary>
        /// LoadCustomConfig is raised before InitBasicViews, so its handlers run before any view is
        /// initialized with m_Par.
        /// </summary>
        private void ModalForm_Shown(object sender, EventArgs e)
        {
            m_Forms.Add(this);
            m_ForceClose = false;
            if (CommonUtils.National.Inited)
            {
                CommonUtils.National.SetTexts(this);
                CommonUtils.National.SetText(this);
            }

            // The event fires only when a handler is attached and AddCustomConfig has set a type.
            if (LoadCustomConfig != null && m_CustomConfigType != null)
            {
                LoadCustomConfig(DbBasicView.GetCustomConfig(m_CustomConfigType, m_SerializeCustomConfig));
            }

            InitBasicViews();
        }

        private void ModalForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            CommonUtils.National.SetToolTip(m_BackupToolTip);

            if (SaveCustomConfig != null && m_CustomConfigType != null)
            {
                SaveCustomConfig(DbBasicView.GetCustomConfig(m_CustomConfigType, m_SerializeCustomConfig));
            }
            // Removal happens after SaveCustomConfig and before SetMainFormEnabled, so that call
            // no longer counts this form in m_Forms.
            m_Forms.Remove(this);
            WrapperMain.SetMainFormEnabled();
        }

        [System.ComponentModel.Description("When custom config is loaded")]
        [System.ComponentModel.DefaultValue((string)null)]
        public event DbBasicView.DbCustomConfigEvent LoadCustomConfig;

        [System.ComponentModel.Description("When custom config is saved")]
        [System.ComponentModel.DefaultValue((string)null)]
        public event DbBasicView.DbCustomConfigEvent SaveCustomConfig;

        /// <summary>
        /// The form stays in m_Forms for as long as ShowDialog blocks, and it is removed once the
        /// dialog returns.
        /// </summary>
        public static DialogResult Show(Form form)
        {
            AddForm(form);
            DialogResult res = form.ShowDialog();
            RemoveForm(form);

            return res;
        }

        //This is for manual adding DbModalForm to WrapperUC without calling DbModalForm.Show
        public static void AddForm(Form form)
        {
            m_Forms.Add(form);
        }
        //This is for manual removing DbModalForm to WrapperUC without calling DbModalForm.Show
        public static void RemoveForm(Form form)
        {
            m_Forms.Remove(form);
        }
        //This is for manual adding WPF Window to WrapperUC
        public static void AddWindow(Window wnd)
        {
            m_Windows.Add(wnd);
        }
        //This is for manual removing WPF Window from WrapperUC
        public static void RemoveWindow(Window wnd)
        {
            m_Windows.Remove(wnd);
        }

        public static void CloseAll()
        {
            // m_Forms is copied first because closing a DbModalForm runs ModalForm_FormClosed,
            // which removes it from m_Forms while the loop would still be enumerating that list.
            List<Form> list = new List<Form>();
            foreach (Form form in m_Forms)
            {
                list.Add(form);
            }
            foreach (Form form in list)
            {
                DbModalForm dbForm = form as DbModalForm;
                if (dbForm != null)
                {
                    // m_ForceClose is set before Close, so close handlers on the form can read it.
                    dbForm.m_ForceClose = true;
                }
                form.Close();
            }
            // The windows are also copied to an array, so that a close handler which calls
            // RemoveWindow cannot change the collection being looped over.
            Window[] wnds = new Window[m_Windows.Count];
            m_Windows.CopyTo(wnds);
            foreach (Window wnd in wnds)
            {
                wnd.Close();
            }
            list.Clear();
        }

        public static void SetAllEnabled(bool enabled)
        {
            foreach (Form form in m_Forms)
            {
                form.Enabled = enabled;
            }
            foreach (Window wnd in m_Windows)
            {
                wnd.IsEnabled = enabled;
            }
        }
    }

    public partial class DbModalFormWithParams : DbModalForm
    {
        //Can be set from new constructor
        public DbBasicView m_BasicViewParent;
        /// <summary>
        /// Created by the designer as a hidden 1 by 1 control; it holds the provided parameters
        /// that SetProvidedPar and GetProvidedPar read and write.
        /// </summary>
        DbBasicView m_BasicView;

        /// <summary>
        /// The base constructor runs its own InitializeComponent first, so the base's Shown handler
        /// is subscribed before DbModalFormBasicView_Shown.
        /// </summary>
        public DbModalFormWithParams()
        {
            InitializeComponent();
            SetBasicViewParent(null);
        }

        public DbModalFormWithParams(DbBasicView parent)
        {
            InitializeComponent();
            SetBasicViewParent(parent);
        }

        public DbModalFormWithParams(DbBasicView parent, object par)
            : base(par)
        {
            InitializeComponent();
            SetBasicViewParent(parent);
        }

        void SetBasicViewParent(DbBasicView parent)
        {
            m_BasicViewParent = parent;
        }

        /// <summary>
        /// For each name, the value is resolved through the view's GetProvidedParFromParent and
        /// stored on m_BasicView; an empty name list does nothing.
        /// </summary>
        void SetProvidedParamsFromView(DbBasicView view, params string[] pars)
        {
            if (view == null)
            {
                return;
            }
            foreach (string par in pars)
            {
                object parent = view.GetProvidedParFromParent(par);
                m_BasicView.SetProvidedPar(par, parent);
            }
        }

        // Set provided parameter from BasicView parent to DbBasicViewModalForm BasicView provided parameters
        protected void SetProvidedParamsFromParent(params string[] pars)
        {
            if (m_BasicViewParent == null)
            {
                return;
            }
            SetProvidedParamsFromView(m_BasicViewParent, pars);
        }
        //Set provided parameter from caller to DbBasicViewModalForm BasicView provided parameters
        public void SetProvidedPar(string Name, object Par)
        {
            m_BasicView.SetProvidedPar(Name, Par);
        }
        //Get provided parameter from DbBasicViewModalForm BasicView provided parameters
        public object GetProvidedPar(string Name)
        {
            return m_BasicView.GetProvidedPar(Name);
        }

        //Override this to set all necessery provided parameters
        protected virtual void SetParams()
        {
        }

        /// <summary>
        /// Because handlers run in subscription order, ModalForm_Shown, and with it InitBasicViews,
        /// runs before SetParams.
        /// </summary>
        void DbModalFormBasicView_Shown(object sender, EventArgs e)
        {
            SetParams();
        }

        //This method sets parent for those controls that don't explicitly declare parent
        void SetParentForAllControls(Control Parent)
        {
            // Recursion is depth-first into every control, views included; any DbBasicView other
            // than m_BasicView that has no parent view becomes a child of m_BasicView.
            foreach (Control control in Parent.Controls)
            {
                SetParentForAllControls(control);
                DbBasicView control_bv = control as DbBasicView;
                if (control_bv != null && control_bv != m_BasicView && control_bv.GetParentView() == null)
                {
                    m_BasicView.AddChildView(control_bv);
                }
            }
        }

        //Init all DbBasicViews on form completely. All basic views on form, groupboxes, panels and its children will be initialized
        void InitAllBasicViews(Control Parent)
        {
            foreach (Control control in Parent.Controls)
            {
                // A view is initialized but its own children are not searched; only non-view
                // containers such as panels are recursed into.
                DbBasicView control_bv = control as DbBasicView;
                if (control_bv != null)
                {
                    DbBasicView.InitView(control_bv, m_Par);
                }
                else
                {
                    InitAllBasicViews(control);
                }
            }
        }

        protected override void InitBasicViews()
        {
            InitAllBasicViews(this);
        }

        //Set broadcast for controls that haven't explictly declared their parent basic view
        protected void SetParentForUnassigned()
        {
            SetParentForAllControls(this);
        }
    }
}
