/*
 * Builds a toolbar of command tiles in a flow panel that the user drags to start a session
 * command. Each tile's Tag holds a "SESS_CMD_" string naming a SessionCmd member. The constructor
 * hooks every tile in the panel to three handlers. Pressing a tile turns it white and starts a
 * drag whose data is the command name. Drop or cancel then sets its colour back. Setting ImageList
 * pushes the list to every tile and picks each image by the command's integer value, and text
 * changes resize a tile to fit.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using ZaldeDex.Common;
using ZaldeDex.Sessions;

namespace ZaldeDex.Scheduler
{
    public class SchedulerToolbox : UserControl
    {
        ImageList m_imageList;

        #region Components

        private IContainer components;
        private FlowLayoutPanel flowLayoutPanel1;
        private SchedulerControl schedulerControl1;
        private SchedulerControl schedulerControl2;
        private SchedulerControl schedulerControl3;
        private SchedulerControl schedulerControl4;
        private SchedulerControl schedulerControl5;
        private SchedulerControl schedulerControl6;
        private SchedulerControl schedulerControl7;
        private SchedulerControl schedulerControl8;
        private SchedulerControl schedulerControl9;
        private SchedulerControl schedulerControl10;
        private SchedulerControl schedulerControl11;
        private SchedulerControl schedulerControl12;
        #endregion
        #region Public

        public SchedulerToolbox()
        {
            InitializeComponent();
            foreach (var ctrl in flowLayoutPanel1.Controls)
            {
                SchedulerControl scheduler = ctrl as SchedulerControl;
                if (scheduler != null)
                {
                    scheduler.TextChanged += schedulerControl_TextChanged;
                    scheduler.MouseDown += schedulerControl_MouseDown;
                    scheduler.QueryContinueDrag += schedulerControl_QueryContinueDrag;
                }
            }
            // AdminMain.ShowSites is read only here, so the last two tiles keep whatever
            // visibility it had at construction; the SET_POS tile stays hidden by its designer
            // setting.
            schedulerControl11.Visible = schedulerControl12.Visible = AdminMain.ShowSites;
        }
        #endregion
        #region Private

        static SessionCmd EnumFromCtrl(SchedulerControl ctrl)
        {
            // Nine is the length of the "SESS_CMD_" prefix, so a Tag of "SESS_CMD_PLAY" is parsed
            // as "PLAY".
            const int prefix = 9; //"SESS_CMD_".Length;
            if (ctrl != null && ctrl.Tag != null)
            {
                SessionCmd cmd;
                if (Enum.TryParse<SessionCmd>((ctrl.Tag as string).Remove(0, prefix), out cmd))
                {
                    return cmd;
                }
            }
            // Reached when the control or its Tag is null or the stripped name is not a SessionCmd
            // member.
            return (SessionCmd)SessionCmd.NONE;
        }
        /// <summary>
        /// Dragging shows white; otherwise a fixed colour is set, which is not the blue the
        /// designer gives the tiles at start.
        /// </summary>
        static void SetDragDropState(Control control, bool draging)
        {
            if (draging)
            {
                control.BackColor = Color.White;
            }
            else
            {
                control.BackColor = Color.FromArgb(255, 223, 174);
            }
        }
        #endregion
        #region Properties

        public ImageList ImageList
        {
            set
            {
                // Assigning the same list again does nothing; assigning null clears the field but
                // leaves the tiles' own lists as they were.
                if (m_imageList != value)
                {
                    m_imageList = value;
                    if (m_imageList != null)
                    {
                        foreach (var ctrl in flowLayoutPanel1.Controls)
                        {
                            SchedulerControl scheduler = ctrl as SchedulerControl;
                            if (scheduler != null)
                            {
                                scheduler.ImageList = m_imageList;
                                SessionCmd cmd;
                                if (Enum.TryParse<SessionCmd>(((ctrl as Control).Tag as string).Remove(0, "SESS_CMD_".Length), out cmd))
                                {
                                    // The image index is the command's numeric value, so the
                                    // list's image order must follow SessionCmd's values; a tile
                                    // whose Tag fails to parse keeps its current index.
                                    scheduler.ImageIndex = (int)cmd;
                                }
                            }
                        }
                    }
                }
            }
            get
            {
                return m_imageList;
            }
        }
        #endregion
        #region Event Handlers

        void schedulerControl_QueryContinueDrag(object sender, QueryContinueDragEventArgs e)
        {
            Control ctrl = sender as Control;
            if (ctrl != null)
            {
                // Only Drop and Cancel end the highlight; Continue steps leave the tile white.
                if (e.Action == DragAction.Drop || e.Action == DragAction.Cancel)
                {
                    SetDragDropState(ctrl, false);
                }
            }
        }
        void schedulerControl_MouseDown(object sender, MouseEventArgs e)
        {
            Control ctrl = sender as Control;
            if (ctrl != null)
            {
                SetDragDropState(ctrl, true);
                // The drag data is the enum name, such as "PLAY", or "NONE" if the tile cannot be
                // resolved; DoDragDrop returns only when the drag ends.
                ctrl.DoDragDrop(EnumFromCtrl(ctrl as SchedulerControl).ToString(),
                    DragDropEffects.Copy | DragDropEffects.Move | DragDropEffects.Link | DragDropEffects.Scroll);
            }
        }

        void schedulerControl_TextChanged(object sender, EventArgs e)
        {
            SchedulerControl scheduler = sender as SchedulerControl;
            // Example: text measuring 100x13 with padding 5 on every side gives 110x23, then 25
            // more width gives 135x23.
            Size size = System.Windows.Forms.TextRenderer.MeasureText(scheduler.Text, scheduler.Font);
            size.Width = size.Width + scheduler.Padding.Horizontal;
            size.Height = size.Height + scheduler.Padding.Vertical;
            size.Width += 25;
            scheduler.Size = size;
        }
        #endregion
        #region IDisposable

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.schedulerControl1 = new ZaldeDex.Common.SchedulerControl();
            this.schedulerControl2 = new ZaldeDex.Common.SchedulerControl();
            this.schedulerControl3 = new ZaldeDex.Common.SchedulerControl();
            this.schedulerControl4 = new ZaldeDex.Common.SchedulerControl();
            this.schedulerControl5 = new ZaldeDex.Common.SchedulerControl();
            this.schedulerControl6 = new ZaldeDex.Common.SchedulerControl();
            this.schedulerControl7 = new ZaldeDex.Common.SchedulerControl();
            this.schedulerControl9 = new ZaldeDex.Common.SchedulerControl();
            this.schedulerControl10 = new ZaldeDex.Common.SchedulerControl();
            this.schedulerControl8 = new ZaldeDex.Common.SchedulerControl();
            this.schedulerControl11 = new ZaldeDex.Common.SchedulerControl();
            this.schedulerControl12 = new ZaldeDex.Common.SchedulerControl();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel1.Controls.Add(this.schedulerControl1);
            this.flowLayoutPanel1.Controls.Add(this.schedulerControl2);
            this.flowLayoutPanel1.Controls.Add(this.schedulerControl3);
            this.flowLayoutPanel1.Controls.Add(this.schedulerControl4);
            this.flowLayoutPanel1.Controls.Add(this.schedulerControl5);
            this.flowLayoutPanel1.Controls.Add(this.schedulerControl6);
            this.flowLayoutPanel1.Controls.Add(this.schedulerControl7);
            this.flowLayoutPanel1.Controls.Add(this.schedulerControl9);
            this.flowLayoutPanel1.Controls.Add(this.schedulerControl10);
            this.flowLayoutPanel1.Controls.Add(this.schedulerControl8);
            this.flowLayoutPanel1.Controls.Add(this.schedulerControl11);
            this.flowLayoutPanel1.Controls.Add(this.schedulerControl12);
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(972, 29);
            this.flowLayoutPanel1.TabIndex = 1;
            this.flowLayoutPanel1.WrapContents = false;
            // 
            // schedulerControl1
            // 
            this.schedulerControl1.ActionName = null;
            this.schedulerControl1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(9)))), ((int)(((byte)(157)))), ((int)(((byte)(220)))));
            this.schedulerControl1.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(9)))), ((int)(((byte)(157)))), ((int)(((byte)(220)))));
            this.schedulerControl1.CornerRadius = 4;
            this.schedulerControl1.DarkBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(9)))), ((int)(((byte)(157)))), ((int)(((byte)(220)))));
            this.schedulerControl1.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.schedulerControl1.ForcedLocation = new System.Drawing.Point(3, 3);
            this.schedulerControl1.ForcedSize = new System.Drawing.Size(75, 23);
            this.schedulerControl1.ForeColor = System.Drawing.Color.White;
            this.schedulerControl1.Highlite = false;
            this.schedulerControl1.HighliteColor = System.Drawing.Color.Red;
            this.schedulerControl1.HighliteType = ZaldeDex.Common.SchedulerControlGradientEnum.None;
            this.schedulerControl1.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.schedulerControl1.Location = new System.Drawing.Point(3, 3);
            this.schedulerControl1.Name = "schedulerControl1";
            this.schedulerControl1.Padding = new System.Windows.Forms.Padding(5);
            this.schedulerControl1.RoundCorners = ZaldeDex.Common.Corners.All;
            this.schedulerControl1.Schedule = ZaldeDex.Common.ScheduleRepeatEnum.NONE;
            this.schedulerControl1.Scheduler = null;
            this.schedulerControl1.SchedulerSectionId = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
            this.schedulerControl1.Size = new System.Drawing.Size(75, 23);
            this.schedulerControl1.Slot = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.schedulerControl1.TabIndex = 0;
            this.schedulerControl1.Tag = "SESS_CMD_PLAY";
            this.schedulerControl1.Text = "SESS_CMD_PLAY";
            this.schedulerControl1.ZoomInvariant = ZaldeDex.Common.ISchedulerControlDirection.None;
            // 
            // schedulerControl2
            // 
            this.schedulerControl2.ActionName = null;
            this.schedulerControl2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(9)))), ((int)(((byte)(157)))), ((int)(((byte)(220)))));
            this.schedulerControl2.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(9)))), ((int)(((byte)(157)))), ((int)(((byte)(220)))));
            this.schedulerControl2.CornerRadius = 4;
            this.schedulerControl2.DarkBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(9)))), ((int)(((byte)(157)))), ((int)(((byte)(220)))));
            this.schedulerControl2.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.schedulerControl2.ForcedLocation = new System.Drawing.Point(84, 3);
            this.schedulerControl2.ForcedSize = new System.Drawing.Size(75, 23);
            this.schedulerControl2.ForeColor = System.Drawing.Color.White;
            this.schedulerControl2.Highlite = false;
            this.schedulerControl2.HighliteColor = System.Drawing.Color.Red;
            this.schedulerControl2.HighliteType = ZaldeDex.Common.SchedulerControlGradientEnum.None;
            this.schedulerControl2.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.schedulerControl2.Location = new System.Drawing.Point(84, 3);
            this.schedulerControl2.Name = "schedulerControl2";
            this.schedulerControl2.Padding = new System.Windows.Forms.Padding(5);
            this.schedulerControl2.RoundCorners = ZaldeDex.Common.Corners.All;
            this.schedulerControl2.Schedule = ZaldeDex.Common.ScheduleRepeatEnum.NONE;
            this.schedulerControl2.Scheduler = null;
            this.schedulerControl2.SchedulerSectionId = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
            this.schedulerControl2.Size = new System.Drawing.Size(75, 23);
            this.schedulerControl2.Slot = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.schedulerControl2.TabIndex = 1;
            this.schedulerControl2.Tag = "SESS_CMD_STOP";
            this.schedulerControl2.Text = "SESS_CMD_STOP";
            this.schedulerControl2.ZoomInvariant = ZaldeDex.Common.ISchedulerControlDirection.None;
            // 
            // schedulerControl3
            // 
            this.schedulerControl3.ActionName = null;
            this.schedulerControl3.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(9)))), ((int)(((byte)(157)))), ((int)(((byte)(220)))));
            this.schedulerControl3.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(9)))), ((int)(((byte)(157)))), ((int)(((byte)(220)))));
            this.schedulerControl3.CornerRadius = 4;
            this.schedulerControl3.DarkBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(9)))), ((int)(((byte)(157)))), ((int)(((byte)(220)))));
            this.schedulerControl3.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.schedulerControl3.ForcedLocation = new System.Drawing.Point(165, 3);
            this.schedulerControl3.ForcedSize = new System.Drawing.Size(75, 23);
            this.schedulerControl3.ForeColor = System.Drawing.Color.White;
            this.schedulerControl3.Highlite = false;
            this.schedulerControl3.HighliteColor = System.Drawing.Color.Red;
            this.schedulerControl3.HighliteType = ZaldeDex.Common.SchedulerControlGradientEnum.None;
            this.schedulerControl3.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.schedulerControl3.Location = new System.Drawing.Point(165, 3);
            this.schedulerControl3.Name = "schedulerControl3";
            this.schedulerControl3.Padding = new System.Windows.Forms.Padding(5);
            this.schedulerControl3.RoundCorners = ZaldeDex.Common.Corners.All;
            this.schedulerControl3.Schedule = ZaldeDex.Common.ScheduleRepeatEnum.NONE;
            this.schedulerControl3.Scheduler = null;
            this.schedulerControl3.SchedulerSectionId = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
            this.schedulerControl3.Size = new System.Drawing.Size(75, 23);
            this.schedulerControl3.Slot = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.schedulerControl3.TabIndex = 2;
            this.schedulerControl3.Tag = "SESS_CMD_PAUSE";
            this.schedulerControl3.Text = "SESS_CMD_PAUSE";
            this.schedulerControl3.ZoomInvariant = ZaldeDex.Common.ISchedulerControlDirection.None;
            // 
            // schedulerControl4
            // 
            this.schedulerControl4.ActionName = null;
            this.schedulerControl4.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(9)))), ((int)(((byte)(157)))), ((int)(((byte)(220)))));
            this.schedulerControl4.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(9)))), ((int)(((byte)(157)))), ((int)(((byte)(220)))));
            this.schedulerControl4.CornerRadius = 4;
            this.schedulerControl4.DarkBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(9)))), ((int)(((byte)(157)))), ((int)(((byte)(220)))));
            this.schedulerControl4.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.schedulerControl4.ForcedLocation = new System.Drawing.Point(246, 3);
            this.schedulerControl4.ForcedSize = new System.Drawing.Size(75, 23);
            this.schedulerControl4.ForeColor = System.Drawing.Color.White;
            this.schedulerControl4.Highlite = false;
            this.schedulerControl4.HighliteColor = System.Drawing.Color.Red;
            this.schedulerControl4.HighliteType = ZaldeDex.Common.SchedulerControlGradientEnum.None;
            this.schedulerControl4.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.schedulerControl4.Location = new System.Drawing.Point(246, 3);
            this.schedulerControl4.Name = "schedulerControl4";
            this.schedulerControl4.Padding = new System.Windows.Forms.Padding(5);
            this.schedulerControl4.RoundCorners = ZaldeDex.Common.Corners.All;
            this.schedulerControl4.Schedule = ZaldeDex.Common.ScheduleRepeatEnum.NONE;
            this.schedulerControl4.Scheduler = null;
            this.schedulerControl4.SchedulerSectionId = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
            this.schedulerControl4.Size = new System.Drawing.Size(75, 23);
            this.schedulerControl4.Slot = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.schedulerControl4.TabIndex = 3;
            this.schedulerControl4.Tag = "SESS_CMD_NEXT";
            this.schedulerControl4.Text = "SESS_CMD_NEXT";
            this.schedulerControl4.ZoomInvariant = ZaldeDex.Common.ISchedulerControlDirection.None;
            // 
            // schedulerControl5
            // 
            this.schedulerControl5.ActionName = null;
            this.schedulerControl5.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(9)))), ((int)(((byte)(157)))), ((int)(((byte)(220)))));
            this.schedulerControl5.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(9)))), ((int)(((byte)(157)))), ((int)(((byte)(220)))));
            this.schedulerControl5.CornerRadius = 4;
            this.schedulerControl5.DarkBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(9)))), ((int)(((byte)(157)))), ((int)(((byte)(220)))));
            this.schedulerControl5.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.schedulerControl5.ForcedLocation = new System.Drawing.Point(327, 3);
            this.schedulerControl5.ForcedSize = new System.Drawing.Size(75, 23);
            this.schedulerControl5.ForeColor = System.Drawing.Color.White;
            this.schedulerControl5.Highlite = false;
            this.schedulerControl5.HighliteColor = System.Drawing.Color.Red;
            this.schedulerControl5.HighliteType = ZaldeDex.Common.SchedulerControlGradientEnum.None;
            this.schedulerControl5.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.schedulerControl5.Location = new System.Drawing.Point(327, 3);
            this.schedulerControl5.Name = "schedulerControl5";
            this.schedulerControl5.Padding = new System.Windows.Forms.Padding(5);
            this.schedulerControl5.RoundCorners = ZaldeDex.Common.Corners.All;
            this.schedulerControl5.Schedule = ZaldeDex.Common.ScheduleRepeatEnum.NONE;
            this.schedulerControl5.Scheduler = null;
            this.schedulerControl5.SchedulerSectionId = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
            this.schedulerControl5.Size = new System.Drawing.Size(75, 23);
            this.schedulerControl5.Slot = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.schedulerControl5.TabIndex = 4;
            this.schedulerControl5.Tag = "SESS_CMD_PREV";
            this.schedulerControl5.Text = "SESS_CMD_PREV";
            this.schedulerControl5.ZoomInvariant = ZaldeDex.Common.ISchedulerControlDirection.None;
            // 
            // schedulerControl6
            // 
            this.schedulerControl6.ActionName = null;
            this.schedulerControl6.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(9)))), ((int)(((byte)(157)))), ((int)(((byte)(220)))));
            this.schedulerControl6.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(9)))), ((int)(((byte)(157)))), ((int)(((byte)(220)))));
            this.schedulerControl6.CornerRadius = 4;
            this.schedulerControl6.DarkBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(9)))), ((int)(((byte)(157)))), ((int)(((byte)(220)))));
            this.schedulerControl6.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.schedulerControl6.ForcedLocation = new System.Drawing.Point(408, 3);
            this.schedulerControl6.ForcedSize = new System.Drawing.Size(75, 23);
            this.schedulerControl6.ForeColor = System.Drawing.Color.White;
            this.schedulerControl6.Highlite = false;
            this.schedulerControl6.HighliteColor = System.Drawing.Color.Red;
            this.schedulerControl6.HighliteType = ZaldeDex.Common.SchedulerControlGradientEnum.None;
            this.schedulerControl6.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.schedulerControl6.Location = new System.Drawing.Point(408, 3);
            this.schedulerControl6.Name = "schedulerControl6";
            this.schedulerControl6.Padding = new System.Windows.Forms.Padding(5);
            this.schedulerControl6.RoundCorners = ZaldeDex.Common.Corners.All;
            this.schedulerControl6.Schedule = ZaldeDex.Common.ScheduleRepeatEnum.NONE;
            this.schedulerControl6.Scheduler = null;
            this.schedulerControl6.SchedulerSectionId = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
            this.schedulerControl6.Size = new System.Drawing.Size(75, 23);
            this.schedulerControl6.Slot = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.schedulerControl6.TabIndex = 5;
            this.schedulerControl6.Tag = "SESS_CMD_SET_VOL";
            this.schedulerControl6.Text = "SESS_CMD_SET_VOL";
            this.schedulerControl6.ZoomInvariant = ZaldeDex.Common.ISchedulerControlDirection.None;
            // 
            // schedulerControl7
            // 
            this.schedulerControl7.ActionName = null;
            this.schedulerControl7.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(9)))), ((int)(((byte)(157)))), ((int)(((byte)(220)))));
            this.schedulerControl7.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(9)))), ((int)(((byte)(157)))), ((int)(((byte)(220)))));
            this.schedulerControl7.CornerRadius = 4;
            this.schedulerControl7.DarkBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(9)))), ((int)(((byte)(157)))), ((int)(((byte)(220)))));
            this.schedulerControl7.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.schedulerControl7.ForcedLocation = new System.Drawing.Point(489, 3);
            this.schedulerControl7.ForcedSize = new System.Drawing.Size(75, 23);
            this.schedulerControl7.ForeColor = System.Drawing.Color.White;
            this.schedulerControl7.Highlite = false;
            this.schedulerControl7.HighliteColor = System.Drawing.Color.Red;
            this.schedulerControl7.HighliteType = ZaldeDex.Common.SchedulerControlGradientEnum.None;
            this.schedulerControl7.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.schedulerControl7.Location = new System.Drawing.Point(489, 3);
            this.schedulerControl7.Name = "schedulerControl7";
            this.schedulerControl7.Padding = new System.Windows.Forms.Padding(5);
            this.schedulerControl7.RoundCorners = ZaldeDex.Common.Corners.All;
            this.schedulerControl7.Schedule = ZaldeDex.Common.ScheduleRepeatEnum.NONE;
            this.schedulerControl7.Scheduler = null;
            this.schedulerControl7.SchedulerSectionId = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
            this.schedulerControl7.Size = new System.Drawing.Size(75, 23);
            this.schedulerControl7.Slot = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.schedulerControl7.TabIndex = 6;
            this.schedulerControl7.Tag = "SESS_CMD_SET_BAL";
            this.schedulerControl7.Text = "SESS_CMD_SET_BAL";
            this.schedulerControl7.ZoomInvariant = ZaldeDex.Common.ISchedulerControlDirection.None;
            // 
            // schedulerControl9
            // 
            this.schedulerControl9.ActionName = null;
            this.schedulerControl9.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(9)))), ((int)(((byte)(157)))), ((int)(((byte)(220)))));
            this.schedulerControl9.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(9)))), ((int)(((byte)(157)))), ((int)(((byte)(220)))));
            this.schedulerControl9.CornerRadius = 4;
            this.schedulerControl9.DarkBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(9)))), ((int)(((byte)(157)))), ((int)(((byte)(220)))));
            this.schedulerControl9.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.schedulerControl9.ForcedLocation = new System.Drawing.Point(570, 3);
            this.schedulerControl9.ForcedSize = new System.Drawing.Size(75, 23);
            this.schedulerControl9.ForeColor = System.Drawing.Color.White;
            this.schedulerControl9.Highlite = false;
            this.schedulerControl9.HighliteColor = System.Drawing.Color.Red;
            this.schedulerControl9.HighliteType = ZaldeDex.Common.SchedulerControlGradientEnum.None;
            this.schedulerControl9.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.schedulerControl9.Location = new System.Drawing.Point(570, 3);
            this.schedulerControl9.Name = "schedulerControl9";
            this.schedulerControl9.Padding = new System.Windows.Forms.Padding(5);
            this.schedulerControl9.RoundCorners = ZaldeDex.Common.Corners.All;
            this.schedulerControl9.Schedule = ZaldeDex.Common.ScheduleRepeatEnum.NONE;
            this.schedulerControl9.Scheduler = null;
            this.schedulerControl9.SchedulerSectionId = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
            this.schedulerControl9.Size = new System.Drawing.Size(75, 23);
            this.schedulerControl9.Slot = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.schedulerControl9.TabIndex = 8;
            this.schedulerControl9.Tag = "SESS_CMD_ACTIVATE_SESSION";
            this.schedulerControl9.Text = "SESS_CMD_ACTIVATE_SESSION";
            this.schedulerControl9.ZoomInvariant = ZaldeDex.Common.ISchedulerControlDirection.None;
            // 
            // schedulerControl10
            // 
            this.schedulerControl10.ActionName = null;
            this.schedulerControl10.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(9)))), ((int)(((byte)(157)))), ((int)(((byte)(220)))));
            this.schedulerControl10.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(9)))), ((int)(((byte)(157)))), ((int)(((byte)(220)))));
            this.schedulerControl10.CornerRadius = 4;
            this.schedulerControl10.DarkBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(9)))), ((int)(((byte)(157)))), ((int)(((byte)(220)))));
            this.schedulerControl10.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.schedulerControl10.ForcedLocation = new System.Drawing.Point(651, 3);
            this.schedulerControl10.ForcedSize = new System.Drawing.Size(75, 23);
            this.schedulerControl10.ForeColor = System.Drawing.Color.White;
            this.schedulerControl10.Highlite = false;
            this.schedulerControl10.HighliteColor = System.Drawing.Color.Red;
            this.schedulerControl10.HighliteType = ZaldeDex.Common.SchedulerControlGradientEnum.None;
            this.schedulerControl10.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.schedulerControl10.Location = new System.Drawing.Point(651, 3);
            this.schedulerControl10.Name = "schedulerControl10";
            this.schedulerControl10.Padding = new System.Windows.Forms.Padding(5);
            this.schedulerControl10.RoundCorners = ZaldeDex.Common.Corners.All;
            this.schedulerControl10.Schedule = ZaldeDex.Common.ScheduleRepeatEnum.NONE;
            this.schedulerControl10.Scheduler = null;
            this.schedulerControl10.SchedulerSectionId = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
            this.schedulerControl10.Size = new System.Drawing.Size(75, 23);
            this.schedulerControl10.Slot = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.schedulerControl10.TabIndex = 9;
            this.schedulerControl10.Tag = "SESS_CMD_DEACTIVATE_SESSION";
            this.schedulerControl10.Text = "SESS_CMD_DEACTIVATE_SESSION";
            this.schedulerControl10.ZoomInvariant = ZaldeDex.Common.ISchedulerControlDirection.None;
            // 
            // schedulerControl8
            // 
            this.schedulerControl8.ActionName = null;
            this.schedulerControl8.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(9)))), ((int)(((byte)(157)))), ((int)(((byte)(220)))));
            this.schedulerControl8.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(9)))), ((int)(((byte)(157)))), ((int)(((byte)(220)))));
            this.schedulerControl8.CornerRadius = 4;
            this.schedulerControl8.DarkBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(9)))), ((int)(((byte)(157)))), ((int)(((byte)(220)))));
            this.schedulerControl8.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.schedulerControl8.ForcedLocation = new System.Drawing.Point(732, 3);
            this.schedulerControl8.ForcedSize = new System.Drawing.Size(75, 23);
            this.schedulerControl8.ForeColor = System.Drawing.Color.White;
            this.schedulerControl8.Highlite = false;
            this.schedulerControl8.HighliteColor = System.Drawing.Color.Red;
            this.schedulerControl8.HighliteType = ZaldeDex.Common.SchedulerControlGradientEnum.None;
            this.schedulerControl8.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.schedulerControl8.Location = new System.Drawing.Point(732, 3);
            this.schedulerControl8.Name = "schedulerControl8";
            this.schedulerControl8.Padding = new System.Windows.Forms.Padding(5);
            this.schedulerControl8.RoundCorners = ZaldeDex.Common.Corners.All;
            this.schedulerControl8.Schedule = ZaldeDex.Common.ScheduleRepeatEnum.NONE;
            this.schedulerControl8.Scheduler = null;
            this.schedulerControl8.SchedulerSectionId = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
            this.schedulerControl8.Size = new System.Drawing.Size(75, 23);
            this.schedulerControl8.Slot = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.schedulerControl8.TabIndex = 7;
            this.schedulerControl8.Tag = "SESS_CMD_SET_POS";
            this.schedulerControl8.Text = "SESS_CMD_SET_POS";
            this.schedulerControl8.Visible = false;
            this.schedulerControl8.ZoomInvariant = ZaldeDex.Common.ISchedulerControlDirection.None;
            // 
            // schedulerControl11
            // 
            this.schedulerControl11.ActionName = null;
            this.schedulerControl11.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(9)))), ((int)(((byte)(157)))), ((int)(((byte)(220)))));
            this.schedulerControl11.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(9)))), ((int)(((byte)(157)))), ((int)(((byte)(220)))));
            this.schedulerControl11.CornerRadius = 4;
            this.schedulerControl11.DarkBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(9)))), ((int)(((byte)(157)))), ((int)(((byte)(220)))));
            this.schedulerControl11.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.schedulerControl11.ForcedLocation = new System.Drawing.Point(813, 3);
            this.schedulerControl11.ForcedSize = new System.Drawing.Size(75, 23);
            this.schedulerControl11.ForeColor = System.Drawing.Color.White;
            this.schedulerControl11.Highlite = false;
            this.schedulerControl11.HighliteColor = System.Drawing.Color.Red;
            this.schedulerControl11.HighliteType = ZaldeDex.Common.SchedulerControlGradientEnum.None;
            this.schedulerControl11.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.schedulerControl11.Location = new System.Drawing.Point(813, 3);
            this.schedulerControl11.Name = "schedulerControl11";
            this.schedulerControl11.Padding = new System.Windows.Forms.Padding(5);
            this.schedulerControl11.RoundCorners = ZaldeDex.Common.Corners.All;
            this.schedulerControl11.Schedule = ZaldeDex.Common.ScheduleRepeatEnum.NONE;
            this.schedulerControl11.Scheduler = null;
            this.schedulerControl11.SchedulerSectionId = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
            this.schedulerControl11.Size = new System.Drawing.Size(75, 23);
            this.schedulerControl11.Slot = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.schedulerControl11.TabIndex = 10;
            this.schedulerControl11.Tag = "SESS_CMD_ENABLE_SOURCE";
            this.schedulerControl11.Text = "SESS_CMD_ENABLE_SOURCE";
            this.schedulerControl11.ZoomInvariant = ZaldeDex.Common.ISchedulerControlDirection.None;
            // 
            // schedulerControl12
            // 
            this.schedulerControl12.ActionName = null;
            this.schedulerControl12.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(9)))), ((int)(((byte)(157)))), ((int)(((byte)(220)))));
            this.schedulerControl12.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(9)))), ((int)(((byte)(157)))), ((int)(((byte)(220)))));
            this.schedulerControl12.CornerRadius = 4;
            this.schedulerControl12.DarkBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(9)))), ((int)(((byte)(157)))), ((int)(((byte)(220)))));
            this.schedulerControl12.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.schedulerControl12.ForcedLocation = new System.Drawing.Point(894, 3);
            this.schedulerControl12.ForcedSize = new System.Drawing.Size(75, 23);
            this.schedulerControl12.ForeColor = System.Drawing.Color.White;
            this.schedulerControl12.Highlite = false;
            this.schedulerControl12.HighliteColor = System.Drawing.Color.Red;
            this.schedulerControl12.HighliteType = ZaldeDex.Common.SchedulerControlGradientEnum.None;
            this.schedulerControl12.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.schedulerControl12.Location = new System.Drawing.Point(894, 3);
            this.schedulerControl12.Name = "schedulerControl12";
            this.schedulerControl12.Padding = new System.Windows.Forms.Padding(5);
            this.schedulerControl12.RoundCorners = ZaldeDex.Common.Corners.All;
            this.schedulerControl12.Schedule = ZaldeDex.Common.ScheduleRepeatEnum.NONE;
            this.schedulerControl12.Scheduler = null;
            this.schedulerControl12.SchedulerSectionId = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
            this.schedulerControl12.Size = new System.Drawing.Size(75, 23);
            this.schedulerControl12.Slot = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.schedulerControl12.TabIndex = 11;
            this.schedulerControl12.Tag = "SESS_CMD_DISABLE_SOURCE";
            this.schedulerControl12.Text = "SESS_CMD_DISABLE_SOURCE";
            this.schedulerControl12.ZoomInvariant = ZaldeDex.Common.ISchedulerControlDirection.None;
            // 
            // SchedulerToolbox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.flowLayoutPanel1);
            this.Name = "SchedulerToolbox";
            this.Size = new System.Drawing.Size(1380, 72);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
