/*
 * Builds and maintains an in-memory DataTable of ports for a grid, keyed by virtual port Id in
 * virtual mode or by (PhysType, PhysId) in physical mode, where a subclass supplies the rows
 * through FillPhys. The constructor registers the source tables with AddTab, creates the columns
 * that the virt, stations, states and imei flags call for, records their ordinals, and sets
 * m_AllOk only when every required source table was obtained. SetDataView fills the rows on first
 * use. After that, TablesChanged keeps them in step with source-table edits: it refreshes single
 * rows through SetIndep (values looked up in the source tables) and SetDep (subclass hook), or
 * rebuilds everything with CreateRows. m_SettingIndep is the state shared between SetIndep and the
 * ColumnChanging handler, so that Stack writes made by SetIndep do not raise StackE1Changed.
 */
namespace AdminAPI.CC.Common
{
    using CommonUtils;
    using System;
    using System.Data;
    using System.Text;
    using System.Windows.Forms;
    using Wrapper;

    public class ParPorts : DbNeededPar
    {
        /// <summary>
        /// In virtual mode there is one row per CCT_PORTS Id with VirtId as primary key; otherwise
        /// rows are keyed by PhysType and PhysId and come from FillPhys.
        /// </summary>
        protected bool m_Virt;
        protected bool m_Stations;
        /// <summary>
        /// Forced off in the constructor when WrapperMain reports no connection, which removes the
        /// state columns.
        /// </summary>
        protected bool m_States;
        protected bool m_ModuleImei;
        /// <summary>
        /// Set once SetDataView has filled the rows; DisposeEvents clears it so the next
        /// SetDataView rebuilds them.
        /// </summary>
        protected bool m_Inited;
        /// <summary>
        /// Optional row filter; SetDataView passes it through FormatParam before applying it, and
        /// null shows every row.
        /// </summary>
        protected string m_Filter;
        protected DataTable m_Table;
        /// <summary>
        /// True only while SetIndep is writing a row, so m_Table_ColumnChanging ignores those Stack
        /// writes.
        /// </summary>
        protected bool m_SettingIndep;
        /// <summary>
        /// True only if every source table required by the current flags was found; otherwise
        /// SetDataView produces no view.
        /// </summary>
        protected bool m_AllOk;
        /// <summary>
        /// Column ordinals in m_Table, stored in the constructor; an ordinal whose column was not
        /// created under the current flags stays 0 and must not be written through.
        /// </summary>
        protected int m_VirtIdPos;
        protected int m_VirtNamePos;
        protected int m_PropertiesIdPos;
        protected int m_PortTypeIdPos;
        protected int m_PortStackIdPos;
        protected int m_ParsIdentifyTabId;
        protected int m_PhysTypePos;
        protected int m_PhysIdPos;
        protected int m_ActVirtIdPos;
        protected int m_ActVirtNamePos;
        protected int m_StackPos;
        protected int m_StatePos;
        protected int m_StateAttrPos;
        protected int m_StateInfoPos;
        protected int m_StationsPos;
        protected int m_UsersPos;
        protected int m_ModuleImeiPos;
        /// <summary>
        /// Source tables fetched in the constructor; any of them can be null, which the m_AllOk
        /// check covers for the required ones.
        /// </summary>
        protected DataTable m_CCT_PORTS;
        protected DataTable m_SIP_USER_AGENTS;
        protected DataTable m_DSS1T_CFG;
        protected DataTable m_CCT_STATIONS;
        protected DataTable m_CCT_USERS;
        protected DataTable m_PS_PORT_INFO;
        protected DataTable m_REST_PORTS;
        protected DataTable m_GSMT_INFO;

        /// <summary>
        /// Raised before the Stack cell of a row takes a different value, unless SetIndep is doing
        /// the write; the args give the row, column and proposed value.
        /// </summary>
        public event Action<DataColumnChangeEventArgs> StackE1Changed;

