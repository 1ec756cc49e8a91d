/*
 * Lists license files in a read-only grid bound to a status table, with actions to add, remove or
 * download them. Init builds the grid columns, and the context menu and Add button drive the
 * actions. Adding hex-encodes a chosen file into a CTI request, removing sends the selected row's
 * name, and each reply handler shows a success or error box depending on the result element's
 * Result attribute.
 */
using System;
using System.Text;
using System.Xml;
using System.Data;
using System.Windows.Forms;
using System.ComponentModel;
using CommonUtils;
using System.IO;
using TracePrintGenerated;
using AdminAPI.Cdri;
using Wrapper;

namespace AdminAPI.Misc.Licenses
{
    [Description("Seznam licenčních souborů.")]
    public partial class LicFiles : DbBasicView
    {
        /// <summary>
        /// Name of the table Init binds the grid to; it must be set before Init runs, as LicMain
        /// does through its forwarding properties.
        /// </summary>
        public String StatusTableName;

        /// <summary>
        /// Message and element names used to build the delete and insert requests and to find the
        /// result in replies; they stay null unless the owner sets them.
        /// </summary>
        public String CtiDeleteLicenceReq;
        public String CtiInsertLicenceReq;
        public String CtiIeLicence;
        public String CtiIeResult;

        public LicFiles()
        {
            InitializeComponent();

        } //LicFiles
        
        public override void Init()
        {
            // Requests the Name, LicenseId and Status columns of the status table; the returned
            // index ties the grid assignment to that data.
            int IndexMaster = AddNeededPar(StatusTableName, "", "Name,LicenseId,Status");

            DbAssignFastDataGrid assign = Assign(fastDataGrid, null, IndexMaster);

            FastDataGridItem licFileName = new FastDataGridItem();
            licFileName.HeaderText = "LIC_FILE_NAME";
            licFileName.ColumnName = "Name";
            licFileName.Width = 400;
            assign.m_Grid.Items.Insert(0, licFileName);

            FastDataGridItem licFildID = new FastDataGridItem();
            licFildID.HeaderText = "LIC_FILE_ID";
            licFildID.ColumnName = "LicenseId";
            licFildID.Width = 200;
            assign.m_Grid.Items.Insert(1, licFildID);

            // Maps each stored Status value to a display text key, so a row with Status NOT_SIGNED
            // shows the text for LIC_FILE_STATUS_NOT_SIGNED.
            FastDataGridComboBox stateCol = new FastDataGridComboBox(true);
            stateCol.HeaderText = "LIC_FILE_STATUS";
            stateCol.ColumnName = "Status";
            stateCol.AddItem("OK", "LIC_FILE_STATUS_OK", true);
            stateCol.AddItem("NOT_LOADED", "LIC_FILE_STATUS_NOT_LOADED", true);
            stateCol.AddItem("NOT_SIGNED", "LIC_FILE_STATUS_NOT_SIGNED", true);
            stateCol.AddItem("BAD_SIGNATURE", "LIC_FILE_STATUS_BAD_SIGNATURE", true);
            stateCol.AddItem("ALREADY_PRESENT", "LIC_FILE_STATUS_ALREADY_PRESENT", true);
            stateCol.AddItem("NOT_VALID_YET", "LIC_FILE_STATUS_NOT_VALID_YET", true);
            stateCol.AddItem("EXPIRED", "LIC_FILE_STATUS_EXPIRED", true);
            stateCol.AddItem("INVALID_SERIAL", "LIC_FILE_STATUS_INVALID_SERIAL", true);
            assign.m_Grid.Items.Insert(2, stateCol);

        }//Init

        private void contextMenuStrip_Opening(object sender, CancelEventArgs e)
        {
            DataRow dRow = fastDataGrid.GetSelectedRow();

            // Remove and Download start disabled in the designer and are enabled here only while a
            // row is selected.
            removeToolStripMenuItem.Enabled = (dRow != null);
            stahnoutToolStripMenuItem.Enabled = (dRow != null);
        } //contextMenuStrip_Opening

        private void removeSouborToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DataRow dRow = fastDataGrid.GetSelectedRow();

            if (dRow == null)
                return;

            CtiMessage req_msg = new CtiMessage(CtiDeleteLicenceReq);
            XmlElement ie = req_msg.AppendIE("CTI_IE_FILENAME");
            // The request carries only the selected row's Name value as the file-name attribute.
            ie.SetAttribute("Name", (string)dRow["Name"]);

