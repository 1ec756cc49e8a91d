using System.Windows.Forms;
using CommonUtils;
using Wrapper;

namespace AdminAPI.Fs
{
	/// <summary>Identity of a node of the storage tree: its kind, the logical storage and the map (-1 for a storage).</summary>
	public class FsStorageTreeKey
	{
		public FsStorageNodeType Type { get; private set; }
		public decimal StorageId { get; private set; }
		public decimal MapId { get; private set; }

		public FsStorageTreeKey(FsStorageNodeType type, decimal storage_id, decimal map_id)
		{
			Type = type;
			StorageId = storage_id;
			MapId = map_id;
		}
	}

	/// <summary>
	/// A logical storage (service) or one of its mapped physical volumes in the storage tree.
	/// Valid marks the nodes still backed by rows during a refresh.
	/// </summary>
	public class FsStorageTreeNode : TreeNode
	{
		public FsStorageNodeType Type { get; private set; }
		public decimal StorageId { get; private set; }
		public string Service { get; private set; }
		public decimal MapId { get; private set; }
		public decimal PhysicalStorageId { get; set; }
		public decimal Order { get; set; }
		public bool Valid { get; set; }

		public FsStorageTreeNode(FsStorageNodeType type, decimal storage_id, string service, decimal map_id)
		{
			Type = type;
			StorageId = storage_id;
			Service = service;
			MapId = map_id;
			PhysicalStorageId = decimal.MinusOne;
			Valid = true;
		}
	}

	/// <summary>
	/// Logical storages and the physical volumes mapped into them, as a tree. The detected
	/// volumes (their state) are read only where the PBX reports them (desktop and database
	/// modes).
	/// </summary>
	public class FsStorageLogicalTree : DbBasicView
	{
		public int m_PhysicalStorages;
		public int m_DetectedStorages;
		public int m_LogicalStorages;
		public int m_LogicalStorageMaps;

		private TreeView m_Tree;

		public FsStorageLogicalTree()
		{
			m_Tree = new TreeView();
			m_Tree.Dock = DockStyle.Fill;
			m_Tree.HideSelection = false;
			Controls.Add(m_Tree);
		}

		public override void Init()
		{
			m_PhysicalStorages = AddNeededPar("FS_PHYSICAL_STORAGE", "", "Key_Type,Key_Location,Name");
			m_DetectedStorages = AddNeededPar("FS_DETECTED_STORAGE", "", "PhyStorageId,Key_Type,Key_Location,Status");
			m_LogicalStorages = AddNeededPar("FS_LOGICAL_STORAGE", "", "Id,Service", "", "Service");
			m_LogicalStorageMaps = AddNeededPar("FS_LOGICAL_STORAGE_MAP", "", "", "", "Order");
			AddAssign(new FsStorageLogicalTreeAssign(this, m_Tree));
		}
	}
}
