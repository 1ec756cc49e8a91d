/*
 * Maps table primary keys between typed values, filter expressions and fixed-size byte keys, picks
 * the column types that a load or an update touches, and drives reads and saves through
 * DbExternal. DbPrimaryKey parses key text into a byte key and a Select filter. DbRequest turns
 * such keys and DbMap column sets into DbCmd objects that DbMain either runs at once or queues on
 * the table, and it counts them until CommandDone brings the count to zero. DbSave walks each
 * changed row of the active or local data set and turns it into a DbSaveItem, all inside one
 * transaction with at most MAX_CMD requests in flight; it advances only when ProcessEvent sees
 * DbExternal.m_Ref match a stored request reference. DbMap keeps its working selection in the
 * m_TmpFlag of the table's types, so a flag pass must be followed by CreateArrays before another
 * map is built on the same table.
 */
using System;
using System.Text;
using System.Data;
using System.Collections.Generic;
using System.IO;
using CommonUtils;

namespace Wrapper
{
	/// <summary>
	/// A parsed key filter: m_Affect says whether it matches all rows, exactly one, or some. m_Bin
	/// is the serialized key, m_Select is a filter expression over the key columns, m_Def is the
	/// normalized key text and m_PartialCount is how many leading key columns were given.
	/// </summary>
	public class DbPrimaryKey
	{
		public EDbPkAffect m_Affect;
		public byte[] m_Bin;
		public int m_PartialCount;
		public String m_Select;
		public String m_Def;
		/// <summary>
		/// Commas and semicolons both separate key values in the definition text.
		/// </summary>
		static char[] m_Sep = new char[] { ',', ';' };

		public DbPrimaryKey(DbDataTable table, String def)
		{
			Create(table, def, true, true);
		}

		public DbPrimaryKey(DbDataTable table, String def, bool bin, bool select)
		{
			Create(table, def, bin, select);
		}

		/// <summary>
		/// Writes the m_PkCount key columns, starting at m_PkStartIndex, into one buffer, passing
		/// -m_PkOffset as the offset argument for each column type.
		/// </summary>
		public static byte[] SerializeKey(DataRow row)
		{
			DbDataTable dt = (DbDataTable)row.Table;
			MemoryStream ms = new MemoryStream(dt.m_PkSize);
			BinaryWriter bw = new BinaryWriter(ms);
			// Setting the length up front makes the result at least m_PkSize bytes, with zeros
			// where the column serializers write less.
			ms.SetLength(dt.m_PkSize);

			for (int q = 0; q < dt.m_PkCount; q++)
				((DbDataColumn)dt.Columns[q + dt.m_PkStartIndex]).m_DbType.Serialize(bw, row, -dt.m_PkOffset, false);
			byte[] ret = ms.ToArray();
			ms.Close();
			ms.Dispose();
			return ret;
		}

		/// <summary>
		/// Reverse of SerializeKey: fills the row's key columns from pk and, for tables with a
		/// time-condition column, takes that value from the four bytes of tc. Returns false when tc
		/// is missing or is not four bytes long, or when any read or assignment throws.
		/// </summary>
		public static bool DeserializeKey(DataRow row, byte[] pk, byte[] tc)
		{
			DbDataTable dt = (DbDataTable)row.Table;
			MemoryStream ms = new MemoryStream(pk);
			BinaryReader br = new BinaryReader(ms);
			bool ret = true;

			try
			{
				for (int q = 0; q < dt.m_PkCount; q++)
					((DbDataColumn)dt.Columns[q + dt.m_PkStartIndex]).m_DbType.Deserialize(br, row, -dt.m_PkOffset, false);
				if (dt.m_TcIndex >= 0)
				{
					if (tc == null || tc.Length != 4)
						return false;
					// The four bytes form a little-endian unsigned value: tc = {1, 2, 0, 0} gives
					// 1 + 2*256 = 513.
					uint a, b, c, d;
					a = (uint)tc[0];
					b = (uint)tc[1];
					c = (uint)tc[2];
					d = (uint)tc[3];
					row[dt.m_TcIndex] = (a + (b << 8) + (c << 16) + (d << 24));
					// When the table also keeps an original time-condition column, that column
					// receives the same value, so FindRow, which prefers it, sees it too.
					if (dt.m_TcOrigIndex >= 0)
						row[dt.m_TcOrigIndex] = row[dt.m_TcIndex]; 
				}
			}
			catch
			{ ret = false; }
			ms.Close();
			ms.Dispose();
			return ret;
		}

		public static DataRow FindRow(DataRow row, bool want_deleted)
		{
			return FindRow((DbDataTable)row.Table, row, want_deleted);
		}

