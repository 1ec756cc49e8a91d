/*
 * Designer-built NTP settings page; Init registers the NET_NTP_SOURCES parameter and hands the
 * page's controls to AssignNtp, which fills them from the rows and writes edits back.
 */
using System.ComponentModel;
using System.Windows.Forms;
using Wrapper;

namespace AdminAPI.Net
{
	[Description("Nastavení synchronizace času pomocí protokolu NTP.")]
	public class NetSvcNtp : DbBasicView
	{
		private IContainer components;
		private CheckBox checkBoxEnable;
		private TextBox textServer;
		private Label labelServer;
		private GroupBox groupBoxStatus;
		private Label labelNextSync;
		private Label labelSucceeded;
		private Label labelFailed;

		public NetSvcNtp()
		{
			this.InitializeComponent();
		}

		public override void Init()
		{
			// The returned parameter index is passed on to AssignNtp, which registers its five
			// columns on it.
			int par = base.AddNeededPar("NET_NTP_SOURCES", "", "", "", "Order");
			base.AddAssign(new AssignNtp(this, this.checkBoxEnable, this.labelServer, this.textServer, this.groupBoxStatus, this.labelSucceeded, this.labelFailed, this.labelNextSync, par));
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.checkBoxEnable = new CheckBox();
			this.textServer = new TextBox();
			this.labelServer = new Label();
			this.groupBoxStatus = new GroupBox();
			this.labelFailed = new Label();
			this.labelNextSync = new Label();
			this.labelSucceeded = new Label();
			this.groupBoxStatus.SuspendLayout();
			base.SuspendLayout();
			this.checkBoxEnable.AutoSize = true;
			this.checkBoxEnable.Location = new System.Drawing.Point(23, 21);
			this.checkBoxEnable.Name = "checkBoxEnable";
			this.checkBoxEnable.Size = new System.Drawing.Size(244, 17);
			this.checkBoxEnable.TabIndex = 0;
			this.checkBoxEnable.Tag = "NTP_ENABLE";
			this.checkBoxEnable.Text = "Synchronizovat čas s časovým serverem v síti";
			this.checkBoxEnable.UseVisualStyleBackColor = true;
			this.textServer.Location = new System.Drawing.Point(23, 64);
			this.textServer.Name = "textServer";
			this.textServer.Size = new System.Drawing.Size(335, 20);
			this.textServer.TabIndex = 1;
			this.labelServer.AutoSize = true;
			this.labelServer.Location = new System.Drawing.Point(20, 48);
			this.labelServer.Name = "labelServer";
			this.labelServer.Size = new System.Drawing.Size(131, 13);
			this.labelServer.TabIndex = 2;
			this.labelServer.Tag = "NTP_SERVER";
			this.labelServer.Text = "Adresa časového serveru:";
			this.groupBoxStatus.Controls.Add(this.labelFailed);
			this.groupBoxStatus.Controls.Add(this.labelNextSync);
			this.groupBoxStatus.Controls.Add(this.labelSucceeded);
			this.groupBoxStatus.Location = new System.Drawing.Point(23, 104);
			this.groupBoxStatus.Name = "groupBoxStatus";
			this.groupBoxStatus.Size = new System.Drawing.Size(335, 91);
			this.groupBoxStatus.TabIndex = 3;
			this.groupBoxStatus.TabStop = false;
			this.groupBoxStatus.Tag = "NTP_STATUS";
			this.groupBoxStatus.Text = "Výsledek synchronizace";
			this.labelFailed.AutoSize = true;
			this.labelFailed.Location = new System.Drawing.Point(6, 42);
			this.labelFailed.Name = "labelFailed";
			this.labelFailed.Size = new System.Drawing.Size(321, 13);
			this.labelFailed.TabIndex = 2;
			this.labelFailed.Text = "Poslední synchronizace selhala. Nedostatek správných odpovědí.";
			this.labelNextSync.AutoSize = true;
			this.labelNextSync.Location = new System.Drawing.Point(6, 62);
			this.labelNextSync.Name = "labelNextSync";
			this.labelNextSync.Size = new System.Drawing.Size(287, 13);
			this.labelNextSync.TabIndex = 1;
			this.labelNextSync.Text = "Další synchronizace je naplánována na 27.6.2008 v 18:00.";
			this.labelSucceeded.AutoSize = true;
			this.labelSucceeded.Location = new System.Drawing.Point(6, 22);
			this.labelSucceeded.Name = "labelSucceeded";
			this.labelSucceeded.Size = new System.Drawing.Size(254, 13);
			this.labelSucceeded.TabIndex = 0;
			this.labelSucceeded.Text = "Čas byl úspěšně synchronizován 20.6.2008 v 18:00.";
			base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			base.AutoScaleMode = AutoScaleMode.Font;
			base.Controls.Add(this.groupBoxStatus);
			base.Controls.Add(this.labelServer);
			base.Controls.Add(this.textServer);
			base.Controls.Add(this.checkBoxEnable);
			base.Name = "NetSvcNtp";
			base.Size = new System.Drawing.Size(489, 371);
			this.groupBoxStatus.ResumeLayout(false);
			this.groupBoxStatus.PerformLayout();
			base.ResumeLayout(false);
			base.PerformLayout();
		}
	}
}
