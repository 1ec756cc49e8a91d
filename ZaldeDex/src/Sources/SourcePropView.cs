using System.Data;
using System.Windows.Forms;
using Wrapper;

namespace ZaldeDex.Sources
{
    /// <summary>
    /// Properties of one source record: the row of the view's table whose key is the provided
    /// parameter (e.g. Par(PortId)). Each given column is edited in a text box (a Flags_ bit in a
    /// check box) bound through the Wrapper, which writes the change into the record (kept by
    /// File › Save). SourcesProp opens the derived view of the selected source's type; the view
    /// follows the selection through the parameter.
    /// </summary>
    public abstract class SourcePropView : DbBasicView
    {
        private readonly string m_TableName;
        private readonly string m_IdPar;
        private readonly string[] m_Columns;
        protected TableLayoutPanel m_Table;

        protected SourcePropView(string tableName, string idPar, params string[] columns)
        {
            m_TableName = tableName;
            m_IdPar = idPar;
            m_Columns = columns;
            m_Table = new TableLayoutPanel();
            m_Table.Dock = DockStyle.Fill;
            m_Table.ColumnCount = 2;
            m_Table.Name = "m_Table";
            Controls.Add(m_Table);
        }

        public override void Init()
        {
            base.Init();
            int par = AddNeededPar(m_TableName, "Par(" + m_IdPar + ")", "");
            foreach (string column in m_Columns)
            {
                Label caption = new Label();
                caption.Text = column;
                caption.AutoSize = true;
                m_Table.Controls.Add(caption);
                if (column.StartsWith("Flags_"))
                {
                    CheckBox check = new CheckBox();
                    m_Table.Controls.Add(check);
                    Assign(check, caption, par, column);
                }
                else
                {
                    TextBox text = new TextBox();
                    text.Width = 300;
                    m_Table.Controls.Add(text);
                    DbAssignControl assign = Assign(text, caption, par, column);
                    if (column == m_Columns[0])
                        text.Validating += delegate { CheckName(text, assign); };
                }
            }
        }

        /// <summary>
        /// The first column is the source's name. A name the list's rename refuses (SourcesList.NameRefused) is
        /// refused here with the same message before the field writes it, and the field shows the record's name again.
        /// After a log out (the field may still hold the focus when the login page takes it) the database is
        /// stopped and there is nothing to check against.
        /// </summary>
        private void CheckName(TextBox text, DbAssignControl assign)
        {
            DataView record = assign.GetPar(0);
            if (WrapperMain.Mode != DbMode.Login && record != null && record.Count > 0 && SourcesList.NameRefused(text.Text, record[0].Row, m_TableName, m_Columns[0]))
                text.Text = assign.Value.ToString();
        }
    }
}