		/// <summary>
		/// Linear search of table for a row whose key columns, and time condition if the table has
		/// one, equal those of row. Column indices are used unchanged in both tables, so their key
		/// columns must sit at the same positions. Deleted rows are skipped unless want_deleted is
		/// set. With want_deleted, an Added match is only kept as a fallback and returned when no
		/// other match exists; the last such match found wins.
		/// </summary>
		public static DataRow FindRow(DbDataTable table, DataRow row, bool want_deleted)
		{
			DataRow deleted = null;
			int src_tc = -1;
			int dst_tc = -1;

			// The original time-condition column is preferred on both sides. A source table
			// lacking any time-condition column cannot be matched against a target that has one,
			// so that case throws.
			if (table.m_TcOrigIndex != -1)
				dst_tc = table.m_TcOrigIndex;
			else
				dst_tc = table.m_TcIndex;

			if (dst_tc != -1)
			{
				DbDataTable src_tab = (DbDataTable)row.Table;
				if (src_tab.m_TcOrigIndex != -1)
					src_tc = src_tab.m_TcOrigIndex;
				else
				if (src_tab.m_TcIndex != -1)
					src_tc = src_tab.m_TcIndex;
				else
					throw new SystemException("Invalid time condition definition!");
			}

			foreach (DataRow cur in table.Rows)
			{
				if (!want_deleted && cur.RowState == DataRowState.Deleted)
					continue;
				int q;
				int num = table.m_PkStartIndex + table.m_PkCount;
				for (q = table.m_PkStartIndex; q < num; q++)
				{
					// Modified and deleted rows are compared on their Original values: a deleted
					// row has no current version to read, and a modified row may have changed its
					// key since it was loaded.
					if (cur.RowState == DataRowState.Modified || cur.RowState == DataRowState.Deleted)
					{
						if (row[q].Equals(cur[q, DataRowVersion.Original]))
							continue;
						else
							break;
					}
					if (row[q].Equals(cur[q]))
						continue;
					else
						break;
				}

				// q reaches num only when every key column matched; with m_PkCount zero, every row
				// matches.
				if (q == num)
				{
					if (dst_tc != -1)
					{
						bool timecond_equal;
						if (cur.RowState == DataRowState.Modified || cur.RowState == DataRowState.Deleted)
							timecond_equal = (row[src_tc].Equals(cur[dst_tc, DataRowVersion.Original]));
						else
							timecond_equal = (row[src_tc].Equals(cur[dst_tc]));

						if (timecond_equal)
						{
							if (cur.RowState == DataRowState.Added && want_deleted)
							{
								deleted = cur;
								continue;
							}
							return cur;
						}
						else
							continue;
					}
					
					if (cur.RowState == DataRowState.Added && want_deleted)
						deleted = cur;
					else
						return cur;
				}
			}
			return deleted;
		}

		/// <summary>
		/// Copies the ver version of the key columns from src into dst at the same indices. When
		/// dst has an original time-condition column, both time-condition columns are copied too;
		/// src must then have both, since its indices are read without a check.
		/// </summary>
		public static void CopyPk(DataRow dst, DataRow src, DataRowVersion ver)
		{
			DbDataTable dst_tab = (DbDataTable)dst.Table;
			int end = dst_tab.m_PkStartIndex + dst_tab.m_PkCount;
			for (int q = dst_tab.m_PkStartIndex; q < end; q++)
				dst[q] = src[q, ver];
			if (dst_tab.m_TcOrigIndex != -1)
			{
				DbDataTable src_tab = (DbDataTable)src.Table;
				dst[dst_tab.m_TcOrigIndex] = src[src_tab.m_TcOrigIndex, ver];
				dst[dst_tab.m_TcIndex] = src[src_tab.m_TcIndex, ver];
			}
		}

		/// <summary>
		/// Fills this key from text such as "5; 7": values are split on ',' or ';', trimmed, and
		/// only the first m_PkCount are used. An empty text returns early with All; a value the
		/// column type fails to parse also gives All and clears the other results. For a two-column
		/// key with no time-condition column, "5; 7" gives m_Def "5,7", m_PartialCount 2 and One,
		/// while "5" gives Some with m_PartialCount 1. A time-condition column turns even a full
		/// key into Some.
		/// </summary>
		public void Create(DbDataTable table, String def, bool bin, bool select)
		{
			if (def.Length == 0)
			{
				m_Affect = EDbPkAffect.All;
				return;
			}
			int q = 0;
			StringBuilder def_sb = null;
			MemoryStream ms = null;
			BinaryWriter bw = null;
			bool error = false;
			bool first = false;
			// A scratch row receives each parsed value, so the column type can serialize it and
			// the filter can quote it.
			DataRow row = table.NewRow();

			if (bin)
			{
				// The stream wraps a fixed array of m_PkSize bytes, so writing past the table's
				// key size throws rather than growing the buffer.
				m_Bin = new byte[table.m_PkSize];
				ms = new MemoryStream(m_Bin);
				bw = new BinaryWriter(ms);
			}
			def_sb = new StringBuilder();

			String[] parts = def.Split(m_Sep);
			for (q = 0; q < table.m_PkCount && q < parts.Length; q++)
			{
				parts[q] = parts[q].Trim();
				if (def_sb.Length > 0)
					def_sb.Append(',');
				def_sb.Append(parts[q]);
			}
			m_Def = def_sb.ToString();
			// The builder is reused for the filter once the normalized definition has been taken
			// from it.
			def_sb.Length = 0;

			for (q = 0; q < table.m_PkCount && q < parts.Length; q++)
			{
				DbBasicType t = ((DbDataColumn)table.Columns[q + table.m_PkStartIndex]).m_DbType;
				if (!t.Parse(row, parts[q]))
				{
					error = true;
					break;
				}
				if (select)
				{
					// Produces Name1=v1 AND Name2=v2, with each value formatted by
					// DbBasicType.AppendSelect from the parsed row.
					if (first)
						def_sb.Append(" AND ");
					else
						first = true;

					def_sb.Append(t.m_DbColumn.Name);
					def_sb.Append("=");
					DbBasicType.AppendSelect(def_sb, row[t.m_StartIndex]);
				}

				if (bin)
					t.Serialize(bw, row, -table.m_PkOffset, false);
			}

			if (bin)
				ms.Dispose();

			if (error)
			{
				m_Affect = EDbPkAffect.All;
				m_Bin = null;
				m_PartialCount = 0;
				m_Select = null;
				return;
			}
			// q counts the values actually parsed, which is below m_PkCount when fewer values were
			// given.
			if (q == table.m_PkCount && table.m_TcIndex == -1)
				m_Affect = EDbPkAffect.One;
			else
				m_Affect = EDbPkAffect.Some;
			m_PartialCount = q;
			if (select)
				m_Select = def_sb.ToString();
		}
	};

