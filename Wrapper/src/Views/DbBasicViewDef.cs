using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CommonUtils;
using CommonUtils.Navigator;

namespace Wrapper
{
    /// <summary>
    /// A navigator entry that opens a DbBasicView with a parameter (and a jump parameter), and
    /// optionally as a child of the view it was opened from.
    /// </summary>
    public class DbBasicViewDef : CommonControlDef
    {
        public object m_Parameter;
        public object m_JumpParameter;
        internal IDbCommonView m_ParentView;

        public DbBasicViewDef(Type type, object par, object jump_par)
            : base(null, 0, type)
        {
            m_Parameter = par;
            m_JumpParameter = jump_par;
        }

        public void SetParentView(IDbCommonView view)
        {
            m_ParentView = view;
        }

        public override CommonStateItem CreateStateItem(UserControl control)
        {
            return new DbBasicViewHistoryItem(this, control);
        }

        static bool SameParameter(object a, object b)
        {
            return Equals(a, b) || (a != null && b != null && a.ToString() == b.ToString());
        }

        /// <summary>
        /// The path (from the top level down) in the logic structure to the entry of the view type,
        /// preferring an entry with the same parameter and, when jump_par is given, the same jump
        /// parameter. Empty when the type is not in the structure.
        /// </summary>
        public static CommonControlDef[] GetStructure(CommonControlDef[] defs, Type type, object par, object jump_par)
        {
            if (defs == null || type == null)
                return new CommonControlDef[0];
            CommonControlDef found = null;
            foreach (CommonControlDef def in defs)
            {
                if (def == null || def.m_Type != type)
                    continue;
                DbBasicViewDef viewDef = def as DbBasicViewDef;
                object defPar = viewDef == null ? null : viewDef.m_Parameter;
                object defJump = viewDef == null ? null : viewDef.m_JumpParameter;
                if (SameParameter(defPar, par) && (jump_par == null || SameParameter(defJump, jump_par)))
                {
                    found = def;
                    break;
                }
                if (found == null)
                    found = def;
            }
            if (found == null)
                return new CommonControlDef[0];
            List<CommonControlDef> path = new List<CommonControlDef>();
            for (CommonControlDef def = found; def != null; def = CommonControlDef.GetParentDef(defs, def))
                path.Insert(0, def);
            return path.ToArray();
        }
    }

    /// <summary>
    /// History entry of a view opened from a DbBasicViewDef; keeps its parameters so going back
    /// opens the view with them again.
    /// </summary>
    public class DbBasicViewHistoryItem : CommonStateItem
    {
        public object m_Parameter;

        public DbBasicViewHistoryItem(DbBasicViewDef def, UserControl control)
            : base(def, control)
        {
            m_Parameter = def.m_Parameter;
        }
    }

    /// <summary>
    /// Tree menu item of a logic structure entry; shows the entry's text in the current language.
    /// </summary>
    public class DbBasicViewTreeNode : TreeNode
    {
        public DbBasicViewTreeNode(DbBasicViewDef def)
        {
            Tag = def;
            if (def != null && def.m_Text != null)
                Text = National.TextExists(def.m_Text) ? National.GetText(def.m_Text) : def.m_Text;
        }
    }

    /// <summary>
    /// Shows the logic structure in a tree view; picking a node opens its entry, and GotoView
    /// opens a view through SetActControl and selects its node.
    /// </summary>
    public class DbBasicViewTreeManipulator : CommonManipulator
    {
        TreeView m_Tree;
        readonly Dictionary<CommonControlDef, TreeNode> m_Nodes = new Dictionary<CommonControlDef, TreeNode>();
        bool m_Selecting;

        public DbBasicViewTreeManipulator(CommonNavigator navigator, TreeView tree)
            : base(navigator)
        {
            m_Tree = tree;
            m_Tree.AfterSelect += Tree_AfterSelect;
        }

        public override void Fill(string startUserControlText, ItemCreator createItem)
        {
            m_Tree.Nodes.Clear();
            m_Nodes.Clear();
            CommonControlDef[] defs = m_Navigator.GetLogicStructure();
            if (defs == null)
                return;
            CommonControlDef start = null;
            foreach (CommonControlDef def in defs)
            {
                TreeNode node = (createItem == null ? null : createItem(def) as TreeNode) ?? new TreeNode(def.m_Text);
                node.Tag = def;
                m_Nodes[def] = node;
                CommonControlDef parent = CommonControlDef.GetParentDef(defs, def);
                if (parent != null && m_Nodes.ContainsKey(parent))
                    m_Nodes[parent].Nodes.Add(node);
                else
                    m_Tree.Nodes.Add(node);
                if (start == null && def.m_Text == startUserControlText)
                    start = def;
            }
            if (start != null)
                m_Tree.SelectedNode = m_Nodes[start];
        }

        void Tree_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if (m_Selecting || e.Node == null)
                return;
            CommonControlDef def = e.Node.Tag as CommonControlDef;
            if (def != null && def.m_Type != null)
                SelectedUserControlChanged(def);
        }

        /// <summary>
        /// Opens the view type with its parameters and selects its node (without opening it again);
        /// child_view keeps the current view as the new view's parent.
        /// </summary>
        public void SetActControl(Type view, object parameter, object goToParameter, bool child_view)
        {
            DbBasicViewDef definition = new DbBasicViewDef(view, parameter, goToParameter);
            if (child_view)
                definition.SetParentView(m_Navigator.ActUserControl as IDbCommonView);
            m_Navigator.CloseActControl();
            m_Navigator.SetActControl(definition);
            CommonControlDef[] path = DbBasicViewDef.GetStructure(m_Navigator.GetLogicStructure(), view, parameter, null);
            m_Navigator.SetActPosInStructure(path);
            TreeNode node;
            if (path.Length != 0 && m_Nodes.TryGetValue(path[path.Length - 1], out node))
            {
                m_Selecting = true;
                m_Tree.SelectedNode = node;
                m_Selecting = false;
            }
        }
    }
}
