/*
 * Lists the holidays stored in the DB_HOLIDAYS table and lets the user add, remove and rename
 * them, or refill them in bulk from an XML file or a chosen profile. Init binds the list box to
 * the table and publishes the selected row's Id as HolidayId for child views. Every bulk path
 * copies the source rows into m_Rows, resets m_Counter to -1 and then runs AddHoliday. AddHoliday
 * adds one row and passes itself as the executor callback, so rows are inserted one after another
 * until the copy is used up. The two default paths first run RemoveHolidays, while the two update
 * paths add to the existing holidays.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using Wrapper;
using AdminAPI.CC.Xml;
using CommonUtils;
using AdminAPI.CC.Common;

namespace AdminAPI.Misc.TimeConditions
{
    [Description("Seznam svátků.")]
    public class HolidayList : DbBasicView
    {
        /// <summary>
        /// Public so HolidayParams can make it reload; it stays null until Init runs.
        /// </summary>
        public DbAssignListBox m_ListBox;
        /// <summary>
        /// Index returned by AddNeededPar for the holidays parameter; also given to the delete
        /// confirmation before a bulk replacement.
        /// </summary>
        int m_Holidays;
        /// <summary>
        /// Position in m_Rows of the row being added; -1 before a run, so the first AddHoliday call
        /// moves it to 0.
        /// </summary>
        private int m_Counter = -1;//Slouzi pro vkladani zaznamu u defaultu
        /// <summary>
        /// Profile dialog kept after it closes, because initDone reads its comboBox1 later, inside
        /// a callback.
        /// </summary>
        private CCInitXmlProfile m_Init = null;
        /// <summary>
        /// Load id returned by DbXmlExecutor.AddFile, used to unload the file's items.
        /// </summary>
        private int m_Handle;
        /// <summary>
        /// Rows copied from the source table when a bulk run starts; AddHoliday walks them by
        /// m_Counter.
        /// </summary>
        private DataRow[] m_Rows;
        private System.ComponentModel.IContainer components;
        private ContextMenuStrip contextMenuStrip;
        private ExtendedListBox listBox;
        private ToolStripMenuItem ctxMenuAdd;
        private ToolStripMenuItem ctxMenuRemove;
        private ToolStripSeparator toolStripMenuItem1;
        private ToolStripMenuItem aktualizujZeSouboruToolStripMenuItem;
        private ToolStripMenuItem přejmenovatToolStripMenuItem;
        private ToolStripMenuItem inicializaceToolStripMenuItem;
        private ToolStripMenuItem aktualizaceToolStripMenuItem;
        private ToolStripMenuItem aktualizaceZeSouboruToolStripMenuItem;

        public HolidayList()
        {
            InitializeComponent();
        } // constructor

        public override void Init()
        {
            m_Holidays = this.AddNeededPar("DB_HOLIDAYS", "", "Id,Name,Time_Year,Time_Month,Time_Day", null, "Time_Year,Time_Month,Time_Day");
            this.m_ListBox = new DbAssignListBox(this, this.listBox);
            // Publishes the selected item's id as HolidayId, which HolidayParams reads through
            // Par(HolidayId).
            this.m_ListBox.AddProvidedPars("HolidayId");
            // Items show the Name column and are keyed by Id.
            this.m_ListBox.AddParFiller(this.m_Holidays, null, "Name", new string[] { "Id" });
            this.AddAssign(this.m_ListBox);
        } // HolidayList.Init

        private void contextMenuStrip_Opening(object sender, CancelEventArgs e)
        {
            // Remove is offered only while an item is selected.
            this.ctxMenuRemove.Enabled = this.listBox.SelectedIndex >= 0;
        } // contextMenuStrip_Opening

        private void ctxMenuAdd_Click(object sender, EventArgs e)
        {
            // The new holiday gets year 0, month 1 and day 1, which AssignHoliday shows as 1
            // January of the current year with the yearly box checked.
            this.m_ListBox.Insert("Name", "", "HOLIDAY_0", new DbColFill("Time_Year", 0m), new DbColFill("Time_Month", 1m), new DbColFill("Time_Day", 1m));
        }

        private void ctxMenuRemove_Click(object sender, EventArgs e)
        {
            this.m_ListBox.Delete(null);
        }

        private void aktualizujZeSouboruToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Stops unless the user agrees to delete the current holidays, since this path
            // replaces them all.
            if (!AdminAPI.CC.Common.Utils.ConfirmDeleteDialog(this, m_Holidays)) return;

            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Filter = "XML file [*.xml]|*.xml";
            ofd.RestoreDirectory = true;

            // Reset before the dialog so the first AddHoliday callback starts at row 0.
            this.m_Counter = -1;

            if (ofd.ShowDialog() == DialogResult.OK)
            {
                DbXmlTable tbl;
                string fileName = new FileInfo(ofd.FileName).Name;

                tbl = DbXmlExecutor.GetTable(fileName + "_HOLIS");

                // A table named after the file plus _HOLIS may already be loaded from an earlier
                // file; the user must agree to overwrite it, and its items are unloaded before the
                // new file is added.
                if (tbl != null)
                {
                    if (!DbYesNoForm.Question("HOLIDAY_OVERWRITE_FACTORY_DEFAULT_CAPTION", "HOLIDAY_OVERWRITE_FACTORY_DEFAULT_TEXT"))
                        return;
                    DbXmlExecutor.DeleteItems(tbl.m_LoadId);
                } // if

                this.m_Handle = DbXmlExecutor.AddFile(ofd.FileName);
                // Looked up again after AddFile has loaded the file; null here means the file has
                // no such table.
                tbl = DbXmlExecutor.GetTable(fileName + "_HOLIS");

                if (tbl != null)
                {
                    m_Rows = tbl.Select();

                    // AddHoliday is the callback of the removal, so adding starts only after the
                    // existing holidays are gone.
                    DbXmlExecutor.Execute("RemoveHolidays", new DbXmlTaskDone(this.AddHoliday));
                    DbXmlExecutor.DeleteItems(m_Handle);
                }
                else
                {
                    // The error text receives the name of the table that was not found.
                    DbMessageBox mb = new DbMessageBox(String.Format(National.GetText("HOLIDAY_ERROR_TABLE_NOT_FOUND"), fileName + "_HOLIS"), National.GetText("COMMON_ERROR"), false);
                    mb.ShowDialog();
                } // if-else
            } // if
        } // aktualizujZeSouboruToolStripMenuItem_Click

        /// <summary>
        /// Adds m_Rows[m_Counter] through the AddHoliday task and registers itself as that task's
        /// callback, so each finished insert starts the next one. The task argument is not used,
        /// which lets callers start the chain with null. When the counter reaches the row count,
        /// the items loaded under m_Handle are unloaded and the chain ends; with no rows this
        /// happens on the first call.
        /// </summary>
        private void AddHoliday(DbXmlTask task)
        {
            this.m_Counter++;
            if (this.m_Counter == this.m_Rows.Length)
            {
                DbXmlExecutor.DeleteItems(m_Handle);
                return;
            } // if

            decimal month;
            decimal day;
            // The Ext column selects a computed date; any other value takes Month and Day from the
            // row as decimals.
            switch ((string)m_Rows[this.m_Counter]["Ext"])
            {
                case "S.E":
                    // Dates that move with Easter are computed for the current year only.
                    DateTime easterSunday = CommonUtils.Utils.ComputeEasterDate(DateTime.Now.Year);
                    month = easterSunday.Month;
                    day = easterSunday.Day;
                    break;
                case "M.E":
                    DateTime easterMonday = CommonUtils.Utils.ComputeEasterDate(DateTime.Now.Year);
                    easterMonday = easterMonday.AddDays(1);
                    month = easterMonday.Month;
                    day = easterMonday.Day;
                    break;
                case "F.E":
                    DateTime easterForGoodFriday = CommonUtils.Utils.ComputeEasterDate(DateTime.Now.Year);
                    // Two days back from Easter Sunday. Easter falls only in March or April, so a
                    // result of zero or less lies in March, which has 31 days. Example: Easter on
                    // 1 April gives -1, so month 3 and day 30.
                    decimal goodFridayDay = easterForGoodFriday.Day - 2;
                    if (goodFridayDay <= 0)
                    {
                        month = easterForGoodFriday.Month - 1;
                        day = goodFridayDay + 31;
                    }
                    else
                    {
                        day = goodFridayDay;
                        month = easterForGoodFriday.Month;
                    } // if-else
                    break;
                case "T.E":
                    DateTime easterForMaundyThursday = CommonUtils.Utils.ComputeEasterDate(DateTime.Now.Year);
                    // Same wrap as the case above, but three days back: Easter on 2 April gives
                    // -1, so 30 March.
                    decimal maundyThursdayDay = easterForMaundyThursday.Day - 3;
                    if (maundyThursdayDay <= 0)
                    {
                        month = easterForMaundyThursday.Month - 1;
                        day = maundyThursdayDay + 31;
                    }
                    else
                    {
                        day = maundyThursdayDay;
                        month = easterForMaundyThursday.Month;
                    } // if-else
                    break;
                default:
                    month = (decimal)m_Rows[this.m_Counter]["Month"];
                    day = (decimal)m_Rows[this.m_Counter]["Day"];
                    break;

            }//switch
            // Year 0 is passed for every row, so imported holidays are stored as recurring every
            // year.
            DbXmlExecutor.Execute("AddHoliday", new DbXmlTaskDone(this.AddHoliday), (string)m_Rows[this.m_Counter]["Name"], 0m, month, day);

        }//addHoliday

        private void přejmenovatToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Edits the Name column of the selected item, using the same HOLIDAY_0 key as Insert.
            this.m_ListBox.Rename("Name", "HOLIDAY_0");
        }

        private void inicializaceToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Same confirmation as the file default, because the holidays are removed before the
            // profile is loaded.
            if (!AdminAPI.CC.Common.Utils.ConfirmDeleteDialog(this, m_Holidays)) return;

            this.m_Init = new CCInitXmlProfile("CCInitHolidaysProfile");

            if (this.m_Init.ShowDialog() != DialogResult.OK) return;

            // initDone runs only after the removal finishes.
            DbXmlExecutor.Execute("RemoveHolidays", new DbXmlTaskDone(this.initDone));
        } // inicializaceToolStripMenuItem_Click

        /// <summary>
        /// Executes the profile selected in m_Init's comboBox1 and passes the result to
        /// StartAdding; both menu paths set m_Init and close the dialog before this runs.
        /// </summary>
        public void initDone(DbXmlTask task)
        {
            DbXmlExecutor.Execute(this.m_Init.comboBox1, new DbXmlTaskDone(this.StartAdding));
        } // initDone

        private void StartAdding(DbXmlTask task)
        {
            // A null task gives no table name to read, so nothing is added.
            if (task == null) return;
            this.m_Counter = -1;


            // The executed profile names the table to load in its table_name variable.
            DbXmlTable tbl = DbXmlExecutor.GetTable((string)task.GetVar("table_name", false));
            if (tbl == null)
                return;
            this.m_Rows = tbl.Select();
            // Starts the AddHoliday chain on the copied rows.
            AddHoliday(null);
        } // StartAdding
        private void aktualizaceToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Like the default path, but without confirmation or RemoveHolidays, so the profile's
            // holidays are added to the existing ones.
            this.m_Init = new CCInitXmlProfile("CCInitHolidaysProfile");

            if (this.m_Init.ShowDialog() == DialogResult.OK) this.initDone(null);
        }

        private void aktualizaceZeSouboruToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Filter = "XML file [*.xml]|*.xml";
            // Same file load as the default-from-file path, minus the delete confirmation and
            // RemoveHolidays, so the file's holidays are added to the existing ones.
            m_Counter = -1;
            if (ofd.ShowDialog() == DialogResult.OK)
            {
                DbXmlTable tbl = null;
                string fileName = new FileInfo(ofd.FileName).Name;

                tbl = DbXmlExecutor.GetTable(fileName + "_HOLIS");

                if (tbl != null)
                {
                    if (!DbYesNoForm.Question("HOLIDAY_OVERWRITE_FACTORY_DEFAULT_CAPTION", "HOLIDAY_OVERWRITE_FACTORY_DEFAULT_TEXT"))
                        return;
                    DbXmlExecutor.DeleteItems(tbl.m_LoadId);
                } // if

                this.m_Handle = DbXmlExecutor.AddFile(ofd.FileName);
                tbl = DbXmlExecutor.GetTable(fileName + "_HOLIS");

                if (tbl != null)
                {
                    m_Rows = tbl.Select();
                    // Adding starts at once instead of waiting for a removal.
                    AddHoliday(null);
                }
                else
                {
                    DbMessageBox mb = new DbMessageBox(String.Format(National.GetText("HOLIDAY_ERROR_TABLE_NOT_FOUND"), fileName + "_HOLIS"), National.GetText("COMMON_ERROR"), false);
                    mb.ShowDialog();
                } // if-else
            }
        }//aktualizaceZeSouboru

        /// <summary>
        /// Disposes the designer container, which owns the context menu and the list box.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        } // Dispose

        /// <summary>
        /// Builds the docked list box and its context menu; the Insert and Delete keys are bound to
        /// add and remove.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.contextMenuStrip = new ContextMenuStrip(this.components);
            this.ctxMenuAdd = new ToolStripMenuItem();
            this.ctxMenuRemove = new ToolStripMenuItem();
            this.přejmenovatToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripMenuItem1 = new ToolStripSeparator();
            this.inicializaceToolStripMenuItem = new ToolStripMenuItem();
            this.aktualizujZeSouboruToolStripMenuItem = new ToolStripMenuItem();
            this.aktualizaceToolStripMenuItem = new ToolStripMenuItem();
            this.aktualizaceZeSouboruToolStripMenuItem = new ToolStripMenuItem();
            this.listBox = new ExtendedListBox(this.components);
            this.contextMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // contextMenuStrip
            // 
            this.contextMenuStrip.Items.AddRange(new ToolStripItem[] {
                this.ctxMenuAdd,
                this.ctxMenuRemove,
                this.přejmenovatToolStripMenuItem,
                this.toolStripMenuItem1,
                this.inicializaceToolStripMenuItem,
                this.aktualizujZeSouboruToolStripMenuItem,
                this.aktualizaceToolStripMenuItem,
                this.aktualizaceZeSouboruToolStripMenuItem});
            this.contextMenuStrip.Name = "contextMenuStrip";
            this.contextMenuStrip.Size = new Size(196, 186);
            this.contextMenuStrip.Opening += new CancelEventHandler(this.contextMenuStrip_Opening);
            // 
            // ctxMenuAdd
            // 
            this.ctxMenuAdd.Name = "ctxMenuAdd";
            this.ctxMenuAdd.ShortcutKeys = Keys.Insert;
            this.ctxMenuAdd.Size = new Size(195, 22);
            this.ctxMenuAdd.Tag = "COMMON_ADD";
            this.ctxMenuAdd.Text = "Přidat";
            this.ctxMenuAdd.Click += new EventHandler(this.ctxMenuAdd_Click);
            // 
            // ctxMenuRemove
            // 
            this.ctxMenuRemove.Name = "ctxMenuRemove";
            this.ctxMenuRemove.ShortcutKeys = Keys.Delete;
            this.ctxMenuRemove.Size = new Size(195, 22);
            this.ctxMenuRemove.Tag = "COMMON_REMOVE";
            this.ctxMenuRemove.Text = "Odebrat";
            this.ctxMenuRemove.Click += new EventHandler(this.ctxMenuRemove_Click);
            // 
            // přejmenovatToolStripMenuItem
            // 
            this.přejmenovatToolStripMenuItem.Name = "přejmenovatToolStripMenuItem";
            this.přejmenovatToolStripMenuItem.Size = new Size(195, 22);
            this.přejmenovatToolStripMenuItem.Tag = "COMMON_RENAME";
            this.přejmenovatToolStripMenuItem.Text = "Přejmenovat";
            this.přejmenovatToolStripMenuItem.Click += new EventHandler(this.přejmenovatToolStripMenuItem_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new Size(192, 6);
            // 
            // inicializaceToolStripMenuItem
            // 
            this.inicializaceToolStripMenuItem.Name = "inicializaceToolStripMenuItem";
            this.inicializaceToolStripMenuItem.Size = new Size(195, 22);
            this.inicializaceToolStripMenuItem.Tag = "COMMON_CAPTION_DEFAULT";
            this.inicializaceToolStripMenuItem.Text = "Default";
            this.inicializaceToolStripMenuItem.Click += new EventHandler(this.inicializaceToolStripMenuItem_Click);
            // 
            // aktualizujZeSouboruToolStripMenuItem
            // 
            this.aktualizujZeSouboruToolStripMenuItem.Name = "aktualizujZeSouboruToolStripMenuItem";
            this.aktualizujZeSouboruToolStripMenuItem.Size = new Size(195, 22);
            this.aktualizujZeSouboruToolStripMenuItem.Tag = "COMMON_DEFAULT_FROM_FILE";
            this.aktualizujZeSouboruToolStripMenuItem.Text = "Default ze souboru";
            this.aktualizujZeSouboruToolStripMenuItem.Click += new EventHandler(this.aktualizujZeSouboruToolStripMenuItem_Click);
            // 
            // aktualizaceToolStripMenuItem
            // 
            this.aktualizaceToolStripMenuItem.Name = "aktualizaceToolStripMenuItem";
            this.aktualizaceToolStripMenuItem.Size = new Size(195, 22);
            this.aktualizaceToolStripMenuItem.Tag = "COMMON_UPDATE";
            this.aktualizaceToolStripMenuItem.Text = "Aktualizace";
            this.aktualizaceToolStripMenuItem.Click += new EventHandler(this.aktualizaceToolStripMenuItem_Click);
            // 
            // aktualizaceZeSouboruToolStripMenuItem
            // 
            this.aktualizaceZeSouboruToolStripMenuItem.Name = "aktualizaceZeSouboruToolStripMenuItem";
            this.aktualizaceZeSouboruToolStripMenuItem.Size = new Size(195, 22);
            this.aktualizaceZeSouboruToolStripMenuItem.Tag = "COMMON_UPDATE_FROM_FILE";
            this.aktualizaceZeSouboruToolStripMenuItem.Text = "Aktualizace ze souboru";
            this.aktualizaceZeSouboruToolStripMenuItem.Click += new EventHandler(this.aktualizaceZeSouboruToolStripMenuItem_Click);
            // 
            // listBox
            // 
            this.listBox.ContextMenuStrip = this.contextMenuStrip;
            this.listBox.Dock = DockStyle.Fill;
            this.listBox.FormattingEnabled = true;
            this.listBox.IntegralHeight = false;
            this.listBox.Location = new Point(0, 0);
            this.listBox.Name = "listBox";
            this.listBox.Size = new Size(158, 330);
            this.listBox.TabIndex = 1;
            // 
            // HolidayList
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.listBox);
            this.Name = "HolidayList";
            this.Size = new Size(158, 330);
            this.contextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);
        } // InitializeComponent

    } // HolidayList
} // namespace
