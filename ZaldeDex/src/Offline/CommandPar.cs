/*
 * Grid column editors for the Command and Par1 columns of offline actions, inserted as the first
 * two grid columns by AddToFastDataGrid. The command column is a combo box filled from the command
 * enum; choosing a different command resets Par1 to -1 for PLAY_LIST and 0 otherwise. How the
 * parameter column edits and shows Par1 depends on the row's command. NONE cannot be edited,
 * PLAY_LIST uses the play-list combo box, and every other command uses a text box holding a
 * non-negative integer.
 */
using System;
using System.Data;
using ElleLix = ZaldeDex.Common.Ellelix;
using Wrapper;

namespace ZaldeDex.Offline
{
    public class CommandPar
    {
        public class FastDataGridCommandPar1 : DbFastDataGridComboBox
        {
            public FastDataGridCommandPar1(DbAssignFastDataGrid grid)
                : base(grid) { }

            public override void EndEdit(DataRow row)
            {
                if (row == null)
                    return;

                System.Windows.Forms.ComboBox cb = Grid.GetComboBox();
                if (cb.SelectedItem != null && cb.SelectedItem is DbFastDataGridComboBox.Item)
                {
                    DbFastDataGridComboBox.Item item = (DbFastDataGridComboBox.Item)cb.SelectedItem;
                    // Par1 is written only when the selection differs, so picking the same command
                    // again keeps the current parameter.
                    if (item.m_Value.ToString() != row[ElleLix.ELLELIX_SRVT_OFFLINE_ACTIONS.Command].ToString())
                    {
                        // change if different
                        row[ElleLix.ELLELIX_SRVT_OFFLINE_ACTIONS.Command] = item.m_Value;
                        switch (item.m_Value.ToString())
                        {
                            // PAUSE shares its branch with default, so every command other than
                            // PLAY_LIST gets Par1 = 0. PLAY_LIST gets -1, the value of the
                            // "COMMON_NONE" entry added to the parameter combo box in
                            // AddToFastDataGrid.
                            case "PAUSE":
                            default:
                                row[ElleLix.ELLELIX_SRVT_OFFLINE_ACTIONS.Par1] = 0;
                                break;

                            case "PLAY_LIST":
                                row[ElleLix.ELLELIX_SRVT_OFFLINE_ACTIONS.Par1] = -1;
                                break;
                        }
                    }
                }
            }
        }

        public class FastDataGridCommandPar2 : DbFastDataGridComboBox
        {
            public FastDataGridCommandPar2(DbAssignFastDataGrid grid)
                : base(grid) { }

            /// <summary>
            /// Returns false for NONE so the cell does not open for editing. PLAY_LIST opens the
            /// play-list combo box through the base class. All other commands load the current Par1
            /// text into the grid's text box.
            /// </summary>
            public override bool BeginEdit(DataRow row)
            {
                if (row == null)
                    return false;
                switch (row[ElleLix.ELLELIX_SRVT_OFFLINE_ACTIONS.Command].ToString())
                {
                    case "NONE":
                        return false;

                    case "PLAY_LIST":
                        return base.BeginEdit(row);

                    case "PAUSE":
                        Grid.SetTextBox(Get(row, true));
                        return true;

                    case "UNMUTE":
                    case "MUTE":
                        Grid.SetTextBox(Get(row, true));
                        return true;

                    default:
                        Grid.SetTextBox(Get(row, true));
                        return true;
                }
            }
            /// <summary>
            /// Text commands are parsed as Int32. TryParse leaves 0 on failure, and Math.Max lifts
            /// negatives to 0. For example, "30" gives 30, "-5" gives 0, "abc" gives 0, and
            /// "99999999999" overflows, fails and gives 0. NONE leaves Par1 untouched.
            /// </summary>
            public override void EndEdit(DataRow row)
            {
                if (row == null)
                    return;

                switch (row[ElleLix.ELLELIX_SRVT_OFFLINE_ACTIONS.Command].ToString())
                {
                    case "NONE":
                        break;

                    case "PLAY_LIST":
                        base.EndEdit(row);
                        break;

                    case "PAUSE":
                        Int32 pauseValue = 0;
                        Int32.TryParse(Grid.GetTextBox().Text, out pauseValue);
                        pauseValue = Math.Max(pauseValue, 0);
                        row[ElleLix.ELLELIX_SRVT_OFFLINE_ACTIONS.Par1] = pauseValue;
                        break;

                    case "UNMUTE":
                    case "MUTE":
                        Int32 muteValue = 0;
                        Int32.TryParse(Grid.GetTextBox().Text, out muteValue);
                        muteValue = Math.Max(muteValue, 0);
                        row[ElleLix.ELLELIX_SRVT_OFFLINE_ACTIONS.Par1] = muteValue;
                        break;

                    default:
                        Int32 otherValue = 0;
                        Int32.TryParse(Grid.GetTextBox().Text, out otherValue);
                        otherValue = Math.Max(otherValue, 0);
                        row[ElleLix.ELLELIX_SRVT_OFFLINE_ACTIONS.Par1] = otherValue;
                        break;
                }
            }
            /// <summary>
            /// Text shown in the parameter cell: empty for NONE, the base combo box text for
            /// PLAY_LIST, and the raw Par1 value for every other command.
            /// </summary>
            public override string Get(DataRow row, bool edit)
            {
                if (row == null)
                    return "";
                switch (row[ElleLix.ELLELIX_SRVT_OFFLINE_ACTIONS.Command].ToString())
                {
                    case "NONE":
                        return "";

                    case "PLAY_LIST":
                        return base.Get(row, edit);

                    case "PAUSE":
                        return row[ElleLix.ELLELIX_SRVT_OFFLINE_ACTIONS.Par1].ToString();

                    case "UNMUTE":
                    case "MUTE":
                    default:
                        return row[ElleLix.ELLELIX_SRVT_OFFLINE_ACTIONS.Par1].ToString();
                }
            }
        }

        /// <summary>
        /// Inserted at positions 0 and 1 in that order, so the command column comes before its
        /// parameter. The parameter combo box gets the -1 "COMMON_NONE" entry plus entries from the
        /// play_lists parameter, using its pName and PlayListId columns.
        /// </summary>
        public void AddToFastDataGrid(DbAssignFastDataGrid grid, int play_lists)
        {
            DbFastDataGridComboBox gridCommand = new FastDataGridCommandPar1(grid);
            gridCommand.AddConstFillersFromEnum(ElleLix.ELLELIX_SRV_OFFLINE_CMD.TableName, true, "OFFLINE_ACTION_CMD_");
            gridCommand.HeaderText = "OFFLINE_ACTION_COMMAND";
            gridCommand.ColumnName = ElleLix.ELLELIX_SRVT_OFFLINE_ACTIONS.Command;
            gridCommand.Width = 250;
            grid.m_Grid.Items.Insert(0, gridCommand);

            DbFastDataGridComboBox gridCommandPar = new FastDataGridCommandPar2(grid);
            gridCommandPar.AddConstFiller(-1m, "COMMON_NONE", true);
            gridCommandPar.AddParFiller(play_lists, ElleLix.id_pPath.pName, ElleLix.ELLELIX_SRVT_OFFLINE_ACTIONS.PlayListId);
            gridCommandPar.HeaderText = "OFFLINE_ACTION_PARAMETER";
            gridCommandPar.ColumnName = ElleLix.ELLELIX_SRVT_OFFLINE_ACTIONS.Par1;
            gridCommandPar.Width = 250;
            grid.m_Grid.Items.Insert(1, gridCommandPar);
        }
    }
}
