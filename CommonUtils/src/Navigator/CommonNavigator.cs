using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;

namespace CommonUtils.Navigator
{
    /// <summary>
    /// Opens the user controls of the logic structure in one container, one at a time, through
    /// the creator registered for the control's type (or its nearest registered base type), and
    /// keeps a back/forward history when UseHistory is set.
    /// </summary>
    public class CommonNavigator
    {
        public delegate void ActUserControlChangedDel(UserControl actUserControl);
        public delegate bool CheckActUserControlEnabledDel(CommonControlDef def);

        public event ActUserControlChangedDel ActUserControlChanged;
        public CheckActUserControlEnabledDel CheckActUserControlEnabled;

        private Dictionary<Type, CommonCreator> m_Creators = new Dictionary<Type, CommonCreator>();
        private CommonControlDef[] m_LogicStructure;
        private LogicStructure m_LogicStructureControl;
        private Control m_Container;
        private UserControl m_DefaultUserControl;
        private UserControl m_ActUserControl;
        private CommonControlDef m_ActDef;
        private List<CommonStateItem> m_History = new List<CommonStateItem>();
        private int m_HistoryPos = -1;

        public bool UseHistory { get; set; }

        public UserControl ActUserControl
        {
            get { return m_ActUserControl; }
        }

        /// <summary>The control that shows the position in the logic structure, if any.</summary>
        public LogicStructure LogicStructure
        {
            get { return m_LogicStructureControl; }
            set { m_LogicStructureControl = value; }
        }

        /// <summary>Shown in the container while no control is open.</summary>
        public UserControl DefaultUserControl
        {
            get { return m_DefaultUserControl; }
            set
            {
                if (m_DefaultUserControl != null && m_DefaultUserControl != value && m_ActUserControl == null)
                {
                    m_DefaultUserControl.Parent = null;
                }
                m_DefaultUserControl = value;
                if (m_ActUserControl == null)
                {
                    ShowDefault();
                }
            }
        }

        /// <summary>A later creator for the same type replaces the earlier one.</summary>
        public void AddCreator(Type type, CommonCreator creator)
        {
            m_Creators[type] = creator;
        }

        public void SetLogicStructure(CommonControlDef[] defs)
        {
            m_LogicStructure = defs;
        }

        public CommonControlDef[] GetLogicStructure()
        {
            return m_LogicStructure;
        }

        public void SetContainer(Control container)
        {
            m_Container = container;
            ShowDefault();
        }

        /// <summary>Shows the path to the open control in the LogicStructure control.</summary>
        public void SetActPosInStructure(CommonControlDef[] path)
        {
            if (m_LogicStructureControl != null)
            {
                m_LogicStructureControl.Set(path);
            }
        }

        /// <summary>
        /// Opens the control of def, unless CheckActUserControlEnabled refuses it. The entry is
        /// added to the history after the current position; later entries are dropped.
        /// </summary>
        public void SetActControl(CommonControlDef def)
        {
            if (!Open(def))
            {
                return;
            }
            if (UseHistory)
            {
                m_History.RemoveRange(m_HistoryPos + 1, m_History.Count - m_HistoryPos - 1);
                m_History.Add(def.CreateStateItem(m_ActUserControl));
                m_HistoryPos = m_History.Count - 1;
            }
            OnActUserControlChanged();
        }

        /// <summary>Closes the open control through its creator and shows the default control.</summary>
        public void CloseActControl()
        {
            if (m_ActUserControl == null)
            {
                return;
            }
            UserControl control = m_ActUserControl;
            CommonCreator creator = GetCreator(control.GetType());
            m_ActUserControl = null;
            m_ActDef = null;
            if (creator != null)
            {
                DropPendingValidation(control);
                creator.DisposeControl(control);
            }
            ShowDefault();
            OnActUserControlChanged();
        }

