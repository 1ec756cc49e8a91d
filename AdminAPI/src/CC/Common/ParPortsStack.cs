/*
 * Grid column item for the Stack column. It paints the stack name in that stack's color, and lets
 * only Pri and RawDl rows be edited, through a combo holding just those two values. BeginEdit
 * fills the grid's combo box and selects the row's current value; EndEdit writes the chosen item
 * back to the row. In a ParPorts table, a changed value there raises StackE1Changed. Rows whose
 * Stack reads as UNMAPPED show empty text and are not painted.
 */
namespace AdminAPI.CC.Common
{
    using CommonUtils;
    using System.Data;
    using System.Drawing;
    using System.Windows.Forms;
    using Wrapper;

    public class ParPortsStack : FastDataGridItem
    {
        /// <summary>
        /// Static items shared by every instance; each carries its StackType and displays that
        /// stack's text.
        /// </summary>
        private static StackComboItem _dss1Item = new StackComboItem(StackType.Pri);
        private static StackComboItem _rawDlItem = new StackComboItem(StackType.RawDl);

        public ParPortsStack()
        {
            base.IsTextNational = true;
            base.HeaderText = "NS_HW_STACK";
            base.ColumnName = "Stack";
            base.Width = 60;
            base.ItemDraw = true;
        }

        /// <summary>
        /// Returns true only for Pri and RawDl rows, after loading the combo; every other stack
        /// stays read-only.
        /// </summary>
        public override bool BeginEdit(DataRow row)
        {
            StackType type = (StackType) row["Stack"];
            if ((type == StackType.RawDl) || (type == StackType.Pri))
            {
                this.FillCombo(type);
                return true;
            }
            return false;
        }

        private void FillCombo(StackType sel)
        {
            ComboBox comboBox = base.Grid.GetComboBox();
            comboBox.Items.Clear();
            comboBox.Items.Add(_dss1Item);
            comboBox.Items.Add(_rawDlItem);
            // The combo starts on the row's current stack, so ending the edit without a change
            // writes back the same value.
            comboBox.SelectedItem = (sel == StackType.Pri) ? ((object) _dss1Item) : ((object) _rawDlItem);
            base.Grid.SetComboBox();
        }

        public override void EndEdit(DataRow row)
        {
            StackType type = (StackType) row["Stack"];
            // Only rows that were Pri or RawDl take the combo value, which matches the rows
            // BeginEdit opened.
            if ((type == StackType.RawDl) || (type == StackType.Pri))
            {
                row["Stack"] = this.GetSelectedItem();
            }
        }

        public override string Get(DataRow row, bool edit)
        {
            if (row["Stack"].ToString() == "UNMAPPED")
            {
                return "";
            }
            return StackTypeDef.GetText((StackType) row["Stack"]);
        }

        private StackType GetSelectedItem()
        {
            return ((StackComboItem) base.Grid.GetComboBox().SelectedItem)._stack;
        }

        public override void Paint(Graphics g, DataRow row, Rectangle rect, bool selected)
        {
            // UNMAPPED rows are left blank instead of being cast to StackType.
            if (row["Stack"].ToString() != "UNMAPPED")
            {
                StackType stack = (StackType) row["Stack"];
                Color foreground = StackTypeDef.GetColor(stack);
                string text = StackTypeDef.GetText(stack);
                // A selected row uses the system selection colors instead of the stack color.
                if (selected)
                {
                    TextRenderer.DrawText(g, text, base.Grid.Font, rect, SystemColors.ActiveCaptionText, SystemColors.ActiveCaption, TextFormatFlags.VerticalCenter);
                }
                else
                {
                    TextRenderer.DrawText(g, text, base.Grid.Font, rect, foreground, base.Grid.BackColor, TextFormatFlags.VerticalCenter);
                }
            }
        }

        /// <summary>
        /// Combo entry wrapping a StackType; ToString supplies the text the combo displays.
        /// </summary>
        private class StackComboItem
        {
            public StackType _stack;

            public StackComboItem(StackType stack)
            {
                this._stack = stack;
            }

            public override string ToString()
            {
                return StackTypeDef.GetText(this._stack);
            }
        }
    }
}
