/*
 * Builds a two-level WinForms tree, with port types at the top and their ports beneath, from two
 * parameter tables of the view, and publishes the selected node back to the view as provided
 * parameters. SetData rebuilds everything on each call. It keeps the old top nodes, groups the
 * filtered port rows under their type in a dictionary, and lets FillTree add and order them. It
 * then picks a node to select from the SelectPortMode, a one-shot jump string, the one-time
 * PortTreeItemCfg or the previous selection. m_Updating mutes the AfterSelect and AfterExpand
 * handlers while the code changes the tree itself, and m_Undo, driven by the undo events, holds
 * rebuilds off until an undo ends.
 */
namespace AdminAPI.CC.Ports
{
using System;
using System.Data;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

using CommonUtils;
using CommonUtils.Misc;
using Wrapper;

using AdminAPI.CC.Common;

public class AssignPortTree : DbAssignCommon
{
	public ExtendedTreeView	m_TreeView;

	private Dictionary<int, PortTreeItem> m_PortTypes = new Dictionary<int, PortTreeItem>();

	private decimal m_LastVisiblePortId = -1;//pro SelectPortMode.UniqueFirst ukladame ID port type v selection, pri zmene aktualizujeme

	/// <summary>
	/// Handles returned by AddPar in the constructor; GetPar takes them to fetch the port type
	/// table and the port table.
	/// </summary>
	private int	m_PortTypesPar, m_PortsPar;

	private string				m_Filter;
	private bool				m_ShowEmptyTypes;
	private SelectPortMode      m_SelectPort;
	private Common.CCPortColors m_PortColors;
	/// <summary>
	/// One-shot jump target such as "PORT:42" or "PORT_TYPE:7"; SetData reads it once and then sets
	/// it to null.
	/// </summary>
	private object m_JumpPar;

	/// <summary>
	/// While true, AfterSelect and AfterExpand return at once, so nodes the code selects or expands
	/// itself are neither published nor recorded.
	/// </summary>
	private bool				m_Updating;
	private bool				m_Undo;

	/// <summary>
	/// Node to select after a rebuild; it can be a detached PortTreeItem holding only a type and an
	/// id, which SetSelectedNode matches against the real nodes by those two fields.
	/// </summary>
	private PortTreeItem		m_SelectedNode;

	private PortTreeItemCfg		m_Cfg;
	/// <summary>
	/// Set by the first SetData that runs without a jump target, so m_Cfg is applied at most once.
	/// </summary>
	private bool				was_cfg;

	/// <summary>
	/// Optional hook that rewrites m_Filter before use; a null result makes SetData stop through
	/// SetBadReturn.
	/// </summary>
	public PrepareFilter		m_PrepareFilter;

	public AssignPortTree(DbBasicView view,
						  object jump_par,
						  ExtendedTreeView tree,
						  int ports_par,
						  int port_types_par,
						  string filter,
						  bool show_empty_port_types,
						  SelectPortMode select_port,
						  Common.CCPortColors port_colors,
						  PortTreeItemCfg cfg) : base(view)
	{
		m_TreeView = tree;
		m_TreeView.AfterSelect += new TreeViewEventHandler(AfterSelect);
		m_TreeView.AfterExpand += new TreeViewEventHandler(m_Tree_AfterExpand);
		m_Filter = filter;
		m_View = view;			
		// SetData later reads these column names from the rows and casts them to the listed types,
		// for example Id and VirtId as decimal and VirtName as string.
		m_PortTypesPar = AddPar(port_types_par, true, new DbAssignColumn("Id",			typeof(decimal)),
													  new DbAssignColumn("PropertiesId",typeof(decimal)),
													  new DbAssignColumn("Name",		typeof(string)));
		m_PortsPar =	 AddPar(ports_par, true,      new DbAssignColumn("VirtId",		typeof(decimal)),
													  new DbAssignColumn("VirtName",	typeof(string)),
													  new DbAssignColumn("PortTypeId",	typeof(decimal)),
													  new DbAssignColumn("PropertiesId",typeof(decimal)),
													  new DbAssignColumn("Stack",		typeof(object))); //pridani objektu Stack - kvuli barvam

		m_ShowEmptyTypes = show_empty_port_types;
		m_SelectPort = select_port;
		m_PortColors = port_colors;
		m_JumpPar = jump_par;

		m_Updating = false;

        m_SelectedNode = null;
		m_Cfg = cfg;

		m_Undo = false;
	}

