/*
 * Builds a WinForms control whose docked panel, drawn with a stretched skin image, holds a bold
 * title, a filter drop-down and a check box in a top band over a list view. LayoutList places the
 * band's controls from the right edge and sizes the list under them. It runs once at construction,
 * again on every panel resize and whenever the check box shows or hides. SpeakersListSettings
 * gives the owner screen that same combo box, to hide it or to read and set the chosen filter.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CommonUtils;
using Wrapper;

namespace ZaldeDex.Speakers
{
	/// <summary>
	/// List of speakers used by the speaker screens: a titled panel holding the speakers' list view (View, filled by
	/// AssignSpeakers with Speaker items), the filter combo box (AssignSpeakers.ViewFilter values) and the
	/// "show all speakers" check box.
	/// </summary>
	public class SpeakersList : NetSpkBasicView
	{
		/// <summary>What the owner screen allows the user to filter.</summary>
		public class SpeakersListSettings
		{
			private readonly SpeakersList m_list;

			internal SpeakersListSettings(SpeakersList list)
			{
				m_list = list;
			}

			/// <summary>False hides the filter combo box, so the list stays on Filter.</summary>
			public bool AllowFilterChange
			{
				get { return m_list.FilterComboBox.Visible; }
				// Hiding or showing the filter frees or takes space at the right of the top band,
				// so the layout is redone at once.
				set { m_list.FilterComboBox.Visible = value; m_list.LayoutList(); }
			}

			/// <summary>The filter shown (selecting it raises the combo box's SelectedIndexChanged).</summary>
			public AssignSpeakers.ViewFilter Filter
			{
				// SelectedItem stays null until something is selected, and the constructor selects
				// nothing, so the getter reports the ALL value until then.
				get { return m_list.FilterComboBox.SelectedItem is AssignSpeakers.ViewFilter ? (AssignSpeakers.ViewFilter)m_list.FilterComboBox.SelectedItem : AssignSpeakers.ViewFilter.SPKS_ENUM_VIEWFILTER_ALL; }
				set { m_list.FilterComboBox.SelectedItem = value; }
			}
		}

		public ListView listView1;
		public CheckBox checkBox1;
		public SkinnedBackground skinnedBackground1;
		private Label m_title;
		private ComboBox m_filter;
		private Panel m_panel;
		private string m_titleTag;
		private readonly SpeakersListSettings m_settings;

		static SpeakersList()
		{
			SpeakersScripts.Register();
		}

		public SpeakersList()
		{
			m_panel = new Panel();
			m_title = new Label();
			m_filter = new ComboBox();
			checkBox1 = new CheckBox();
			listView1 = new ListView();
			skinnedBackground1 = new SkinnedBackground();

			m_panel.Dock = DockStyle.Fill;
			m_title.AutoSize = false;
			m_title.Location = new Point(6, 6);
			m_title.Size = new Size(160, 18);
			m_title.Font = new Font(Font, FontStyle.Bold);
			m_title.BackColor = Color.Transparent;
			m_filter.DropDownStyle = ComboBoxStyle.DropDownList;
			m_filter.Size = new Size(120, 21);
			m_filter.FormatString = "";
			// Items stay ViewFilter values, which the Filter getter casts back; this handler only
			// changes the shown text to the translation of each value's name.
			m_filter.Format += (s, e) => { e.Value = National.GetText(e.ListItem.ToString()); };
			foreach (AssignSpeakers.ViewFilter filter in Enum.GetValues(typeof(AssignSpeakers.ViewFilter)))
			{
				m_filter.Items.Add(filter);
			}
			checkBox1.AutoSize = true;
			checkBox1.Tag = "SPKS_LIST_SHOW_ALL";
			checkBox1.BackColor = Color.Transparent;
			listView1.Name = "listView1";
			listView1.View = System.Windows.Forms.View.List;
			listView1.FullRowSelect = true;
			listView1.HideSelection = false;

			m_panel.Controls.Add(listView1);
			m_panel.Controls.Add(m_title);
			m_panel.Controls.Add(m_filter);
			m_panel.Controls.Add(checkBox1);
			Controls.Add(m_panel);

			skinnedBackground1.DoomedControl = m_panel;
			skinnedBackground1.FillLayout = SkinnedBackground.FillType.Stretch;
			skinnedBackground1.Left = 4;
			skinnedBackground1.Right = 4;
			skinnedBackground1.Top = 30;
			skinnedBackground1.SourceImage = global::ZaldeDex.Properties.Resources.groupbox1;
			skinnedBackground1.Stripes = new Rectangle(4, 30, 4, 4);

			m_settings = new SpeakersListSettings(this);
			// Lays the list out again after a panel resize or when the check box appears or
			// disappears; the direct call sizes the controls for the starting panel size.
			m_panel.Resize += (s, e) => LayoutList();
			checkBox1.VisibleChanged += (s, e) => LayoutList();
			LayoutList();
		}

		/// <summary>The list view of the speakers.</summary>
		public ListView View
		{
			get { return listView1; }
		}

		public ComboBox FilterComboBox
		{
			get { return m_filter; }
		}

		public SpeakersListSettings Settings
		{
			get { return m_settings; }
		}

		/// <summary>Text key of the title.</summary>
		public string TitleTag
		{
			get { return m_titleTag; }
			set
			{
				m_titleTag = value;
				m_title.Tag = value;
				// A null or empty key clears the title instead of being looked up.
				m_title.Text = string.IsNullOrEmpty(value) ? "" : National.GetText(value);
			}
		}

		public ImageList SmallImageList
		{
			get { return listView1.SmallImageList; }
			set { listView1.SmallImageList = value; }
		}

		public ImageList LargeImageList
		{
			get { return listView1.LargeImageList; }
			set { listView1.LargeImageList = value; }
		}

		public int AddNeededPar(string table_name)
		{
			// Forwards with empty strings for the two remaining text arguments.
			return AddNeededPar(table_name, "", "");
		}

		public int AddNeededPar(string table_name, string pk, string columns, string filter)
		{
			return AddNeededPar(table_name, pk, columns, filter, "");
		}

		public void DeselectAllItems()
		{
			listView1.SelectedItems.Clear();
		}

		/// <summary>Title and options in the top band, the list below them.</summary>
		internal void LayoutList()
		{
			// Returns without change when the panel is not built.
			if (m_panel == null)
			{
				return;
			}
			// Controls are placed leftward from the right edge, 6 pixels apart. With a client
			// width of 400 and both options visible, right starts at 394. The 120-wide filter goes
			// to x 274 and right becomes 268. A check box 100 wide then goes to x 168 and right
			// becomes 162, so the title gets 162 − 6 = 156 pixels.
			int right = m_panel.ClientSize.Width - 6;
			if (m_filter.Visible)
			{
				m_filter.Location = new Point(right - m_filter.Width, 4);
				right = m_filter.Left - 6;
			}
			if (checkBox1.Visible)
			{
				checkBox1.Location = new Point(right - checkBox1.Width, 6);
				right = checkBox1.Left - 6;
			}
			// The 20-pixel minimum keeps sizes positive when the panel is too narrow or too short.
			m_title.Width = Math.Max(20, right - m_title.Left);
			listView1.Location = new Point(3, 32);
			// Keeps 3 pixels of margin on each side (width − 6) and fills the height below y 32
			// less 3 pixels (height − 35).
			listView1.Size = new Size(Math.Max(20, m_panel.ClientSize.Width - 6), Math.Max(20, m_panel.ClientSize.Height - 35));
		}
	}
}
