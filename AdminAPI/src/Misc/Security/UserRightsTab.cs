/*
 * Tab container that puts a rights-managing view and an assistant view on two tabs and registers
 * both as child views. Init takes LoginId, GroupId, UserId and NotRefresh from the parent. It
 * hands the resulting parameters to both children and m_UserRightsDef only to the managing one,
 * before base.Init runs.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Wrapper;
using CommonUtils;

namespace AdminAPI.Misc.Security
{
	public class UserRightsTab : DbBasicView
	{
		private System.ComponentModel.IContainer components;

		public UserRightsMain.Def	m_UserRightsDef;

		private UserRightsAssist userRightsAssist1;
		public System.Windows.Forms.TabControl tabControl1;
		public System.Windows.Forms.TabPage tabPage3;
		public System.Windows.Forms.TabPage tabPage1;
		public UserRightsManaging userRightsManaging1;

		public UserRightsTab()
		{
			InitializeComponent();

			AddChildView(this.userRightsAssist1);
			AddChildView(this.userRightsManaging1);
		}

		public override void Init()
		{
			AddProvidedParFromParent(new string[]{"LoginId", "GroupId", "UserId", "NotRefresh"});

			// predam URDef do control na UserRightsManaging
			userRightsManaging1.SetParameter(m_Parameter);
			// The field is copied here, so m_UserRightsDef must be set before Init; reassigning it
			// later doesn't reach the child until Init runs again.
			userRightsManaging1.m_UserRightsDef = m_UserRightsDef;
			userRightsAssist1.SetParameter(m_Parameter);

			base.Init();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}


		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.tabPage1 = new System.Windows.Forms.TabPage();
			this.userRightsManaging1 = new AdminAPI.Misc.Security.UserRightsManaging();
			this.tabPage3 = new System.Windows.Forms.TabPage();
			this.userRightsAssist1 = new AdminAPI.Misc.Security.UserRightsAssist();
			this.tabControl1.SuspendLayout();
			this.tabPage1.SuspendLayout();
			this.tabPage3.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabControl1
			// 
			this.tabControl1.Alignment = System.Windows.Forms.TabAlignment.Bottom;
			this.tabControl1.Controls.Add(this.tabPage1);
			this.tabControl1.Controls.Add(this.tabPage3);
			this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabControl1.Location = new System.Drawing.Point(0, 0);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size(790, 618);
			this.tabControl1.TabIndex = 0;
			// 
			// tabPage1
			// 
			this.tabPage1.Controls.Add(this.userRightsManaging1);
			this.tabPage1.Location = new System.Drawing.Point(4, 4);
			this.tabPage1.Name = "tabPage1";
			this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
			this.tabPage1.Size = new System.Drawing.Size(782, 592);
			this.tabPage1.TabIndex = 0;
			this.tabPage1.Tag = "COMMON_BASIC";
			this.tabPage1.Text = "Základní";
			this.tabPage1.UseVisualStyleBackColor = true;
			// 
			// userRightsManaging1
			// 
			this.userRightsManaging1.AutoScroll = true;
			this.userRightsManaging1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.userRightsManaging1.Location = new System.Drawing.Point(3, 3);
			this.userRightsManaging1.Name = "userRightsManaging1";
			this.userRightsManaging1.Size = new System.Drawing.Size(776, 586);
			this.userRightsManaging1.TabIndex = 0;
			// 
			// tabPage3
			// 
			this.tabPage3.Controls.Add(this.userRightsAssist1);
			this.tabPage3.Location = new System.Drawing.Point(4, 4);
			this.tabPage3.Name = "tabPage3";
			this.tabPage3.Padding = new System.Windows.Forms.Padding(3);
			this.tabPage3.Size = new System.Drawing.Size(782, 592);
			this.tabPage3.TabIndex = 2;
			this.tabPage3.Tag = "RIGHTS_TAB_ASSIST";
			this.tabPage3.Text = "Assistent";
			this.tabPage3.UseVisualStyleBackColor = true;
			// 
			// userRightsAssist1
			// 
			this.userRightsAssist1.AutoScroll = true;
			this.userRightsAssist1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.userRightsAssist1.Location = new System.Drawing.Point(3, 3);
			this.userRightsAssist1.Name = "userRightsAssist1";
			this.userRightsAssist1.Size = new System.Drawing.Size(776, 586);
			this.userRightsAssist1.TabIndex = 0;
			// 
			// UserRightsTab
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.tabControl1);
			this.Name = "UserRightsTab";
			this.Size = new System.Drawing.Size(790, 618);
			this.tabControl1.ResumeLayout(false);
			this.tabPage1.ResumeLayout(false);
			this.tabPage3.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
