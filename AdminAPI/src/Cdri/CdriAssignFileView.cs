/*
 * Binds a CdriFileView to a parameter that lists logical storages. When data arrives, the first
 * row's Service becomes the storage shown from its root. The view's add and save menu commands are
 * answered with upload and download progress dialogs.
 */
using System.Data;
using Wrapper;

namespace AdminAPI.Cdri
{
	/// <summary>
	/// Shows the root of the first logical storage of the parameter (FS_LOGICAL_STORAGE rows with
	/// Id and Service) in a CdriFileView, with upload and download enabled.
	/// </summary>
	public class CdriAssignFileView : DbAssignCommon
	{
		private CdriFileView m_FileView;
		private int m_Storages;
		/// <summary>
		/// Service last shown. A repeated SetData with the same Service returns early, so the view
		/// is not reopened and the browsed directory is kept.
		/// </summary>
		private string m_Shown;

		public CdriAssignFileView(DbBasicView view, CdriFileView file_view, int storages)
			: base(view)
		{
			m_FileView = file_view;
			m_Storages = AddPar(storages, true,
				new DbAssignColumn("Id", typeof(decimal)),
				new DbAssignColumn("Service", typeof(string)));
			m_FileView.EnableDirs = true;
			m_FileView.FileAdd += new System.EventHandler<CdriFileViewEventArgs>(OnFileAdd);
			m_FileView.FileSave += new System.EventHandler<CdriFileViewEventArgs>(OnFileSave);
		}

		public override void SetData(SetDataEvent e)
		{
			DataView rows = GetPar(m_Storages);
			if (rows == null || rows.Count == 0)
			{
				return;
			}
			string service = rows[0]["Service"].ToString();
			if (service == m_Shown)
			{
				return;
			}
			m_Shown = service;
			m_FileView.SetStorage(new CdriStorageAddr(service), "");
			m_FileView.EnableEdit = true;
			m_FileView.EnableFileAdd = true;
			m_FileView.EnableFileSave = true;
		}

		private void OnFileAdd(object sender, CdriFileViewEventArgs args)
		{
			// FileAdd passes the view's current directory as FullName, so each chosen local file
			// is uploaded into it under its own name.
			CdriFileProgressDialog d = new CdriFileProgressDialog();
			d.Multiselect = true;
			d.RemoteStorage = args.StorageAddr;
			d.RemoteFileName = args.FullName;
			d.AddLocalNameToRemotePath = true;
			d.ShowUploadFileDialog();
		}

		private void OnFileSave(object sender, CdriFileViewEventArgs args)
		{
			CdriFileProgressDialog d = new CdriFileProgressDialog();
			d.RemoteStorage = args.StorageAddr;
			d.RemoteFileName = args.FullName;
			d.ShowDownloadFileDialog();
		}
	}
}
