/*
 * Wraps one row of the sequence-actions table in typed properties, and GetAll turns a DataView of
 * that table into a list of these wrappers. Reads go through helper methods on the stored row, and
 * setters write straight into the row's columns. The named properties after CmdPar4 are aliases
 * over the four generic command-parameter columns, so what each parameter means depends on the
 * row's Cmd value.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Data;
using ZaldeDex.Constants;

namespace ZaldeDex.Entities
{
    public class ELLELIX_SRVT_SEQUENCES_ACTIONS_Entity : AEntity
    {
        public ELLELIX_SRVT_SEQUENCES_ACTIONS_Entity(DataRow row)
            : base(row)
        {
        }

        /// <summary>
        /// Vrati vsechny entity v DataView.
        /// </summary>
        /// <param name="dataView">DataView obsahujici entity</param>
        /// <returns>Vsechny entity jako list</returns>
        public static List<ELLELIX_SRVT_SEQUENCES_ACTIONS_Entity> GetAll(DataView dataView)
        {
            List<ELLELIX_SRVT_SEQUENCES_ACTIONS_Entity> rtn = new List<ELLELIX_SRVT_SEQUENCES_ACTIONS_Entity>();

            // A null view, or a view over any other table, yields an empty list rather than null.
            if (dataView == null || dataView.Table.TableName != ELLELIX_SRVT_SEQUENCES_ACTIONS.TableName) return (rtn);

            // Enumerating the DataView yields rows in the view's sort order, with its row filter
            // applied.
            foreach (DataRowView item in dataView)
            {
                rtn.Add(new ELLELIX_SRVT_SEQUENCES_ACTIONS_Entity(item.Row));
            }

            return (rtn);
        }

        /// <summary>
        /// Vrati hodnotu Atributu SequenceId.
        /// </summary>
        public decimal SequenceId
        {
            get { return m_row.GetDecimal(ELLELIX_SRVT_SEQUENCES_ACTIONS.SequenceId.ColumnName); }
        }

        /// <summary>
        /// Vrati hodnotu Atributu ActionId.
        /// </summary>
        public decimal ActionId
        {
            get { return m_row.GetDecimal(ELLELIX_SRVT_SEQUENCES_ACTIONS.ActionId.ColumnName); }
        }

        /// <summary>
        /// Vrati hodnotu Atributu Delta.
        /// </summary>
        public decimal Delta
        {
            get { return m_row.GetDecimal(ELLELIX_SRVT_SEQUENCES_ACTIONS.Delta.ColumnName); }
            set { m_row[ELLELIX_SRVT_SEQUENCES_ACTIONS.Delta.ColumnName] = value; }
        }

        /// <summary>
        /// Vrati hodnotu Atributu Cmd.
        /// </summary>
        public ELLELIX_SRVT_SEQUENCES_ACTIONS.Cmd.ValueType Cmd
        {
            // The stored text is parsed case-insensitively, so "play" and "PLAY" map to the same
            // member; text that matches no member throws instead of returning a default.
            get { return (ELLELIX_SRVT_SEQUENCES_ACTIONS.Cmd.ValueType)Enum.Parse(typeof(ELLELIX_SRVT_SEQUENCES_ACTIONS.Cmd.ValueType), m_row.GetString(ELLELIX_SRVT_SEQUENCES_ACTIONS.Cmd.ColumnName), true); }
        }

        /// <summary>
        /// Vrati hodnotu Atributu CmdPar1.
        /// </summary>
        public decimal CmdPar1
        {
            get { return m_row.GetDecimal(ELLELIX_SRVT_SEQUENCES_ACTIONS.CmdPar1.ColumnName); }
            set { m_row[ELLELIX_SRVT_SEQUENCES_ACTIONS.CmdPar1.ColumnName] = value; }
        }

        /// <summary>
        /// Vrati hodnotu Atributu CmdPar2.
        /// </summary>
        public decimal CmdPar2
        {
            get { return m_row.GetDecimal(ELLELIX_SRVT_SEQUENCES_ACTIONS.CmdPar2.ColumnName); }
            set { m_row[ELLELIX_SRVT_SEQUENCES_ACTIONS.CmdPar2.ColumnName] = value; }
        }

        /// <summary>
        /// Vrati hodnotu Atributu CmdPar3.
        /// </summary>
        public decimal CmdPar3
        {
            get { return m_row.GetDecimal(ELLELIX_SRVT_SEQUENCES_ACTIONS.CmdPar3.ColumnName); }
            set { m_row[ELLELIX_SRVT_SEQUENCES_ACTIONS.CmdPar3.ColumnName] = value; }
        }

        /// <summary>
        /// Vrati hodnotu Atributu CmdPar4.
        /// </summary>
        public decimal CmdPar4
        {
            get { return m_row.GetDecimal(ELLELIX_SRVT_SEQUENCES_ACTIONS.CmdPar4.ColumnName); }
            set { m_row[ELLELIX_SRVT_SEQUENCES_ACTIONS.CmdPar4.ColumnName] = value; }
        }

        /// <summary>
        /// Aliases over the parameter columns have no storage of their own, and writing one
        /// overwrites every other alias on the same column.
        /// </summary>
        public decimal SessionId
        {
            get { return CmdPar1; }
            set { CmdPar1 = value; }
        }

        /// <summary>
        /// SourceId and ActivateSessionType both map to CmdPar2.
        /// </summary>
        public decimal SourceId
        {
            get { return CmdPar2; }
            set { CmdPar2 = value; }
        }

        /// <summary>
        /// Volume, Position, SelectedFileId and Balance all map to CmdPar3.
        /// </summary>
        public decimal Volume
        {
            get { return CmdPar3; }
            set { CmdPar3 = value; }
        }

        public decimal Position
        {
            get { return CmdPar3; }
            set
            {
                // The row is assigned only when the new value differs from the current one.
                if (this.CmdPar3 != value) CmdPar3 = value;
            }
        }

        public decimal ActivateSessionType
        {
            get { return CmdPar2; }
            set { CmdPar2 = value; }
        }
        public decimal SelectedFileId
        {
            get { return CmdPar3; }
            set { CmdPar3 = value; }
        }
        /// <summary>
        /// Duration is the only alias on CmdPar4.
        /// </summary>
        public decimal Duration
        {
            get { return CmdPar4; }
            set { CmdPar4 = value; }
        }
        public int Balance
        {
            // The cast drops the fraction toward zero, so 2.7 reads as 2 and -2.7 as -2; the
            // setter stores the int back as an exact decimal.
            get { return (int)CmdPar3; }
            set { CmdPar3 = value; }
        }
    }
}
