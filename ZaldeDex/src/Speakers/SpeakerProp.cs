/*
 * Stacks three speaker-parameter panels (basic information, audio, advanced/system) in a top-down
 * flow panel, each under a collapsible separator. The constructor builds the controls, registers
 * PropCfg as this view's custom configuration type and registers the three panels as child views.
 * Init then passes SpeakerId and ChannelId down from the parent. Expanding or collapsing a
 * separator shows or hides its panel, and the three expanded states are copied to and from a
 * PropCfg when the configuration is loaded or saved.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;

using Wrapper;
using CommonUtils;
using ZaldeDex;
using ZaldeDex.Constants;

namespace ZaldeDex.Speakers 
{
    /// <summary>
    /// Popisek reproduktoru.
    /// </summary>
    [Description("Parametry reproduktoru.")]
    [System.ComponentModel.DesignerCategory("Component")]
    public class SpeakerProp : NetSpkBasicView
    {
        public int DefaultWidth { get; internal set; }

        public SpeakerProp()
        {
            InitializeComponent();

            // Read after InitializeComponent, so it holds the designer width of 550.
            DefaultWidth = this.Width;
            
            // The load and save handlers that fill this PropCfg are wired inside
            // InitializeComponent.
            AddCustomConfig(typeof(PropCfg), false);

            // Registered in the same order the panels appear on screen.
            AddChildView(speakerBasic1);
            AddChildView(speakerAudio1);
            AddChildView(speakerSystem1);
        }

        public override void Init()
        {
            base.Init();
            //tohle predava parametry podrizene pusti view.Je to konfigurovatelne atributy konfiguratoru.
            AddProvidedParFromParent(new string[] { "SpeakerId", "ChannelId" });
        }

        #region Events

        /// <summary>
        /// Each of the three handlers follows this pattern: the panel's visibility follows the
        /// separator's IsExpanded, and it scrolls into view only when it opens.
        /// </summary>
        private void lineSeparator1_Expanded(Object sender, EventArgs e)
        {
            speakerBasic1.Visible = (sender as LineSeparator).IsExpanded;
            if ((sender as LineSeparator).IsExpanded)
                ScrollControlIntoView(speakerBasic1);
        }

        private void lineSeparator2_Expanded(Object sender, EventArgs e)
        {
            speakerAudio1.Visible = (sender as LineSeparator).IsExpanded;
            if ((sender as LineSeparator).IsExpanded)
                ScrollControlIntoView(speakerAudio1);
        }

        private void lineSeparator3_Expanded(Object sender, EventArgs e)
        {
            speakerSystem1.Visible = (sender as LineSeparator).IsExpanded;
            if ((sender as LineSeparator).IsExpanded)
                ScrollControlIntoView(speakerSystem1);
        }

        #endregion Events

        #region Custom configuration support

        private PropCfg m_PropCfg;

        /// <summary>
        /// Only the basic section defaults to expanded; the audio and system flags start false,
        /// overriding the designer's all-expanded state once a configuration is loaded.
        /// </summary>
        public class PropCfg : DbCustomItem
        {
            public PropCfg()
            {
                bBasicExpanded = true;
            }

            public bool bBasicExpanded;
            public bool bAudioExpanded;
            public bool bSystemExpanded;
        }

        /// <summary>
        /// Custom configuration loading from file
        /// </summary>
        private void SpeakerProp_LoadCustomConfig(DbCustomItem CustomItem)
        {
            // Separator 1, 2 and 3 map to the basic, audio and system flags; the save handler
            // below uses the same mapping.
            m_PropCfg = CustomItem as PropCfg;
            lineSeparator1.IsExpanded = m_PropCfg.bBasicExpanded;
            lineSeparator2.IsExpanded = m_PropCfg.bAudioExpanded;
            lineSeparator3.IsExpanded = m_PropCfg.bSystemExpanded;
        }

        /// <summary>
        /// Custom configuration saving to file
        /// </summary>
        private void SpeakerProp_SaveCustomConfig(DbCustomItem CustomItem)
        {
            (CustomItem as PropCfg).bBasicExpanded = lineSeparator1.IsExpanded;
            (CustomItem as PropCfg).bAudioExpanded = lineSeparator2.IsExpanded;
            (CustomItem as PropCfg).bSystemExpanded = lineSeparator3.IsExpanded;
        }

        #endregion Custom configuration support

        #region Component Designer generated code

        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private LineSeparator lineSeparator1;
        private LineSeparator lineSeparator2;
        private LineSeparator lineSeparator3;
        private SpeakerBasic speakerBasic1;
        private SpeakerAudio speakerAudio1;
        private SpeakerSystem speakerSystem1;

        /// <summary>
        /// Disposes the designer container before the base view.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Each section is placed 6 pixels below the one above it, for example separator 1 spans y
        /// 3 to 31 and speakerBasic1 starts at 37; the flow panel is taller than the view, so
        /// AutoScroll handles the overflow.
        /// </summary>
        private void InitializeComponent()
        {
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.lineSeparator1 = new LineSeparator();
            this.speakerBasic1 = new SpeakerBasic();
            this.lineSeparator2 = new LineSeparator();
            this.speakerAudio1 = new SpeakerAudio();
            this.lineSeparator3 = new LineSeparator();
            this.speakerSystem1 = new SpeakerSystem();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel1.AutoScroll = true;
            this.flowLayoutPanel1.Controls.Add(this.lineSeparator1);
            this.flowLayoutPanel1.Controls.Add(this.speakerBasic1);
            this.flowLayoutPanel1.Controls.Add(this.lineSeparator2);
            this.flowLayoutPanel1.Controls.Add(this.speakerAudio1);
            this.flowLayoutPanel1.Controls.Add(this.lineSeparator3);
            this.flowLayoutPanel1.Controls.Add(this.speakerSystem1);
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(556, 1170);
            this.flowLayoutPanel1.TabIndex = 0;
            this.flowLayoutPanel1.WrapContents = false;
            // 
            // lineSeparator1
            // 
            this.lineSeparator1.IsExpanded = true;
            this.lineSeparator1.Location = new System.Drawing.Point(3, 3);
            this.lineSeparator1.Name = "lineSeparator1";
            this.lineSeparator1.ShowExpander = true;
            this.lineSeparator1.Size = new System.Drawing.Size(550, 28);
            this.lineSeparator1.TabIndex = 0;
            this.lineSeparator1.Tag = "SPKS_BASIC_INFO";
            this.lineSeparator1.Text = "Speaker information";
            this.lineSeparator1.Expanded += new System.EventHandler(this.lineSeparator1_Expanded);
            // 
            // speakerBasic1
            // 
            this.speakerBasic1.AlwaysReload = false;
            this.speakerBasic1.AutoScroll = true;
            this.speakerBasic1.BackColor = System.Drawing.Color.FromArgb(248, 250, 251);
            this.speakerBasic1.Initializing = false;
            this.speakerBasic1.Location = new System.Drawing.Point(3, 37);
            this.speakerBasic1.m_GotoParameter = null;
            this.speakerBasic1.m_Parameter = null;
            this.speakerBasic1.Name = "speakerBasic1";
            this.speakerBasic1.Size = new System.Drawing.Size(550, 275);
            this.speakerBasic1.TabIndex = 3;
            this.speakerBasic1.Tag = "SPKS_PROP_SUMMARY";
            // 
            // lineSeparator2
            // 
            this.lineSeparator2.IsExpanded = true;
            this.lineSeparator2.Location = new System.Drawing.Point(3, 318);
            this.lineSeparator2.Name = "lineSeparator2";
            this.lineSeparator2.ShowExpander = true;
            this.lineSeparator2.Size = new System.Drawing.Size(550, 28);
            this.lineSeparator2.TabIndex = 1;
            this.lineSeparator2.Tag = "SPKS_BASIC_AUDIO";
            this.lineSeparator2.Text = "Audio parameters";
            this.lineSeparator2.Expanded += new System.EventHandler(this.lineSeparator2_Expanded);
            // 
            // speakerAudio1
            // 
            this.speakerAudio1.AlwaysReload = false;
            this.speakerAudio1.AutoScroll = true;
            this.speakerAudio1.BackColor = System.Drawing.Color.FromArgb(248, 250, 251);
            this.speakerAudio1.Initializing = false;
            this.speakerAudio1.Location = new System.Drawing.Point(3, 352);
            this.speakerAudio1.m_GotoParameter = null;
            this.speakerAudio1.m_Parameter = null;
            this.speakerAudio1.Name = "speakerAudio1";
            this.speakerAudio1.Size = new System.Drawing.Size(550, 600);
            this.speakerAudio1.TabIndex = 4;
            this.speakerAudio1.Tag = "SPKS_PROP_SUMMARY";
            // 
            // lineSeparator3
            // 
            this.lineSeparator3.IsExpanded = true;
            this.lineSeparator3.Location = new System.Drawing.Point(3, 958);
            this.lineSeparator3.Name = "lineSeparator3";
            this.lineSeparator3.ShowExpander = true;
            this.lineSeparator3.Size = new System.Drawing.Size(550, 28);
            this.lineSeparator3.TabIndex = 2;
            this.lineSeparator3.Tag = "SPKS_BASIC_ADVANCED";
            this.lineSeparator3.Text = "Advanced settings";
            this.lineSeparator3.Expanded += new System.EventHandler(this.lineSeparator3_Expanded);
            // 
            // speakerSystem1
            // 
            this.speakerSystem1.AlwaysReload = false;
            this.speakerSystem1.AutoScroll = true;
            this.speakerSystem1.BackColor = System.Drawing.Color.FromArgb(248, 250, 251);
            this.speakerSystem1.Initializing = false;
            this.speakerSystem1.Location = new System.Drawing.Point(3, 992);
            this.speakerSystem1.m_GotoParameter = null;
            this.speakerSystem1.m_Parameter = null;
            this.speakerSystem1.Name = "speakerSystem1";
            this.speakerSystem1.Size = new System.Drawing.Size(550, 175);
            this.speakerSystem1.TabIndex = 5;
            this.speakerSystem1.Tag = "SPKS_PROP_SUMMARY";
            // 
            // SpeakerProp
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(248, 250, 251);
            this.Controls.Add(this.flowLayoutPanel1);
            this.Name = "SpeakerProp";
            this.Size = new System.Drawing.Size(550, 545);
            this.Tag = "SPKS_PROP_SUMMARY";
            this.LoadCustomConfig += new DbBasicView.DbCustomConfigEvent(this.SpeakerProp_LoadCustomConfig);
            this.SaveCustomConfig += new DbBasicView.DbCustomConfigEvent(this.SpeakerProp_SaveCustomConfig);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion Component Designer generated code
    }
}
