// Stand-in for the native PBX link library (not in the tree): the scheme rows of the native database
// layer and the reader of the built-in scheme file Scheme/scheme.xml (format described at its top).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;

namespace Wrapper
{
    /// <summary>
    /// Scheme row for one table, built by LoadScheme from a Table element that belongs to the
    /// requested database.
    /// </summary>
    public class DbExternalTable
    {
        public int Id;
        public string Name;
        public bool ReadOnly;
        public bool Volatile;
        /// <summary>
        /// Sum of the Size attributes of the table's columns; for example, columns of sizes 4, 2
        /// and 32 give 38.
        /// </summary>
        public int RecordSize;
        public EDbStorageType Storage;
    }

    public class DbExternalColumn
    {
        public int TableId;
        public string Name;
        /// <summary>
        /// Zero-based position among the table's columns, taken from the count of columns already
        /// added.
        /// </summary>
        public int Order;
        /// <summary>
        /// Byte offset in the record, equal to the sum of the sizes of the columns before it; with
        /// sizes 4, 2 and 32 the offsets are 0, 4 and 6.
        /// </summary>
        public int Offset;
        public int Size;
        public EDbExternalColumnType Type;
        public EDbExternalColumnFormat Format;
        /// <summary>
        /// Bit field id when Format is BitField, otherwise an enum id, given by name or as a
        /// number; it stays 0 when FormatParam is absent.
        /// </summary>
        public int FormatParam;
        public bool PrimaryKey;
        public bool TimeCond;
        public bool AutoFill;
        public bool Secured;
        /// <summary>
        /// Set only for Integer columns that have a Default attribute; for other types the Default
        /// text goes to DefaultString.
        /// </summary>
        public int DefaultInt;
        public string DefaultString;
        public int Group;
    }

    public class DbExternalRelation
    {
        public int TableId;
        /// <summary>
        /// Offset of the referencing column within the owning table's record.
        /// </summary>
        public int Offset;
        /// <summary>Referenced table id, or the ValuesId of the parameter items when ParamOffset is not -1.</summary>
        public int TableValues;
        /// <summary>
        /// Offset of the parameter column, or -1 for a plain relation to one table.
        /// </summary>
        public int ParamOffset;
        /// <summary>
        /// Parametrized relations keep this false; each of their items carries its own Soft.
        /// </summary>
        public bool Soft;
    }

    public class DbExternalRelParItem
    {
        /// <summary>
        /// Equal to the TableValues of the relation the item belongs to.
        /// </summary>
        public uint ValuesId;
        public int ReferencedTableId;
        public int ParamValue;
        public bool Soft;
    }

    public class DbExternalEnum
    {
        /// <summary>
        /// Shared by all items of one Enum element; m_EnumsNames holds the name for the same id.
        /// </summary>
        public uint Id;
        public string Name;
        public int Value;
    }

    public class DbExternalBitField
    {
        public uint Id;
        public string Name;
        public int Lsb;
        public int NumBits;
        /// <summary>
        /// Enum id for the item's values; it stays 0 when the item has no Enum attribute.
        /// </summary>
        public uint Enum;
    }

    /// <summary>
    /// Id-to-name row used for both enums and bit fields.
    /// </summary>
    public class DbExternalEBName
    {
        public uint Id;
        public string Name;
    }

    public static partial class DbExternal
    {
        /// <summary>
        /// Static lists shared by every loader: each load clears all of them before filling, so
        /// only one scheme is held at a time.
        /// </summary>
        public static List<DbExternalTable> m_Tables = new List<DbExternalTable>();
        public static List<DbExternalColumn> m_Columns = new List<DbExternalColumn>();
        public static List<DbExternalRelation> m_Relations = new List<DbExternalRelation>();
        public static List<DbExternalRelParItem> m_RelParItems = new List<DbExternalRelParItem>();
        public static List<DbExternalEnum> m_Enums = new List<DbExternalEnum>();
        public static List<DbExternalEBName> m_EnumsNames = new List<DbExternalEBName>();
        public static List<DbExternalBitField> m_BitFields = new List<DbExternalBitField>();
        public static List<DbExternalEBName> m_BitFieldsNames = new List<DbExternalEBName>();