	/// <summary>
	/// The event argument is not read, so DbMain_EndUndo can pass null. The paths after
	/// SetTreeBegin go through SetBadReturn or SetGoodReturn, which end the BeginUpdate and leave
	/// the tree disabled or enabled.
	/// </summary>
	public override void SetData(SetDataEvent e)
	{
		// During an undo the tree is left as it is; DbMain_EndUndo calls SetData again once the
		// undo has finished.
		if (m_Undo)
		{
			return;
		}

		SetTreeBegin();

		Dictionary<PortTreeItem, List<PortTreeItem>>	ports_cache = new Dictionary<PortTreeItem, List<PortTreeItem>>();

		bool set_provided = false;
		DataRow[] ports_rows;
		if (m_JumpPar != null)
		{
			PortTreeType type = PortTreeType.None;
			// The kind comes from the prefix and the id from the text after the first colon.
			// "PORT:42" gives a Port with id 42, and "PORT_TYPE:7" a PortType with id 7, since it
			// holds no "PORT:". A tail that is not a number gives id -1, and text with neither
			// prefix selects nothing.
			if (m_JumpPar.ToString().IndexOf("PORT:") > -1)
			{
				type = PortTreeType.Port;
			}
			else if (m_JumpPar.ToString().IndexOf("PORT_TYPE:") > -1)
			{
				type = PortTreeType.PortType;
			}
			int index = m_JumpPar.ToString().IndexOf(":");
			try
			{
				index = Convert.ToInt32(m_JumpPar.ToString().Substring(index + 1, m_JumpPar.ToString().Length - index - 1));
			}
			catch
			{
				index = -1;
			}
			if (type != PortTreeType.None)
			{
				m_SelectedNode = new PortTreeItem(null, m_TreeView, Convert.ToDecimal(index), null, type, Color.Black, null);
				set_provided = true; //aby se nepreselovali parametry pri javascriptovym skoku
			}
			m_JumpPar = null;
		}
		else if (!was_cfg)
		{
			// Consulted only when there is no jump target, and only on the first such call; a cfg
			// type of None leaves the choice to the mode handling below.
			if (m_Cfg.m_Type != PortTreeType.None)
			{
				m_SelectedNode = new PortTreeItem(null, m_TreeView, Convert.ToDecimal(m_Cfg.m_Id), null, m_Cfg.m_Type, Color.Black, null);
				set_provided = true; //aby se nepreselovali parametry pri javascriptovym skoku
			}
			was_cfg = true;
		}

		// zapamatujem si stare port_types
		List<PortTreeItem>	old_port_types = new List<PortTreeItem>();
		// The old top nodes are kept only so that Expand can read their m_Id and m_IsExpanded
		// after the tree has been cleared.
		foreach (PortTreeItem t in m_TreeView.Nodes)
		{
			old_port_types.Add(t);
		}
		// Clearing the selection before Nodes.Clear leaves SelectedNode null, which the
		// UniqueFirst check after SetSelectedNode relies on.
		m_TreeView.SelectedNode = null;
		m_TreeView.Nodes.Clear();

		m_PortTypes = new Dictionary<int, PortTreeItem>();
		// With m_ShowEmptyTypes, every port type row gets a top node even when it has no matching
		// port; otherwise only types owning at least one filtered port are shown.
		if (m_ShowEmptyTypes)
		{
			DataView pt = GetPar(m_PortTypesPar);
			if (pt == null)
			{
				SetBadReturn();
				return;
			}
		
			//prvne presun z tabulky portTypes do slovniku
			foreach (DataRow pt_row in pt.Table.Select(null, "Name"))
			{
				//prvni vyplneni slovniku ports_cache
				//do klice: id a nazev portype
				//do obsahu: kolekci portu, ktera je v nem
					PortTreeItem port_type = new PortTreeItem(pt_row, 
															  m_TreeView,
															  (decimal)pt_row["Id"], 
															  (string)pt_row["Name"], 
															  PortTreeType.PortType,
															  Color.Black, 
															  PortsStackImagesDefs.GetStackImagesDef(StackType.None));
					ports_cache.Add(port_type, new List<PortTreeItem>());
			}
			
			//na tabulky se aplikuje filtr

			DataView ports = GetPar(m_PortsPar);
			if (ports == null)
			{
				SetBadReturn();
				return;
			}

			string filter = m_Filter;
			if (m_PrepareFilter != null)
			{
				filter = m_PrepareFilter(filter);
			}

			if (filter == null)
			{
				SetBadReturn();
				return;
			}
			// The empty test looks at m_Filter, not at the prepared string, so an empty m_Filter
			// takes every port row, sorted by VirtName.
			if (m_Filter == "")
			{
				ports_rows = ports.Table.Select(null, "VirtName");
			}
			else
			{
				ports_rows = ports.Table.Select(m_View.Accessor.FormatParam(filter), "VirtName");
			}
		
			// Each port is compared with every type key, so a port whose PortTypeId is null or
			// matches no type row stays out of the tree.
			foreach (DataRow row in ports_rows)
			{
				//presun z tabulky ports do listu v portTypes
				//protoze tabulke ports parametr m_PortTypeId jsem neprovazal s m_PortType, tak to musim udelat rucne
				foreach (PortTreeItem key in ports_cache.Keys)
				{
					if (!(row["PortTypeId"] is DBNull) && (decimal)key.m_Row["Id"] == (decimal)row["PortTypeId"])
					{
						// The Stack column is unboxed straight to StackType, which sets both the
						// text colour and the icon definition of the port node.
						StackType st = (StackType)row["Stack"];
						Color color = StackTypeDef.GetColor(st);
						PortTreeItem port = new PortTreeItem(row,
															 m_TreeView,
															 (decimal)row["VirtId"], 
															 (string)row["VirtName"], 
															 PortTreeType.Port, 
															 color, 
															 PortsStackImagesDefs.GetStackImagesDef(st));
						ports_cache[key].Add(port);
					}
				}
			}

			FillTree(ports_cache, old_port_types);
		}
		else
		{	
			DataView ports = GetPar(m_PortsPar);
			if (ports == null)
			{
				SetBadReturn();
				return;
			}

			string filter = m_Filter;
			if (m_PrepareFilter != null)
			{
				filter = m_PrepareFilter(filter);
			}

			if (filter == null)
			{
				SetBadReturn();
				return;
			}
			// In this branch the filter always goes through FormatParam, even when it is empty.
			ports_rows = ports.Table.Select(m_View.Accessor.FormatParam(filter), "VirtName");

			// When no port matches, the fill ends with an empty, disabled tree, because the nodes
			// were already cleared above.
			if (ports_rows.Length == 0)
			{
				SetBadReturn();
				return;
			}

			DataView port_types = GetPar(m_PortTypesPar);
			if (port_types == null)
			{
				SetBadReturn();
				return;
			}

			if (m_TreeView.Nodes != null)
			{
				m_TreeView.Nodes.Clear();
			}

			//zkopiruji ty porty, ktere pochazeji z typu portu, ktere porty maji, ale uz je neukladam.
			DataRow[] pt_rows = port_types.Table.Select(null, "Name");                    

			// The inner loop stops at the first port of a type, so each type row is added once and
			// only when it has a port; a second type row with the same Id would make
			// m_PortTypes.Add throw.
			foreach (DataRow pt_row in pt_rows)
			{
				foreach (DataRow port_row in ports_rows)
				{
					if (!(port_row["PortTypeId"] is DBNull) && (decimal)port_row["PortTypeId"] == (decimal)pt_row["Id"])
					{
						PortTreeItem port_type = new PortTreeItem(	pt_row, 
																	m_TreeView, 
																	(decimal)pt_row["Id"], 
																	(string)pt_row["Name"], 
																	PortTreeType.PortType,
																	Color.Black,
																	PortsStackImagesDefs.GetStackImagesDef(StackType.None));
						
						ports_cache.Add(port_type, new List<PortTreeItem>());
						m_PortTypes.Add((int)(decimal)pt_row["Id"], port_type);
						break;
					}
				}
			}

			foreach (DataRow row in ports_rows)
			{
				foreach (PortTreeItem key in ports_cache.Keys)
				{
					// Ports with a null PortTypeId are skipped here as well; they fit under no type.
					if (!(row["PortTypeId"] is DBNull) && (decimal)key.m_Row["Id"] == (decimal)row["PortTypeId"])
					{
						StackType st = (StackType)row["Stack"];
						Color color = StackTypeDef.GetColor(st);
						
						PortTreeItem port = new PortTreeItem(row,
															 m_TreeView,
															 (decimal)row["VirtId"], 
															 (string)row["VirtName"], 
															 PortTreeType.Port, 
															 color, 
															 PortsStackImagesDefs.GetStackImagesDef(st));

						ports_cache[key].Add(port);  
					}
				}
			}
                                   
			FillTree(ports_cache, old_port_types);
		}

		// The tree expands every node while m_Updating is still true, so AfterExpand ignores it;
		// ExpandAll then marks each top node as expanded for the next rebuild.
		m_TreeView.ExpandAll();
		ExpandAll();
		                           
		
		// UniquePort selects the first port of the last type that has ports, because each later
		// type overwrites the choice. With m_Updating still true, UpdateProvided is called
		// directly. An empty tree returns without publishing anything.
		if (m_SelectPort == SelectPortMode.UniquePort)
		{
			if (m_TreeView.Nodes.Count < 1)
			{
				SetGoodReturn();
				return;
			}

			foreach (TreeNode n in m_TreeView.Nodes)
			{
				if (n.Nodes.Count > 0)
				{
					m_TreeView.SelectedNode = n.Nodes[0];
				}
			}                               

			UpdateProvided();                                                                                               
		}
		else
		{
			if (m_SelectPort == SelectPortMode.UniqueFirst)
			{
				if (m_SelectedNode == null)
				{
					SetmSelectedNodeAsFirst();
				} 
				else
				{              
					// An existing target is kept unless Par(PortIdVis) parses to a number other
					// than the last one seen. With m_LastVisiblePortId -1 and a value of 5, the
					// target becomes the node of the first filtered row, and 5 is stored so that a
					// later call reading 5 keeps the selection.
					string valstr = m_View.Accessor.FormatParam("Par(PortIdVis)");
					if (valstr != null) //povedlo se nacist hodnotu
					{
						decimal val = -1;
						if (decimal.TryParse(valstr, out val))//v pripade ze se cast textu podari parsovat udela se i prislusna akce
						{                      
							if (val != m_LastVisiblePortId)
							{
								if (ports_rows != null && ports_rows.Length > 0)
								{
									// ports_rows is ordered by VirtName, so this row can differ
									// from the first port shown, which FillTree orders with
									// SortPortsByPhysName; the node is found by DataRow reference.
									SetmSelectedNodeAsRow(ports_rows[0]);
								}
							}
						}                    
						m_LastVisiblePortId = val;
					}
				}
			}

			// With nothing to select, the view scrolls to the top and the method returns before
			// the final UpdateProvided.
			if (m_SelectedNode == null)
			{
				m_Updating = !set_provided;
				if (m_TreeView.Nodes.Count > 0)
				{
					m_TreeView.TopNode = m_TreeView.Nodes[0];
				}
				SetGoodReturn();
				return;
			}
			else
			{                      
                // In UniqueFirst mode, a target missing from the new tree falls back to the first
                // port; in other modes the tree stays unselected and the final UpdateProvided
                // publishes -1 values.
                SetSelectedNode(set_provided);
				if (m_SelectPort == SelectPortMode.UniqueFirst && m_TreeView.SelectedNode == null)
				{
					SetmSelectedNodeAsFirst(); //pokud se nepodarilo najit port, zkusi se urcit prvni, pak se vola setselectednode, ktya chce najit podle m_selectednode co neplati
					SetSelectedNode(set_provided);
				}
			}
		}

		SetGoodReturn();
		if (m_TreeView.SelectedNode != null) m_TreeView.SelectedNode.EnsureVisible();

		// tohle tu je z duvodu, aby se to udelalo vzdy asi na konec fillu, protoze prvni run je male / prazdne a druhy plnejsi, vhodne z duvodu kliku na taby, aby se aktualizovala alu - feaure 576
		UpdateProvided();
	}

