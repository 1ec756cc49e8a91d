using System.Data;
using System.Windows.Controls;
using ZaldeDex.Sessions.Pots;

namespace ZaldeDex.Sessions
{
    /// <summary>
    /// Panel of a freeride session (a user's own session): it has no source pots, only its
    /// freeride master pot, whose name comes from the user source (SessionContext.Name).
    /// </summary>
    public partial class SessionPropFreerideWPF : BasicSessionPropWPF
    {
        public SessionPropFreerideWPF()
        {
            InitializeComponent();
            MasterPotFreerideWPF masterPot = new MasterPotFreerideWPF();
            MasterPot = masterPot;
            spPots.Children.Add(masterPot);
        }

        public override void Initialize(DataRow drv, DataRow drvVol, DataRow drvInfo)
        {
            SessionHolder.SetData(drv);
        }

        public override void Scale(int factor)
        {
            spPots.LayoutTransform = GetScaleTransform(factor);
        }

        /// <summary>
        /// The master pot, so that the session's rows reach it.
        /// </summary>
        public override UIElementCollection Pots
        {
            get { return spPots.Children; }
        }
    }
}