        /// <summary>Scheme file; by default Scheme\scheme.xml beside this assembly.</summary>
        public static string m_SchemeFile;

        public static string SchemeFile
        {
            get
            {
                if (m_SchemeFile != null)
                    return m_SchemeFile;
                // Beside the assembly where it was installed (not a shadow copy), else in the application folder.
                string dir = Path.GetDirectoryName(new Uri(typeof(DbExternal).Assembly.CodeBase).LocalPath);
                string file = Path.Combine(Path.Combine(dir, "Scheme"), "scheme.xml");
                // The fallback path is returned even when it does not exist either, so a missing
                // file shows up later as a load error.
                if (!File.Exists(file))
                    file = Path.Combine(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Scheme"), "scheme.xml");
                return file;
            }
        }

        /// <summary>
        /// Fills the scheme lists with the built-in scheme: the device database (local = false) or
        /// the local database (local = true). Returns false (m_Error set) when the file cannot be
        /// read or is not valid.
        /// </summary>
        public static bool ReadLocalScheme(bool local)
        {
            // Clearing first means a failed read never leaves an earlier scheme in place; the
            // second clear in the catch drops a half-filled one.
            ClearScheme();
            m_Error = null;
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(SchemeFile);
                LoadScheme(doc.DocumentElement, local);
                // InitLocalDb is reached only after the whole local scheme has loaded without
                // error.
                if (local)
                    InitLocalDb();
                return true;
            }
            catch (Exception e)
            {
                ClearScheme();
                m_Error = e.Message;
                WrapperMain.OutDebug(WrapperOutputType.Error, "Scheme " + SchemeFile + ": " + e.Message);
                return false;
            }
        }

        /// <summary>Fills the scheme lists with the device's scheme (the scheme file's text it sent); returns an error or null.</summary>
        private static string LoadRemoteScheme(List<byte[]> bytes)
        {
            // Only the first buffer is parsed, and an empty list throws inside the try and becomes
            // an error string; unlike ReadLocalScheme, this path does not set m_Error and always
            // loads the device tables.
            ClearScheme();
            try
            {
                XmlDocument doc = new XmlDocument();
                // Loading from a stream lets XmlDocument detect the text encoding from the bytes.
                doc.Load(new MemoryStream(bytes[0]));
                LoadScheme(doc.DocumentElement, false);
                return null;
            }
            catch (Exception e)
            {
                ClearScheme();
                return "Device scheme: " + e.Message;
            }
        }

        private static void ClearScheme()
        {
            m_Tables.Clear();
            m_Columns.Clear();
            m_Relations.Clear();
            m_RelParItems.Clear();
            m_Enums.Clear();
            m_EnumsNames.Clear();
            m_BitFields.Clear();
            m_BitFieldsNames.Clear();
        }

        /// <summary>
        /// A missing Db attribute reads as "" and counts as main, so the table is device-only;
        /// local is local-only, both is in either, and any other value aborts the load.
        /// </summary>
        private static bool InDb(XmlElement table, bool local)
        {
            string db = table.GetAttribute("Db");
            if (db == "" || db == "main")
                return !local;
            if (db == "local")
                return local;
            if (db == "both")
                return true;
            throw new FormatException("Table " + table.GetAttribute("Name") + ": invalid Db '" + db + "'");
        }

