using System;
using System.Data;
using System.Windows.Forms;
using CommonUtils;
using Wrapper;

namespace AdminAPI.CC.Add
{
	/// <summary>Name checks of the add dialogs.</summary>
	public static class CheckName
	{
		/// <summary>
		/// True (and a message) when the table already has a row with this name - among the rows
		/// of the parent when a parent column is given. The loaded table of the accessor is read;
		/// the caller then reopens its dialog.
		/// </summary>
		public static bool Check(DbAccessor accessor, string table, string column, string name,
			string parent_column, string parent_value)
		{
			DbDataTable tbl = accessor.GetTable(table);
			if (tbl == null)
			{
				return false;
			}
			string filter = column + "='" + name.Replace("'", "''") + "'";
			if (!string.IsNullOrEmpty(parent_column) && parent_value != null)
			{
				filter += " AND " + parent_column + "=" + parent_value;
			}
			if (tbl.Select(filter).Length == 0)
			{
				return false;
			}
			MessageBox.Show(National.GetText("COMMON_ADD_TITLE_FAILED"), National.GetText("COMMON_ERROR"),
				MessageBoxButtons.OK, MessageBoxIcon.Error);
			return true;
		}
	}

	/// <summary>
	/// A station handed to the InsertCCUser script: its name and class; an empty name means "no
	/// station" for that slot.
	/// </summary>
	public class CCStation : IDbXmlStruct
	{
		private string m_Name;
		private string m_Class;

		public CCStation(string name)
			: this(name, "NORMAL")
		{
		}

		public CCStation(string name, string station_class)
		{
			m_Name = name;
			m_Class = station_class;
		}

		public object Get(string name)
		{
			switch (name)
			{
				case "Name": return m_Name;
				case "Class": return m_Class;
				case "Empty": return m_Name == "";
			}
			throw new ArgumentException("CCStation has no member " + name);
		}

		public void Set(string name, object value)
		{
			if (name == "Name")
			{
				m_Name = Convert.ToString(value);
			}
			else if (name == "Class")
			{
				m_Class = Convert.ToString(value);
			}
		}

		public bool Has(string name)
		{
			return name == "Name" || name == "Class" || name == "Empty";
		}
	}

	/// <summary>Defaults of a new BRI port: point-to-multipoint, terminal (TE) side.</summary>
	public class InsertPortsAttr
	{
		public bool BriMpt { get; private set; }
		public bool BriNt { get; private set; }

		public InsertPortsAttr()
			: this(Common.StackType.Bri)
		{
		}

		/// <summary>An Nt port is the network side, which serves point-to-multipoint terminals.</summary>
		public InsertPortsAttr(Common.StackType stack)
		{
			BriNt = stack == Common.StackType.Nt;
			BriMpt = true;
		}
	}

	/// <summary>Inserts ports through the InsertPort script and names them after their physical port.</summary>
	public class CCAddDbPort
	{
		public delegate void InsertPortDone(decimal virt_addr);

		private DbAccessor m_Accessor;
		private InsertPortDone m_Done;
		private decimal m_PortId;
		private bool m_Force;
		private WrapperVoidDel m_NameDone;

		public CCAddDbPort(DbAccessor accessor)
		{
			m_Accessor = accessor;
		}

		/// <summary>Inserts a port of the stack into the port type; done gets its VirtAddr.</summary>
		public void InsertPort(string name, string port_type, Common.StackType stack, InsertPortsAttr attr, InsertPortDone done)
		{
			if (attr == null)
			{
				attr = new InsertPortsAttr(stack);
			}
			m_Done = done;
			DbXmlExecutor.Execute("InsertPort", new DbXmlTaskDone(InsertDone),
				name, port_type, stack.ToString(), attr.BriMpt, attr.BriNt);
		}

		private void InsertDone(DbXmlTask task)
		{
			if (task == null || m_Done == null)
			{
				return;
			}
			object virt = task.GetVar("VirtAddr", false);
			if (virt != null)
			{
				m_Done(Convert.ToDecimal(virt));
			}
		}

		/// <summary>
		/// Names the port after the physical port it runs on (REST_PORTS row of the same Id),
		/// when its name is still a generated one or force is set; done is called in any case.
		/// </summary>
		public void NameByPhys(decimal port_id, bool force, WrapperVoidDel done)
		{
			m_PortId = port_id;
			m_Force = force;
			m_NameDone = done;
			m_Accessor.Begin(new WrapperVoidDel(NameReadDone));
			m_Accessor.ReadRows("CCT_PORTS", "Id=" + port_id);
			m_Accessor.ReadRows("REST_PORTS", "Id=" + port_id);
			m_Accessor.End();
		}

		private void NameReadDone()
		{
			DbDataTable ports = m_Accessor.GetTable("CCT_PORTS");
			DbDataTable phys = m_Accessor.GetTable("REST_PORTS");
			DataRow[] port = ports == null ? new DataRow[0] : ports.Select("Id=" + m_PortId);
			DataRow[] phy = phys == null ? new DataRow[0] : phys.Select("Id=" + m_PortId);
			if (port.Length != 0 && phy.Length != 0
				&& (m_Force || (bool)port[0]["Pars_FlagsValues_PORT_GENERATED_NAME"]))
			{
				string name = phy[0]["Name"].ToString();
				if (name != "" && port[0]["Name"].ToString() != name)
				{
					port[0]["Name"] = name;
					port[0]["Pars_FlagsValues_PORT_GENERATED_NAME"] = true;
					port[0].EndEdit();
				}
			}
			if (m_NameDone != null)
			{
				m_NameDone();
			}
		}
	}
}
