using System.Runtime.CompilerServices;
using System.Data;
using CommonUtils.LogUtils;
using CommonUtils.Trace;
using ZaldeDex.Constants;
using TracePrintGenerated;

namespace ZaldeDex.Entities
{
    /// <summary>
    /// Wraps one row of the speakers table. Getters pass this.RowVersion, so each read takes the
    /// row version the entity selects, while setters write straight into the row through its
    /// indexer. Many property names differ from their column names, so map to the table by the
    /// constant used, not by the property name.
    /// </summary>
    public class ELLELIX_SRVT_SPEAKERS_Entity : AEntity
    {
        public ELLELIX_SRVT_SPEAKERS_Entity(DataRow row)
            : base(row)
        {
        }

        /// <summary>
        /// Vrati nebo nastavi hodnotu pro Atribut SpeakerId.
        /// </summary>
        public decimal SpeakerId
        {
            // SpeakerId is writable here, unlike the ids of the sequence entities.
            get { return m_row.GetDecimal(ELLELIX_SRVT_SPEAKERS.SpeakerId.ColumnName, this.RowVersion); }
            set { m_row[ELLELIX_SRVT_SPEAKERS.SpeakerId.ColumnName] = value; }
        }

        /// <summary>
        /// Vrati nebo nastavi hodnotu pro Atribut Name.
        /// </summary>
        public string Name
        {
            get { return m_row.GetString(ELLELIX_SRVT_SPEAKERS.pName.ColumnName, this.RowVersion); }
            set { m_row[ELLELIX_SRVT_SPEAKERS.pName.ColumnName] = value; }
        }

        /// <summary>
        /// Vrati nebo nastavi hodnotu pro Atribut DevType.
        /// </summary>
        public string DevType
        {
            get { return m_row.GetString(ELLELIX_SRVT_SPEAKERS.DevType.ColumnName, this.RowVersion); }
            set { m_row[ELLELIX_SRVT_SPEAKERS.DevType.ColumnName] = value; }
        }

        /// <summary>
        /// Vrati nebo nastavi hodnotu pro Atribut MsgbChannId.
        /// </summary>
        public decimal MsgbChannId
        {
            get { return m_row.GetDecimal(ELLELIX_SRVT_SPEAKERS.MsgbChannId.ColumnName, this.RowVersion); }
            set { m_row[ELLELIX_SRVT_SPEAKERS.MsgbChannId.ColumnName] = value; }
        }

        /// <summary>
        /// Vrati nebo nastavi hodnotu pro Atribut Volume.
        /// </summary>
        public decimal Volume
        {
            get { return m_row.GetDecimal(ELLELIX_SRVT_SPEAKERS.Volume.ColumnName, this.RowVersion); }
            set { m_row[ELLELIX_SRVT_SPEAKERS.Volume.ColumnName] = value; }
        }

        /// <summary>
        /// Vrati nebo nastavi hodnotu pro Atribut Muted.
        /// </summary>
        public bool Muted
        {
            // Backed by the Flags_MUTE column.
            get { return m_row.GetBool(ELLELIX_SRVT_SPEAKERS.Flags_MUTE.ColumnName, this.RowVersion); }
            set { m_row[ELLELIX_SRVT_SPEAKERS.Flags_MUTE.ColumnName] = value; }
        }

        /// <summary>
        /// Vrati nebo nastavi hodnotu pro Atribut SerialNumber.
        /// </summary>
        public string SerialNumber
        {
            get { return m_row.GetString(ELLELIX_SRVT_SPEAKERS.UniKey_Serial.ColumnName, this.RowVersion); }
            set { m_row[ELLELIX_SRVT_SPEAKERS.UniKey_Serial.ColumnName] = value; }
        }

        /// <summary>
        /// Vrati nebo nastavi hodnotu pro Atribut MAC.
        /// </summary>
        public string MAC
        {
            get { return m_row.GetString(ELLELIX_SRVT_SPEAKERS.UniKey_Mac.ColumnName, this.RowVersion); }
            set { m_row[ELLELIX_SRVT_SPEAKERS.UniKey_Mac.ColumnName] = value; }
        }

        /// <summary>
        /// Vrati nebo nastavi hodnotu pro Atribut Delay.
        /// </summary>
        public decimal Delay
        {
            get { return m_row.GetDecimal(ELLELIX_SRVT_SPEAKERS.Delay.ColumnName, this.RowVersion); }
            set { m_row[ELLELIX_SRVT_SPEAKERS.Delay.ColumnName] = value; }
        }