        /// <summary>
        /// Work happens in passes: enums and bit fields first, then the names and ids of the used
        /// tables, then the tables with their columns and relations. Each pass needs the name maps
        /// built before it. Any repeated enum, bit field, table or column name throws from
        /// Dictionary.Add and fails the whole load.
        /// </summary>
        private static void LoadScheme(XmlElement root, bool local)
        {
            Dictionary<string, uint> enums = new Dictionary<string, uint>();
            Dictionary<string, uint> bitfields = new Dictionary<string, uint>();
            Dictionary<string, int> tables = new Dictionary<string, int>();

            foreach (XmlElement el in root.SelectNodes("Enum"))
            {
                // A default of -1 makes Id required.
                uint id = (uint)Int(el, "Id", -1);
                enums.Add(Str(el, "Name"), id);
                m_EnumsNames.Add(new DbExternalEBName { Id = id, Name = Str(el, "Name") });
                foreach (XmlElement it in el.SelectNodes("Item"))
                    m_Enums.Add(new DbExternalEnum { Id = id, Name = Str(it, "Name"), Value = Int(it, "Value", -1) });
            }
            foreach (XmlElement el in root.SelectNodes("BitField"))
            {
                uint id = (uint)Int(el, "Id", -1);
                bitfields.Add(Str(el, "Name"), id);
                m_BitFieldsNames.Add(new DbExternalEBName { Id = id, Name = Str(el, "Name") });
                foreach (XmlElement it in el.SelectNodes("Item"))
                {
                    DbExternalBitField bf = new DbExternalBitField { Id = id, Name = Str(it, "Name"), Lsb = Int(it, "Lsb", -1), NumBits = Int(it, "NumBits", -1) };
                    if (it.HasAttribute("Enum"))
                        bf.Enum = Ref(enums, it.GetAttribute("Enum"));
                    m_BitFields.Add(bf);
                }
            }

            // Ids of every used table are collected before any table is built, so a relation can
            // refer to a table declared later in the file.
            List<XmlElement> used = new List<XmlElement>();
            foreach (XmlElement el in root.SelectNodes("Table"))
            {
                if (!InDb(el, local))
                    continue;
                used.Add(el);
                tables.Add(Str(el, "Name"), Int(el, "Id", -1));
            }

            // One counter for the whole load: each new parametrized relation takes the next value,
            // starting at 1.
            uint valuesId = 0;
            foreach (XmlElement el in used)
            {
                DbExternalTable tab = new DbExternalTable();
                tab.Id = Int(el, "Id", -1);
                tab.Name = Str(el, "Name");
                tab.ReadOnly = Bool(el, "ReadOnly");
                tab.Volatile = Bool(el, "Volatile");
                // Without a Storage attribute the table is Cfg; an unknown name makes Enum.Parse
                // throw, because the parse is case-sensitive.
                tab.Storage = el.HasAttribute("Storage") ? (EDbStorageType)Enum.Parse(typeof(EDbStorageType), el.GetAttribute("Storage")) : EDbStorageType.Cfg;

                Dictionary<string, DbExternalColumn> cols = new Dictionary<string, DbExternalColumn>();
                int offset = 0;
                foreach (XmlElement ce in el.SelectNodes("Column"))
                {
                    DbExternalColumn col = new DbExternalColumn();
                    col.TableId = tab.Id;
                    col.Name = Str(ce, "Name");
                    col.Order = cols.Count;
                    col.Offset = offset;
                    col.Size = Int(ce, "Size", -1);
                    col.Type = (EDbExternalColumnType)Enum.Parse(typeof(EDbExternalColumnType), Str(ce, "Type"));
                    // FormatParam names are looked up among bit fields only when Format is
                    // BitField, and otherwise among enums.
                    col.Format = ce.HasAttribute("Format") ? (EDbExternalColumnFormat)Enum.Parse(typeof(EDbExternalColumnFormat), ce.GetAttribute("Format")) : EDbExternalColumnFormat.Default;
                    if (ce.HasAttribute("FormatParam"))
                        col.FormatParam = (int)Ref(col.Format == EDbExternalColumnFormat.BitField ? bitfields : enums, ce.GetAttribute("FormatParam"));
                    col.PrimaryKey = Bool(ce, "PrimaryKey");
                    col.AutoFill = Bool(ce, "AutoFill");
                    col.TimeCond = Bool(ce, "TimeCond");
                    col.Secured = Bool(ce, "Secured");
                    // Group is optional and defaults to 0, while Size and Type are required.
                    col.Group = Int(ce, "Group", 0);
                    if (ce.HasAttribute("Default"))
                    {
                        if (col.Type == EDbExternalColumnType.Integer)
                            col.DefaultInt = Int(ce, "Default", 0);
                        else
                            col.DefaultString = ce.GetAttribute("Default");
                    }
                    // The size is added after Offset is taken, so offsets build up in document
                    // order.
                    offset += col.Size;
                    cols.Add(col.Name, col);
                    m_Columns.Add(col);
                }
                tab.RecordSize = offset;
                m_Tables.Add(tab);

                // One parametrized relation per column/parameter-column pair, with one item per value.
                Dictionary<string, DbExternalRelation> parRels = new Dictionary<string, DbExternalRelation>();
                foreach (XmlElement re in el.SelectNodes("Relation"))
                {
                    // The Column name is resolved before the target check, so an unknown column
                    // fails the load even when the relation itself would be skipped.
                    DbExternalColumn col = Col(cols, Str(re, "Column"), tab.Name);
                    string target = Str(re, "Table");
                    int targetId;
                    // A relation to a table outside this database is left out.
                    if (!tables.TryGetValue(target, out targetId))
                        continue;
                    if (!re.HasAttribute("ParamColumn"))
                    {
                        // In a plain relation TableValues holds the target table id, and
                        // ParamOffset is -1.
                        m_Relations.Add(new DbExternalRelation { TableId = tab.Id, Offset = col.Offset, TableValues = targetId, ParamOffset = -1, Soft = Bool(re, "Soft") });
                        continue;
                    }
                    DbExternalColumn par = Col(cols, re.GetAttribute("ParamColumn"), tab.Name);
                    // Two Relation elements with Column Dest, ParamColumn Kind and ParamValues 1
                    // and 2 share the key Dest/Kind. They give one relation, say with TableValues
                    // 3, and two items whose ValuesId is 3.
                    string key = col.Name + "/" + par.Name;
                    DbExternalRelation rel;
                    if (!parRels.TryGetValue(key, out rel))
                    {
                        rel = new DbExternalRelation { TableId = tab.Id, Offset = col.Offset, TableValues = (int)++valuesId, ParamOffset = par.Offset };
                        parRels.Add(key, rel);
                        m_Relations.Add(rel);
                    }
                    // ParamValue is required on every parametrized relation item.
                    m_RelParItems.Add(new DbExternalRelParItem { ValuesId = (uint)rel.TableValues, ReferencedTableId = targetId, ParamValue = Int(re, "ParamValue", -1), Soft = Bool(re, "Soft") });
                }
            }
        }

