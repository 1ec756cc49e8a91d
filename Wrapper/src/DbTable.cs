/*
 * Table definition mapped for XmlSerializer: name, id, record size, flags and storage as
 * attributes, columns and relations as lists, plus an internal name lookup that, not being public,
 * is left out.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Wrapper
{
	[Serializable]
	public class DbTable
	{
		[XmlAttribute]
		public String Name;
		[XmlAttribute]
		public int Id;
		[XmlAttribute]
		public int RecordSize;
		[XmlAttribute]
		public bool ReadOnly;
		[XmlAttribute]
		public bool Volatile;
		[XmlAttribute]
		public EDbStorageType Storage;
		public List<DbColumn> Columns;
		internal Dictionary<String, DbColumn> ColumnsNames;
		public List<DbRelation> Relations;

		public DbTable()
		{
			Columns = new List<DbColumn>();
			ColumnsNames = new Dictionary<String, DbColumn>();
			Relations = new List<DbRelation>();
		}
	}
}
