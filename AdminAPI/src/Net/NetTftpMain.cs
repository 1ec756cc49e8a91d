/*
 * Shows the files of logical storages whose Service is TFTP in a CdriFileView. Init registers the
 * FS_LOGICAL_STORAGE parameter with that filter and binds it to the view through a
 * CdriAssignFileView before calling base.Init.
 */
using System.Windows.Forms;
using AdminAPI.Cdri;
using Wrapper;

namespace AdminAPI.Net
   {
   /// <summary>
   /// <see cref="NetTftpMain"/> summary.
   /// </summary>
	public partial class NetTftpMain:DbBasicView
		{
		private CdriAssignFileView m_CdriFileViewAssign;
		int m_Storages;

		public NetTftpMain()
			{
			InitializeComponent();
			}

		//-------------------------------------------------

		public override void Init()
			{
			m_Storages = AddNeededPar("FS_LOGICAL_STORAGE","","Id,Service","Service='TFTP'","");
			m_CdriFileViewAssign = new CdriAssignFileView(this,cdriFileView1,m_Storages);
			AddAssign((DbAssignItem)m_CdriFileViewAssign);
			base.Init();
			}

		//-------------------------------------------------
		}
   }