	/// <summary>
	/// Selects a subset of a table's column types: m_Ids holds their positions in table.m_Types and
	/// m_Orders holds the matching DbColumn.Order values, in table order. m_NeedLoad tells whether
	/// anything has to be read or written.
	/// </summary>
	public class DbMap
	{
		public int[] m_Orders;
		public int[] m_Ids;
		public bool m_NeedLoad;
		static char[] m_Sep = new char[] { ',', ';' };

		/// <summary>
		/// Map for loading named columns: key and time-condition types are always included, and
		/// names not found or without a type are ignored. In a Partial table, columns already
		/// present are not requested again, and if nothing new is needed the constructor returns
		/// with m_NeedLoad false and no arrays. Any other state always needs a load, even when no
		/// names are given, and builds the arrays.
		/// </summary>
		public DbMap(DbDataTable table, String def)
		{
			m_NeedLoad = false;
			foreach (DbBasicType t in table.m_Types)
			{
				DbColumn col = t.m_DbColumn;
				t.m_TmpFlag = col.PrimaryKey || col.TimeCond;
			}

			if (def != null && def.Length > 0)
			{
				foreach (String s in def.Split(m_Sep))
				{
					int index = table.Columns.IndexOf(s);
					if (index < 0)
						continue;
					DbDataColumn col = (DbDataColumn)table.Columns[index];
					if (col.m_DbType == null)
						continue;
					if (table.m_LoadState == EDbLoadState.Partial && col.m_DbType.m_Present)
						continue;
					col.m_DbType.m_TmpFlag = true;
					m_NeedLoad = true;
				}
			}
			if (table.m_LoadState == EDbLoadState.Partial && !m_NeedLoad)
				return;
			m_NeedLoad = true;
			CreateArrays(table);
		}

		/// <summary>
		/// Map of the non-key types a row carries. With orig, these are the types whose current
		/// values differ in any column from the Original version; without it, the types holding any
		/// value other than DBNull. Types with a negative m_StartIndex have no row columns and are
		/// left out; m_NeedLoad is true when at least one type was picked.
		/// </summary>
		public DbMap(DataRow row, bool orig)
		{
			if (orig && row.RowState != DataRowState.Modified)
				throw new Exception("When creating map from DataRow, it's state has to be set to Modified.");
			m_NeedLoad = false;
			
			DbDataTable table = (DbDataTable)row.Table;
			foreach (DbBasicType t in table.m_Types)
			{
				t.m_TmpFlag = false;
				DbColumn col = t.m_DbColumn;
                if (!col.PrimaryKey && t.m_StartIndex >= 0)
                {
					if (orig)
					{
						for (int q = t.m_StartIndex; q < t.m_EndIndex; q++)
							if (row[q, DataRowVersion.Original].Equals(row[q]))
                                continue;
							else
							{
								t.m_TmpFlag = true;
								m_NeedLoad = true;
								break;
							}
					}
					else
					{
						for (int q = t.m_StartIndex; q < t.m_EndIndex; q++)
							if (row[q].GetType() == typeof(System.DBNull))
                                continue;
							else
							{
								t.m_TmpFlag = true;
								m_NeedLoad = true;
								break;
							}
					}
				}
			}
			CreateArrays(table);
		}

		/// <summary>
		/// Map of the non-key types on which two rows of the same table differ in at least one of
		/// their columns from m_StartIndex up to m_EndIndex.
		/// </summary>
		public DbMap(DataRow old_row, DataRow new_row)
		{
			if (old_row.Table != new_row.Table)
				throw new Exception("When creating map from 2 DataRows, it has to have the same table.");
			m_NeedLoad = false;

			DbDataTable table = (DbDataTable)old_row.Table;
			foreach (DbBasicType t in table.m_Types)
			{
				t.m_TmpFlag = false;
				DbColumn col = t.m_DbColumn;
                if (!col.PrimaryKey)
                {
					for (int q = t.m_StartIndex; q < t.m_EndIndex; q++)
						if (old_row[q].Equals(new_row[q]))
                            continue;
						else
						{
							t.m_TmpFlag = true;
							m_NeedLoad = true;
							break;
						}
				}
			}
			CreateArrays(table);
		}

