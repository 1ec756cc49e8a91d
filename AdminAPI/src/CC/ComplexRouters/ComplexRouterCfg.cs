/*
 * Adds nothing to RouterCfg; its constructor only calls the parameterless base constructor.
 */
using System.Windows.Forms;
using Wrapper;
using AdminAPI.CC.Routers;

namespace AdminAPI.CC.ComplexRouters
{
    public class ComplexRouterCfg : RouterCfg
    {
        public ComplexRouterCfg()
            : base()
        {
        }
    }
}
