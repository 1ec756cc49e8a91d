/*
 * Edits a TFTP server's address and port. Init registers TFTP_SERVERS filtered by the ServerId
 * parameter, then binds Address to the text box and Port to the numeric box, which accepts 1 to
 * 65535.
 */
using System.ComponentModel;
using System.Windows.Forms;
using Wrapper;


namespace AdminAPI.Net
	{
	/// <summary>
	/// Summary description for NetTftpcSvr.
	/// </summary>
	[Description("Nastavení TFTP serveru.")]
	public partial class NetTftpcSvr:DbBasicView
		{
		public NetTftpcSvr()
			{
			InitializeComponent();
			}

		public override void Init()
			{
			int servers;
			servers = AddNeededPar("TFTP_SERVERS","Par(ServerId)","");
			Assign(tbAddress, lbAddress, servers, "Address");
			AddAssign((DbAssignItem)(new DbAssignNumericUpDown(this,numPort,lbPort,servers,"Port",1)));
			}

		}
	}