	/// <summary>
	/// Adds each type node in the dictionary's enumeration order with its ports beneath it in
	/// SortPortsByPhysName order, then restores the type's expanded state from the previous tree.
	/// </summary>
	private void FillTree(Dictionary<PortTreeItem, List<PortTreeItem>>	ports_cache,
						  List<PortTreeItem>							old_types)
	{
		foreach (PortTreeItem key in ports_cache.Keys)
		{
			m_TreeView.Nodes.Add(key);

			List<PortTreeItem> sorted_ports = SortPortsByPhysName(ports_cache[key]);

			foreach (PortTreeItem row in sorted_ports)
			{
				key.Nodes.Add(row);
			}
			Expand(key, old_types);
		}
	}

	/// <summary>
	/// Nove razeni - nalezene porty se razi podle fyzickych portu, ktere jsou ve jmene portu
	/// nasledujici porty se serzadi za razene.
	/// </summary>
	private List<PortTreeItem>	SortPortsByPhysName(List<PortTreeItem> ports)
	{
		// A name qualifies when, after splitting on ':' and '.', the last piece without ']' gives
		// the bus, the piece before it the channel, and the last space-separated word of the
		// third-last piece without '[' the export, all above zero. For example, "Port [3.2:5]"
		// splits into "Port [3", "2" and "5]", giving export 3, channel 2 and bus 5.
		List<PortTreeItem>		unsorted_ports	= new List<PortTreeItem>();
		SortedTripletList sorted_ports			= new SortedTripletList();

		for (int i= 0;i <ports.Count; i++)
		{
			// [Dallas 1-Wire]SN1.[sma_44]1:H:c
			string[] splited = (ports[i].m_Row["VirtName"].ToString()).Split(new char[]{':', '.'});
			if (splited != null && splited.Length > 2)
			{
				int export = 0;
				int channel = 0;
				int bus = 0;

				splited[splited.Length - 1] = splited[splited.Length - 1].TrimEnd(new char[]{']'});
				
				// TryParse leaves 0 on failure, and 0 counts as no match, so a zero or unreadable
				// channel, bus or export puts the port in the unsorted tail.
				int.TryParse(splited[splited.Length - 1], out bus);
				int.TryParse(splited[splited.Length - 2], out channel);

				if (channel > 0 && bus > 0)
				{
					string[] splitedexport = splited[splited.Length - 3].Split(new char[]{' '});	
					if (splitedexport.Length > 1)
					{
						splitedexport[splitedexport.Length - 1] = splitedexport[splitedexport.Length - 1].TrimStart(new char[]{'['});
						
						int.TryParse(splitedexport[splitedexport.Length - 1], out export);
					}

					if (export > 0)
					{
						//nasel jsem format v jakem podle ktereho se ma porovnavat
						sorted_ports.Add(export, channel, bus, ports[i]);
						continue;
					}
				}
			}

			//pokud nevyhovuji formatu
			unsorted_ports.Add(ports[i]);
		}

		List<PortTreeItem> result = new List<PortTreeItem>();

		// Qualifying ports come out in the order of SortedTripletList.m_Items, followed by the
		// rest in their incoming VirtName order.
		foreach (SortedTripletList.Item item in sorted_ports.m_Items)
		{
			result.Add((PortTreeItem)(item.m_Object));
		}

		result.AddRange(unsorted_ports);
		return result;
	}