		/// <summary>
		/// Recomputes the map against the table's current load state. Ids out of range are ignored.
		/// Ids still missing, and any id in a non-Partial table, stay requested. Ids of non-key
		/// columns already present in a Partial table are dropped, and only such a drop rebuilds
		/// the arrays. A Partial table with nothing left to load returns with m_NeedLoad false.
		/// </summary>
		public void UpdateArrays(DbDataTable table)
		{
			bool skip = false;
			m_NeedLoad = false;

			foreach (DbBasicType t in table.m_Types)
			{
				DbColumn col = t.m_DbColumn;
				t.m_TmpFlag = col.PrimaryKey || col.TimeCond;
			}

			foreach (int k in m_Ids)
			{
				if (k < 0 || k >= table.m_Types.Count)
					continue;
				DbBasicType t = table.m_Types[k];
				if (table.m_LoadState != EDbLoadState.Partial || !t.m_Present)
				{
					t.m_TmpFlag = true;
					m_NeedLoad = true;
					continue;
				}
				DbColumn col = t.m_DbColumn;
				if (col.PrimaryKey || col.TimeCond)
					continue;
				skip = true;
			}
			if (table.m_LoadState == EDbLoadState.Partial && !m_NeedLoad)
				return;
			m_NeedLoad = true;
			if (skip)
				CreateArrays(table);
		}

		/// <summary>
		/// Two passes over m_Types: the first counts flagged types to size the arrays, the second
		/// fills them. Flags [true, false, true] give m_Ids {0, 2} and the two matching Order
		/// values.
		/// </summary>
		void CreateArrays(DbDataTable table)
		{
			int count = 0;
			int index = 0;

			foreach (DbBasicType t in table.m_Types)
				if (t.m_TmpFlag)
					count++;
			m_Orders = new int[count];
			m_Ids = new int[count];
			count = 0;
			index = 0;

			foreach (DbBasicType t in table.m_Types)
			{
				if (t.m_TmpFlag)
				{
					m_Ids[count] = index;
					m_Orders[count] = t.m_DbColumn.Order;
					count++;
				}
				index++;
			}
		}

		/// <summary>
		/// Marks each type in the map as present and, once all of the table's types are present,
		/// promotes the table to EDbLoadState.All.
		/// </summary>
		public void UpdatePresent(DbDataTable table)
		{
			foreach (int i in m_Ids)
			{
				if (i >= 0 && i < table.Columns.Count)
					table.m_Types[i].m_Present = true;
			}

			bool all = true;
			foreach (DbBasicType t in table.m_Types)
			{
				if (!t.m_Present)
				{
					all = false;
					break;
				}
			}
			if (all)
				table.m_LoadState = EDbLoadState.All;
		}
	}

	/// <summary>
	/// A link from a table to Table, the referenced table. Each DbRelSelect pairs a referenced
	/// column (RefIndex) with either a column of the owning table (Index) or a literal Value when
	/// Index is -1. Each DbRelSet gives a value for a referenced column.
	/// </summary>
	public class DbDataRelation
	{
		public DbDataTable Table;
		public List<DbRelSelect> Select;
		public List<DbRelSet> Set;

		public DbDataRelation()
		{
			Select = new List<DbRelSelect>();
		}

		/// <summary>
		/// Adds a value for a column of the referenced table; an unknown column name is ignored.
		/// </summary>
		public void SetVal(String col, String val)
		{
			int i = Table.Columns.IndexOf(col);
			if (i < 0)
				return;
			DbRelSet s = new DbRelSet();
			s.Index = i;
			s.Value = val;
			if (Set == null)
				Set = new List<DbRelSet>();
			Set.Add(s);
		}

		/// <summary>
		/// Finds the relation held by table that points at ref_table through exactly one condition
		/// linking col to ref_col; returns null when table, col or such a relation is missing.
		/// </summary>
		public static DbDataRelation FindRel(DbDataSet data_set, String table, String ref_table, String col, String ref_col)
		{
			DbDataTable dt = data_set.FindTable(table);
			if (dt == null)
				return null;
			int i = dt.Columns.IndexOf(col);
			if (i < 0)
				return null;
			foreach (DbDataRelation rel in dt.m_Relations)
			{
				if (rel.Table.TableName != ref_table)
					continue;
				if (rel.Select.Count != 1)
					continue;
				if (rel.Select[0].Index != i)
					continue;
				if (rel.Table.Columns.IndexOf(ref_col) != rel.Select[0].RefIndex)
					continue;
				return rel;
			}
			return null;
		}
		
