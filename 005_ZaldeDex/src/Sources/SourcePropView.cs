using System;
using System.Data;
using System.Windows.Forms;
using CommonUtils;
using Wrapper;

namespace ZaldeDex.Sources
{
    /// <summary>
    /// Properties of one source record: the row of the view's table whose key is the provided
    /// parameter (e.g. Par(PortId)), shown as column / value lines. SourcesProp opens the derived
    /// view of the selected source's type; the view follows the selection through the parameter.
    /// </summary>
    public abstract class SourcePropView : DbBasicView
    {
        private readonly string m_TableName;
        private readonly string m_IdPar;
        protected ListView m_List;
        private DataView m_Record;

        protected SourcePropView(string tableName, string idPar)
        {
            m_TableName = tableName;
            m_IdPar = idPar;
            m_List = new ListView();
            m_List.Dock = DockStyle.Fill;
            m_List.View = View.Details;
            m_List.FullRowSelect = true;
            m_List.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            m_List.Columns.Add(National.GetText("SRCS_PROP_COLUMN"), 180);
            m_List.Columns.Add(National.GetText("SRCS_PROP_VALUE"), 300);
            m_List.Name = "m_List";
            Controls.Add(m_List);
        }

        public override void Init()
        {
            base.Init();
            AddNeededPar(m_TableName, "Par(" + m_IdPar + ")", "", OnParChanged);
        }

        private void OnParChanged(object sender, DbNeededParConst.SetDataViewEventArgs args)
        {
            // The lines follow the record while it is shown (a rename changes the row, not the parameter).
            if (m_Record != null)
                m_Record.ListChanged -= View_ListChanged;
            m_Record = args.DataView;
            if (m_Record != null)
                m_Record.ListChanged += View_ListChanged;
            Fill();
        }

        private void View_ListChanged(object sender, System.ComponentModel.ListChangedEventArgs e)
        {
            Fill();
        }

        private void Fill()
        {
            m_List.BeginUpdate();
            m_List.Items.Clear();
            DataView view = m_Record;
            if (view != null && view.Count > 0)
            {
                DataRowView row = view[0];
                foreach (DataColumn col in view.Table.Columns)
                {
                    object value = row[col.ColumnName];
                    ListViewItem item = new ListViewItem(col.ColumnName);
                    item.SubItems.Add(value == null || value == DBNull.Value ? "" : Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));
                    m_List.Items.Add(item);
                }
            }
            m_List.EndUpdate();
        }
    }
}
