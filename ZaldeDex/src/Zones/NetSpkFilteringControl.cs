/*
 * Grid column filter control that closes its surrounding Popup once the user applies or clears a
 * filter. The base class handles the filter first; then CloseFilter looks up the nearest Popup
 * ancestor and sets IsOpen to false, doing nothing when there is none.
 */
using System.Windows.Controls.Primitives;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace ZaldeDex.Zones
{
    /// <summary>
    /// filtering control for gridview with changed style
    /// </summary>
    public class NetSpkFilteringControl : FilteringControl
    {
        public NetSpkFilteringControl(GridViewColumn column)
            : base(column)
        {
        }
        
        protected override void OnApplyFilter()
        {
            base.OnApplyFilter();
            CloseFilter();
        }

        protected override void OnClearFilter()
        {
            base.OnClearFilter();
            CloseFilter();
        }

        private void CloseFilter()
        {
            Popup parent = this.ParentOfType<Popup>();
            if (parent != null)
            {
                parent.IsOpen = false;
            }
        }
    }
}