        /// <summary>
        /// Vrati nebo nastavi hodnotu pro Atribut CptDelay.
        /// </summary>
        public decimal CptDelay
        {
            get { return m_row.GetDecimal(ELLELIX_SRVT_SPEAKERS.CptDelay.ColumnName, this.RowVersion); }
            set { m_row[ELLELIX_SRVT_SPEAKERS.CptDelay.ColumnName] = value; }
        }

        /// <summary>
        /// Vrati nebo nastavi hodnotu pro Atribut ResetFlag.
        /// </summary>
        public bool ResetFlag
        {
            // ResetFlag, BlinkFlag, SyncSDCardFlag and FormatSDCardFlag map to Flags_RESET_REQ,
            // Flags_BLINK_REQ, Flags_SYNC_NOW and Flags_FORMAT_REQ. Their setters only change the
            // row, and this class does not save it.
            get { return m_row.GetBool(ELLELIX_SRVT_SPEAKERS.Flags_RESET_REQ.ColumnName, this.RowVersion); }
            set { m_row[ELLELIX_SRVT_SPEAKERS.Flags_RESET_REQ.ColumnName] = value; }
        }

        /// <summary>
        /// Vrati nebo nastavi hodnotu pro Atribut BlinkFlag.
        /// </summary>
        public bool BlinkFlag
        {
            get { return m_row.GetBool(ELLELIX_SRVT_SPEAKERS.Flags_BLINK_REQ.ColumnName, this.RowVersion); }
            set { m_row[ELLELIX_SRVT_SPEAKERS.Flags_BLINK_REQ.ColumnName] = value; }
        }

        /// <summary>
        /// Vrati nebo nastavi hodnotu pro Atribut SyncSDCardFlag.
        /// </summary>
        public bool SyncSDCardFlag
        {
            get { return m_row.GetBool(ELLELIX_SRVT_SPEAKERS.Flags_SYNC_NOW.ColumnName, this.RowVersion); }
            set { m_row[ELLELIX_SRVT_SPEAKERS.Flags_SYNC_NOW.ColumnName] = value; }
        }

        /// <summary>
        /// Vrati nebo nastavi hodnotu pro Atribut FormatSDCardFlag.
        /// </summary>
        public bool FormatSDCardFlag
        {
            get { return m_row.GetBool(ELLELIX_SRVT_SPEAKERS.Flags_FORMAT_REQ.ColumnName, this.RowVersion); }
            set { m_row[ELLELIX_SRVT_SPEAKERS.Flags_FORMAT_REQ.ColumnName] = value; }
        }

        /// <summary>
        /// Vrati nebo nastavi hodnotu pro Atribut MaxGain.
        /// </summary>
        public decimal MaxGain
        {
            get { return m_row.GetDecimal(ELLELIX_SRVT_SPEAKERS.MaxGain.ColumnName, this.RowVersion); }
            set { m_row[ELLELIX_SRVT_SPEAKERS.MaxGain.ColumnName] = value; }
        }

        /// <summary>
        /// Vrati nebo nastavi hodnotu pro Atribut Freq.
        /// </summary>
        public string Freq
        {
            // Freq, Bits, Channel and BitRate are text columns, not numbers. BitRateValue turns
            // BitRate into a number through the database enum.
            get { return m_row.GetString(ELLELIX_SRVT_SPEAKERS.ConParams_Format_SamplesPerSec.ColumnName, this.RowVersion); }
            set { m_row[ELLELIX_SRVT_SPEAKERS.ConParams_Format_SamplesPerSec.ColumnName] = value; }
        }

        /// <summary>
        /// Vrati nebo nastavi hodnotu pro Atribut CptFreq.
        /// </summary>
        public string CptFreq
        {
            // The Cpt properties use their own Cpt and CptConPars columns and are set apart from
            // the ConParams ones. Changing Freq leaves CptFreq as it was.
            get { return m_row.GetString(ELLELIX_SRVT_SPEAKERS.CptConPars_Format_SamplesPerSec.ColumnName, this.RowVersion); }
            set { m_row[ELLELIX_SRVT_SPEAKERS.CptConPars_Format_SamplesPerSec.ColumnName] = value; }
        }