	/// <summary>
	/// Starts a rebuild: painting is suspended, the tree is disabled, and m_Updating mutes the
	/// event handlers until SetBadReturn or SetGoodReturn runs.
	/// </summary>
	private void SetTreeBegin()
	{
		m_TreeView.BeginUpdate();
		m_TreeView.Enabled = false;
		m_Updating = true;
	}

	/// <summary>
	/// Ends a failed rebuild with the tree disabled. Unless the mode is None, it publishes the
	/// selection; after the clear in SetData there is none, so all four provided parameters become
	/// -1.
	/// </summary>
	private void SetBadReturn()
	{
		m_TreeView.EndUpdate();
		m_TreeView.Enabled = false;
		m_Updating = false;
		if (m_SelectPort != SelectPortMode.None)
		{
			UpdateProvided();
		}
	}

	/// <summary>
	/// Ends a rebuild with the tree enabled and m_Updating cleared, so selections made after this
	/// point reach AfterSelect.
	/// </summary>
	private void SetGoodReturn()
	{
		m_TreeView.EndUpdate();
		m_TreeView.Enabled = true;
		m_Updating = false;
	}

	/// <summary>
	/// returns 
	///		true - pokud byl element s ocekavanym typem a id nalezen v elementech v seznamu
	///		false - uzel neexistuje v uzlech
	/// </summary>
	private bool SetSelectedNode(bool set_provided)
	{
		// Requires a non-null m_SelectedNode. Both type and id must match, so a port and a port
		// type that share id 5 are told apart, and top nodes are checked before their children.
		// m_Updating becomes !set_provided before selecting, so AfterSelect publishes only when
		// set_provided is true.
		foreach (PortTreeItem type in m_TreeView.Nodes)
		{
			if (type.m_Type == m_SelectedNode.m_Type &&
				type.m_Id	 == m_SelectedNode.m_Id)
			{
				m_Updating = !set_provided;
				m_TreeView.SelectedNode = type;
				SetGoodReturn();
				m_TreeView.SelectedNode.EnsureVisible();
				return true;
			}

			foreach (PortTreeItem port in type.Nodes)
			{
				if (port.m_Type == m_SelectedNode.m_Type &&
					port.m_Id	 == m_SelectedNode.m_Id)
				{
					m_Updating = !set_provided;
					m_TreeView.SelectedNode = port;
					SetGoodReturn();
					m_TreeView.SelectedNode.EnsureVisible();
					return true;
				}
			}
		}
		return false;
	}

