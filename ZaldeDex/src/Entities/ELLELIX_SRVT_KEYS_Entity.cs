using System;
using System.Data;
using TracePrintGenerated;
using ZaldeDex.Constants;

namespace ZaldeDex.Entities
{
    /// <summary>
    /// One key of a device. Parameter1 to Parameter3 are the Par1 to Par3 columns; what they mean
    /// depends on Action.
    /// </summary>
    public class ELLELIX_SRVT_KEYS_Entity : AEntity
    {
        private const string ActionPrefix = "ELLELIX_SRV_E_KEY_ACTION_";

        public ELLELIX_SRVT_KEYS_Entity(DataRow row) : base(row)
        {}

        /// <summary>
        /// The row's key (device type, device id, key id) as one text, equal for two entities over
        /// rows of the same key.
        /// </summary>
        public string Pk
        {
            get
            {
                return string.Format("{0}/{1}/{2}", m_row.GetString(ELLELIX_SRVT_KEYS.DeviceType.ColumnName, RowVersion),
                    m_row.GetDecimal(ELLELIX_SRVT_KEYS.DeviceId.ColumnName, RowVersion), KeyId);
            }
        }

        public decimal KeyId { get { return m_row.GetDecimal(ELLELIX_SRVT_KEYS.KeyId.ColumnName, RowVersion); } }

        public string Name
        {
            get { return m_row.GetString(ELLELIX_SRVT_KEYS.pName.ColumnName, RowVersion); }
            set { m_row[ELLELIX_SRVT_KEYS.pName.ColumnName] = value; }
        }

        /// <summary>
        /// The column holds the action name without the enum's prefix ("NONE", "PLAYLIST"); a
        /// stored text that is itself a member name is read as that member. The setter stores the
        /// name by meaning (never a number alias such as "_0"), and writes nothing when the text
        /// is unchanged.
        /// </summary>
        public ELLELIX_SRV_E_KEY_ACTION Action
        {
            get
            {
                string text = m_row.GetString(ELLELIX_SRVT_KEYS.Action.ColumnName, RowVersion);
                ELLELIX_SRV_E_KEY_ACTION action;
                if (Enum.TryParse(ActionPrefix + text, true, out action) && Enum.IsDefined(typeof(ELLELIX_SRV_E_KEY_ACTION), action))
                    return action;
                return (ELLELIX_SRV_E_KEY_ACTION)Enum.Parse(typeof(ELLELIX_SRV_E_KEY_ACTION), text, true);
            }
            set
            {
                string text = StoredName(value);
                if (m_row.GetString(ELLELIX_SRVT_KEYS.Action.ColumnName) != text)
                    m_row[ELLELIX_SRVT_KEYS.Action.ColumnName] = text;
            }
        }

        private static string StoredName(ELLELIX_SRV_E_KEY_ACTION action)
        {
            string stored = null;
            foreach (string name in Enum.GetNames(typeof(ELLELIX_SRV_E_KEY_ACTION)))
            {
                if ((ELLELIX_SRV_E_KEY_ACTION)Enum.Parse(typeof(ELLELIX_SRV_E_KEY_ACTION), name) != action)
                    continue;
                string text = name.StartsWith(ActionPrefix) ? name.Substring(ActionPrefix.Length) : name;
                int number;
                if (!int.TryParse(text, out number))
                    return text;
                stored = stored ?? text;
            }
            return stored ?? ((int)action).ToString();
        }

        public decimal Parameter1
        {
            get { return m_row.GetDecimal(ELLELIX_SRVT_KEYS.Par1.ColumnName, RowVersion); }
            set { m_row[ELLELIX_SRVT_KEYS.Par1.ColumnName] = value; }
        }

        public decimal Parameter2
        {
            get { return m_row.GetDecimal(ELLELIX_SRVT_KEYS.Par2.ColumnName, RowVersion); }
            set { m_row[ELLELIX_SRVT_KEYS.Par2.ColumnName] = value; }
        }

        public decimal Parameter3
        {
            get { return m_row.GetDecimal(ELLELIX_SRVT_KEYS.Par3.ColumnName, RowVersion); }
            set { m_row[ELLELIX_SRVT_KEYS.Par3.ColumnName] = value; }
        }
    }
}