        /// <summary>
        /// Vrati nebo nastavi hodnotu pro Atribut Coding.
        /// </summary>
        public string Coding
        {
            get { return m_row.GetString(ELLELIX_SRVT_SPEAKERS.Coding.ColumnName, this.RowVersion); }
            set { m_row[ELLELIX_SRVT_SPEAKERS.Coding.ColumnName] = value; }
        }

        /// <summary>
        /// Vrati nebo nastavi hodnotu pro Atribut CptCoding.
        /// </summary>
        public string CptCoding
        {
            get { return m_row.GetString(ELLELIX_SRVT_SPEAKERS.CptCoding.ColumnName, this.RowVersion); }
            set { m_row[ELLELIX_SRVT_SPEAKERS.CptCoding.ColumnName] = value; }
        }

        /// <summary>
        /// Vrati nebo nastavi hodnotu pro Atribut Bits.
        /// </summary>
        public string Bits
        {
            get { return m_row.GetString(ELLELIX_SRVT_SPEAKERS.ConParams_Format_BitsPerSample.ColumnName, this.RowVersion); }
            set { m_row[ELLELIX_SRVT_SPEAKERS.ConParams_Format_BitsPerSample.ColumnName] = value; }
        }

        /// <summary>
        /// Vrati nebo nastavi hodnotu pro Atribut Channel.
        /// </summary>
        public string Channel
        {
            // This is the ConParams_Format_Channels column, not the Channel column behind
            // AudioChannel.
            get { return m_row.GetString(ELLELIX_SRVT_SPEAKERS.ConParams_Format_Channels.ColumnName, this.RowVersion); }
            set { m_row[ELLELIX_SRVT_SPEAKERS.ConParams_Format_Channels.ColumnName] = value; }
        }

        /// <summary>
        /// Vrati nebo nastavi hodnotu pro Atribut BitRate.
        /// </summary>
        public string BitRate
        {
            get { return m_row.GetString(ELLELIX_SRVT_SPEAKERS.ConParams_BitRate.ColumnName, this.RowVersion); }
            set { m_row[ELLELIX_SRVT_SPEAKERS.ConParams_BitRate.ColumnName] = value; }
        }

        /// <summary>
        /// Vrati nebo nastavi hodnotu pro Atribut CptBitRate.
        /// </summary>
        public string CptBitRate
        {
            get { return m_row.GetString(ELLELIX_SRVT_SPEAKERS.CptConPars_BitRate.ColumnName, this.RowVersion); }
            set { m_row[ELLELIX_SRVT_SPEAKERS.CptConPars_BitRate.ColumnName] = value; }
        }

        /// <summary>
        /// Vrati nebo nastavi hodnotu pro Atribut CptChannel.
        /// </summary>
        public string CptChannel
        {
            get { return m_row.GetString(ELLELIX_SRVT_SPEAKERS.CptConPars_Format_Channels.ColumnName, this.RowVersion); }
            set { m_row[ELLELIX_SRVT_SPEAKERS.CptConPars_Format_Channels.ColumnName] = value; }
        }

        /// <summary>
        /// Vrati nebo nastavi hodnotu pro Atribut BridgedFlag.
        /// </summary>
        public bool BridgedFlag
        {
            get { return m_row.GetBool(ELLELIX_SRVT_SPEAKERS.Flags_BRIDGED.ColumnName, this.RowVersion); }
            set { m_row[ELLELIX_SRVT_SPEAKERS.Flags_BRIDGED.ColumnName] = value; }
        }

        /// <summary>
        /// Vrati bitrate.
        /// </summary>
        public int BitRateValue
        {
            get
            {
                // Each read builds a new DbAccessor, looks up the enum named by
                // ConParams_BitRate.EnumName, and then looks for the item named by the BitRate
                // text.
                Wrapper.DbEnum de = (new Wrapper.DbAccessor()).GetEnumByName(ELLELIX_SRVT_SPEAKERS.ConParams_BitRate.EnumName);

                if (de != null)
                {
                    Wrapper.DbEnumItem dei = de.GetItem(this.BitRate);

                    if (dei != null)
                    {
                        return dei.Value;
                    }
                }

                // Returned when the enum is not found or BitRate names no item in it. A caller
                // cannot tell this apart from an item whose value is 0.
                return 0;
            }
        }

