/*
 * Hosts a single filling list box and wires it to its data. Init registers the station-profile and
 * user-profile tables, filtered by the StationId and UserId parameters. It declares the values
 * this view provides and hands both table indexes to an AssignStationProfiles, which fills the
 * list and sets the provided values.
 */
#region Using Directives

using System.Windows.Forms;
using Wrapper;

#endregion

namespace AdminAPI.CC.Stations
{
	#region Class StationProfilesList

	public partial class StationProfilesList : DbBasicView
	{
		#region Constructors

		public StationProfilesList()
		{
			InitializeComponent();
		}

		#endregion

		#region Overridden Methods

		public override void Init()
		{
			// The ints returned here identify the tables for the assign object.
			m_StationProfiles = base.AddNeededPar("CCT_STATION_PROFILES", "", "", "StationId=Par(StationId)", "");
			m_UserProfiles = base.AddNeededPar("CCT_USER_PROFILES", "", "", "UserId=Par(UserId)", "");
			
			//Setup up what items should be provided from this view
			this.AddProvidedParFromParent(new string[] { "StationId", "StationProfileId", "PropertiesId", "UserId"});

			// The user-profile index goes before the station-profile index, matching the
			// constructor's parameter order.
			StationProfiles = new AssignStationProfiles(this, listBox1, m_UserProfiles, m_StationProfiles);

			//Add the needed assigns
			base.AddAssign(StationProfiles);
		}

		#endregion

		#region Public Variables

		public int m_StationProfiles;
		public int m_UserProfiles;
		private AssignStationProfiles StationProfiles;
		private System.ComponentModel.IContainer components;

		#endregion

		#region Dispose

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}

			base.Dispose(disposing);
		}

		#endregion

		#region InitializeComponent

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.listBox1 = new CommonUtils.ExtendedListBox();
            this.SuspendLayout();
            // 
            // listBox1
            // 
            this.listBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listBox1.FormattingEnabled = true;
            this.listBox1.IntegralHeight = false;
            this.listBox1.Location = new System.Drawing.Point(0, 0);
            this.listBox1.Name = "listBox1";
            this.listBox1.Size = new System.Drawing.Size(604, 474);
            this.listBox1.TabIndex = 2;
            // 
            // StationProfilesList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.listBox1);
            this.Name = "StationProfilesList";
            this.ResumeLayout(false);

		}

        #endregion

        /// <summary>
        /// Created in InitializeComponent and handed to the assign object in Init.
        /// </summary>
        public CommonUtils.ExtendedListBox listBox1;
	}

	#endregion
}
