/*
 * Builds a WinForms tree from database tables that are described as parent and child relations,
 * and keeps each tree node tied to its DataRows. A RelationBuilder collects the relations and
 * their provided-parameter templates. The view's constructor orders them with RatioSortList,
 * numbers them, registers the columns they need and hooks the tree's events. Each SetData call
 * clears the tree and reads every relation's rows into HelperDbNode entries, each keyed by a
 * 64-bit HashNode value made of relation number and row id. It then attaches each entry under its
 * parent's tree node, retrying rows whose parent was not placed yet. Expanded state is kept in a
 * static dictionary keyed by the relations' hash and replayed on the next idle cycle, selection
 * pushes row values to the view's provided parameters, and drag-and-drop rewrites a row's
 * parent-id column.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Data;

namespace Wrapper
{
    /// <summary>
    /// Generic over the concrete TreeView type, so the TreeView property and NodeCountChanged hand
    /// back the caller's own control class; ms_collapsed, being static in a generic class, is
    /// shared only among instances with the same T.
    /// </summary>
    public class DbAssignTreeView<T> : DbAssignCommon
        where T : TreeView
    {
        /// <summary>
        /// Signals that the number of nodes shown in the TreeView has changed.
        /// </summary>
        public delegate void DbAssignTreeViewNodesCountChanged(T treeView);
        /// <summary>
        /// Plain delegate field invoked at the end of SetData when the number of keys in m_items
        /// differs from the previous build; the first completed build fires it because the stored
        /// count starts at -1.
        /// </summary>
        public DbAssignTreeViewNodesCountChanged NodeCountChanged;
        /// <summary>
        /// Nodes that belong to no relation, such as those made by CreateDummyNode; SetData re-adds
        /// them at the root before any data node on every rebuild, so they survive the Nodes.Clear.
        /// </summary>
        LinkedList<DbAssignTreeNode> m_nonRelatedNodes = new LinkedList<DbAssignTreeNode>();
        public LinkedList<DbAssignTreeNode> NonRelatedNodes {
            get { return m_nonRelatedNodes; }
        }

        private int m_oldTreeviewNodesCount = -1;

        /// <summary>
        /// Convenience constructor that leaves automatic selection off.
        /// </summary>
        public DbAssignTreeView(DbBasicView view, T tView, RelationBuilder relations, DbAssignTreeViewCfg cfg, bool defaultDragAndDrop)
            : this(view, tView, relations, cfg, defaultDragAndDrop, SelectionMode.None)
        {

        }
        /// <summary>
        /// The relations are sorted and numbered before any table parameter is registered, because
        /// each relation's position becomes its m_typeId, the high half of every node key.
        /// </summary>
        public DbAssignTreeView(DbBasicView view, T tView, RelationBuilder relations, DbAssignTreeViewCfg cfg, bool defaultDragAndDrop, SelectionMode selectionMode)
            : base(view)
        {
            m_expandingNodes = false;
            m_selectionMode = selectionMode;
            m_cfg = cfg;
            // Only the references are assigned, so the view and the builder share one dictionary
            // and one template list, and the TableDictionaryValue updates below are visible
            // through both.
            m_tableDictionary = relations.m_tableDictionary;
            m_providedParsTemplates = relations.m_providedParsTemplates;

            //
            // Sort relation list by priority.
            // Make a RatioSortList out of NodeDbRelation[] and sort/merge it.
            RatioSortList sortList = new RatioSortList();
            // Every relation adds a weight of one to its node table, and a relation with a
            // separate parent table adds one to that table too. Example: relation A on table X
            // with parent table Y, then relation B on Y. X starts at ratio 0, Y is appended at 0
            // without a relation, B's visit raises Y to 1 and bubbles it ahead of X, giving the
            // order B, A.
            foreach (NodeDbRelation relation in relations.m_relations) {
                sortList.AddRatio(relation.m_tableName4Nodes, relation);
                if ((relation.forkType & NodeDbRelation.TableForkType.ParentTable) == NodeDbRelation.TableForkType.ParentTable) {
                    sortList.AddRatio(relation.m_tableName4ParentNodes, null);
                }
            }
            m_dbRelations = sortList.GetSortedRelations();

            //
            // Start using set of objects.
            m_treeView = tView;
            AddControl(m_treeView);
            m_singleTable = m_dbRelations.Length == 1;

            // Hook up the DragDropDone event.
            CommonUtils.ExtendedTreeView treeView = m_treeView as CommonUtils.ExtendedTreeView;
            // Default drag-and-drop handling is hooked only when the control is an
            // ExtendedTreeView and the caller asked for it; otherwise the caller can call
            // ChangeParent itself.
            if (treeView != null && defaultDragAndDrop) treeView.DragDropDone += new CommonUtils.ExtendedTreeView.DragDropDoneHandler(defaultTreeView_DragDropDone);
            
            // Every table name referenced by any relation first gets a par handle from the view;
            // the loop below passes those handles to AddPar together with the columns each
            // relation reads.
            foreach (string key in m_tableDictionary.Keys) {
                m_tableDictionary[key].m_par = m_View.AddNeededPar(key, "", "");
            }
            // Numbering follows the sorted order, so m_typeId equals the relation's index in
            // m_dbRelations; SetData and GetRelationId rely on this.
            int i = 0;
            foreach (NodeDbRelation relation in m_dbRelations) {
                relation.m_typeId = i++;
                m_tableDictionary[relation.m_tableName4Nodes].m_par = AddPar(m_tableDictionary[relation.m_tableName4Nodes].m_par, true, relation.m_idColumn, relation.m_parentIdColumn);
                // When two relations share a node table, the later one in sorted order wins this
                // id; a table that is only ever a parent table keeps the 0 set by InitRelation.
                // AddTreeNode uses this id to build parent keys.
                m_tableDictionary[relation.m_tableName4Nodes].m_relationTypeId = relation.m_typeId;
                if ((relation.forkType & NodeDbRelation.TableForkType.ParentTable) == NodeDbRelation.TableForkType.ParentTable) {
                    AddPar(m_tableDictionary[relation.m_tableName4ParentNodes].m_par, true, relation.m_idColumnParentTable);
                }
                if ((relation.forkType & NodeDbRelation.TableForkType.DataTable) == NodeDbRelation.TableForkType.DataTable) {
                    AddPar(m_tableDictionary[relation.m_tableName4Data].m_par, true, relation.m_nodeNameDataFormat.m_dataTableCols);
                }
            }
            // The hash of the relation set selects a shared expanded-state dictionary, so another
            // view with the same T, built from relations with the same id, parent-id and table
            // names, restores the same expanded nodes.
            m_hash = relations.GetHashCode();
            if (!ms_collapsed.TryGetValue(m_hash, out m_expanded)) {
                m_expanded = new Dictionary<ulong, bool>(16);
                ms_collapsed[m_hash] = m_expanded;
            }
            
            // These handlers are hooked once here; replacing the control through the TreeView
            // property does not move them.
            m_treeView.AfterCollapse += new TreeViewEventHandler(defaultTreeView_AfterColapse);
            m_treeView.AfterExpand += new TreeViewEventHandler(defaultTreeView_AfterExpand);
            m_treeView.AfterSelect += new TreeViewEventHandler(defaultTreeView_AfterSelect);

            m_items = new Dictionary<ulong, HelperDbNode>(64);
        }
        /// <summary>
        /// Pushes the selected node's values to the view's provided parameters. Templates sit in
        /// one list in AddRelation call order, and each relation owns the range [m_ppStart,
        /// m_ppEnd). Example: A added with two templates owns 0 and 1, and B with one owns 2, so
        /// selecting a B node sets 0 and 1 to defaults and 2 from the row. A relation without
        /// templates keeps -1 for both bounds, so every parameter gets its default.
        /// </summary>
        public void defaultTreeView_AfterSelect(object sender, TreeViewEventArgs e) {
            // The list enumerator is a struct held in a local, so each MoveNext advances this copy
            // in step with i.
            LinkedList<ProvidedParTemplate>.Enumerator enumerator = m_providedParsTemplates.GetEnumerator();
            int count = m_providedParsTemplates.Count;
            if (this.m_treeView.SelectedNode is DbAssignTreeNode) {

                DbAssignTreeNode n = (DbAssignTreeNode)this.m_treeView.SelectedNode;
                this.m_View.ProvidedUpdateBegin();
                for (int i = 0; i < count; i++) {
                    enumerator.MoveNext();
                    if (n.m_associatedDataNode.m_relatedRelation.m_ppStart <= i && i < n.m_associatedDataNode.m_relatedRelation.m_ppEnd) {
                        this.m_View.SetProvidedPar(enumerator.Current.m_providedParName, n.m_associatedDataNode.m_rows[0][enumerator.Current.m_columnName]);
                    } else {
                        this.m_View.SetProvidedPar(enumerator.Current.m_providedParName, enumerator.Current.m_defaultValue);
                    }
                }
                this.m_View.ProvidedUpdateEnd();

            } else {
                // No selection, or a plain TreeNode: every provided parameter falls back to its
                // template's default.
                this.m_View.ProvidedUpdateBegin();
                for (int i = 0; i < count; i++) {
                    enumerator.MoveNext();
                    this.m_View.SetProvidedPar(enumerator.Current.m_providedParName, enumerator.Current.m_defaultValue);
                }
                this.m_View.ProvidedUpdateEnd();
            }
        }

        // Expanded control
        private void defaultTreeView_AfterColapse(object sender, TreeViewEventArgs e)
        {
            // Records the collapse under the data node's key so the state survives rebuilds and is
            // seen by other views sharing the same relation hash; nodes without data are not
            // tracked.
            if (m_expanded == null || !(e.Node is DbAssignTreeNode) || ((DbAssignTreeNode)e.Node).m_associatedDataNode == null) return;
            m_expanded[((DbAssignTreeNode)e.Node).m_associatedDataNode.m_hash] = false;
        }

        private void defaultTreeView_AfterExpand(object sender, TreeViewEventArgs e)
        {
            // m_expandingNodes is set while Application_Idle replays saved state; EnsureVisible
            // there expands ancestors, and the flag keeps those automatic expansions from being
            // stored as user choices.
            if (m_expandingNodes || m_expanded == null || !(e.Node is DbAssignTreeNode) || ((DbAssignTreeNode)e.Node).m_associatedDataNode == null) return;
            m_expanded[((DbAssignTreeNode)e.Node).m_associatedDataNode.m_hash] = true;
        }

        /// <summary>
        /// A move is valid only when the dragged row's relation names the drop node's table as its
        /// parent table, the same table link AddTreeNode follows to find parents.
        /// </summary>
        private bool CheckRelation(DbAssignTreeNode aDrag, DbAssignTreeNode aDrop)
        {
            // A node can only be dropped on a node of its parent table
            if ((aDrag == null) || (aDrop == null)) return false;
            if ((aDrag.m_associatedDataNode == null) || (aDrop.m_associatedDataNode == null)) return false;

            return (aDrag.m_associatedDataNode.m_relatedRelation.m_tableName4ParentNodes == aDrop.m_associatedDataNode.m_relatedRelation.m_tableName4Nodes);
        }

        //Check if it tried to drop an item into its own branch 
        private bool IsDropToOwnBranch(DbAssignTreeNode drag, DbAssignTreeNode drop)
        {
            // Walks from the drop target up to the root; meeting the dragged node means the drop
            // is onto the node itself or one of its descendants, which would make a row its own
            // ancestor.
            for (DbAssignTreeNode itsOwnNode = drop; itsOwnNode != null; itsOwnNode = itsOwnNode.Parent as DbAssignTreeNode) {
                if (drag == itsOwnNode) return true;
            }
            return false;
        }

        /// <summary>
        /// Reparents by writing the new parent's id value into the child's parent-id column in its
        /// node row. No tree node is moved here, so the tree shows the change only after the next
        /// SetData. A drop target that cannot be a parent falls back to its own parent, so dropping
        /// onto a sibling makes the row a child of the sibling's parent; a drop that fits neither
        /// rule is ignored.
        /// </summary>
        public void ChangeParent(TreeNode child, TreeNode newParent)
        {
            DbAssignTreeNode childNode = (child as DbAssignTreeNode);
            DbAssignTreeNode parentNode = (newParent as DbAssignTreeNode);
            if ((childNode != null) && (parentNode != null)) {
                if (IsDropToOwnBranch(childNode, parentNode)) return;

                if (CheckRelation(childNode, parentNode)) {
                    HelperDbNode child_dataNode = childNode.m_associatedDataNode;
                    HelperDbNode par_dataNode = parentNode.m_associatedDataNode;
                    // Slot 0 is the node-table row, and both column indexes are the ones SetData
                    // cached on the relations during the last build.
                    child_dataNode.m_rows[0][child_dataNode.m_relatedRelation.m_parentIdColumnIndex] = par_dataNode.m_rows[0][par_dataNode.m_relatedRelation.m_idColumnIndex];
                } else if (CheckRelation(childNode, parentNode.Parent as DbAssignTreeNode)) {
                    HelperDbNode child_dataNode = childNode.m_associatedDataNode;
                    HelperDbNode par_dataNode = (parentNode.Parent as DbAssignTreeNode).m_associatedDataNode;
                    child_dataNode.m_rows[0][child_dataNode.m_relatedRelation.m_parentIdColumnIndex] = par_dataNode.m_rows[0][par_dataNode.m_relatedRelation.m_idColumnIndex];
                }
            }

        }

        /// <summary>
        /// Only the first dragged node is moved; further entries of the drag array are not handled.
        /// </summary>
        private void defaultTreeView_DragDropDone(TreeNode[] drag, TreeNode drop)
        {
            ChangeParent(drag[0], drop);
        }

        /// <summary>
        /// Gets or sets the selection as a node key; ulong.MaxValue means no data node is selected.
        /// Setting a key that is not in m_items clears the selection, and for a duplicated key only
        /// the first row's node can be selected, since m_items holds the head of each chain.
        /// </summary>
        public ulong Selected
        {
            get
            {
                DbAssignTreeNode node = m_treeView.SelectedNode as DbAssignTreeNode;
                if (node == null || node.m_associatedDataNode == null) return ulong.MaxValue;
                
                return node.m_associatedDataNode.m_hash;
            }
            set
            {
                HelperDbNode dataNode;
                if (m_items.TryGetValue(value, out dataNode)) {
                    m_treeView.SelectedNode = dataNode.m_treeNode;
                } else {
                    m_treeView.SelectedNode = null;
                }
            }
        }

        /// <summary>
        /// Converts a key column value to the int id used in node keys; SetData picks one of the
        /// three methods below per relation from the parent-id column's type and uses it for the
        /// id, parent-id and foreign-key columns alike.
        /// </summary>
        internal delegate int GetIndexDelegate(object obj);
        private int CastInt(object obj)
        {
            // Convert.ToInt32 throws OverflowException for Int64 values outside the Int32 range.
            return Convert.ToInt32(obj);
        }
        private int CastDecimalToInt(object obj)
        {
            // Unboxes to decimal, then truncates toward zero; the value must be a boxed decimal,
            // or the unbox throws InvalidCastException.
            return (int)((decimal)obj);
        }
        private int TryParse(object obj)
        {
            int index = -1;
            // Numeric text parses to its value, so the text "-1" becomes -1, which AddTreeNode
            // treats as a root; any other value falls back to its GetHashCode, so text keys still
            // map to an int id.
            if (!Int32.TryParse(obj.ToString(), out index)) {
                index = obj.GetHashCode();
            }
            return index;
        }

        /// <summary>
        /// Builds a node that has no data row, using the image of the last relation whose type name
        /// matches, or image 0 if none does. Such a node is not in m_items, Selected reports
        /// ulong.MaxValue for it and it ignores assignments to Text; add it to NonRelatedNodes to
        /// keep it across rebuilds.
        /// </summary>
        public DbAssignTreeNode CreateDummyNode(string relationName, string nodeName)
        {
            NodeDbRelation tmpRel = null;
            foreach (NodeDbRelation rel in m_dbRelations) {
                if (rel.m_type == relationName) tmpRel = rel;
            }
            return new DbAssignTreeNode(nodeName, tmpRel == null ? 0 : tmpRel.m_imageIndex, tmpRel == null ? 0 : tmpRel.m_imageIndex, null);
        }

        /// <summary>
        /// Places one data node under its parent's tree node, or at the root. Returns false and
        /// stores the node in postponedItems when the parent key is not in allItems or that parent
        /// has no tree node yet; SetData retries those later with postponedItems null. Any
        /// exception is shown in a message box and counted as placed, so the failing row is not
        /// retried.
        /// </summary>
        private bool AddTreeNode(HelperDbNode dataNode, Dictionary<ulong, HelperDbNode> allItems, Dictionary<ulong, HelperDbNode> postponedItems)
        {
            try {
                NodeDbRelation relatedRelation = dataNode.m_relatedRelation;
                // The literal "Id" is kept as the label when the node has no data row, which
                // happens when a data-table lookup did not find exactly one row.
                string text = "Id";
                int parIndex = 0;

                if (dataNode.m_rows[(int)TableType.Data] != null) {
                    // Each value is read from the row slot named by its format entry, at the index
                    // SetData cached. Example: format "{0} ({1})" with columns "Node.A" and
                    // "Data.B" takes A from m_rows[0] and B from m_rows[2].
                    object[] tmptxt = new object[relatedRelation.m_nodeNameDataFormat.m_columns.Length];
                    foreach (Pair<Pair<string, int>, TableType> cIndx in relatedRelation.m_nodeNameDataFormat.m_columns) {
                        tmptxt[parIndex] = dataNode.m_rows[(int)cIndx.Second][cIndx.First.Second];
                        parIndex++;
                    }
                    text = String.Format(relatedRelation.m_nodeNameDataFormat.m_format, tmptxt);
                }

                // This part below is a little complicated: 
                // we create two hash indexes, one for the node ID and one for node parent ID.
                // The idFull and parentIdFull hashs are the result of combining these indexes with the table type ID. 
                // Thus a table with ID=5 and a table with ID=2 which node parent ID is 5 have the same hash.
                int id = relatedRelation.m_dGetIndex(dataNode.m_rows[0][relatedRelation.m_idColumnIndex]);
                int parentId = relatedRelation.m_dGetIndex(dataNode.m_rows[0][relatedRelation.m_parentIdColumnIndex]);
                // The relation number goes into the high 32 bits and the id into the low 32; for
                // relation 1 and id 7 the key is 0x0000000100000007.
                ulong idFull = HashNode.GetHash(relatedRelation.m_typeId, id);
                // The parent key uses the relation id registered for the parent table, not this
                // relation's own, so a row in one table finds its parent among another relation's
                // rows; for a self-referencing table that no later relation shares, it is this
                // relation's own number.
                ulong parentIdFull = HashNode.GetHash(m_tableDictionary[relatedRelation.m_tableName4ParentNodes].m_relationTypeId, parentId);
                // A parent id of -1 marks a root row.
                if (parentId == -1) {
                    DbAssignTreeNode item = new DbAssignTreeNode(text, relatedRelation.m_imageIndex, relatedRelation.m_imageIndex, dataNode);
                    m_treeView.Nodes.Add(item);
                    dataNode.m_treeNode = item;
                } else {
                    HelperDbNode parentDataNode;
                    // The parent must be both keyed and already shown; a keyed parent whose own
                    // placement was postponed does not count yet.
                    if (allItems.TryGetValue(parentIdFull, out parentDataNode) && parentDataNode.m_treeNode != null) {
                        DbAssignTreeNode item = new DbAssignTreeNode(text, relatedRelation.m_imageIndex, relatedRelation.m_imageIndex, dataNode);
                        parentDataNode.m_treeNode.Nodes.Add(item);
                        dataNode.m_treeNode = item;
                    } else {
                        // Postponed nodes are stored under their own key, so a later row with the
                        // same key replaces the earlier entry.
                        if (postponedItems != null) postponedItems[idFull] = dataNode;
                        return false;
                    }
                }
                return true;
            } catch (Exception e) {
                MessageBox.Show(e.ToString());
                return true;
            }

        }

        /// <summary>
        /// Rebuilds with no triggering event, through the same path as SetData.
        /// </summary>
        public void UpdateData()
        {
            SetData(null);
        }

        /// <summary>
        /// BeforeSetData may set cancel to skip the rebuild; AfterSetData receives fresh arguments,
        /// so its cancel flag has no effect.
        /// </summary>
        public event SetDataEventHandler BeforeSetData;
        public event SetDataEventHandler AfterSetData;

        /// <summary>
        /// Rebuilds the tree from the data of all relations.
        /// </summary>
        /// <param name="e">Data Event</param>
        public override void SetData(SetDataEvent e)
        {
            SetDataEventArgs evA = new SetDataEventArgs(e, false);
            if (BeforeSetData != null) BeforeSetData(this, ref evA);
            if (evA.cancel) return;

            // Collects rows whose parent was not shown yet while the relations are read; the loop
            // after the relations retries them.
            Dictionary<ulong, HelperDbNode> items = new Dictionary<ulong, HelperDbNode>(32);

            // m_items is rebuilt from scratch; m_expanded keeps the state of keys that no longer
            // exist, and the idle replay skips them.
            m_items.Clear();

            m_treeView.Nodes.Clear();
            m_treeView.BeginUpdate();

            foreach (DbAssignTreeNode node in m_nonRelatedNodes) {
               m_treeView.Nodes.Add(node);
            }
            // Relations are read in sorted order, so rows of parent tables usually enter m_items
            // before the rows that point at them, which reduces postponed nodes.
            for (int i = 0; i < m_dbRelations.Length; i++) {
                NodeDbRelation cRel = m_dbRelations[i];

                DataView[] dv = new DataView[(int)TableType.Count];
                dv[(int)TableType.Node] = GetPar(m_tableDictionary[cRel.m_tableName4Nodes].m_par);

                // A relation with a unique constraint adds it to the node table once, named after
                // its columns, and turns on constraint checking for the whole DataSet, so later
                // changes that duplicate those column values throw.
                if (cRel.m_uniqueConstraint != null ) {
                    DataTable data = dv[(int)TableType.Node].Table;
                    DataColumn[] dataColumns = new DataColumn[cRel.m_uniqueConstraint.Length];
                    StringBuilder uniCol = new StringBuilder(cRel.m_uniqueConstraint.Length*2);
                    for (int j = 0; j < cRel.m_uniqueConstraint.Length; j++) {
                        dataColumns[j] = data.Columns[cRel.m_uniqueConstraint[j]];
                        uniCol.Append(dataColumns[j]);
                    }
                    string constraintName = "unique" + uniCol.ToString();
                    if (!data.Constraints.Contains(constraintName)) {
                        UniqueConstraint constraint = new UniqueConstraint(constraintName, dataColumns);
                        data.Constraints.Add(constraint);
                        data.DataSet.EnforceConstraints = true;
                    }
                }

                // Rows are taken in ascending parent-id order; this changes only the order of
                // attempts, since rows whose parent is missing are postponed anyway.
                DataRow[] sortedDR = dv[(int)TableType.Node].Table.Select("", cRel.m_parentIdColumn.m_Column + " ASC");
                // Column indexes are looked up again on every build and cached on the shared
                // relation for AddTreeNode, ChangeParent and the key conversion; a missing column
                // yields -1.
                cRel.m_idColumnIndex = dv[(int)TableType.Node].Table.Columns.IndexOf(cRel.m_idColumn.m_Column);
                cRel.m_parentIdColumnIndex = dv[(int)TableType.Node].Table.Columns.IndexOf(cRel.m_parentIdColumn.m_Column);
                if ((cRel.forkType & NodeDbRelation.TableForkType.DataTable) == NodeDbRelation.TableForkType.DataTable) {
                    dv[(int)TableType.Data] = GetNeededPar(m_tableDictionary[cRel.m_tableName4Data].m_par);
                    // With a separate data table the foreign key is read from the node row by this
                    // column name, and the data table is then filtered on a column of the same
                    // name, so both tables need it.
                    cRel.m_dataTableFKColumnIndex = dv[(int)TableType.Node].Table.Columns.IndexOf(cRel.m_dataTableFKColumn.m_Column);
                } else {
                    // Without a data table the node view doubles as the data view and the row
                    // itself supplies the label; the Parent slot of dv is left null in both cases.
                    dv[(int)TableType.Data] = dv[(int)TableType.Node];
                    cRel.m_dataTableFKColumnIndex = cRel.m_idColumnIndex;
                }
                // Pair is a class, so writing the index through the loop variable updates the
                // shared format object that AddTreeNode reads.
                foreach (Pair<Pair<string, int>, TableType> cIndx in cRel.m_nodeNameDataFormat.m_columns) {
                    cIndx.First.Second = dv[(int)cIndx.Second].Table.Columns.IndexOf(cIndx.First.First);
                }

                // Int16, Int32 and Int64 parent-id columns use Convert, Decimal uses an unboxing
                // cast, and any other declared type goes through text parsing.
                switch (cRel.m_parentIdColumn.m_Type.Name) {
                    case "Int16":
                    case "Int32":
                    case "Int64":
                        cRel.m_dGetIndex = CastInt;
                        break;
                    case "Decimal":
                        cRel.m_dGetIndex = CastDecimalToInt;
                        break;
                    default:
                        cRel.m_dGetIndex = TryParse;
                        break;
                }

                foreach (DataRow row in sortedDR) {
                    // Rows marked deleted are skipped, since reading their current values throws.
                    if (row.RowState != DataRowState.Deleted) {
                        int id = cRel.m_dGetIndex(row[cRel.m_idColumnIndex]);
                        int dataTableFKId = cRel.m_dGetIndex(row[cRel.m_dataTableFKColumnIndex]);

                        DataRow associatedDataRow;
                        if ((cRel.forkType & NodeDbRelation.TableForkType.DataTable) == NodeDbRelation.TableForkType.DataTable) {
                            StringBuilder sbExpr = new StringBuilder();
                            sbExpr.Append(cRel.m_dataTableFKColumn.m_Column);
                            sbExpr.Append("=");
                            sbExpr.Append(dataTableFKId.ToString());
                            // Example: foreign-key column C and id 12 give the filter "C=12"; the
                            // data row is used only if exactly one row matches, otherwise the node
                            // has no data row and is labelled "Id".
                            DataRow[] rows = dv[(int)TableType.Data].Table.Select(sbExpr.ToString());
                            associatedDataRow = (rows.Length == 1) ? rows[0] : null;
                        } else {
                            associatedDataRow = row;
                        }
                        // i equals cRel.m_typeId because the constructor numbered the relations in
                        // this same order, so this key matches the one AddTreeNode computes.
                        ulong idFull = HashNode.GetHash(i, id);

                        HelperDbNode newItem = null;
                        HelperDbNode parentDataNode;
                        // A key that is already present means another row with the same relation
                        // and id; it is chained from the first entry with CreateNext and still
                        // gets its own tree node, but m_items keeps pointing at the first.
                        if (m_items.TryGetValue(idFull, out parentDataNode)) {
                            newItem = parentDataNode.CreateNext(row,associatedDataRow, cRel);
                        } else {
                            newItem = m_items[idFull] = new HelperDbNode(row, associatedDataRow, cRel);
                        }
                        newItem.m_hash = idFull;
                        AddTreeNode(newItem, m_items, items);
                    }
                }
            }
            // m_items does not change inside this loop, so the count test holds and an exhausted
            // enumerator ends it, dropping rows whose parent never appeared; those rows stay in
            // m_items without a tree node.
            int oldItemsCount = m_items.Count;
            Dictionary<ulong, HelperDbNode>.Enumerator dnIter = items.GetEnumerator();
            while (items.Count > 0) {
                if (!dnIter.MoveNext() && oldItemsCount == m_items.Count) {
                    // We didn't find any parents for some nodes
                    items.Clear();
                    break;
                } else {
                    HelperDbNode dataNode = dnIter.Current.Value;
                    ulong id = dnIter.Current.Key;
                    if (AddTreeNode(dataNode, m_items, null)) {
                        items.Remove(id);
                        // The enumerator is recreated after each placement because removing from a
                        // Dictionary invalidates it, and starting over gives earlier postponed
                        // rows another try once their parent is shown.
                        dnIter = items.GetEnumerator();
                    }
                }
            }
            m_treeView.EndUpdate();

            // The saved expanded state is replayed once, the next time the message queue becomes
            // empty after this call.
            Application.Idle += new EventHandler(Application_Idle);

            // A saved selection in the configuration wins; otherwise FirstNode selects a node only
            // on the first build, after which the mode is reset to None.
            if (m_cfg != null && m_cfg.selectedNode != ulong.MaxValue) {
                Selected = m_cfg.selectedNode;
            } else if (m_selectionMode == SelectionMode.FirstNode) {
                if (m_treeView.Nodes.Count > 0) {
                    if (m_treeView.Nodes[0].Nodes.Count > 0) {
                        // FirstNode prefers the first child of the first root over the root
                        // itself. A node without a data row clears the selection instead.
                        Selected = GetFirstNodeHash(m_treeView.Nodes[0].Nodes[0]);
                    } else {
                        Selected = GetFirstNodeHash(m_treeView.Nodes[0]);
                    }
                }
                m_selectionMode = SelectionMode.None;
            }

            if (m_treeView.SelectedNode != null) m_treeView.SelectedNode.EnsureVisible();

            // The count compared is of distinct keys in m_items, which includes rows that could
            // not be placed and excludes chained duplicates and non-related nodes.
            if (m_items.Count != m_oldTreeviewNodesCount && NodeCountChanged != null) {
                NodeCountChanged(m_treeView);
            }

            m_oldTreeviewNodesCount = m_items.Count;

            evA = new SetDataEventArgs(e, false);
            if (AfterSetData != null) AfterSetData(this, ref evA);
        }

        /// <summary>
        /// Returns the node's key, or ulong.MaxValue for a node without data, the same value
        /// Selected reports when nothing is selected.
        /// </summary>
        private ulong GetFirstNodeHash(TreeNode node)
        {
            DbAssignTreeNode n = node as DbAssignTreeNode;
            return (n == null || n.m_associatedDataNode == null) ? ulong.MaxValue : n.m_associatedDataNode.m_hash;
        }

        private void Application_Idle(object sender, EventArgs e)
        {
            // Unsubscribes first so the replay runs once per SetData; removing a newly created
            // delegate works because delegates compare by target and method.
            Application.Idle -= new EventHandler(Application_Idle);

            try {
                m_expandingNodes = true;
                // Every remembered key present in this build is made visible, which expands its
                // ancestors, and only keys recorded as expanded are expanded themselves; keys
                // missing from m_items are skipped.
                foreach (KeyValuePair<ulong, bool> key in m_expanded) {
                    HelperDbNode dataNode;
                    m_items.TryGetValue(key.Key, out dataNode);
                    if (dataNode != null && !dataNode.m_treeNode.TreeView.IsDisposed) {
                        dataNode.m_treeNode.EnsureVisible();
                        if (key.Value) dataNode.m_treeNode.Expand();
                    }

                }
                m_expandingNodes = false;
            }
            catch {
            }
        }

        /// <summary>
        /// Returns the index of the first relation with this type name, which is also its m_typeId,
        /// or -1.
        /// </summary>
        public int GetRelationId(string relationTypeName)
        {
            for (int i = 0; i < m_dbRelations.Length; i++) {
                NodeDbRelation cRel = m_dbRelations[i];
                if (cRel.m_type == relationTypeName) return i;
            }
            return -1;
        }

        /// <summary>
        /// Returns null for an unknown relation, for an id not present in the last build, or for a
        /// row that could not be placed under a parent.
        /// </summary>
        public TreeNode GetTreeNode(int relationTypeId, int nodeId)
        {
            if (relationTypeId == -1) return null;
            ulong fullId = HashNode.GetHash(relationTypeId, nodeId);

            HelperDbNode dataNode;
            m_items.TryGetValue(fullId, out dataNode);
            if (dataNode != null) {
                return dataNode.m_treeNode;
            }
            return null;
        }

        public TreeNode GetTreeNode(string relationTypeName, int nodeId)
        {
            return GetTreeNode(GetRelationId(relationTypeName), nodeId);
        }

        /// <summary>
        /// The setter only swaps the field; the constructor's control registration and event hooks
        /// stay on the previous control.
        /// </summary>
        public T TreeView
        {
            get { return m_treeView; }
            set { m_treeView = value; }
        }

        #region Data Members
        /// <summary>
        /// FirstNode is honoured by the first SetData only, and only when the configuration holds
        /// no saved selection.
        /// </summary>
        public enum SelectionMode
        {
            None,
            FirstNode,
        }

        /// <summary>
        /// Maps a relation-set hash to a table of node key and expanded flag; being static, it
        /// outlives each view and is shared by all views with the same T and hash.
        /// </summary>
        static Dictionary<int, Dictionary<ulong, bool>> ms_collapsed = new Dictionary<int, Dictionary<ulong, bool>>();
        T m_treeView;

        /// <summary>
        /// Relations in priority order; each index equals that relation's m_typeId.
        /// </summary>
        NodeDbRelation[] m_dbRelations;
        bool m_singleTable;
        Dictionary<string, TableDictionaryValue> m_tableDictionary;

        /// <summary>
        /// Head data node for each key in the current build.
        /// </summary>
        Dictionary<ulong, HelperDbNode> m_items;
        /// <summary>
        /// This view's entry in ms_collapsed, written by the expand and collapse handlers and read
        /// by the idle replay.
        /// </summary>
        Dictionary<ulong, bool> m_expanded;
        int m_hash;
        DbAssignTreeViewCfg m_cfg;
        LinkedList<ProvidedParTemplate> m_providedParsTemplates;
        bool m_expandingNodes;
        SelectionMode m_selectionMode;
        #endregion

        /// <summary>
        /// One row of a relation as read by SetData: slot 0 holds the node-table row and slot 2 the
        /// data row, while slot 1 stays empty. m_hash is its key, m_treeNode stays null until
        /// AddTreeNode places it, and m_next links a later row that had the same key.
        /// </summary>
        internal class HelperDbNode
        {
            public HelperDbNode m_next;
            public DataRow[] m_rows = new DataRow[(int)TableType.Count];
            public NodeDbRelation m_relatedRelation;
            public TreeNode m_treeNode;
            internal ulong m_hash;
            
            public HelperDbNode(DataRow nodeRow, DataRow dataRow, NodeDbRelation relatedRelation)
            {
                m_next = null;
                m_rows[(int)TableType.Node] = nodeRow;
                m_rows[(int)TableType.Data] = dataRow;
                m_relatedRelation = relatedRelation;
                m_treeNode = null;
                m_hash = 0;
            }
            /// <summary>
            /// Sets m_next to a new node, replacing any earlier successor.
            /// </summary>
            public HelperDbNode CreateNext(DataRow nodeRow, DataRow dataRow, NodeDbRelation relatedRelation)
            {
                m_next = new HelperDbNode(nodeRow, dataRow, relatedRelation);
                return m_next;
            }
        }
             
        /// <summary>
        /// Mutable reference pair; NodeNameFormat relies on this to cache column indexes in
        /// First.Second.
        /// </summary>
        internal class Pair<T1,T2>
        {
            T1 t1;
            T2 t2;
            
            public Pair()
            {

            }
            public Pair(T1 first, T2 second)
            {
                t1 = first;
                t2 = second;
            }

            public T1 First {
                get { return t1; }
                set { t1 = value; }
            }
            public T2 Second {
                get { return t2; }
                set { t2 = value; }
            }
        }
        /// <summary>
        /// Orders tables by how often relations refer to them, keeping at most one relation per
        /// table name. Nodes form a doubly linked list from head; AddRatio raises a table's ratio
        /// and bubbles it toward the head until its predecessor's ratio is at least as large.
        /// </summary>
        internal class RatioSortList
        {
            class Node
            {
                internal Node m_prev;
                internal Node m_next;
                internal string m_tableName;
                NodeDbRelation m_relation;
                internal uint m_ratio;
                RatioSortList m_list;

                /// <summary>
                /// Filling a node that was created without a relation decrements the list's invalid
                /// count, so GetSortedRelations can size its array.
                /// </summary>
                internal NodeDbRelation Relation {
                    get { return m_relation; }
                    set { 
                        if (m_relation == null && value != null) m_list.invalidRelationCounter--;
                        m_relation = value; 
                    }
                }

                /// <summary>
                /// Every node increments the list's total, and a node created without a relation
                /// also increments the invalid count.
                /// </summary>
                internal Node(string tableName, uint ratio, NodeDbRelation relation, RatioSortList list)
                {
                    m_tableName = tableName;
                    m_ratio = ratio;
                    m_next = null;
                    m_prev = null;
                    m_relation = relation;
                    m_list = list;
                    m_list.counter++;
                    if (m_relation == null) m_list.invalidRelationCounter++;
                }
            }
            /// <summary>
            /// Queued pairs of parent table and ratio, added at the front and taken from the back,
            /// so they are applied in the order queued at the start of the next AddRatio or
            /// GetSortedRelations.
            /// </summary>
            LinkedList<Pair<string, uint>> passthruRatios;
            private Node head;
            internal int counter;
            internal int invalidRelationCounter;

            public int Count
            {
                get { return counter; }
            }
            public RatioSortList()
            {
                head = null;
                counter = 0;
                this.invalidRelationCounter = 0;
                this.passthruRatios = new LinkedList<Pair<string, uint>>();
            }

            /// <summary>
            /// When a relation has its own parent table, weight given to its node table is passed
            /// on to that parent table, so chains of parent tables rise together.
            /// </summary>
            private void CheckPassthrouRatio(uint ratioToPass, NodeDbRelation relation)
            {
                if ((relation.forkType & NodeDbRelation.TableForkType.ParentTable) == NodeDbRelation.TableForkType.ParentTable)
                    passthruRatios.AddFirst(new Pair<string, uint>(relation.m_tableName4ParentNodes, ratioToPass));
            }

            private void ApplyPassthruRatios()
            {
                while (passthruRatios.Count > 0) {
                    Pair<string, uint> pass = passthruRatios.Last.Value;
                    passthruRatios.RemoveLast();
                    this.AddRatio(pass.First, null, pass.Second);
                }
            }

            public void AddRatio(string tableName, NodeDbRelation relation)
            {
                this.AddRatio(tableName, relation, 1);
            }
            /// <summary>
            /// A table seen for the first time is appended with ratio 0, whatever ratio was passed;
            /// only later visits add ratio. On a repeat visit, a node that receives its first
            /// relation passes its whole ratio on to that relation's parent table, while a node
            /// that already had one passes 1.
            /// </summary>
            public void AddRatio(string tableName, NodeDbRelation relation, uint ratio)
            {
                ApplyPassthruRatios();
                if (head == null) {
                    head = new Node(tableName, 0, relation, this);
                    return;
                }

                Node tmpn = head;
                while (true) {
                    if (tmpn.m_tableName == tableName) {
                        tmpn.m_ratio += ratio;
                        if (tmpn.Relation == null) {
                            tmpn.Relation = relation;
                            if (tmpn.Relation != null) CheckPassthrouRatio(tmpn.m_ratio, relation);
                        } else {
                            CheckPassthrouRatio(1,tmpn.Relation);
                        }
                        // Bubble step: swaps the node with its predecessor while its ratio is
                        // larger, fixing both neighbours' links, and moves head when the node
                        // reaches the front.
                        while (tmpn.m_prev != null && tmpn.m_ratio > tmpn.m_prev.m_ratio) {
                            Node p = tmpn.m_prev;
                            if (p.m_prev != null) p.m_prev.m_next = tmpn;
                            tmpn.m_prev = p.m_prev;
                            p.m_prev = tmpn;
                            p.m_next = tmpn.m_next;
                            tmpn.m_next = p;
                            if (p.m_next != null) p.m_next.m_prev = p;
                            if (tmpn.m_prev == null) head = tmpn;
                        }
                        return;
                    } else {
                        if (tmpn.m_next == null) {
                            tmpn.m_next = new Node(tableName, 0, relation, this);
                            tmpn.m_next.m_prev = tmpn;
                            return;
                        } else {
                            tmpn = tmpn.m_next;
                        }
                    }
                }

            }

            /// <summary>
            /// Flushes pending pass-through ratios, then lists relations from head to tail,
            /// skipping nodes that never got a relation; counter minus invalidRelationCounter is
            /// exactly the number of filled nodes.
            /// </summary>
            public NodeDbRelation[] GetSortedRelations()
            {
                ApplyPassthruRatios();
                NodeDbRelation[] sortedRels = new NodeDbRelation[counter - invalidRelationCounter];
                Node tmpn = head;
                uint i = 0;
                while (tmpn != null) {
                    if (tmpn.Relation != null) sortedRels[i++] = tmpn.Relation;
                    tmpn = tmpn.m_next;
                }
                return sortedRels;
            }
        }

        /// <summary>
        /// Packs a relation number and an id into one 64-bit key, the type in the high 32 bits and
        /// the id in the low 32; the ulong constructor splits a key back, e.g. 0x0000000200000005
        /// into type 2 and id 5.
        /// </summary>
        internal struct HashNode
        {
            public int m_type;
            public int m_id;

            public HashNode(int type, int id)
            {
                m_type = type;
                m_id = id;
            }
            public HashNode(ulong hash)
            {
                m_type = (int)((hash >> 32) & 0xFFFFFFFFUL);
                m_id = (int)(hash & 0xFFFFFFFFUL);
            }

            public static ulong GetHash(int type, int id)
            {
                // For a non-negative id this equals (type << 32) | id.
                return ((((ulong)type) & 0xFFFFFFFFUL) << 32) + (ulong)id;
            }

            public override string ToString()
            {
                return String.Format("parent {0} id {1}", m_type, m_id);
            }

            public ulong GetHash()
            {
                return GetHash(m_type, m_id);
            }
        }

        /// <summary>
        /// Indexes into HelperDbNode.m_rows and into SetData's DataView array, with Count as their
        /// length; NodeNameFormat matches the part before the dot against these names, ignoring
        /// case.
        /// </summary>
        public enum TableType
        {
            Node = 0,
            Parent = 1,
            Data = 2,
            Count = 3
        }

        /// <summary>
        /// m_par holds the handle from the view's parameter registration, replaced per relation in
        /// the constructor; m_relationTypeId is the number of the last relation in sorted order
        /// whose node table is this one.
        /// </summary>
        internal class TableDictionaryValue
        {
            public int m_par;
            public DataView m_dv;
            public int m_relationTypeId;

            public TableDictionaryValue(int par, DataView dataView, int relationTypeId)
            {
                m_dv = dataView;
                m_par = par;
                m_relationTypeId = relationTypeId;
            }
        }

        /// <summary>
        /// Collects relations and their templates before a view is built. The relations array has
        /// exactly capacity slots, and both GetHashCode and the view constructor read every slot,
        /// so capacity has to equal the number of AddRelation calls.
        /// </summary>
        public class RelationBuilder
        {
            internal Dictionary<string, TableDictionaryValue> m_tableDictionary;
            internal NodeDbRelation[] m_relations;
            int counter = 0;

            internal LinkedList<ProvidedParTemplate> m_providedParsTemplates;
            int providedParsCounter = 0;

            public RelationBuilder(int capacity)
            {
                m_tableDictionary = new Dictionary<string, TableDictionaryValue>(capacity);
                m_relations = new NodeDbRelation[capacity];
                counter = 0;
                providedParsCounter = 0;
                m_providedParsTemplates = new LinkedList<ProvidedParTemplate>();
            }

            /// <summary>
            /// XOR of the relations' column-name and table-name hashes; it depends only on names,
            /// not on data, so it identifies the shape of the tree for ms_collapsed.
            /// </summary>
            public override int GetHashCode()
            {
                int hash = 0;
                foreach (NodeDbRelation relation in m_relations) {
                    hash ^= relation.m_idColumn.m_Column.GetHashCode() ^ relation.m_parentIdColumn.m_Column.GetHashCode() ^ relation.m_tableName4Nodes.GetHashCode() ^ relation.m_tableName4ParentNodes.GetHashCode();
                }
                return hash;
            }
            
            /// <summary>
            /// Appends a relation and its non-null templates; m_ppStart becomes the global index of
            /// its first template and m_ppEnd one past its last. Example: after two earlier
            /// templates, adding three gives m_ppStart 2 and m_ppEnd 5.
            /// </summary>
            public void AddRelation(string type, string tableName4Nodes, DbAssignColumn idColumn, DbAssignColumn parentIdColumn, string tableName4ParentNodes, DbAssignColumn idColumnParentTable, string tableName4Data, DbAssignColumn dataTableFKColumn, NodeNameFormat nodeNameDataFormatString, string unparentedNodesParentName, int imageIndex, string uniqueConstraint, params ProvidedParTemplate[] propagateData)
            {
                m_relations[counter++] = new NodeDbRelation(ref m_tableDictionary, type, tableName4Nodes, idColumn, parentIdColumn, tableName4ParentNodes, idColumnParentTable, tableName4Data, dataTableFKColumn, nodeNameDataFormatString, propagateData, imageIndex, uniqueConstraint, unparentedNodesParentName);
                if (propagateData != null) {
                    foreach (ProvidedParTemplate template in propagateData) {
                        if (template != null) {
                            if (m_relations[counter - 1].m_ppStart == -1) m_relations[counter - 1].m_ppStart = providedParsCounter;
                            m_providedParsTemplates.AddLast(template);
                            providedParsCounter++;
                            m_relations[counter - 1].m_ppEnd = providedParsCounter;
                        }
                    }
                }
            }
            /// <summary>
            /// Same as the overload above, with no parent name for unparented nodes.
            /// </summary>
            public void AddRelation(string type, string tableName4Nodes, DbAssignColumn idColumn, DbAssignColumn parentIdColumn, string tableName4ParentNodes, DbAssignColumn idColumnParentTable, string tableName4Data, DbAssignColumn dataTableFKColumn, NodeNameFormat nodeNameDataFormatString, int imageIndex = -1, string uniqueConstraint = null, params ProvidedParTemplate[] propagateData)
            {
                AddRelation(type, tableName4Nodes, idColumn, parentIdColumn, tableName4ParentNodes, idColumnParentTable, tableName4Data, dataTableFKColumn, nodeNameDataFormatString, null, imageIndex, uniqueConstraint, propagateData);
            }
        }
        /// <summary>
        /// propagateTemplates in AddRelation method 
        /// </summary>
        public class ProvidedParTemplate
        {
            /// <summary>
            /// m_columnName is read from the selected node's table row, and m_defaultValue is sent
            /// when the selected node belongs to another relation or no data node is selected.
            /// </summary>
            public string m_providedParName;
            public string m_columnName;
            public object m_defaultValue;
            public ProvidedParTemplate(string providedParName, string columnName, object defaultValue)
            {
                this.m_columnName = columnName;
                this.m_providedParName = providedParName;
                this.m_defaultValue = defaultValue;
            }
        }

        /// <summary>
        /// Label format for a relation: a String.Format pattern plus column references written as
        /// "Table.Column", where Table is a TableType name.
        /// </summary>
        public class NodeNameFormat
        {
            internal string m_format;
            internal Pair<Pair<string, int>, TableType>[] m_columns;
            internal DbAssignColumn[] m_dataTableCols;
            public NodeNameFormat(string format, params string[] columnNames)
            {
                m_format = format;
                m_columns = new Pair<Pair<string, int>, TableType>[columnNames.Length];
                List<DbAssignColumn> dataCols = new List<DbAssignColumn>(columnNames.Length);
                int i = 0;
                foreach (string s in columnNames) {
                    // Exactly one dot is allowed, so "Node.Name" works but a column name that
                    // contains a dot is rejected.
                    string[] pair = s.Split('.');
                    if (pair.Length != 2) throw new Exception(String.Format("Bad node name format! ({0})", s));
                    // The index starts at -1 until SetData fills it in, and Node is only a
                    // placeholder until the parse below.
                    m_columns[i] = new Pair<Pair<string, int>, TableType>(new Pair<string, int>(pair[1], -1), TableType.Node);
                    try {
                        TableType t = (TableType)Enum.Parse(typeof(TableType), pair[0], true);
                        m_columns[i].Second = t;
                        // Data columns are also listed, typed as object, so the view constructor
                        // can register them for the data table.
                        if (t == TableType.Data) dataCols.Add(new DbAssignColumn(pair[1], typeof(Object)));
                        i++;
                    }
                    catch {
                        // Any parse failure, including an unknown name, is reported as an unknown
                        // table type.
                        throw new Exception(String.Format("Unknown table type! ({0})", s));
                    }
                }

                m_dataTableCols = dataCols.ToArray();
            }
        }

        /// <summary>
        /// Describes one level of the tree: which table gives the nodes, which columns hold id and
        /// parent id, which table holds parents and which holds label data; SetData caches column
        /// indexes and the id conversion on it.
        /// </summary>
        internal class NodeDbRelation
        {
            /// <summary>
            /// Flags that tell whether the parent table and the data table differ from the node
            /// table; ParentAndDataTable sets both.
            /// </summary>
            internal enum TableForkType
            {
                NodeTable = 0,
                ParentTable = 1,
                DataTable = 2,
                ParentAndDataTable = (ParentTable | DataTable)
            }
            public string m_type;
            public string m_tableName4Nodes;
            public DbAssignColumn m_idColumn;
            public DbAssignColumn m_parentIdColumn;
            public NodeNameFormat m_nodeNameDataFormat;
            public ProvidedParTemplate[] m_propagateData;

            // These three work together to specify the parent -> child relation: 
            // In one table (CONTRACTS) a foreign key record determines the parent of 
            // another (CONDITIONS), and in this last table the column CONDID 
            // (here called idColumnParentTable) specifies a specific record in the
            // conditions table that is the parent node in the tree view representation.
            public string m_tableName4ParentNodes;
            public DbAssignColumn m_idColumnParentTable;
            public FetchParentIdTableName m_fetchParentTableNameHandler;

            // These two are used to specify a child record in another table, here called 
            // the "m_tableName4Data" to be displayed on the node representing the actual 
            // record in m_tableName4Nodes: 
            // e.g. records in table conditions with id stored in parentid column are 
            //      used to populate the tree view. A childdata in table cndrtdbj, 
            //      owned by one of these parent records, provides the data to be displayed.
            //      This is useful when the same m_tableName4Nodes table is used to provide nodes 
            //      throughout the tree view hierarchy, but data displayed must vary according
            //      to provenance of said table's parent node. In this example data comes from 
            //      a yet third table that is from the same domain as the population one here but 
            //      a different node type: a table of charges.
            public string m_tableName4Data;
            public DbAssignColumn m_dataTableFKColumn;

            public int m_imageIndex;
            public string m_parentNodeName4Unparented;

            internal TableForkType forkType;

            internal int m_typeId;
            internal int m_idColumnIndex;
            internal int m_parentIdColumnIndex;
            internal int m_dataTableFKColumnIndex;

            /// <summary>
            /// Set by SetData from the parent-id column type; null until the first build.
            /// </summary>
            internal GetIndexDelegate m_dGetIndex;

            /// <summary>
            /// Half-open range into the builder's template list; both stay -1 when the relation has
            /// no templates.
            /// </summary>
            internal int m_ppStart;
            internal int m_ppEnd;

            internal string[] m_uniqueConstraint;

            internal NodeDbRelation(ref Dictionary<string, TableDictionaryValue> relationDictionary, string type, string tableName4Nodes, DbAssignColumn idColumn, DbAssignColumn parentIdColumn, NodeNameFormat nodeNameDataFormatString, ProvidedParTemplate[] propagateData, int imageIndex)
            {
                InitRelation(ref relationDictionary, type, tableName4Nodes, idColumn, parentIdColumn, null, null, null, null, null, nodeNameDataFormatString, propagateData, imageIndex, null, null);
            }

            internal NodeDbRelation(ref Dictionary<string, TableDictionaryValue> relationDictionary, string type, string tableName4Nodes, DbAssignColumn idColumn, DbAssignColumn parentIdColumn, string tableName4ParentNodes, DbAssignColumn idColumnParentTable, string tableName4Data, DbAssignColumn dataTableFKColumn, NodeNameFormat nodeNameDataFormatString, ProvidedParTemplate[] propagateData, int imageIndex, string uniqueConstraint, string unparentedNodesParentName)
            {
                InitRelation(ref relationDictionary, type, tableName4Nodes, idColumn, parentIdColumn, tableName4ParentNodes, idColumnParentTable, null, tableName4Data, dataTableFKColumn, nodeNameDataFormatString, propagateData, imageIndex, uniqueConstraint, unparentedNodesParentName);
            }

            internal NodeDbRelation(ref Dictionary<string, TableDictionaryValue> relationDictionary, string type, string tableName4Nodes, DbAssignColumn idColumn, DbAssignColumn parentIdColumn, FetchParentIdTableName fetchParentTableNameHandler, string tableName4Data, DbAssignColumn dataTableFKColumn, NodeNameFormat nodeNameDataFormatString, ProvidedParTemplate[] propagateData, int imageIndex)
            {
                InitRelation(ref relationDictionary, type, tableName4Nodes, idColumn, parentIdColumn, null, null, fetchParentTableNameHandler, tableName4Data, dataTableFKColumn, nodeNameDataFormatString, propagateData, imageIndex, null, null);
            }

            /// <summary>
            /// tableDictionary is passed by ref, so a null dictionary is created here and stored
            /// back into the caller's field.
            /// </summary>
            private void InitRelation(ref Dictionary<string, TableDictionaryValue> tableDictionary, string type, string tableName4Nodes, DbAssignColumn idColumn, DbAssignColumn parentIdColumn, string tableName4ParentNodes, DbAssignColumn idColumnParentTable, FetchParentIdTableName fetchParentTableNameHandler, string tableName4Data, DbAssignColumn dataTableFKColumn, NodeNameFormat nodeNameDataFormatString, ProvidedParTemplate[] propagateData, int imageIndex, string uniqueConstraint, string unparentedNodesParentName)
            {
                m_ppStart = -1;
                m_ppEnd = -1;
                m_imageIndex = imageIndex;
                m_dGetIndex = null;

                m_type = type;
                m_tableName4Nodes = tableName4Nodes;
                m_parentNodeName4Unparented = unparentedNodesParentName;
                // Splits on commas only; spaces around names stay part of the column names.
                if (!String.IsNullOrEmpty(uniqueConstraint)) {
                    this.m_uniqueConstraint = uniqueConstraint.Split(new Char[] { ',' });
                } else {
                    this.m_uniqueConstraint = null;
                }

                if (tableDictionary == null) tableDictionary = new Dictionary<string, TableDictionaryValue>(6);
                if (String.IsNullOrEmpty(tableName4Nodes)) throw new Exception("parameter 'tableName4Nodes' is invalid (null or empty)");
                m_idColumn = idColumn;
                m_parentIdColumn = parentIdColumn;

                m_idColumnParentTable = idColumnParentTable;
                // With no parent table name and no handler the table is self-referencing; a
                // handler without a name leaves the parent table as the empty string.
                if (String.IsNullOrEmpty(tableName4ParentNodes) && fetchParentTableNameHandler == null) {
                    m_tableName4ParentNodes = tableName4Nodes;
                } else {
                    m_tableName4ParentNodes = tableName4ParentNodes == null ? "" : tableName4ParentNodes;
                    m_fetchParentTableNameHandler = fetchParentTableNameHandler;
                }

                if (String.IsNullOrEmpty(tableName4Data)) {
                    m_tableName4Data = tableName4Nodes;
                    m_dataTableFKColumn = null;
                } else {
                    m_tableName4Data = tableName4Data;
                    m_dataTableFKColumn = dataTableFKColumn;
                }

                m_nodeNameDataFormat = nodeNameDataFormatString;
                m_propagateData = propagateData;
                // Each of the three names gets a fresh entry, replacing any entry an earlier
                // relation made for the same table; the view constructor fills in m_par and
                // m_relationTypeId later.
                tableDictionary[m_tableName4Nodes] = new TableDictionaryValue(-1, null, 0);
                tableDictionary[m_tableName4ParentNodes] = new TableDictionaryValue(-1, null, 0);
                tableDictionary[m_tableName4Data] = new TableDictionaryValue(-1, null, 0);

                // Example: nodes and labels in one table with parents in another gives ParentTable
                // only.
                this.forkType = TableForkType.NodeTable;
                if (m_tableName4Nodes != m_tableName4Data) this.forkType |= TableForkType.DataTable;
                if (m_tableName4Nodes != m_tableName4ParentNodes) this.forkType |= TableForkType.ParentTable;
            }
        }
        public delegate string FetchParentIdTableName(decimal nodeId, string columnName);

        /// <summary>
        /// Tree node tied to a data row; nodes made by CreateDummyNode have no data node, so Rows
        /// returns null and NodeType returns an empty string.
        /// </summary>
        public class DbAssignTreeNode : TreeNode
        {
            internal HelperDbNode m_associatedDataNode;
            public DataRow[] Rows
            {
                get
                {
                    return m_associatedDataNode == null ? null : m_associatedDataNode.m_rows;
                }
            }
            public string NodeType 
            {
                get
                {
                    return m_associatedDataNode == null ? "" : m_associatedDataNode.m_relatedRelation.m_type;
                }
            }

            /// <summary>
            /// Hides TreeNode.Text: a value set through this type is formatted with the relation's
            /// pattern as its single argument and is ignored for nodes without data, while setting
            /// through a TreeNode reference bypasses the formatting. A pattern that refers to {1}
            /// or higher throws FormatException here.
            /// </summary>
            new public string Text
            {
                get { return base.Text; }
                set 
                {
                    if (m_associatedDataNode != null) {
                        base.Text = String.Format(m_associatedDataNode.m_relatedRelation.m_nodeNameDataFormat.m_format, value); 
                    }
                }
            }

            internal DbAssignTreeNode(string text, int imageIndex, int selectedImageIndex, HelperDbNode associatedDataNode) : base(text, imageIndex, selectedImageIndex)
            {
                m_associatedDataNode = associatedDataNode;
            }
        }

        /// <summary>
        /// An event handler for set data.
        /// </summary>
        public delegate void SetDataEventHandler(object sender, ref SetDataEventArgs e);

        /// <summary>
        /// Handlers receive these arguments by ref and may replace them; SetData reads cancel only
        /// after BeforeSetData returns.
        /// </summary>
        public class SetDataEventArgs : EventArgs
        {
            public bool cancel;
            public SetDataEvent setDataEvent; 
            public SetDataEventArgs(SetDataEvent setDataEvent, bool cancel)
            {
                this.cancel = cancel;
                this.setDataEvent = setDataEvent;
            }
        }
    }

    
}