            ctiHelper.Request(req_msg, new CtiMsgHandler(OnXmlDeleteResp));
        } //removeSouborToolStripMenuItem_Click

        private void OnXmlDeleteResp(CtiMessage resp)
        {
            DbMessageBox mb;

            // Any Result value other than exactly OK leads to the error message.
            if (resp.FindIE(CtiIeResult).Attributes["Result"].Value == "OK")
            {
                mb = new DbMessageBox("LIC_FILE_DEL_OK_RESULT", "LIC_FILES", true);
            }
            else
            {
                mb = new DbMessageBox("LIC_FILE_DEL_ERR_RESULT", "LIC_FILES", true);
            }

            mb.ShowDialog();
        } //OnXmlDeleteResp


        private void addToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AddLicence();
        }//addToolStripMenuItem_Click

        private void AddLicence()
        {
            openFileDialog.Filter = National.GetText("LIC_FILE_FILTER");
            if (openFileDialog.ShowDialog() != DialogResult.OK)
                return;

            StringBuilder HexString;
            try
            {
                using (FileStream fStream = System.IO.File.OpenRead(openFileDialog.FileName))
                {
                    // Files over 65000 bytes are refused before reading, which also keeps the
                    // doubled length in the int cast in range.
                    if (fStream.Length > 65000)
                    {
                        DbMessageBox.Show("LIC_FILE_ERR_SIZE", "LIC_FILES", true);
                        return;
                    }
                    HexString = new StringBuilder((int)(fStream.Length * 2));
                    // Each byte becomes two uppercase hex digits, so bytes 0x0A 0xFF give "0AFF"
                    // and the text is twice the file length.
                    for (int i = (int)fStream.Length; i > 0; i--)
                    {
                        HexString.AppendFormat("{0:X02}", fStream.ReadByte());
                    }
                }
            }
            catch (Exception ex)
            {
                // Open or read failures show the exception message under a localized caption, and
                // no request is sent.
                String error = National.GetText("LIC_FILE_OPEN_ERROR");
                MessageBox.Show(ex.Message, error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            CtiMessage req_msg = new CtiMessage(CtiInsertLicenceReq);
            // The whole hex text is the inner text of one element named by CtiIeLicence.
            req_msg.AppendIE(CtiIeLicence).InnerText = HexString.ToString();

            ctiHelper.Request(req_msg, new CtiMsgHandler(OnXmlResp));
        } //AddLicence

        private void OnXmlResp(CtiMessage resp)
        {
            DbMessageBox mb = new DbMessageBox("LIC_FILE_OK_RESULT", "LIC_FILES", true);

            XmlElement ie = resp.FindIE(CtiIeResult);
            // As in the delete handler, only a Result of exactly OK counts as success.
            if (ie.Attributes["Result"].Value == "OK")
            {
                mb = new DbMessageBox("LIC_FILE_OK_RESULT", "LIC_FILES", true);
            }
            else
            {
                mb = new DbMessageBox("LIC_FILE_ERR_RESULT", "LIC_FILES", true);
            }

            mb.ShowDialog();
        } //OnXmlResp

        private void stahnoutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            FileInfo fileInfo;
            DataRow selRow = fastDataGrid.GetSelectedRow();

            if (selRow == null)
                return;

            // FileInfo keeps only the final path part, so "dir\lic.key" becomes "lic.key"; a Name
            // that FileInfo rejects ends the action silently.
            string uploadFile = selRow["Name"].ToString();

            try
            {
                fileInfo = new FileInfo(uploadFile);
            }
            catch
            {
                return;
            }

            CdriFileProgressDialog progress = new CdriFileProgressDialog();
            progress.LocalFilter = "Licence File [*.key]|*.key";
            // The file is fetched by that bare name from a fixed remote storage service, with the
            // local dialog limited to .key files.
            progress.RemoteStorage = new CdriStorageAddr(FS_E_LOG_STORAGE_SERVICE.FS_C_SVC_LL_CLM);
            progress.RemoteFileName = fileInfo.Name;
            progress.ShowDownloadFileDialog();
        } //stahnoutToolStripMenuItem_Click


        private void btnAdd_Click(object sender, EventArgs e)
        {
            AddLicence();
        }//btnAdd_Click
    }//class LicFiles
}//namespace
