/*
 * Windows Forms view that shows ports grouped under port types in a tree, filtered by the stack
 * named in m_Parameter, and edits them from a context menu. Init registers the port and port type
 * data sources and builds an AssignPortTree over treeView1. The menu handlers and public methods
 * then read the selected PortTreeItem from that tree and act on it. Database work runs through
 * Accessor.Begin/ReadColumns/End and DbXmlExecutor, whose callbacks carry each step forward, so
 * multi-step actions keep their state in fields between callbacks. Examples are copying a port,
 * regenerating names and exporting SIP terminals. BeginUpdate calls made before a deletion or a
 * name regeneration are closed by the matching callback.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Wrapper;
using CommonUtils;
using System.IO;
using AdminAPI.CC.Common;
using AdminAPI.CC.Add;
using AdminAPI.CC.Delete;



namespace AdminAPI.CC.Ports
{
    public partial class PortsTree : DbBasicView
    {
        /// <summary>
        /// Selects which kind of selected tree item Rename and Delete may act on; the context menu
        /// passes Both, so either a port or a port type is handled.
        /// </summary>
        public enum EnabledPortMenu
        {
            Port,
            PortType,
            Both
        }

        /// <summary>
        /// Subscribers receive the selected port's VirtId, or uint.MaxValue (4294967295) when the
        /// selection is empty or is not a port.
        /// </summary>
        public delegate void OnSelectedPortChanged(decimal port_id);
        public OnSelectedPortChanged SelectedPortChanged;
        /// <summary>
        /// Copy state: Copy fills these three fields for a port, and ReadPortsDone and
        /// InsertPortXmlDone read them later in the asynchronous copy chain; the id starts at -1.
        /// </summary>
        private decimal m_CopyPortId = decimal.MinusOne;
        private string m_CopyPortType;
        private string m_CopyStack;
        public bool m_Add;

        /// <summary>
        /// The menu reaches treeView1 only through ShowContextMenu or MenuStrip; the designer does
        /// not assign it to the tree, so by default right-clicking shows no menu.
        /// </summary>
        private bool m_ShowContextMenu = false;
        private ContextMenuStrip m_ContextMenuStrip = null;

        /// <summary>
        /// Built in Init for the chosen stack filter; the handlers read the selection through it.
        /// </summary>
        private AssignPortTree m_Tree;
        /// <summary>
        /// Indices returned by AddNeededPar, later passed to GetNeededPar to get the registered
        /// data views.
        /// </summary>
        private int m_Ports;
        private int m_PortTypes;
        /// <summary>
        /// Stack given to new ports by the Add menu item; None when the view has no single stack.
        /// </summary>
        private StackType m_Stack;
        /// <summary>
        /// Config last stored by PortsTree_LoadCustomConfig or PortsTree_SaveCustomConfig and
        /// passed to the AssignPortTree that Init builds; null until one of them runs.
        /// </summary>
        private PortTreeItemCfg m_Cfg;

        /// <summary>
        /// Forwarded to the tree only in the BOARDS case, so it has to be set before Init.
        /// </summary>
        public AssignPortTree.PrepareFilter m_PrepareFilter = null;

        /// <summary>
        /// Shared by all instances and filled once by the static constructor; treeView1 uses it
        /// instead of the designer's imageLis.
        /// </summary>
        public static ImageList m_StackImages = new ImageList();

        /// <summary>
        /// Name regeneration state: the queue of port Ids still to be renamed and the CCAddDbPort
        /// that renames them, both created in RegenCacheDone.
        /// </summary>
        List<decimal> m_RegenList = null; // list id ID_PORT
        CCAddDbPort m_RegenAddObj = null; // naming object
        /// <summary>
        /// True for RegenAllNames, where every port of the view is flagged as generated and
        /// renamed; false for RegenNames, where ports with the flag off are skipped.
        /// </summary>
        bool m_RegenForce = false;

        public PortsTree()
        {
            InitializeComponent();
            // Keeps the designer menu as the default, so that setting ShowContextMenu later can
            // attach it.
            m_ContextMenuStrip = contextMenuStrip1;

            AddCustomConfig(typeof(PortTreeItemCfg), true);
            treeView1.ImageList = m_StackImages;
        }

        /// <summary>
        /// Runs once before first use of the class; port_smpp reuses the SMTP picture and port_type
        /// uses the Group resource.
        /// </summary>
        static PortsTree()
        {
            m_StackImages.ImageSize = new Size(16, 16);
            m_StackImages.TransparentColor = System.Drawing.Color.White;
            m_StackImages.Images.Add("port_asl_cz", AdminAPI.Properties.Resources.port_asl_cz);
            m_StackImages.Images.Add("port_asl_en", AdminAPI.Properties.Resources.port_asl_en);
            m_StackImages.Images.Add("port_avl_cz", AdminAPI.Properties.Resources.port_avl_cz);
            m_StackImages.Images.Add("port_avl_en", AdminAPI.Properties.Resources.port_avl_en);
            m_StackImages.Images.Add("port_cornet", AdminAPI.Properties.Resources.port_cornet);
            m_StackImages.Images.Add("port_gsm", AdminAPI.Properties.Resources.port_gsm);
            m_StackImages.Images.Add("port_isdn_bri", AdminAPI.Properties.Resources.port_isdn_bri);
            m_StackImages.Images.Add("port_isdn_e1", AdminAPI.Properties.Resources.port_isdn_e1);
            m_StackImages.Images.Add("port_sip_g", AdminAPI.Properties.Resources.port_sip_g);
            m_StackImages.Images.Add("port_sip_p", AdminAPI.Properties.Resources.port_sip_p);
            m_StackImages.Images.Add("port_smtp", AdminAPI.Properties.Resources.port_smtp);
            m_StackImages.Images.Add("port_smtpd", AdminAPI.Properties.Resources.port_smtpd);
            m_StackImages.Images.Add("port_type", AdminAPI.Properties.Resources.Group);
            m_StackImages.Images.Add("port_soft", AdminAPI.Properties.Resources.port_soft);
            m_StackImages.Images.Add("port_smpp", AdminAPI.Properties.Resources.port_smtp);
            m_StackImages.Images.Add("port_ext", AdminAPI.Properties.Resources.port_ext);
        }
        #region properties
        /// <summary>
        /// Setting true attaches the current m_ContextMenuStrip; setting false detaches any menu,
        /// including one set through MenuStrip.
        /// </summary>
        [Description("Enabling context menu."), DefaultValue(false)]
        public bool ShowContextMenu
        {
            get
            {
                return m_ShowContextMenu;
            }
            set
            {
                m_ShowContextMenu = value;
                if (m_ShowContextMenu)
                    treeView1.ContextMenuStrip = m_ContextMenuStrip;
                else
                    treeView1.ContextMenuStrip = null;
            }
        }

        [Description("Context menustrip."), DefaultValue(null)]
        public ContextMenuStrip MenuStrip
        {
            get
            {
                return m_ContextMenuStrip;
            }
            // Attaches the new menu at once, even while ShowContextMenu is false; a later
            // ShowContextMenu=true attaches this menu, not the designer one.
            set
            {
                m_ContextMenuStrip = value;
                treeView1.ContextMenuStrip = m_ContextMenuStrip;
            }
        }
        #endregion
        /// <summary>
        /// Chooses the port filter from m_Parameter. Null shows all ports with the tree expression
        /// Stack&lt;&gt;Cornet, and BOARDS matches ports against PortIdVis with UniqueFirst
        /// selection. A single-stack name filters by that stack. DSS1, SIP, SMTP and, on an SW
        /// system, an unmatched name combine several stacks through SetStackAssign.
        /// </summary>
        public override void Init()
        {
            // Port types are registered first in every case because each AssignPortTree needs
            // m_PortTypes.
            m_PortTypes = AddNeededPar("CCT_PORT_TYPES", "", "Id,Name,PropertiesId", null, "Name");
            if (m_Parameter == null)
            {
                m_Ports = AddNeededPar(new ParPorts(this, true, false, true, false, null));
                m_Tree = new AssignPortTree(this, m_GotoParameter, treeView1,
                                m_Ports, m_PortTypes,
                                "Stack<>" + (int)StackType.Cornet, true, SelectPortMode.None, AdminMain.m_UserPref.m_PortColors, m_Cfg);
            }
            else
            {
                // None also keeps the block after the switch from replacing the tree built for
                // BOARDS.
                m_Stack = StackType.None;
                switch ((string)m_Parameter)
                {
                    case "BOARDS":
                        m_Ports = AddNeededPar(new ParPorts(this, true, false, false, false, null));
                        m_Tree = new AssignPortTree(this, m_GotoParameter, treeView1,
                                        m_Ports, m_PortTypes,
                                        "VirtId=Par(PortIdVis)", true, SelectPortMode.UniqueFirst, AdminMain.m_UserPref.m_PortColors, m_Cfg);
                        m_Tree.m_PrepareFilter = m_PrepareFilter;
                        break;

                    // These cases only record the stack; the tree is built after the switch with
                    // the filter Stack=<value>.
                    case "CORNET":
                        m_Stack = StackType.Cornet;
                        break;

                    case "AVL":
                        m_Stack = StackType.Avl;
                        break;

                    case "ASL":
                        m_Stack = StackType.Asl;
                        break;

                    case "AUX":
                        m_Stack = StackType.Aux;
                        break;

                    case "GSM":
                        m_Stack = StackType.Gsm;
                        break;

                    case "SOFT":
                        m_Stack = StackType.Soft;
                        break;
                        
                    case "SMPP":
                        m_Stack = StackType.Smpp;
                        break;

                    case "RAWDL":
                        m_Stack = StackType.RawDl;
                        break;

                    // Each combined case returns early because SetStackAssign already runs
                    // AddAssign, CCActualTab.Init and SetUndoHandler; the second argument is the
                    // stack new ports receive, for example SipGateway for SIP.
                    case "DSS1":
                        SetStackAssign("Stack=" + (int)StackType.Nt + " OR " +
                                       "Stack=" + (int)StackType.Bri, StackType.Bri);
                        return;

                    case "SIP":
                        SetStackAssign("Stack=" + (int)StackType.SipProxy + " OR " +
                                       "Stack=" + (int)StackType.SipGateway, StackType.SipGateway);
                        return;

                    case "SMTP":
                        SetStackAssign("Stack=" + (int)StackType.Smpp + " OR " +
                                       "Stack=" + (int)StackType.Smtp, StackType.Smtp);
                        return;
                    default:
                        // On SW the view lists these stacks together, and new ports get no preset
                        // stack.
                        if (SwPbx.IsSw())
                        {
                            SetStackAssign("Stack=" + (int)StackType.Smpp       + " OR " +
                                           "Stack=" + (int)StackType.Smtp       + " OR " +
                                           "Stack=" + (int)StackType.SipProxy   + " OR " +
                                           "Stack=" + (int)StackType.SipGateway + " OR " +
                                           "Stack=" + (int)StackType.Soft       + " OR " +
                                           "Stack=" + (int)StackType.Ext, StackType.None);
                            return;
                        }
                        break;
                }
                if (m_Stack != StackType.None)
                {
                    // The same Stack=<value> expression filters both the loaded ports and the
                    // tree.
                    m_Ports = AddNeededPar(new ParPorts(this, true, false, false, false, "Stack=" + (int)m_Stack));
                    m_Tree = new AssignPortTree(this, m_GotoParameter, treeView1,
                                            m_Ports, m_PortTypes,
                                            "Stack=" + (int)m_Stack, true, SelectPortMode.None, AdminMain.m_UserPref.m_PortColors, m_Cfg);
                }
            }
            // Registers the tree with the view, then initializes CCActualTab and hooks undo;
            // PortsTree_BeforeDispose removes that hook.
            AddAssign(m_Tree);
            CCActualTab.Init();
            m_Tree.SetUndoHandler();
        }

        /// <summary>
        /// Tail of Init for multi-stack filters: query filters both the loaded ports and the tree,
        /// and stack becomes m_Stack for the Add menu item.
        /// </summary>
        private void SetStackAssign(string query, StackType stack)
        {
            m_Ports = AddNeededPar(new ParPorts(this, true, false, false, false, query));
            m_Tree = new AssignPortTree(this, m_GotoParameter, treeView1,
                                    m_Ports, m_PortTypes,
                                    query, true, SelectPortMode.None, AdminMain.m_UserPref.m_PortColors, m_Cfg);
            AddAssign(m_Tree);
            m_Stack = stack;
            CCActualTab.Init();
            m_Tree.SetUndoHandler();
        }

        #region Context menu handlers

        /// <summary>
        /// Passes only this view's stack; for views without one that is StackType.None.
        /// </summary>
        private void addToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AddPort(m_Stack);
        }

        private void removeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Delete(EnabledPortMenu.Both);
        }

        /// <summary>
        /// Matches CCDeleteDb.DeleteDoneDel; the result is ignored because the updates opened in
        /// Delete must be closed either way.
        /// </summary>
        private void EndDelete(bool deleted)
        {
            EndDelete();
        }

        /// <summary>
        /// Closes both BeginUpdate calls made in Delete, the view first and then the tree.
        /// </summary>
        private void EndDelete()
        {
            DbBasicView.EndUpdate(); // BeginUpdate() - musí se zavolat pøed mazáním
            treeView1.EndUpdate();
        }

        private void renameToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Rename(EnabledPortMenu.Both);
        }
        #endregion

        private void regenAllNamesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            RegenAllNames();
        }

        private void regenNamesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            RegenNames();
        }

        /// <summary>
        /// Opens a view update that RegenItemDone closes when the queue is empty. It then reads the
        /// name, stack id and generated-name flag of all ports and continues in RegenCacheDone.
        /// </summary>
        private void RegenStart()
        {
            DbBasicView.BeginUpdate();
            Accessor.Begin(RegenCacheDone);
            Accessor.ReadColumns("CCT_PORTS", "Name,StackId,Pars_FlagsValues_PORT_GENERATED_NAME"); 
            Accessor.End();
        }

        /// <summary>
        /// Queues the Ids of this view's ports, or of all ports when m_Parameter is null, comparing
        /// m_Parameter with the StackId column as a string. It then starts the rename chain.
        /// Deleted or detached rows are skipped.
        /// </summary>
        private void RegenCacheDone()
        {
            m_RegenAddObj = new CCAddDbPort(Accessor);
            m_RegenList = new List<decimal>();

            DataTable tabPorts = Accessor.GetTable("CCT_PORTS");
            if (tabPorts == null)
                return;
            foreach (DataRow rowPort in tabPorts.Rows)
            {
                if (rowPort.RowState == DataRowState.Deleted || rowPort.RowState == DataRowState.Detached)
                    continue;
                if (m_Parameter == null || ((string)m_Parameter == (string)rowPort["StackId"]))
                {
                    // Forced mode turns the generated flag on so the port is renamed; normal mode
                    // skips ports the user renamed, because Rename clears that flag.
                    if (m_RegenForce)
                        rowPort["Pars_FlagsValues_PORT_GENERATED_NAME"] = true;
                    else if (!((bool)rowPort["Pars_FlagsValues_PORT_GENERATED_NAME"]))
                        continue;
                    m_RegenList.Add((decimal)rowPort["Id"]);
                }
            }
            RegenItemDone();
        }

        /// <summary>
        /// Renames one port per call and passes itself as the completion callback, so ports are
        /// processed strictly one after another. With Ids 5, 7 and 9 queued, it renames 5 and is
        /// called back, renames 7, then 9, then finds the list empty and ends the update.
        /// </summary>
        private void RegenItemDone()
        {
            if (m_RegenList.Count > 0)
            {
                decimal portId = m_RegenList[0];
                m_RegenList.Remove(portId);
                m_RegenAddObj.NameByPhys(portId, m_RegenForce, RegenItemDone);
            }
            else
            {
                DbBasicView.EndUpdate();
            }
        }

        public PortTreeItem GetSelectedItem()
        {
            return m_Tree.GetSelectedRow();
        }

        /// <summary>
        /// Returns the port's VirtId, or uint.MaxValue (4294967295) when nothing, a port type or a
        /// port without a row is selected.
        /// </summary>
        public decimal GetSelectedPortId()
        {
            PortTreeItem item = m_Tree.GetSelectedRow();
            if (item == null || item.m_Type != PortTreeType.Port)
                return uint.MaxValue;
            DataRow rowPort = item.m_Row;
            if (rowPort == null)
                return uint.MaxValue;
            return (decimal)rowPort["VirtId"];
        }

        private void přidatTypPortuToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AddPortType();
        }

        /// <summary>
        /// Moves only the first dragged node. Dropping onto a port uses that port's parent, so the
        /// dragged port joins the port type that holds the target; a drop node without a parent is
        /// used as the type itself.
        /// </summary>
        private void treeView1_DragDropDone(System.Windows.Forms.TreeNode[] drag_node,
                                                                            System.Windows.Forms.TreeNode drop_node)
        {
            PortTreeItem destItem = (drop_node.Parent != null) ?
                                    (PortTreeItem)drop_node.Parent :
                                    (PortTreeItem)drop_node;
            PortTreeItem srcItem = (PortTreeItem)drag_node[0];
            treeView1.SelectedNode = drag_node[0];

            // Edits the in-memory row, then UpdatePortTypeId writes the new PortTypeId through a
            // fresh CCAddDb.
            srcItem.m_Row["PortTypeId"] = destItem.m_Row["Id"];
            srcItem.m_Row.EndEdit();

            CCAddDb add = new CCAddDb(Accessor, null);
            add.UpdatePortTypeId(srcItem.m_Row);
        }

        private void treeView1_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if (SelectedPortChanged != null)
            {
                PortTreeItem item = m_Tree.GetSelectedRow();
                if (item == null)
                {
                    SelectedPortChanged(uint.MaxValue);
                    return;
                }
                if (item.m_Type == PortTreeType.Port)
                    SelectedPortChanged((decimal)item.m_Row["VirtId"]);
                else
                    SelectedPortChanged(uint.MaxValue);
            }
        }

        /// <summary>
        /// Runs just before the menu shows. Copy is enabled for port types and for ports other than
        /// SipProxy, and the Default IN/Out items are enabled only for port types; the other items
        /// are left as they are.
        /// </summary>
        private void contextMenuStrip1_Opening(object sender, CancelEventArgs e)
        {
            PortTreeItem item = m_Tree.GetSelectedRow();
            bool enabled = false;
            
            nastavJakoDefaultIN.Enabled = false;
            nastavJakoDefaultOut.Enabled = false;
            
            if (item != null)
            {
                if (item.m_Type == PortTreeType.PortType)
                {
                    enabled = true;

                    nastavJakoDefaultIN.Enabled = true;
                    nastavJakoDefaultOut.Enabled = true;
                }
                else if (item.m_Type == PortTreeType.Port)
                {
                    enabled = (item.m_ImageDef.m_Stack != StackType.SipProxy);
                }
            }
            kopírovatToolStripMenuItem.Enabled = enabled;
        }

        private void kopírovatToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Copy();
        }
        
        /// <summary>
        /// Second step of copying a port, run after Copy reloaded the CCT_PORTS names. The dialog
        /// repeats in its error state until the typed name is not used by any port or the user
        /// cancels. With a free name, the InsertPort XML call creates a port with the stored port
        /// type and stack name and the default InsertPortsAttr flags.
        /// </summary>
        public void ReadPortsDone()
        {
            DbStdName dlg = new DbStdName();
            bool bad = false;
            while (dlg.ShowDialog(bad, null, "PORTS_COPY", "PORTS_COPY_DEST") == DialogResult.OK)
            {
                DataRow[] rows = Accessor.GetTable("CCT_PORTS").Select(
                                    string.Format("Name='{0}'", dlg.textBox1.Text.Replace("'", "''")));
                if (rows.Length != 0)
                {
                    bad = true;
                    continue;
                }

                InsertPortsAttr attr = new InsertPortsAttr();
                DbXmlExecutor.Execute("InsertPort", InsertPortXmlDone, 
                    dlg.textBox1.Text, m_CopyPortType, m_CopyStack, attr.BriMpt, attr.BriNt);
                break;
            }
        }

        /// <summary>
        /// Third step: it reads VirtAddr of the newly inserted port from the task and runs
        /// CCCopyVirtPort with the source VirtId and that address.
        /// </summary>
        private void InsertPortXmlDone(DbXmlTask task)
        {
            if (task == null) // chyba pri insertu
                return;

            object virtAddr = task.GetVar("VirtAddr", false);
            DbXmlExecutor.Execute("CCCopyVirtPort", null, m_CopyPortId, (decimal)virtAddr);
        }

        /// <summary>
        /// Stores the loaded config for the tree that Init builds.
        /// </summary>
        private void PortsTree_LoadCustomConfig(DbCustomItem item)
        {
            m_Cfg = (PortTreeItemCfg)item;
        }

        /// <summary>
        /// Records the selected node's id and type in the item being saved; with no selection the
        /// item is left untouched and m_Cfg keeps its previous value.
        /// </summary>
        private void PortsTree_SaveCustomConfig(DbCustomItem item)
        {
            if (treeView1.SelectedNode == null)
                return;
            ((PortTreeItemCfg)item).m_Id = ((PortTreeItem)treeView1.SelectedNode).m_Id;
            ((PortTreeItemCfg)item).m_Type = ((PortTreeItem)treeView1.SelectedNode).m_Type;
            m_Cfg = (PortTreeItemCfg)item;
        }

        private void rozbalitVšeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ExpandAll();
        }

        private void sbalitVšeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CollapseAll();
        }

        private void nastavJakoDefaultIN_Click(object sender, EventArgs e)
        {
            SetPortTypeAsDefIn();
        }

        private void nastavJakoDefaultOut_Click(object sender, EventArgs e)
        {
            SetPortTypeAsDefOut();
        }

        /// <summary>
        /// Runs the named XML function with the port type's id; does nothing unless a port type
        /// node is selected.
        /// </summary>
        private void SetPortTypeAs(string XmlFunc)
        {
            if (treeView1.SelectedNode == null)
                return;
            PortTreeItem item = treeView1.SelectedNode as PortTreeItem;
            if (item == null)
                return;
            if (item.m_Type == PortTreeType.PortType)
            {
                DbXmlExecutor.Execute(XmlFunc, null, item.m_Id);
            }
        }

        #region Public methods

        /// <summary>
        /// Picks the port type name for the new port: the selected type, or the parent type of a
        /// selected port; with nothing selected it stays empty. The stacks are passed on to
        /// InsertPort unchanged.
        /// </summary>
        public void AddPort(params StackType[] StackType)
        {
            CCAddDb add = new CCAddDb(Accessor);
            string portTypeName = "";
            PortTreeItem item = m_Tree.GetSelectedRow();

            if (item != null)
            {
                if (item.m_Type == PortTreeType.PortType)
                    portTypeName = item.m_Row["Name"].ToString();
                else if (item.m_Type == PortTreeType.Port)
                    portTypeName = ((PortTreeItem)item.Parent).m_Row["Name"].ToString();
            }

            add.InsertPort("PORTS_0", portTypeName, m_Tree, StackType);
        }

        /// <summary>
        /// Port and port type names must be unique within their tables. The dialog repeats, showing
        /// the last rejected text, until a free name is entered or it is cancelled, and only then
        /// is the row changed.
        /// </summary>
        public void Rename(EnabledPortMenu Enabled)
        {
            if (m_Tree.GetSelectedRow() == null)
                return;
            DataRow row = m_Tree.GetSelectedRow().m_Row;
            if (m_Tree.GetSelectedRow().m_Type == PortTreeType.Port)
            {
                if (Enabled == EnabledPortMenu.Port || Enabled == EnabledPortMenu.Both)
                {
                    if (row == null) return;

                    DataTable tabPorts = Accessor.GetTable("CCT_PORTS");
                    if (tabPorts == null)
                        return;

                    // The tree row links to CCT_PORTS through VirtId, so the editable port row is
                    // looked up by Id.
                    DataRow[] rows = tabPorts.Select("Id=" + row["VirtId"].ToString());
                    if (rows == null || rows.Length == 0)
                        return;

                    row = rows[0];

                    DbStdName dlg = new DbStdName();
                    dlg.Text = National.GetText("PORTS_0");
                    string text = (string)row["Name"];
                    bool bad = false;
                    bool ok = false;
                    while (dlg.ShowDialog(bad, text) == DialogResult.OK)
                    {
                        // Excludes the row itself, so confirming the unchanged name succeeds.
                        rows = tabPorts.Select("Id<>" + row["Id"].ToString() + " AND Name='" + dlg.textBox1.Text.Replace("'", "''") + "'");
                        if (rows.Length == 0)
                        {
                            ok = true;
                            break;
                        }
                        text = dlg.textBox1.Text;
                        bad = true;
                    }
                    if (!ok)
                        return;
                    row["Name"] = dlg.textBox1.Text;
                    // Clearing the generated-name flag makes RegenNames skip this port; only
                    // RegenAllNames renames it again.
                    row["Pars_FlagsValues_PORT_GENERATED_NAME"] = false;
                    row.EndEdit();
                    return;
                }
            }
            if (m_Tree.GetSelectedRow().m_Type == PortTreeType.PortType)
            {
                if (Enabled == EnabledPortMenu.PortType || Enabled == EnabledPortMenu.Both)
                {
                    DbStdName dlg = new DbStdName();
                    dlg.Text = National.GetText("COMMON_RENAME");
                    // The uniqueness check uses the whole port type table behind the registered
                    // view, not only the rows the view shows.
                    DataView tabTypes = GetNeededPar(null, m_PortTypes);
                    if (tabTypes == null)
                        return;
                    string text = (string)row["Name"];
                    bool bad = false;
                    bool ok = false;
                    while (dlg.ShowDialog(bad, text) == DialogResult.OK)
                    {
                        DataRow[] rows = tabTypes.Table.Select("Id<>" + row["Id"].ToString() + " AND Name='" + dlg.textBox1.Text.Replace("'", "''") + "'");
                        if (rows.Length == 0)
                        {
                            ok = true;
                            break;
                        }
                        text = dlg.textBox1.Text;
                        bad = true;
                    }
                    if (!ok)
                        return;
                    row["Name"] = dlg.textBox1.Text;
                    row.EndEdit();
                }
            }
        }

        /// <summary>
        /// Opens tree and view updates before the asynchronous delete, and EndDelete closes them
        /// when CCDeleteDb reports back. Ports are deleted by VirtId, port types by their row.
        /// </summary>
        public void Delete(EnabledPortMenu Enabled)
        {
            PortTreeItem parent = m_Tree.GetSelectedRow();
            if (parent == null)
                return;
            if (parent.m_Type == PortTreeType.Port)
            {
                if (Enabled == EnabledPortMenu.Port || Enabled == EnabledPortMenu.Both)
                {
                    treeView1.BeginUpdate();
                    DbBasicView.BeginUpdate();

                    DataRow row = m_Tree.GetSelectedRow().m_Row;
                    if (row == null)
                        return;

                    CCDeleteDb.DeletePort(Accessor, (decimal)row["VirtId"],
                        new CCDeleteDb.DeleteDoneDel(EndDelete));
                }
            }
            else if (parent.m_Type == PortTreeType.PortType)
            {
                if (Enabled == EnabledPortMenu.PortType || Enabled == EnabledPortMenu.Both)
                {
                    treeView1.BeginUpdate();
                    DbBasicView.BeginUpdate();

                    DataRow row = m_Tree.GetSelectedRow().m_Row;
                    if (row == null)
                        return;

                    CCDeleteDb.DeletePortType(Accessor, row,
                        new CCDeleteDb.DeleteDoneDel(EndDelete));
                }
            }
        }

        /// <summary>
        /// Port types are copied in one CCCopyObject call with its own name dialog. Ports need
        /// three steps, so their source VirtId, parent type text and stack name are stored first
        /// and the chain continues in ReadPortsDone.
        /// </summary>
        public void Copy()
        {
            PortTreeItem item = m_Tree.GetSelectedRow();
            if (item.m_Type == PortTreeType.PortType)
            {
                DataRow row = m_Tree.GetSelectedRow().m_Row;
                if (row == null)
                    return;
                DataView Tab = GetNeededPar(null, m_PortTypes);
                CCAddDb add = new CCAddDb(Accessor);
                add.CCCopyObject(Tab, (decimal)row["Id"], "PORT_TYPES_COPY", "PORT_TYPES_DEST",
                    "CCCopyPortType", null);
            }
            else if (item.m_Type == PortTreeType.Port)
            {
                DataRow row = m_Tree.GetSelectedRow().m_Row;
                if (row == null)
                    return;
                m_CopyPortId = (decimal)row["VirtId"];
                m_CopyPortType = item.Parent.Text;
                // Stack name as the enum member text, for example SipGateway, which InsertPort
                // receives.
                m_CopyStack = ((StackType)row["Stack"]).ToString();
                // nejdrive se precte sloupec CCT_PORTS.Name zkopirovaneho typu portu
                Accessor.Begin(ReadPortsDone);
                Accessor.ReadColumns("CCT_PORTS", "Id,Name");
                Accessor.End();
            }
        }

        public void AddPortType()
        {
            CCAddDb add = new CCAddDb(Accessor, m_Tree);
            add.InsertPortType();
        }       

        /// <summary>
        /// Renames only ports still flagged as generated.
        /// </summary>
        public void RegenNames()
        {
            m_RegenForce = false;
            RegenStart();
        }

        /// <summary>
        /// Renames every port of this view and flags each one as generated.
        /// </summary>
        public void RegenAllNames()
        {
            m_RegenForce = true;
            RegenStart();
        }

        public void CollapseAll()
        {
            treeView1.CollapseAll();
        }

        public void ExpandAll()
        {
            treeView1.ExpandAll();
        }

        public void SetPortTypeAsDefIn()
        {
            SetPortTypeAs("SetAsDefaultInPortType");
        }

        public void SetPortTypeAsDefOut()
        {
            SetPortTypeAs("SetAsDefaultOutPortType");
        }

        #endregion

        #region Static methods
        /// <summary>
        /// Lets other views use the same stack images.
        /// </summary>
        public static ImageList GetPortsStackImageList()
        {
            return m_StackImages;
        }
        #endregion

        #region SW methods

        /// <summary>
        /// Pairs with SetUndoHandler in Init.
        /// </summary>
        private void PortsTree_BeforeDispose()
        {
            m_Tree.RemoveUndoHandler();
        }

        /// <summary>
        /// Acts only when a port on the RawDl stack is selected, passing its VirtId.
        /// </summary>
        public void SetAsDefaultRawDl()
        {
            PortTreeItem item = m_Tree.GetSelectedRow();
            if (item == null || item.m_Type != PortTreeType.Port || (StackType)item.m_Row["Stack"] != StackType.RawDl)
                return;
            DbXmlExecutor.Execute("SetDefaultRawDlStackCfg", null, item.m_Row["VirtId"]);
        }

        /// <summary>
        /// Wraps s in double quotes and puts a backslash before each inner quote, so the input a"b
        /// is written as "a\"b".
        /// </summary>
        private void WriteString(StreamWriter writer, string s)
        {
            writer.Write('\"');
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\"')
                    writer.Write('\\');
                writer.Write(s[i]);
            }
            writer.Write('\"');
        }

        /// <summary>
        /// Writes one line per SIP terminal with six semicolon-separated fields: port name, AOR
        /// user, type text, MAC, binding host and user agent. Any exception stops the export and
        /// selects the error message. The writer is closed and the progress bar hidden in both
        /// cases.
        /// </summary>
        private void ReadDone()
        {
            if (saveFileDialog1.ShowDialog() != DialogResult.OK)
                return;
            bool ok = true;
            StreamWriter writer = null;
            try
            {
                writer = new StreamWriter(saveFileDialog1.FileName);
                DbDataTable tabSip = Accessor.GetTable("SIP_TERMINALS");
                DbDataTable tabSipBind = Accessor.GetTable("SIP_TERMINAL_BINDINGS");
                DbDataTable tabPorts = Accessor.GetTable("CCT_PORTS");

                // Progress runs up to the terminal count and advances once per written line.
                WrapperMain.ShowProgress("PORT_TYPES_EXPORT_SIP_PROGRESS", null, tabSip.Rows.Count);
                foreach (DataRow rowSip in tabSip.Rows)
                {
                    // The port name comes from the CCT_PORTS row whose Id equals the terminal's
                    // Aor_VirtAddr; with no such row the field stays empty.
                    DataRow[] rows = tabPorts.Select("Id=" + rowSip["Aor_VirtAddr"].ToString());
                    if (rows != null && rows.Length != 0)
                        WriteString(writer, rows[0]["Name"].ToString());
                    writer.Write(';');
                    WriteString(writer, rowSip["Aor_User"].ToString());
                    writer.Write(';');
                    // The type is written as its localized text when the SIP_TERM_TYPE_ key has
                    // one, otherwise as the raw value without quotes.
                    string type = National.GetText("SIP_TERM_TYPE_" + rowSip["Type"].ToString());
                    if (type == null || type.Equals(String.Empty))
                        writer.Write(rowSip["Type"].ToString());
                    else
                        WriteString(writer, type);
                    writer.Write(";\"");
                    // The first six bytes become uppercase hex pairs joined by colons, so bytes
                    // 0x0A and 0x1B begin the field as 0A:1B; fewer than six bytes leave an empty
                    // quoted field.
                    byte[] macarr = (byte[])rowSip["MacAddr"];
                    if (macarr.Length >= 6)
                    {
                        for (int i = 0; i < 6; i++)
                        {
                            writer.Write(macarr[i].ToString("X2"));
                            if (i != 5)
                                writer.Write(":");
                        }
                    }
                    writer.Write("\";");
                    // Only the first binding of a terminal is exported; with none, the extra
                    // semicolon leaves host and user agent empty, so each line keeps six fields.
                    rows = tabSipBind.Select("BindingId_Terminal=" + rowSip["Id"].ToString());
                    if (rows == null || rows.Length == 0)
                        writer.WriteLine(";");
                    else
                    {
                        writer.Write('\"');
                        writer.Write(rows[0]["BindingId_Addr_Host"].ToString());
                        writer.Write("\";");
                        WriteString(writer, rows[0]["UserAgent"].ToString());
                        writer.WriteLine();
                    }
                    WrapperMain.AddProgress(1);
                }
            }
            catch
            {
                ok = false;
            }
            if (writer != null)
                writer.Close();
            WrapperMain.HideProgress();
            if (ok)
                MessageBox.Show(National.GetText("PORT_TYPES_EXPORT_SIP_OK"), National.GetText("COMMON_APP_NAME"), MessageBoxButtons.OK, MessageBoxIcon.Information);
            else
                MessageBox.Show(National.GetText("PORT_TYPES_EXPORT_SIP_ERROR"), National.GetText("COMMON_APP_NAME"), MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Loads the SIP terminal and binding columns first; ReadDone then asks for the file and
        /// writes it.
        /// </summary>
        private void exportovatSeznamSIPTermin8luToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Accessor.Begin(ReadDone);
            Accessor.ReadColumns("SIP_TERMINALS", "Aor_VirtAddr,Aor_User,Type,MacAddr");
            Accessor.ReadColumns("SIP_TERMINAL_BINDINGS", "BindingId_Addr_Host,UserAgent");
            Accessor.End();
        }

        #endregion
    }
}
