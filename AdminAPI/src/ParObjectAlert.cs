/*
 * Exposes one alert tone as an editable one-row, one-column table. The row mirrors the
 * CCT_OBJECT_ALERTS row that matches the destination type, the parent view's provided id and the
 * tone type, with -1 meaning no such row. Edits flow back: -1 deletes the matching row, another
 * value updates it or inserts a new one that InsertDone fills. The m_Change flag stops the two
 * ListChanged handlers from feeding each other.
 */
using System;
using System.Data;
using System.Windows.Forms;

using Wrapper;
using CommonUtils;

namespace AdminAPI
{
    public class ParObjectAlert : DbNeededPar
    {
        /// <summary>
        /// Local single-row table holding the decimal tone; it stays null when CCT_OBJECT_ALERTS is
        /// unavailable.
        /// </summary>
        private System.Data.DataTable m_Table;
        private string m_DestType;
        private string m_Par;
        private string m_ToneType;

        /// <summary>
        /// Filtered view of CCT_OBJECT_ALERTS holding at most the matching alert in use.
        /// </summary>
        private System.Data.DataView m_MainView;
        /// <summary>
        /// Set while code itself writes either table, so the ListChanged handlers ignore those
        /// writes.
        /// </summary>
        bool m_Change;

        protected void SetValue()
        {
            if (m_MainView == null)
            {
                return;
            }
            m_Change = true;
            if (m_MainView.Count == 0)
            {
              // No matching alert is shown as -1.
              m_Table.Rows[0][0] = -1;
            }
            else
            {
                m_Table.Rows[0][0] = m_MainView[0].Row["Tone"];
            }
            m_Change = false;
        }

        protected override void SetDataView()
        {
            // Any early return below leaves the view null.
            m_DataView = null;
            if (m_Table == null)
            {
                return;
            }
            System.Data.DataTable table = GetTable("CCT_OBJECT_ALERTS");
            if (table == null)
            {
                return;
            }
            IDbCommonView parentView = m_View.GetParentView();
            if (parentView == null)
            {
              return;
            }
            object par = parentView.GetProvidedPar(m_Par);
            // The id must be a decimal; any other type yields no view.
            if (par == null || !(par is Decimal))
            {
                return;
            }
       
            // For dest_type "A", a par value of 12 and tone_type "B" this gives: Dest_Type='A' AND
            // Dest_Id=12 AND Type='B'.
            string filter = String.Format("Dest_Type='{0}' AND Dest_Id={1} AND Type='{2}'", m_DestType, par.ToString(), m_ToneType);
            m_MainView = new System.Data.DataView(table, filter, "", System.Data.DataViewRowState.CurrentRows);
            // The row is loaded before either handler is attached, so the first fill raises no
            // write-back.
            SetValue();
            m_MainView.ListChanged += new System.ComponentModel.ListChangedEventHandler(MainViewListChanged);

            m_DataView = new System.Data.DataView(m_Table);
            m_DataView.ListChanged += new System.ComponentModel.ListChangedEventHandler(DataViewListChanged);
        }

        private void MainViewListChanged(object sender, System.ComponentModel.ListChangedEventArgs e)
        {
            if (!m_Change)
            {
              SetValue();
            }
        }

        private void InsertDone()
        {
            // m_LastInserted is the row created by the Insert issued from DataViewListChanged.
            if (m_LastInserted == null)
            {
              return;
            }
            IDbCommonView parentView = m_View.GetParentView();
            if (parentView == null)
            {
              return;
            }
            object par = parentView.GetProvidedPar(m_Par);
            if (par == null || !(par is Decimal))
            {
              return;
            } 
            // The flag keeps MainViewListChanged from copying the half-filled row back into
            // m_Table.
            m_Change = true;
            m_LastInserted["Dest_Type"] = m_DestType;
            m_LastInserted["Dest_Id"] = par;
            m_LastInserted["Type"] = m_ToneType;
            m_LastInserted["Tone"] = m_Table.Rows[0][0];
            m_Change = false;
        }

        private void DataViewListChanged(object sender, System.ComponentModel.ListChangedEventArgs e)
        {
            if (!m_Change)
            {
                m_Change = true;

                // The cast holds because the column is typed Decimal, so the -1 set in the
                // constructor is stored as a decimal.
                if ((Decimal)m_Table.Rows[0][0] == -1)
                {
                    // Deletion and insertion are skipped while m_Update is set, but an existing
                    // row's Tone is still updated in place.
                    if (m_MainView.Count > 0 && !m_Update)
                    {
                        Begin(null);
                        Delete(m_MainView[0].Row);
                        End();
                    }
                }
                else
                {
                    if (m_MainView.Count == 0)
                    {
                        if (!m_Update)
                        {
                            Begin(new WrapperVoidDel(InsertDone));
                            Insert("CCT_OBJECT_ALERTS", "");
                            End();
                        }
                    }
                    else
                    {
                        m_MainView[0].Row["Tone"] = m_Table.Rows[0][0];
                    }
                }
                m_Change = false;
            }
        }


        protected override void CacheData()
        {
            Begin(new WrapperVoidDel(CacheDataDone));
            ReadRows("CCT_OBJECT_ALERTS", "");
            End();
        }

        public ParObjectAlert(DbBasicView view, string dest_type, string par, string tone_type)
            : base(view)
        {
            m_DestType = dest_type;
            m_Par = par;
            m_ToneType = tone_type;

            // Without the table the parameter is marked inaccessible and m_Table stays null, so
            // SetDataView never creates a view.
            if (GetTable("CCT_OBJECT_ALERTS") == null)
            {
                this.Inaccessible();
                return;
            }

            m_Table = new System.Data.DataTable();
            m_Table.Columns.Add(new System.Data.DataColumn("Tone", typeof(System.Decimal)));
            System.Data.DataRow new_row = m_Table.NewRow();
            // Starts as -1, meaning no alert, until SetValue loads the real tone.
            new_row[0] = -1;
            m_Table.Rows.Add(new_row);
        }
    }
}
