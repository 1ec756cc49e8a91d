/*
 * Fills a list view with one tile per offline action row and publishes the selected action's ids
 * as provided parameters of the owning view. SetData rebuilds the items from the registered source
 * parameter and keeps the selection by id across the rebuild. Selection changes reach
 * SetProvidedPars on two paths: right-click and keyboard changes go through SelectedIndexChanged
 * at once, and left-click changes go through MouseUp. With no single selection, the ids are reset
 * to -1.
 */
using Wrapper;
using CommonUtils;
using System;
using System.Data;
using System.Windows.Forms;
using App;

namespace ZaldeDex.Offline
{
    public class AssignOfflineList : DbAssignCommon
    {
        /// <summary>
        /// List view owned by the host control; this class fills it and reacts to its selection.
        /// </summary>
        private ListView m_listView;
        /// <summary>
        /// Index returned by AddPar, used by SetData to fetch the action rows.
        /// </summary>
        private int m_ActionSrcPar;

        /// <summary>
        /// Item seen at the last SelectedIndexChanged, so the same selection is not published
        /// twice.
        /// </summary>
        private OfflineListItem m_oldSelectedSLI;

        public AssignOfflineList(DbBasicView view, ListView listView, int actionSrcPar)
            : base(view)
        {
            m_listView = listView;

            // Registers the source parameter with the three columns it is expected to carry and
            // keeps the returned index.
            m_ActionSrcPar = AddPar(actionSrcPar,
                true,
                new DbAssignColumn("ActionId", typeof(decimal)),
                new DbAssignColumn("TaskId", typeof(decimal)),
                new DbAssignColumn("pName", typeof(string))
            );

            // SelectedItem treats anything but exactly one selected item as no selection, so
            // single selection keeps that rule simple.
            m_listView.MultiSelect = false;
            m_listView.SelectedIndexChanged += new EventHandler(m_listView_SelectedIndexChanged);
            m_listView.MouseUp += new MouseEventHandler(m_listView_MouseUp);
        }

        void m_listView_MouseUp(object sender, MouseEventArgs e)
        {
            // A left-button selection is skipped in SelectedIndexChanged and published here, once
            // the button is released.
            SetProvidedPars();
        }

        private void ClearProvidedPars()
        {
            // -1 is the "nothing selected" value for all three ids.
            m_View.SetProvidedPar("ActionId", Decimal.MinusOne);
            m_View.SetProvidedPar("TaskId", Decimal.MinusOne);
            m_View.SetProvidedPar("SyncTaskId", Decimal.MinusOne);
        }

        private OfflineListItem SelectedItem()
        {
            int nSelected = m_listView.SelectedItems.Count;

            // Both zero and several selected items count as no selection.
            if (nSelected != 1)
                return null;

            return m_listView.SelectedItems[0] as OfflineListItem;
        }

        void m_listView_SelectedIndexChanged(object sender, EventArgs e)
        {
            OfflineListItem sli = SelectedItem();

            //kvuli starteru context menu
            if (Control.MouseButtons != MouseButtons.Left &&
                sli != null && sli != m_oldSelectedSLI)
            {
                SetProvidedPars();
            }

            // Updated on every change, including to null, so reselecting the same item later
            // counts as a change.
            m_oldSelectedSLI = sli;
        }

        private void SetProvidedPars()
        {
            OfflineListItem sli = SelectedItem();
            if (sli == null)
            {
                ClearProvidedPars();
                return;
            }

            // TaskId and SyncTaskId are unboxed as decimal, so the row must hold decimal values
            // there; a DBNull throws InvalidCastException.
            m_View.SetProvidedPar("ActionId", sli.Id);

            m_View.SetProvidedPar("TaskId", (decimal)sli.Data["TaskId"]);
            m_View.SetProvidedPar("SyncTaskId", (decimal)sli.Data["SyncTaskId"]);
        }

        public void Update()
        {
            // SetData does not use its event argument, so null only forces a reload.
            SetData(null);
        }

        public override void SetData(SetDataEvent e)
        {
            // Remembers the selected id before Clear drops the items. For example, with id 12
            // selected and a reload that still has row 12, that tile is selected again.
            decimal selectedId = Decimal.MinusOne;

            GetSelectedItem(out selectedId);

            DataView data = GetPar(m_ActionSrcPar);
            // BeginUpdate and EndUpdate suppress redrawing while all items are replaced.
            m_listView.BeginUpdate();
            m_listView.Clear();

            if (data != null)
            {
                // Looked up once and reused for every row.
                int index = data.Table.Columns.IndexOf("ActionId");

                foreach (DataRowView virtualInput in data)
                {
                    OfflineListItem vii = new OfflineListItem((decimal)virtualInput[index], virtualInput);
                    m_listView.Items.Add(vii);

                    vii.ImageIndex = 0;
                }
            }

            if (selectedId != Decimal.MinusOne)
            {
                // The rebuilt item is a new object, so if selecting it raises
                // SelectedIndexChanged, it passes the change check there.
                SetSelectedItem(selectedId);
            }

            m_listView.EndUpdate();

        }

        private void SetSelectedItem(decimal id)
        {
            // Selects only the first item whose id matches; if the id is gone after a reload,
            // nothing is selected.
            foreach (OfflineListItem item in m_listView.Items)
            {
                if (item.Id == id)
                {
                    item.Selected = true;
                    return;
                }
            }
        }

        private void GetSelectedItem(out decimal id)
        {
            foreach (OfflineListItem item in m_listView.Items)
            {
                if (item.Selected)
                {
                    id = item.Id;
                    return;
                }
            }

            // -1 doubles as "none", so an item whose Id is -1 would not be reselected.
            id = Decimal.MinusOne;
        }

    }
}