		/// <summary>
		/// Builds a relation from text and adds it to table's relations. select holds triples of
		/// the form kind:name=ref_col separated by ';': kind "c" takes name as a column of table
		/// and "v" takes it as a literal, so "c:Id=ParentId;v:1=Kind" yields two conditions. set
		/// holds pairs of the form ref_col=value. Any of ':', '=' and ';' splits the text, so only
		/// the count and order of the parts matter.
		/// </summary>
		public static void New(DbDataSet data_set, String table, String tab_ref, String select, String set)
		{
			DbDataTable dt = data_set.FindTable(table);
			DbDataTable dt_ref = data_set.FindTable(tab_ref);
			if (dt == null || dt_ref == null)
				return;

			DbDataRelation r = new DbDataRelation();
			r.Table = dt_ref;
			String[] parts;
			char[] sep_delim = new char[] { ':', '=', ';' };

			parts = select.Split(sep_delim);
			// An unknown table or column abandons the relation without error, while a wrong part
			// count or kind throws; an empty select splits into one empty part and so throws.
			if (parts.Length % 3 != 0)
				throw new Exception("Bad relation format");

			for (int q = 0; q < parts.Length; q += 3)
			{
				bool is_val;
				if (parts[q] == "c")
					is_val = false;
				else
					if (parts[q] == "v")
					is_val = true;
				else
					throw new Exception("Bad relation format");
				int ind = dt_ref.Columns.IndexOf(parts[q + 2]);
				if (ind < 0)
					return;
				DbRelSelect s = new DbRelSelect();
				s.RefIndex = ind;
				if (is_val)
				{
					s.Index = -1;
					s.Value = parts[q + 1];
				}
				else
				{
					s.Index = dt.Columns.IndexOf(parts[q + 1]);
					if (s.Index < 0)
						return;
				}
				r.Select.Add(s);
			}

			// An empty set leaves Set null.
			if (set.Length > 0)
			{
				r.Set = new List<DbRelSet>();
				parts = set.Split(sep_delim);
				if (parts.Length % 2 != 0)
					throw new Exception("Bad relation format");

				for (int q = 0; q < parts.Length; q += 2)
				{
					int ind = dt_ref.Columns.IndexOf(parts[q]);
					if (ind < 0)
						return;
					DbRelSet s = new DbRelSet();
					s.Index = ind;
					s.Value = parts[q + 1];
					r.Set.Add(s);
				}
			}
			dt.m_Relations.Add(r);
		}
	}

	/// <summary>
	/// One unit of work for a request: it carries the key for ReadRows, the column map for
	/// ReadColumns or the row count for ReadPk, as DbRequest fills them in.
	/// </summary>
	public class DbCmd
	{
		public DbCmdType m_Type;
		public DbPrimaryKey m_Pk;
		public DbRequest m_Request;
		public DbMap m_Map;
		public List<byte[]> m_NotifyList;
		public int m_PkCount;

		public DbCmd(DbRequest req, DbCmdType type)
		{
			m_Request = req;
			m_Type = type;
		}
	}

	public class DbCon
	{
		public int m_ActWrapRef;
		public DbConState m_State;
		public DbCmd m_Cmd;
	}

	/// <summary>
	/// Tracks a batch of read commands: m_CmdCount counts the commands dispatched, and Done fires
	/// when CommandDone brings that count to zero.
	/// </summary>
	public class DbRequest
	{
		int m_CmdCount;
		public DateTime m_StartTime;
		public byte[] m_Pk;
		public int m_PkCount;

		/// <summary>
		/// Also true for a request that never counted a command.
		/// </summary>
		public bool Finished { get { return m_CmdCount <= 0; } }
		public String m_Error;

		public DbRequest()
		{
			m_CmdCount = 0;
			m_StartTime = DateTime.Now;
		}

		/// <summary>
		/// Only the first non-null error is kept. Done receives the elapsed time in DateTime ticks
		/// of 100 nanoseconds, and it runs whenever a decrement leaves the count at or below zero.
		/// </summary>
		public void CommandDone(String error)
		{
			m_CmdCount--;
			if (m_Error == null)
				m_Error = error;
			if (m_CmdCount <= 0)
				Done(DateTime.Now.Ticks - m_StartTime.Ticks);
		}

		/// <summary>
		/// Does nothing here; derived requests can override it to react to completion.
		/// </summary>
		public virtual void Done(long time)
		{ }

		/// <summary>
		/// Queues a read of the rows matching keys, unless the table is already fully loaded or
		/// External. Keys that parse to All always produce a command; a specific key is skipped
		/// when the cached rows already answer it, by the rules below.
		/// </summary>
		public void ReadRows(String table_name, String keys)
		{
			DbDataTable tab = DbMain.GetTable(table_name);
			if (tab == null)
				return;
			if (tab.m_LoadState == EDbLoadState.All || tab.m_LoadState == EDbLoadState.External)
				return;
			DbPrimaryKey key = new DbPrimaryKey(tab, keys);
			if (key.m_Affect != EDbPkAffect.All)
			{
				switch (tab.m_LoadState)
				{
				// In a Partial table, the read goes ahead only if some matching row has __pp equal
				// to 1.
				case EDbLoadState.Partial:
					if (tab.Select(key.m_Select + " AND __pp=1",
						"", DataViewRowState.Added | DataViewRowState.Deleted |
						DataViewRowState.ModifiedCurrent | DataViewRowState.Unchanged).Length == 0)
					{
						return ;
					}
					break;

				// In a Some table, the read is skipped when the first matching row's original __pp
				// is at most the number of key values given, or when this exact key text is
				// recorded in m_EmptyKeys. A first match without an Original version, such as an
				// Added row, does not count.
				case EDbLoadState.Some:
					DataRow[] finds = tab.Select(key.m_Select, "",
						DataViewRowState.Added | DataViewRowState.Deleted |
						DataViewRowState.ModifiedCurrent | DataViewRowState.Unchanged);
					if (finds.Length > 0 && finds[0].HasVersion(DataRowVersion.Original) &&
						(byte)finds[0]["__pp", DataRowVersion.Original] <= key.m_PartialCount)
					{ return; }
					if (tab.m_EmptyKeys.ContainsKey(key.m_Def))
						return;
					break;
				}
			}

			DbCmd cmd = new DbCmd(this, DbCmdType.ReadRows);
			cmd.m_Pk = key;
			// With no active connection the command runs at once, and it is counted only if
			// ProcessCommand leaves the table with a connection. With a connection in use, the
			// command is queued in m_Cmds and counted.
			if (tab.m_Con == null)
			{
				DbMain.ProcessCommand(tab, cmd);
				if (tab.m_Con != null)
					m_CmdCount++;
				else
					return;
			}
			else
			{
				tab.m_Cmds.Add(cmd);
				m_CmdCount++;
			}
		}

