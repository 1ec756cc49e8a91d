/*
 * These are the views for announcement sequences and their sources. The sequence view pairs a
 * language combo with a grid of the sequence's commands, whose combo columns draw their choices
 * from SW_PROGRESS_SOURCE rows of each type. The list-detail views only set the table, filter,
 * fill values and provided parameter name that ListDetailView uses. Each source view filters and
 * fills by one Type value, and pairs an SwProgressInfo at the bottom with a property view that
 * edits the chosen row through SourceId.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CommonUtils;
using Wrapper;
using AdminAPI.Common;

namespace AdminAPI.Sw
{
	/// <summary>Combo item of an enum value: shows the text of prefix + value.</summary>
	public class ComboItem
	{
		public string m_Prefix;
		public string m_Value;

		public ComboItem(string prefix, string value)
		{
			m_Prefix = prefix;
			m_Value = value;
		}

		public override string ToString()
		{
			// The key is prefix and value joined with no separator, so the prefix carries its own
			// trailing underscore, e.g. "SW_PROGRESS_ACTION_" + value.
			return National.GetText(m_Prefix + m_Value);
		}
	}

	/// <summary>
	/// The commands of one announcement sequence (SW_PROGRESS_COMMAND rows of Par(ProgressId),
	/// in Order): action, source priority, parameter and its format, the file, tone and aux
	/// sources, duration and repeat; above them the language the statistics use.
	/// </summary>
	public class SwProgressSeqProp : DbBasicView
	{
		private FastDataGrid m_Grid;
		private ComboBox m_Language;

		public SwProgressSeqProp()
		{
			Panel top = new Panel();
			top.Dock = DockStyle.Top;
			top.Height = 32;
			Label label = new Label();
			label.Tag = "SW_PROGRESS_SEQ_LANGUAGE";
			label.Text = National.GetText("SW_PROGRESS_SEQ_LANGUAGE");
			label.SetBounds(8, 8, 180, 18);
			m_Language = new ComboBox();
			m_Language.DropDownStyle = ComboBoxStyle.DropDownList;
			m_Language.SetBounds(190, 5, 200, 21);
			top.Controls.Add(label);
			top.Controls.Add(m_Language);
			// The Fill grid is added before the Top panel, so WinForms docks the panel first and
			// the grid takes the remaining space. Reversing the order would let the grid cover the
			// panel.
			m_Grid = new FastDataGrid();
			m_Grid.Dock = DockStyle.Fill;
			Controls.Add(m_Grid);
			Controls.Add(top);
		}

		public override void Init()
		{
			AddProvidedParFromParent("ProgressId");
			// Reads only DefaultLanguageId of the global row; the assign binds the language combo
			// to that column.
			int global = AddNeededPar("CCT_GLOBAL", "", "DefaultLanguageId");
			AddAssign(new SwProgressStatisticsLnaguage(this, m_Language, global));

			// Holds only the commands of the parent's ProgressId, sorted by Order, which is the
			// order the grid lists them.
			int commands = AddNeededPar("SW_PROGRESS_COMMAND", "", "", "ProgressId=Par(ProgressId)", "Order");
			// Three parameters on the same table, each narrowed by Type and reading Name, so each
			// source column offers only its own kind of source.
			int files = AddNeededPar("SW_PROGRESS_SOURCE", "", "Name", "Type='FILE'", "Name");
			int tones = AddNeededPar("SW_PROGRESS_SOURCE", "", "Name", "Type='TONE'", "Name");
			int auxes = AddNeededPar("SW_PROGRESS_SOURCE", "", "Name", "Type='AUX'", "Name");
			DbAssignFastDataGrid grid = Assign(m_Grid, null, commands);

			DbFastDataGridComboBox action = new DbFastDataGridComboBox(grid);
			action.HeaderText = "SW_PROGRESS_SEQ_ACTION";
			action.ColumnName = "Action";
			action.Width = 140;
			action.AddConstFillersFromEnum("SW_PROGRESS_ACTION", true, "SW_PROGRESS_ACTION_");
			grid.m_Grid.Items.Add(action);

			SwProgressDataGridItemPriority priority = new SwProgressDataGridItemPriority(grid);
			priority.HeaderText = "SW_PROGRESS_SEQ_PRIORITY";
			priority.ColumnName = "Priority";
			priority.Width = 160;
			grid.m_Grid.Items.Add(priority);

			SwProgressDataGridItemFileParamFmt format = new SwProgressDataGridItemFileParamFmt(grid);
			format.HeaderText = "SW_PROGRESS_SEQ_PAR_FMT";
			format.ColumnName = "ParFmt";
			format.Width = 120;
			grid.m_Grid.Items.Add(format);

			AddSource(grid, files, "SW_PROGRESS_SEQ_FILE", "FileSourceId");
			AddSource(grid, tones, "SW_PROGRESS_SEQ_TONE", "ToneSourceId");
			// The AUX column is added only when SwPbx.IsSw() is false, so the grid has one column
			// fewer on a software PBX.
			if (!SwPbx.IsSw())
			{
				AddSource(grid, auxes, "SW_PROGRESS_SEQ_AUX", "AuxSourceId");
			}

			// Both number columns use the same item class; the SwProgressNumber argument tells it
			// which of the two numbers it edits.
			SwProgressDataGridItemNumber duration = new SwProgressDataGridItemNumber(SwProgressNumber.Duration);
			duration.HeaderText = "SW_PROGRESS_SEQ_DURATION";
			duration.ColumnName = "Duration";
			duration.Width = 90;
			grid.m_Grid.Items.Add(duration);
			SwProgressDataGridItemNumber repeat = new SwProgressDataGridItemNumber(SwProgressNumber.Repeat);
			repeat.HeaderText = "SW_PROGRESS_SEQ_REPEAT";
			repeat.ColumnName = "Repeat";
			repeat.Width = 90;
			grid.m_Grid.Items.Add(repeat);
		}

		/// <summary>
		/// Adds a combo column whose choices come from par: it shows Name and stores the chosen Id
		/// in the command's column.
		/// </summary>
		private void AddSource(DbAssignFastDataGrid grid, int par, string header, string column)
		{
			SwProgressDataGridItemSource source = new SwProgressDataGridItemSource(grid);
			source.HeaderText = header;
			source.ColumnName = column;
			source.Width = 150;
			source.AddParFiller(par, "Name", "Id");
			grid.m_Grid.Items.Add(source);
		}
	}

	/// <summary>Announcement sequences (SW_PROGRESS), narrowed by ProgressFilter; the chosen one's commands beside.</summary>
	public class SwProgressSeqMain : ListDetailView
	{
		public SwProgressSeqMain()
		{
			m_Table = "SW_PROGRESS";
			m_ProvidedName = "ProgressId";
			AddDetail(new SwProgressSeqProp(), DockStyle.Fill);
		}

		public string ProgressFilter
		{
			// Null becomes an empty string, so m_Filter never holds null.
			set { m_Filter = value ?? ""; }
		}
	}

	/// <summary>Sources of one type (SW_PROGRESS_SOURCE rows) with their settings and where they are used.</summary>
	public class SwProgressSourceMain : ListDetailView
	{
		public SwProgressSourceMain(string type, string command_column)
		{
			m_Table = "SW_PROGRESS_SOURCE";
			// m_Filter and m_Fill use the same type, so a row created in this list gets that Type
			// and stays visible under the filter.
			m_Filter = "Type='" + type + "'";
			m_Fill = new DbColFill[] { new DbColFill("Type", type) };
			m_ProvidedName = "SourceId";
			SwProgressInfo info = new SwProgressInfo();
			// Names the SW_PROGRESS_COMMAND column that points at a source of this type, e.g.
			// FileSourceId for files.
			info.SetCommandSource(command_column);
			info.Height = 150;
			AddDetail(info, DockStyle.Bottom);
		}
	}

	/// <summary>Recorded announcements: the file of each language.</summary>
	public class SwProgressFileMain : SwProgressSourceMain
	{
		public SwProgressFileMain()
			: base("FILE", "FileSourceId")
		{
			// Added after the base constructor's bottom-docked info view, so the property view
			// fills the space above it.
			AddDetail(new SwProgressFileProp(), DockStyle.Fill);
		}
	}

	/// <summary>Default announcements (played where none is set): the file of each language.</summary>
	public class SwProgressFileDefaultMain : SwProgressSourceMain
	{
		public SwProgressFileDefaultMain()
			: base("FILE_DEFAULT", "FileSourceId")
		{
			AddDetail(new SwProgressFileProp(), DockStyle.Fill);
		}
	}

	/// <summary>Generated tones: two frequencies and the on/off cadence.</summary>
	public class SwProgressToneMain : SwProgressSourceMain
	{
		public SwProgressToneMain()
			: base("TONE", "ToneSourceId")
		{
			AddDetail(new SwProgressToneProp(), DockStyle.Fill);
		}
	}

	/// <summary>Auxiliary audio inputs used as a source.</summary>
	public class SwProgressAuxMain : SwProgressSourceMain
	{
		public SwProgressAuxMain()
			: base("AUX", "AuxSourceId")
		{
			AddDetail(new SwProgressAuxProp(), DockStyle.Fill);
		}
	}

	public class SwProgressToneProp : ColumnsView
	{
		public override void Init()
		{
			AddProvidedParFromParent("SourceId");
			int par = AddNeededPar("SW_PROGRESS_SOURCE", "Par(SourceId)", "");
			AddRow(par, "SW_PROGRESS_TONE_FREQ1", "Freq1");
			AddRow(par, "SW_PROGRESS_TONE_FREQ2", "Freq2");
			AddRow(par, "SW_PROGRESS_TONE_ON", "OnTime");
			AddRow(par, "SW_PROGRESS_TONE_OFF", "OffTime");
		}
	}

	public class SwProgressAuxProp : ColumnsView
	{
		public override void Init()
		{
			AddProvidedParFromParent("SourceId");
			int par = AddNeededPar("SW_PROGRESS_SOURCE", "Par(SourceId)", "");
			AddRow(par, "SW_PROGRESS_AUX_INPUT", "AuxInput");
		}
	}
}
