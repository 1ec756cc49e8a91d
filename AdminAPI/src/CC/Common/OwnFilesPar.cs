/*
 * Builds a single in-memory table of the VOICEMAIL and VOICEREC files owned by the owner that
 * PropertiesMonitorPar.GetSid returns for the view. Each FS_FILE row is joined with caller details
 * from SST_VM_RECORD or SW_MONITOR_RECORD. The constructor declares the columns read from the
 * three source tables and creates the merged table and one view over it. SetDataView refills that
 * table from scratch and runs again on every table change, so merged rows are rebuilt rather than
 * edited in place. DeleteAllFiles detaches events while a batch delete runs, and DeleteDone
 * restores them and rebuilds the table.
 */
namespace AdminAPI.CC.Common
{
    #region Using

    using System;
    using System.Data;
    using CommonUtils;
    using Wrapper;

    #endregion

    /// <summary>
    /// Communication between file manager and database items:
    /// FS_FILE, SW_MONITOR_RECORD and SST_VM_RECORD
    /// </summary>
    public class OwnFilesPar : DbNeededPar
    {
        #region Constructors

        private const string m_NameOfFileTable       = "FS_FILE";
        private const string m_NameOfVoicerecTable   = "SW_MONITOR_RECORD";
        private const string m_NameOfVoicemailTable  = "SST_VM_RECORD";
        
        /// <summary>
        /// The merged table rebuilt by SetDataView. Its Id column holds the FS_FILE Id, which
        /// DeleteFile takes.
        /// </summary>
        private DataTable m_Table = null;
        /// <summary>
        /// Created once and assigned to m_DataView after each successful rebuild, so the same
        /// DataView instance is exposed every time.
        /// </summary>
        private DataView m_CommonDataView = null;
        
        public OwnFilesPar(DbBasicView view) : base(view)
        {
            // Each AddTab call names a source table together with the columns read from it below.
            AddTab(m_NameOfFileTable, new string[] { 
                 "Id",
                 "Key_FullName",
                 "Key_Service",
                 "Key_CreateTime",
                 "Key_ValidTime",
                 "Size",
                 "Key_Owner_Type",
                 "Key_Owner_Id"});
            AddTab(m_NameOfVoicerecTable, new string[] { 
                 "Id",
                 "Clip_Attr_Scheme",
                 "Clip_Attr_Type",
                 "Clip_pInfo",
                 "Cpn_Attr_Scheme",
                 "Cpn_Attr_Type",
                 "Cpn_pInfo"});
            AddTab(m_NameOfVoicemailTable, new string[] { 
                 "FileId",
                 "CallingAddress_Attr_Scheme",
                 "CallingAddress_Attr_Type",
                 "CallingAddress_pInfo"});

            m_Table = new DataTable();

            m_Table.Columns.Add(new DataColumn("Id", typeof(decimal)));
            m_Table.Columns.Add(new DataColumn("Name", typeof(String)));
            m_Table.Columns.Add(new DataColumn("Service", typeof(String)));
            m_Table.Columns.Add(new DataColumn("CreateTime", typeof(DateTime)));
            m_Table.Columns.Add(new DataColumn("ValidTime", typeof(DateTime)));
            m_Table.Columns.Add(new DataColumn("Size", typeof(decimal)));

            m_Table.Columns.Add(new DataColumn("ClipScheme", typeof(String)));
            m_Table.Columns.Add(new DataColumn("ClipType", typeof(String)));
            m_Table.Columns.Add(new DataColumn("ClipInfo", typeof(String)));
            m_Table.Columns.Add(new DataColumn("CpnScheme", typeof(String)));
            m_Table.Columns.Add(new DataColumn("CpnType", typeof(String)));
            m_Table.Columns.Add(new DataColumn("CpnInfo", typeof(String)));

            m_CommonDataView = new DataView(m_Table, String.Empty, String.Empty, DataViewRowState.CurrentRows);
        }

        /// <summary>
        /// Copies the FS_FILE fields into a new row of the merged table that has not yet been
        /// added. All six caller columns are set to empty strings, so files without a matching
        /// record still have text there.
        /// </summary>
        private DataRow NewRow(DataRow File)
        {
            DataRow row = m_Table.NewRow();

            row["Id"]         = File["Id"];
            row["Name"]       = File["Key_FullName"];
            row["Service"]    = File["Key_Service"];
            row["CreateTime"] = File["Key_CreateTime"];
            row["ValidTime"]  = File["Key_ValidTime"];
            row["Size"]       = File["Size"];

            row["ClipScheme"]  = String.Empty;
            row["ClipType"]    = String.Empty;
            row["ClipInfo"]    = String.Empty;
            row["CpnScheme"]   = String.Empty;
            row["CpnType"]     = String.Empty;
            row["CpnInfo"]     = String.Empty;

            return row;
        }
                
