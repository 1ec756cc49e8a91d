/*
 * Describes a database scheme (tables, columns, enums, bit fields and relations) that can be saved
 * to and loaded from XML, and turns it into a DbDataSet. A scheme is built either from the static
 * DbExternal lists by CreateFromWrapper, or by XML deserialization followed by PrepareScheme.
 * PrepareScheme is needed because XmlSerializer only handles public members, so the internal name
 * and id dictionaries come back empty. CreateStoredScheme derives a scheme limited to Cfg-storage
 * tables. CreateDataSet builds one DbDataTable per selected table, computes primary-key and
 * time-condition metadata, wires relations between the tables, and attaches them to the dataset in
 * dependency order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Xml.Serialization;
using System.IO;

namespace Wrapper
{
	/// <summary>
	/// Database Column
	/// </summary>
	[Serializable]
	public class DbColumn
	{
		[XmlAttribute()]
		public string Name;
		[XmlAttribute()]
		public int Order;
		[XmlAttribute()]
		public int Offset;
		[XmlAttribute()]
		public int Size;
		[XmlAttribute()]
		public EDbExternalColumnType Type;
		[XmlAttribute()]
		public EDbExternalColumnFormat Format;
		[XmlAttribute()]
		public bool Secured;
		[XmlAttribute()]
		public int FormatParam;
		[XmlAttribute()]
		public bool PrimaryKey;
		[XmlAttribute()]
		public bool TimeCond;
		[XmlAttribute()]
		public bool AutoFill;
		[XmlAttribute()]
		public int AutoFillBase;
		[XmlAttribute()]
		public int DefaultInt;
		[XmlAttribute()]
		public string DefaultString;
		[XmlAttribute()]
		public int Group;

		/// <summary>
		/// Compares every field except FormatParam. This overload does not override Object.Equals,
		/// so it is used only when called directly with a DbColumn argument.
		/// </summary>
		public bool Equals(DbColumn col)
		{
			if (Name != col.Name)
				return false;
			if (Order != col.Order)
				return false;
			if (Offset != col.Offset)
				return false;
			if (Size != col.Size)
				return false;
			if (Type != col.Type)
				return false;
			if (Format != col.Format)
				return false;
			if (PrimaryKey != col.PrimaryKey)
				return false;
			if (TimeCond != col.TimeCond)
				return false;
			if (AutoFill != col.AutoFill)
				return false;
			if (AutoFillBase != col.AutoFillBase)
				return false;
			if (DefaultInt != col.DefaultInt)
				return false;
			// String != compares by value, so two null defaults count as equal.
			if (DefaultString != col.DefaultString)
				return false;
			// Group is compared only as zero versus non-zero. Groups 3 and 5 are equal here, but 0
			// and 2 are not.
			if ((Group == 0 && col.Group != 0) || (Group != 0 && col.Group == 0))
				return false;
			if (Secured != col.Secured)
				return false;
			return true;
		}
	}

	[Serializable]
	public class DbEnumItem
	{
		[XmlAttribute()]
		public string Name;
		[XmlAttribute()]
		public int Value;
	}

	/// <summary>
	/// Database Enumerator
	/// </summary>
	[Serializable]
	public class DbEnum
	{
		[XmlAttribute()]
		public uint Id;
		[XmlAttribute()]
		public string Name;
		public List<DbEnumItem> Items;

		/// <summary>
		/// Lookup dictionaries over Items, keyed by value and by name. Being internal, they are not
		/// serialized; CreateFromWrapper or PrepareScheme fill them, and anything added straight to
		/// Items is not found through them.
		/// </summary>
		internal Dictionary<int, DbEnumItem> ItemsValues;
		internal Dictionary<string, DbEnumItem> ItemsNames;

		public DbEnum()
			: base()
		{
			Items = new List<DbEnumItem>();
			ItemsValues = new Dictionary<int, DbEnumItem>();
			ItemsNames = new Dictionary<string, DbEnumItem>();
		}

		public bool NameExists(string name)
		{
			return ItemsNames.ContainsKey(name);
		}

		public bool ValueExists(int value)
		{
			return ItemsValues.ContainsKey(value);
		}

		public bool ValueExists(decimal value)
		{
			// The decimal-to-int cast truncates toward zero, so 3.9 looks up 3. A value outside
			// the int range throws OverflowException.
			return ItemsValues.ContainsKey((int)value);
		}

		public string GetName(int value)
		{
			DbEnumItem item;

			if (ItemsValues.TryGetValue(value, out item))
				return item.Name;
			else
				return null;
		}

		public string GetName(decimal value)
		{
			DbEnumItem item;

			if (ItemsValues.TryGetValue((int)value, out item))
				return item.Name;
			else
				return null;
		}

		/// <summary>
		/// Returns -1 when the name is unknown, which cannot be told apart from an item whose value
		/// really is -1. The bool overloads below report a missing name explicitly and set value to
		/// 0.
		/// </summary>
		public int GetValue(string name)
		{
			DbEnumItem item;

			if (ItemsNames.TryGetValue(name, out item))
				return item.Value;
			else
				return -1;
		}

		public bool GetValue(string name, out decimal value)
		{
			DbEnumItem item;

			if (ItemsNames.TryGetValue(name, out item))
			{
				value = item.Value;
				return true;
			}
			else
			{
				value = 0;
				return false;
			}
		}

		public bool GetValue(string name, out int value)
		{
			DbEnumItem item;

			if (ItemsNames.TryGetValue(name, out item))
			{
				value = item.Value;
				return true;
			}
			else
			{
				value = 0;
				return false;
			}
		}

		public DbEnumItem GetItem(string name)
		{
			DbEnumItem item;

			if (ItemsNames.TryGetValue(name, out item))
				return item;
			else
				return null;
		}

		/// <summary>
		/// Returns the live list rather than a copy; adding to it does not update ItemsValues or
		/// ItemsNames.
		/// </summary>
		public List<DbEnumItem> GetItems()
		{
			return Items;
		}
	}

	[Serializable]
	public class DbBitFieldItem
	{
		[XmlAttribute()]
		public string Name;
		[XmlAttribute()]
		public int Lsb;
		[XmlAttribute()]
		public int NumBits;
		[XmlAttribute()]
		public uint Enum;
	}

	[Serializable]
	public class DbBitField
	{
		[XmlAttribute()]
		public uint Id;
		[XmlAttribute()]
		public string Name;
		public List<DbBitFieldItem> Items;

		public DbBitField()
			: base()
		{
			Items = new List<DbBitFieldItem>();
		}

		public List<DbBitFieldItem> GetItems()
		{
			return Items;
		}
	}

	/// <summary>
	/// Stored in the Relations list of the referenced table. TableId names the referencing table.
	/// StartIndex is the index, in that table's Columns list, of the first referencing column.
	/// ParamIndex and ParamValue are -1 when the relation has no selector column.
	/// </summary>
	[Serializable]
	public class DbRelation
	{
		[XmlAttribute()]
		public int TableId;
		[XmlAttribute()]
		public int StartIndex;
		[XmlAttribute()]
		public int ParamIndex;
		[XmlAttribute()]
		public int ParamValue;
		[XmlAttribute()]
		public bool Soft;
	}

	[Serializable]
	public class DbScheme
	{
		/// <summary>
		/// Keeps ASCII letters, and digits only once a letter has been seen; every other character
		/// becomes '_'. The output is as long as the input, so "2nd-col" becomes "_nd_col". Running
		/// the result through again leaves it unchanged. Distinct inputs such as "a-b" and "a b"
		/// both map to "a_b".
		/// </summary>
		public static string ConvertName(string name)
		{
			int len = name.Length;
			bool began = false;

			StringBuilder buff = new StringBuilder(len);

			for (int i = 0; i < len; i++)
			{
				char ch = name[i];

				if ((ch >= 'A' && ch <= 'Z') || (ch >= 'a' && ch <= 'z'))
				{
					began = true;
					buff.Append(ch);
				}
				else if (ch >= '0' && ch <= '9')
				{
					if (began)
						buff.Append(ch);
					else
						buff.Append('_');
				}
				else
				{
					buff.Append('_');
				}
			}

			return buff.ToString();
		}

		/// <summary>
		/// Every list and dictionary starts empty. XmlSerializer uses this constructor and then
		/// fills only the public lists.
		/// </summary>
		public DbScheme()
			: base()
		{
			Tables = new List<DbTable>();
			TablesNames = new Dictionary<string, DbTable>();
			TablesIds = new Dictionary<int, DbTable>();

			Enums = new List<DbEnum>();
			EnumsIds = new Dictionary<uint, DbEnum>();
			EnumsNames = new Dictionary<string, DbEnum>();

			BitFields = new List<DbBitField>();
			BitFieldsIds = new Dictionary<uint, DbBitField>();
			BitFieldsNames = new Dictionary<string, DbBitField>();
		}

		/// <summary>
		/// Creates scheme from wrapper internal structures
		/// </summary>
		/// <param name="local_db">Create to be used locally?</param>
		public static DbScheme CreateFromWrapper(bool local_db)
		{
			// The phases run in a fixed order. Tables come first because columns and relations
			// look them up by id. Columns come before relations because relations locate column
			// indices by offset. Enum and bit-field items come before their names, which attach
			// only to ids already created. With local_db set, table, enum and bit-field names get
			// a "loc_" prefix; column names do not.
			DbScheme scheme = new DbScheme();
			scheme.LocalDb = local_db;

			foreach (DbExternalTable dbt in DbExternal.m_Tables)
			{
				string name;

				if (local_db)
					name = "loc_" + dbt.Name;
				else
					name = dbt.Name;

				// Duplicate table names and ids are reported through DbExc.Throw before anything
				// is added.
				if (scheme.TablesNames.ContainsKey(name))
					DbExc.Throw("Table {0} already defined", name);

				if (scheme.TablesIds.ContainsKey(dbt.Id))
					DbExc.Throw("TableId {0} already defined", dbt.Id);

				DbTable tab = new DbTable();
				tab.Id = dbt.Id;
				tab.Name = name;
				tab.ReadOnly = dbt.ReadOnly;
				tab.Volatile = dbt.Volatile;
				tab.RecordSize = dbt.RecordSize;
				tab.Storage = dbt.Storage;

				scheme.Tables.Add(tab);
				scheme.TablesNames.Add(name, tab);
				scheme.TablesIds.Add(tab.Id, tab);
			}

			#region Columns
			// Columns are appended in DbExternal.m_Columns order. That order becomes
			// DbTable.Columns, which the StartIndex and ParamIndex values stored in relations
			// index into. A converted name colliding with an earlier one makes ColumnsNames.Add
			// throw ArgumentException.
			foreach (DbExternalColumn dbc in DbExternal.m_Columns)
			{
				string name = ConvertName(dbc.Name);
				DbTable dbt;

				if (!scheme.TablesIds.TryGetValue(dbc.TableId, out dbt))
					DbExc.Throw("Columns: TableId {0} doesn't exist", dbc.TableId);

				if (dbt.ColumnsNames.ContainsKey(dbc.Name))
					DbExc.Throw("Column '{0}' already defined in table {1}", dbc.Name, dbt.Name);

				DbColumn col = new DbColumn();
				col.Name = name;
				col.Order = dbc.Order;
				col.Offset = dbc.Offset;
				col.Size = dbc.Size;
				col.Type = dbc.Type;
				col.PrimaryKey = dbc.PrimaryKey;
				col.TimeCond = dbc.TimeCond;
				col.AutoFill = dbc.AutoFill;
				col.Format = dbc.Format;
				col.FormatParam = dbc.FormatParam;
				col.Secured = dbc.Secured;
				col.DefaultInt = dbc.DefaultInt;
				col.DefaultString = dbc.DefaultString;
				col.Group = dbc.Group;

				dbt.Columns.Add(col);
				dbt.ColumnsNames.Add(col.Name, col);
			}
			#endregion

			#region Relations
			// first create assigns for Param
			Dictionary<uint, List<DbExternalRelParItem>> newrels = new Dictionary<uint, List<DbExternalRelParItem>>();
			// Groups the parameter items by ValuesId. Example: two items with ValuesId 7, pointing
			// at tables 10 and 11 with ParamValue 1 and 2, turn a relation with TableValues 7 into
			// one DbRelation on table 10 selecting 1 and one on table 11 selecting 2.
			foreach (DbExternalRelParItem dbp in DbExternal.m_RelParItems)
			{
				List<DbExternalRelParItem> plist;

				if (!newrels.TryGetValue(dbp.ValuesId, out plist))
				{
					plist = new List<DbExternalRelParItem>();
					newrels.Add(dbp.ValuesId, plist);
				}

				plist.Add(dbp);
			}

			foreach (DbExternalRelation dbr in DbExternal.m_Relations)
			{
				DbTable dbt;

				if (!scheme.TablesIds.TryGetValue(dbr.TableId, out dbt))
					DbExc.Throw("Relations: TableId {0} doesn't exist", dbr.TableId);

				// A ParamOffset of -1 marks a plain relation, where TableValues is directly the id
				// of the referenced table.
				if (dbr.ParamOffset == -1)
				{
					DbTable tvals;
					int recindex = -1;

					if (!scheme.TablesIds.TryGetValue(dbr.TableValues, out tvals))
						DbExc.Throw("Relations: TableId {0} doesn't exist", dbr.TableValues);

					// Takes the first column of the referencing table whose byte offset matches
					// the relation offset.
					foreach (DbColumn dbc in dbt.Columns)
					{
						if (dbc.Offset == dbr.Offset)
						{
							recindex = dbt.Columns.IndexOf(dbc);
							break;
						}
					}

					if (recindex == -1)
						DbExc.Throw("Offset {0} is invalid in table {1}", dbr.Offset, dbt.Name);

					DbRelation rel = new DbRelation();

					rel.StartIndex = recindex;
					rel.TableId = dbr.TableId;
					rel.ParamIndex = -1;
					rel.ParamValue = -1;
					rel.Soft = dbr.Soft;

					tvals.Relations.Add(rel);
				}
				else
				{
					List<DbExternalRelParItem> rpar;

					// If no parameter items exist for this ValuesId, the relation produces nothing
					// and no error is raised.
					if (newrels.TryGetValue((uint)dbr.TableValues, out rpar))
					{
						foreach (DbExternalRelParItem dri in rpar)
						{
							DbTable tvals;
							int recindex = -1;
							int parindex = -1;

							if (!scheme.TablesIds.TryGetValue(dri.ReferencedTableId, out tvals))
								DbExc.Throw("Relations: TableId {0} doesn't exist", dri.ReferencedTableId);

							// A single pass finds both the key column and the selector column,
							// stopping as soon as both indices are known.
							foreach (DbColumn dbc in dbt.Columns)
							{
								if (dbc.Offset == dbr.Offset)
								{
									recindex = dbt.Columns.IndexOf(dbc);
									if (parindex != -1)
										break;
								}

								if (dbc.Offset == dbr.ParamOffset)
								{
									parindex = dbt.Columns.IndexOf(dbc);
									if (recindex != -1)
										break;
								}
							}

							if (recindex == -1)
								DbExc.Throw("Offset {0} is invalid in table {1}", dbr.Offset, dbt.Name);

							if (parindex == -1)
								DbExc.Throw("Param offset {0} is invalid in table {1}", dbr.ParamOffset, dbt.Name);

							DbRelation rel;

							rel = new DbRelation();
							rel.StartIndex = recindex;
							rel.TableId = dbr.TableId;
							rel.ParamIndex = parindex;
							rel.ParamValue = dri.ParamValue;
							rel.Soft = dri.Soft;

							tvals.Relations.Add(rel);
						}
					}
				}
			}
			#endregion

			#region Enums
			// Each external enum row carries an enum id and one item. A DbEnum is created the
			// first time its id appears, and its Name is filled in later from m_EnumsNames.
			foreach (DbExternalEnum dbe in DbExternal.m_Enums)
			{
				DbEnum den;

				if (!scheme.EnumsIds.TryGetValue(dbe.Id, out den))
				{
					den = new DbEnum();
					den.Id = dbe.Id;

					scheme.Enums.Add(den);
					scheme.EnumsIds.Add(den.Id, den);
				}

				DbEnumItem item;

				// Within one enum, both values and names must be unique.
				if (den.ItemsValues.ContainsKey(dbe.Value))
					DbExc.Throw("Enum {0} already contains value {1}", den.Id, dbe.Value);

				if (den.ItemsNames.ContainsKey(dbe.Name))
					DbExc.Throw("Enum {0} already contains name {1}", den.Id, dbe.Name);

				item = new DbEnumItem();
				item.Name = dbe.Name;
				item.Value = dbe.Value;

				den.Items.Add(item);
				den.ItemsValues.Add(item.Value, item);
				den.ItemsNames.Add(item.Name, item);
			}

			// Name rows for unknown ids are ignored. If two enums end up with the same name, only
			// the first is reachable through EnumsNames; the other stays reachable by id.
			foreach (DbExternalEBName dben in DbExternal.m_EnumsNames)
			{
				DbEnum den;

				if (scheme.EnumsIds.TryGetValue(dben.Id, out den))
				{
					if (local_db)
						den.Name = "loc_" + dben.Name;
					else
						den.Name = dben.Name;

					if (!scheme.EnumsNames.ContainsKey(den.Name))
						scheme.EnumsNames.Add(den.Name, den);
				}
			}
			#endregion

			#region BitFields
			// Grouped by id exactly like enums, but with no duplicate checks on item names or bit
			// ranges.
			foreach (DbExternalBitField dbe in DbExternal.m_BitFields)
			{
				DbBitField den;

				if (!scheme.BitFieldsIds.TryGetValue(dbe.Id, out den))
				{
					den = new DbBitField();
					den.Id = dbe.Id;

					scheme.BitFields.Add(den);
					scheme.BitFieldsIds.Add(den.Id, den);
				}

				DbBitFieldItem item = new DbBitFieldItem();
				item.Name = dbe.Name;
				item.Lsb = dbe.Lsb;
				item.NumBits = dbe.NumBits;
				item.Enum = dbe.Enum;

				den.Items.Add(item);
			}

			foreach (DbExternalEBName dben in DbExternal.m_BitFieldsNames)
			{
				DbBitField den;

				if (scheme.BitFieldsIds.TryGetValue(dben.Id, out den))
				{
					if (local_db)
						den.Name = "loc_" + dben.Name;
					else
						den.Name = dben.Name;

					if (!scheme.BitFieldsNames.ContainsKey(den.Name))
						scheme.BitFieldsNames.Add(den.Name, den);
				}
			}
			#endregion

			return scheme;
		}

		/// <summary>
		/// Builds a new scheme holding only Cfg-storage tables. Each DbTable object is new, but its
		/// Columns and ColumnsNames are the same instances as in this scheme, so editing a column
		/// affects both. Volatile is not copied, and LocalDb stays at its default of false.
		/// </summary>
		public DbScheme CreateStoredScheme()
		{
			DbScheme scheme = new DbScheme();

			foreach (DbTable dbt in Tables)
			{
				if (dbt.Storage == EDbStorageType.Cfg)
				{
					DbTable stable = new DbTable();

					#region Copy of the table definition
					stable.Columns = dbt.Columns;
					stable.ColumnsNames = dbt.ColumnsNames;
					stable.Id = dbt.Id;
					stable.Name = dbt.Name;
					stable.ReadOnly = dbt.ReadOnly;
					stable.RecordSize = dbt.RecordSize;
					stable.Storage = dbt.Storage;

					foreach (DbRelation dbr in dbt.Relations)
					{
						DbTable reltab;

						// A relation is kept only when its referencing table exists here and also
						// has Cfg storage, so the copy never points at tables it lacks.
						if (TablesIds.TryGetValue(dbr.TableId, out reltab) && reltab.Storage == EDbStorageType.Cfg)
						{
							stable.Relations.Add(dbr);
						}
					}
					#endregion

					scheme.Tables.Add(stable);
					scheme.TablesIds.Add(stable.Id, stable);
					scheme.TablesNames.Add(stable.Name, stable);
				}
			}

			#region Enums
			// Enum and bit-field objects are shared, not cloned. Dictionary.Add throws on a
			// duplicate name and, for string keys, on a null name. This is stricter than
			// PrepareScheme, which skips duplicate names.
			foreach (DbEnum den in Enums)
			{
				scheme.Enums.Add(den);
				scheme.EnumsIds.Add(den.Id, den);
				scheme.EnumsNames.Add(den.Name, den);
			}
			#endregion

			#region BitFields
			foreach (DbBitField dbf in BitFields)
			{
				scheme.BitFields.Add(dbf);
				scheme.BitFieldsIds.Add(dbf.Id, dbf);
				scheme.BitFieldsNames.Add(dbf.Name, dbf);
			}
			#endregion

			return scheme;
		}

		/// <summary>
		/// Rebuilds every lookup dictionary from the deserialized lists and converts column names
		/// again; conversion is idempotent. Duplicate table names or ids, column names, enum ids,
		/// and enum item names or values make Dictionary.Add throw ArgumentException. Duplicate
		/// enum and bit-field names are tolerated.
		/// </summary>
		private static void PrepareScheme(DbScheme scheme)
		{
			foreach (DbTable dbt in scheme.Tables)
			{
				scheme.TablesNames.Add(dbt.Name, dbt);
				scheme.TablesIds.Add(dbt.Id, dbt);

				// A table with exactly this name is always forced read-only, whatever the XML
				// says.
				if (dbt.Name.Equals("ELLELIX_LICT_START"))
					dbt.ReadOnly = true;

				foreach (DbColumn dbc in dbt.Columns)
				{
					dbc.Name = ConvertName(dbc.Name);
					dbt.ColumnsNames.Add(dbc.Name, dbc);
				}
			}

			foreach (DbEnum den in scheme.Enums)
			{
				scheme.EnumsIds.Add(den.Id, den);
				if (!scheme.EnumsNames.ContainsKey(den.Name))
					scheme.EnumsNames.Add(den.Name, den);

				foreach (DbEnumItem item in den.Items)
				{
					den.ItemsNames.Add(item.Name, item);
					den.ItemsValues.Add(item.Value, item);
				}
			}

			foreach (DbBitField dbf in scheme.BitFields)
			{
				scheme.BitFieldsIds.Add(dbf.Id, dbf);
				if (!scheme.BitFieldsNames.ContainsKey(dbf.Name))
					scheme.BitFieldsNames.Add(dbf.Name, dbf);
			}
		}

		/// <summary>
		/// The caller owns the reader and is responsible for closing it.
		/// </summary>
		public static DbScheme CreateFromXML(System.Xml.XmlReader reader)
		{
			System.Xml.Serialization.XmlSerializer ser = new System.Xml.Serialization.XmlSerializer(typeof(DbScheme));
			DbScheme scheme = (DbScheme)ser.Deserialize(reader);

			PrepareScheme(scheme);

			return scheme;
		}

		public static DbScheme CreateFromXML(string name)
		{
			System.Xml.Serialization.XmlSerializer ser = new System.Xml.Serialization.XmlSerializer(typeof(DbScheme));
			Stream reader = new FileStream(name, FileMode.Open, FileAccess.Read);
			DbScheme scheme = (DbScheme)ser.Deserialize(reader);
			reader.Close();

			PrepareScheme(scheme);

			return scheme;
		}

		public void SaveToXML(string name)
		{
			System.Xml.Serialization.XmlSerializer ser = new System.Xml.Serialization.XmlSerializer(typeof(DbScheme));
			// FileMode.Create overwrites an existing file. Only public members are written, so
			// LocalDb and the dictionaries are not saved, and a scheme read back has LocalDb
			// false.
			Stream writer = new FileStream(name, FileMode.Create);
			ser.Serialize(writer, this);
			writer.Close();
		}

		/// <summary>
		/// Builds the dataset in four stages: create tables and validate their keys, connect
		/// relations, resolve the primary-key auto-reference chains, and attach tables in
		/// dependency order. ds_type controls which tables are included, the hidden helper columns
		/// added and the load state. Errors are reported through DbExc.Throw.
		/// </summary>
		public DbDataSet CreateDataSet(DbDataSetType ds_type)
		{
			Dictionary<int, DbDataTable> dict = new Dictionary<int, DbDataTable>();

			DbXmlExecutor.m_PostponeCleanup = false;

			#region Create missing tables
			foreach (DbTable dbt in Tables)
			{
				bool skip_row_count = false;

				// Cfg tables are always included. Nul tables are included only for ActConnected
				// and Online, where they are flagged so ActConnected adds the helper columns.
				// Tables with any other storage are skipped.
				switch (dbt.Storage)
				{
					case EDbStorageType.Nul:
						if (ds_type != DbDataSetType.ActConnected && ds_type != DbDataSetType.Online)
							continue;
						skip_row_count = true;
						break;
					case EDbStorageType.Cfg:
						break;
					default:
						continue;
				}

				DbDataTable tab = new DbDataTable(dbt.Name);

				tab.m_DbTable = dbt;
				tab.m_DbScheme = this;
				tab.m_LocalDb = LocalDb;

				foreach (DbColumn dbc in dbt.Columns)
				{
					// Adds one DbBasicType per scheme column, in Columns order; m_Types is walked
					// below in that same order.
					DbBasicType.Create(tab, dbc);
				}

				#region Primary keys
				tab.m_PkStartIndex = -1;
				tab.m_PkCount = 0;
				tab.m_PkOffset = 0;
				tab.m_PkSize = 0;

				tab.m_TcIndex = -1;
				tab.m_TcOrigIndex = -1;

				int i = -1;
				int j = -1;
				bool autonum = false;
				bool check_autonum = false;

				// i and j track the lowest start and highest end byte of the primary-key columns.
				// Example: PK columns at offset 4 size 4 and offset 8 size 2 give m_PkOffset 4 and
				// m_PkSize 6.
				for (int t = 0; t < tab.m_Types.Count; t++)
				{
					DbBasicType dbtb = tab.m_Types[t];
					DbColumn dbc = dbtb.m_DbColumn;

					if (dbtb.m_DbColumn.PrimaryKey)
					{
						if (i == -1)
						{
							tab.m_PkStartIndex = t;

							i = dbc.Offset;
							j = dbc.Offset + dbc.Size;
						}

						if (i > dbc.Offset)
							i = dbc.Offset;

						if (j < dbc.Offset + dbc.Size)
							j = dbc.Offset + dbc.Size;

						tab.m_PkCount++;

						// Once an AutoFill PK column has been seen, any further PK column is
						// rejected, so only the last PK column may be AutoFill.
						if (check_autonum)
						{
							DbExc.Throw("Only last PK column can be autofill in table {0}.", tab.TableName);
						}
						else if (dbc.AutoFill)
						{
							check_autonum = true;
							autonum = true;
						}
					}

					if (dbtb.m_DbColumn.TimeCond)
					{
						if (tab.m_TcIndex != -1)
							DbExc.Throw("Only one TimeCond column per table permitted in table {0}.", tab.TableName);

						if (dbtb.GetType() != typeof(DbTypeDecimal))
							DbExc.Throw("TimeCond column is not integer in table {0}.", tab.TableName);

						// Stores the column's start index, not the type index t. The TimeCond type
						// check above also rules out a second TimeCond column.
						tab.m_TcIndex = dbtb.m_StartIndex;
					}
				}

				if (tab.m_PkStartIndex < 0)
					DbExc.Throw("No primary key defined in table {0}.", tab.TableName);

				#region Check PK order
				// PK columns must be consecutive in m_Types. With m_PkStartIndex 2 and m_PkCount
				// 3, indices 2, 3 and 4 must all be primary keys.
				int ind = tab.m_PkStartIndex;
				int num = tab.m_PkCount;
				while (num > 0)
				{
					if (!tab.m_Types[ind].m_DbColumn.PrimaryKey)
						DbExc.Throw("Primary keys are not together in table {0}.", tab.TableName);

					ind++;
					num--;
				}
				#endregion

				tab.m_PkOffset = i;
				tab.m_PkSize = j - i;
				tab.m_PkAuto = autonum;
				#endregion

				// Appends hidden helper columns after the real ones: __pp (plus __volid for
				// volatile tables) for Online and for Nul tables in ActConnected, __page for
				// Stored, and __state for Changes. Act adds none.
				switch (ds_type)
				{
					case DbDataSetType.Online:
						DbDataColumn dbctype = new DbDataColumn(null, "__pp", typeof(byte));
						dbctype.ReadOnly = true;
						tab.Columns.Add(dbctype);
						tab.m_LoadState = EDbLoadState.None;

						if (tab.m_DbTable.Volatile)
						{
							tab.Columns.Add(new DbDataColumn(null, "__volid", typeof(int)));
							tab.m_LoadState = EDbLoadState.Volatile;
						}
						break;

					case DbDataSetType.Stored:
						DbDataColumn dbc = new DbDataColumn(null, "__page", typeof(int));
						dbc.ReadOnly = true;
						tab.Columns.Add(dbc);
						tab.m_LoadState = EDbLoadState.All;
						break;

					case DbDataSetType.ActConnected:
						if (skip_row_count)
						{
							DbDataColumn dbctypeac = new DbDataColumn(null, "__pp", typeof(byte));
							dbctypeac.ReadOnly = true;
							tab.Columns.Add(dbctypeac);
							tab.m_LoadState = EDbLoadState.None;

							if (tab.m_DbTable.Volatile)
							{
								tab.Columns.Add(new DbDataColumn(null, "__volid", typeof(byte)));
								tab.m_LoadState = EDbLoadState.Volatile;
							}
						}
						else
						{
							tab.m_LoadState = EDbLoadState.All;
						}
						break;

					case DbDataSetType.Act:
						tab.m_LoadState = EDbLoadState.All;
						break;
					case DbDataSetType.Changes:
						DbDataColumn dbcstate = new DbDataColumn(null, "__state", typeof(char));
						dbcstate.ReadOnly = true;
						tab.Columns.Add(dbcstate);
						tab.m_LoadState = EDbLoadState.All;
						break;
				}

				// Every data set type except Stored gets a __tc column appended for a TimeCond
				// table; m_TcOrigIndex records its position.
				if (tab.m_TcIndex != -1 && ds_type != DbDataSetType.Stored)
				{
					DbDataColumn dbctime = new DbDataColumn(null, "__tc", typeof(decimal));
					dbctime.ReadOnly = true;
					tab.m_TcOrigIndex = tab.Columns.Count;
					tab.Columns.Add(dbctime);
				}

				dict.Add(tab.m_DbTable.Id, tab);
			}
			#endregion

			#region Connect columns to relations
			// For each relation on table t, tr is the referencing table. Each PK column of t, in
			// column order, is paired with consecutive tr columns starting at the StartIndex
			// column. Example: t keys A and B, with that column at tr index 3, give select pairs
			// A→3 and B→4.
			foreach (KeyValuePair<int, DbDataTable> pair in dict)
			{
				DbDataTable t = pair.Value;

				foreach (DbRelation dbr in t.m_DbTable.Relations)
				{
					DbDataTable tr;
					DbDataRelation r = new DbDataRelation();
					DataRow drs = null;

					if (!dict.TryGetValue(dbr.TableId, out tr))
						DbExc.Throw("TableId {0} not found", dbr.TableId);

					r.Table = tr;

					int j = tr.Columns.IndexOf(tr.m_DbTable.Columns[dbr.StartIndex].Name);
					if (j < 0)
						DbExc.Throw("Columns {0} doesn't exists in {1}", tr.m_DbTable.Columns[dbr.StartIndex].Name, tr.TableName);

					// For a soft relation, a fresh row of tr supplies each referencing column's
					// default value, recorded in Set. A non-null Set also lets ordering ignore
					// this relation.
					if (dbr.Soft)
					{
						r.Set = new List<DbRelSet>();
						drs = tr.NewRow();
					}

					int start_index = j;
					bool is_pk_relation = false;

					foreach (DbDataColumn dc in t.Columns)
					{
						if (!dc.m_Pk)
							continue;

						if (j >= tr.Columns.Count)
							DbExc.Throw("Relation key exceeded number of columns {0}", t.TableName);

						// The relation counts as a PK relation if any referencing column falls
						// inside tr's primary-key range.
						if (j >= tr.m_PkStartIndex && j < tr.m_PkStartIndex + tr.m_PkCount)
							is_pk_relation = true;

						DbRelSelect rs = new DbRelSelect();
						rs.Index = t.Columns.IndexOf(dc);
						rs.RefIndex = j;
						r.Select.Add(rs);
						j++;

						if (dbr.Soft)
						{
							DbDataColumn cs = (DbDataColumn)tr.Columns[rs.RefIndex];
							if (cs.m_DbType != null)
							{
								cs.m_DbType.SetDefault(drs);
								DbRelSet sr = new DbRelSet();
								sr.Index = rs.RefIndex;
								sr.Value = drs[cs.m_DbType.m_StartIndex];
								r.Set.Add(sr);
							}
						}
					}

					// A PK relation must start exactly at tr's first PK column, must be tr's only
					// PK parent, and the parent must not have more PK columns than tr. When tr's
					// key is not AutoFill, the parent is recorded as its auto-reference source.
					if (is_pk_relation)
					{
						if (start_index != tr.m_PkStartIndex)
							DbExc.Throw("Table '{0}' has mixed pk relations to table '{1}'", tr.TableName, t.TableName);

						if (tr.m_PkAutoRefTable != null)
							DbExc.Throw("Table '{0}' has pk relation to more than one table", tr.TableName);

						if (t.m_PkCount > tr.m_PkCount)
							DbExc.Throw("Referenced table '{0}' has more pk than '{1}'", t.TableName, tr.TableName);

						if (!tr.m_PkAuto)
							tr.m_PkAutoRefTable = t;
					}

					// Adds a select entry with Index -1 that matches a fixed value in the selector
					// column. When that column has an enum, the value is replaced by its enum
					// name, which is null if the value is not in the enum.
					if (dbr.ParamIndex >= 0)
					{
						int prami = tr.Columns.IndexOf(tr.m_DbTable.Columns[dbr.ParamIndex].Name);
						if (prami < 0)
							DbExc.Throw("Column {0} doesn't exists in {1}", tr.m_DbTable.Columns[dbr.ParamIndex].Name, tr.TableName);

						object valpar = dbr.ParamValue;
						DbEnum den = ((DbDataColumn)tr.Columns[prami]).GetEnum();
						if (den != null)
							valpar = den.GetName(dbr.ParamValue);

						DbRelSelect rs = new DbRelSelect();
						rs.Index = -1;
						rs.RefIndex = prami;
						rs.Value = valpar;
						r.Select.Add(rs);
					}

					t.m_Relations.Add(r);
				}
			}

			#region Initialize pk auto references
			// Collapses each chain of auto-reference tables to the first table that has an
			// AutoFill key. Example: C→B→A with only A AutoFill sets C's reference to A. A chain
			// that ends without such a table sets the reference to null.
			foreach (KeyValuePair<int, DbDataTable> pair in dict)
			{
				DbDataTable r = pair.Value;

				for (DbDataTable pt = r.m_PkAutoRefTable; pt != null; pt = pt.m_PkAutoRefTable)
				{
					if (pt.m_PkAuto)
					{
						r.m_PkAutoRefTable = pt;
						break;
					}

					if (pt.m_PkAutoRefTable == null)
					{
						r.m_PkAutoRefTable = null;
						break;
					}
				}
			}
			#endregion
			#endregion

			#region Attach tables to dataset in required order
			DbDataSet ds = new DbDataSet();
			ds.DataSetName = ds_type.ToString();

			// Each pass adds every table whose non-soft relations all name tables already in the
			// dataset. It stops when all tables are placed. A pass that adds nothing while tables
			// remain is reported as a cycle.
			for (; ; )
			{
				bool added = false;
				bool all = true;

				foreach (KeyValuePair<int, DbDataTable> pair in dict)
				{
					DbDataTable r = pair.Value;

					if (r.DataSet == null)
					{
						bool ready = true;

						foreach (DbDataRelation dr in r.m_Relations)
						{
							if (dr.Set == null && dr.Table.DataSet == null)
							{
								ready = false;
								break;
							}
						}

						if (ready)
						{
							added = true;
							ds.Tables.Add(r);
						}
						else
						{
							all = false;
						}
					}
				}

				if (all)
					break;

				if (!added)
					DbExc.Throw("Cyclic relation found");
			}

			if (dict.Count != ds.Tables.Count)
				DbExc.Throw("Dict and DataSet counts are not the same");
			#endregion

			if (ds_type == DbDataSetType.Online)
			{
				#region Add relation cleanups
				// Runs in dataset order, after every table has been attached.
				foreach (DbDataTable t in ds.Tables)
				{
					DbDelete.PrepareDelete(t);
				}
				#endregion
			}

			// Called only after the dataset is complete, with the scheme's LocalDb flag and the
			// requested type.
			DbMain.DataSetCreated(ds, LocalDb, ds_type);

			return ds;
		}

		public DbEnum GetEnumByName(string name)
		{
			DbEnum den;
			if (!EnumsNames.TryGetValue(name, out den))
				return null;

			return den;
		}

		public DbBitField GetBitFieldByName(string name)
		{
			DbBitField den;
			if (!BitFieldsNames.TryGetValue(name, out den))
				return null;

			return den;
		}

		/// <summary>
		/// Resolves the id to the table name through this scheme and then looks up the table in the
		/// given set by name. Returns null when the id is unknown.
		/// </summary>
		public DbDataTable GetTableById(int id, DbDataSet set)
		{
			DbTable tab;
			if (!TablesIds.TryGetValue(id, out tab))
				return null;

			return set.FindTable(tab.Name);
		}

		/// <summary>
		/// Database scheme tables.
		/// </summary>
		public List<DbTable> Tables;
		/// <summary>
		/// Name and id indexes over Tables. They must be kept in step with the list, because
		/// CreateDataSet and GetTableById rely on them.
		/// </summary>
		internal Dictionary<string, DbTable> TablesNames;
		internal Dictionary<int, DbTable> TablesIds;
		internal bool LocalDb;

		/// <summary>
		/// Database scheme enums
		/// </summary>
		public List<DbEnum> Enums;
		internal Dictionary<uint, DbEnum> EnumsIds;
		internal Dictionary<string, DbEnum> EnumsNames;

		public List<DbBitField> BitFields;
		internal Dictionary<uint, DbBitField> BitFieldsIds;
		internal Dictionary<string, DbBitField> BitFieldsNames;
	}
}
