/*
 * Hosts a multiselect tree view whose content is driven by an AssignSpeakersTree, plus a companion
 * variable view that shows speaker or connection properties. On Init, SpeakersTree registers four
 * needed parameters and passes their ids, with itself and the tree control, to a new
 * AssignSpeakersTree. It then exposes that object through both an instance property and a shared
 * static property, and adds it as an assign. The custom config carries the selected node across
 * saves and loads. SpeakersVarProps relays a link click from one property view to the event meant
 * for the other.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Wrapper;
using CommonUtils;
using ZaldeDex.Sources;

namespace ZaldeDex.Speakers
{
	/// <summary>
	/// Summary description for SpeakersTree.
	/// </summary>
	public class SpeakersTree : DbBasicView
	{
		private AssignSpeakersTree m_ddTreeView;
		
		private SpeakersCfg m_cfg;

        private bool m_ignoreCheckEvent;

        /// <summary>
        /// Shared by every SpeakersTree instance, so it holds whichever instance ran Init last and
        /// is null until any Init has run.
        /// </summary>
        private static AssignSpeakersTree m_assignSpeakersTree;

        private System.ComponentModel.IContainer components;

        public CommonUtils.MultiselectTreeView extendedTreeView1;

        public static AssignSpeakersTree AssignSpeakersTree
        {
            get { return m_assignSpeakersTree; }
            set { m_assignSpeakersTree = value; }
        }	
		public SpeakersTree()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			
			// Add custom configuration to this view
			AddCustomConfig(typeof(SpeakersCfg), false);
            m_ignoreCheckEvent = false;
        }
		
		// Initializator
		
		// Called when view is completely created and initialized, and must
		// be implemented as acustom view
		
		public override void Init()
		{
			base.Init();
		
			// Add needed parameters
			int speakers = AddNeededPar("ELLELIX_SRVT_SPEAKERS", "", "");
            int speakersInfo = AddNeededPar("ELLELIX_SRVT_SPEAKERS_INFO", "", "");
            int groups = AddNeededPar("ELLELIX_SRVT_GROUPS", "", "");
            int groupsPar = AddNeededPar("ELLELIX_SRVT_GROUPS_RECS", "", "");

			
			// Create the parameteric tree view that call the special event 
			// to add items or databoxes
            m_ddTreeView = new AssignSpeakersTree(this,extendedTreeView1, speakers, speakersInfo
                , groups, groupsPar);
            // Publishing here means other code can only reach the tree after Init, and a later
            // SpeakersTree replaces an earlier one.
            AssignSpeakersTree = m_ddTreeView;
			
			// Add the parameteric tree to the current assign
			AddAssign(m_ddTreeView);
		}

		/// <summary>
		/// Before Init m_ddTreeView is null and the assign is silently dropped, so callers must
		/// attach after Init.
		/// </summary>
		public void AttachDbAssign(DbAssignCommon assign)
		{
			if (m_ddTreeView != null)
			{
				m_ddTreeView.Child = assign;
			}
		}

		private void SpeakersTree_LoadCustomConfig(DbCustomItem CustomItem)
		{
			m_cfg = (SpeakersCfg)CustomItem;
		}

		/// <summary>
		/// Needs Init to have run, since it reads the selection from m_ddTreeView.
		/// </summary>
		private void SpeakersTree_SaveCustomConfig(DbCustomItem CustomItem)
		{
			((SpeakersCfg)CustomItem).selectedNode = m_ddTreeView.Selected;
			m_cfg = (SpeakersCfg)CustomItem;
		}

		private void MultiselectTreeView1_MouseClick(object sender, MouseEventArgs e)
		{
		}

		/// <summary>
		/// The image list is treated as two halves, with unchecked images first and their checked
		/// counterparts at the same offset in the second half. With 8 images nImgPart is 4, so
		/// index 6 maps to 2; checking gives 6 and unchecking gives 2. Fewer than two images makes
		/// nImgPart 0, and the modulo then throws.
		/// </summary>
		private static void CheckNode(TreeNode node, bool check)
		{
            int nImgPart = node.TreeView.ImageList.Images.Count / 2;
            int imgIndex = node.ImageIndex % nImgPart;

            if (check)
            {
                node.ImageIndex = imgIndex + nImgPart;
            }
            else
            {
                node.ImageIndex = imgIndex;
            }
			
			// Keeps the icon from changing back when the node becomes selected.
			node.SelectedImageIndex = node.ImageIndex;
		}
		
		/// <summary>
		/// Sets Checked on root and, recursively, on every descendant.
		/// </summary>
		private void CheckTreeDown(TreeNode root, bool check)
		{
			root.Checked = check;
			foreach (TreeNode node in root.Nodes)
			{
				CheckTreeDown(node, check);
			}		
		}

		/// <summary>
		/// Clears Checked on the node and each ancestor, stopping once Parent is null past the top
		/// level.
		/// </summary>
		private void CheckTreeUp(TreeNode root)
		{		
			if (root == null) return;
			
			root.Checked = false;
			CheckTreeUp(root.Parent);
		}

        /// <summary>
        /// Only the image changes here, not TreeNode.Checked. The previous flag value is restored
        /// rather than reset to false, so nested calls leave the outer caller's state intact.
        /// </summary>
        public void RawCheckNode(TreeNode node, bool check)
        {
            bool save = m_ignoreCheckEvent;
            m_ignoreCheckEvent = true;

            CheckNode(node, check);
            m_ignoreCheckEvent = save;
        }

		private void MultiselectTreeView1_AfterCheck(object sender, TreeViewEventArgs e)
		{
	
		}
        
        [Browsable(true), Description("DbAssignTreeView"), Category("Speakers Tree")]
        public AssignSpeakersTree AssignTreeView
        {
            get { return m_ddTreeView; }
        }

        [Browsable(true), Description("MultiselectTreeView"), Category("Speakers Tree")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public MultiselectTreeView TreeView
		{
			get
			{
				return extendedTreeView1;
			}
		}

        [Browsable(true)]
		public BorderStyle BorderStyle
		{
			get
			{
				return extendedTreeView1.BorderStyle;
			}
            set
            {
                // The outer control is forced borderless so that only the inner tree draws a
                // border, and the getter reports that inner border.
                base.BorderStyle = BorderStyle.None;
                extendedTreeView1.BorderStyle = value;
            }
		}

        private void ShowExtras(bool show)
        {
        }

        private void extendedTreeView1_MouseEnter(object sender, EventArgs e)
        {
            ShowExtras(true);
        }

        private void extendedTreeView1_MouseLeave(object sender, EventArgs e)
        {
            ShowExtras(false);
        }        

		#region Component Designer generated code

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
				components.Dispose();
			base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SpeakersTree));
            this.extendedTreeView1 = new CommonUtils.MultiselectTreeView();
            this.SuspendLayout();
            // 
            // extendedTreeView1
            // 
            this.extendedTreeView1.AllowDrop = true;
            this.extendedTreeView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.extendedTreeView1.FullRowSelect = true;
            this.extendedTreeView1.HideSelection = false;
            this.extendedTreeView1.Location = new System.Drawing.Point(0, 0);
            this.extendedTreeView1.MultiSelect = true;
            this.extendedTreeView1.Name = "extendedTreeView1";
            this.extendedTreeView1.SelectedNodes = ((System.Collections.Generic.List<System.Windows.Forms.TreeNode>)(resources.GetObject("extendedTreeView1.SelectedNodes")));
            this.extendedTreeView1.ShowLines = false;
            this.extendedTreeView1.Size = new System.Drawing.Size(604, 474);
            this.extendedTreeView1.TabIndex = 1;
            this.extendedTreeView1.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.MultiselectTreeView1_AfterCheck);
            this.extendedTreeView1.MouseClick += new System.Windows.Forms.MouseEventHandler(this.MultiselectTreeView1_MouseClick);
            this.extendedTreeView1.MouseEnter += new System.EventHandler(this.extendedTreeView1_MouseEnter);
            this.extendedTreeView1.MouseLeave += new System.EventHandler(this.extendedTreeView1_MouseLeave);
            // 
            // SpeakersTree
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.extendedTreeView1);
            this.Name = "SpeakersTree";
            this.SaveCustomConfig += new Wrapper.DbBasicView.DbCustomConfigEvent(this.SpeakersTree_SaveCustomConfig);
            this.LoadCustomConfig += new Wrapper.DbBasicView.DbCustomConfigEvent(this.SpeakersTree_LoadCustomConfig);
            this.ResumeLayout(false);

        }
		#endregion

        #region SpeakersTree Config classes

		public class SpeakersCfg : DbAssignTreeViewCfg
		{
			public SpeakersCfg()
			{
			}			
		}
		
		#endregion
	}

    public class SpeakersVarProps : DbVariableView
    {
        private System.ComponentModel.IContainer components;

        public event EventHandler<LinkClickArgs> SpeakerLinkClicked;
        public event EventHandler<LinkClickArgs> ConnectionLinkClicked;   

        /// <summary>
        /// Carries the id and serial of the clicked item to the other view.
        /// </summary>
        public class LinkClickArgs : EventArgs
        {
            public decimal id;
            public string detectedSpkSerial;

            public LinkClickArgs(decimal id, string detectedSpkSerial)
            {
                this.id = id;
                this.detectedSpkSerial = detectedSpkSerial;
            }
        }

		public SpeakersVarProps()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		public override void Init()
		{
            // The events are crossed, so the Speaker view receives ConnectionLinkClicked and the
            // reverse. The current delegate value is what gets passed, so handlers subscribed
            // after Init are not part of it.
            AddView("Speaker", typeof(SpeakerProp), ConnectionLinkClicked);
            AddView("Connection", typeof(ConnectionProp), SpeakerLinkClicked);

            SetDefaultView(null);

			AddProvidedParFromParent("SpeakerId", "AppId", "GroupId", "ChannelId");
			SetVariablePar("PropType");	 
		}

        /// <summary>
        /// A click coming from ConnectionProp raises SpeakerLinkClicked, and one from SpeakerProp
        /// raises ConnectionLinkClicked. Any other sender raises nothing.
        /// </summary>
        private void LinkClickHandler(object sender, LinkClickArgs args)
        {
            // Copying into a local before the null check avoids reading the event twice.
            EventHandler<LinkClickArgs> handler = null;
            if (sender is ConnectionProp)
            {
                handler = SpeakerLinkClicked;
            }
            else if (sender is SpeakerProp)
            {
                handler = ConnectionLinkClicked;
            }

            if (handler != null)
            {
                handler(sender, args);
            }
        }

		#region Component Designer generated code

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The container is disposed only on an explicit dispose, but base disposal always
			// runs.
			if( disposing && components != null )
				components.Dispose();
			base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		}
		#endregion
	}
}