		/// <summary>
		/// Same dispatch as ReadRows, for the columns named in columns; nothing is sent when the
		/// map needs no load.
		/// </summary>
		public void ReadColumns(String table_name, String columns)
		{
			DbDataTable tab = DbMain.GetTable(table_name);
			if (tab == null)
				return;
			if (tab.m_LoadState == EDbLoadState.All || tab.m_LoadState == EDbLoadState.External)
				return;
			DbMap m = new DbMap(tab, columns);
			if (!m.m_NeedLoad)
				return;
			DbCmd cmd = new DbCmd(this, DbCmdType.ReadColumns);
			cmd.m_Map = m;
			if (tab.m_Con == null)
			{
				DbMain.ProcessCommand(tab, cmd);
				if (tab.m_Con != null)
					m_CmdCount++;
				else
					return;
			}
			else
			{
				tab.m_Cmds.Add(cmd);
				m_CmdCount++;
			}
		}

		/// <summary>
		/// Unlike the other reads, the command is counted before it is dispatched, whatever
		/// ProcessCommand does with the connection.
		/// </summary>
		public void ReadPk(DbDataTable table, int count)
		{
			DbCmd cmd = new DbCmd(this, DbCmdType.ReadPk);
			cmd.m_PkCount = count;
			m_CmdCount++;
			if (table.m_Con == null)
				DbMain.ProcessCommand(table, cmd);
			else
				table.m_Cmds.Add(cmd);
		}
	}

	/// <summary>
	/// One save request built from a changed row. It holds the action, the serialized key and
	/// record, the column orders of an update, the table id, the original time condition (-1 when
	/// none), and whether the row's time condition must be copied to its original column after the
	/// save.
	/// </summary>
	public class DbSaveItem
	{
		public DbSaveAction m_Action;
		public byte[] m_Key;
		public byte[] m_Rec;
		public int[] m_Orders;
		public int m_TableId;
		public int m_Timecond;
		public bool m_SetTc;
		public bool m_LocalDb;

		/// <summary>
		/// Returns null for rows that need no request, including modified rows whose changed types
		/// serialize to nothing.
		/// </summary>
		public static DbSaveItem Create(DataRow row)
		{
			if (row.RowState == DataRowState.Unchanged || row.RowState == DataRowState.Unchanged)
				return null;
			DbSaveItem item = new DbSaveItem();
			DbDataTable dt = (DbDataTable)row.Table;
			item.m_SetTc = false;
			item.m_TableId = dt.m_DbTable.Id;
			item.m_Timecond = -1;
			item.m_LocalDb = dt.m_LocalDb;

			switch (row.RowState)
			{
			// m_SetTc is set when the new time condition differs from the original one, so DbSave
			// copies it across once the transaction has ended without error.
			case DataRowState.Added:
				item.m_Action = DbSaveAction.Insert;
				item.m_Rec = DbMain.Serialize(row, null);
				if (dt.m_TcIndex != -1 && !row[dt.m_TcIndex].Equals(row[dt.m_TcOrigIndex]))
					item.m_SetTc = true;
				break;

			// A deleted row's current values cannot be read, so the row is restored with
			// RejectChanges to serialize its original key and time condition, then deleted again.
			// DbMain.m_ChangesLocked stays true throughout.
			case DataRowState.Deleted:
				DbMain.m_ChangesLocked = true;
				item.m_Action = DbSaveAction.Delete;
				row.RejectChanges();
				item.m_Key = DbPrimaryKey.SerializeKey(row);
				if (dt.m_TcOrigIndex != -1)
					item.m_Timecond = (int)(decimal)row[dt.m_TcOrigIndex];
				row.Delete();
				DbMain.m_ChangesLocked = false;
				break;

			// Updates carry the key and only the types whose values differ from the Original
			// version, together with their column orders; the time condition sent is the original
			// one.
			case DataRowState.Modified:
				item.m_Action = DbSaveAction.Update;
				item.m_Key = DbPrimaryKey.SerializeKey(row);
				DbMap map = new DbMap(row, true);
				item.m_Rec = DbMain.Serialize(row, map.m_Ids);
				if (item.m_Rec == null || item.m_Rec.Length == 0)
					return null;
				if (dt.m_TcOrigIndex != -1)
					item.m_Timecond = (int)(decimal)row[dt.m_TcOrigIndex];
				item.m_Orders = map.m_Orders;
				if (dt.m_TcIndex != -1 && !row[dt.m_TcIndex].Equals(row[dt.m_TcOrigIndex]))
					item.m_SetTc = true;
				break;
			}

			return item;
		}