        protected override void SetDataView()
        {
            DataTable filesTable = GetTable(m_NameOfFileTable);
            if (filesTable == null)
            {
                m_DataView = null;
                return;
            }

            String owner_type, owner_id;
            // If GetSid yields no owner, m_DataView becomes null and nothing is shown, just as
            // when FS_FILE is missing.
            if (!Properties.PropertiesMonitorPar.GetSid(m_View, out owner_type, out owner_id))
            {
                m_DataView = null;
                return;
            }

            // Clearing the table first makes each call a full rebuild.
            m_Table.Rows.Clear();

            foreach (DataRow file in filesTable.Select("Key_Service='VOICEMAIL' AND Key_Owner_Type='" + owner_type + "' AND Key_Owner_Id='" + owner_id + "'", String.Empty, DataViewRowState.CurrentRows))
            {
                if (file.RowState == DataRowState.Deleted || file.RowState == DataRowState.Detached)
                    continue;

                DataRow row = NewRow(file);

                DataTable voicemailTable = GetTable(m_NameOfVoicemailTable);
                if (voicemailTable != null)
                {
                    // Voicemail records link to the file through FileId. Only the first matching
                    // record is used, and only the Clip columns are filled, so the Cpn columns
                    // stay empty for voicemail.
                    DataRow[] voicemailRows = voicemailTable.Select("FileId=" + file["Id"].ToString());
                    if (voicemailRows.Length > 0)
                    {
                        row["ClipScheme"] = voicemailRows[0]["CallingAddress_Attr_Scheme"];
                        row["ClipType"]   = voicemailRows[0]["CallingAddress_Attr_Type"];
                        row["ClipInfo"]   = voicemailRows[0]["CallingAddress_pInfo"];
                    }
                }
                 
               
                m_Table.Rows.Add(row);
            }

            foreach (DataRow file in filesTable.Select("Key_Service='VOICEREC' AND Key_Owner_Type='" + owner_type + "' AND Key_Owner_Id='" + owner_id + "'", String.Empty, DataViewRowState.CurrentRows))
            {
                if (file.RowState == DataRowState.Deleted || file.RowState == DataRowState.Detached)
                    continue;

                DataRow row = NewRow(file);

                DataTable voicerecTable = GetTable(m_NameOfVoicerecTable);
                if (voicerecTable != null)
                {
                    // Voice recordings share the file's Id. The first matching record fills both
                    // the Clip and the Cpn columns.
                    DataRow[] voicerecRows = voicerecTable.Select("Id=" + file["Id"].ToString());
                    if (voicerecRows.Length > 0)
                    {
                        row["ClipScheme"]  = voicerecRows[0]["Clip_Attr_Scheme"];
                        row["ClipType"]  = voicerecRows[0]["Clip_Attr_Type"];
                        row["ClipInfo"]  = voicerecRows[0]["Clip_pInfo"];
                        row["CpnScheme"] = voicerecRows[0]["Cpn_Attr_Scheme"];
                        row["CpnType"] = voicerecRows[0]["Cpn_Attr_Type"];
                        row["CpnInfo"] = voicerecRows[0]["Cpn_pInfo"];
                    }
                }
                
                m_Table.Rows.Add(row);
            }

            // Events are attached only on a successful build. The early returns above leave them
            // as they were.
            m_DataView = m_CommonDataView;
            SetEvents();
        }

        public override void TablesChanged(ChangedEvent ch_event)
        {
            // Any change in the watched tables rebuilds the merged table from scratch.
            SetDataView();
        }

        #endregion

        #region Delete

        /// <summary>
        /// Finds the FS_FILE row by Id and deletes it between Begin and End. An Id that matches no
        /// row does nothing.
        /// </summary>
        public void DeleteFile(decimal Id)
        {
            DataTable filesTable = GetTable(m_NameOfFileTable);
            if (filesTable == null)
                return;

            DataRow[] rows = filesTable.Select("Id=" + Id.ToString());
            if (rows.Length == 0)
                return;

            Begin(null);
            Delete(rows[0]);            
            End();
        }
        
        public void DeleteAllFiles()
        {
            DataTable table = GetTable(m_NameOfFileTable);
            if (table == null)            
                return;

            String owner_type, owner_id;
            if (!Properties.PropertiesMonitorPar.GetSid(m_View, out owner_type, out owner_id))
                return;

            // Events stay detached while the batch runs, and DeleteDone restores them and rebuilds
            // the table once.
            DisposeEvents();

            DataRow[] rows = table.Select("(Key_Service='VOICEMAIL' OR Key_Service='VOICEREC') AND Key_Owner_Type='" + owner_type + "' AND Key_Owner_Id='" + owner_id + "'", String.Empty, DataViewRowState.CurrentRows);

            BatchDelete del = new BatchDelete();
            // The matched rows go to BatchDelete, with DeleteDone passed as the completion
            // callback.
            del.DeleteBatch(rows, new WrapperVoidDel(DeleteDone), 20);
        }

        /// <summary>
        /// Runs when the batch finishes. It reattaches events and rebuilds the merged table so the
        /// deleted files drop out of the view.
        /// </summary>
        private void DeleteDone()
        {
            SetEvents();
            SetDataView();
        }

        #endregion

    }
}