	private void SetmSelectedNodeAsFirst()
	{
		// Every type is visited and each one with ports overwrites the target, so the first port
		// of the last non-empty type wins; with no ports at all, m_SelectedNode is left unchanged.
		foreach (TreeNode n in m_TreeView.Nodes)
		{
			if (n.Nodes.Count > 0)
			{
				m_SelectedNode = n.Nodes[0] as PortTreeItem;
			}
		}                               	
	}

	private void SetmSelectedNodeAsRow(DataRow row)
	{
		// Rows are compared by reference, and the break leaves only the inner loop, so the
		// remaining types are still visited.
		foreach (PortTreeItem n in m_TreeView.Nodes)
		{
			foreach (PortTreeItem c in n.Nodes)
			{
				if (c.m_Row == row)
				{
					m_SelectedNode = c;
					break;
				}
			}
		}                               	
	}

	//tato metoda vyhledava v seznamu starych typu, jestli byl uzel se stejnym id rozbaleny, a pokud ano, rozbali ho
	private void Expand(PortTreeItem key, List<PortTreeItem> old_types)
	{
		// Matches by m_Id alone, which works because old_types holds only top-level port type
		// nodes.
		if (old_types != null)
		{
			foreach (PortTreeItem timestamp in old_types)
			{					
				if (key.m_Id == timestamp.m_Id)
				{
					if (timestamp.m_IsExpanded == true)
					{
						key.Expand();
						key.m_IsExpanded = true;
					}
				}
			}
		}
	}