		/// <summary>
		/// Starts the request inside transaction tran and returns its reference, which DbSave later
		/// matches against DbExternal.m_Ref; an unknown action returns 0.
		/// </summary>
		public int SendReq(int tran)
		{
			switch (m_Action)
			{
			case DbSaveAction.Insert:
				return DbExternal.Insert(m_LocalDb, -1, tran, m_TableId, m_Rec);

			case DbSaveAction.Delete:
				return DbExternal.Delete(m_LocalDb, -1, tran, m_TableId, m_Timecond, m_Key);

			case DbSaveAction.Update:
				return DbExternal.Update(m_LocalDb, -1, tran, m_TableId, m_Timecond, m_Key, m_Orders, m_Rec);
			}
			return 0;
		}
	}

	/// <summary>
	/// State machine that writes all pending changes of one data set in a single transaction. The
	/// constructor starts the transaction and each DbExternal completion is fed to ProcessEvent,
	/// which moves through BeginTran, sending with up to MAX_CMD outstanding requests, WaitCommands
	/// and EndTran; Finish ends with m_Done. m_Refs holds the references of the outstanding
	/// requests, with -1 marking a free slot.
	/// </summary>
	public class DbSave
	{
		public int m_ActTab;
		public int m_ActRow;
		public int[] m_Refs;
		public DbSaveState m_State;
		public String m_Error;
		public const int MAX_CMD = 10;
		public int m_Tran;
		public bool Finished { get { return (m_State == DbSaveState.Finished); } }
		public List<DataRow> m_SetTc;
		public WrapperVoidDel m_Done;
		public bool m_LocalDb;
		WrapperIntDel m_SetProgressBarValue;
		WrapperIntDel m_SetProgressBarMaximum;
		WrapperRetIntDel m_GetProgressBarValue;
		WrapperRetIntDel m_GetProgressBarMaximum;
		WrapperVoidDel m_IncProgressBarValue;

		/// <summary>
		/// All progress callbacks must be non-null, while done may be null. When the chosen data
		/// set is missing or has no changes, the save is finished at once without calling done.
		/// </summary>
		public DbSave(bool local_db, WrapperVoidDel done, WrapperIntDel setProgressBarValue, WrapperIntDel setProgressBarMaximum, WrapperRetIntDel getProgressBarValue, WrapperRetIntDel getProgressBarMaximum, WrapperVoidDel incProgressBarValue)
		{
			Utils.CheckNullParameters(new Utils.ParamDef("setProgressBarValue", setProgressBarValue));
			Utils.CheckNullParameters(new Utils.ParamDef("setProgressBarMaximum", setProgressBarMaximum));
			Utils.CheckNullParameters(new Utils.ParamDef("getProgressBarValue", getProgressBarValue));
			Utils.CheckNullParameters(new Utils.ParamDef("getProgressBarMaximum", getProgressBarMaximum));
			Utils.CheckNullParameters(new Utils.ParamDef("incProgressBarValue", incProgressBarValue));

			m_IncProgressBarValue = incProgressBarValue;
			m_GetProgressBarValue = getProgressBarValue;
			m_GetProgressBarMaximum = getProgressBarMaximum;
			m_SetProgressBarMaximum = setProgressBarMaximum;
			m_SetProgressBarValue = setProgressBarValue;
			m_SetProgressBarValue(0);
			m_Done = done;
			m_LocalDb = local_db;
			if (local_db)
			{ if (DbMain.m_LocalDb == null || !DbMain.m_LocalDb.HasChanges()) {m_State = DbSaveState.Finished; return;} }
			else
			{ if (DbMain.m_ActDb == null || !DbMain.m_ActDb.HasChanges()) {m_State = DbSaveState.Finished; return;} }

			m_Tran = -1;
			m_SetTc = new List<DataRow>();
			// Slot 0 first holds the BeginTran reference; the slots are cleared once the
			// transaction starts.
			m_Refs = new int[MAX_CMD];
			m_Refs[0] = DbExternal.BeginTran(local_db, -1);
			m_State = DbSaveState.BeginTran;
		}

		/// <summary>
		/// Ends any still-open transaction with its last argument true, discarding the returned
		/// reference, then reports completion.
		/// </summary>
		public void Finish()
		{
			if (m_Tran != -1)
			{
				DbExternal.EndTran(m_LocalDb, -1, m_Tran, true);
				m_Tran = -1;
			}
			m_State = DbSaveState.Finished;
			if (m_Done != null)
				m_Done();
		}

