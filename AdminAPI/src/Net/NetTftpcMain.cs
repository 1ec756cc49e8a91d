/*
 * Joins a TFTP server list to its settings and status views, registering both as child views once
 * InitializeComponent has created them.
 */
using System.ComponentModel;
using System.Windows.Forms;
using Wrapper;

namespace AdminAPI.Net
	{
	/// <summary>
	/// Summary description for NetTftpc.
	/// </summary>
	[Description("TFTP Client.")]
	public partial class NetTftpc:DbBasicView
		{
		public NetTftpc()
			{
			InitializeComponent();

			tftpcSvrList.AddChildView(tftpcSvr);
			tftpcSvrList.AddChildView(netTftpcSvrStatus1);
			}
		}
	}
