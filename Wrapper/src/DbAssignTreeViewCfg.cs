/*
 * Abstract custom item whose selectedNode starts at ulong.MaxValue instead of zero.
 */
using System.Windows.Forms;
using System.Xml.Serialization;
using Wrapper;

namespace Wrapper
{
    public abstract class DbAssignTreeViewCfg : DbCustomItem
    {
        public ulong selectedNode;

        public DbAssignTreeViewCfg()
        {
            selectedNode = ulong.MaxValue;
        }
    }
}
