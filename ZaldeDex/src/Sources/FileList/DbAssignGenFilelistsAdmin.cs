/*
 * Binds several data views to the controls of a generated-playlists admin screen and keeps both
 * sides in step. The root-directory view becomes rows of a TableLayoutPanel, one GenDirCtrl per
 * row. Each tag table gets a ListView, a check-all CheckBox and a total label through a TagItem.
 * The constructor registers the column layouts with AddPar, and SetData (null or Reset) builds
 * everything from GetPar. Later Changed, Added and Removed events patch single rows or rebuild one
 * side. Ticking a list item writes Flags_GENERATE_VIEW into its DataRow, and the check-all box
 * calls a server procedure for the whole tag table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Timers;
using System.Windows.Forms;
using ZaldeDex.Common;
using Wrapper;

namespace ZaldeDex.Sources.FileList
{
	/// <summary>
	/// Класс параметра для групповых плейлистов.
	/// </summary>
	public class DbAssignGenFilelistsAdmin : DbAssignCommon
	{
		/// <summary>
		/// Ties one tag table to its ListView, check-all CheckBox and total label. The constructor
		/// points the list view's and check box's Tag back at this item, so event handlers can
		/// reach it from the sender alone.
		/// </summary>
		public class TagItem
		{
			/// <summary>
			/// Comes in as the caller's parameter number and is overwritten in the outer
			/// constructor with the handle AddPar returns, which GetPar later takes.
			/// </summary>
			internal int par;
			internal ListView listView;
			internal CheckBox checkBox;
			internal Label m_lblSumTotal = null;
			internal string tableName;
			/// <summary>
			/// Maps each DataRow to its ListViewItem, so a row change finds its item without
			/// scanning the list; recreated on every rebuild and filled by CreateLVI.
			/// </summary>
			internal Dictionary<DataRow, ListViewItem> items;

			public TagItem(int par, string tableName, ListView listView, CheckBox checkBox, Label lblSumTotal)
			{
				this.tableName = tableName;
				this.par = par;
				this.listView = listView;
				this.listView.Tag = this;
				this.checkBox = checkBox;
				// On entry the check box Tag must hold a localization key string; after this line
				// it holds the TagItem instead.
				this.checkBox.Text = CommonUtils.National.GetText(this.checkBox.Tag as string);
				this.checkBox.Tag = this;
				this.m_lblSumTotal = lblSumTotal;
				AllItemsCheckedCheckEnabled = true;
				SumTotal = 0;
			}

			/// <summary>
			/// While false, ProcessTagItemChange leaves the check-all box alone;
			/// checkBox_CheckStateChanged clears it only for the duration of its server call.
			/// </summary>
			public bool AllItemsCheckedCheckEnabled
			{
				get;
				set;
			}

			/// <summary>
			/// Sum of the Count column over the list; for example rows with counts 3 and 5 give 8,
			/// shown in m_lblSumTotal.
			/// </summary>
			public int SumTotal
			{
				get;
				set;
			}
		}

		TagItem[] m_tagItems;

		int m_genDirsPar;
		int m_PhyStorage;

		TableLayoutPanel m_tableLayout;

		CheckedListBox m_checkedListBox;

		/// <summary>
		/// Header text keys for row 0, where index i becomes column i, in the same order as the
		/// root-directory columns registered below. A null entry leaves that column without a
		/// header: index 5 is the Flags_DELETE column, and the last one is where GenDirCtrl puts
		/// its delete button.
		/// </summary>
		private readonly string[] columnNames =
			{
				"GEN_PLAYLISTS_ADMIN_ROOTDIR_ID",
				"GEN_PLAYLISTS_ADMIN_ROOTDIR_NAME",
				"GEN_PLAYLISTS_ADMIN_ROOTDIR_DIRECTORY",
				"GEN_PLAYLISTS_ADMIN_ROOTDIR_EXTENSIONS_FILTER",
				"GEN_PLAYLISTS_ADMIN_ROOTDIR_SUBDIRS",
				null,
				"GEN_PLAYLISTS_ADMIN_ROOTDIR_GEN_GENRE",
				"GEN_PLAYLISTS_ADMIN_ROOTDIR_GEN_AUTHOR",
				"GEN_PLAYLISTS_ADMIN_ROOTDIR_GEN_DIR",
				"GEN_PLAYLISTS_ADMIN_ROOTDIR_GEN_ALBUM",
				"GEN_PLAYLISTS_ADMIN_ROOTDIR_STATE",
				null,
			};

		/// <summary>
		/// Конструктор.
		/// </summary>
		/// <param name="view">Вьюшка.</param>
		/// <param name="tagItems">Тег те группы, плейлистов.</param>
		public DbAssignGenFilelistsAdmin(DbBasicView view, TableLayoutPanel tableLayout, CheckedListBox checkedListBox, int phyStorage, int genDirsPar, params TagItem[] tagItems)
			: base(view)
		{
			// A params call with no items passes this check as an empty array; only an explicit
			// null is rejected.
			if (tagItems == null)
			{
				throw new ArgumentNullException("At least one TagItem should be added!");
			}

			if (tableLayout == null)
			{
				throw new ArgumentNullException("TableLayoutPanel argument is null!");
			}

			// The popup list is optional; when given it is filled with the supported extensions
			// and shared by every GenDirCtrl row.
			m_checkedListBox = checkedListBox;
			if (m_checkedListBox != null)
			{
				m_checkedListBox.Items.Clear();
				m_checkedListBox.Items.AddRange(AdminConsts.supportedExtensions);
			}

			m_genDirsPar = genDirsPar;
			m_tagItems = tagItems;
			m_tableLayout = tableLayout;

			// The order of these columns must match columnNames, because header labels go to
			// column i while GenDirCtrl places each control at its GDIndices value.
			m_genDirsPar =
				AddPar(
					genDirsPar,
					true,
					new DbAssignColumn("GenDirId", typeof(decimal)),
					new DbAssignColumn("pName", typeof(string)),
					new DbAssignColumn("pDirectory", typeof(string)),
					new DbAssignColumn("pExtensions", typeof(string)),
					new DbAssignColumn("Flags_SUBDIRS", typeof(bool)),
					new DbAssignColumn("Flags_DELETE", typeof(bool)),
					new DbAssignColumn("Flags_GENRE", typeof(bool)),
					new DbAssignColumn("Flags_ARTIST", typeof(bool)),
					new DbAssignColumn("Flags_DIR", typeof(bool)),
					new DbAssignColumn("Flags_ALBUM", typeof(bool)),
					new DbAssignColumn("State", typeof(string)));

			int i = 0;
			foreach (TagItem tagItem in m_tagItems)
			{
				if (tagItem.listView == null)
				{
					throw new ArgumentNullException(string.Format("Argument of type TagItem (#{0}) is null!", i));
				}

				// Every tag table is registered with the same four columns, which is what lets
				// TGIndices be filled from just the first table.
				tagItem.par =
					AddPar(
						tagItem.par,
						true,
						new DbAssignColumn("TagId", typeof(decimal)),
						new DbAssignColumn("pName", typeof(string)),
						new DbAssignColumn("Count", typeof(decimal)),
						new DbAssignColumn("Flags_GENERATE_VIEW", typeof(bool)));

				// Clear also drops columns, so the value and count columns are added again; each
				// uses a localization key as both text and Tag.
				tagItem.listView.Clear();
				tagItem.listView.Columns.Add("GEN_PLAYLISTS_ADMIN_COLS_VALUE").Tag = "GEN_PLAYLISTS_ADMIN_COLS_VALUE";
				tagItem.listView.Columns.Add("GEN_PLAYLISTS_ADMIN_COLS_COUNT").Tag = "GEN_PLAYLISTS_ADMIN_COLS_COUNT";

				i++;
			}

			m_PhyStorage =
				AddPar(
					phyStorage, 
					true,
					new DbAssignColumn("Name", typeof(string)),
					new DbAssignColumn("DeprecatedUuid", typeof(Guid)));
		}

		/// <summary>
		/// Runs the stored procedure "GenViewTagUseAll" for the named table with the flag; taskDone
		/// may be null, as the check-box handler passes.
		/// </summary>
		public static void SetTagTableUseAll(string tagTableName, bool useAll, DbXmlTaskDone taskDone)
		{
			DbXmlExecutor.Execute("GenViewTagUseAll", taskDone, tagTableName, useAll);
		}

		/// <summary>
		/// Sets every column and the first row to AutoSize, then adds one docked label per non-null
		/// columnNames entry at (i, 0).
		/// </summary>
		public void CreateHeaderRow()
		{
			foreach (ColumnStyle cs in m_tableLayout.ColumnStyles)
			{
				cs.SizeType = SizeType.AutoSize;
			}

			m_tableLayout.RowStyles[0].SizeType = SizeType.AutoSize;

			for (int i = 0; i < columnNames.Length; i++)
			{
				string columnName = columnNames[i];

				if (columnName == null)
				{
					continue;
				}

				Label label = new Label();

				label.BackColor = SystemColors.Control;

				label.TextAlign = ContentAlignment.MiddleCenter;
				label.Margin = new Padding(0);
				label.AutoSize = true;
				label.Text = CommonUtils.National.GetText(columnName);
				label.Tag = columnName;

				label.Parent = m_tableLayout;
				m_tableLayout.SetCellPosition(
					label,
					new TableLayoutPanelCellPosition(i, 0));

				label.Dock = DockStyle.Fill;

				// Hides the first two header cells, matching GenDirCtrl hiding its id label and
				// name box under the same static flag.
				if (i < 2 && GenDirCtrl.hideSomeColumns)
				{
					label.Visible = false;
				}
			}
		}

		/// <summary>
		/// Must pair with UnhookEvents around programmatic changes, so setting Checked or
		/// CheckState does not write back to the row or call the server; lv.Tag must already hold a
		/// TagItem.
		/// </summary>
		private void HookEvents(ListView lv)
		{
			lv.ItemCheck += lv_ItemCheck;
			(lv.Tag as TagItem).checkBox.CheckStateChanged += checkBox_CheckStateChanged;
		}

		private void UnhookEvents(ListView lv)
		{
			lv.ItemCheck -= lv_ItemCheck;
			(lv.Tag as TagItem).checkBox.CheckStateChanged -= checkBox_CheckStateChanged;
		}

		/// <summary>
		/// Builds an item whose text is pName or the localized untitled text, with a second column
		/// showing Count truncated to int. Its check comes from Flags_GENERATE_VIEW and its Tag is
		/// the row. The item is registered in the owning TagItem's map, and the count is also
		/// returned through the out parameter for summing. That map must already exist, which
		/// ProcessTagItemsFromDv ensures before any call.
		/// </summary>
		public static ListViewItem CreateLVI(DataRow dr, ListView lv, out int count)
		{
			ListViewItem listViewItem = new ListViewItem(Utils.GetValueFromDBObject<string>(dr[TGIndices.pName], CommonUtils.National.GetText("COMMON_UNTITLED")));

			count = (int)(decimal)dr[TGIndices.Count];
			listViewItem.SubItems.Add(((int)(decimal)dr[TGIndices.Count]).ToString());
			listViewItem.Checked = (bool)dr[TGIndices.Flags_GENERATE_VIEW];
			listViewItem.Tag = dr;

			TagItem tagItem = lv.Tag as TagItem;
			if (tagItem != null)
			{
				tagItem.items[dr] = listViewItem;
			}

			lv.Items.Add(listViewItem);
			return listViewItem;
		}

		/// <summary>
		/// Static, so GDIndices is filled once per process from the first table seen and shared by
		/// all instances.
		/// </summary>
		static bool indiciesFilledGenDir;
		private void ProcessGenDirsFromDv()
		{
			DataView dv = GetPar(m_genDirsPar);

			if (!indiciesFilledGenDir)
			{
				IndicesFiller.Fill<GDIndices>(dv.Table);
				indiciesFilledGenDir = true;
			}

			// Hiding and suspending layout keeps the table from repainting while every row is
			// rebuilt.
			m_tableLayout.SuspendLayout();
			m_tableLayout.Visible = false;
			// Controls.Clear removes the header labels too, which is why CreateHeaderRow always
			// runs next.
			if (m_tableLayout.RowCount > 1)
			{
				m_tableLayout.Controls.Clear();
				m_tableLayout.RowCount = 1;
			}
			CreateHeaderRow();

			// Replaced wholesale, so old GenDirCtrl objects are dropped along with their controls;
			// keyed by GenDirId for Changed and Added lookups.
			genDirControls = new Dictionary<decimal, GenDirCtrl>(dv.Count);

			foreach (DataRowView rowView in dv)
			{
				// The GenDirCtrl constructor appends its own row to the table.
				GenDirCtrl gdc = new GenDirCtrl(rowView.Row, m_tableLayout);

				gdc.CheckedListBox = m_checkedListBox;

				genDirControls[gdc.Id] = gdc;
			}
			m_tableLayout.Visible = true;
			m_tableLayout.ResumeLayout(true);
		}

		static bool indiciesFilled;
		Dictionary<string, TagItem> tagItemByTableName;
		Dictionary<decimal, GenDirCtrl> genDirControls;
		private void ProcessTagItemsFromDv()
		{
			// Lets row events be routed by table name; if two tag items share a table name, the
			// later one wins.
			tagItemByTableName = new Dictionary<string, TagItem>(m_tagItems.Length);
			foreach (TagItem tagItem in m_tagItems)
			{
				DataView dv = GetPar(tagItem.par);
				if (dv == null)
				{
					throw new Exception("DataView is null!");
				}
				tagItemByTableName[dv.Table.TableName] = tagItem;

				if (!indiciesFilled)
				{
					IndicesFiller.Fill<TGIndices>(dv.Table);
					indiciesFilled = true;
				}

				ListView lv = tagItem.listView;
				// Detaches handlers while the list is cleared and refilled and the check-all state
				// is set, and only reattaches them at the end.
				UnhookEvents(lv);
				tagItem.SumTotal = 0;

				lv.SuspendLayout();
				lv.Items.Clear();
				tagItem.items = new Dictionary<DataRow, ListViewItem>(dv.Count);
				foreach (DataRowView rowView in dv)
				{
					int count;
					CreateLVI(rowView.Row, lv, out count);
					tagItem.SumTotal += count;
				}
				lv.ResumeLayout(true);

				tagItem.m_lblSumTotal.Text = tagItem.SumTotal.ToString();

				ProcessCheckAllControl(tagItem);
				HookEvents(lv);
			}
		}

		private void ProcessCheckAllControl(TagItem ti)
		{
			var lv = ti.listView;

			// No checked items gives Unchecked, all checked gives Checked, otherwise
			// Indeterminate; for example 2 of 5 is Indeterminate, and an empty list is Unchecked.
			ti.checkBox.CheckState = (lv.CheckedIndices.Count == 0 ? CheckState.Unchecked : (lv.Items.Count == lv.CheckedIndices.Count ? CheckState.Checked : CheckState.Indeterminate));
		}

		/// <summary>
		/// Rows from tables not in the map are ignored, and a row with no list item only refreshes
		/// the check-all box.
		/// </summary>
		private void ProcessTagItemChange(DataRow dr)
		{
			TagItem tagItem;
			if (tagItemByTableName.TryGetValue(dr.Table.TableName, out tagItem))
			{
				ListView lv = tagItem.listView;
				UnhookEvents(lv);
				ListViewItem lvi;
				if (tagItem.items.TryGetValue(dr, out lvi))
				{
					lvi.Checked = (bool)dr[TGIndices.Flags_GENERATE_VIEW];
				}
				if (tagItem.AllItemsCheckedCheckEnabled)
				{
					ProcessCheckAllControl(tagItem);
				}

				HookEvents(lv);
			}
		}

		/// <summary>
		/// Sends the new state for the whole table to the server instead of ticking items here;
		/// item checks follow later through row change events.
		/// </summary>
		void checkBox_CheckStateChanged(object sender, EventArgs e)
		{
			var checkBox = sender as CheckBox;
			var tagItem = checkBox.Tag as TagItem;
			if (tagItem != null)
			{
				tagItem.AllItemsCheckedCheckEnabled = false;
				SetTagTableUseAll(tagItem.tableName, checkBox.Checked, null);
				tagItem.AllItemsCheckedCheckEnabled = true;
			}
		}

		/// <summary>
		/// ItemCheck fires before the item changes, so the new state is read from NewValue. The row
		/// is written only when still attached and different, which avoids redundant change events.
		/// </summary>
		private void lv_ItemCheck(object sender, ItemCheckEventArgs e)
		{
			bool check = e.NewValue == CheckState.Checked;
			DataRow rowView = ((ListView)sender).Items[e.Index].Tag as DataRow;
			if (rowView != null && rowView.RowState != DataRowState.Detached && (bool)rowView[TGIndices.Flags_GENERATE_VIEW] != check)
			{
				rowView[TGIndices.Flags_GENERATE_VIEW] = check;
			}
		}

		/// <summary>
		/// A null event means the initial load: everything is built from the registered views.
		/// </summary>
		public override void SetData(SetDataEvent e)
		{
			if (e == null)
			{
				// Resets the storage address that GenDirCtrl's file dialog uses as its root,
				// before the rows are built.
				GenDirCtrl.storageAddr = new AdminAPI.Cdri.CdriStorageAddr(String.Empty, 4);
				ProcessGenDirsFromDv();
				ProcessTagItemsFromDv();
				return;
			}

			switch (e.m_Type)
			{
				case SetDataEventType.Changed:
					if (e.m_Row.Table.TableName == "ELLELIX_SEST_GEN_DIRS")
					{
						// Changes to root-directory rows go to the matching control by id; an
						// unknown id is ignored.
						decimal id = GenDir.GetId(e.m_Row);
						GenDirCtrl gdc;
						if (genDirControls.TryGetValue(id, out gdc))
						{
							// Assigning Data re-reads the state and delete flag and refreshes the
							// row's controls through OnDataSet.
							gdc.Data = e.m_Row;
						}
					}
					else
					{
						ProcessTagItemChange(e.m_Row);
					}
					break;
				case SetDataEventType.Added:
					{
						TagItem tagItem;
						if (tagItemByTableName.TryGetValue(e.m_Row.Table.TableName, out tagItem))
						{
							int count;
							CreateLVI(e.m_Row, tagItem.listView, out count);
							// The total is kept incrementally; for example 8 plus a new row
							// counting 2 gives 10.
							tagItem.SumTotal += count;
							tagItem.m_lblSumTotal.Text = tagItem.SumTotal.ToString();
						}
						else if (e.m_Row.Table.TableName == "ELLELIX_SEST_GEN_DIRS")
						{
							// New root directories are appended as a new table row without
							// rebuilding the others.
							GenDirCtrl gdc = new GenDirCtrl(e.m_Row, m_tableLayout);

							gdc.CheckedListBox = m_checkedListBox;

							genDirControls[gdc.Id] = gdc;
						}
					}
					break;
				case SetDataEventType.Removed:
					// Removal rebuilds the whole affected side instead of dropping one row; for
					// tags this reloads every tag list and recomputes each SumTotal.
					if (e.m_Row.Table.TableName == "ELLELIX_SEST_GEN_DIRS")
					{
						ProcessGenDirsFromDv();
					}
					else
					{
						ProcessTagItemsFromDv();
					}
					break;
				case SetDataEventType.Reset:
					ProcessGenDirsFromDv();
					ProcessTagItemsFromDv();
					break;
				default:
					break;
			}
		}
	}
}