        /// <summary>
        /// Looks up a column by name within one table; an unknown name fails, and the message
        /// carries the table's name.
        /// </summary>
        private static DbExternalColumn Col(Dictionary<string, DbExternalColumn> cols, string name, string table)
        {
            DbExternalColumn col;
            if (!cols.TryGetValue(name, out col))
                throw new FormatException("Table " + table + ": unknown column '" + name + "'");
            return col;
        }

        /// <summary>
        /// Tries the value as a name first and then as an unsigned decimal number; a value that is
        /// neither throws from uint.Parse.
        /// </summary>
        private static uint Ref(Dictionary<string, uint> ids, string value)
        {
            uint id;
            if (ids.TryGetValue(value, out id))
                return id;
            return uint.Parse(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Required attribute: only a missing one throws, and an empty value is accepted.
        /// </summary>
        private static string Str(XmlElement el, string name)
        {
            if (!el.HasAttribute(name))
                throw new FormatException(el.Name + " " + el.GetAttribute("Name") + ": missing " + name);
            return el.GetAttribute(name);
        }

        /// <summary>Integer attribute; a missing one gives def, or an error when def is -1.</summary>
        private static int Int(XmlElement el, string name, int def)
        {
            // Because -1 marks an attribute as required, no optional attribute can default to -1;
            // a value that is present is parsed with the invariant culture and may be negative.
            if (!el.HasAttribute(name))
            {
                if (def == -1)
                    throw new FormatException(el.Name + " " + el.GetAttribute("Name") + ": missing " + name);
                return def;
            }
            return int.Parse(el.GetAttribute(name), CultureInfo.InvariantCulture);
        }

        private static bool Bool(XmlElement el, string name)
        {
            // A missing attribute reads as "" and gives false; only "1" or "true" in any case give
            // true, so "yes" is false.
            string v = el.GetAttribute(name);
            return v == "1" || v.Equals("true", StringComparison.OrdinalIgnoreCase);
        }
    }
}
