/*
 * WinForms host that embeds the WPF speaker editor in an ElementHost docked to fill the control.
 * The constructor registers the WPF control as a child view, and Init makes the parent's SpeakerId
 * parameter available, which the child's Par(SpeakerId) filters refer to.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Wrapper;
using ZaldeDex.Constants;

namespace ZaldeDex.Sources.C8033
{
    public class C8033PropertiesWPFHostControl : DbBasicView
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Integration.ElementHost elementHost1;
		private C8033PropertiesControl C8033Control;

		public C8033PropertiesWPFHostControl()
		{
			// This call is required by the Windows.Forms Designer.
			this.InitializeComponent();
            // Must follow InitializeComponent, which creates C8033Control; before that call the
            // field is still null.
            base.AddChildView(C8033Control);
		}
        public override void Init()
        {
            base.Init();
            // Provides SpeakerId from the parent so the child view's needed parameters built on
            // Par(SpeakerId) have a value to select by.
            AddProvidedParFromParent(Constants.ELLELIX_SRVT_SPEAKERS.SpeakerId.ColumnName);
        }
		#region Component Designer generated code
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
            if( disposing && (components != null) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.elementHost1 = new System.Windows.Forms.Integration.ElementHost();
            this.C8033Control = new ZaldeDex.Sources.C8033.C8033PropertiesControl();
            this.SuspendLayout();
            // 
            // elementHost1
            // 
            this.elementHost1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.elementHost1.Location = new System.Drawing.Point(0, 0);
            this.elementHost1.Name = "elementHost1";
            this.elementHost1.Size = new System.Drawing.Size(150, 150);
            this.elementHost1.TabIndex = 0;
            this.elementHost1.Text = "elementHost1";
            this.elementHost1.Child = this.C8033Control;
            // 
            // C8033PropertiesWPFHostControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.elementHost1);
            this.Name = "C8033PropertiesWPFHostControl";
            this.ResumeLayout(false);

		}
		#endregion

	}
}
