using System.Windows.Forms;

namespace ZaldeDex.Sources.HWInput
{
    /// <summary>
    /// Properties of a user used as a source: its ELLELIX_SRVT_USERS record and, below, its
    /// connection parameters (ConnectionProp with the VirtualUser preset).
    /// </summary>
    public class VirtualUser : SourcePropView
    {
        private ConnectionProp m_Connection;

        public VirtualUser()
            : base(Constants.ELLELIX_SRVT_USERS.TableName, "UserId", "pName")
        {
            m_Connection = new ConnectionProp();
            m_Connection.m_Parameter = ConnectionProp.ConnectionPreset.VirtualUser;
            m_Connection.Dock = DockStyle.Bottom;
            Controls.Add(m_Connection);
            AddChildView(m_Connection);
        }
    }
}
