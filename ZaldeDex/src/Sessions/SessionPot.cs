/*
 * A Windows Forms tile for one source in a session. It shows the source name, volume and balance
 * sliders, a level bar and a mute toggle. Callers set Cfg and then call Init. Each write of
 * ExpandState recomputes the tile width from m_expandMask and the size fields, then calls
 * OnExpandStateChange for subclasses. Selection, reordering inside a FlowLayoutPanel and removal
 * all go through this control, and Remove also deletes the session row through DbXmlExecutor. The
 * static handlers take a SessionPot and key arguments and act on key-up or key-down through
 * SessionKeyArgs.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using Wrapper;
using System.Drawing;
using CommonUtils;
using ZaldeDex.Common;


namespace ZaldeDex.Sessions
{
    public class SessionPot:UserControl
    {
        /// <summary>
        /// Holds the identifiers that Remove sends to DeleteSourceFromSession and the sourceName
        /// that Init shows. It is null until Cfg is set.
        /// </summary>
        protected SessionPotConfig m_cfg;

        protected int m_sessionSrcPar;
        protected int m_sessionSrcInfoPar;
        protected int m_sessionSrcVolPar;
        protected int m_sourceSrcPar              = -1;
        protected string m_sourceTable            = "";
        protected string m_sourceFilter           = "";

        public delegate void SessionPotSelectionChanged(SessionPot sessionPot, bool newValue);
        public event SessionPotSelectionChanged SelectionChanged;

        public SessionProp SessionProp { get; set; }

        public SessionPotConfig Cfg
        {
            get { return m_cfg; }
            set { m_cfg = value; }
        }

        [Flags]
        /// <summary>
        /// StandBy / StandByExpanded are the states a saved session layout restores: the pot
        /// standard or extended.
        /// </summary>
        public enum ExpandType { None = 0, Standard = 1, WindowShade = 2, Extended = 4, StandBy = Standard, StandByExpanded = Extended }

        /// <summary>
        /// Written only by OnInit, which sets it to Standard.
        /// </summary>
        private ExpandType m_expandStateOld;
        /// <summary>
        /// Backing value for ExpandState. It keeps the full value written, including bits that the
        /// mask drops.
        /// </summary>
        private ExpandType m_expandState;
        /// <summary>
        /// Only these bits of ExpandState affect layout. The default leaves Extended out, so the
        /// Extended case and the expand button stay off unless a subclass adds the bit.
        /// </summary>
        protected ExpandType m_expandMask = ExpandType.Standard | ExpandType.WindowShade;

        protected DbAssignUniversalProgressBar m_progressBar;

        /// <summary>
        /// Widths per state: m_shadeSize when no case matches, m_panel1Size for Standard or
        /// WindowShade, and m_extendedSize for Extended. m_panel2Size is added to panelOne's width
        /// only in Extended.
        /// </summary>
        protected int m_shadeSize = SessionsHelper.ShadeSize;
        protected int m_panel1Size = SessionsHelper.StandardSize;
        protected int m_panel2Size = SessionsHelper.StandardSize;
        protected int m_extendedSize = SessionsHelper.ExtendedSize;

        #region Constructors and Destructors

        public SessionPot()
        {
            InitializeComponent();
            // This goes through the hiding Height property below, whose setter is private.
            Height = SessionsHelper.PotHeight;
        }

        ~SessionPot()
        {
            // The finalizer thread must not touch UI state or raise SelectionChanged.
        }

        /// <summary>
        /// m_cfg must be set before this, since its sourceName is read. OnInit sets Standard first,
        /// then RefreshExpandMode replaces it from the expand button's state.
        /// </summary>
        public virtual void Init()
        {
            OnInit();
            // Set after OnInit, so it affects only later changes of ExpandState.
            m_shadeSize = 150;

            label1.Text = m_cfg.sourceName;
            RefreshExpandMode();
        }

        #endregion Constructors and Destructors

        #region Properties

        /// <summary>
        /// Backing field of Selected; it also decides which background image skinnedBackground1
        /// shows.
        /// </summary>
        protected bool m_selected;

        /// <summary>
        /// SelectionChanged fires only on a real change, after focusing and before m_selected is
        /// updated. Handlers must use newValue, because Selected still returns the old value. The
        /// background is redrawn on every set.
        /// </summary>
        public bool Selected
        {
            get { return m_selected; }
            set
            {
                if (this.m_selected != value)
                {
                    if (value) this.Focus();
                    if (SelectionChanged != null) SelectionChanged(this, value);
                }
                m_selected = value;
                skinnedBackground1.SourceImage = m_selected ? global::ZaldeDex.Properties.Resources.session_pot_focused_bg : global::ZaldeDex.Properties.Resources.session_pot_bg;
            }
        }

        #endregion Properties

        #region Events
        #region External Events
        #endregion External Events

        #region Internal Events
        #endregion Internal Events

        #region Event Handlers

        /// <summary>
        /// An override that skips the base leaves m_expandState at its default None until Init's
        /// RefreshExpandMode sets it.
        /// </summary>
        protected virtual void OnInit()
        {
            m_expandStateOld = ExpandType.Standard;
            ExpandState = m_expandStateOld;
        }

        /// <summary>
        /// An empty hook, called at the end of every ExpandState set, including the set from OnInit
        /// during Init. oldState is the value before that set.
        /// </summary>
        protected virtual void OnExpandStateChange(ExpandType oldState)
        {
        }

        #endregion Event Handlers
        #endregion Events

        #region Tasks

        /// <summary>
        /// Only the bits allowed by m_expandMask count. With the default mask, Extended, or any
        /// combined value, matches no case, so the width falls back to m_shadeSize.
        /// </summary>
        public ExpandType ExpandState
        {
            get { return m_expandState; }
            set
            {
                ExpandType ov = m_expandState;
                m_expandState = value;

                bool extendedButton = (m_expandMask & SessionPot.ExpandType.Extended) == SessionPot.ExpandType.Extended;
                int shadeSize = m_shadeSize;
                int panelMargin = 0;
                // Reset before the switch so that leaving Extended shrinks panelOne back to one
                // panel.
                panelOne.Width = m_panel1Size;

                switch (m_expandState & m_expandMask)
                {
                    case ExpandType.Standard:
                    case ExpandType.WindowShade:
                        // With the default mask, Standard gives Width = m_panel1Size. Extended
                        // masks to None and gives Width = m_shadeSize, which is 150 after Init.
                        shadeSize = m_panel1Size + panelMargin;
                        break;

                    case ExpandType.Extended:
                        shadeSize = m_extendedSize + panelMargin;
                        panelOne.Width = m_panel1Size + m_panel2Size;
                        break;
                }

                // The expand button is shown only when the mask allows Extended.
                expandBtn.Visible = extendedButton;
                this.Width = shadeSize;

                // Subclasses get the previous state, after the new width is already applied.
                OnExpandStateChange(ov);
            }
        }

        /// <summary>
        /// Moves this tile one slot within a FlowLayoutPanel parent. A move that would land on the
        /// last slot is skipped. Focus is taken even when nothing moved.
        /// </summary>
        private void LeftRightDown(bool left)
        {
            FlowLayoutPanel panel = this.Parent as FlowLayoutPanel;
            if (panel != null)
            {
                // Target slot is one lower for left and one higher for right.
                int index = panel.Controls.IndexOf(this) + (left ? -1 : 1);
                if (index == panel.Controls.Count - 1) return;
                panel.Controls.SetChildIndex(this, index);
            }
            this.Focus();
        }

        private void button1_Click(object sender, EventArgs e)
        {
            // Only Extended goes back to Standard; any other state, including WindowShade or None,
            // becomes Extended.
            if (ExpandState == ExpandType.Extended)
                ExpandState = ExpandType.Standard;
            else ExpandState = ExpandType.Extended;
        }

        private void button3_Click(object sender, EventArgs e)
        {
            LeftRightDown(true);
        }

        private void button4_Click(object sender, EventArgs e)
        {
            LeftRightDown(false);
        }

        /// <summary>
        /// The setter is private so only this class sizes the height; the hiding works only through
        /// a SessionPot reference.
        /// </summary>
        public new int Height
        {
            get { return base.Height; }
            private set { base.Height = value; }
        }

        private void button1_Click_1(object sender, EventArgs e)
        {
            // Balance 0 is the centre of its range, whose minimum is -100.
            volume.Value = 10000;
            balance.Value = 0;
        }

        private void remove_Click(object sender, EventArgs e)
        {
            Remove();
        }

        /// <summary>
        /// The tile must still have a parent here. It is deselected first, so SelectionChanged
        /// fires while it is still in its panel. It is then removed from the UI and the session row
        /// is deleted, with the save state checked in the callback.
        /// </summary>
        public void Remove()
        {
            Selected = false;
            this.Parent.Controls.Remove(this);

            // The parameter order is sessionId, id, typeName, then false. The tile has already
            // left its parent when this runs, and nothing here puts it back.
            DbXmlExecutor.Execute("DeleteSourceFromSession",
                delegate(DbXmlTask task)
                {
                    DbMain.CheckSaved(false, false, null);
                }, new object[] { m_cfg.sessionId, m_cfg.id, m_cfg.typeName, false });
        }

        /// <summary>
        /// Acts on key-up, so one press removes the tile once.
        /// </summary>
        public static void RemovePot(SessionPot target, UIActionDelegateArgs arg)
        {
            if ((arg as SessionKeyArgs).keyUp) target.Remove();
        }

        /// <summary>
        /// Acts on key-up, so one press toggles once.
        /// </summary>
        public static void MutePot(SessionPot target, UIActionDelegateArgs arg)
        {
            if ((arg as SessionKeyArgs).keyUp) target.mute.Checked = !target.mute.Checked;
        }
        /// <summary>
        /// Volume steps are 2 and 10 percent of the slider range. For a range of 4096 that is 81
        /// and 409 per key-down.
        /// </summary>
        public static void VolumeUpSmall(SessionPot target, UIActionDelegateArgs arg)
        {
            SliderChangeValue(target.volume, 2, (arg as SessionKeyArgs));
        }
        public static void VolumeDownSmall(SessionPot target, UIActionDelegateArgs arg)
        {
            SliderChangeValue(target.volume, -2, (arg as SessionKeyArgs));
        }
        public static void VolumeUpBig(SessionPot target, UIActionDelegateArgs arg)
        {
            SliderChangeValue(target.volume, 10, (arg as SessionKeyArgs));
        }
        public static void VolumeDownBig(SessionPot target, UIActionDelegateArgs arg)
        {
            SliderChangeValue(target.volume, -10, (arg as SessionKeyArgs));
        }
        /// <summary>
        /// The balance steps use the same percentages; for a range of 200 that is 4 per small step
        /// and 20 per big step.
        /// </summary>
        public static void BalanceUpSmall(SessionPot target, UIActionDelegateArgs arg)
        {
            SliderChangeValue(target.balance, 2, (arg as SessionKeyArgs));
        }
        public static void BalanceDownSmall(SessionPot target, UIActionDelegateArgs arg)
        {
            SliderChangeValue(target.balance, -2, (arg as SessionKeyArgs));
        }
        public static void BalanceUpBig(SessionPot target, UIActionDelegateArgs arg)
        {
            SliderChangeValue(target.balance, 10, (arg as SessionKeyArgs));
        }
        public static void BalanceDownBig(SessionPot target, UIActionDelegateArgs arg)
        {
            SliderChangeValue(target.balance, -10, (arg as SessionKeyArgs));
        }

        private const int smallSliderPercentChange = 2;
        private const int bigSliderPercentChange = 10;

        /// <summary>
        /// Acts on key-down only; key-up is ignored, unlike remove and mute, which act on key-up.
        /// The step is a percent of the full range, truncated toward zero: for a range of 4096, 2
        /// gives 81 and -2 gives -81.
        /// </summary>
        private static void SliderChangeValue(SkinnedSlider slider, int percentOffset, SessionKeyArgs args)
        {
            if (!args.keyUp)
            {
                // The step depends only on Max minus Min, never on the current value.
                int range = slider.MaximumValue - slider.MinimumValue;
                int change = (int)((((float)percentOffset) / 100.0f) * range);
                // Each step is truncated first, so ten big steps on a range of 4096 move 4090, not
                // 4096.
                slider.Value += change;
            }
        }

        /// <summary>
        /// A double click in the central half of the range jumps to the midpoint, otherwise to the
        /// nearer end. For 0..4096 the midpoint is 2048, values 1024..3072 go to 2048, 500 goes to
        /// 0 and 3500 goes to 4096. For -100..100 values -50..50 go to 0.
        /// </summary>
        private void slider_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // Shared by volume and balance; sender tells which slider was double-clicked.
            SkinnedSlider ss = sender as SkinnedSlider;

            // This is half the span, not the midpoint itself; the midpoint is middle +
            // MinimumValue.
            int middle = (ss.MaximumValue - ss.MinimumValue) / 2;
            // The lower bound is Min + span/4 and the upper bound is Max - span/4, both inclusive.
            if ((middle / 2
                + ss.MinimumValue <= ss.Value)
                && ss.MaximumValue
                - middle / 2 
                >= ss.Value)
                ss.Value = middle + ss.MinimumValue;
            else
                ss.Value = ss.Value >= ss.MinimumValue + middle ? ss.MaximumValue : ss.MinimumValue;
        }

        /// <summary>
        /// Checked means Standard and unchecked means Extended.
        /// </summary>
        private void RefreshExpandMode()
        {
            if (expandBtn.Checked) 
                ExpandState = ExpandType.Standard;
            else 
                ExpandState = ExpandType.Extended;
        }

        /// <summary>
        /// This fires on every toggle, so after Init the button's checked state alone decides
        /// between Standard and Extended.
        /// </summary>
        private void expandBtn_CheckedChanged(object sender, EventArgs e)
        {
            RefreshExpandMode();
        }

        #endregion Tasks
        
        #region Windows controls manager
        /// <summary>
        /// Disposes the designer container, which owns toolTip1, before the base class disposes the
        /// child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        
        #region Windows Form Designer generated code
        /// <summary>
        /// level.Max matches volume.MaximumValue at 4096, and balance starts at -100. The expand,
        /// remove and slider double-click events are wired here to the handlers above.
        /// skinnedBackground1 paints this control with the image that Selected swaps.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SessionPot));
            this.panel1 = new System.Windows.Forms.Panel();
            this.panelOne = new System.Windows.Forms.Panel();
            this.statusLabel = new System.Windows.Forms.Label();
            this.panelBottom = new System.Windows.Forms.FlowLayoutPanel();
            this.mute = new CommonUtils.ThreeStateButton();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.balance = new CommonUtils.SkinnedSlider();
            this.volume = new CommonUtils.SkinnedSlider();
            this.level = new CommonUtils.UniversalProgressBar();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.label1 = new System.Windows.Forms.Label();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.expandBtn = new CommonUtils.ThreeStateButton();
            this.removeBtn = new System.Windows.Forms.Button();
            this.skinnedBackground1 = new CommonUtils.SkinnedBackground();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.panel1.SuspendLayout();
            this.panelOne.SuspendLayout();
            this.panelBottom.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Transparent;
            this.panel1.Controls.Add(this.panelOne);
            this.panel1.Cursor = System.Windows.Forms.Cursors.Default;
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 118);
            this.panel1.Margin = new System.Windows.Forms.Padding(0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(224, 244);
            this.panel1.TabIndex = 0;
            // 
            // panelOne
            // 
            this.panelOne.Controls.Add(this.statusLabel);
            this.panelOne.Controls.Add(this.panelBottom);
            this.panelOne.Controls.Add(this.label2);
            this.panelOne.Controls.Add(this.label3);
            this.panelOne.Controls.Add(this.balance);
            this.panelOne.Controls.Add(this.volume);
            this.panelOne.Controls.Add(this.level);
            this.panelOne.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelOne.Location = new System.Drawing.Point(0, 0);
            this.panelOne.Margin = new System.Windows.Forms.Padding(0);
            this.panelOne.Name = "panelOne";
            this.panelOne.Size = new System.Drawing.Size(224, 244);
            this.panelOne.TabIndex = 3;
            // 
            // statusLabel
            // 
            this.statusLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.statusLabel.BackColor = System.Drawing.Color.Transparent;
            this.statusLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.statusLabel.ForeColor = System.Drawing.Color.Gray;
            this.statusLabel.Location = new System.Drawing.Point(3, 184);
            this.statusLabel.Name = "statusLabel";
            this.statusLabel.Size = new System.Drawing.Size(218, 16);
            this.statusLabel.TabIndex = 13;
            this.statusLabel.Text = "huiii";
            this.statusLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.statusLabel.Visible = false;
            // 
            // panelBottom
            // 
            this.panelBottom.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelBottom.Controls.Add(this.mute);
            this.panelBottom.Location = new System.Drawing.Point(3, 203);
            this.panelBottom.Name = "panelBottom";
            this.panelBottom.Size = new System.Drawing.Size(218, 38);
            this.panelBottom.TabIndex = 11;
            // 
            // mute
            // 
            this.mute.Appearance = System.Windows.Forms.Appearance.Button;
            this.mute.BackgroundImage = global::ZaldeDex.Properties.Resources.unmute;
            this.mute.CheckedImage = global::ZaldeDex.Properties.Resources.mute;
            this.mute.CheckedSmallImage = null;
            this.mute.FlatAppearance.BorderSize = 0;
            this.mute.FlatAppearance.CheckedBackColor = System.Drawing.Color.Transparent;
            this.mute.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.mute.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.mute.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.mute.HoverImage = global::ZaldeDex.Properties.Resources.unmute_dark;
            this.mute.HoverImageChecked = global::ZaldeDex.Properties.Resources.mute_dark;
            this.mute.IndeterminateImage = null;
            this.mute.Location = new System.Drawing.Point(3, 3);
            this.mute.Name = "mute";
            this.mute.Size = new System.Drawing.Size(32, 32);
            this.mute.TabIndex = 10;
            this.mute.UncheckedImage = global::ZaldeDex.Properties.Resources.unmute;
            this.mute.UncheckedSmallImage = null;
            this.mute.UseHoverImage = true;
            this.mute.UseVisualStyleBackColor = true;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(16, 138);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(23, 13);
            this.label2.TabIndex = 8;
            this.label2.Text = "min";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(16, 12);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(26, 13);
            this.label3.TabIndex = 9;
            this.label3.Text = "max";
            // 
            // balance
            // 
            this.balance.BackColor = System.Drawing.Color.FromArgb(241, 245, 247);
            this.balance.BackgroundImage = global::ZaldeDex.Properties.Resources.pot_balance_slider_bg_horizontal;
            this.balance.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.balance.IgnoreChangeEvent = CommonUtils.SkinnedSlider.IgnoreChangeEventEnum.Nothing;
            this.balance.KnotImage = global::ZaldeDex.Properties.Resources.pot_slider_knot_small_horizontal;
            this.balance.KnotOffset = 6;
            this.balance.Location = new System.Drawing.Point(19, 157);
            this.balance.MinimumValue = -100;
            this.balance.Name = "balance";
            this.balance.PerpendicularKnotOffset = 1;
            this.balance.Size = new System.Drawing.Size(72, 24);
            this.balance.TabIndex = 6;
            this.balance.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.slider_MouseDoubleClick);
            // 
            // volume
            // 
            this.volume.BackColor = System.Drawing.Color.FromArgb(241, 245, 247);
            this.volume.BackgroundImage = global::ZaldeDex.Properties.Resources.pot_slider_bg;
            this.volume.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.volume.IgnoreChangeEvent = CommonUtils.SkinnedSlider.IgnoreChangeEventEnum.Nothing;
            this.volume.KnotImage = global::ZaldeDex.Properties.Resources.pot_slider_knot;
            this.volume.KnotOffset = 10;
            this.volume.Location = new System.Drawing.Point(59, 12);
            this.volume.MaximumValue = 4096;
            this.volume.Name = "volume";
            this.volume.PerpendicularKnotOffset = 5;
            this.volume.Size = new System.Drawing.Size(32, 139);
            this.volume.TabIndex = 5;
            this.volume.Vertical = true;
            this.volume.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.slider_MouseDoubleClick);
            // 
            // level
            // 
            this.level.BackColor = System.Drawing.SystemColors.Highlight;
            this.level.BackgroundImage = global::ZaldeDex.Properties.Resources.progress_vertical;
            this.level.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.level.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.level.Color = System.Drawing.Color.White;
            this.level.Location = new System.Drawing.Point(42, 12);
            this.level.Margin = new System.Windows.Forms.Padding(8, 3, 0, 0);
            this.level.Max = 4096;
            this.level.Name = "level";
            this.level.Size = new System.Drawing.Size(10, 139);
            this.level.TabIndex = 1;
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox1.Enabled = false;
            this.pictureBox1.Location = new System.Drawing.Point(3, 3);
            this.pictureBox1.Margin = new System.Windows.Forms.Padding(0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(16, 16);
            this.pictureBox1.TabIndex = 6;
            this.pictureBox1.TabStop = false;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Enabled = false;
            this.label1.Location = new System.Drawing.Point(22, 4);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(35, 13);
            this.label1.TabIndex = 7;
            this.label1.Text = "label1";
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel1.BackColor = System.Drawing.Color.Transparent;
            this.flowLayoutPanel1.Controls.Add(this.expandBtn);
            this.flowLayoutPanel1.Controls.Add(this.removeBtn);
            this.flowLayoutPanel1.Location = new System.Drawing.Point(181, 3);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(40, 16);
            this.flowLayoutPanel1.TabIndex = 9;
            // 
            // expandBtn
            // 
            this.expandBtn.Appearance = System.Windows.Forms.Appearance.Button;
            this.expandBtn.BackgroundImage = global::ZaldeDex.Properties.Resources.DoubleArrowLeft;
            this.expandBtn.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.expandBtn.CheckedImage = global::ZaldeDex.Properties.Resources.DoubleArrowRight;
            this.expandBtn.CheckedSmallImage = null;
            this.expandBtn.FlatAppearance.BorderSize = 0;
            this.expandBtn.FlatAppearance.CheckedBackColor = System.Drawing.Color.Transparent;
            this.expandBtn.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.expandBtn.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.expandBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.expandBtn.HoverImage = null;
            this.expandBtn.HoverImageChecked = null;
            this.expandBtn.IndeterminateImage = null;
            this.expandBtn.Location = new System.Drawing.Point(2, 0);
            this.expandBtn.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.expandBtn.Name = "expandBtn";
            this.expandBtn.Size = new System.Drawing.Size(16, 16);
            this.expandBtn.TabIndex = 8;
            this.expandBtn.UncheckedImage = global::ZaldeDex.Properties.Resources.DoubleArrowLeft;
            this.expandBtn.UncheckedSmallImage = null;
            this.expandBtn.UseHoverImage = false;
            this.expandBtn.UseVisualStyleBackColor = true;
            this.expandBtn.CheckedChanged += new System.EventHandler(this.expandBtn_CheckedChanged);
            // 
            // removeBtn
            // 
            this.removeBtn.BackColor = System.Drawing.Color.White;
            this.removeBtn.BackgroundImage = global::ZaldeDex.Properties.Resources.SessionDelete;
            this.removeBtn.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.removeBtn.FlatAppearance.BorderColor = System.Drawing.Color.LightSteelBlue;
            this.removeBtn.FlatAppearance.BorderSize = 0;
            this.removeBtn.FlatAppearance.CheckedBackColor = System.Drawing.Color.Transparent;
            this.removeBtn.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.removeBtn.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.removeBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.removeBtn.Font = new System.Drawing.Font("Lucida Console", 6.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.removeBtn.Location = new System.Drawing.Point(22, 0);
            this.removeBtn.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.removeBtn.Name = "removeBtn";
            this.removeBtn.Size = new System.Drawing.Size(16, 16);
            this.removeBtn.TabIndex = 9;
            this.removeBtn.UseVisualStyleBackColor = false;
            this.removeBtn.Click += new System.EventHandler(this.remove_Click);
            // 
            // skinnedBackground1
            // 
            this.skinnedBackground1.Bottom = 46;
            this.skinnedBackground1.DoomedControl = this;
            this.skinnedBackground1.FillLayout = CommonUtils.SkinnedBackground.FillType.Stripes;
            this.skinnedBackground1.Left = 4;
            this.skinnedBackground1.Right = 4;
            this.skinnedBackground1.SourceImage = global::ZaldeDex.Properties.Resources.session_pot_bg;
            this.skinnedBackground1.Stripes = new System.Drawing.Rectangle(4, 28, 4, 46);
            this.skinnedBackground1.Top = 28;
            // 
            // SessionPot
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(248)))), ((int)(((byte)(250)))), ((int)(((byte)(251)))));
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.Controls.Add(this.flowLayoutPanel1);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.label1);
            this.Cursor = System.Windows.Forms.Cursors.Default;
            this.DoubleBuffered = true;
            this.ForeColor = System.Drawing.SystemColors.ControlText;
            this.Name = "SessionPot";
            this.Size = new System.Drawing.Size(224, 362);
            this.panel1.ResumeLayout(false);
            this.panelOne.ResumeLayout(false);
            this.panelOne.PerformLayout();
            this.panelBottom.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion Windows Form Designer generated code

        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.Panel panel1;
        protected System.Windows.Forms.PictureBox pictureBox1;
        protected System.Windows.Forms.Panel panelOne;
        protected System.Windows.Forms.Label label1;
        /// <summary>
        /// Public so that code outside the class can read and drive these controls directly.
        /// </summary>
        public CommonUtils.UniversalProgressBar level;
        public CommonUtils.SkinnedSlider volume;
        public CommonUtils.SkinnedSlider balance;
        public System.Windows.Forms.Label label3;
        public System.Windows.Forms.Label label2;
        public CommonUtils.ThreeStateButton mute;
        protected System.Windows.Forms.FlowLayoutPanel panelBottom;
        protected CommonUtils.SkinnedBackground skinnedBackground1;
        protected System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        protected CommonUtils.ThreeStateButton expandBtn;
        protected System.Windows.Forms.Button removeBtn;
        public System.Windows.Forms.Label statusLabel;
        public System.Windows.Forms.ToolTip toolTip1;

        #endregion Windows controls manager
    }
    
    /// <summary>
    /// A data carrier for one session source. SessionPot reads sessionId, id, typeName and
    /// sourceName from it.
    /// </summary>
    public class SessionPotConfig
    {
        public DbAssignSession.SessionSource source;
        public decimal sessionId;
        public decimal id;
        public decimal sessionSourceId;
        public string typeName;
        public string sourceName;
        public System.Data.DataRow dataRow;
        public DbBasicView basicView;

        /// <summary>
        /// Stores each argument as given; source is the only one tested for null.
        /// </summary>
        public SessionPotConfig(decimal sessionId, decimal id, decimal sessionSourceId, string typeName, DbAssignSession.SessionSource source, System.Data.DataRow dataRow, DbBasicView basicView)
        {
            this.id = id;
            this.sessionId = sessionId;
            this.sessionSourceId = sessionSourceId;
            this.typeName = typeName;
            this.dataRow = dataRow;
            this.basicView = basicView;
            this.source = source;

            // sourceName stays null when there is no source, which leaves the tile's caption
            // empty.
            if (this.source != null) sourceName = source.Name;
        }
    }
}