        /// <summary>
        /// Vrati nebo nastavi hodnotu pro Atribut HwRevision.
        /// </summary>
        public ELLELIX_E_DEV_HW_REVISION HwRevision
        {
            get { return m_row.GetEnum<ELLELIX_E_DEV_HW_REVISION>(ELLELIX_SRVT_SPEAKERS.HwRevision.ColumnName); }
            set { m_row[ELLELIX_SRVT_SPEAKERS.HwRevision.ColumnName] = value; }
        }

        /// <summary>
        /// Vrati nebo nastavi hodnotu pro Atribut MulticastFlag.
        /// </summary>
        public bool MulticastFlag
        {
            // Backed by Flags_NO_MULTICAST, so true means that column's flag is set.
            get { return m_row.GetBool(ELLELIX_SRVT_SPEAKERS.Flags_NO_MULTICAST.ColumnName, this.RowVersion); }
            set { m_row[ELLELIX_SRVT_SPEAKERS.Flags_NO_MULTICAST.ColumnName] = value; }
        }

        /// <summary>
        /// Vrati nebo nastavi hodnotu pro Atribut AudioSource.
        /// </summary>
        public bool AudioSource
        {
            // A bool backed by Flags_AUDIO_SOURCE, not a source id.
            get { return m_row.GetBool(ELLELIX_SRVT_SPEAKERS.Flags_AUDIO_SOURCE.ColumnName, this.RowVersion); }
            set { m_row[ELLELIX_SRVT_SPEAKERS.Flags_AUDIO_SOURCE.ColumnName] = value; }
        }

        /// <summary>
        /// Vrati nebo nastavi hodnotu pro Atribut TelnetFlag.
        /// </summary>
        public bool TelnetFlag
        {
            get { return m_row.GetBool(ELLELIX_SRVT_SPEAKERS.Flags_ENABLE_TELNET.ColumnName, this.RowVersion); }
            set { m_row[ELLELIX_SRVT_SPEAKERS.Flags_ENABLE_TELNET.ColumnName] = value; }
        }

        /// <summary>
        /// Vrati nebo nastavi hodnotu pro Atribut ReleFlag.
        /// </summary>
        public bool ReleFlag
        {
            // Backed by Flags_RELAY_ON_TRANSMIT.
            get { return m_row.GetBool(ELLELIX_SRVT_SPEAKERS.Flags_RELAY_ON_TRANSMIT.ColumnName, this.RowVersion); }
            set { m_row[ELLELIX_SRVT_SPEAKERS.Flags_RELAY_ON_TRANSMIT.ColumnName] = value; }
        }

        /// <summary>
        /// Vrati nebo nastavi audio kanal (cislovany od 1).
        /// </summary>
        public decimal AudioChannel
        {
            // Exposed counting from 1 while the column counts from 0. A stored 0 reads as 1, and
            // setting 3 stores 2. Nothing checks the range, so setting 0 stores -1.
            get { return m_row.GetDecimal(ELLELIX_SRVT_SPEAKERS.Channel.ColumnName, this.RowVersion) + 1; }
            set { m_row[ELLELIX_SRVT_SPEAKERS.Channel.ColumnName] = value - 1; }
        }

        /// <summary>
        /// Vrati nebo nastavi hodnotu pro Atribut RtpStreamEnable.
        /// </summary>
        public bool RtpStreamEnable
        {
            // The RtpStream properties map one to one onto the RtpStream_ columns. Addresses are
            // kept as text, and ports, priority and timeout are decimals written without a range
            // check.
            get { return m_row.GetBool(ELLELIX_SRVT_SPEAKERS.RtpStream_Enable.ColumnName, this.RowVersion); }
            set { m_row[ELLELIX_SRVT_SPEAKERS.RtpStream_Enable.ColumnName] = value; }
        }

        /// <summary>
        /// Vrati nebo nastavi hodnotu pro Atribut RtpStreamRawUdp.
        /// </summary>
        public bool RtpStreamRawUdp
        {
            get { return m_row.GetBool(ELLELIX_SRVT_SPEAKERS.RtpStream_RawUdp.ColumnName, this.RowVersion); }
            set { m_row[ELLELIX_SRVT_SPEAKERS.RtpStream_RawUdp.ColumnName] = value; }
        }

