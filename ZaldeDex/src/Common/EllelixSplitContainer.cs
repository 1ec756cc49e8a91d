/*
 * SplitContainer that attaches a SplitterActivatePreventer to itself on construction.
 */
using System.Windows.Forms;

namespace ZaldeDex.Common
{
    public partial class EllelixSplitContainer : SplitContainer
    {
        public EllelixSplitContainer()
        {
            InitializeComponent();
        }
    }
}
