/*
 * Moves table data between files and a server-side XML function that is run through DbXmlExecutor.
 * Each ColumnMapping pairs a db column name with a file column name, and can carry a default and a
 * check type. _ImpExp.Execute builds the data params with CreateDataParams and the control params,
 * then hands both to the named function. ExecuteDone then stores the returned "controldata", marks
 * the object finished and calls the callback registered by CallAfterActionDone. Import turns each
 * row of a DataTable into a DataTransferParam, and Export turns the returned "exportdata" list
 * into a DataTable that CSVXMLExport writes as CSV or XML. ExportDialog and ImportDialog choose a
 * file through a dialog, build the object, and run it with Start; control params must be added
 * before Start to be sent.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Wrapper;
using CommonUtils;
using System.IO;
using System.Windows.Forms;
using System.Data;
using System.Xml;

#region Base handling of interaction
namespace AdminAPI.CC.Add
{
    /// <summary>
    /// Columnmapping class provides user definition how two columns 
    /// (one from db, another from external file) are mapped
    /// </summary>
    public class ColumnMapping
    {
        /// <summary>
        /// Checking type - what is checked
        /// </summary>
        public enum CheckType
        {
            /// <summary>
            /// NOCHECK passes the file value through unchanged; DECIMAL makes Import.CheckValueType
            /// parse the value and fall back to the mapping's default when parsing fails.
            /// </summary>
            NOCHECK,
            DECIMAL
        }
        /// <summary>
        /// Key under which the value travels in a DataTransferParam, both for import rows and for
        /// exported rows read back in Export.ExecuteDone.
        /// </summary>
        public string m_DbColumnName;
        /// <summary>
        /// Column name on the file side: it is looked up in the imported DataTable and used as a
        /// column name of the exported table.
        /// </summary>
        public string m_FileColumnName;
        /// <summary>
        /// Used as the starting value of each DataTransferParam entry, as the value when an
        /// imported table lacks the column, and as the fallback when a DECIMAL check fails.
        /// </summary>
        public object m_DefaultValue;
        /// <summary>
        /// When true, Export leaves this mapping out of the exported table's columns and rows;
        /// Import does not read it.
        /// </summary>
        public bool m_NoTransferBack;
        /// <summary>
        /// False only when the two-argument constructor was used; Import then throws BADTABLESCHEMA
        /// when the file lacks the column instead of using a default.
        /// </summary>
        public bool m_HasDefault;
        /// <summary>
        /// Neither constructor sets this, so it starts as NOCHECK; callers assign it after
        /// construction, as the TELNUMS set does for RingPatternId.
        /// </summary>
        public CheckType m_CheckType;
        /// <summary>
        /// Constructor, variables are mostly clear
        /// If there is no default value, then the transferBack
        /// is omited and the default value can be null
        /// </summary>
        public ColumnMapping(string dbCol, string fileCol, object defaultVal,bool noTransferBack)
        {
            m_DbColumnName = dbCol;
            m_FileColumnName = fileCol;
            m_DefaultValue = defaultVal;
            m_NoTransferBack = noTransferBack;
            m_HasDefault=true;
        }
        /// <summary>
        /// Chains to the four-argument constructor with a null default and transfer-back kept. The
        /// chained constructor sets m_HasDefault to true, and this body runs after it to clear the
        /// flag again.
        /// </summary>
        public ColumnMapping(string dbCol, string fileCol):this(dbCol,fileCol,null,false)
        {
            m_HasDefault = false;
        }
    }
    /// <summary>
    /// The ColumnMappingCollection class holds collection
    /// of ColumnMapping objects
    /// </summary>
    public class ColumnMappingCollection : System.Collections.CollectionBase
    {
        public int Add(ColumnMapping cm)
        {
            // Returns the zero-based position at which the mapping was stored.
            return List.Add(cm);
        }
        public ColumnMapping this[int index]
        {
            get
            {
                return (ColumnMapping)List[index];
            }
        }
        /// <summary>
        /// Keeps the argument order, which is the order in which Import and Export visit the
        /// mappings and the column order of the exported table.
        /// </summary>
        public static ColumnMappingCollection Create(params ColumnMapping[] mappings)
        {
            ColumnMappingCollection ret = new ColumnMappingCollection();
            foreach (ColumnMapping cm in mappings)
            {
                ret.Add(cm);
            }
            return ret;
        }
    }
    /// <summary>
    ///_ImpExp is base class from which
    /// the next classes Import and Export are inherited
    /// These classes serves for data exchange between files and database
    /// </summary>
    public abstract class _ImpExp
    {
        /// <summary>
        /// The direction of manipulation with data -> either import data or export
        /// </summary>
        public enum DbDirection { IMPORT, EXPORT };
        /// <summary>
        /// Receives the control data returned by the server call, or null, once ExecuteDone has
        /// run.
        /// </summary>
        public delegate void ActionDone(object outparams);

        /// <summary>
        /// Passed to DbXmlExecutor.Execute; Export also uses it as the exported table's name.
        /// </summary>
        protected string m_XMLFuncName; //name of XML function
        protected DbDirection m_Direction; //direction of data movement
        protected ColumnMappingCollection m_ColumnMappings; //collection of mappings -> conversion between file and database columns
        /// <summary>
        /// Set to true by ExecuteDone; nothing here sets it back to false.
        /// </summary>
        protected bool m_Finished;
        public bool Finished
        {
            get
            {
                return m_Finished;
            }
        }
        /// <summary>
        /// Holds the control params to send before Execute. ExecuteDone replaces it with the
        /// returned "controldata" value, so after a run ControlTransferData shows what came back
        /// rather than what was sent.
        /// </summary>
        protected object m_ControlTransferParam; //control paramers
        public object ControlTransferData
        {
            get
            {
                return m_ControlTransferParam;
            }
        }
        /// <summary>
        /// Holds a single callback; a later CallAfterActionDone replaces the earlier one.
        /// </summary>
        protected ActionDone m_Action; //called action when done with execution

        /// <summary>
        /// Builds the first element of the argument array passed to the XML function. Import
        /// converts its table rows here, and Export sends an empty DataTransferParams.
        /// </summary>
        protected abstract object CreateDataParams();

        /// <summary>
        /// CSVXMLImport clears this when loading a non-CSV file fails; Execute then returns false
        /// without calling the server.
        /// </summary>
        protected bool m_IsReady = true; //if the code execution is ready (used mostly from outter classes for determine not only
        //by CC API (where it belongs) but also at the level of current app

        public _ImpExp(string xmlFuncName, DbDirection direction, ColumnMappingCollection columnMappings)
        {
            m_XMLFuncName = xmlFuncName;
            m_Direction = direction;
            m_ColumnMappings = columnMappings;
            m_ControlTransferParam = null;
        }

        public void CallAfterActionDone(ActionDone done)
        {
            m_Action = new ActionDone(done);
        }

        /// <summary>
        /// Executes the data manipulation (upload or download)
        /// </summary>
        /// <returns>
        /// Returns true if execution finished correctly (return from CC server with false doesn't matter)
        /// Otherwise returns false
        /// </returns>
        public bool Execute()
        {
            if (!m_IsReady)
            {
                return false;
            }

            // Data params are built before control params, and both go in one two-element array,
            // with ExecuteDone given as the handler. For Import, CreateDataParams can throw
            // ImportException with BADTABLESCHEMA, which leaves Execute before any call is made.
            DbXmlExecutor.Execute(m_XMLFuncName, new DbXmlTaskDone(ExecuteDone), new object[] { CreateDataParams(), CreateControlParams() });
            // True means only that the call was handed to DbXmlExecutor, not that the server
            // accepted the data.
            return true;
        }

        /// <summary>
        /// Default implementation of action which is done by Execute
        /// </summary>
        public virtual void ExecuteDone(DbXmlTask taskDone)
        {
            // Overwrites the control params that were sent with the returned value.
            // GetControlParam in the dialogs therefore reads server output after a run.
            m_ControlTransferParam = taskDone == null ? null : taskDone.GetVar("controldata", false);
            // The flag is set before the callback runs, so the callback already sees Finished as
            // true.
            m_Finished = true;
            if (m_Action != null)
            {
                m_Action(m_ControlTransferParam);
            }
        }

        /// <summary>
        /// Export inherits this and sends null when no control param was added; Import overrides it
        /// to send an empty TransferParam instead.
        /// </summary>
        protected virtual object CreateControlParams()
        {
            return m_ControlTransferParam;
        }

        public virtual void AddControlParam(string name, object value)
        {
            // Any current value that is not a TransferParam is replaced by an empty TransferParam,
            // and its content is lost. This includes returned control data of another type.
            if(m_ControlTransferParam==null || !(m_ControlTransferParam is TransferParam))
            {
                m_ControlTransferParam = new TransferParam();
            }
            // Set changes only existing keys and Add throws on a duplicate key, so the key is
            // checked first. A repeated name therefore overwrites the old value.
            if(((TransferParam)m_ControlTransferParam).Has(name))
            {
                ((TransferParam)m_ControlTransferParam).Set(name,value);
            }
            else
            {
                ((TransferParam)m_ControlTransferParam).Add(name,value);
            }
        }
    }
    /// <summary>
    /// This class is used for control params which are transfered with each import / export command
    /// </summary>
    public class TransferParam : IDbXmlStruct
    {
        /// <summary>
        /// Keys are member names. The Hashtable indexer returns null for a missing key, so Get
        /// cannot tell a missing member from one stored as null.
        /// </summary>
        protected System.Collections.Hashtable m_Params;
        public TransferParam()
        {
            m_Params = new System.Collections.Hashtable();
        }
        public object Get(string member)
        {
            return m_Params[member];
        }
        public void Set(string member, object value)
        {
            // An unknown member is ignored here; Add is the only way to create one.
            if (m_Params.ContainsKey(member))
            {
                m_Params[member] = value;
            }
        }
        public bool Has(string member)
        {
            return m_Params.ContainsKey(member);
        }
        public void Add(string member, object value)
        {
            // Hashtable.Add throws ArgumentException if the member already exists.
            m_Params.Add(member, value);
        }
    }
    /// <summary>
    /// This class is used for data params which are transfered with each import / export command
    /// </summary>
    public class DataTransferParam : TransferParam
    {
        /// <summary>
        /// Gives every mapping an entry under its db column name, holding its default (null when it
        /// has none), so Import's later Set calls take effect. Two mappings with the same db column
        /// name make Hashtable.Add throw.
        /// </summary>
        public DataTransferParam(ColumnMappingCollection mappings)
        {
            foreach (ColumnMapping cm in mappings)
            {
                m_Params.Add(cm.m_DbColumnName, cm.m_DefaultValue);
            }
        }
    }
    /// <summary>
    /// This class is used for for the array of data params
    /// wrapper does not support nested structures (struct with nested structure) but only arrays of structures.
    /// Elements without initial value should be empty rows. Imagine that the class serves as a matrix manipulator
    /// which has unlimitted dimensions
    /// </summary>
    public class DataTransferParams : IDbXmlArray
    {
        /// <summary>
        /// Items are DataTransferParam rows when built in this file; Export.ExecuteDone also
        /// handles items that are strings.
        /// </summary>
        protected System.Collections.ArrayList m_List;
        protected ColumnMappingCollection m_ColumnMappingCollection;
        /// <summary>
        /// True only with the mapping constructor. Get then fills new slots with rows prepared from
        /// the mappings; otherwise it fills them with null.
        /// </summary>
        protected bool m_WithMapping;
        public DataTransferParams()
        {
            m_List = new System.Collections.ArrayList();
        }
        public DataTransferParams(ColumnMappingCollection columnMapping)
        {
            m_List = new System.Collections.ArrayList();
            m_ColumnMappingCollection = columnMapping;
            m_WithMapping = true;
        }   
        public object this[int index]
        {
            get
            {
                return m_List[index];
            }
            set
            {
                m_List[index] = value;
            }
        }
        /// <summary>
        /// An index below Count returns that item; any other index appends exactly one new item and
        /// returns it. For example, Get(5) on a list of 2 items adds and returns a new item at
        /// position 2, not 5.
        /// </summary>
        public object Get(decimal index)
        {
            if (index < m_List.Count)
            {
                return m_List[decimal.ToInt32(index)];
            }
            else
            {
                int returnedIndex = m_List.Add(m_WithMapping ? new DataTransferParam(m_ColumnMappingCollection) : null);
                return m_List[returnedIndex];
            }
        }
        /// <summary>
        /// Follows the same rule as Get: an index at or past Count appends the value at the end
        /// rather than placing it at that index.
        /// </summary>
        public void Set(decimal index,object value)
        {
            if (index >= m_List.Count)
            {
                m_List.Add(value);
            }
            else
            {
                m_List[decimal.ToInt32(index)] = value;
            }
        }
        /// <summary>
        /// Gives Count as a decimal, to match the decimal indexes taken by Get and Set.
        /// </summary>
        public decimal Length
        {
            get
            {
                return m_List.Count;
            }
        }
        /// <summary>
        /// Appends without any index check; Import uses it to add one entry per DataTable row.
        /// </summary>
        internal void Add(object parRow)
        {
            m_List.Add(parRow);
        }
    }
    #endregion

    #region Implementation
    /// <summary>
    /// Class for importing data from external source (file) to database (within CC)
    /// Import reads only data from the file in correct format and it needs
    /// 
    ///     -xml function name
    ///     -collection of column mappings
    ///     
    /// </summary>
    public class Import : _ImpExp
    {
        /// <summary>
        /// Must be set before Execute, either by SetDataForImport or by ReadCSV in CSVXMLImport,
        /// because CreateDataParams reads its Rows.
        /// </summary>
        protected DataTable m_DataTable; //data table which is loaded externally (in derived classes)

        public Import(string xmlFunc, ColumnMappingCollection cmc)
            : base(xmlFunc, DbDirection.IMPORT, cmc)
        {
            m_DataTable = null;
        }
        /// <summary>
        /// Sets the data for import if it is a data table
        /// </summary>
        /// <param name="data"></param>
        public virtual void SetDataForImport(object data)
        {
            // Anything that is not a DataTable, including null, leaves the current table
            // unchanged.
            if (data is DataTable)
            {
                m_DataTable = (DataTable)data;
            }
        }

        /// <summary>
        /// Creates import data from data table
        /// </summary>
        /// <returns>Returns transfer data for the import information</returns>
        protected override object CreateDataParams()
        {
            DataTransferParams ret = new DataTransferParams(m_ColumnMappings);
            
            foreach (DataRow row in m_DataTable.Rows)
            {
                // Starting from a DataTransferParam means every db column key already exists, so
                // the Set calls below take effect.
                DataTransferParam nRow = new DataTransferParam(m_ColumnMappings);
                foreach (ColumnMapping mapping in m_ColumnMappings)
                {
                    // Matching is by file column name. For example, the mapping
                    // RingPatternId/RingTon reads column RingTon and stores the value under
                    // RingPatternId. File columns with no mapping are ignored.
                    if (m_DataTable.Columns.Contains(mapping.m_FileColumnName))
                    {
                        nRow.Set(mapping.m_DbColumnName, CheckValueType(row[mapping.m_FileColumnName],mapping));
                    }
                    else
                    {
                        // When the file lacks a mapping's column, the mapping's default is used.
                        // Without a default the whole import stops with BADTABLESCHEMA, thrown out
                        // of CreateDataParams and so out of Execute.
                        if (mapping.m_HasDefault)
                        {
                            nRow.Set(mapping.m_DbColumnName, mapping.m_DefaultValue);
                        }
                        else
                        {
                            throw new ImportException(ImportException.ErrorCode.BADTABLESCHEMA);
                        }
                    }
                }
                ret.Add(nRow);
            }
            return ret;
        }

        /// <summary>
        /// For DECIMAL, the value's text is parsed with decimal.TryParse. For example, "3" gives 3,
        /// while "abc" or a DBNull cell (empty text) gives the mapping's default, which is -1 for
        /// RingPatternId.
        /// </summary>
        protected virtual object CheckValueType(object value, ColumnMapping mapping)
        {
            switch (mapping.m_CheckType)
            {
                case ColumnMapping.CheckType.DECIMAL:
                    decimal value2;
                    if(decimal.TryParse(value.ToString(), out value2))
                    {
                        return value2;
                    }
                    return mapping.m_DefaultValue;
                case ColumnMapping.CheckType.NOCHECK:
                default:
                    return value;
            }
        }

        /// <summary>
        /// Sends an empty TransferParam instead of null when no control param is set.
        /// </summary>
        protected override object CreateControlParams()
        {
            if(m_ControlTransferParam==null)                
            {
                return new TransferParam();
            }
            return m_ControlTransferParam;
        }
    }
    /// <summary>
    /// Carries one of three error codes, and ImportDialog shows a separate message for each.
    /// </summary>
    public class ImportException : Exception
    {
        public enum ErrorCode
        {
            BADTABLESCHEMA,
            BADFILEFORMAT,
            TABLENOTFOUND
        }
        /// <summary>
        /// Read by ImportDialog.Init to choose which message text to show.
        /// </summary>
        public ErrorCode m_ErrorCode;
        public ImportException(ErrorCode code, string message)
            : base(message)
        {
            m_ErrorCode = code;
        }

        public ImportException(ErrorCode code)
            : this(code, null)
        {
        }

    }
    /// <summary>
    /// Class for exporting data from database (within CC) to external destination (file)
    /// Export reads data from the database in the xml format and it needs
    /// 
    ///     -xml function name
    ///     -collection of column mappings
    ///     
    /// </summary>
    public class Export : _ImpExp
    {
        /// <summary>
        /// Its columns are the file column names of the mappings that are transferred back. It is
        /// created in Init and filled in ExecuteDone.
        /// </summary>
        protected DataTable m_ExportedData;
        public Export(string xmlFunc, ColumnMappingCollection cmc)
            : base(xmlFunc, DbDirection.EXPORT, cmc)
        {
            // The table is built once here, so rows from repeated runs of the same object collect
            // in the same table.
            Init();
        }

        private void Init()
        {
            m_ExportedData = new DataTable();
            foreach (ColumnMapping mapping in m_ColumnMappings)
            {
                if (!mapping.m_NoTransferBack)
                {
                    // Every column is typed object, so values keep the runtime type the server
                    // returned, and the writers branch on that type.
                    m_ExportedData.Columns.Add(mapping.m_FileColumnName, typeof(object));
                }
            }
            m_ExportedData.TableName = m_XMLFuncName;
        }
        public override void ExecuteDone(DbXmlTask taskDone)
        {
            if (taskDone != null)
            {
                // The returned "exportdata" value is cast to DataTransferParams, and each of its
                // items becomes at most one row.
                DataTransferParams ret=(DataTransferParams)taskDone.GetVar("exportdata", true);
                for (int i = 0; i < ret.Length; i++)
                {
                    DataRow nRow = m_ExportedData.NewRow();
                    bool data_present = false;// data present checks if there is some real data which
                    //will be added into the data table
                    foreach (ColumnMapping mapping in m_ColumnMappings)
                    {
                        if (!mapping.m_NoTransferBack)
                        {
                            // if the following if is not fulfilled,
                            // this means that data were deallocated (concurrency handling)
                            if (!(ret[i] is DataTransferParam))
                            {
                                nRow[mapping.m_FileColumnName] = FindValue((string)ret[i], mapping.m_DbColumnName);
                            }
                            else
                            {
                                // A DataTransferParam item is read by db column name; Get returns
                                // null for a key it lacks.
                                nRow[mapping.m_FileColumnName] = ((DataTransferParam)ret[i]).Get(mapping.m_DbColumnName);
                            }
                            // A row is kept only if at least one transferred column is not DBNull.
                            // A row whose values all came back as DBNull is dropped.
                            if (nRow[mapping.m_FileColumnName] != System.DBNull.Value)  {
                                data_present = true;
                            }
                        }
                    }
                    if (data_present)
                    {
                        m_ExportedData.Rows.Add(nRow);
                    }
                }
            }
            // The base call runs after the table is filled, so the registered callback runs with
            // the new rows already in place.
            base.ExecuteDone(taskDone);
        }
        /// <summary>
        /// This method parses the CSV formatted string in a way that it finds
        /// substring keyed by string key located in string source
        /// </summary>
        /// <param name="source"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        protected string FindValue(string source, string key)
        {
            // The value is taken to start two characters after the key and to end at the next
            // "]]". For example, with source "xxNameABBob]]yy" and key "Name", index is 2,
            // lenlimit is 8, and the result is "Bob".
            int index = source.IndexOf(key);
            if (index == -1)
            {
                // This null becomes the column value in the exported row.
                return null;
            }
            int lenlimit = index + key.Length + 2;
            string subsource = source.Substring(lenlimit, source.Length - lenlimit);
            return subsource.Substring(0, subsource.IndexOf("]]"));
        }
        /// <summary>
        /// Export sends an empty list built from the mappings as its data argument; the rows come
        /// back in "exportdata".
        /// </summary>
        protected override object CreateDataParams()
        {
            return new DataTransferParams(m_ColumnMappings);
        }
    }
    /// <summary>
    /// Export which writes the exported data into a CSV or XML file
    /// </summary>
    public class CSVXMLExport : Export
    {
        public enum Format
        {
            CSV,XML
        }
        protected Format m_ExportFormat;
        /// <summary>
        /// Set once in the constructor; every run writes to this path and replaces any existing
        /// file.
        /// </summary>
        protected string m_ExportFileName;
        
        public CSVXMLExport(string xmlFunc, ColumnMappingCollection cmc,Format format,string filename)
            : base(xmlFunc, cmc)
        {
            m_ExportFormat = format;
            m_ExportFileName = filename;
        }

        public override void ExecuteDone(DbXmlTask taskDone)
        {
            // The exported table is filled by the base call first, and only then written to the
            // file; a write that failed is told to the user.
            base.ExecuteDone(taskDone);
            // The callback registered with CallAfterActionDone runs inside the base call, so it
            // runs before the file below is written.
            if (m_ExportedData != null)
            {
                bool written = true;
                // Only the two Format values are handled; written stays true for any other value.
                switch (m_ExportFormat)
                {
                    case Format.CSV:
                        written = WriteDataTableToCSVFile(m_ExportedData, m_ExportFileName);
                        break;
                    case Format.XML:
                        written = WriteDataTableToXMLFile(m_ExportedData, m_ExportFileName);
                        break;
                }
                // A failed write shows the text looked up by National.GetText, and the method
                // still returns normally.
                if (!written)
                {
                    MessageBox.Show(National.GetText("EXPORT_FILE_NOT_WRITTEN"));
                }
            }
        }

        /// <summary>
        /// Writes contents of data table into xml file
        /// </summary>
        /// <param name="data"></param>
        /// <param name="filename"></param>
        public static bool WriteDataTableToXMLFile(DataTable data, string filename)
        {
            // Errors of any kind are caught below and reported as false; the file may already be
            // partly written by then.
            bool ret = true;
            XmlTextWriter tw = null;
            try
            {
                // The append argument is false, so an existing file is overwritten.
                tw = new XmlTextWriter(new StreamWriter(filename, false));

                tw.WriteStartElement("root");
                tw.WriteWhitespace("\r\n\t");
                string tableName = data.TableName;
                // Layout: one table element carries the Name, Fields and Default attributes,
                // followed by one rec element per row with all of that row's values in its Rec
                // attribute.
                tw.WriteStartElement("table");
                tw.WriteAttributeString("Name", tableName);
                string fields = "";
                string vals = "";
                // Field names and default literals come from the value types in the first row. For
                // example, a decimal there gives default "0", a string gives two single quotes,
                // and any type not listed gives an empty default.
                if (data.Rows.Count > 0)
                {
                    foreach (DataColumn dtc in data.Columns)
                    {
                        // A column named "__pp" is left out of Fields and Default in this branch,
                        // but the rec loop below still writes its value.
                        if (dtc.ColumnName != "__pp")
                        {
                            string val = "";
                            if (data.Rows[0][dtc.ColumnName] is decimal)
                            {
                                val = "0";
                            }
                            else if (data.Rows[0][dtc.ColumnName] is string)
                            {
                                val = "''";
                            }
                            else if (data.Rows[0][dtc.ColumnName] is bool)
                            {
                                val = "false";
                            }
                            else if (data.Rows[0][dtc.ColumnName] is DateTime)
                            {
                                val = "#d1/1/1601 0:00:00#";
                            }
                            else if (data.Rows[0][dtc.ColumnName] is byte[])
                            {
                                val = "#b#";
                            }
                            fields += "," + dtc.ColumnName;
                            vals += "," + val;
                        }
                    }
                }
                else
                {
                    // With no rows there is no value type to inspect, so every column gets an
                    // empty default.
                    foreach (DataColumn dtc in data.Columns)
                    {
                        string val = "";
                        fields += "," + dtc.ColumnName;
                        vals += "," + val;
                    }
                }

                // Drops the leading comma that each append added; for example, ",Nick,Name"
                // becomes "Nick,Name".
                if (vals.Length > 0)
                {
                    vals = vals.Substring(1, vals.Length - 1);
                }
                if (fields.Length > 0)
                {
                    fields = fields.Substring(1, fields.Length - 1);
                }
                tw.WriteAttributeString("Fields", fields);
                tw.WriteAttributeString("Default", vals);
                
                tw.WriteWhitespace("\r\n\t");
                foreach (DataRow dr in data.Rows)
                {
                    string recs = "";
                    // Deleted and detached rows are skipped, because their current values cannot
                    // be read through the row indexer.
                    if (dr.RowState != DataRowState.Deleted && dr.RowState != DataRowState.Detached)
                    {
                        foreach (DataColumn dtc in data.Columns)
                        {
                            // A value of a type not listed here, including DBNull, adds nothing,
                            // not even a comma, so the later values in Rec move one place left.
                            if (dr[dtc.ColumnName] is decimal)
                            {
                                recs += "," + Convert.ToString(dr[dtc.ColumnName]);
                            }
                            else if (dr[dtc.ColumnName] is string)
                            {
                                // A quote or backslash is written after a backslash, as the string literals read.
                                recs += ",'" + Convert.ToString(dr[dtc.ColumnName]).Replace("\\", "\\\\").Replace("'", "\\'") + "'";
                            }
                            else if (dr[dtc.ColumnName] is bool)
                            {
                                // Convert.ToString gives "True" or "False", which is lowered to
                                // "true" or "false".
                                recs += "," + Convert.ToString(dr[dtc.ColumnName]).ToLower();
                            }
                            else if (dr[dtc.ColumnName] is DateTime)
                            {
                                // "#d...#" in the French form, as date literals read.
                                recs += ",#d" + Convert.ToString(dr[dtc.ColumnName], new System.Globalization.CultureInfo("fr-FR")) + "#";
                            }
                            else if (dr[dtc.ColumnName] is byte[])
                            {
                                // Two hex digits a byte, as "#b...#" reads them.
                                recs += ",#b" + BitConverter.ToString((byte[])dr[dtc.ColumnName]).Replace("-", "") + "#";
                            }
                        }
                        if (recs.Length > 0)
                        {
                            recs = recs.Substring(1, recs.Length - 1);
                        }
                        tw.WriteStartElement("rec");
                        tw.WriteAttributeString("Rec", recs);
                        tw.WriteEndElement();
                        tw.WriteWhitespace("\r\n\t");
                    }

                }
                // Closes the table element first, then the root element.
                tw.WriteEndElement();
                tw.WriteWhitespace("\r\n");
                tw.WriteEndElement();
            }
            catch
            {
                ret = false;
            }
            finally
            {
                if (tw != null)
                {
                    // Closing the XmlTextWriter also closes the StreamWriter under it, which
                    // flushes the text to the file.
                    tw.Close();
                }
            }

            return ret;
        }
        public static bool WriteDataTableToCSVFile(DataTable data, string filename)
        {
            // The current culture's list separator is used both here and in ReadCSV, so a file
            // reads back correctly under the same culture settings it was written with.
            string TAB = System.Globalization.CultureInfo.CurrentCulture.TextInfo.ListSeparator;
            bool complete = true;
            TextWriter tw = null;
            try
            {
                // Encoding.Default matches the encoding ReadCSV uses to read the file.
                tw = new StreamWriter(filename, false, Encoding.Default);
                string titles = "";
                // The header line holds the exported table's column names, which are the mappings'
                // file column names.
                foreach (DataColumn dtc in data.Columns)
                {
                    titles += TAB + dtc.ColumnName;
                }
                if (titles.Length > 0)
                {
                    // Removes the leading separator; the separator's own length is used because it
                    // can be longer than one character.
                    titles = titles.Substring(TAB.Length, titles.Length - TAB.Length);
                }
                tw.WriteLine(titles);
                foreach (DataRow dr in data.Rows)
                {
                    string recs = "";
                    if (dr.RowState != DataRowState.Deleted && dr.RowState != DataRowState.Detached)
                    {
                        foreach (DataColumn dtc in data.Columns)
                        {
                            // Strings are wrapped in single quotes without escaping, dates in "#"
                            // using the current culture's format, and byte arrays as "#b" followed
                            // by hex.
                            if (dr[dtc.ColumnName] is decimal)
                            {
                                recs += TAB + Convert.ToString(dr[dtc.ColumnName]);
                            }
                            else if (dr[dtc.ColumnName] is string)
                            {
                                recs += TAB + "'" + Convert.ToString(dr[dtc.ColumnName]) + "'";
                            }
                            else if (dr[dtc.ColumnName] is bool)
                            {
                                recs += TAB + Convert.ToString(dr[dtc.ColumnName]).ToLower();
                            }
                            else if (dr[dtc.ColumnName] is DateTime)
                            {
                                recs += TAB + "#" + Convert.ToString(dr[dtc.ColumnName]) + "#";
                            }
                            else if (dr[dtc.ColumnName] is byte[])
                            {
                                recs += TAB + "#b" + BitConverter.ToString((byte[])dr[dtc.ColumnName]).Replace("-", "") + "#";
                            }
                            else
                            {
                                // Any other value, such as DBNull, leaves an empty field, which
                                // keeps the column count the same as the header's.
                                recs += TAB;
                            }
                        }
                        if (recs.Length > 0)
                        {
                            recs = recs.Substring(TAB.Length, recs.Length - TAB.Length);
                        }
                        tw.WriteLine(recs);
                    }

                }
            }
            catch
            {
                complete = false;
            }
            finally
            {
                if (tw != null)
                {
                    tw.Close();
                }
            }

            return complete;
        }     
    }
    /// <summary>
    /// CSVXMLImport provides importing data from CSV or XML files.
    /// </summary>
    public class CSVXMLImport : Import
    {
        /// <summary>
        /// A ".csv" extension in any letter case is parsed locally. Any other file is handed to
        /// DbXmlExecutor.AddFile, and the named table is read back from there.
        /// </summary>
        public CSVXMLImport(string xmlFunc, ColumnMappingCollection cmc, string filename,string tableName)
            : base(xmlFunc, cmc)
        {
            FileInfo fi = new FileInfo(filename);
            if (string.Compare(fi.Extension, ".csv", true) == 0)
            {
                ReadCSV(fi.FullName);
            }
            else
            {
                try
                {
                    // The table is fetched before the job's items are deleted, and DeleteItems
                    // runs before the null check, so the items are deleted even when the table is
                    // missing.
                    int jobid = DbXmlExecutor.AddFile(fi.DirectoryName, fi.Name);
                    DbXmlTable workingTable = DbXmlExecutor.GetTable(tableName);
                    SetDataForImport(workingTable);
                    DbXmlExecutor.DeleteItems(jobid);
                    if (workingTable == null)
                    {
                        throw new ImportException(ImportException.ErrorCode.TABLENOTFOUND);
                    }
                }
                catch
                {
                    // Every failure in the block above ends here, including the TABLENOTFOUND
                    // thrown just before. The object is marked not ready and TABLENOTFOUND is
                    // thrown again, so this branch never reports any other code.
                    m_IsReady = false;
                    throw new ImportException(ImportException.ErrorCode.TABLENOTFOUND);
                }
            }
        }

        /// <summary>
        /// Reads csv and copies the header defined in it to data table
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        protected bool ReadCSV(string filename)
        {
            // Must be the same separator that WriteDataTableToCSVFile wrote with.
            string TAB = System.Globalization.CultureInfo.CurrentCulture.TextInfo.ListSeparator;
            m_DataTable = new DataTable();
            // The file is opened before the try block, so a file that cannot be opened throws
            // IOException straight to the caller; ImportDialog reports that as the file being in
            // use.
            StreamReader sr = new StreamReader(filename, Encoding.Default);
            bool complete = true;
            try
            {
                string line = sr.ReadLine();
                int row = 0;
                while (line != null)
                {
                    // The first line (row 0) defines the columns, and every later non-empty line
                    // is a data row.
                    if (row++ > 0)
                    {
                        if (line != "")
                        {
                            // Splits on each character of the separator; quotes do not protect a
                            // separator inside a value.
                            string[] parts = line.Split(TAB.ToCharArray());
                            DataRow dr = m_DataTable.NewRow();
                            // dr[i] throws when a line has more fields than the header has
                            // columns, and the catch below turns that into BADFILEFORMAT.
                            for (int i = 0; i < parts.Length; i++)
                            {
                                decimal number;
                                // Numbers are tried first, so an unquoted field such as 12 becomes
                                // the decimal 12, while a quoted '12' fails the parse and stays a
                                // string.
                                if (decimal.TryParse(parts[i], out number))
                                {
                                    dr[i] = number;
                                }
                                else
                                { 
                                    // 'abc' loses both quotes, and abc' loses only the trailing
                                    // one. A lone quote makes Substring throw, which is reported
                                    // as BADFILEFORMAT.
                                    if( parts[i].StartsWith("'") && parts[i].EndsWith("'"))
                                    {
                                        dr[i] = parts[i].Substring(1, parts[i].Length - 2);
                                    }
                                    else if (!parts[i].StartsWith("'") && parts[i].EndsWith("'"))
                                    {
                                        dr[i] = parts[i].Substring(0, parts[i].Length - 1);
                                    }
                                    else if (parts[i].StartsWith("#") && parts[i].EndsWith("#"))
                                    {
                                        DateTime time;
                                        // A "#"-wrapped field that parses as a date becomes a
                                        // DateTime. One that does not parse, such as a "#b...#"
                                        // byte field, leaves the cell empty.
                                        if (DateTime.TryParse(parts[i].Substring(1, parts[i].Length - 2), out time))
                                        {
                                            dr[i] = time;
                                        }

                                    }
                                    else
                                    {
                                        // Other text is stored exactly as written.
                                        dr[i] = parts[i];
                                    }
                                }
                            }
                            m_DataTable.Rows.Add(dr);
                        }
                    }
                    else
                    {
                        string[] cols = line.Split(TAB.ToCharArray());
                        for (int i = 0; i < cols.Length; i++)
                        {
                            // Every column is typed object; duplicate header names make
                            // Columns.Add throw, which is reported as BADFILEFORMAT.
                            m_DataTable.Columns.Add(cols[i],typeof(object));
                        }
                    }
                    line = sr.ReadLine();
                }

            }
            catch
            {
                complete = false;
                // The original exception is dropped; only the BADFILEFORMAT code reaches the
                // caller.
                throw new ImportException(ImportException.ErrorCode.BADFILEFORMAT);
            }
            finally
            {
                sr.Close();
            }
            return complete;
        }
    }
    
    /// <summary>
    /// Class handling directly what happens when the user pushes in the export window
    /// on any file type
    /// </summary>
    public class ExportDialog
    {
        /// <summary>
        /// Null when the save dialog was cancelled, which the init out value reports as false.
        /// </summary>
        protected CSVXMLExport m_Export;
        protected string m_FuncName;
        protected ColumnMappingCollection m_ColumnMappings;

        /// <summary>
        /// Shows the save dialog during construction; init is true only when the user confirms a
        /// file.
        /// </summary>
        public ExportDialog(string xmlFuncName, ColumnMappingCollection cmc,out bool init)
        {
            m_FuncName = xmlFuncName;
            m_ColumnMappings = cmc;
            init = Init();
        }

        private bool Init()
        {
            SaveFileDialog df = new SaveFileDialog();
            df.Filter = "CSV files (*.csv)|*.csv|XML files (*.xml)|*.xml";
            if (df.ShowDialog() == DialogResult.OK)
            {
                FileInfo fi = new FileInfo(df.FileName);
                // For any other extension, the format is XML and that extension is replaced with
                // .xml; for example, "data.txt" becomes "data.xml".
                string orgFile = fi.FullName.Replace(fi.Extension, ".xml");
                CSVXMLExport.Format format=CSVXMLExport.Format.XML;
                // Compared case-sensitively, unlike CSVXMLImport, so ".CSV" falls to the default:
                // it is replaced with ".xml" and written as XML.
                if (string.Compare(fi.Extension, ".csv", false) == 0)
                {
                    format = CSVXMLExport.Format.CSV;
                    orgFile = fi.FullName;
                }
                else if (string.Compare(fi.Extension, ".xml", false) == 0)
                {
                    format = CSVXMLExport.Format.XML;
                    orgFile = fi.FullName;
                }
                m_Export = new CSVXMLExport(m_FuncName, m_ColumnMappings, format, orgFile);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Must be called before Start for the value to be sent with the call.
        /// </summary>
        public void AddControlParam(string key,object value)
        {
            m_Export.AddControlParam(key, value);
        }

        /// <summary>
        /// After a run this reads the returned control data, not the values that were added. It
        /// returns null for a missing key or when the data is not a TransferParam.
        /// </summary>
        public object GetControlParam(string key)
        {
            if (m_Export.ControlTransferData is TransferParam)
            {
                if (((TransferParam)m_Export.ControlTransferData).Has(key))
                {
                    return ((TransferParam)m_Export.ControlTransferData).Get(key);
                }
            }
            return null;
        }

        /// <summary>
        /// Replaces any callback registered earlier.
        /// </summary>
        public void AfterDone(_ImpExp.ActionDone done)
        {
            m_Export.CallAfterActionDone(done);
        }

        public void Start()
        {
            m_Export.Execute();
        }
    }
    /// <summary>
    /// Shows the open dialog in its constructor. m_Import stays null when the user cancels or
    /// loading fails, and the public methods then do nothing or return null.
    /// </summary>
    public class ImportDialog
    {
        protected CSVXMLImport m_Import;
        protected string m_FuncName;
        protected ColumnMappingCollection m_ColumnMappings;
        protected string m_TableName;

        public ImportDialog(string xmlFuncName, ColumnMappingCollection cmc,string tableName)
        {
            m_FuncName = xmlFuncName;
            m_ColumnMappings = cmc;
            m_TableName = tableName;
            Init();
        }
        public void AddControlParam(string key, object value)
        {
            if (m_Import != null)
            {
                m_Import.AddControlParam(key, value);
            }
        }
        public object GetControlParam(string key)
        {
            if (m_Import == null)
            {
                return null;
            }
            if (m_Import.ControlTransferData is TransferParam)
            {
                if (((TransferParam)m_Import.ControlTransferData).Has(key))
                {
                    return ((TransferParam)m_Import.ControlTransferData).Get(key);
                }
            }
            return null;
        }

        private void Init()
        {
            OpenFileDialog df = new OpenFileDialog();
            df.Filter = "CSV files (*.csv)|*.csv|XML files (*.xml)|*.xml";
            if (df.ShowDialog() == DialogResult.OK)
            {
                FileInfo fi = new FileInfo(df.FileName);
                try
                {
                    m_Import = new CSVXMLImport(m_FuncName, m_ColumnMappings, fi.FullName, m_TableName);
                    // Registers ImportDone as the callback; a later AfterDone call replaces it.
                    m_Import.CallAfterActionDone(new _ImpExp.ActionDone(ImportDone));
                }
                catch (ImportException ie)
                {
                    // Only constructor errors are caught here, and m_Import stays null after them.
                    // BADTABLESCHEMA comes from CreateDataParams and is thrown by Start.
                    if (ie.m_ErrorCode == ImportException.ErrorCode.BADTABLESCHEMA)
                    {
                        MessageBox.Show(National.GetText("IMPORT_BADTABLESCHEMA"));
                    }
                    if (ie.m_ErrorCode == ImportException.ErrorCode.BADFILEFORMAT)
                    {
                        MessageBox.Show(National.GetText("IMPORT_BADFILEFORMAT"));
                    }
                    if (ie.m_ErrorCode == ImportException.ErrorCode.TABLENOTFOUND)
                    {
                        MessageBox.Show(National.GetText("IMPORT_TABLENOTFOUND"));
                    }
                }
                catch (IOException)
                {
                    // This IOException comes from opening the CSV file in ReadCSV, which happens
                    // outside its try block.
                    MessageBox.Show(National.GetText("IMPORT_FILEINUSE"));
                }
                
            }
        }

        /// <summary>
        /// An ImportException raised while the data params are built propagates to the caller of
        /// Start.
        /// </summary>
        public void Start()
        {
            if (m_Import != null)
            {
                m_Import.Execute();
            }
        }

        public void AfterDone(_ImpExp.ActionDone done)
        {
            if (m_Import != null)
            {
                m_Import.CallAfterActionDone(done);
            }
        }

        /// <summary>
        /// Default callback; it does nothing unless a subclass overrides it.
        /// </summary>
        protected virtual void ImportDone(object outparams)
        {
            
        }
    }

    #endregion

    #region preparedparameter_handling
    public class PreparedColumnMappingCollections
    {
        public enum PreparedCollections
        {
            TELNUMS
        }
        /// <summary>
        /// Returns null for any value other than TELNUMS.
        /// </summary>
        public static ColumnMappingCollection GetColumnMappingCollection(PreparedCollections pc)
        {
            ColumnMappingCollection cmc = null;
            if (pc == PreparedCollections.TELNUMS)
            {
                // The first five mappings have no default, so an import file lacking any of these
                // columns fails with BADTABLESCHEMA.
                ColumnMapping num1 = new ColumnMapping("Nick", "Prezdivka");
                ColumnMapping num2 = new ColumnMapping("Name", "Jmeno");
                ColumnMapping num3 = new ColumnMapping("Contact_Scheme", "Schema");
                ColumnMapping num4 = new ColumnMapping("Contact_Prefix", "PrefixID");
                ColumnMapping num5 = new ColumnMapping("Contact_pInfo", "CisloURL");
                // Only this mapping is parsed as a number; a value that fails to parse becomes -1.
                ColumnMapping num6 = new ColumnMapping("RingPatternId", "RingTon", -1,false); num6.m_CheckType = ColumnMapping.CheckType.DECIMAL;
                // The remaining mappings have defaults, -1 for ids and "DEFAULT" for types, which
                // are used when the file lacks the column; all of them are transferred back in
                // exports.
                ColumnMapping num11 = new ColumnMapping("CFNADest_Id", "CFNAId", -1, false);
                ColumnMapping num12 = new ColumnMapping("CFNADest_Type", "CFNAType", "DEFAULT", false);
                ColumnMapping num13 = new ColumnMapping("CFUDest_Id", "CFUId", -1, false);
                ColumnMapping num14 = new ColumnMapping("CFUDest_Type", "CFUType", "DEFAULT", false);
                ColumnMapping num15 = new ColumnMapping("CFECDest_Id", "CFECId", -1, false);
                ColumnMapping num16 = new ColumnMapping("CFECDest_Type", "CFECType", "DEFAULT", false);
                // The order given here is the column order of the exported table.
                cmc = ColumnMappingCollection.Create(num1, num2, num3, num4, num5, num6, num11, num12, num13, num14, num15, num16); 
            }
            return cmc;
        }
    }
    #endregion
}