        /// <summary>
        /// Vrati nebo nastavi hodnotu pro Atribut RtpStreamDstIpAddr.
        /// </summary>
        public string RtpStreamDstIpAddr
        {
            get { return m_row.GetString(ELLELIX_SRVT_SPEAKERS.RtpStream_DstIpAddr.ColumnName, this.RowVersion); }
            set { m_row[ELLELIX_SRVT_SPEAKERS.RtpStream_DstIpAddr.ColumnName] = value; }
        }

        /// <summary>
        /// Vrati nebo nastavi hodnotu pro Atribut RtpStreamDstPort.
        /// </summary>
        public decimal RtpStreamDstPort
        {
            get { return m_row.GetDecimal(ELLELIX_SRVT_SPEAKERS.RtpStream_DstPort.ColumnName, this.RowVersion); }
            set { m_row[ELLELIX_SRVT_SPEAKERS.RtpStream_DstPort.ColumnName] = value; }
        }

        /// <summary>
        /// Vrati nebo nastavi hodnotu pro Atribut RtpStreamSrcIpAddr.
        /// </summary>
        public string RtpStreamSrcIpAddr
        {
            get { return m_row.GetString(ELLELIX_SRVT_SPEAKERS.RtpStream_SrcIpAddr.ColumnName, this.RowVersion); }
            set { m_row[ELLELIX_SRVT_SPEAKERS.RtpStream_SrcIpAddr.ColumnName] = value; }
        }

        /// <summary>
        /// Vrati nebo nastavi hodnotu pro Atribut RtpStreamSrcPort.
        /// </summary>
        public decimal RtpStreamSrcPort
        {
            get { return m_row.GetDecimal(ELLELIX_SRVT_SPEAKERS.RtpStream_SrcPort.ColumnName, this.RowVersion); }
            set { m_row[ELLELIX_SRVT_SPEAKERS.RtpStream_SrcPort.ColumnName] = value; }
        }

        /// <summary>
        /// Vrati nebo nastavi hodnotu pro Atribut RtpStreamPriority.
        /// </summary>
        public decimal RtpStreamPriority
        {
            get { return m_row.GetDecimal(ELLELIX_SRVT_SPEAKERS.RtpStream_Priority.ColumnName, this.RowVersion); }
            set { m_row[ELLELIX_SRVT_SPEAKERS.RtpStream_Priority.ColumnName] = value; }
        }

        /// <summary>
        /// Vrati nebo nastavi hodnotu pro Atribut CapturePriority.
        /// </summary>
        public decimal CapturePriority
        {
            // CapturePriority has its own column, separate from RtpStream_Priority and
            // SdOffline_Priority.
            get { return m_row.GetDecimal(ELLELIX_SRVT_SPEAKERS.CapturePriority.ColumnName, this.RowVersion); }
            set { m_row[ELLELIX_SRVT_SPEAKERS.CapturePriority.ColumnName] = value; }
        }

        /// <summary>
        /// Vrati nebo nastavi hodnotu pro Atribut RtpStreamDropoutTout.
        /// </summary>
        public decimal RtpStreamDropoutTout
        {
            get { return m_row.GetDecimal(ELLELIX_SRVT_SPEAKERS.RtpStream_DropoutTout.ColumnName, this.RowVersion); }
            set { m_row[ELLELIX_SRVT_SPEAKERS.RtpStream_DropoutTout.ColumnName] = value; }
        }

        /// <summary>
        /// Vrati nebo nastavi hodnotu pro Atribut SdOfflineEnable.
        /// </summary>
        public bool SdOfflineEnable
        {
            // The SdOffline properties map onto the SdOffline_ columns. The playlist is kept as
            // text.
            get { return m_row.GetBool(ELLELIX_SRVT_SPEAKERS.SdOffline_Enable.ColumnName, this.RowVersion); }
            set { m_row[ELLELIX_SRVT_SPEAKERS.SdOffline_Enable.ColumnName] = value; }
        }

        /// <summary>
        /// Vrati nebo nastavi hodnotu pro Atribut SdOfflinePriority.
        /// </summary>
        public decimal SdOfflinePriority
        {
            get { return m_row.GetDecimal(ELLELIX_SRVT_SPEAKERS.SdOffline_Priority.ColumnName, this.RowVersion); }
            set { m_row[ELLELIX_SRVT_SPEAKERS.SdOffline_Priority.ColumnName] = value; }
        }

