using ZaldeDex.Scheduler.Views;
using ZaldeDex.UI;
using ZaldeDex.UI.Scheduler.Views;
using ZaldeDex.Views;

namespace ZaldeDex.Scheduler
{
    partial class SchedulerMain
    {
        private System.ComponentModel.IContainer components;
        private CommonUtils.SkinnedBackground skinnedBackground1;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private CommonUtils.SkinnedBackground skinnedBackground2;
        private SchedulerProp schedulerProp1;
        private SchedulerToolbox schedulerToolbox1;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.Label label4;
        private SchedulerActionProp schedulerActionProp1;
        private SchedulerList schedulerList1;
        private SchedulerActions schedulerActions1;
        private SchedulerMonthCalender schedulerMonthCalender1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
        private CommonUtils.SkinnedBackground skinnedBackground3;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TabPage tabPage2;
        private Calendar.DayView dayView1;
        private System.Windows.Forms.TabControl sessionViewTabControl;
        private System.Windows.Forms.TabPage GraphicViewTabPage;
        private System.Windows.Forms.TabPage TabViewTabPage;
        private System.Windows.Forms.Panel sessionListPanel;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TabPage AllEvents;
        private SchedulerSessionList schedulerSessionList1;
        private System.Windows.Forms.Integration.ElementHost elementHost1;
        private SchedulerActionsTabView schedulerActionsTabView1;
        private System.Windows.Forms.HScrollBar hScrollBar1;
        private System.Windows.Forms.VScrollBar vScrollBar1;
        private System.Windows.Forms.ComboBox zoomComboBox;
        public System.Windows.Forms.CheckBox autoCreateCheckbox;
        private CommonUtils.SkinnedBackground skinnedBackground4;
        private System.Windows.Forms.Panel propsPanel;
        private CommonUtils.LineSeparator lineSeparator1;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Calendar.DrawTool drawTool1 = new Calendar.DrawTool();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SchedulerMain));
            this.dayView1 = new Calendar.DayView();
            this.skinnedBackground1 = new CommonUtils.SkinnedBackground();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.schedulerList1 = new SchedulerList();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.schedulerMonthCalender1 = new SchedulerMonthCalender();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.AllEvents = new System.Windows.Forms.TabPage();
            this.lineSeparator1 = new CommonUtils.LineSeparator();
            this.propsPanel = new System.Windows.Forms.Panel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.schedulerProp1 = new SchedulerProp();
            this.label4 = new System.Windows.Forms.Label();
            this.sessionListPanel = new System.Windows.Forms.Panel();
            this.schedulerSessionList1 = new SchedulerSessionList();
            this.label2 = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.schedulerActionProp1 = new SchedulerActionProp();
            this.sessionViewTabControl = new System.Windows.Forms.TabControl();
            this.GraphicViewTabPage = new System.Windows.Forms.TabPage();
            this.vScrollBar1 = new System.Windows.Forms.VScrollBar();
            this.panel3 = new System.Windows.Forms.Panel();
            this.schedulerActions1 = new SchedulerActions();
            this.hScrollBar1 = new System.Windows.Forms.HScrollBar();
            this.schedulerToolbox1 = new SchedulerToolbox();
            this.zoomComboBox = new System.Windows.Forms.ComboBox();
            this.autoCreateCheckbox = new System.Windows.Forms.CheckBox();
            this.TabViewTabPage = new System.Windows.Forms.TabPage();
            this.elementHost1 = new System.Windows.Forms.Integration.ElementHost();
            this.schedulerActionsTabView1 = new SchedulerActionsTabView();
            this.skinnedBackground2 = new CommonUtils.SkinnedBackground();
            this.skinnedBackground3 = new CommonUtils.SkinnedBackground();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.skinnedBackground4 = new CommonUtils.SkinnedBackground();
            this.splitContainer1.Panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.propsPanel.SuspendLayout();
            this.panel1.SuspendLayout();
            this.sessionListPanel.SuspendLayout();
            this.panel2.SuspendLayout();
            this.sessionViewTabControl.SuspendLayout();
            this.GraphicViewTabPage.SuspendLayout();
            this.panel3.SuspendLayout();
            this.TabViewTabPage.SuspendLayout();
            this.SuspendLayout();
            // 
            // dayView1
            // 
            drawTool1.DayView = this.dayView1;
            this.dayView1.ActiveTool = drawTool1;
            this.dayView1.Font = new System.Drawing.Font("Segoe UI", 8F);
            this.dayView1.HalfHourHeight = 9;
            this.dayView1.Location = new System.Drawing.Point(0, 0);
            this.dayView1.Name = "dayView1";
            this.dayView1.SelectionEnd = new System.DateTime(((long)(0)));
            this.dayView1.SelectionStart = new System.DateTime(((long)(0)));
            this.dayView1.Size = new System.Drawing.Size(220, 307);
            this.dayView1.StartDate = new System.DateTime(((long)(0)));
            this.dayView1.StartHour = 0;
            this.dayView1.TabIndex = 0;
            this.dayView1.Text = "dayView1";
            this.dayView1.WorkingHourEnd = 23;
            this.dayView1.WorkingHourStart = 0;
            this.dayView1.WorkingMinuteEnd = 0;
            this.dayView1.WorkingMinuteStart = 0;
            // 
            // skinnedBackground1
            // 
            this.skinnedBackground1.Bottom = 4;
            this.skinnedBackground1.DoomedControl = this.splitContainer1.Panel1;
            this.skinnedBackground1.FillLayout = CommonUtils.SkinnedBackground.FillType.Stretch;
            this.skinnedBackground1.Left = 4;
            this.skinnedBackground1.Right = 4;
            this.skinnedBackground1.SourceImage = ZaldeDex.Properties.Resources.groupbox1;
            this.skinnedBackground1.Stripes = new System.Drawing.Rectangle(4, 30, 4, 4);
            this.skinnedBackground1.Top = 30;
            // 
            // splitContainer1
            // 
            this.splitContainer1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer1.IsSplitterFixed = true;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("splitContainer1.Panel1.BackgroundImage")));
            this.splitContainer1.Panel1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.splitContainer1.Panel1.Controls.Add(this.schedulerList1);
            this.splitContainer1.Panel1.Controls.Add(this.tabControl1);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.AutoScroll = true;
            this.splitContainer1.Panel2.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.splitContainer1.Panel2.Controls.Add(this.lineSeparator1);
            this.splitContainer1.Panel2.Controls.Add(this.propsPanel);
            this.splitContainer1.Panel2.Controls.Add(this.sessionViewTabControl);
            this.splitContainer1.Size = new System.Drawing.Size(1337, 798);
            this.splitContainer1.SplitterDistance = 230;
            this.splitContainer1.TabIndex = 0;
            // 
            // schedulerList1
            // 
            this.schedulerList1.AlwaysReload = false;
            this.schedulerList1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.schedulerList1.AutoScroll = true;
            this.schedulerList1.BackColor = System.Drawing.Color.Transparent;
            this.schedulerList1.ContextMenuStrip = this.contextMenuStrip1;
            this.schedulerList1.Initializing = false;
            this.schedulerList1.ListAllEvents = false;
            this.schedulerList1.Location = new System.Drawing.Point(2, 334);
            this.schedulerList1.m_GotoParameter = null;
            this.schedulerList1.m_Parameter = null;
            this.schedulerList1.Name = "schedulerList1";
            this.schedulerList1.SharedContextMenu = null;
            this.schedulerList1.Size = new System.Drawing.Size(226, 460);
            this.schedulerList1.TabIndex = 0;
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(61, 4);
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Controls.Add(this.AllEvents);
            this.tabControl1.Location = new System.Drawing.Point(0, 0);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(227, 329);
            this.tabControl1.TabIndex = 2;
            this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.tabControl1_SelectedIndexChanged);
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.schedulerMonthCalender1);
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(219, 303);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Tag = "SCHED_MONTH";
            this.tabPage1.Text = "Month";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // schedulerMonthCalender1
            // 
            this.schedulerMonthCalender1.AlwaysReload = false;
            this.schedulerMonthCalender1.AutoScroll = true;
            this.schedulerMonthCalender1.BackColor = System.Drawing.SystemColors.Window;
            this.schedulerMonthCalender1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.schedulerMonthCalender1.Initializing = false;
            this.schedulerMonthCalender1.Location = new System.Drawing.Point(3, 3);
            this.schedulerMonthCalender1.m_GotoParameter = null;
            this.schedulerMonthCalender1.m_Parameter = null;
            this.schedulerMonthCalender1.Name = "schedulerMonthCalender1";
            this.schedulerMonthCalender1.Size = new System.Drawing.Size(216, 304);
            this.schedulerMonthCalender1.TabIndex = 1;
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.dayView1);
            this.tabPage2.Location = new System.Drawing.Point(4, 22);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(219, 303);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Tag = "SCHED_DAY";
            this.tabPage2.Text = "Day";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // AllEvents
            // 
            this.AllEvents.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.AllEvents.Location = new System.Drawing.Point(4, 22);
            this.AllEvents.Name = "AllEvents";
            this.AllEvents.Size = new System.Drawing.Size(219, 303);
            this.AllEvents.TabIndex = 2;
            this.AllEvents.Tag = "SCHED_ALLEVENTS";
            this.AllEvents.Text = "All events";
            this.AllEvents.UseVisualStyleBackColor = true;
            // 
            // lineSeparator1
            // 
            this.lineSeparator1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lineSeparator1.IsExpanded = true;
            this.lineSeparator1.Location = new System.Drawing.Point(3, 469);
            this.lineSeparator1.MaximumSize = new System.Drawing.Size(1097, 28);
            this.lineSeparator1.MinimumSize = new System.Drawing.Size(350, 28);
            this.lineSeparator1.Name = "lineSeparator1";
            this.lineSeparator1.ShowExpander = true;
            this.lineSeparator1.Size = new System.Drawing.Size(1097, 28);
            this.lineSeparator1.TabIndex = 13;
            this.lineSeparator1.Tag = "SCHED_PROPERTIES";
            this.lineSeparator1.Text = "SCHED_PROPERTIES";
            this.lineSeparator1.Expanded += new System.EventHandler(this.lineSeparator1_Expanded);
            // 
            // propsPanel
            // 
            this.propsPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.propsPanel.Controls.Add(this.panel1);
            this.propsPanel.Controls.Add(this.sessionListPanel);
            this.propsPanel.Controls.Add(this.panel2);
            this.propsPanel.Location = new System.Drawing.Point(3, 503);
            this.propsPanel.Name = "propsPanel";
            this.propsPanel.Size = new System.Drawing.Size(1097, 292);
            this.propsPanel.TabIndex = 12;
            this.propsPanel.VisibleChanged += new System.EventHandler(this.propsPanel_VisibleChanged);
            // 
            // panel1
            // 
            this.panel1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panel1.BackgroundImage")));
            this.panel1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.panel1.Controls.Add(this.schedulerProp1);
            this.panel1.Controls.Add(this.label4);
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(411, 292);
            this.panel1.TabIndex = 9;
            // 
            // schedulerProp1
            // 
            this.schedulerProp1.AlwaysReload = false;
            this.schedulerProp1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
            this.schedulerProp1.AutoScroll = true;
            this.schedulerProp1.BackColor = System.Drawing.Color.Transparent;
            this.schedulerProp1.Initializing = false;
            this.schedulerProp1.Location = new System.Drawing.Point(3, 31);
            this.schedulerProp1.m_GotoParameter = null;
            this.schedulerProp1.m_Parameter = null;
            this.schedulerProp1.Name = "schedulerProp1";
            this.schedulerProp1.Size = new System.Drawing.Size(405, 258);
            this.schedulerProp1.TabIndex = 0;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.BackColor = System.Drawing.Color.Transparent;
            this.label4.Location = new System.Drawing.Point(7, 7);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(87, 13);
            this.label4.TabIndex = 1;
            this.label4.Tag = "SCHED_PROPS";
            this.label4.Text = "SCHED_PROPS";
            // 
            // sessionListPanel
            // 
            this.sessionListPanel.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("sessionListPanel.BackgroundImage")));
            this.sessionListPanel.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.sessionListPanel.Controls.Add(this.schedulerSessionList1);
            this.sessionListPanel.Controls.Add(this.label2);
            this.sessionListPanel.Location = new System.Drawing.Point(414, 0);
            this.sessionListPanel.Name = "sessionListPanel";
            this.sessionListPanel.Size = new System.Drawing.Size(188, 292);
            this.sessionListPanel.TabIndex = 11;
            // 
            // schedulerSessionList1
            // 
            this.schedulerSessionList1.AlwaysReload = false;
            this.schedulerSessionList1.AutoScroll = true;
            this.schedulerSessionList1.BackColor = System.Drawing.Color.Transparent;
            this.schedulerSessionList1.Initializing = false;
            this.schedulerSessionList1.Location = new System.Drawing.Point(3, 31);
            this.schedulerSessionList1.m_GotoParameter = null;
            this.schedulerSessionList1.m_Parameter = null;
            this.schedulerSessionList1.Name = "schedulerSessionList1";
            this.schedulerSessionList1.Size = new System.Drawing.Size(182, 258);
            this.schedulerSessionList1.TabIndex = 9;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.Location = new System.Drawing.Point(7, 7);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(78, 13);
            this.label2.TabIndex = 8;
            this.label2.Tag = "SCHED_SESSIONLIST";
            this.label2.Text = "List of sessions";
            // 
            // panel2
            // 
            this.panel2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel2.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panel2.BackgroundImage")));
            this.panel2.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.panel2.Controls.Add(this.label1);
            this.panel2.Controls.Add(this.schedulerActionProp1);
            this.panel2.Location = new System.Drawing.Point(605, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(490, 292);
            this.panel2.TabIndex = 10;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Location = new System.Drawing.Point(7, 7);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(133, 13);
            this.label1.TabIndex = 8;
            this.label1.Tag = "SCHED_ACTION_PROPS";
            this.label1.Text = "SCHED_ACTION_PROPS";
            // 
            // schedulerActionProp1
            // 
            this.schedulerActionProp1.AlwaysReload = false;
            this.schedulerActionProp1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.schedulerActionProp1.AutoScroll = true;
            this.schedulerActionProp1.BackColor = System.Drawing.Color.Transparent;
            this.schedulerActionProp1.Enabled = false;
            this.schedulerActionProp1.Initializing = false;
            this.schedulerActionProp1.Location = new System.Drawing.Point(3, 31);
            this.schedulerActionProp1.m_GotoParameter = null;
            this.schedulerActionProp1.m_Parameter = null;
            this.schedulerActionProp1.Name = "schedulerActionProp1";
            this.schedulerActionProp1.Size = new System.Drawing.Size(484, 258);
            this.schedulerActionProp1.TabIndex = 7;
            // 
            // sessionViewTabControl
            // 
            this.sessionViewTabControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.sessionViewTabControl.Controls.Add(this.GraphicViewTabPage);
            this.sessionViewTabControl.Controls.Add(this.TabViewTabPage);
            this.sessionViewTabControl.Location = new System.Drawing.Point(3, 3);
            this.sessionViewTabControl.Name = "sessionViewTabControl";
            this.sessionViewTabControl.SelectedIndex = 0;
            this.sessionViewTabControl.Size = new System.Drawing.Size(1097, 460);
            this.sessionViewTabControl.TabIndex = 9;
            // 
            // GraphicViewTabPage
            // 
            this.GraphicViewTabPage.AutoScroll = true;
            this.GraphicViewTabPage.Controls.Add(this.vScrollBar1);
            this.GraphicViewTabPage.Controls.Add(this.panel3);
            this.GraphicViewTabPage.Controls.Add(this.hScrollBar1);
            this.GraphicViewTabPage.Controls.Add(this.schedulerToolbox1);
            this.GraphicViewTabPage.Controls.Add(this.zoomComboBox);
            this.GraphicViewTabPage.Controls.Add(this.autoCreateCheckbox);
            this.GraphicViewTabPage.Location = new System.Drawing.Point(4, 22);
            this.GraphicViewTabPage.Name = "GraphicViewTabPage";
            this.GraphicViewTabPage.Padding = new System.Windows.Forms.Padding(3);
            this.GraphicViewTabPage.Size = new System.Drawing.Size(1089, 434);
            this.GraphicViewTabPage.TabIndex = 0;
            this.GraphicViewTabPage.Tag = "SCHED_GRAPHICS_VIEW";
            this.GraphicViewTabPage.Text = "Graphic View";
            this.GraphicViewTabPage.UseVisualStyleBackColor = true;
            // 
            // vScrollBar1
            // 
            this.vScrollBar1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.vScrollBar1.Location = new System.Drawing.Point(1070, 51);
            this.vScrollBar1.Name = "vScrollBar1";
            this.vScrollBar1.Size = new System.Drawing.Size(16, 345);
            this.vScrollBar1.TabIndex = 13;
            // 
            // panel3
            // 
            this.panel3.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel3.BackColor = System.Drawing.Color.White;
            this.panel3.Controls.Add(this.schedulerActions1);
            this.panel3.Location = new System.Drawing.Point(3, 51);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(1067, 345);
            this.panel3.TabIndex = 11;
            this.panel3.Layout += new System.Windows.Forms.LayoutEventHandler(this.panel3_Layout);
            // 
            // schedulerActions1
            // 
            this.schedulerActions1.AlwaysReload = true;
            this.schedulerActions1.AutoCreateSchedActivation = false;
            this.schedulerActions1.AutoScroll = true;
            this.schedulerActions1.BackColor = System.Drawing.Color.White;
            this.schedulerActions1.ContextMenuStrip = this.contextMenuStrip1;
            this.schedulerActions1.ImageList = null;
            this.schedulerActions1.Initializing = false;
            this.schedulerActions1.Location = new System.Drawing.Point(0, 0);
            this.schedulerActions1.m_GotoParameter = null;
            this.schedulerActions1.m_Parameter = null;
            this.schedulerActions1.Margin = new System.Windows.Forms.Padding(0);
            this.schedulerActions1.MinimumSize = new System.Drawing.Size(1000, 300);
            this.schedulerActions1.Name = "schedulerActions1";
            this.schedulerActions1.Size = new System.Drawing.Size(1000, 300);
            this.schedulerActions1.TabIndex = 8;
            this.schedulerActions1.Zoom = 1;
            // 
            // hScrollBar1
            // 
            this.hScrollBar1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.hScrollBar1.Location = new System.Drawing.Point(3, 396);
            this.hScrollBar1.Name = "hScrollBar1";
            this.hScrollBar1.Size = new System.Drawing.Size(1067, 16);
            this.hScrollBar1.TabIndex = 12;
            // 
            // schedulerToolbox1
            // 
            this.schedulerToolbox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.schedulerToolbox1.AutoScroll = true;
            this.schedulerToolbox1.BackColor = System.Drawing.Color.Transparent;
            this.schedulerToolbox1.ImageList = null;
            this.schedulerToolbox1.Location = new System.Drawing.Point(3, 6);
            this.schedulerToolbox1.Name = "schedulerToolbox1";
            this.schedulerToolbox1.Size = new System.Drawing.Size(1080, 46);
            this.schedulerToolbox1.TabIndex = 3;
            // 
            // zoomComboBox
            // 
            this.zoomComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.zoomComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.zoomComboBox.FormattingEnabled = true;
            this.zoomComboBox.Location = new System.Drawing.Point(1022, 415);
            this.zoomComboBox.Name = "zoomComboBox";
            this.zoomComboBox.Size = new System.Drawing.Size(67, 21);
            this.zoomComboBox.TabIndex = 12;
            this.zoomComboBox.SelectedIndexChanged += new System.EventHandler(this.zoomComboBox_SelectedIndexChanged);
            // 
            // autoCreateCheckbox
            // 
            this.autoCreateCheckbox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.autoCreateCheckbox.AutoSize = true;
            this.autoCreateCheckbox.Checked = true;
            this.autoCreateCheckbox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.autoCreateCheckbox.Location = new System.Drawing.Point(5, 415);
            this.autoCreateCheckbox.Name = "autoCreateCheckbox";
            this.autoCreateCheckbox.Size = new System.Drawing.Size(247, 17);
            this.autoCreateCheckbox.TabIndex = 14;
            this.autoCreateCheckbox.Tag = "SCHED_ACTION_AUTAMATIC_ACTIVATION";
            this.autoCreateCheckbox.Text = "SCHED_ACTION_AUTAMATIC_ACTIVATION";
            this.autoCreateCheckbox.UseVisualStyleBackColor = true;
            this.autoCreateCheckbox.CheckedChanged += new System.EventHandler(this.autoCreateCheckbox_CheckedChanged);
            // 
            // TabViewTabPage
            // 
            this.TabViewTabPage.AutoScroll = true;
            this.TabViewTabPage.Controls.Add(this.elementHost1);
            this.TabViewTabPage.Location = new System.Drawing.Point(4, 22);
            this.TabViewTabPage.Name = "TabViewTabPage";
            this.TabViewTabPage.Padding = new System.Windows.Forms.Padding(3);
            this.TabViewTabPage.Size = new System.Drawing.Size(1089, 434);
            this.TabViewTabPage.TabIndex = 1;
            this.TabViewTabPage.Tag = "SCHED_TAB_VIEW";
            this.TabViewTabPage.Text = "Tab View";
            this.TabViewTabPage.UseVisualStyleBackColor = true;
            // 
            // elementHost1
            // 
            this.elementHost1.AutoSize = true;
            this.elementHost1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.elementHost1.Location = new System.Drawing.Point(3, 3);
            this.elementHost1.Name = "elementHost1";
            this.elementHost1.Size = new System.Drawing.Size(1083, 428);
            this.elementHost1.TabIndex = 1;
            this.elementHost1.Text = "elementHost1";
            this.elementHost1.Child = this.schedulerActionsTabView1;
            // 
            // skinnedBackground2
            // 
            this.skinnedBackground2.Bottom = 4;
            this.skinnedBackground2.DoomedControl = this.panel1;
            this.skinnedBackground2.FillLayout = CommonUtils.SkinnedBackground.FillType.Stretch;
            this.skinnedBackground2.Left = 4;
            this.skinnedBackground2.Right = 4;
            this.skinnedBackground2.SourceImage = ZaldeDex.Properties.Resources.groupbox1;
            this.skinnedBackground2.Stripes = new System.Drawing.Rectangle(4, 30, 4, 4);
            this.skinnedBackground2.Top = 30;
            // 
            // skinnedBackground3
            // 
            this.skinnedBackground3.Bottom = 4;
            this.skinnedBackground3.DoomedControl = this.panel2;
            this.skinnedBackground3.FillLayout = CommonUtils.SkinnedBackground.FillType.Stretch;
            this.skinnedBackground3.Left = 4;
            this.skinnedBackground3.Right = 4;
            this.skinnedBackground3.SourceImage = ZaldeDex.Properties.Resources.groupbox1;
            this.skinnedBackground3.Stripes = new System.Drawing.Rectangle(4, 30, 4, 4);
            this.skinnedBackground3.Top = 30;
            // 
            // imageList1
            // 
            this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // skinnedBackground4
            // 
            this.skinnedBackground4.Bottom = 4;
            this.skinnedBackground4.DoomedControl = this.sessionListPanel;
            this.skinnedBackground4.FillLayout = CommonUtils.SkinnedBackground.FillType.Stretch;
            this.skinnedBackground4.Left = 4;
            this.skinnedBackground4.Right = 4;
            this.skinnedBackground4.SourceImage = ZaldeDex.Properties.Resources.groupbox1;
            this.skinnedBackground4.Stripes = new System.Drawing.Rectangle(4, 30, 4, 4);
            this.skinnedBackground4.Top = 30;
            // 
            // SchedulerMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer1);
            this.Name = "SchedulerMain";
            this.Size = new System.Drawing.Size(1337, 798);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage2.ResumeLayout(false);
            this.propsPanel.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.sessionListPanel.ResumeLayout(false);
            this.sessionListPanel.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.sessionViewTabControl.ResumeLayout(false);
            this.GraphicViewTabPage.ResumeLayout(false);
            this.GraphicViewTabPage.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.TabViewTabPage.ResumeLayout(false);
            this.TabViewTabPage.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