	private void AfterSelect(object sender, TreeViewEventArgs e)
	{
		// Selections the code makes during a rebuild are skipped here; SetData publishes at the
		// end instead.
		if (m_Updating)
		{
			return;
		}

		UpdateProvided();
	}

	private void UpdateProvided()
	{
		// m_SelectedNode follows the tree, so the next SetData tries to restore this node.
		m_SelectedNode = m_TreeView.SelectedNode as PortTreeItem;

		PortTreeItem node = m_TreeView.SelectedNode as PortTreeItem;

		// With no selection, all four parameters get -1; each Begin/End pair groups one set of
		// four changes.
		if (node == null)
		{
			m_View.ProvidedUpdateBegin();
			m_View.SetProvidedPar("PortTreeType", -1m);
			m_View.SetProvidedPar("PortId",		-1m);
			m_View.SetProvidedPar("PortTypeId",	-1m);
			m_View.SetProvidedPar("PropertiesId",-1m);
			m_View.ProvidedUpdateEnd();
			return;
		}

		switch (node.m_Type)
		{
		// A port publishes its own id and properties with PortTypeId -1, and a port type does the
		// reverse; a node of any other type publishes nothing.
		case PortTreeType.Port:
			m_View.ProvidedUpdateBegin();
			m_View.SetProvidedPar("PortTreeType", node.m_Type);
			m_View.SetProvidedPar("PortId",		node.m_Row["VirtId"]);
			m_View.SetProvidedPar("PortTypeId",	-1m);
			m_View.SetProvidedPar("PropertiesId",node.m_Row["PropertiesId"]);
			m_View.ProvidedUpdateEnd();
			break;
		case PortTreeType.PortType:
			m_View.ProvidedUpdateBegin();
			m_View.SetProvidedPar("PortTreeType", node.m_Type);
			m_View.SetProvidedPar("PortTypeId",	node.m_Row["Id"]);
			m_View.SetProvidedPar("PortId",		-1m);
			m_View.SetProvidedPar("PropertiesId",node.m_Row["PropertiesId"]);
			m_View.ProvidedUpdateEnd();
			break;
		}
	}