        /// <summary>
        /// Vrati nebo nastavi hodnotu pro Atribut SdOfflinePlaylist.
        /// </summary>
        public string SdOfflinePlaylist
        {
            get { return m_row.GetString(ELLELIX_SRVT_SPEAKERS.SdOffline_Playlist.ColumnName, this.RowVersion); }
            set { m_row[ELLELIX_SRVT_SPEAKERS.SdOffline_Playlist.ColumnName] = value; }
        }

        /// <summary>
        /// Vrati nebo nastavi hodnotu pro Atribut Inputs_ExtMic_Flags_POWER.
        /// </summary>
        public bool Inputs_ExtMic_Flags_POWER
        {
            // The Inputs properties cover two inputs, LineIn and ExtMic, each with its own ACTIVE
            // and MUTE flags and its own gain column. Only ExtMic has a POWER flag here.
            get { return m_row.GetBool(ELLELIX_SRVT_SPEAKERS.Inputs_ExtMic_Flags_POWER.ColumnName, this.RowVersion); }
            set { m_row[ELLELIX_SRVT_SPEAKERS.Inputs_ExtMic_Flags_POWER.ColumnName] = value; }
        }

        /// <summary>
        /// Vrati nebo nastavi hodnotu pro Atribut Inputs_LineIn_Flags_ACTIVE.
        /// </summary>
        public bool Inputs_LineIn_Flags_ACTIVE
        {
            get { return m_row.GetBool(ELLELIX_SRVT_SPEAKERS.Inputs_LineIn_Flags_ACTIVE.ColumnName, this.RowVersion); }
            set { m_row[ELLELIX_SRVT_SPEAKERS.Inputs_LineIn_Flags_ACTIVE.ColumnName] = value; }
        }

        /// <summary>
        /// Vrati nebo nastavi hodnotu pro Atribut Inputs_ExtMic_Flags_ACTIVE.
        /// </summary>
        public bool Inputs_ExtMic_Flags_ACTIVE
        {
            get { return m_row.GetBool(ELLELIX_SRVT_SPEAKERS.Inputs_ExtMic_Flags_ACTIVE.ColumnName, this.RowVersion); }
            set { m_row[ELLELIX_SRVT_SPEAKERS.Inputs_ExtMic_Flags_ACTIVE.ColumnName] = value; }
        }

        /// <summary>
        /// Vrati nebo nastavi hodnotu pro Atribut Inputs_LineIn_Gain.
        /// </summary>
        public decimal Inputs_LineIn_Gain
        {
            get { return m_row.GetDecimal(ELLELIX_SRVT_SPEAKERS.Inputs_LineIn_Gain.ColumnName, this.RowVersion); }
            set { m_row[ELLELIX_SRVT_SPEAKERS.Inputs_LineIn_Gain.ColumnName] = value; }
        }

        /// <summary>
        /// Vrati nebo nastavi hodnotu pro Atribut Inputs_ExtMic_Gain.
        /// </summary>
        public decimal Inputs_ExtMic_Gain
        {
            get { return m_row.GetDecimal(ELLELIX_SRVT_SPEAKERS.Inputs_ExtMic_Gain.ColumnName, this.RowVersion); }
            set { m_row[ELLELIX_SRVT_SPEAKERS.Inputs_ExtMic_Gain.ColumnName] = value; }
        }

        /// <summary>
        /// Vrati nebo nastavi hodnotu pro Atribut Inputs_LineIn_Flags_MUTE.
        /// </summary>
        public bool Inputs_LineIn_Flags_MUTE
        {
            get { return m_row.GetBool(ELLELIX_SRVT_SPEAKERS.Inputs_LineIn_Flags_MUTE.ColumnName, this.RowVersion); }
            set { m_row[ELLELIX_SRVT_SPEAKERS.Inputs_LineIn_Flags_MUTE.ColumnName] = value; }
        }

        /// <summary>
        /// Vrati nebo nastavi hodnotu pro Atribut Inputs_ExtMic_Flags_MUTE.
        /// </summary>
        public bool Inputs_ExtMic_Flags_MUTE
        {
            get { return m_row.GetBool(ELLELIX_SRVT_SPEAKERS.Inputs_ExtMic_Flags_MUTE.ColumnName, this.RowVersion); }
            set { m_row[ELLELIX_SRVT_SPEAKERS.Inputs_ExtMic_Flags_MUTE.ColumnName] = value; }
        }
    }
}
