/*
 * Shows logical storage services and their ordered physical storage mappings in a WinForms tree,
 * and edits the underlying tables. SetData rebuilds the tree from four data views: it marks
 * existing nodes invalid, reuses or creates nodes through GetNode (cached in m_Nodes by type,
 * storage id and map id), then drops nodes still invalid. AddStorage, RemoveStorage,
 * RemoveAllStorages, AddMap, CopyMap, MoveMap and RemoveMap change the tables; Copy, Move and
 * Remove also renumber the Order column so each service's maps run 0, 1, 2 without gaps. The
 * selected node's ids are published as provided parameters after every rebuild and selection
 * change.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Data;
using System.Windows.Forms;
using System.ComponentModel.Design;
using CommonUtils;
using Wrapper;
using TracePrintGenerated;
using AdminAPI.Cdri;

namespace AdminAPI.Fs
{
    class FsStorageLogicalTreeAssign : DbAssignCommon
    {
        /// <summary>
        /// Column name used by AddMap and CopyMap; SetData, MoveMap and RemoveMap spell "Order"
        /// literally, so a rename must touch each of them.
        /// </summary>
        private String OrderName = "Order";


        public FsStorageLogicalTreeAssign(FsStorageLogicalTree view, TreeView tree)
            : base(view)
        {
            // Deletes go through this separate accessor, while inserts use m_View.Accessor.
            m_DeleteAccessor = new DbAccessor(view);
            // The comparer orders keys by type, then storage id, then map id, so a service node
            // (map id -1) and its map nodes never share a key.
            m_Nodes = new SortedDictionary<FsStorageTreeKey, FsStorageTreeNode>(new FsStorageTreeComparer());

            m_TreeView = tree;
            // Any selection change republishes the provided parameters.
            m_TreeView.AfterSelect += new TreeViewEventHandler(AfterSelect);

            // AddPar returns an index that is kept and later passed to GetPar to fetch the
            // matching DataView.
            m_PhysicalStoragePar = AddPar(view.m_PhysicalStorages, true,
                new DbAssignColumn("Id", typeof(decimal)),
                new DbAssignColumn("Key_Type", typeof(string)),
                new DbAssignColumn("Key_Location", typeof(decimal)),
                new DbAssignColumn("Name", typeof(string)));

            // -1 marks the detected storages as not registered; SetData then skips the status
            // lookup and every map node gets the "invalid" image.
            m_DetectedStoragePar = -1;
            if (WrapperMain.Mode == DbMode.DESKTOP || WrapperMain.Mode == DbMode.DBONLY)
                m_DetectedStoragePar = AddPar(view.m_DetectedStorages, true,
                    new DbAssignColumn("Id", typeof(decimal)),
                    new DbAssignColumn("PhyStorageId", typeof(decimal)),
                    new DbAssignColumn("Key_Type", typeof(string)),
                    new DbAssignColumn("Key_Location", typeof(decimal)),
                    new DbAssignColumn("Status", typeof(string)));

            m_LogicalStoragePar = AddPar(view.m_LogicalStorages, true,
                new DbAssignColumn("Id", typeof(decimal)),
                new DbAssignColumn("Service", typeof(string)));

            // Map rows are keyed by their logical storage id plus their own id; Order gives their
            // position within that logical storage.
            m_LogicalStorageMapPar = AddPar(view.m_LogicalStorageMaps, true,
                new DbAssignColumn("Key_LogicalStorageId", typeof(decimal)),
                new DbAssignColumn("Key_Id", typeof(decimal)),
                new DbAssignColumn("PhysicalStorageId", typeof(decimal)),
                new DbAssignColumn(OrderName, typeof(decimal)),
                new DbAssignColumn("Flags_RDONLY", typeof(bool)));
        }

        public override void SetData(SetDataEvent e)
        {
            // A missing required view abandons the refresh before BeginUpdate, so no EndUpdate is
            // left unmatched.
            DataView vLogicalStorages = GetPar(m_LogicalStoragePar);
            if (vLogicalStorages == null) return;

            DataView vPhysicalStorages = GetPar(m_PhysicalStoragePar);
            if (vPhysicalStorages == null) return;

            DataView vLogicalStorageMaps = GetPar(m_LogicalStorageMapPar);
            if (vLogicalStorageMaps == null) return;

            m_TreeView.BeginUpdate();

            DataView vDetectedStorages = null;
            if (m_DetectedStoragePar != -1) vDetectedStorages = GetPar(m_DetectedStoragePar);

            //protect selected node
            TreeNode lastSelectedNode = m_TreeView.SelectedNode;
            // Cleared so the null check after the rebuild tells whether a freshly added map was
            // selected; if not, the previous selection is restored.
            m_TreeView.SelectedNode = null;

            //invalidate all nodes
            InvalidateNodes(m_TreeView.Nodes);

            //services nodes
            foreach (DataRowView lsRow in vLogicalStorages)
            {
                decimal lsId = (decimal)lsRow["Id"];
                string lsService = (string)lsRow["Service"];

                // Service nodes are inserted alphabetically by translated text and carry map id
                // -1; the text key is passed through National.GetText in GetNode.
                FsStorageTreeNode lsNode = GetNode(m_TreeView.Nodes, true,
                    "FS_LOGICAL_STORAGE_SERVICE_" + lsService, this.GetStorageServiceImageIndex(lsService),
                    FsStorageNodeType.Storage, lsId, lsService, Decimal.MinusOne);

                //invalidate all storage nodes
                InvalidateNodes(lsNode.Nodes);

                //storage nodes
                DataRow[] lsmRows = vLogicalStorageMaps.Table.Select("Key_LogicalStorageId='" + lsId.ToString() + "'", "Order");
                // Rows arrive sorted by Order and are appended unsorted, so child nodes follow the
                // Order sequence.
                foreach (DataRow lsmRow in lsmRows)
                {
                    decimal lsmMapId = (decimal)lsmRow["Key_Id"];
                    decimal lsmPhyStorageId = (decimal)lsmRow["PhysicalStorageId"];

                    DataRow[] psRow = vPhysicalStorages.Table.Select("Id='" + lsmPhyStorageId.ToString() + "'");
                    // A map whose physical storage is absent from the view gets no node; a node it
                    // had before stays invalid and is removed below.
                    if (psRow.Length == 0)
                    {
                        continue;
                    }

                    bool storageValid = false;
                    bool storageFull = false;

                    // Status OPEN gives valid, FULL gives valid and full; any other status or no
                    // matching detected row leaves the storage invalid.
                    if (vDetectedStorages != null)
                    {
                        DataRow[] dsRow = vDetectedStorages.Table.Select("Key_Type='" + psRow[0]["Key_Type"].ToString()
                            + "' AND Key_Location='" + psRow[0]["Key_Location"].ToString()
                            + "' AND PhyStorageId='" + psRow[0]["Id"].ToString() + "'");

                        if (dsRow.Length != 0)
                        {
                            string dsStatus = (string)dsRow[0]["Status"];
                            if (dsStatus == "OPEN")
                            {
                                storageValid = true;
                            }
                            else if (dsStatus == "FULL")
                            {
                                storageValid = true;
                                storageFull = true;
                            }   
                        }
                    }

                    FsStorageTreeNode psNode = GetNode(lsNode.Nodes, false, (string)psRow[0]["Name"],
                        this.GetStorageImageIndex((string)psRow[0]["Key_Type"], storageValid, storageFull),
                        FsStorageNodeType.Map, lsId, lsService, lsmMapId);

                    psNode.PhysicalStorageId = lsmPhyStorageId;
                    psNode.Order = (decimal)lsmRow["Order"];

                    // Selects the node of the map just inserted by AddMap, matched on physical
                    // storage id, order and logical storage id.
                    if (m_AddedMap != null)
                        if (m_AddedMap.Equals(lsmPhyStorageId, (decimal)lsmRow["Order"], lsNode.StorageId))
                            m_TreeView.SelectedNode = psNode;
                }

                //remove invalid storage nodes
                RemoveInvalidNodes(lsNode.Nodes);
            }

            //remove invalid service nodes
            RemoveInvalidNodes(m_TreeView.Nodes);

            // m_AddedMap is cleared only once its node has been found and selected; until then it
            // survives for later refreshes.
            if (m_TreeView.SelectedNode == null)
                m_TreeView.SelectedNode = lastSelectedNode;
            else if (m_AddedMap != null)
                m_AddedMap = null;

            SetProvidedPar();

            m_TreeView.EndUpdate();
        }

        /// <summary>
        /// Inserts a logical storage for the service unless one with the same service name already
        /// exists; quotes are doubled for the Select filter.
        /// </summary>
        public void AddStorage(string service)
        {
            DataView vLogicalStorages = GetPar(m_LogicalStoragePar);
            if (vLogicalStorages == null) return;

            DataRow[] result = vLogicalStorages.Table.Select("Service='" + EscapeFilterValue(service) + "'");
            if (result.Length != 0) return;

            m_View.Accessor.Begin();
            m_View.Accessor.Insert("FS_LOGICAL_STORAGE", string.Empty,
                new DbColFill("Service", service));
            m_View.Accessor.End();
        }

        /// <summary>
        /// The accessor is opened and closed even when no row has the given id.
        /// </summary>
        public void RemoveStorage(decimal StorageId)
        {
            DataView vLogicalStorages = GetPar(m_LogicalStoragePar);
            if (vLogicalStorages == null) return;

            m_DeleteAccessor.Begin();
            DataRow[] result = vLogicalStorages.Table.Select("Id='" + StorageId.ToString() + "'");
            if (result.Length != 0)
                m_DeleteAccessor.Delete(result[0]);
            m_DeleteAccessor.End();
        }

        /// <summary>
        /// Select() with no filter returns every row as an array, so deleting while looping does
        /// not disturb the enumeration.
        /// </summary>
        public void RemoveAllStorages()
        {
            m_DeleteAccessor.Begin();

            DataView vLogicalStorages = GetPar(m_LogicalStoragePar);
            if (vLogicalStorages != null)
                foreach (DataRow row in vLogicalStorages.Table.Select())
                    m_DeleteAccessor.Delete(row);

            m_DeleteAccessor.End();
        }

        /// <summary>
        /// Appends a mapping of the named physical storage to the logical storage, ordered after
        /// its last map: existing orders 0, 1, 2 give 3, and no maps give 0. Returns silently if
        /// the order column, the logical storage or the name is not found.
        /// </summary>
        public void AddMap(decimal StorageId, string PhyStorageName)
        {
            DataView vLogicalStorageMaps = GetPar(m_LogicalStorageMapPar);
            if (vLogicalStorageMaps == null) return;
            int orderIndex = vLogicalStorageMaps.Table.Columns.IndexOf(OrderName);
            if (orderIndex < 0) return;

            DataView vLogicalStorages = GetPar(m_LogicalStoragePar);
            if (vLogicalStorages == null) return;

            DataRow[] logStRow = vLogicalStorages.Table.Select("Id='" + StorageId.ToString() + "'");
            if (logStRow.Length == 0) return;

            DataView vPhysicalStorages = GetPar(m_PhysicalStoragePar);
            if (vPhysicalStorages == null) return;

            // With duplicate names, the first matching physical storage is used.
            DataRow[] result = vPhysicalStorages.Table.Select("Name='" + EscapeFilterValue(PhyStorageName) + "'");
            if (result.Length == 0) return;

            decimal physicalStorageId = (decimal)result[0]["Id"];

            DataRow[] lsmRow = vLogicalStorageMaps.Table.Select("Key_LogicalStorageId='" + StorageId.ToString() + "'", OrderName);
            decimal order = 0;
            if (lsmRow.Length != 0)
                order = (decimal)lsmRow[lsmRow.Length - 1][orderIndex] + 1;

            m_View.Accessor.Begin();
            // Recorded so a later SetData can find and select the node for this row by physical
            // storage, order and logical storage.
            m_AddedMap = new AddedMap(physicalStorageId, order, StorageId);
            m_View.Accessor.Insert("FS_LOGICAL_STORAGE_MAP", StorageId.ToString(),
                new DbColFill("PhysicalStorageId", physicalStorageId),
                new DbColFill(OrderName, order));
            m_View.Accessor.End();
        }

        /// <summary>
        /// Inserts a copy of the source map into the target's logical storage, at the target's
        /// position, pushing the target and later maps down one. Physical storage, read-only flag
        /// and quota flag are copied; Path is copied only when both maps share a logical storage,
        /// otherwise it is empty. Nothing happens if either id is unknown.
        /// </summary>
        public void CopyMap(decimal MapIdFrom, decimal MapIdTo)
        {
            DataView vLogicalStorageMaps = GetPar(m_LogicalStorageMapPar);
            if (vLogicalStorageMaps == null) return;

            DataRow[] result;
            DataRow rowFrom = null;
            result = vLogicalStorageMaps.Table.Select("Key_Id='" + MapIdFrom.ToString() + "'");
            if (result.Length != 0) rowFrom = result[0];
            DataRow rowTo = null;
            result = vLogicalStorageMaps.Table.Select("Key_Id='" + MapIdTo.ToString() + "'");
            if (result.Length != 0) rowTo = result[0];
            if (rowTo == null || rowFrom == null) return;

            int orderIndex = vLogicalStorageMaps.Table.Columns.IndexOf(OrderName);
            if (orderIndex < 0) return;

            //refresh order and get correct order for new element
            decimal order = (decimal)0;
            decimal orderNew = (decimal)(-1);
            string path = string.Empty;

            decimal logicalStorageId = (decimal)rowTo["Key_LogicalStorageId"];
            if ((decimal)rowFrom["Key_LogicalStorageId"] == logicalStorageId)
                path = (string)rowFrom["Path"];
            
            // Renumbers the target's siblings and reserves a slot at the target. With A=0, B=1,
            // C=2 and target B: A stays 0, the slot is 1, B becomes 2 and C becomes 3, and the
            // copy is inserted with order 1. Any existing gaps in the sequence are closed too.
            result = vLogicalStorageMaps.Table.Select("Key_LogicalStorageId='" + logicalStorageId + "'", OrderName);
            foreach (DataRow row in result)
            {
                // Takes the current number for the copy and advances past it, so the target itself
                // gets the next number.
                if (row == rowTo) orderNew = order++;
                if ((decimal)row[orderIndex] != order)
                {
                    row[orderIndex] = order;
                    row.EndEdit();
                }
                order++;
            }
            // Falls back to placing the copy after all maps if the target row was not seen.
            if (orderNew == (-1)) orderNew = order;

            m_View.Accessor.Begin();
            
            m_View.Accessor.Insert("FS_LOGICAL_STORAGE_MAP", logicalStorageId.ToString(),
                new DbColFill("PhysicalStorageId", rowFrom["PhysicalStorageId"]),
                new DbColFill("Path", path),
                new DbColFill(OrderName, orderNew),
                new DbColFill("Flags_RDONLY", rowFrom["Flags_RDONLY"]),
                new DbColFill("UseQuota", rowFrom["UseQuota"]));

            m_View.Accessor.End();
        }

        /// <summary>
        /// Reorders one map next to another in the same logical storage, changing only Order values
        /// in place. Moving up places the source before the target: A0, B1, C2, D3 with D moved to
        /// B gives A0, D1, B2, C3. Moving down places it after: A moved to C gives B0, C1, A2, D3.
        /// </summary>
        public void MoveMap(decimal MapIdFrom, decimal MapIdTo)
        {
            const string orderColumn = "Order";
            const string storageColumn = "Key_LogicalStorageId";
            const string keyColumn = "Key_Id";

            DataView vLogicalStorageMaps = GetPar(m_LogicalStorageMapPar);
            if (vLogicalStorageMaps == null) return;
            
            DataRow[] result;
            DataRow rowFrom = null;
            result = vLogicalStorageMaps.Table.Select(keyColumn + "='" + MapIdFrom.ToString() + "'");
            if (result.Length != 0) rowFrom = result[0];
            DataRow rowTo = null;
            result = vLogicalStorageMaps.Table.Select(keyColumn + "='" + MapIdTo.ToString() + "'");
            if (result.Length != 0) rowTo = result[0];
            if(rowTo == null || rowFrom == null) return;

            int orderIndex = vLogicalStorageMaps.Table.Columns.IndexOf(orderColumn);
            if (orderIndex < 0) return;

            // When the source belongs to another service, a copy is inserted before the target in
            // the target service and the source is then removed through RemoveMap, which also
            // closes the gap it leaves in its own service.
            if ((decimal)rowFrom[storageColumn] != (decimal)rowTo[storageColumn])
            {
                CopyMap(MapIdFrom, MapIdTo);
                RemoveMap(MapIdFrom);
                return;
            }

            //refresh order
            decimal order = (decimal)0;
            // Set once the source row has been passed, which means the move is downward and the
            // source goes after the target.
            bool from = false;

            result = vLogicalStorageMaps.Table.Select(storageColumn + "='" + rowTo[storageColumn] + "'", orderColumn);
            foreach (DataRow row in result)
            {
                if (row == rowTo)
                {
                    if (from)
                    {
                        rowTo[orderIndex] = order;
                        rowFrom[orderIndex] = order + 1;
                    }
                    else
                    {
                        rowTo[orderIndex] = order + 1;
                        rowFrom[orderIndex] = order;
                    }
                    rowTo.EndEdit();
                    rowFrom.EndEdit();
                    // Two slots are used, one for the target and one for the source; the source's
                    // own row is skipped when reached.
                    order += 2;
                }
                else if (row != rowFrom)
                {
                    if ((decimal)row[orderIndex] != order)
                    {
                        row[orderIndex] = order;
                        row.EndEdit();
                    }
                    order++;
                }
                else
                {
                    from = true;
                }
            }

        }

        /// <summary>
        /// Renumbers the other maps of the same logical storage before deleting the row: A0, B1, C2
        /// with B removed gives A0, C1. The accessor is opened and closed even when the id is
        /// unknown.
        /// </summary>
        public void RemoveMap(decimal MapId)
        {
            const string orderColumn = "Order";
            const string storageColumn = "Key_LogicalStorageId";
            const string keyColumn = "Key_Id";

            DataView vLogicalStorageMaps = GetPar(m_LogicalStorageMapPar);
            if (vLogicalStorageMaps == null) return;

            int orderIndex = vLogicalStorageMaps.Table.Columns.IndexOf(orderColumn);
            if (orderIndex < 0) return;

            m_DeleteAccessor.Begin();

            DataRow[] result = vLogicalStorageMaps.Table.Select(keyColumn + "='" + MapId.ToString() + "'");
            if (result.Length != 0)
            {
                //refresh order
                DataRow rowTo = result[0];

                decimal order = (decimal)0;
                result = vLogicalStorageMaps.Table.Select(storageColumn + "='" + rowTo[storageColumn].ToString() + "'", orderColumn);
                foreach (DataRow row in result)
                {
                    if (row != rowTo)
                    {
                        if ((decimal)row[orderIndex] != order)
                        {
                            row[orderIndex] = order;
                            row.EndEdit();
                        }
                        order++;
                    }
                }

                m_DeleteAccessor.Delete(rowTo);
            }

            m_DeleteAccessor.End();
        }

        public void ExpandAll()
        {
            m_TreeView.ExpandAll();
        }

        public void CollapseAll()
        {
            m_TreeView.CollapseAll();
        }

        /// <summary>
        /// Publishes the selected node's ids, wrapped in ProvidedUpdateBegin/End. With no
        /// selection, all four parameters are -1, including the service. For a service node the map
        /// id is forced to -1; for a map node it is that map's Key_Id.
        /// </summary>
        private void SetProvidedPar()
        {
            FsStorageTreeNode lsNode = (FsStorageTreeNode)m_TreeView.SelectedNode;
            m_View.ProvidedUpdateBegin();
            if (lsNode == null)
            {
                m_View.SetProvidedPar("PhyStorageId", Decimal.MinusOne);
                m_View.SetProvidedPar("LogStorageId", Decimal.MinusOne);
                m_View.SetProvidedPar("LogStorageMapId", Decimal.MinusOne);
                m_View.SetProvidedPar("LogStorageService", Decimal.MinusOne);
            }
            else
            {
                m_View.SetProvidedPar("PhyStorageId", lsNode.PhysicalStorageId);
                m_View.SetProvidedPar("LogStorageId", lsNode.StorageId);
                m_View.SetProvidedPar("LogStorageService", lsNode.Service);
                FsStorageNodeType type = lsNode.Type;
                if (type == FsStorageNodeType.Map)
                    m_View.SetProvidedPar("LogStorageMapId", lsNode.MapId);
                else m_View.SetProvidedPar("LogStorageMapId", Decimal.MinusOne);
            }
            m_View.ProvidedUpdateEnd();
        }
        
        private void AfterSelect(object sender, TreeViewEventArgs e)
        {
            SetProvidedPar();
        }

        /// <summary>
        /// Each node in the collection is cast to FsStorageTreeNode, so only such nodes may be
        /// added to the tree.
        /// </summary>
        private void InvalidateNodes(TreeNodeCollection col)
        {
            foreach(FsStorageTreeNode node in col)
            {
                node.Valid = false;
            }
        }

        private void RemoveInvalidNodes(TreeNodeCollection col)
        {
            // Enumerates a copy because removing nodes from the live collection during enumeration
            // would break the loop.
            foreach(FsStorageTreeNode node in new ArrayList(col))
            {
                if (node != null && !node.Valid) RemoveNode(node);
            }
        }

        /// <summary>
        /// Returns the cached node for the key or creates and caches a new one. An existing node is
        /// detached and reinserted, so repeated refreshes keep children in the order they are
        /// visited. Storage nodes keep the untranslated key in Tag and show the translated text.
        /// With Sort, the node goes before the first sibling whose text compares greater: siblings
        /// "A", "C" and new "B" give index 1. Without Sort, index stays at UInt32.MaxValue and the
        /// node is appended.
        /// </summary>
        private FsStorageTreeNode GetNode(TreeNodeCollection container, bool Sort,
            string Name, int image, FsStorageNodeType type, decimal storageId, string service, decimal mapId)
        {
            FsStorageTreeNode node;
            FsStorageTreeKey key = new FsStorageTreeKey(type, storageId, mapId);
            if (m_Nodes.TryGetValue(key, out node))
            {
                container.Remove(node);
            }
            else
            {
                node = new FsStorageTreeNode(type, storageId, service, mapId);
                m_Nodes.Add(key, node);
            }

            if (type == FsStorageNodeType.Storage) 
                { node.Tag = Name; node.Text = National.GetText(Name); }
            else node.Text = Name;

            node.ImageIndex = image;
            node.SelectedImageIndex = image;

            node.Valid = true;

            uint index = UInt32.MaxValue;
            if (Sort)
            {
                index = 0;
                foreach (TreeNode sort in container)
                {
                    if (String.Compare(sort.Text, node.Text) > 0) break;
                    index++;
                }
            }

            if (index < container.Count) 
                container.Insert((int)index, node);
            else
                container.Add(node);
 
            return node;
        }

        private void RemoveNode(FsStorageTreeNode node)
        {
            // Dropping the cache entry makes a later GetNode with the same key create a fresh
            // node.
            m_Nodes.Remove(new FsStorageTreeKey(node.Type, node.StorageId, node.MapId));
            m_TreeView.Nodes.Remove(node);
        }

        /// <summary>
        /// The service name is parsed to its enum value, which is used directly as the image index;
        /// -1 when the image list is too short.
        /// </summary>
        private int GetStorageServiceImageIndex(string Name)
        {
            FS_E_LOG_STORAGE_SERVICE index = CdriStorageAddr.FromString(Name);
            if ((int)index < m_TreeView.ImageList.Images.Count)
                return (int)index; 
            else return -1;
        }

        /// <summary>
        /// Images after the first block (one per service enum value) come in triples per storage
        /// location type: open, full, invalid. Location type 2 marked full gives 2*3 + 1 plus the
        /// service count. Returns -1 if the enum or name is unknown or the index exceeds the image
        /// list.
        /// </summary>
        private int GetStorageImageIndex(string Name, bool valid, bool full)
        {
            decimal index;
            DbEnum enum_ = m_View.Accessor.GetEnumByName("FS_STORAGE_LOCATION_TYPE");
            if (enum_ == null) return -1;
            if (!enum_.GetValue(Name, out index)) return -1;

            int iindex = (int)index * 3
                + ((valid) ? ((full) ? 1 : 0) : 2)
                + Enum.GetValues(typeof(FS_E_LOG_STORAGE_SERVICE)).Length;

            if (iindex < m_TreeView.ImageList.Images.Count)
                return iindex;
            else return -1;
        }

        /// <summary>
        /// Doubling single quotes keeps the value inside the quoted literal of a DataTable.Select
        /// filter; null is returned unchanged.
        /// </summary>
        private static string EscapeFilterValue(string value)
        {
            if (value == null) return null;
            return value.Replace("'", "''");
        }

        /// <summary>
        /// Identifies the map row inserted by AddMap through its physical storage, order and
        /// logical storage rather than its Key_Id, so SetData can select its node.
        /// </summary>
        private class AddedMap
        {
            private decimal m_PhysicalStorageId;
            private decimal m_StorageId;
            private decimal m_Order;

            public AddedMap(decimal physicalStorageId, decimal order, decimal storageId)
            {
                m_PhysicalStorageId = physicalStorageId;
                m_Order = order;
                m_StorageId = storageId;
            }

            public bool Equals(decimal physicalStorageId, decimal order, decimal storageId)
            {
                return (physicalStorageId == m_PhysicalStorageId
                        && m_Order == order
                        && m_StorageId == storageId);
            }
        }

        private DbAccessor m_DeleteAccessor;

        //nodes container
        private SortedDictionary<FsStorageTreeKey, FsStorageTreeNode> m_Nodes;

        //tree view
        private TreeView m_TreeView;
        
        //provided parameters
        private int m_PhysicalStoragePar;
        /// <summary>
        /// Stays -1 outside DESKTOP and DBONLY modes, disabling the detected-storage status lookup.
        /// </summary>
        private int m_DetectedStoragePar;
        private int m_LogicalStoragePar;
        private int m_LogicalStorageMapPar;

        //added map, selected node
        private AddedMap m_AddedMap;
    }
}
