/*
 * Imports a company profile (company, group hierarchy, users and their stations) from an XML file,
 * or from a CSV file it first converts to XML, and exports the same data back to either format.
 * Both directions run as chains of DbXmlExecutor tasks in which each task's completion callback
 * starts the next step, one profile row or one user at a time, with row indexes, result lists and
 * the writer shared as fields. Every 128th item, or once a second has passed, a chain waits for a
 * 1 ms Windows Forms timer tick so the message loop can run before it goes on. An import that is
 * not add-new-only ends by deleting groups off the imported paths and users whose names are not in
 * the file, then reports counts through a callback or a message. All progress lives in instance
 * fields, so one instance carries one run at a time.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.IO;
using System.Text;
using System.Collections;
using System.Globalization;
using Wrapper;
using CommonUtils;
using AdminAPI;
using AdminAPI.CC.Add;
using AdminAPI.CC.Wizards;
using TracePrinting;

namespace AdminAPI.CC.Add
{
public class CompanyProfileImport
{

	/// <summary>
	/// Imported profile table. Its column order decides which columns count as company structure,
	/// user data or station data (see XmlCPParameterArray).
	/// </summary>
	protected DbXmlTable m_CompanyProfileTable;

	/// <summary>
	/// Index of the next profile row to import. Once ImportUser advances it, it equals the
	/// one-based number of the row in progress, and at the end the number of rows imported.
	/// </summary>
	protected int m_CPRow = 0;
	/// <summary>
	/// Next position in m_DeleteUsers. When that chain ends it equals the number of users deleted,
	/// which the final message shows.
	/// </summary>
	protected int m_DURow = 0;
	/// <summary>
	/// Next position in m_DeleteGroups. When that chain ends it equals the number of groups
	/// deleted.
	/// </summary>
	protected int m_DGRow = 0;

	/// <summary>
	/// Row numbers for which CCImportUser reported that the user already existed.
	/// </summary>
	protected ArrayList m_ExistingUserRows;
	/// <summary>
	/// Row numbers for which CCImportUser reported a login conflict.
	/// </summary>
	protected ArrayList m_ConflictingLogins;
	/// <summary>
	/// Row numbers for which CCImportUser reported that the stations already existed.
	/// </summary>
	protected ArrayList m_ExistingStationRows;
	/// <summary>
	/// Name paths (company, then group names) of every imported row. DeleteGroupItemsNotInList
	/// keeps the groups on these paths.
	/// </summary>
	protected ArrayList m_AffectedGroups;
	protected ArrayList m_DeleteUsers;
	protected ArrayList m_DeleteGroups;

	/// <summary>
	/// When false, CCImportUser gets true as its first argument, and groups and users not named in
	/// the file are deleted after the last row.
	/// </summary>
	protected bool m_AddNewOnly;

	protected enum Error
	{
		BAD_FILE,
		NO_TABLE,
		BAD_COLUMNS,
		FILE_IN_USE,
		DB_ERROR
	}

	/// <summary>
	/// Handle from DbXmlExecutor.AddFile. A value of -1 means the file could not be loaded.
	/// </summary>
	protected int m_XmlHandle;

	/// <summary>
	/// Group paths built at export start. BuildRecord matches them to users by the Id of the path's
	/// last group.
	/// </summary>
	protected CompStructure[] m_ExportGroups;
	/// <summary>
	/// Users from the all-users GetTablesForExport call. BuildRecord walks them by
	/// m_ExportUserIndex.
	/// </summary>
	protected DbXmlDataRow m_ExportUsers;
	protected DbXmlDataRow m_ExportStations;
	/// <summary>
	/// Replaced by each per-user GetTablesForExport call, as is m_ExportStations, so both hold the
	/// current user's rows.
	/// </summary>
	protected DbXmlDataRow m_ExportBundles;
	/// <summary>
	/// Comes only from the all-users call and stays for the whole export.
	/// </summary>
	protected DbXmlDataRow m_ExportRingGroups;
	protected string m_ExportFile = null;
	/// <summary>
	/// Index of the next user to export. After the last record it is the number of users written.
	/// </summary>
	protected int m_ExportUserIndex = 0;
	/// <summary>
	/// Count of leading export columns taken by the company structure. PrepareExportColumns sets
	/// it.
	/// </summary>
	protected int m_StructureLength;
	/// <summary>
	/// Null until DoExport's first pass builds the columns and writes the header. Export sets it
	/// back to null so a new run writes a new header.
	/// </summary>
	ExportCols[] m_ExportColumns = null;
	protected decimal m_ExportUserId;
	/// <summary>
	/// Maps station column names to the fragments PrepareStationData looks for in station names.
	/// </summary>
	Hashtable m_StationTypes;
	protected StreamWriter m_Writer;

	/// <summary>
	/// Columns whose longest value sets the numbering plan length sent when the import ends.
	/// </summary>
	protected string[] m_InternalLines = { "LineI", "LineII", "SIP" };

	/// <summary>
	/// CSV header columns that must be present. CheckColumnNames reports a missing one by its index
	/// in this array.
	/// </summary>
	string[] m_RequestedColumns = { "Name", "LineI", "LineII", "SIP", "Privat", "GSM", "Bundle", "BundleNumber", "MailAddress" };

	public enum Format
	{
		XML,
		CSV
	};

	protected Format m_ExportFormat = Format.XML;
	/// <summary>
	/// Converted XML file that ImportDone deletes. While the CSV is being converted it holds only
	/// the file name, and afterwards the full path. It is null when the source was read directly.
	/// </summary>
	string m_TemporalFile = null;

	/// <summary>
	/// Length of the longest LineI, LineII or SIP value seen by ImportUser.
	/// </summary>
	protected int m_NumberingPlanLength = 0;

	/// <summary>
	/// Wraps one profile row so it can be passed to a DbXmlExecutor task and read either by
	/// position or by column name.
	/// </summary>
	protected class XmlCPParameterArray : IDbXmlArray, IDbXmlStruct
	{
		private DataRow m_Parameters;
		private DataTable m_Table;

		public enum ProfilePart
		{
			CompanyStructure = 0,
			UserData,
			StationsData
		};

		public XmlCPParameterArray(DataRow parameterRow)
		{
			m_Parameters = parameterRow;
			m_Table = parameterRow.Table;
		}

		/// <summary>
		/// Splits the row's columns in table order. Columns before the first user column are
		/// company structure, the columns listed in userDataColumns are user data, and every other
		/// column after that point is station data. Example: Company, Group1, Name, Login, LineI,
		/// GSM gives structure {Company, Group1}, user {Name, Login} and stations {LineI, GSM}.
		/// </summary>
		public XmlCPParameterArray(DataRow parameterRow, ProfilePart part)
		{
			DataTable companyStructTable = new DataTable();
			DataTable userDataTable = new DataTable();
			DataTable stationDataTable = new DataTable();

			string[] userDataColumns = new string[]
			{   "Name",
				"Login",
				"Rights",
				"MailAddress",
				"Language",
				"Permisions"
			};

			// Set by the first user column. From then on non-user columns go to the station table,
			// so structure columns must come before any user column.
			bool userItemsReached = false;

			foreach (DataColumn dc in parameterRow.Table.Columns)
			{
				if (Array.IndexOf<string>(userDataColumns, dc.ColumnName) >= 0)
				{
					userItemsReached = true;
					userDataTable.Columns.Add(dc.ColumnName);
				}
				else
				{
					if (userItemsReached)
					{
						stationDataTable.Columns.Add(dc.ColumnName);
					}
					else
					{
						companyStructTable.Columns.Add(dc.ColumnName);
					}
				}
			}

			switch (part)
			{
				case ProfilePart.CompanyStructure:
					m_Table = companyStructTable;
					break;
				case ProfilePart.UserData:
					m_Table = userDataTable;
					break;
				case ProfilePart.StationsData:
					m_Table = stationDataTable;
					break;
				default:
					m_Table = parameterRow.Table;
					break;
			}

			// ImportRow copies the values into the part's own table by column name. Writes through
			// the indexers therefore change this copy, not m_CompanyProfileTable.
			m_Table.ImportRow(parameterRow);
			m_Parameters = m_Table.Rows[0];
		}

		public object this[string name]
		{
			get
			{
				return returnValue(name);
			}
			set
			{
				m_Parameters[name] = value;
			}
		}

		public object this[int index]
		{
			get
			{
				return returnValue(index);
			}
			set
			{
				m_Parameters[index] = value;
			}
		}

		/// <summary>
		/// A column this part lacks reads as an empty string rather than throwing. GroupNumber
		/// columns come back as decimal when their text parses (the text "12" gives 12m) and
		/// otherwise as stored.
		/// </summary>
		protected object returnValue(string name)
		{
			if (!m_Parameters.Table.Columns.Contains(name))
			{
				return "";
			}
			else if (name.StartsWith("GroupNumber"))
			{
				decimal groupNum;
				if (decimal.TryParse(m_Parameters[name].ToString(), out groupNum))
				{
					return groupNum;
				}
			}
			return m_Parameters[name];
		}

		/// <summary>
		/// Applies the same rules by position. An index at or past the column count reads as an
		/// empty string.
		/// </summary>
		protected object returnValue(decimal index)
		{
			int i = Convert.ToInt32(index);

			if (m_Parameters.Table.Columns.Count <= index)
			{
				return "";
			}
			string s_name = m_Parameters.Table.Columns[i].ColumnName;

			if (s_name.StartsWith("GroupNumber"))
			{
				decimal groupNum;
				if (decimal.TryParse(m_Parameters[s_name].ToString(), out groupNum))
				{
					return groupNum;
				}
			}
			return m_Parameters[i];
		}

		public object Get(decimal index)
		{
			return returnValue(index);
		}

		public void Set(decimal index, object value)
		{
			m_Parameters[(int)index] = value;
		}

		/// <summary>
		/// Number of columns in this part. CreateCompStructure uses it as its loop bound.
		/// </summary>
		public decimal Length
		{
			get { return m_Parameters.ItemArray.Length; }
		}

		public object Get(string member)
		{
			return returnValue(member);
		}

		public void Set(string member, object value)
		{
			m_Parameters[member] = value;
		}

		/// <summary>
		/// Checks the columns of this part only, not those of the full profile row.
		/// </summary>
		public bool Has(string member)
		{
			return m_Table.Columns.Contains(member);
		}
	}

	/// <summary>
	/// One level of a group path. ToString returns the name, so CompStructure.Equals compares
	/// levels by name.
	/// </summary>
	protected class StructureItem
	{
		public decimal Id;
		public string Name;

		public StructureItem(decimal id, string name)
		{
			this.Id = id;
			this.Name = name;
		}

		public override string ToString()
		{
			return Name;
		}
	}

	/// <summary>
	/// A group path ordered from the company root down to one group, with Id holding that last
	/// group's Id. Paths built by CreateCompStructure hold plain column values instead of
	/// StructureItems.
	/// </summary>
	protected class CompStructure : ArrayList
	{
		public decimal Id = 0;
		public bool FromDataTable = false;

		/// <summary>
		/// Paths match when they have the same length and each level's text is equal, so a database
		/// path equals an imported one with the same names whatever their Ids.
		/// </summary>
		public bool Equals(CompStructure structure)
		{
			if (this.Count != structure.Count)
			{
				return false;
			}

			for (int i = 0; i < this.Count; i++)
			{
				if (this[i].ToString() != structure[i].ToString())
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Copies the rows into a table that has only Id, Name and GroupId, so Build(DataTable) can
		/// look parents up with Select. ImportRow fills these columns by name.
		/// </summary>
		public static CompStructure[] Build(DbXmlDataRow rows)
		{
			DataTable groups = new DataTable();
			groups.Columns.Add("Id", Type.GetType("System.Decimal"));
			groups.Columns.Add("Name", Type.GetType("System.String"));
			groups.Columns.Add("GroupId", Type.GetType("System.Decimal"));

			for (int d = 0; d < rows.Length; d++)
			{
				groups.ImportRow(rows.GetRow(d));
			}

			return Build(groups);
		}

		/// <summary>
		/// Makes one path per row that is neither deleted nor detached. It walks GroupId upward,
		/// inserting each parent at the front, until GroupId is -1 or the parent is absent.
		/// Example: Sales (Id 5, GroupId 2) under North (Id 2, GroupId 1) under Acme (Id 1, GroupId
		/// -1) gives [Acme, North, Sales] with Id 5.
		/// </summary>
		public static CompStructure[] Build(DataTable table)
		{
			CompStructure[] groups;
			CompStructure tmp;
			ArrayList existing = new ArrayList();

			foreach (DataRow dr in table.Rows)
			{
				if (dr.RowState != DataRowState.Deleted && dr.RowState != DataRowState.Detached)
				{
					existing.Add(dr);
				}
			}

			groups = new CompStructure[existing.Count];

			for (int i = 0; i < groups.Length; i++)
			{
				DataRow dr = (DataRow)existing[i];

				tmp = new CompStructure();
				tmp.Add(new StructureItem((decimal)dr["Id"], (string)dr["Name"]));

				tmp.Id = (decimal)dr["Id"];
				tmp.FromDataTable = true;

				while ((decimal)dr["GroupId"] != -1)
				{
					DataRow[] parentDr = table.Select("Id=" + dr["GroupId"]);
					if (parentDr.Length > 0)
					{
						dr = parentDr[0];
						tmp.Insert(0, new StructureItem((decimal)dr["Id"], (string)dr["Name"]));
					}
					else
					{
						// A missing parent ends the walk, so the path then starts below the root.
						break;
					}
				}

				groups[i] = tmp;
			}
			return groups;
		}
	}

	/// <summary>
	/// colName is where the value is looked up. exportName is the header text and the key in the
	/// record's value table.
	/// </summary>
	protected class ExportCols
	{
		public string colName;
		public string exportName;

		public ExportCols(string cName, string eName)
		{
			this.colName = cName;
			this.exportName = eName;
		}

		public ExportCols(string name)
			: this(name, name)
		{
		}

		public void Set(string cName, string eName)
		{
			this.colName = cName;
			this.exportName = eName;
		}

		public void Set(string name)
		{
			this.colName = name;
			this.exportName = name;
		}
	}

	/// <summary>
	/// Add replaces the value of an existing key instead of throwing, so later station matches
	/// overwrite earlier ones.
	/// </summary>
	protected class StationsTable : Hashtable
	{
		public override void Add(object key, object value)
		{
			if (this.ContainsKey(key))
			{
				this[key] = value;
				return;
			}
			base.Add(key, value);
		}

	}

	/// <summary>
	/// When null, messages go to a message box. Otherwise they replace this control's text, with
	/// "\n" turned into Environment.NewLine.
	/// </summary>
	protected Control m_ResultBox;

	public CompanyProfileImport()
		: this(null)
	{
	}

	/// <summary>
	/// Both timers start disabled. A chain enables one to resume on the next tick, and each tick
	/// handler disables it first so it fires once.
	/// </summary>
	public CompanyProfileImport(Control resultControl)
	{
		m_ResultBox = resultControl;
		m_StationTypes = new Hashtable();

		// Values are matched against station names. The leading space in " I" and " II" makes them
		// match only a separate final word.
		m_StationTypes.Add("LineI", " I");
		m_StationTypes.Add("LineII", " II");
		m_StationTypes.Add("GSM", "GSM");
		m_StationTypes.Add("SIP", "SIP");
		m_StationTypes.Add("Privat", "Privat");
		m_StationTypes.Add("EmailI", "Email I");
		m_StationTypes.Add("EmailII", "Email II");

		m_ImportTimer = new Timer();
		m_ImportTimer.Enabled = false;
		m_ImportTimer.Interval = 1;
		m_ImportTimer.Tick += new EventHandler(ImportTimer_Tick);

		m_ExportTimer = new Timer();
		m_ExportTimer.Enabled = false;
		m_ExportTimer.Interval = 1;
		m_ExportTimer.Tick += new EventHandler(ExportTimer_Tick);
	}

	/// <summary>
	/// Last non-empty company name seen. Rows with an empty Company column take this name. It is
	/// public and Import does not clear it, so it carries over between runs and a caller can preset
	/// it.
	/// </summary>
	public string m_InsertingCompanyName = null;
	protected bool m_AssignToPort;

	public bool Import(bool addNewOnly, bool assignToPort, string filepath)
	{
		return Import(addNewOnly, assignToPort, filepath, null);
	}

	/// <summary>
	/// Returns false, after showing an error, when the file cannot be read or lacks the table. True
	/// means the chain has started, and its result comes later: done gets the final message when
	/// given, and otherwise the message is shown.
	/// </summary>
	public bool Import(bool addNewOnly, bool assignToPort, string filepath, SaveDone done)
	{
		m_AddNewOnly = addNewOnly;
		m_CPRow = 0;
		m_TemporalFile = null;
		m_AssignToPort = assignToPort;
		m_SaveDone = done;

		FileInfo fileinfo = new FileInfo(filepath);

		m_TickNeeded = Environment.TickCount;

		if (fileinfo.Extension.Equals(".csv", StringComparison.InvariantCultureIgnoreCase))
		{
			// ".xml" is added to the whole name, so "A.csv" becomes "A.csv.xml" and the converter
			// writes over neither the source file nor an "A.xml" beside it.
			m_TemporalFile = fileinfo.Name + ".xml";

			try
			{
				// Opening a file that another program holds throws IOException, which is reported
				// as FILE_IN_USE.
				int errorNum = CheckColumnNames(fileinfo.FullName);
				if (errorNum > -1)
				{
					// pars carries the missing column's name and the path of a newly written
					// sample header file, and both message texts are formatted with them.
					ShowErrorMessage(Error.BAD_COLUMNS, m_RequestedColumns[errorNum], CreateSampleCSVFile());
					return false;
				}
			}
			catch (IOException)
			{
				ShowErrorMessage(Error.FILE_IN_USE);

				return false;
			}

			// The XML is written next to the source. A record with more fields than the header
			// fails the conversion.
			if (!ReadWriteCSVCompanyProfileFile(fileinfo.FullName, fileinfo.DirectoryName + "/" + m_TemporalFile))
			{
				ShowErrorMessage(Error.BAD_FILE);
				return false;
			}

			m_XmlHandle = DbXmlExecutor.AddFile(fileinfo.DirectoryName, m_TemporalFile);
			// From here on m_TemporalFile holds the full path, so ImportDone can delete the file.
			m_TemporalFile = fileinfo.DirectoryName + "/" + m_TemporalFile;
		}
		else if (fileinfo.Extension.Equals(".xml", StringComparison.InvariantCultureIgnoreCase))
		{
			m_XmlHandle = DbXmlExecutor.AddFile(fileinfo.DirectoryName, fileinfo.Name);
		}
		else if (IsXML(fileinfo.FullName))
		{
			m_XmlHandle = DbXmlExecutor.AddFile(fileinfo.DirectoryName, fileinfo.Name);
		}
		else
		{
			if (!ReadWriteCSVCompanyProfileFile(fileinfo.FullName, fileinfo.DirectoryName + "/" + fileinfo.Name + ".xml"))
			{
				ShowErrorMessage(Error.BAD_FILE);
				return false;
			}

			m_XmlHandle = DbXmlExecutor.AddFile(fileinfo.DirectoryName, fileinfo.Name + ".xml");
			m_TemporalFile = fileinfo.DirectoryName + "/" + fileinfo.Name + ".xml";
		}

		if (m_XmlHandle == -1)
		{
			ShowErrorMessage(Error.BAD_FILE);
			return false;
		}

		// The rows must come in a table named CompanyProfile that has a SIP column. Otherwise the
		// import stops with NO_TABLE.
		m_CompanyProfileTable = DbXmlExecutor.GetTable("CompanyProfile");
		DbXmlExecutor.DeleteItems(m_XmlHandle);

		if (m_CompanyProfileTable == null || (!m_CompanyProfileTable.Columns.Contains("SIP")))
		{
			ShowErrorMessage(Error.NO_TABLE);
			return false;
		}

		WrapperMain.Activate(true);
		WrapperMain.InitProgress(m_CompanyProfileTable.Rows.Count);

		// Set when any row has a non-empty SIP value. Callers read it through SipCreated.
		m_SipCreated = m_CompanyProfileTable.Select("SIP<>''").Length > 0;

		m_ExistingUserRows = new ArrayList();
		m_ExistingStationRows = new ArrayList();
		m_AffectedGroups = new ArrayList();
		m_ConflictingLogins = new ArrayList();

		// Executor cleanup waits until the last row. ImportDone then clears this flag and calls
		// DbMain.XMLCleanup.
		DbXmlExecutor.m_PostponeCleanup = true;

		// The row count goes to CCImportPrepare, whose completion starts the per-row chain.
		DbXmlExecutor.Execute("CCImportPrepare", new DbXmlTaskDone(ImportPrepared), (decimal)m_CompanyProfileTable.Rows.Count);

		return true;
	}

	private void ImportPrepared(DbXmlTask task)
	{
		ImportUser();
	}

	private void ImportTimer_Tick(object sender, EventArgs e)
	{
		m_ImportTimer.Enabled = false;
		ImportUser();
	}

	/// <summary>
	/// BAD_COLUMNS formats its texts with pars. With two values a second text is appended.
	/// </summary>
	private void ShowErrorMessage(Error error, params object[] pars)
	{
		StringBuilder sb = new StringBuilder();

		switch (error)
		{
			case Error.BAD_FILE:
				sb.Append(National.GetText("IMPORT_CP_WRONGFILEFORMAT"));
				break;
			case Error.NO_TABLE:
				sb.Append(National.GetText("IMPORT_CP_NOTABLE"));
				break;
			case Error.BAD_COLUMNS:
				sb.Append(String.Format(National.GetText("IMPORT_CP_BADCOLUMNS"), pars));
				if (pars.Length > 1)
				{
					sb.Append(String.Format(National.GetText("IMPORT_CP_BADCOLUMNS1"), pars));
				}
				break;
			case Error.FILE_IN_USE:
				sb.Append(National.GetText("IMPORT_CP_FILE_IN_USE"));
				break;
			case Error.DB_ERROR:
				sb.Append(National.GetText("IMPORT_CP_DB_ERROR"));
				break;
		}

		if (m_ResultBox == null)
		{
			MessageBox.Show(sb.ToString());
			return;
		}
		m_ResultBox.Text = sb.ToString().Replace("\n", Environment.NewLine);
	}

	/// <summary>
	/// Cancelling the dialog imports nothing and returns true.
	/// </summary>
	public bool Import(bool addNewOnly, bool assignToPort)
	{
		OpenFileDialog ofd = new OpenFileDialog();

		ofd.Filter = "XML files (*.xml)|*.xml|CSV files (*.csv)|*.csv|All files (*.*)|*.*";
		if (ofd.ShowDialog() != DialogResult.OK)
		{
			return true;
		}

		return this.Import(addNewOnly, assignToPort, ofd.FileName);
	}

	/// <summary>
	/// Opens the file for overwriting, as Unicode for XML and in the system default code page for
	/// CSV. It then starts the chain: GetGroups, GetTablesForExport for all users, then one
	/// GetTablesForExport per user. The result is shown only when the chain ends.
	/// </summary>
	public void Export(string file, Format format)
	{
		m_ExportFormat = format;
		m_ExportFile = file;
		m_ExportUserIndex = 0;
		m_ExportColumns = null;

		switch (m_ExportFormat)
		{
			case Format.XML:
				m_Writer = new StreamWriter(file, false, Encoding.Unicode); break;
			case Format.CSV:
				m_Writer = new StreamWriter(file, false, Encoding.Default); break;
		}

		ExportGroupsDone(null);
	}

	/// <summary>
	/// Each step runs twice. Called with null, it starts its DbXmlTask with itself as the callback,
	/// and the callback call reads the results and moves on.
	/// </summary>
	protected void ExportGroupsDone(DbXmlTask task)
	{
		if (task == null)
		{
			DbXmlExecutor.Execute("GetGroups", new DbXmlTaskDone(ExportGroupsDone));
			return;
		}

		DbXmlDataRow grList = (DbXmlDataRow)task.GetVar("groupList", false);
		m_ExportGroups = CompStructure.Build(grList);

		ExportRemainingTables(null);
	}

	protected void ExportRemainingTables(DbXmlTask task)
	{
		if (task == null)
		{
			// -1 asks for the tables of all users.
			DbXmlExecutor.Execute("GetTablesForExport", new DbXmlTaskDone(ExportRemainingTables), -1m);
			return;
		}

		m_ExportBundles = (DbXmlDataRow)task.GetVar("bundles", false);
		m_ExportUsers = (DbXmlDataRow)task.GetVar("users", false);
		m_ExportStations = (DbXmlDataRow)task.GetVar("stations", false);
		m_ExportRingGroups = (DbXmlDataRow)task.GetVar("ringgroups", false);

		WrapperMain.Activate(true);
		WrapperMain.InitProgress((int)m_ExportUsers.Length);

		DoExport();
	}

	/// <summary>
	/// Runs once after the tables arrive and again after each record. It writes the header on the
	/// first pass, then either builds the next record or closes the file.
	/// </summary>
	protected void DoExport()
	{
		if (m_ExportColumns == null)
		{
			m_ExportColumns = PrepareExportColumns();

			switch (m_ExportFormat)
			{
				case Format.XML:
					// Uses the converter's layout: a CompanyProfile table with Fields and Default
					// attributes and one rec element per user, so the import can read the file
					// back.
					m_Writer.WriteLine("<root>");
					m_Writer.WriteLine("\t<table Name=\"CompanyProfile\"");
					m_Writer.WriteLine("\tFields=\"" + WriteHeaderField(true) + "\"");
					m_Writer.WriteLine("\tDefault=\"" + WriteHeaderField(false) + "\">");
					break;
				case Format.CSV:
					m_Writer.WriteLine(WriteHeaderField(true));
					break;
			}
		}

		if (m_ExportUserIndex < m_ExportUsers.Length)
		{
			// Every 128th user, or once m_TickNeeded has passed, the next record waits for a timer
			// tick so the UI can process messages. The next yield is then due a second later.
			if ((m_ExportUserIndex % 128) == 127 || m_TickNeeded < Environment.TickCount)
			{
				m_TickNeeded = Environment.TickCount + 1000;
				m_ExportTimer.Enabled = true;
				return;
			}
			else
			{
				BuildRecord(null);
			}
		}
		else
		{
			WrapperMain.Activate(false);
			if (m_ExportFormat == Format.XML)
			{
				m_Writer.WriteLine("\t</table>");
				m_Writer.WriteLine("</root>");
			}
			m_Writer.Flush();
			m_Writer.Close();
			ShowExportMessage();
		}
	}

	private void ExportTimer_Tick(object sender, EventArgs e)
	{
		m_ExportTimer.Enabled = false;
		BuildRecord(null);
	}

	/// <summary>
	/// Runs twice per user. Called with null, it starts GetTablesForExport for the current user's
	/// Id. The callback advances the index, collects the values keyed by export name, writes the
	/// line and returns to DoExport.
	/// </summary>
	protected void BuildRecord(DbXmlTask task)
	{
		Hashtable exportValues = new Hashtable(m_ExportColumns.Length);

		DataRow dr = m_ExportUsers.GetRow(m_ExportUserIndex);
		m_ExportUserId = (decimal)dr["Id"];

		if (task == null)
		{
			DbXmlExecutor.Execute("GetTablesForExport", new DbXmlTaskDone(BuildRecord), m_ExportUserId);
			return;
		}

		m_ExportUserIndex += 1;

		WrapperMain.SetProgressValue(m_ExportUserIndex);

		m_ExportBundles = (DbXmlDataRow) task.GetVar("bundles", false);
		m_ExportStations = (DbXmlDataRow) task.GetVar("stations", false);
		DbXmlDataRow logins = (DbXmlDataRow) task.GetVar("logins", false);

		CompStructure thisStructure = null;

		foreach (CompStructure cs in m_ExportGroups)
		{
			if (cs.Id == (decimal)dr["GroupId"])
			{
				thisStructure = cs;
				break;
			}
		}

		if (thisStructure != null)
		{
			// Level 0 fills the Company column. Level i fills column 2i-1 with its name and column
			// 2i with its ring group number. Example: [Acme, North, Sales] fills Company=Acme,
			// Group1=North, GroupNumber2, Group3=Sales and GroupNumber4.
			for (int i = 0; i < thisStructure.Count; i++)
			{
				if (i == 0)
				{
					exportValues.Add(m_ExportColumns[i].exportName, ((StructureItem)thisStructure[i]).Name);
				}
				else
				{
					exportValues.Add(m_ExportColumns[2 * i - 1].exportName, ((StructureItem)thisStructure[i]).Name);
					exportValues.Add(m_ExportColumns[2 * i].exportName, FindRingGroupNum(((StructureItem)thisStructure[i]).Id));
				}
			}
		}

		foreach (DictionaryEntry de in PrepareStationData())
		{
			exportValues.Add(de.Key, de.Value);
		}

		// For user and station columns the user row comes first, then the first login row, then
		// the first bundle row through FindValue. A column already filled from station data keeps
		// its value.
		for (int i = m_StructureLength; i < m_ExportColumns.Length; i++)
		{
			if (dr.Table.Columns.Contains(m_ExportColumns[i].colName))
			{
				exportValues.Add(m_ExportColumns[i].exportName, dr[m_ExportColumns[i].colName]);
			}
			else if (logins.Length > 0 && logins.GetRow(0).Table.Columns.Contains(m_ExportColumns[i].colName))
			{
				exportValues.Add(m_ExportColumns[i].exportName, logins.GetRow(0)[m_ExportColumns[i].colName]);
			}
			else if (!exportValues.ContainsKey(m_ExportColumns[i].colName))
			{
				exportValues.Add(m_ExportColumns[i].exportName, FindValue(m_ExportColumns[i].colName));
			}
		}

		string s_record = WriteRecord(exportValues);

		switch (m_ExportFormat)
		{
			case Format.XML:
				m_Writer.WriteLine("\t\t<rec Rec=\"" + s_record + "\"/>"); break;
			case Format.CSV:
				m_Writer.WriteLine(s_record); break;
		}

		DoExport();
	}

	/// <summary>
	/// Collects the current user's station values in one loop with two kinds of checks, by
	/// StationClass and by station name. The name matches are added after the loop, so they replace
	/// the class-based values through StationsTable.Add.
	/// </summary>
	protected Hashtable PrepareStationData()
	{
		Hashtable table = new StationsTable();

		DataRow dr;

		object gsmValue = null;
		object privatValue = null;
		object line1Value = null;
		object line2Value = null;
		object sipValue = null;
		object email1Value = null;
		object email2Value = null;

		for (int i = 0; i < m_ExportStations.Length; i++)
		{
			dr = m_ExportStations.GetRow(i);

			if ((string)dr["StationClass"] == "EXTERNAL")
			{
				table.Add("GSM", dr["Contact_pInfo"]);
			}
			else if ((string)dr["StationClass"] == "SIP")
			{
				table.Add("SIP", dr["Contact_pInfo"]);
			}
			else if (((string)dr["StationClass"]) == "NORMAL")
			{
				// NORMAL stations fill LineI first and then LineII. Further ones overwrite LineII.
				if (!table.ContainsKey("LineI"))
				{
					table.Add("LineI", dr["Contact_pInfo"]);
				}
				else if (!table.ContainsKey("LineII") && table["LineI"] != dr["Contact_pInfo"])
				{
					table.Add("LineII", dr["Contact_pInfo"]);
				}
				else if (table["LineI"] != dr["Contact_pInfo"] && table["LineII"] != dr["Contact_pInfo"])
				{
					table["LineII"] = dr["Contact_pInfo"];
				}
			}
			else if ((string)dr["StationClass"] == "EMAIL")
			{
				// EMAIL stations follow the same order for EmailI and EmailII.
				if (!table.ContainsKey("EmailI"))
				{
					table.Add("EmailI", dr["Contact_pInfo"]);
				}
				else if (!table.ContainsKey("EmailII") && table["EmailI"] != dr["Contact_pInfo"])
				{
					table.Add("EmailII", dr["Contact_pInfo"]);
				}
				else if (table["EmailI"] != dr["Contact_pInfo"] && table["EmailII"] != dr["Contact_pInfo"])
				{
					table["EmailII"] = dr["Contact_pInfo"];
				}
			}

			// "Email I" and "Email II" are checked before the " I" and " II" endings, which they
			// also end with. Within each kind the last matching station wins.
			if (((string)dr["Name"]).Contains((string)m_StationTypes["GSM"]))
			{
				gsmValue = dr["Contact_pInfo"];
			}
			else if (((string)dr["Name"]).Contains((string)m_StationTypes["Privat"]))
			{
				privatValue = dr["Contact_pInfo"];
			}
			else if (((string)dr["Name"]).Contains((string)m_StationTypes["SIP"]))
			{
				sipValue = dr["Contact_pInfo"];
			}
			else if (((string)dr["Name"]).EndsWith((string)m_StationTypes["EmailI"]))
			{
				email1Value = dr["Contact_pInfo"];
			}
			else if (((string)dr["Name"]).EndsWith((string)m_StationTypes["EmailII"]))
			{
				email2Value = dr["Contact_pInfo"];
			}
			else if (((string)dr["Name"]).EndsWith((string)m_StationTypes["LineI"]))
			{
				line1Value = dr["Contact_pInfo"];
			}
			else if (((string)dr["Name"]).EndsWith((string)m_StationTypes["LineII"]))
			{
				line2Value = dr["Contact_pInfo"];
			}
		}

		if (gsmValue != null)
		{
			table.Add("GSM", gsmValue);
		}
		if (privatValue != null)
		{
			table.Add("Privat", privatValue);
		}
		if (sipValue != null)
		{
			table.Add("SIP", sipValue);
		}
		if (line1Value != null)
		{
			table.Add("LineI", line1Value);
		}
		if (line2Value != null)
		{
			table.Add("LineII", line2Value);
		}
		if (email1Value != null)
		{
			table.Add("EmailI", email1Value);
		}
		if (email2Value != null)
		{
			table.Add("EmailII", email2Value);
		}

		return table;
	}

	/// <summary>
	/// With names true it writes the export names. With false, XML gets one '' per column for the
	/// Default attribute, while the CSV branch writes only separators.
	/// </summary>
	protected string WriteHeaderField(bool names)
	{
		StringBuilder sb = new StringBuilder();
		for (int i = 0; i < m_ExportColumns.Length; i++)
		{
			switch (m_ExportFormat)
			{
				case Format.XML:
					if (i > 0)
					{
						sb.Append(",");
					}

					if (names)
					{
						sb.Append(m_ExportColumns[i].exportName);
					}
					else
					{
						sb.Append("''");
					}
					break;
				case Format.CSV:
					if (i > 0)
					{
						sb.Append(CultureInfo.CurrentCulture.TextInfo.ListSeparator);
					}
					if (names)
					{
						sb.Append(m_ExportColumns[i].exportName);
					}
					break;
			}
		}
		return sb.ToString();
	}

	/// <summary>
	/// A missing value is written as '' in XML and as an empty field in CSV.
	/// </summary>
	protected string WriteRecord(Hashtable values)
	{
		// CSV records and the header both use the list separator. XML values are quoted, a quote or
		// backslash after a backslash as the string literals read, and escaped for the attribute.
		string separator = CultureInfo.CurrentCulture.TextInfo.ListSeparator;

		StringBuilder sb = new StringBuilder();
		for (int i = 0; i < m_ExportColumns.Length; i++)
		{
			switch (m_ExportFormat)
			{
				case Format.XML:
					if (i > 0)
					{
						sb.Append(",");
					}

					sb.Append("'" + System.Security.SecurityElement.Escape(Convert.ToString(values[m_ExportColumns[i].exportName]).Replace("\\", "\\\\").Replace("'", "\\'")) + "'");
					break;
				case Format.CSV:
					if (i > 0)
					{
						sb.Append(separator);
					}

					sb.Append(values[m_ExportColumns[i].exportName]);
					break;
			}
		}
		return sb.ToString();
	}

	/// <summary>
	/// Reads the column from the current user's first bundle row. Returns null when there is no
	/// bundle row or no such column.
	/// </summary>
	protected object FindValue(string key)
	{
		if (m_ExportBundles.Length > 0)
		{
			DataRow dr = m_ExportBundles.GetRow(0);

			if (dr.Table.Columns.Contains(key))
			{
				return dr[key];
			}
		}
		return null;
	}

	/// <summary>
	/// Returns Num from the first ring group row of the group, or null so that its GroupNumber
	/// column stays empty.
	/// </summary>
	protected object FindRingGroupNum(decimal groupId)
	{
		DataRow dr;
		for (int j = 0; j < m_ExportRingGroups.Length; j++)
		{
			dr = m_ExportRingGroups.GetRow(j);

			if ((decimal)dr["GroupId"] == groupId)
			{
				return dr["Num"];
			}
		}
		return null;
	}

	/// <summary>
	/// Column names follow their index: with a depth of 3 the structure columns are Company,
	/// Group1, GroupNumber2, Group3 and GroupNumber4, and Name lands at index 5. The GroupNumber
	/// prefix makes XmlCPParameterArray read those columns back as decimals.
	/// </summary>
	protected ExportCols[] PrepareExportColumns()
	{
		m_StructureLength = 0;

		for (int i = 0; i < m_ExportGroups.Length; i++)
		{
			if (m_ExportGroups[i].Count > m_StructureLength)
			{
				m_StructureLength = m_ExportGroups[i].Count;
			}
		}

		// Each level after the root takes a name and a number column, so a depth of 3 gives 5
		// structure columns. With no groups there is still the Company column.
		m_StructureLength = Math.Max(m_StructureLength * 2 - 1, 1);

		// structure + user columns + stations items
		ExportCols[] cols = new ExportCols[m_StructureLength + 6 + 9];

		for (int i = 0; i < m_StructureLength; i++)
		{
			if (i == 0)
			{
				cols[i] = new ExportCols("Company");
			}
			else if ((i % 2) == 0)
			{
				cols[i] = new ExportCols("GroupNumber" + i);
			}
			else
			{
				cols[i] = new ExportCols("Group" + i);
			}
		}

		cols[m_StructureLength] = new ExportCols("Name");
		// Login and Rights are the user column names the import knows. Here they are read from
		// UserName_Login and Role.
		cols[m_StructureLength + 1] = new ExportCols("UserName_Login", "Login");
		cols[m_StructureLength + 2] = new ExportCols("Role", "Rights");
		cols[m_StructureLength + 3] = new ExportCols("MailAddress");
		cols[m_StructureLength + 4] = new ExportCols("Language");
		cols[m_StructureLength + 5] = new ExportCols("Permisions");

		cols[m_StructureLength + 6] = new ExportCols("LineI");
		cols[m_StructureLength + 7] = new ExportCols("LineII");
		cols[m_StructureLength + 8] = new ExportCols("SIP");
		cols[m_StructureLength + 9] = new ExportCols("GSM");
		cols[m_StructureLength + 10] = new ExportCols("EmailI");
		cols[m_StructureLength + 11] = new ExportCols("EmailII");
		cols[m_StructureLength + 12] = new ExportCols("Privat");
		cols[m_StructureLength + 13] = new ExportCols("Bundle");
		cols[m_StructureLength + 14] = new ExportCols("BundleNumber");

		return cols;
	}

	protected void ShowExportMessage()
	{
		StringBuilder sb = new StringBuilder(National.GetText("EXPORT_CP_SUCCESSFULLY_DONE"));
		// m_ExportUserIndex equals the number of records written once the chain has ended.
		sb.Append(String.Format(National.GetText("EXPORT_CP_NUM_EXPORTED"), m_ExportUserIndex));

		if (m_ResultBox == null)
		{
			MessageBox.Show(sb.ToString());
			return;
		}
		m_ResultBox.Text = sb.ToString().Replace("\n", Environment.NewLine);

	}

	public bool SipCreated
	{
		get
		{
			return m_SipCreated;
		}
	}

	private bool m_SipCreated = false;

	private Timer m_ImportTimer;
	private Timer m_ExportTimer;
	/// <summary>
	/// TickCount after which the next item waits for a timer tick. Import sets it to the current
	/// count, so an early row already yields.
	/// </summary>
	private int m_TickNeeded = 0;


	/// <summary>
	/// Optional receiver of the final import message, as a one-element array.
	/// </summary>
	SaveDone m_SaveDone;

	/// <summary>
	/// Starts CCImportUser for row m_CPRow and returns. ImportDone carries the chain on. It returns
	/// at once when no rows are left.
	/// </summary>
	private void ImportUser()
	{
		if (m_CPRow >= m_CompanyProfileTable.Rows.Count)
		{
			return;
		}

		XmlCPParameterArray compStructure = new XmlCPParameterArray(m_CompanyProfileTable.Rows[m_CPRow], XmlCPParameterArray.ProfilePart.CompanyStructure);
		XmlCPParameterArray userData = new XmlCPParameterArray(m_CompanyProfileTable.Rows[m_CPRow], XmlCPParameterArray.ProfilePart.UserData);
		XmlCPParameterArray stationsData = new XmlCPParameterArray(m_CompanyProfileTable.Rows[m_CPRow], XmlCPParameterArray.ProfilePart.StationsData);

		// A non-empty Company value becomes the current company, and an empty one is filled from
		// it, so later rows may leave Company blank. Only the structure part's copy of the row
		// changes.
		if (m_InsertingCompanyName == null
			|| (
				m_InsertingCompanyName != (string)compStructure[0] 
				&& (string)compStructure[0] != ""
			)
		)
		{
			m_InsertingCompanyName = (string)compStructure[0];
		}

		if ((string)compStructure[0] == "")
		{
			compStructure[0] = m_InsertingCompanyName;
		}

		// Advanced before the task runs so ImportDone sees this row's one-based number.
		m_CPRow++;

		WrapperMain.SetProgressValue(m_CPRow);

		m_AffectedGroups.Add(CreateCompStructure(compStructure));

		// Keeps the longest LineI, LineII or SIP value. A missing column reads as empty and counts
		// as 0. Example: "2051" gives 4.
		for (int i = 0; i < m_InternalLines.Length; i++)
		{
			if (m_NumberingPlanLength < stationsData[m_InternalLines[i]].ToString().Length)
			{
				m_NumberingPlanLength = stationsData[m_InternalLines[i]].ToString().Length;
			}
		}

		DbXmlExecutor.Execute("CCImportUser", new DbXmlTaskDone(ImportDone),
		  !m_AddNewOnly, compStructure, userData, stationsData, m_AssignToPort, SwPbx.IsSw());
	}

	/// <summary>
	/// Only an exact first line "&lt;root&gt;" counts. An empty file reads null and gives false.
	/// </summary>
	bool IsXML(string path)
	{
		StreamReader sr = new StreamReader(path);
		string s = sr.ReadLine();
		if (s == "<root>")
		{
			sr.Close();
			return true;
		}
		sr.Close();
		return false;
	}

	/// <summary>
	/// Takes position 0, then positions 1, 3, 5 and so on, because the extra increment skips the
	/// GroupNumber columns at even positions. Empty values are left out. Example: Acme, North, 12,
	/// Sales, 14 gives [Acme, North, Sales].
	/// </summary>
	private CompStructure CreateCompStructure(XmlCPParameterArray structure)
	{
		CompStructure tmpstruct = new CompStructure();

		for (int i = 0; i < structure.Length; i++)
		{
			if (structure[i].ToString() != "")
			{
				tmpstruct.Add(structure[i]);
			}

			if (i > 0)
			{
				i++;
			}
		}
		return tmpstruct;
	}

	/// <summary>
	/// A null task reports DB_ERROR and ends the chain, so nothing after it runs.
	/// </summary>
	private void ImportDone(DbXmlTask task)
	{
		if (task == null)
		{
			ShowErrorMessage(Error.DB_ERROR);
			return;
		}

		if ((bool)task.GetVar("userExists", false))
		{
			m_ExistingUserRows.Add(m_CPRow);
		}

		if ((bool)task.GetVar("stationsExists", false))
		{
			m_ExistingStationRows.Add(m_CPRow);
		}

		if ((bool)task.GetVar("loginconflict", false))
		{
			m_ConflictingLogins.Add(m_CPRow+1);
		}

		// Uses the same yield rule as DoExport: every 128th row, or once a second has passed, the
		// next row waits for a timer tick.
		if (m_CPRow < m_CompanyProfileTable.Rows.Count)
		{
			if ((m_CPRow % 128) == 127 || m_TickNeeded < Environment.TickCount)
			{
				m_TickNeeded = Environment.TickCount + 1000;
				m_ImportTimer.Enabled = true;
				return;
			}
			else
			{
				ImportUser();
			}
		}
		else
		{
			// After the last row it sends the numbering plan length, ends the postponed cleanup
			// and deactivates the progress display. It then either starts the deletes or reports.
			DbXmlExecutor.Execute("CCSetInternalLength", null, (decimal)m_NumberingPlanLength);

			DbXmlExecutor.m_PostponeCleanup = false;
			DbMain.XMLCleanup();
			WrapperMain.Activate(false);

			// A full import deletes groups first and then users, and reports when both chains have
			// ended.
			if (!m_AddNewOnly)
			{
				DeleteGroupItemsNotInList(null);
			}
			else
			{
				if (m_SaveDone != null)
				{
					m_SaveDone(new string[] { BuildImportMessage(false) });
				}
				else
				{
					ShowImportMessage(false);
				}
			}
			// The delete chain works from m_CompanyProfileTable, not from the file, so the
			// converted file can be removed here.
			if (m_TemporalFile != null)
			{
				File.Delete(m_TemporalFile);
				m_TemporalFile = null;
			}
		}
	}

	/// <summary>
	/// Adds the row numbers of each non-empty result list. With delete info it also adds the
	/// numbers of groups and users deleted.
	/// </summary>
	private string BuildImportMessage(bool withDeleteInfo)
	{
		StringBuilder sb = new StringBuilder();

		sb.Append(String.Format(National.GetText("IMPORT_CP_IMPORTDONE"), m_CPRow));


		if (m_ExistingUserRows.Count > 0)
		{
			sb.Append(String.Format(National.GetText("IMPORT_CP_EXISTINGUSERS"), m_ExistingUserRows.Count, rowsString(m_ExistingUserRows)));
		}

		if (m_ExistingStationRows.Count > 0)
		{
			sb.Append(String.Format(National.GetText("IMPORT_CP_EXISTINGGROUPS"), m_ExistingStationRows.Count, rowsString(m_ExistingStationRows)));
		}

		if (m_ConflictingLogins.Count > 0)
		{
			sb.Append(String.Format(National.GetText("IMPORT_CP_CONFLICTINGLOGINS"), m_ConflictingLogins.Count, rowsString(m_ConflictingLogins)));
		}

		if (withDeleteInfo)
		{
			sb.Append(String.Format(National.GetText("IMPORT_CP_DELETED"), m_DGRow, m_DURow));
		}
		return sb.ToString();
	}

	private void ShowImportMessage(bool withDeleteInfo)
	{
		string s_message = BuildImportMessage(withDeleteInfo);

		if (m_ResultBox == null)
		{
			MessageBox.Show(s_message);
			return;
		}
		m_ResultBox.Text = s_message.Replace("\n", Environment.NewLine);
	}

	/// <summary>
	/// Queues each user whose Name does not appear in the imported Name column. Quotes are doubled
	/// for the Select filter: O'Neil becomes Name='O''Neil'.
	/// </summary>
	private void DeleteUserItemsNotInList(DbXmlTask task)
	{
		if (task == null)
		{
			DbXmlExecutor.Execute("GetUsers", new DbXmlTaskDone(DeleteUserItemsNotInList));
			return;
		}

		m_DeleteUsers = new ArrayList();

		DbXmlDataRow users = (DbXmlDataRow) task.GetVar("userList", false);

		DataRow dr;

		for (int d = 0; d < users.Length; d++)
		{
			dr = users.GetRow(d);

			if (m_CompanyProfileTable.Select("Name='" + dr["Name"].ToString().Replace("'", "''") + "'").Length == 0)
			{
				m_DeleteUsers.Add((decimal)dr["Id"]);
			}
		}

		m_DURow = 0;
		DeleteUserDone(null);
	}

	/// <summary>
	/// Keeps each database path that equals an imported path, protects each group Id along kept
	/// paths (ancestors included) and queues every other group Id once. Example: importing only
	/// Acme/North keeps Acme and North and queues South from Acme/South.
	/// </summary>
	private void DeleteGroupItemsNotInList(DbXmlTask task)
	{
		if (task == null)
		{
			DbXmlExecutor.Execute("GetGroups", new DbXmlTaskDone(DeleteGroupItemsNotInList));
			return;
		}

		ArrayList deleteGroupsTmp = new ArrayList();
		m_DeleteGroups = new ArrayList();

		DbXmlDataRow groups = (DbXmlDataRow)task.GetVar("groupList", false);

		// The paths are built from the table that holds the returned rows, reached through its
		// first row.
		CompStructure[] compStructure = CompStructure.Build(groups.GetRow(0).Table);

		bool bAffected;

		for (int i = 0; i < compStructure.Length; i++)
		{
			bAffected = false;
			for (int j = 0; j < m_AffectedGroups.Count; j++)
			{
				if (compStructure[i].Equals((CompStructure)m_AffectedGroups[j]))
				{
					bAffected = true;
				}
			}

			if (bAffected)
			{
				deleteGroupsTmp.Add(compStructure[i]);
			}
		}

		DataRow dr;
		bool tip;

		for (decimal i = 0; i < groups.Length; i++)
		{
			dr = groups.GetRow((int)i);

			tip = true;

			for (int j = 0; j < deleteGroupsTmp.Count; j++)
			{
				for (int k = 0; k < ((CompStructure)deleteGroupsTmp[j]).Count; k++)
				{
					if ((decimal)dr["Id"] == ((StructureItem)((CompStructure)deleteGroupsTmp[j])[k]).Id)
					{
						tip = false;
					}
				}
			}

			if (tip && !m_DeleteGroups.Contains(dr["Id"]))
			{
				m_DeleteGroups.Add(dr["Id"]);
			}
		}
		m_DGRow = 0;
		DeleteGroupDone(null);
	}

	/// <summary>
	/// The completion of this delete calls DeleteUserDone, which starts the next one.
	/// </summary>
	private void DeleteUserItem(decimal p)
	{
		DbXmlExecutor.Execute("DeleteUser", new DbXmlTaskDone(DeleteUserDone), p);
	}

	/// <summary>
	/// Deletes the queued users one per task. After the last one it reports with the delete counts.
	/// </summary>
	private void DeleteUserDone(DbXmlTask task)
	{
		if (m_DURow < m_DeleteUsers.Count)
		{
			DeleteUserItem((decimal)m_DeleteUsers[m_DURow++]);
		}
		else
		{
			if (m_SaveDone != null)
				m_SaveDone(new string[] { BuildImportMessage(true) });
			else
				ShowImportMessage(true);
		}
	}

	/// <summary>
	/// Deletes the queued groups one per task, then starts the user deletion.
	/// </summary>
	private void DeleteGroupDone(DbXmlTask task)
	{
		if (m_DGRow < m_DeleteGroups.Count)
		{
			DeleteGroupItem((decimal)m_DeleteGroups[m_DGRow++]);
		}
		else
		{
			DeleteUserItemsNotInList(null);
		}
	}

	private void DeleteGroupItem(decimal index)
	{
		DbXmlExecutor.Execute("DeleteGroup", new DbXmlTaskDone(DeleteGroupDone), index);
	}

	/// <summary>
	/// Joins the row numbers with ", ", as in 3, 7, 12.
	/// </summary>
	private string rowsString(ArrayList list)
	{
		object[] array = list.ToArray();
		StringBuilder sb = new StringBuilder();

		for (int i = 0; i < array.Length; i++)
		{
			if (i == 0)
			{
				sb.Append(array[i].ToString());
			}
			else
			{
				sb.Append(", " + array[i].ToString());
			}
		}
		return sb.ToString();
	}

	#region Code for CSV files
	/// <summary>
	/// Returns the index in m_RequestedColumns of the first column missing from the header, or -1
	/// when all are present. Names must match exactly. Example: a header lacking GSM gives 5.
	/// </summary>
	protected int CheckColumnNames(string filename)
	{
		int res = -1;

		StreamReader sreader = new StreamReader(filename, Encoding.Default);
		string s_firstLine = sreader.ReadLine();

		// Splits on the current culture's list separator, the same one the converter and the CSV
		// export use.
		string[] fields = s_firstLine.Split(System.Globalization.CultureInfo.CurrentCulture.TextInfo.ListSeparator.ToCharArray());
		foreach (string rcol in m_RequestedColumns)
		{
			bool found = false;
			foreach (string s_field in fields)
			{
				if (s_field == rcol)
				{
					found = true;
					break;
				}
			}

			res++;
			if (!found)
			{
				sreader.Close();
				return res;
			}
		}
		sreader.Close();
		return -1;
	}

	/// <summary>
	/// Writes a header-only CSV to sample.csv in the current directory, or to the first free
	/// sample_N.csv, and returns its full path for the error message.
	/// </summary>
	protected string CreateSampleCSVFile()
	{
		FileInfo file = new FileInfo("sample.csv");
		int i = 0;
		string separator = System.Globalization.CultureInfo.CurrentCulture.TextInfo.ListSeparator;

		while (file.Exists)
		{
			file = new FileInfo("sample_" + (i++) + ".csv");
		}


		StreamWriter sw = new StreamWriter(File.Create(file.FullName), Encoding.Default);

		sw.WriteLine("Company" + separator + "Group" + separator + "GroupNumber" + separator + "Name" + separator + "Login" + separator + "Rights"
			+ separator + "MailAddress" + separator + "Language" + separator + "Permisions"
			+ separator + "LineI" + separator + "LineII" + separator + "SIP" + separator + "GSM" + separator + "EmailI" + separator + "EmailII" + separator + "Privat"
			+ separator + "Bundle" + separator + "BundleNumber");
		sw.Flush();
		sw.Close();

		return file.FullName;
	}
	#endregion Code for CSV files

	/// <summary>
	/// Converts the CSV to the XML table layout: the first line becomes Fields with one '' default
	/// per field, and each data line a rec. Returns false when any record has more fields than the
	/// header, but the XML file is written either way.
	/// </summary>
	protected bool ReadWriteCSVCompanyProfileFile(string filename, string xmlfilename)
	{
		string separator = System.Globalization.CultureInfo.CurrentCulture.TextInfo.ListSeparator;

		StreamReader sreader = new StreamReader(filename, Encoding.Default);
		StreamWriter swriter = new StreamWriter(File.Create(xmlfilename), Encoding.Unicode);

		int fieldNum = 0;
		int recNum = 0;
		int i = 0;

		swriter.WriteLine("<root>");
		swriter.WriteLine("\t<table Name=\"CompanyProfile\"");

		string row = sreader.ReadLine();

		while (row != null)
		{
			if (i++ > 0)
			{
				// Lines starting with // become XML comments, with their text taken from the
				// fourth character on.
				if (row.StartsWith("//"))
				{
					swriter.WriteLine(String.Format("<!-- {0} -->", row.Substring(3)));
				}
				else if (row != "" && !row.StartsWith(" "))
				{
					// Empty lines and lines starting with a space are skipped. Values are wrapped in
					// quotes, a quote or backslash after a backslash, and escaped for the attribute;
					// a value holding the separator shifts the record.
					swriter.WriteLine(String.Format("\t\t<rec Rec=\"'{0}'\"/>", System.Security.SecurityElement.Escape(row.Replace("\\", "\\\\").Replace("'", "\\'").Replace(separator, "','"))));

					// Records this record's field count, which is compared with the header's once
					// all lines are read.
					int num = row.Split(separator.ToCharArray()).Length;

					if (recNum < num)
					{
						recNum = num;
					}
				}
			}
			else
			{
				// Separators become commas and one trailing empty field is dropped. Example with
				// ';': "Name;Login;" gives Fields="Name,Login" and Default="'',''".
				string tmp = row.Replace(separator, ",");
				if (tmp.EndsWith(","))
				{
					tmp = tmp.Substring(0, tmp.Length - 1);
				}

				StringBuilder sb = new StringBuilder();
				sb.Append("''");

				int f;
				for (f = 1; f < tmp.Split(',').Length; f++)
				{
					sb.Append(",''");
				}

				swriter.WriteLine("\tFields=\"" + tmp + "\"");
				swriter.WriteLine("\tDefault=\"" + sb.ToString() + "\">");
				// f ends at the header's field count.
				fieldNum = f;
			}
			row = sreader.ReadLine();
		}


		swriter.WriteLine("\t</table>");
		swriter.WriteLine("</root>");
		swriter.Close();
		sreader.Close();

		if (fieldNum < recNum)
		{
			return false;
		}

		return true;
	}
}
}
