/*
 * Shows a playlist as a list view of cloned files from the session's playlist source, marks one
 * file as current by tinting its row and showing its name, and raises SelectedFileChanged when
 * that current file changes. Double-clicking a row sets SelectedFileId, which goes through
 * OnSelectedFileChanged. SelectFileById moves only the list view's ordinary selection, which is
 * tracked apart from the current file. Init sets the source table and filter before base.Init,
 * then fills the list and switches to the extended view.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZaldeDex.Properties;
using CommonUtils;
using ZaldeDex.Sources.FileList;

namespace ZaldeDex.Sessions.Pots
{
    public class MP3PlayListPot : SessionPot
    {
		/// <summary>
		/// Shared by all instances; each constructor overwrites it with the list view's background
		/// colour, so Red applies only before any instance exists.
		/// </summary>
		private static Color origBgColor = Color.Red;
		private static Color playBgColor = Color.FromArgb(0xff, 0xff, 0xc9, 0x78);

		public class MP3PlayListPotEventArgs : EventArgs
		{
			public IListFile file;
			public MP3PlayListPotEventArgs(IListFile file) { this.file = file; }
		}

		public event EventHandler<MP3PlayListPotEventArgs> SelectedFileChanged;

		private IListFile m_selectedFile;
		/// <summary>
		/// Null files and files that are not ListViewItems are ignored.
		/// </summary>
		private static void Hilite(IListFile file, bool hilite)
		{
			if (file != null)
			{
				ListViewItem li = file as ListViewItem;
				if (li != null)
				{
					if (hilite)
					{
						li.BackColor = playBgColor;
						li.EnsureVisible();
					}
					else
					{
						li.BackColor = origBgColor;
					}
				}
			}
		}

		private void OnSelectedFileChanged(decimal fileId)
		{
			// A repeated choice returns early with no event, including -1 when nothing is current.
			if (((m_selectedFile == null) && (fileId == -1)) || ((m_selectedFile != null) && (m_selectedFile.FileId == fileId)))
				return ;
			EventHandler<MP3PlayListPotEventArgs> ev = SelectedFileChanged;
			Hilite(m_selectedFile, false);
			// When no item has fileId, for example -1, the current file stays null, the event
			// carries null and label4 keeps its old text.
			m_selectedFile = null;
			foreach (IListFile f in this.fileSelector.Items)
			{
				if (f.FileId == fileId)
				{
					m_selectedFile = f;
					Hilite(m_selectedFile, true);
					this.label4.Text = f.GetRawName();
					break;
				}
			}
			if (ev != null)
				ev(this, new MP3PlayListPotEventArgs(m_selectedFile));
		}

		public override void Init()
		{
			m_expandMask |= ExpandType.Extended;
			m_sourceTable = "ELLELIX_SEST_PLAY_LISTS";
			m_sourceFilter = "PlayListId=";
			base.Init();
			RefillPlaylist();
			this.ExpandState = ExpandType.Extended;
		}

		/// <summary>
		/// Reads the list view's selection, not m_selectedFile, and returns -1 when nothing is
		/// selected.
		/// </summary>
		public decimal GetSelectedFileId()
		{
			IListFile value = null;
			if (fileSelector.SelectedItems.Count > 0)
				value = fileSelector.SelectedItems[0] as IListFile;
			return (value == null) ? -1 : value.FileId;
		}

		public decimal SelectedFileId
		{
			get
			{
				return (m_selectedFile == null) ? -1 : m_selectedFile.FileId;
			}
			set
			{
				OnSelectedFileChanged(value);
			}
		}

		/// <summary>
		/// Selects the first item with a matching id; with no match it clears the single selection
		/// (MultiSelect is off) and returns false.
		/// </summary>
		public bool SelectFileById(decimal fileId)
		{
			foreach (IListFile f in this.fileSelector.Items)
			{
				if (f.FileId == fileId)
				{
					if (f is ListViewItem)
						((ListViewItem)f).Selected = true;
					return true;
				}
			}
			if (this.fileSelector.SelectedItems.Count > 0)
				this.fileSelector.SelectedItems[0].Selected = false;
			return false;
		}

		public DbControlMapperMp3PlayListInfo.PlayState State
		{
			get;
			set;
		}
		protected override void OnExpandStateChange(ExpandType oldState)
		{
			// The list and the slider are shown only in the Extended state.
			bool visible = ExpandState == ExpandType.Extended;
			this.fileSelector.Visible = visible;
			this.fileProgress.Visible = visible;
		}

		public void RefillPlaylist()
		{
			// Only clones are added, so tinting touches this list's copies; files that are not
			// ListViewItems are skipped.
			Dictionary<decimal, IListFile>  title = (m_cfg.source as DbAssignSession.SessionPlaylistsSources).Files;
            this.fileSelector.Items.Clear();
			foreach (IListFile file in title.Values)
            {
                if (file is ListViewItem)
                    this.fileSelector.Items.Add((ListViewItem)file.CloneListFile());
			}
		}
		public MP3PlayListPot()
		{
			InitializeComponent();
            // Runs after InitializeComponent so the designer's WhiteSmoke is captured as the
            // un-tinted colour.
            origBgColor = fileSelector.BackColor;
		}

		private void fileSelector_MouseDoubleClick(object sender, MouseEventArgs e)
		{
			IListFile file = fileSelector.HitTest(e.Location).Item as IListFile;
			SelectedFileId = (file == null) ? -1 : file.FileId;
		}

		private void toolTip1_Popup(object sender, PopupEventArgs e)
		{
			toolTip2.Popup -= new PopupEventHandler(toolTip1_Popup);
			if (e.AssociatedControl is ThreeStateButton)
			{
				ThreeStateButton bt = e.AssociatedControl as ThreeStateButton;
				// The key is TOOLTIP_ plus the upper-case control name, with _CHECKED for checked
				// buttons, e.g. TOOLTIP_PLAYBUTTON_CHECKED.
				this.toolTip2.SetToolTip(bt, National.GetText("TOOLTIP_" + bt.Name.ToUpper() + (bt.Checked ? "_CHECKED" : "")));
			}
			else if (e.AssociatedControl != null)
				this.toolTip2.SetToolTip(e.AssociatedControl, National.GetText("TOOLTIP_" + e.AssociatedControl.Name.ToUpper()));
			toolTip2.Popup += new PopupEventHandler(toolTip1_Popup);
		}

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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MP3PlayListPot));
			this.button4 = new System.Windows.Forms.Button();
			this.button3 = new System.Windows.Forms.Button();
			this.button2 = new System.Windows.Forms.Button();
			this.button1 = new System.Windows.Forms.Button();
			this.flowLayoutPanelPlayer = new System.Windows.Forms.FlowLayoutPanel();
			this.label4 = new System.Windows.Forms.Label();
			this.fileProgress = new CommonUtils.SkinnedSlider();
			this.prevButton = new CommonUtils.ThreeStateButton();
			this.playButton = new CommonUtils.ThreeStateButton();
			this.pauseButton = new CommonUtils.ThreeStateButton();
			this.nextButton = new CommonUtils.ThreeStateButton();
			this.loopButton = new CommonUtils.ThreeStateButton();
			this.shuffleButton = new CommonUtils.ThreeStateButton();
			this.fileSelector = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.skinnedBackgroundPlayer = new CommonUtils.SkinnedBackground();
			this.toolTip2 = new System.Windows.Forms.ToolTip(this.components);
			this.fileProgressText = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.panelOne.SuspendLayout();
			this.flowLayoutPanelPlayer.SuspendLayout();
			this.SuspendLayout();
			// 
			// pictureBox1
			// 
			this.pictureBox1.Image = global::ZaldeDex.Properties.Resources.play_list_small_dark;
			// 
			// panelOne
			// 
			this.panelOne.BackColor = System.Drawing.Color.Transparent;
			this.panelOne.Controls.Add(this.flowLayoutPanelPlayer);
			this.panelOne.Controls.SetChildIndex(this.flowLayoutPanelPlayer, 0);
			this.panelOne.Controls.SetChildIndex(this.label3, 0);
			this.panelOne.Controls.SetChildIndex(this.label2, 0);
			this.panelOne.Controls.SetChildIndex(this.level, 0);
			this.panelOne.Controls.SetChildIndex(this.volume, 0);
			this.panelOne.Controls.SetChildIndex(this.balance, 0);
			// 
			// label1
			// 
			this.label1.Size = new System.Drawing.Size(141, 13);
			this.label1.Tag = "";
			this.label1.Text = "SESS_MP3PLAYLIST_POT";
			// 
			// level
			// 
			this.level.Location = new System.Drawing.Point(9, 12);
			// 
			// volume
			// 
			this.volume.Location = new System.Drawing.Point(22, 12);
			// 
			// balance
			// 
			this.balance.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.balance.Location = new System.Drawing.Point(9, 157);
			this.balance.Size = new System.Drawing.Size(45, 24);
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(89, 215);
			this.label3.Visible = false;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(60, 215);
			this.label2.Visible = false;
			// 
			// button4
			// 
			this.button4.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.button4.Font = new System.Drawing.Font("Lucida Console", 6.75F, System.Drawing.FontStyle.Bold);
			this.button4.Location = new System.Drawing.Point(54, 2);
			this.button4.Margin = new System.Windows.Forms.Padding(2);
			this.button4.Name = "button4";
			this.button4.Size = new System.Drawing.Size(22, 20);
			this.button4.TabIndex = 3;
			this.button4.Text = "■";
			this.button4.UseVisualStyleBackColor = true;
			// 
			// button3
			// 
			this.button3.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.button3.Font = new System.Drawing.Font("Lucida Console", 6.75F, System.Drawing.FontStyle.Bold);
			this.button3.Location = new System.Drawing.Point(80, 2);
			this.button3.Margin = new System.Windows.Forms.Padding(2);
			this.button3.Name = "button3";
			this.button3.Size = new System.Drawing.Size(22, 20);
			this.button3.TabIndex = 2;
			this.button3.Text = ">";
			this.button3.UseVisualStyleBackColor = true;
			// 
			// button2
			// 
			this.button2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.button2.Font = new System.Drawing.Font("Lucida Console", 6.75F, System.Drawing.FontStyle.Bold);
			this.button2.Location = new System.Drawing.Point(2, 2);
			this.button2.Margin = new System.Windows.Forms.Padding(2);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(22, 20);
			this.button2.TabIndex = 1;
			this.button2.Text = "<";
			this.button2.UseVisualStyleBackColor = true;
			// 
			// button1
			// 
			this.button1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.button1.Font = new System.Drawing.Font("Lucida Console", 6.75F, System.Drawing.FontStyle.Bold);
			this.button1.Location = new System.Drawing.Point(28, 2);
			this.button1.Margin = new System.Windows.Forms.Padding(2);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(22, 20);
			this.button1.TabIndex = 0;
			this.button1.Text = "►";
			this.button1.UseVisualStyleBackColor = true;
			// 
			// flowLayoutPanelPlayer
			// 
			this.flowLayoutPanelPlayer.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.flowLayoutPanelPlayer.BackColor = System.Drawing.Color.Transparent;
			this.flowLayoutPanelPlayer.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("flowLayoutPanelPlayer.BackgroundImage")));
			this.flowLayoutPanelPlayer.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.flowLayoutPanelPlayer.Controls.Add(this.label4);
			this.flowLayoutPanelPlayer.Controls.Add(this.fileProgress);
			this.flowLayoutPanelPlayer.Controls.Add(this.fileProgressText);
			this.flowLayoutPanelPlayer.Controls.Add(this.prevButton);
			this.flowLayoutPanelPlayer.Controls.Add(this.playButton);
			this.flowLayoutPanelPlayer.Controls.Add(this.pauseButton);
			this.flowLayoutPanelPlayer.Controls.Add(this.nextButton);
			this.flowLayoutPanelPlayer.Controls.Add(this.loopButton);
			this.flowLayoutPanelPlayer.Controls.Add(this.shuffleButton);
			this.flowLayoutPanelPlayer.Controls.Add(this.fileSelector);
			this.flowLayoutPanelPlayer.Location = new System.Drawing.Point(60, 12);
			this.flowLayoutPanelPlayer.Name = "flowLayoutPanelPlayer";
			this.flowLayoutPanelPlayer.Size = new System.Drawing.Size(161, 183);
			this.flowLayoutPanelPlayer.TabIndex = 11;
			// 
			// label4
			// 
			this.label4.AutoEllipsis = true;
			this.label4.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(154)))), ((int)(((byte)(161)))), ((int)(((byte)(171)))));
			this.label4.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.label4.ForeColor = System.Drawing.Color.White;
			this.label4.Location = new System.Drawing.Point(3, 3);
			this.label4.Margin = new System.Windows.Forms.Padding(3);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(155, 17);
			this.label4.TabIndex = 7;
			this.label4.Text = "                         ";
			this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// fileProgress
			// 
			this.fileProgress.BackColor = System.Drawing.Color.Transparent;
			this.fileProgress.BackgroundImage = global::ZaldeDex.Properties.Resources.pot_progress_slider_bg;
			this.fileProgress.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.fileProgress.IgnoreChangeEvent = CommonUtils.SkinnedSlider.IgnoreChangeEventEnum.Any;
			this.fileProgress.KnotImage = global::ZaldeDex.Properties.Resources.pot_slider_knot;
			this.fileProgress.KnotOffset = 21;
			this.fileProgress.Location = new System.Drawing.Point(3, 26);
			this.fileProgress.Name = "fileProgress";
			this.fileProgress.PerpendicularKnotOffset = 5;
			this.fileProgress.Size = new System.Drawing.Size(156, 20);
			this.fileProgress.TabIndex = 1;
			// 
			// prevButton
			// 
			this.prevButton.Appearance = System.Windows.Forms.Appearance.Button;
			this.prevButton.BackgroundImage = global::ZaldeDex.Properties.Resources.PlaylistPrev_16;
			this.prevButton.CheckedImage = global::ZaldeDex.Properties.Resources.PlaylistPrev_HO_16;
			this.prevButton.CheckedSmallImage = null;
			this.prevButton.FlatAppearance.BorderSize = 0;
			this.prevButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.prevButton.HoverImage = global::ZaldeDex.Properties.Resources.PlaylistPrev_HO_16;
			this.prevButton.HoverImageChecked = null;
			this.prevButton.IndeterminateImage = null;
			this.prevButton.Location = new System.Drawing.Point(3, 74);
			this.prevButton.Name = "prevButton";
			this.prevButton.Size = new System.Drawing.Size(16, 16);
			this.prevButton.TabIndex = 5;
			this.toolTip2.SetToolTip(this.prevButton, "dummy");
			this.prevButton.UncheckedImage = global::ZaldeDex.Properties.Resources.PlaylistPrev_16;
			this.prevButton.UncheckedSmallImage = null;
			this.prevButton.UseHoverImage = true;
			this.prevButton.UseVisualStyleBackColor = true;
			// 
			// playButton
			// 
			this.playButton.Appearance = System.Windows.Forms.Appearance.Button;
			this.playButton.BackgroundImage = global::ZaldeDex.Properties.Resources.PlaylistPlay_16;
			this.playButton.CheckedImage = global::ZaldeDex.Properties.Resources.PlaylistStop_16;
			this.playButton.CheckedSmallImage = null;
			this.playButton.FlatAppearance.BorderSize = 0;
			this.playButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.playButton.HoverImage = global::ZaldeDex.Properties.Resources.PlaylistPlay_HO_16;
			this.playButton.HoverImageChecked = global::ZaldeDex.Properties.Resources.PlaylistStop_HO_16;
			this.playButton.IndeterminateImage = null;
			this.playButton.Location = new System.Drawing.Point(25, 74);
			this.playButton.Name = "playButton";
			this.playButton.Size = new System.Drawing.Size(16, 16);
			this.playButton.TabIndex = 4;
			this.toolTip2.SetToolTip(this.playButton, "dummy");
			this.playButton.UncheckedImage = global::ZaldeDex.Properties.Resources.PlaylistPlay_16;
			this.playButton.UncheckedSmallImage = null;
			this.playButton.UseHoverImage = true;
			this.playButton.UseVisualStyleBackColor = true;
			// 
			// pauseButton
			// 
			this.pauseButton.Appearance = System.Windows.Forms.Appearance.Button;
			this.pauseButton.BackgroundImage = global::ZaldeDex.Properties.Resources.PlaylistPause_16;
			this.pauseButton.CheckedImage = global::ZaldeDex.Properties.Resources.PlaylistPause_HO_16;
			this.pauseButton.CheckedSmallImage = null;
			this.pauseButton.FlatAppearance.BorderSize = 0;
			this.pauseButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.pauseButton.HoverImage = global::ZaldeDex.Properties.Resources.PlaylistPause_HO_16;
			this.pauseButton.HoverImageChecked = null;
			this.pauseButton.IndeterminateImage = null;
			this.pauseButton.Location = new System.Drawing.Point(47, 74);
			this.pauseButton.Name = "pauseButton";
			this.pauseButton.Size = new System.Drawing.Size(16, 16);
			this.pauseButton.TabIndex = 3;
			this.toolTip2.SetToolTip(this.pauseButton, "dummy");
			this.pauseButton.UncheckedImage = global::ZaldeDex.Properties.Resources.PlaylistPause_16;
			this.pauseButton.UncheckedSmallImage = null;
			this.pauseButton.UseHoverImage = true;
			this.pauseButton.UseVisualStyleBackColor = true;
			// 
			// nextButton
			// 
			this.nextButton.Appearance = System.Windows.Forms.Appearance.Button;
			this.nextButton.BackgroundImage = global::ZaldeDex.Properties.Resources.PlaylistNext_16;
			this.nextButton.CheckedImage = global::ZaldeDex.Properties.Resources.PlaylistNext_HO_16;
			this.nextButton.CheckedSmallImage = null;
			this.nextButton.FlatAppearance.BorderSize = 0;
			this.nextButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.nextButton.HoverImage = global::ZaldeDex.Properties.Resources.PlaylistNext_HO_16;
			this.nextButton.HoverImageChecked = null;
			this.nextButton.IndeterminateImage = null;
			this.nextButton.Location = new System.Drawing.Point(69, 74);
			this.nextButton.Name = "nextButton";
			this.nextButton.Size = new System.Drawing.Size(16, 16);
			this.nextButton.TabIndex = 2;
			this.toolTip2.SetToolTip(this.nextButton, "dummy");
			this.nextButton.UncheckedImage = global::ZaldeDex.Properties.Resources.PlaylistNext_16;
			this.nextButton.UncheckedSmallImage = null;
			this.nextButton.UseHoverImage = true;
			this.nextButton.UseVisualStyleBackColor = true;
			// 
			// loopButton
			// 
			this.loopButton.Appearance = System.Windows.Forms.Appearance.Button;
			this.loopButton.BackColor = System.Drawing.Color.LemonChiffon;
			this.loopButton.BackgroundImage = global::ZaldeDex.Properties.Resources.PlaylistNoRepeat_16;
			this.loopButton.CheckedImage = global::ZaldeDex.Properties.Resources.PlaylistRepeat_16;
			this.loopButton.CheckedSmallImage = null;
			this.loopButton.FlatAppearance.BorderSize = 0;
			this.loopButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.loopButton.HoverImage = global::ZaldeDex.Properties.Resources.PlaylistNoRepeat_HO_16;
			this.loopButton.HoverImageChecked = global::ZaldeDex.Properties.Resources.PlaylistRepeat_HO_16;
			this.loopButton.IndeterminateImage = null;
			this.loopButton.Location = new System.Drawing.Point(91, 74);
			this.loopButton.Name = "loopButton";
			this.loopButton.Size = new System.Drawing.Size(16, 16);
			this.loopButton.TabIndex = 8;
			this.toolTip2.SetToolTip(this.loopButton, "dummy");
			this.loopButton.UncheckedImage = global::ZaldeDex.Properties.Resources.PlaylistNoRepeat_16;
			this.loopButton.UncheckedSmallImage = null;
			this.loopButton.UseHoverImage = true;
			this.loopButton.UseVisualStyleBackColor = false;
			// 
			// shuffleButton
			// 
			this.shuffleButton.Appearance = System.Windows.Forms.Appearance.Button;
			this.shuffleButton.BackColor = System.Drawing.Color.Transparent;
			this.shuffleButton.BackgroundImage = global::ZaldeDex.Properties.Resources.PlaylistOrdered_16;
			this.shuffleButton.CheckedImage = global::ZaldeDex.Properties.Resources.PlaylistShuffle_16;
			this.shuffleButton.CheckedSmallImage = null;
			this.shuffleButton.FlatAppearance.BorderSize = 0;
			this.shuffleButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.shuffleButton.HoverImage = global::ZaldeDex.Properties.Resources.PlaylistOrdered_HO_16;
			this.shuffleButton.HoverImageChecked = global::ZaldeDex.Properties.Resources.PlaylistShuffle_HO_16;
			this.shuffleButton.IndeterminateImage = null;
			this.shuffleButton.Location = new System.Drawing.Point(113, 74);
			this.shuffleButton.Name = "shuffleButton";
			this.shuffleButton.Size = new System.Drawing.Size(16, 16);
			this.shuffleButton.TabIndex = 9;
			this.toolTip2.SetToolTip(this.shuffleButton, "dummy");
			this.shuffleButton.UncheckedImage = global::ZaldeDex.Properties.Resources.PlaylistOrdered_16;
			this.shuffleButton.UncheckedSmallImage = null;
			this.shuffleButton.UseHoverImage = true;
			this.shuffleButton.UseVisualStyleBackColor = false;
			// 
			// fileSelector
			// 
			this.fileSelector.BackColor = System.Drawing.Color.WhiteSmoke;
			this.fileSelector.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.fileSelector.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1});
			this.fileSelector.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.fileSelector.FullRowSelect = true;
			this.fileSelector.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this.fileSelector.HideSelection = false;
			this.fileSelector.LabelWrap = false;
			this.fileSelector.Location = new System.Drawing.Point(3, 96);
			this.fileSelector.MultiSelect = false;
			this.fileSelector.Name = "fileSelector";
			this.fileSelector.Size = new System.Drawing.Size(154, 87);
			this.fileSelector.TabIndex = 6;
			this.fileSelector.UseCompatibleStateImageBehavior = false;
			this.fileSelector.View = System.Windows.Forms.View.Details;
			this.fileSelector.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.fileSelector_MouseDoubleClick);
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "Name";
			this.columnHeader1.Width = 200;
			// 
			// skinnedBackgroundPlayer
			// 
			this.skinnedBackgroundPlayer.Bottom = 4;
			this.skinnedBackgroundPlayer.DoomedControl = this.flowLayoutPanelPlayer;
			this.skinnedBackgroundPlayer.FillLayout = CommonUtils.SkinnedBackground.FillType.TopLine;
			this.skinnedBackgroundPlayer.Left = 4;
			this.skinnedBackgroundPlayer.Right = 4;
			this.skinnedBackgroundPlayer.SourceImage = global::ZaldeDex.Properties.Resources.groupbox3;
			this.skinnedBackgroundPlayer.Stripes = new System.Drawing.Rectangle(4, 4, 4, 4);
			this.skinnedBackgroundPlayer.Top = 4;
			// 
			// toolTip2
			// 
			this.toolTip2.Popup += new System.Windows.Forms.PopupEventHandler(this.toolTip1_Popup);
			// 
			// fileProgressText
			// 
			this.fileProgressText.AutoSize = true;
			this.flowLayoutPanelPlayer.SetFlowBreak(this.fileProgressText, true);
			this.fileProgressText.Location = new System.Drawing.Point(3, 49);
			this.fileProgressText.Name = "fileProgressText";
			this.fileProgressText.Size = new System.Drawing.Size(35, 13);
			this.fileProgressText.TabIndex = 10;
			this.fileProgressText.Text = "label5";
			// 
			// MP3PlayListPot
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.Name = "MP3PlayListPot";
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.panelOne.ResumeLayout(false);
			this.panelOne.PerformLayout();
			this.flowLayoutPanelPlayer.ResumeLayout(false);
			this.flowLayoutPanelPlayer.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Button button4;
		private System.Windows.Forms.Button button3;
		private System.Windows.Forms.Button button2;
		private System.Windows.Forms.FlowLayoutPanel flowLayoutPanelPlayer;
		private CommonUtils.SkinnedBackground skinnedBackgroundPlayer;
		public CommonUtils.SkinnedSlider fileProgress;
		public CommonUtils.ThreeStateButton playButton;
		public CommonUtils.ThreeStateButton nextButton;
		public CommonUtils.ThreeStateButton pauseButton;
		public CommonUtils.ThreeStateButton prevButton;
		public System.Windows.Forms.ListView fileSelector;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.Label label4;
		public CommonUtils.ThreeStateButton loopButton;
		public CommonUtils.ThreeStateButton shuffleButton;
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Its "dummy" texts only make Popup fire; toolTip1_Popup replaces them with the looked-up
		/// text.
		/// </summary>
		private System.Windows.Forms.ToolTip toolTip2;
		public System.Windows.Forms.Label fileProgressText;
    }
}
