/*
 * Lists LDAP servers by name in a list box, with a context menu to add, remove and rename them.
 * Init registers the LDAP_SERVERS parameter and binds it to a DbAssignListBox, which provides the
 * selected server as ServerId. The menu handlers act through that list box.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Wrapper;

namespace AdminAPI.Net
	{
	/// <summary>
	/// Summary description for NetLdapSvrList.
	/// </summary>
	[Description("Seznam adresářových služeb.")]
	public partial class NetLdapSvrList: DbBasicView
		{
		DbAssignListBox m_ListBox;
		int par;

		public NetLdapSvrList()
			{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			}

		#region DbBasicView methods

		public override void Init()
			{
			par = AddNeededPar("LDAP_SERVERS","","Id,Name","","Name");

			m_ListBox = new DbAssignListBox(this,lbDs);
			m_ListBox.AddProvidedPars("ServerId");
			m_ListBox.AddParFiller(par,null,"Name","Id");
			
         AddAssign(m_ListBox);
         }

      #endregion

		private void ctxMenu_Opening(object sender, CancelEventArgs e)
			{
         // Remove and rename need a selected item, so both are disabled when nothing is selected.
         miSvrRemove.Enabled =
         miSvrRename.Enabled = lbDs.SelectedItem != null;
         }

		private void miSvrAdd_Click(object sender,EventArgs e)
			{
			m_ListBox.Insert("Name","","LDAP_SERVER");
         }

		private void miSvrRemove_Click(object sender,EventArgs e)
			{
			// The delete happens only if the user confirms the dialog.
			if(!CC.Common.Utils.ConfirmDeleteDialog(this,par)) return;
			
			m_ListBox.Delete();
			}

		private void miSvrRename_Click(object sender,EventArgs e)
			{
			m_ListBox.Rename("Name","LDAP_SERVER");
			}
		}
	}
