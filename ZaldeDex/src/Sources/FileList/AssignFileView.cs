/*
 * Binds a file browser control to a physical-storage row that arrives through the DbAssignCommon
 * parameter mechanism. The constructor hooks the control's add and save events and registers the
 * storage parameter. When SetData later finds a storage row, it points the control at a storage
 * address and turns on editing, adding and saving. The two event handlers open a progress dialog
 * that uploads to, or downloads from, the remote location named in the event arguments, and both
 * are limited by the filter passed to the constructor.
 */
using System.Data;
using AdminAPI.Cdri;
using ZaldeDex.Constants;
using ZaldeDex.Entities;
using Wrapper;

namespace ZaldeDex.Sources.FileList
{
    public class AssignFileView : DbAssignCommon
    {
        public CdriFileView m_CdriFileView;

        /// <summary>
        /// Index returned by AddPar for the storage parameter; SetData treats -1 as no parameter.
        /// </summary>
        private int m_PhyStorage;

        private string m_fileFilter;

        public AssignFileView(DbBasicView view, CdriFileView fileView, int phyStorage, string fileFilter)
            : base(view)
        {
            m_CdriFileView = fileView;
            m_CdriFileView.FileAdd += OnFileAdd;
            m_CdriFileView.FileSave += OnFileSave;
            m_CdriFileView.EnableDirs = true;

            m_fileFilter = fileFilter;

            m_PhyStorage = AddPar(phyStorage, true,
                new DbAssignColumn(FS_PHYSICAL_STORAGE.Name.ColumnName, FS_PHYSICAL_STORAGE.Name.ColumnType),
                new DbAssignColumn(FS_PHYSICAL_STORAGE.DeprecatedUuid.ColumnName, FS_PHYSICAL_STORAGE.DeprecatedUuid.ColumnType)
            );
        }

        public override void SetData(SetDataEvent e)
        {
            if (m_PhyStorage != -1)
            {
                DataView phyStorageDataView = GetPar(m_PhyStorage);
                // With no storage row the control keeps whatever state it already had, so edit,
                // add and save are left as they were.
                if (phyStorageDataView != null && phyStorageDataView.Count != 0)
                {
                    FS_PHYSICAL_STORAGE_Entity physicalStorage = new FS_PHYSICAL_STORAGE_Entity(phyStorageDataView[0].Row);
                    CdriStorageAddr storageAddr = new CdriStorageAddr(string.Empty, 4m);
                    m_CdriFileView.SetStorage(storageAddr, string.Empty);
                    m_CdriFileView.EnableEdit = true;
                    m_CdriFileView.EnableFileAdd = true;
                    m_CdriFileView.EnableFileSave = true;
                }
            }
        }

        private void OnFileAdd(object sender, CdriFileViewEventArgs args)
        {
            CdriFileProgressDialog d = new CdriFileProgressDialog();
            d.Multiselect = true;
            d.LocalFilter = m_fileFilter;
            d.RemoteStorage = args.StorageAddr;
            d.RemoteFileName = args.FullName;
            // Unlike OnFileSave, this sets AddLocalNameToRemotePath on the dialog.
            d.AddLocalNameToRemotePath = true;
            d.ShowUploadFileDialog();
        }

        private void OnFileSave(object sender, CdriFileViewEventArgs args)
        {
            CdriFileProgressDialog d = new CdriFileProgressDialog();
            d.Multiselect = true;
            d.LocalFilter = m_fileFilter;
            d.RemoteStorage = args.StorageAddr;
            d.RemoteFileName = args.FullName;
            d.ShowDownloadFileDialog();
        }
    }

}