        public ParPorts(DbBasicView view, bool virt, bool stations, bool states, bool imei, string filter) : 
                base(view)
        {
            this.m_Virt = virt;
            this.m_Stations = stations;
            this.m_States = states;
            this.m_Filter = filter;
            this.m_ModuleImei = imei;
            // Port state is only used when a connection exists; otherwise no state columns are
            // added to m_Table.
            if (!WrapperMain.IsConnected)
            {
                this.m_States = false;
            }
            // Each source table is registered with the columns this item reads; the optional
            // tables are registered only when their flag is on.
            base.AddTab("CCT_PORTS", new string[] { "Name", "StackId", "PropertiesId", "PortTypeId", "Pars_IdentifyTabId" });
            base.AddTab("REST_PORTS", new string[] { "Name", "StackId" });
            base.AddTab("SIP_USER_AGENTS", new string[] { "Type" });
            base.AddTab("DSS1T_CFG", new string[] { "DlCfg_ConfigFlags_Itf" });
            if (this.m_Stations)
            {
                base.AddTab("CCT_STATIONS", new string[] { "Name", "UserId", "Owner_PortId", "Contact_pInfo" });
                base.AddTab("CCT_USERS", new string[] { "Name", "InternalNumber" });
            }
            if (this.m_States)
            {
                base.AddTab("PS_PORT_INFO", new string[] { "VirtAddr", "State", "StateAttr", "StateInfo" });
            }
            if (this.m_ModuleImei)
            {
                base.AddTab("GSMT_INFO", new string[] { "ModuleImei" });
            }
            // Columns are added in a fixed order and their ordinals kept, so the rest of the class
            // indexes m_Table by position.
            this.m_Table = new DataTable();
            this.m_VirtIdPos = this.m_Table.Columns.Add("VirtId", typeof(decimal)).Ordinal;
            this.m_VirtNamePos = this.m_Table.Columns.Add("VirtName", typeof(string)).Ordinal;
            this.m_PropertiesIdPos = this.m_Table.Columns.Add("PropertiesId", typeof(decimal)).Ordinal;
            this.m_PortTypeIdPos = this.m_Table.Columns.Add("PortTypeId", typeof(decimal)).Ordinal;
            this.m_PhysTypePos = this.m_Table.Columns.Add("PhysType", typeof(string)).Ordinal;
            this.m_ParsIdentifyTabId = this.m_Table.Columns.Add("IdentifyTabId", typeof(decimal)).Ordinal;
            this.m_Table.ColumnChanging += new DataColumnChangeEventHandler(this.m_Table_ColumnChanging);
            // A single VirtId key lets Rows.Find take one decimal in virtual mode. Physical mode
            // uses the composite key, and only there, and only with states, does it get ActVirtId
            // and ActVirtName.
            if (this.m_Virt)
            {
                DataColumn[] columnArray1 = new DataColumn[] { this.m_Table.Columns[this.m_VirtIdPos] };
                this.m_Table.PrimaryKey = columnArray1;
            }
            else
            {
                this.m_PhysIdPos = this.m_Table.Columns.Add("PhysId", typeof(decimal)).Ordinal;
                if (this.m_States)
                {
                    this.m_ActVirtIdPos = this.m_Table.Columns.Add("ActVirtId", typeof(decimal)).Ordinal;
                    this.m_ActVirtNamePos = this.m_Table.Columns.Add("ActVirtName", typeof(string)).Ordinal;
                }
                DataColumn[] columnArray2 = new DataColumn[] { this.m_Table.Columns[this.m_PhysTypePos], this.m_Table.Columns[this.m_PhysIdPos] };
                this.m_Table.PrimaryKey = columnArray2;
            }
            // Holds a StackType value, written by SetIndep and watched by m_Table_ColumnChanging.
            this.m_StackPos = this.m_Table.Columns.Add("Stack", typeof(StackType)).Ordinal;
            if (this.m_States)
            {
                this.m_StateAttrPos = this.m_Table.Columns.Add("StateAttr", typeof(string)).Ordinal;
                this.m_StatePos = this.m_Table.Columns.Add("State", typeof(string)).Ordinal;
                this.m_StateInfoPos = this.m_Table.Columns.Add("StateInfo", typeof(string)).Ordinal;
            }
            if (this.m_Stations)
            {
                this.m_StationsPos = this.m_Table.Columns.Add("Stations", typeof(string)).Ordinal;
                this.m_UsersPos = this.m_Table.Columns.Add("Users", typeof(string)).Ordinal;
            }
            if (this.m_ModuleImei)
            {
                this.m_ModuleImeiPos = this.m_Table.Columns.Add("ModuleImei", typeof(string)).Ordinal;
            }
            this.m_CCT_PORTS = base.GetTable("CCT_PORTS");
            this.m_SIP_USER_AGENTS = base.GetTable("SIP_USER_AGENTS");
            this.m_DSS1T_CFG = base.GetTable("DSS1T_CFG");
            this.m_CCT_STATIONS = base.GetTable("CCT_STATIONS");
            this.m_CCT_USERS = base.GetTable("CCT_USERS");
            this.m_REST_PORTS = base.GetTable("REST_PORTS");
            if (states)
            {
                this.m_PS_PORT_INFO = base.GetTable("PS_PORT_INFO");
            }
            if (this.m_ModuleImei)
            {
                this.m_GSMT_INFO = base.GetTable("GSMT_INFO");
            }
            // When SwPbx.IsSw() is true, DSS1T_CFG and REST_PORTS are not required; PS_PORT_INFO
            // and GSMT_INFO are required only when their flags are on.
            if ((((this.m_CCT_PORTS != null) && (this.m_SIP_USER_AGENTS != null)) && ((SwPbx.IsSw() || (this.m_DSS1T_CFG != null)) && ((this.m_CCT_STATIONS != null) && (this.m_CCT_USERS != null)))) && ((SwPbx.IsSw() || (this.m_REST_PORTS != null)) && (!this.m_States || (this.m_PS_PORT_INFO != null))) && (!this.m_ModuleImei || (this.m_GSMT_INFO != null)))
            {
                this.m_AllOk = true;
            }
        }