		/// <summary>
		/// Sends the next changed row's request into slot index, resuming from the
		/// m_ActTab/m_ActRow cursor and passing over rows that yield no item. When the cursor runs
		/// past the last table, it switches to WaitCommands and returns false, leaving the slot as
		/// it was.
		/// </summary>
		public bool SendCommand(int index)
		{
			DbDataSet set = DbMain.GetDataSet(m_LocalDb);
			while (m_ActTab < set.Tables.Count)
			{
				DbDataTable table = (DbDataTable)set.Tables[m_ActTab];
				while (m_ActRow < table.Rows.Count)
				{
					DataRow row = table.Rows[m_ActRow++];
					DbSaveItem item = DbSaveItem.Create(row);
					if (item == null)
						continue;
					if (item.m_SetTc)
						m_SetTc.Add(row);
					m_Refs[index] = item.SendReq(m_Tran);
					return true;
				}
				m_ActRow = 0;
				m_ActTab++;
			}
			m_State = DbSaveState.WaitCommands;
			return false;
		}

		public void ProcessEvent()
		{
			switch (m_State)
			{
			// Only the BeginTran reply advances this state; other events are ignored here.
			case DbSaveState.BeginTran:
				if (DbExternal.m_Ref == m_Refs[0])
				{
					if (DbExternal.m_Error != null)
					{
						m_Error = "BeginTran failed: " + DbExternal.m_Error;
						Finish();
						return;
					}
					m_Tran = DbExternal.m_Tran;
					// The progress maximum counts every row that is not Unchanged. This may exceed
					// the number of requests sent, since modified rows with nothing to write are
					// skipped; the increments elsewhere stop at the maximum.
					int num = 0;
					DbDataSet set = DbMain.GetDataSet(m_LocalDb);
					foreach (DbDataTable table in set.Tables)
						foreach (DataRow p in table.Rows)
							if (p.RowState != DataRowState.Unchanged)
								num++;
					m_State = DbSaveState.Send;
					m_ActTab = 0;
					m_ActRow = 0;
					m_SetProgressBarMaximum(num);
					m_SetProgressBarValue(0);

					int q;
					for (q = 0; q < MAX_CMD; q++)
						m_Refs[q] = -1;

					// Fills up to MAX_CMD slots; a false return means the rows have run out.
					for (q = 0; q < MAX_CMD; q++)
						if (!SendCommand(q))
							break;

					// if there are no commands to send
					if (q == 0 && m_State == DbSaveState.WaitCommands)
					{
						// m_Tran is cleared now, so Finish does not end the transaction a second
						// time.
						m_Refs[0] = DbExternal.EndTran(m_LocalDb, -1, m_Tran, true);
						m_Tran = -1;
						m_State = DbSaveState.EndTran;
					}
				}
				break;

			// On the EndTran reply, a new failure is recorded. Otherwise, rows flagged by
			// DbSaveItem get their original time condition set to the saved one, with the
			// read-only original column unlocked just for the write, and the data set accepts its
			// changes.
			case DbSaveState.EndTran:
				if (m_Refs[0] == DbExternal.m_Ref)
				{
					if (m_Error == null && DbExternal.m_Error != null)
						m_Error = "EndTran failed: " + DbExternal.m_Error;
					else
					{
						foreach (DataRow row in m_SetTc)
						{
							DbDataTable dt = (DbDataTable)row.Table;
							dt.Columns[dt.m_TcOrigIndex].ReadOnly = false;
							row[dt.m_TcOrigIndex] = row[dt.m_TcIndex];
							dt.Columns[dt.m_TcOrigIndex].ReadOnly = true;
						}
						if (m_LocalDb)
							DbMain.m_LocalDb.AcceptChanges();
						else
						    DbMain.m_ActDb.AcceptChanges();
					}
					Finish();
				}
				break;

			// The last requests are in flight and no more are sent. A matching slot is freed; end
			// stays true only if no slot still holds a reference, and scanning stops after the
			// match once a busy slot has been seen. When all slots are free, the transaction is
			// ended with false, or the save finishes with the recorded error.
			case DbSaveState.WaitCommands:
				if (m_Error == null && DbExternal.m_Error != null)
				{
					m_Error = "Command failed: " + DbExternal.m_Error;
					Finish();
					return;
				}
				bool end = true;
				for (int q = 0; q < MAX_CMD; q++)
				{
					if (m_Refs[q] == DbExternal.m_Ref)
					{
						m_Refs[q] = -1;
						if (m_GetProgressBarValue() < m_GetProgressBarMaximum())
							m_IncProgressBarValue();
						if (end)
							continue;
						else
							break;
					}
					if (m_Refs[q] != -1)
						end = false;
				}
				if (end)
				{
					if (m_Error == null)
					{
						m_Refs[0] = DbExternal.EndTran(m_LocalDb, -1, m_Tran, false);
						m_Tran = -1;
						m_State = DbSaveState.EndTran;
					}
					else
						Finish();
				}
				break;

			// Send state: any reported error ends the save at once. Otherwise, each slot whose
			// request just completed is freed, advances progress, and is refilled with the next
			// row, which switches the state to WaitCommands once the rows run out.
			default:
				if (m_Error == null && DbExternal.m_Error != null)
				{
					m_Error = "Command failed: " + DbExternal.m_Error;
					Finish();
					return;
				}
				for (int q = 0; q < MAX_CMD; q++)
				{
					if (m_Refs[q] == DbExternal.m_Ref)
					{
						m_Refs[q] = -1;
						if (m_GetProgressBarValue() < m_GetProgressBarMaximum())
							m_IncProgressBarValue();
						SendCommand(q);
					}
				}
				break;
			}
		}
	}
}
