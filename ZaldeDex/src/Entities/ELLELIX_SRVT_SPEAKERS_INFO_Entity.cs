/*
 * Wraps a speaker-status row: sync counters, state strings, audio and network settings, and flags.
 * Most getters read at the base entity's RowVersion. State and CaptState are parsed from text into
 * enums, and several computed properties derive sync status and a percentage from the SdSync
 * columns. GetAll converts a DataView of this table into a list of wrappers.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ZaldeDex.Constants;

namespace ZaldeDex.Entities
{
    public class ELLELIX_SRVT_SPEAKERS_INFO_Entity : AEntity
    {
        public ELLELIX_SRVT_SPEAKERS_INFO_Entity(DataRow row) : base(row)
        {}

        public static List<ELLELIX_SRVT_SPEAKERS_INFO_Entity> GetAll(DataView speakersInformationDataView)
        {
            var entities = new List<ELLELIX_SRVT_SPEAKERS_INFO_Entity>();
            // The result is empty, not null, when the view is null or comes from another table.
            if (speakersInformationDataView == null || speakersInformationDataView.Table.TableName != Constants.ELLELIX_SRVT_SPEAKERS_INFO.TableName) return entities;
            foreach (DataRowView row in speakersInformationDataView)
            {
                entities.Add(new ELLELIX_SRVT_SPEAKERS_INFO_Entity(row.Row));
            }
            return entities;
        }

        /// <summary>
        /// SpeakerId and SessionId are read-only here, so the identifying columns are never changed
        /// through this entity.
        /// </summary>
        public decimal SpeakerId { get { return m_row.GetDecimal(Constants.ELLELIX_SRVT_SPEAKERS_INFO.SpeakerId.ColumnName,RowVersion); }}
        public decimal SessionId { get { return m_row.GetDecimal(Constants.ELLELIX_SRVT_SPEAKERS_INFO.SessionId.ColumnName,RowVersion); }}

        public string SdCardState { get { return m_row.GetString(Constants.ELLELIX_SRVT_SPEAKERS_INFO.SdCardState.ColumnName, RowVersion); } }
        public decimal SdSyncBytesTotal { get { return m_row.GetDecimal(Constants.ELLELIX_SRVT_SPEAKERS_INFO.SdSyncBytesTotal.ColumnName,RowVersion); }}
        public decimal SdSyncBytesSent { get { return m_row.GetDecimal(Constants.ELLELIX_SRVT_SPEAKERS_INFO.SdSyncBytesSent.ColumnName,RowVersion); }}
        public string SdSyncState { get { return m_row.GetString(Constants.ELLELIX_SRVT_SPEAKERS_INFO.SdSyncState.ColumnName, RowVersion); }}

        /// <summary>
        /// Only the two states PROCESSING and COLLECTING count as actively synchronizing, and the
        /// comparison is case-sensitive.
        /// </summary>
        public bool IsSynchronizing { get { return SdSyncState == "PROCESSING" || SdSyncState == "COLLECTING"; } }
        /// <summary>
        /// BUSY and DONE also count here. SynchronizationProgress still returns 0 for those two
        /// states, because it first requires IsSynchronizing.
        /// </summary>
        public bool SynchronizationProgressAvailable { get { return SdSyncState == "PROCESSING" || SdSyncState == "COLLECTING" || SdSyncState == "BUSY" || SdSyncState == "DONE"; } }
        /// <summary>
        /// The result is a whole-number percentage truncated toward zero. For example, 333 sent of
        /// 1000 total gives 0.333 * 100 = 33.3, which becomes 33. A total of 0 returns 0 instead of
        /// dividing by zero, which would throw for decimal.
        /// </summary>
        public int SynchronizationProgress
        {
            get
            {
                if(!IsSynchronizing) return 0;
                if (SdSyncBytesTotal == (decimal)0) 
                    return 0; 
                else 
                    return (int)((SdSyncBytesSent / SdSyncBytesTotal) * 100);
            }
        }

        /// <summary>
        /// The stored text is parsed case-insensitively into the enum. Text matching no member
        /// makes Enum.Parse throw. The getter uses the overload without a row version, while the
        /// setter stores the enum member's name.
        /// </summary>
        public ELLELIX_SRVT_SPEAKERS_INFO.State.Type State
        {
            get { return (ELLELIX_SRVT_SPEAKERS_INFO.State.Type)Enum.Parse(typeof(ELLELIX_SRVT_SPEAKERS_INFO.State.Type), m_row.GetString(ELLELIX_SRVT_SPEAKERS_INFO.State.ColumnName),true); }

            set { m_row[ELLELIX_SRVT_SPEAKERS_INFO.State.ColumnName] = value.ToString(); }
        }
        /// <summary>
        /// Same pattern as State: a case-insensitive parse that throws on unknown text, and the
        /// setter writes the member name.
        /// </summary>
        public ELLELIX_SRVT_SPEAKERS_INFO.CaptState.Type CaptState
        {
            get { return (ELLELIX_SRVT_SPEAKERS_INFO.CaptState.Type)Enum.Parse(typeof(ELLELIX_SRVT_SPEAKERS_INFO.CaptState.Type), m_row.GetString(ELLELIX_SRVT_SPEAKERS_INFO.CaptState.ColumnName),true); }

            set { m_row[ELLELIX_SRVT_SPEAKERS_INFO.CaptState.ColumnName] = value.ToString(); }
        }
        public string PowerSupply { get { return m_row.GetString(ELLELIX_SRVT_SPEAKERS_INFO.PowerSupply.ColumnName,RowVersion); } set { m_row[ELLELIX_SRVT_SPEAKERS_INFO.PowerSupply.ColumnName] = value; } }
        /// <summary>
        /// ImpLeft and ImpRight are backed by the ImpedLeft and ImpedRight columns.
        /// </summary>
        public decimal ImpLeft { get { return m_row.GetDecimal(Constants.ELLELIX_SRVT_SPEAKERS_INFO.ImpedLeft.ColumnName, RowVersion); } set { m_row[ELLELIX_SRVT_SPEAKERS_INFO.ImpedLeft.ColumnName] = value; } }
        public decimal ImpRight { get { return m_row.GetDecimal(Constants.ELLELIX_SRVT_SPEAKERS_INFO.ImpedRight.ColumnName, RowVersion); } set { m_row[ELLELIX_SRVT_SPEAKERS_INFO.ImpedRight.ColumnName] = value; } }
        public decimal MaxAvailGain { get { return m_row.GetDecimal(Constants.ELLELIX_SRVT_SPEAKERS_INFO.MaxAvailGain.ColumnName, RowVersion); } set { m_row[ELLELIX_SRVT_SPEAKERS_INFO.MaxAvailGain.ColumnName] = value; } }
        /// <summary>
        /// The MulticastAddress property is backed by the column named pMulticastAddress.
        /// </summary>
        public string MulticastAddress { get { return m_row.GetString(Constants.ELLELIX_SRVT_SPEAKERS_INFO.pMulticastAddress.ColumnName, RowVersion); } set { m_row[ELLELIX_SRVT_SPEAKERS_INFO.pMulticastAddress.ColumnName] = value; } }
        public decimal MulticastPort { get { return m_row.GetDecimal(Constants.ELLELIX_SRVT_SPEAKERS_INFO.MulticastPort.ColumnName, RowVersion); } set { m_row[ELLELIX_SRVT_SPEAKERS_INFO.MulticastPort.ColumnName] = value; } }
        /// <summary>
        /// Licence is backed by the Flags_LICENCE column.
        /// </summary>
        public bool Licence { get { return m_row.GetBool(Constants.ELLELIX_SRVT_SPEAKERS_INFO.Flags_LICENCE.ColumnName, RowVersion); } set { m_row[ELLELIX_SRVT_SPEAKERS_INFO.Flags_LICENCE.ColumnName] = value; } }
    }
}
