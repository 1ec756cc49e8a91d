using System.Windows.Forms;

namespace ZaldeDex.Sources.HWInput
{
    /// <summary>
    /// Properties of a virtual input: its ELLELIX_SRVT_VIRTUAL_INPUTS record and, below, its
    /// connection parameters (ConnectionProp with the VirtualInput preset).
    /// </summary>
    public class VirtualInput : SourcePropView
    {
        private ConnectionProp m_Connection;

        public VirtualInput()
            : base(Constants.ELLELIX_SRVT_VIRTUAL_INPUTS.TableName, "VirtualInputId", "pName")
        {
            m_Connection = new ConnectionProp();
            m_Connection.m_Parameter = ConnectionProp.ConnectionPreset.VirtualInput;
            m_Connection.Dock = DockStyle.Bottom;
            Controls.Add(m_Connection);
            AddChildView(m_Connection);
        }
    }
}
