using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Data;
using ZaldeDex.Constants;

namespace ZaldeDex.Entities
{
    /// <summary>
    /// Wraps one row of the sequences table. SequenceId is read-only and Name is writable.
    /// </summary>
    public class ELLELIX_SRVT_SEQUENCES_Entity : AEntity
    {
        public ELLELIX_SRVT_SEQUENCES_Entity(DataRow row)
            : base(row)
        {
        }

        /// <summary>
        /// Vrati vsechny entity v DataView.
        /// </summary>
        /// <param name="dataView">DataView obsahujici entity</param>
        /// <returns>Vsechny entity jako list</returns>
        public static List<ELLELIX_SRVT_SEQUENCES_Entity> GetAll(DataView dataView)
        {
            List<ELLELIX_SRVT_SEQUENCES_Entity> rtn = new List<ELLELIX_SRVT_SEQUENCES_Entity>();

            // A null view, or a view over any other table, gives an empty list.
            if (dataView == null || dataView.Table.TableName != ELLELIX_SRVT_SEQUENCES.TableName) return (rtn);

            foreach (DataRowView item in dataView)
            {
                rtn.Add(new ELLELIX_SRVT_SEQUENCES_Entity(item.Row));
            }

            return (rtn);
        }

        /// <summary>
        /// Vrati vsechny entity v DataView ve slovniku (SequenceId, Entita).
        /// </summary>
        /// <param name="dataView">DataView obsahujici entity.</param>
        /// <returns>Entity ve slovniku.</returns>
        public static Dictionary<decimal, ELLELIX_SRVT_SEQUENCES_Entity> GetAllInDictionary(DataView dataView)
        {
            Dictionary<decimal, ELLELIX_SRVT_SEQUENCES_Entity> rtn = new Dictionary<decimal, ELLELIX_SRVT_SEQUENCES_Entity>();

            // A null view, or a view over another table, gives an empty dictionary.
            if (dataView == null || dataView.Table.TableName != ELLELIX_SRVT_SEQUENCES.TableName) return (rtn);

            foreach (DataRowView item in dataView)
            {
                ELLELIX_SRVT_SEQUENCES_Entity entity = new ELLELIX_SRVT_SEQUENCES_Entity(item.Row);
                // Dictionary.Add throws ArgumentException when two rows in the view share a
                // SequenceId, so the view must hold each id only once.
                rtn.Add(entity.SequenceId, entity);
            }

            return (rtn);
        }

        /// <summary>
        /// Vrati hodnotu Atributu SequenceId.
        /// </summary>
        public decimal SequenceId
        {
            get { return m_row.GetDecimal(ELLELIX_SRVT_SEQUENCES.SequenceId.ColumnName); }
        }

        /// <summary>
        /// Vrati nebo nastavi hodnotu pro Atribut Name.
        /// </summary>
        public string Name
        {
            get { return m_row.GetString(ELLELIX_SRVT_SEQUENCES.pName.ColumnName); }
            set { m_row[ELLELIX_SRVT_SEQUENCES.pName.ColumnName] = value; }
        }
    }
}