        private void m_Table_ColumnChanging(object sender, DataColumnChangeEventArgs e)
        {
            // Forwards only real changes: a proposed value equal to the current one, or a write
            // made inside SetIndep, raises nothing.
            if ((!this.m_SettingIndep && (e.Column.ColumnName == "Stack")) && ((!e.ProposedValue.Equals(e.Row[e.Column.ColumnName]) && (this.StackE1Changed != null))))
            {
                this.StackE1Changed(e);
            }
        }

        /// <summary>
        /// Full rebuild: all rows are removed first, so no stale port survives, and then refilled
        /// from the source tables.
        /// </summary>
        protected void CreateRows()
        {
            this.m_Table.Rows.Clear();
            if (this.m_Virt)
            {
                this.FillVirt();
            }
            else
            {
                this.FillPhys();
            }
        }

        /// <summary>
        /// Adds one row per CCT_PORTS row that is neither Deleted nor Detached, skipping Ids
        /// already present; if CCT_PORTS has no Id column, nothing is added.
        /// </summary>
        protected void FillVirt()
        {
            int ordinal = this.m_CCT_PORTS.Columns.IndexOf("Id");
            if (ordinal >= 0)
            {
                foreach (DataRow row in this.m_CCT_PORTS.Rows)
                {
                    DataRowState rowState = row.RowState;
                    if ((rowState != DataRowState.Deleted) && (rowState != DataRowState.Detached))
                    {
                        decimal num = (decimal)row[ordinal];
                        // Find with a single decimal relies on the VirtId-only key, which holds
                        // because FillVirt is only reached in virtual mode.
                        if (this.m_Table.Rows.Find(num) == null)
                        {
                            DataRow row2 = this.m_Table.NewRow();
                            row2[this.m_VirtIdPos] = (decimal)row[ordinal];
                            // PhysType PORT makes SetIndep look the Id up in CCT_PORTS rather than
                            // REST_PORTS.
                            row2[this.m_PhysTypePos] = "PORT";
                            this.SetIndep(row2);
                            this.SetDep(row2);
                            this.m_Table.Rows.Add(row2);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Row source for physical mode; it is empty here, so without an override a non-virtual
        /// table stays empty after CreateRows.
        /// </summary>
        protected virtual void FillPhys()
        {
        }

        /// <summary>
        /// Copies State, StateAttr and StateInfo from a PS_PORT_INFO row, or with null writes the
        /// defaults OFF, NOT_DETECTED and empty. It needs m_States, since the state ordinals are
        /// only set then.
        /// </summary>
        protected void FillInfo(DataRow row, DataRow info)
        {
            if (info != null)
            {
                row[this.m_StateAttrPos] = info["StateAttr"];
                row[this.m_StatePos] = info["State"];
                row[this.m_StateInfoPos] = info["StateInfo"];
                // In physical mode it also records the virtual port the physical port is attached
                // to and looks up its name; uint.MaxValue (4294967295) marks no attachment, and
                // then the name is empty.
                if (!this.m_Virt)
                {
                    row[this.m_ActVirtIdPos] = info["VirtAddr"];
                    DataRow[] rowArray = null;
                    // The sentinel is not searched for, so an unattached port gets an empty name
                    // without a Select.
                    if (((decimal)row[this.m_ActVirtIdPos]) != uint.MaxValue)
                    {
                        rowArray = this.m_CCT_PORTS.Select("Id=" + row[this.m_ActVirtIdPos].ToString());
                    }
                    if ((rowArray != null) && (rowArray.Length != 0))
                    {
                        row[this.m_ActVirtNamePos] = rowArray[0]["Name"];
                    }
                    else
                    {
                        row[this.m_ActVirtNamePos] = "";
                    }
                }
            }
            else
            {
                row[this.m_StateAttrPos] = "OFF";
                row[this.m_StatePos] = "NOT_DETECTED";
                row[this.m_StateInfoPos] = "";
                if (!this.m_Virt)
                {
                    row[this.m_ActVirtIdPos] = uint.MaxValue;
                    row[this.m_ActVirtNamePos] = "";
                }
            }
        }

        /// <summary>
        /// Fills the columns taken from source tables: name, properties, port type, identify tab
        /// and Stack, plus stations and users, IMEI and state when enabled. PORT rows read
        /// CCT_PORTS and RES rows read REST_PORTS. A null VirtId, the uint.MaxValue sentinel,
        /// another PhysType or a missing source row leave the name empty and Stack 0.
        /// </summary>
        protected void SetIndep(DataRow row)
        {
            bool flag = false;
            // Set before any write so that Stack writes below do not raise StackE1Changed; it is
            // cleared at the end of the method.
            this.m_SettingIndep = true;
            if ((row[this.m_VirtIdPos].GetType() != typeof(DBNull)) && (((decimal)row[this.m_VirtIdPos]) != uint.MaxValue))
            {
                string str = row[this.m_VirtIdPos].ToString();
                string phyType = row[this.m_PhysTypePos].ToString();
                if (phyType == "PORT")
                {
                    DataRow[] rowArray = this.m_CCT_PORTS.Select("Id=" + str);
                    if ((rowArray != null) && (rowArray.Length != 0))
                    {
                        flag = true;
                        row[this.m_VirtNamePos] = rowArray[0]["Name"];
                        row[this.m_PropertiesIdPos] = rowArray[0]["PropertiesId"];
                        row[this.m_PortTypeIdPos] = rowArray[0]["PortTypeId"];
                        row[this.m_ParsIdentifyTabId] = rowArray[0]["Pars_IdentifyTabId"];
                        StackType type = StackType.None;
                        string str2 = rowArray[0]["StackId"].ToString();
                        // Maps the StackId text to a StackType, and any value not listed stays
                        // None. DSS1 and SIP need a second lookup to choose between two types.
                        switch (str2)
                        {
                            case "CORNET":
                                type = StackType.Cornet;
                                break;
                            case "AVL":
                                type = StackType.Avl;
                                break;
                            case "ASL":
                                type = StackType.Asl;
                                break;
                            case "AUX":
                                type = StackType.Aux;
                                break;
                            case "GSM":
                                type = StackType.Gsm;
                                break;
                            case "SMTP":
                                type = StackType.Smtp;
                                break;
                            case "SMTPD":
                                type = StackType.Smtpd;
                                break;
                            case "SOFT":
                                type = StackType.Soft;
                                break;
                            case "SMPP":
                                type = StackType.Smpp;
                                break;
                            case "RAWDL":
                                type = StackType.RawDl;
                                break;
                            // DSS1 is split by interface: an E1 entry in DSS1T_CFG for the port
                            // gives Pri; any other value, or no config row, gives Bri.
                            case "DSS1":
                                DataRow[] rowArray3 = this.m_DSS1T_CFG.Select("Port=" + str);
                                if (((rowArray3 != null) && (rowArray3.Length != 0)) && (rowArray3[0]["DlCfg_ConfigFlags_Itf"].ToString() == "E1"))
                                {
                                    type = StackType.Pri;
                                }
                                else
                                {
                                    type = StackType.Bri;
                                }
                                break;
                            // SIP is split by user agent type: PROXY gives SipProxy; any other
                            // type, or no user agent row, gives SipGateway.
                            case "SIP":
                                DataRow[] rowArray4 = this.m_SIP_USER_AGENTS.Select("VirtAddr=" + str);
                                if (((rowArray4 != null) && (rowArray4.Length != 0)) && (((string) rowArray4[0]["Type"]) == "PROXY"))
                                {
                                    type = StackType.SipProxy;
                                }
                                else
                                {
                                    type = StackType.SipGateway;
                                }
                                break;
                        }
                        row[this.m_StackPos] = type;
                        // Builds two comma-separated lists for the stations owned by the port,
                        // "Name (contact)" per station and "Name (internal number)" per user; for
                        // example, stations S1 and S2 of user U with number 10 give "S1 (..),S2
                        // (..)" and "U (10)".
                        if (this.m_Stations)
                        {
                            StringBuilder builder = new StringBuilder();
                            StringBuilder builder2 = new StringBuilder();
                            foreach (DataRow current in this.m_CCT_STATIONS.Select("Owner_PortId=" + rowArray[0]["Id"].ToString()))
                            {
                                if (builder.Length != 0)
                                {
                                    builder.Append(",");
                                }
                                string str4 = "";
                                // When CCT_STATIONS has no Contact_pInfo column, the entry still
                                // gets empty parentheses.
                                if (current.Table.Columns.Contains("Contact_pInfo"))
                                {
                                    str4 = DBNull.Value.Equals(current["Contact_pInfo"]) ? "" : current["Contact_pInfo"].ToString();
                                }
                                builder.Append(string.Format("{0} ({1})", current["Name"].ToString(), str4));
                                DataRow[] rowArray5 = this.m_CCT_USERS.Select("Id=" + current["UserId"]);
                                // A station whose UserId matches no user adds nothing to the users
                                // list. A user is also skipped when its name already appears
                                // anywhere in the text built so far.
                                if ((rowArray5.Length != 0) && (builder2.ToString().IndexOf(rowArray5[0]["Name"].ToString()) < 0))
                                {
                                    if (builder2.Length != 0)
                                    {
                                        builder2.Append(",");
                                    }
                                    str4 = DBNull.Value.Equals(rowArray5[0]["InternalNumber"]) ? "" : rowArray5[0]["InternalNumber"].ToString();
                                    builder2.Append(string.Format("{0} ({1})", rowArray5[0]["Name"].ToString(), str4));
                                }
                            }
                            row[this.m_StationsPos] = builder.ToString();
                            row[this.m_UsersPos] = builder2.ToString();
                        }
                        // The IMEI is written only when GSMT_INFO has a row for the port;
                        // otherwise the cell keeps its previous value, which is DBNull for a new
                        // row.
                        if (this.m_ModuleImei)
                        {
                            DataRow[] rowArray6 = this.m_GSMT_INFO.Select(string.Format("Port={0}", row[this.m_VirtIdPos]));
                            if ((rowArray6 != null) && (rowArray6.Length != 0))
                            {
                                row[this.m_ModuleImeiPos] = rowArray6[0]["ModuleImei"];
                            }
                        }
                    }
                }
                else if (phyType == "RES")
                {
                    DataRow[] rowArray7 = this.m_REST_PORTS.Select("Id=" + str);
                    if ((rowArray7 != null) && (rowArray7.Length != 0))
                    {
                        flag = true;
                        row[this.m_VirtNamePos] = rowArray7[0]["Name"];
                        // RES ports have no properties entry, so PropertiesId is set to -1;
                        // PortTypeId and IdentifyTabId are not written for them.
                        row[this.m_PropertiesIdPos] = (decimal)(-1);
                        StackType type2 = StackType.None;
                        string str10 = rowArray7[0]["StackId"].ToString();
                        // Only AUX and BIO are known for RES ports; anything else leaves Stack as
                        // None.
                        if (str10 == "AUX")
                        {
                            type2 = StackType.Aux;
                        }
                        else if (str10 == "BIO")
                        {
                            type2 = StackType.Bio;
                        }
                        row[this.m_StackPos] = type2;
                        if (this.m_Stations)
                        {
                            row[this.m_StationsPos] = "";
                            row[this.m_UsersPos] = "";
                        }
                    }
                }
            }
            // Fallback for rows that matched no source row: empty name, Stack 0 and empty lists,
            // so old values do not linger.
            if (!flag)
            {
                row[this.m_VirtNamePos] = "";
                row[this.m_StackPos] = 0;
                if (this.m_Stations)
                {
                    row[this.m_StationsPos] = "";
                    row[this.m_UsersPos] = "";
                }
            }
            // In virtual mode the state is found by VirtAddr, in physical mode by PhysKey_Type and
            // PhysKey_Id. The first match is used, and no match gives the FillInfo defaults.
            if (this.m_States)
            {
                DataRow[] rowArray8;
                if (this.m_Virt)
                {
                    rowArray8 = this.m_PS_PORT_INFO.Select("VirtAddr=" + row[this.m_VirtIdPos].ToString());
                }
                else
                {
                    rowArray8 = this.m_PS_PORT_INFO.Select("PhysKey_Type='" + row[this.m_PhysTypePos].ToString() + "' AND PhysKey_Id=" + row[this.m_PhysIdPos].ToString());
                }
                if ((rowArray8 == null) || (rowArray8.Length == 0))
                {
                    this.FillInfo(row, null);
                }
                else
                {
                    this.FillInfo(row, rowArray8[0]);
                }
            }
            this.m_SettingIndep = false;
        }

        /// <summary>
        /// Hook for columns derived by a subclass, called right after SetIndep wherever rows are
        /// filled or refreshed. It runs after m_SettingIndep is cleared, so a Stack change made
        /// here raises StackE1Changed.
        /// </summary>
        protected virtual void SetDep(DataRow row)
        {
        }

        /// <summary>
        /// Clearing m_Inited makes the next SetDataView rebuild every row before building the view.
        /// </summary>
        public override void DisposeEvents()
        {
            this.m_Inited = false;
            base.DisposeEvents();
        }

        /// <summary>
        /// Recomputes both parts of each given row in place; a null or empty array does nothing.
        /// </summary>
        protected void RefreshRows(DataRow[] rows)
        {
            if ((rows != null) && (rows.Length != 0))
            {
                foreach (DataRow row in rows)
                {
                    this.SetIndep(row);
                    this.SetDep(row);
                }
            }
        }

        /// <summary>
        /// Keeps m_Table in step with one source-table change, choosing the narrowest update.
        /// EnforcedClear rebuilds everything. SIP_USER_AGENTS, DSS1T_CFG, REST_PORTS, and CCT_PORTS
        /// in physical mode refresh the rows matching the changed row's first column. CCT_PORTS in
        /// virtual mode inserts, deletes or refreshes one row. PS_PORT_INFO in physical mode
        /// updates state in place. Anything else rebuilds.
        /// </summary>
        public override void TablesChanged(DbNeededPar.ChangedEvent ch_event)
        {
            DataTable table = ch_event.Row.Table;
            if (ch_event.Type == DbNeededPar.ChangedEventType.EnforcedClear)
            {
                this.CreateRows();
            }
            else if ((((table == this.m_SIP_USER_AGENTS) || (table == this.m_DSS1T_CFG)) || ((table == this.m_CCT_PORTS) && !this.m_Virt)) || (table == this.m_REST_PORTS))
            {
                // Column 0 of the changed row is used as the VirtId to match.
                string str = null;
                if (ch_event.Type == DbNeededPar.ChangedEventType.Delete)
                {
                    // A deleted row throws when its current version is read, so the original is
                    // used; with no original version, str stays null and the whole table is
                    // rebuilt.
                    if (ch_event.Row.HasVersion(DataRowVersion.Original))
                    {
                        str = ch_event.Row[0, DataRowVersion.Original].ToString();
                    }
                }
                else
                {
                    str = ch_event.Row[0].ToString();
                }
                if (str != null)
                {
                    DataRow[] rows = null;
                    if (this.m_States && !this.m_Virt)
                    {
                        // With states on in physical mode, a row also depends on ports it is
                        // actively attached to, so matches on ActVirtId are refreshed as well.
                        rows = this.m_Table.Select("VirtId=" + str + " OR ActVirtId=" + str);
                    }
                    else
                    {
                        rows = this.m_Table.Select("VirtId=" + str);
                    }
                    this.RefreshRows(rows);
                }
                else
                {
                    this.CreateRows();
                }
            }
            else if (table == this.m_CCT_PORTS)
            {
                // -1 is only a placeholder; flag decides whether an Id was found.
                decimal num = -1;
                bool flag = true;
                // The original Id is preferred, so a deleted or edited row still maps to the row
                // it created; a row with neither version forces a rebuild.
                if (ch_event.Row.HasVersion(DataRowVersion.Original))
                {
                    num = (decimal)ch_event.Row["Id", DataRowVersion.Original];
                }
                else if (ch_event.Row.HasVersion(DataRowVersion.Current))
                {
                    num = (decimal)ch_event.Row["Id"];
                }
                else
                {
                    flag = false;
                }
                if (flag)
                {
                    // A single-value Find is valid here because this branch is only reached in
                    // virtual mode, where VirtId is the whole key.
                    DataRow row = this.m_Table.Rows.Find(num);
                    switch (ch_event.Type)
                    {
                        case DbNeededPar.ChangedEventType.Insert:
                            // An Insert for an Id already present is ignored, so repeated events
                            // do not duplicate rows.
                            if (row == null)
                            {
                                DataRow row2 = this.m_Table.NewRow();
                                row2[this.m_VirtIdPos] = num;
                                row2[this.m_PhysTypePos] = "PORT";
                                this.SetIndep(row2);
                                this.SetDep(row2);
                                this.m_Table.Rows.Add(row2);
                            }
                            break;

                        case DbNeededPar.ChangedEventType.Delete:
                            if (row != null)
                            {
                                // AcceptChanges removes the row from m_Table at once instead of
                                // leaving it Deleted; it also commits any other pending changes in
                                // m_Table.
                                row.Delete();
                                this.m_Table.AcceptChanges();
                            }
                            break;

                        case DbNeededPar.ChangedEventType.Update:
                            if (row != null)
                            {
                                this.SetIndep(row);
                                this.SetDep(row);
                            }
                            break;

                        // Any other event type falls back to a full rebuild.
                        default:
                            this.CreateRows();
                            break;
                    }
                }
                else
                {
                    this.CreateRows();
                }
            }
            else if ((table == this.m_PS_PORT_INFO) && !this.m_Virt)
            {
                // The key is read from the original version first, so a deleted PS_PORT_INFO row
                // resets its port to the FillInfo defaults; in virtual mode, changes to this table
                // reach the final else and rebuild.
                if (ch_event.Row.HasVersion(DataRowVersion.Original))
                {
                    DataRow row3 = this.m_Table.Rows.Find(new object[] { ch_event.Row["PhysKey_Type", DataRowVersion.Original], ch_event.Row["PhysKey_Id", DataRowVersion.Original] });
                    if (row3 != null)
                    {
                        this.FillInfo(row3, (ch_event.Row.RowState == DataRowState.Deleted) ? null : ch_event.Row);
                    }
                }
                else if (ch_event.Row.HasVersion(DataRowVersion.Current))
                {
                    DataRow row4 = this.m_Table.Rows.Find(new object[] { ch_event.Row["PhysKey_Type", DataRowVersion.Current], ch_event.Row["PhysKey_Id", DataRowVersion.Current] });
                    if (row4 != null)
                    {
                        this.FillInfo(row4, ch_event.Row);
                    }
                }
                else
                {
                    this.CreateRows();
                }
            }
            else
            {
                this.CreateRows();
            }
        }

        /// <summary>
        /// With a missing source table no view is produced. Otherwise the rows are built once, the
        /// view covers all rows or the current rows matching the formatted filter, and events are
        /// attached only after the view exists.
        /// </summary>
        protected override void SetDataView()
        {
            if (!this.m_AllOk)
            {
                this.m_DataView = null;
            }
            else
            {
                if (!this.m_Inited)
                {
                    this.CreateRows();
                    this.m_Inited = true;
                }
                if (this.m_Filter == null)
                {
                    this.m_DataView = this.m_Table.DefaultView;
                }
                else
                {
                    string str = base.FormatParam(this.m_Filter);
                    this.m_DataView = new DataView(this.m_Table, str, "", DataViewRowState.CurrentRows);
                }
                base.SetEvents();
            }
        }
    }
}