	//nastavuje vsechny polozky jako expandovane
	private void ExpandAll()
	{
		foreach (PortTreeItem node in m_TreeView.Nodes)
		{
			node.m_IsExpanded = true;
		}
	}

	private void m_Tree_AfterExpand(object sender, TreeViewEventArgs e)
	{
		if (m_Updating)
		{
			return;
		}

		// Only expansion is hooked, so a collapse by the user leaves m_IsExpanded as it was.
		PortTreeItem node = e.Node as PortTreeItem;
		node.m_IsExpanded = e.Node.IsExpanded;
	}

	/// <summary>
	/// vrati vybrany uzel, pokud neni vybrany uzel vraci null
	/// </summary>
	public PortTreeItem GetSelectedRow()
	{
		if (m_TreeView.SelectedNode == null)
		{
			return null;
		}
		return (PortTreeItem)m_TreeView.SelectedNode;
	}

	public void SelectPortType(DataRow row)
	{
		// Searches only top-level nodes, by the Id of their row. Setting SelectedNode fires
		// AfterSelect, which publishes the type unless a rebuild is running, and no match leaves
		// the selection unchanged.
		foreach (PortTreeItem node in m_TreeView.Nodes)
		{
			if ((decimal)node.m_Row["Id"] == (decimal)row["Id"])
			{
				m_TreeView.SelectedNode = node;
				m_TreeView.SelectedNode.EnsureVisible();
				return;
			}
		}
	}

	#region undo handlers

	public void SetUndoHandler()
	{
		// Pair with RemoveUndoHandler; the removal creates new delegates, which still detach
		// because delegates compare by target and method.
		DbMain.BeginUndo += new WrapperVoidDel(DbMain_BeginUndo);
		DbMain.EndUndo   += new WrapperVoidDel(DbMain_EndUndo);
	}

	private void DbMain_EndUndo()
	{
		// The flag is cleared first so that SetData really rebuilds, and the last EndUpdate
		// balances the BeginUpdate in DbMain_BeginUndo.
		m_Undo = false;
		SetData(null);
		m_TreeView.EndUpdate();
	}

	private void DbMain_BeginUndo()
	{
		m_Undo = true;
		m_TreeView.BeginUpdate();
	}

	public void RemoveUndoHandler()
	{
		DbMain.BeginUndo -= new WrapperVoidDel(DbMain_BeginUndo);
		DbMain.EndUndo   -= new WrapperVoidDel(DbMain_EndUndo);
	}

	#endregion

	#region prepare filter

	/// <summary>
	/// Receives m_Filter and returns the filter to apply; returning null aborts SetData.
	/// </summary>
	public delegate string PrepareFilter(string Filter);

	#endregion
}

}
