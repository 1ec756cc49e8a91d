/*
 * Hosts a scanner list beside a scanner properties panel in a split view. The constructor chains
 * the views (main, then list, then properties), forwards the list's multiselect changes to the
 * properties view and hands it the list. Init starts the scanner and Bonjour enumerators for this
 * view, and BeforeDispose stops them and removes the resize handler. Rename edits a name column in
 * place with a duplicate check, and On_InsertConn_End selects the newly inserted connection in the
 * list.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using ZaldeDex.Common;
using Wrapper;

namespace ZaldeDex.Speakers
{
    public partial class ScannerMain : NetSpkMainView
    {
        public ScannerMain()
        {
            InitializeComponent();
            AddChildView(scannerList1);
            scannerList1.AddChildView(scannerProp1);
            scannerList1.MultiselectChanged += scannerProp1.MultiselectChanged;
            scannerProp1.m_ScannerList = scannerList1;
            BeforeDispose += ScannerMain_BeforeDispose;
        }

        public override void Init()
        {
            base.Init();
            Resize += ScannerMain_Resize1;
            Wrapper.Scanner.ScannerExternal.EnableEnumerator(this);
            Wrapper.Scanner.ScannerExternal.EnableBonjourEnumerator(this);
        }

        void ScannerMain_Resize1(object sender, EventArgs e)
        {
            // Acts only when Panel1 has grown wider than the whole container and the container
            // still fits both minimum sizes plus the splitter; the splitter is then moved to leave
            // 100 pixels on the right.
            if (splitContainer1.Panel1.Width > splitContainer1.Width && splitContainer1.Width >= splitContainer1.Panel1MinSize + splitContainer1.Panel2MinSize + splitContainer1.SplitterWidth)
                splitContainer1.SplitterDistance = splitContainer1.Width - 100;
        }

        void ScannerMain_BeforeDispose()
        {
            Resize -= ScannerMain_Resize1;
            Wrapper.Scanner.ScannerExternal.DisableEnumerator(this);
            Wrapper.Scanner.ScannerExternal.DisableBonjourEnumerator(this);
        }
        private static void Rename(ListViewItem lvi, DataRow dr, string columnName)
        {
            if (lvi == null || dr == null) return;
            ListView lv = lvi.ListView;
            string oldText = Utils.GetValueFromDBObject(dr[columnName], "NO NAME");
            string name = oldText;

            Rectangle r = lvi.GetBounds(ItemBoundsPortion.Label);
            Point p = lv.PointToScreen(r.Location);
            if (TextEditDlg.GetTextFromUser(ref name, p, r.Size) && !string.IsNullOrEmpty(name))
                while (Utils.NameExists(name, dr.Table.TableName, columnName) && name != oldText)
                {
                    MessageBox.Show(string.Format(CommonUtils.National.GetText("DLG_NAME_ALREADY_EXISTS"), name));
                    name = TextEditDlg.GetTextFromUser(ref name, p, r.Size)?name:oldText;
                }
            else
                name = oldText;
            dr[columnName] = name;
        }

        void On_InsertConn_End(DbXmlTask task)
        {
            decimal connId = -1;
            if (task == null)
                return;
            connId = (decimal)task.GetVar("InsertScanner_connId", true);
            // A connId of -1 or lower leaves the current selection unchanged.
            if (connId <= -1)
                return;
            scannerList1.listView1.SelectedItems.Clear();
            foreach (ListViewItem lvi in scannerList1.listView1.Items)
            {
                // Matches on column 0 of each item's row, and only the first match is selected.
                if ((decimal)((DataRow)lvi.Tag)[0] == connId)
                {
                    lvi.Selected = true;
                    break;
                }
            }
        }
    }
}