        /// <summary>
        /// Takes control and its children out of the validation that Mono's WinForms keeps pending in
        /// the form when the focus moves to a control that causes none (a tool strip or menu strip).
        /// Mono's ContainerControl.ChildControlRemoved looks a removed control up in the form's list
        /// but removes it from the list of the nearest container, which is null below a nested
        /// container: removing the control would end in a NullReferenceException. A list left empty
        /// is set to null, as Mono does when it takes the list: Mono validates the list's first control
        /// whenever the list is not null, so an empty one would end in an ArgumentOutOfRangeException.
        /// .NET has no such list (the field is not found) and is left as it is.
        /// </summary>
        public static void DropPendingValidation(Control control)
        {
            Form form = control.FindForm();
            ArrayList pending = PendingValidation(form);
            for (int i = pending == null ? -1 : pending.Count - 1; i >= 0; i--)
            {
                if (pending[i] == control || control.Contains((Control)pending[i]))
                {
                    pending.RemoveAt(i);
                }
            }
            if (pending != null && pending.Count == 0)
            {
                s_PendingValidationField.SetValue(form, null);
            }
        }

        /// <summary>The controls whose validation Mono's WinForms keeps pending in the form (see
        /// DropPendingValidation); null on .NET, which has no such list.</summary>
        public static ArrayList PendingValidation(Form form)
        {
            return form != null && s_PendingValidationField != null ? (ArrayList)s_PendingValidationField.GetValue(form) : null;
        }

        /// <summary>Mono's field of that list; null on .NET.</summary>
        private static readonly FieldInfo s_PendingValidationField = typeof(ContainerControl).GetField("pending_validation_chain", BindingFlags.NonPublic | BindingFlags.Instance);

        /// <summary>Opens the previous history entry again; null at the start of the history.</summary>
        public CommonStateItem Prev()
        {
            return MoveInHistory(-1);
        }

        /// <summary>Opens the next history entry again; null at the end of the history.</summary>
        public CommonStateItem Next()
        {
            return MoveInHistory(1);
        }

        private CommonStateItem MoveInHistory(int step)
        {
            int pos = m_HistoryPos + step;
            if (!UseHistory || pos < 0 || pos >= m_History.Count)
            {
                return null;
            }
            CommonStateItem item = m_History[pos];
            CloseActControl();
            if (!Open(item.m_Def))
            {
                return null;
            }
            m_HistoryPos = pos;
            item.m_UserControl = m_ActUserControl;
            OnActUserControlChanged();
            return item;
        }

        private bool Open(CommonControlDef def)
        {
            if (def == null || def.m_Type == null)
            {
                return false;
            }
            if (CheckActUserControlEnabled != null && !CheckActUserControlEnabled(def))
            {
                return false;
            }
            CommonCreator creator = GetCreator(def.m_Type);
            if (creator == null)
            {
                throw new InvalidOperationException("No creator is registered for " + def.m_Type);
            }
            if (m_ActUserControl != null)
            {
                CloseActControl();
            }
            if (m_DefaultUserControl != null)
            {
                m_DefaultUserControl.Parent = null;
            }
            UserControl control = creator.CreateControl(m_Container, def);
            if (control == null)
            {
                ShowDefault();
                return false;
            }
            control.Parent = m_Container;
            control.Dock = DockStyle.Fill;
            control.Visible = true;
            m_ActUserControl = control;
            m_ActDef = def;
            return true;
        }

        /// <summary>The creator of type or of its nearest registered base type.</summary>
        private CommonCreator GetCreator(Type type)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                CommonCreator creator;
                if (m_Creators.TryGetValue(t, out creator))
                {
                    return creator;
                }
            }
            return null;
        }

        private void ShowDefault()
        {
            if (m_DefaultUserControl != null && m_Container != null && m_ActUserControl == null)
            {
                m_DefaultUserControl.Parent = m_Container;
                m_DefaultUserControl.Dock = DockStyle.Fill;
                m_DefaultUserControl.Visible = true;
            }
        }

        private void OnActUserControlChanged()
        {
            if (ActUserControlChanged != null)
            {
                ActUserControlChanged(m_ActUserControl);
            }
        }
    }
}
