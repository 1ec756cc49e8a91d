/*
 * Grid column item that paints a port's State, translated through the key PS_PORT_STATE_ plus the
 * state text when that text exists and drawn raw otherwise. Unselected rows whose StateAttr is
 * ERROR are drawn in red.
 */
namespace AdminAPI.CC.Common
{
    using CommonUtils;
    using System.Data;
    using System.Drawing;
    using System.Windows.Forms;
    using Wrapper;

    public class ParPortsState : FastDataGridItem
    {
        public ParPortsState()
        {
            base.IsTextNational = true;
            base.HeaderText = "NS_HW_STATE";
            base.ColumnName = "State";
            base.Width = 180;
            base.ItemDraw = true;
        }

        public override void Paint(Graphics g, DataRow row, Rectangle rect, bool selected)
        {
            string text = row["State"].ToString();
            string str2 = "PS_PORT_STATE_" + text;
            // For example, State NOT_DETECTED looks up PS_PORT_STATE_NOT_DETECTED; if that text is
            // missing, NOT_DETECTED itself is drawn.
            if (National.TextExists(str2))
            {
                text = National.GetText(str2);
            }
            // Selection colors take precedence, so a selected error row is not shown in red.
            if (selected)
            {
                TextRenderer.DrawText(g, text, base.Grid.Font, rect, SystemColors.ActiveCaptionText, SystemColors.ActiveCaption, TextFormatFlags.VerticalCenter);
            }
            else
            {
                Color foreground = base.Grid.ForeColor;
                if (row["StateAttr"].ToString() == "ERROR")
                {
                    foreground = Color.Red;
                }
                TextRenderer.DrawText(g, text, base.Grid.Font, rect, foreground, base.Grid.BackColor, TextFormatFlags.VerticalCenter);
            }
        }
    }
}
