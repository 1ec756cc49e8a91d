/*
 * Represents a speaker as a list view row that can also be read and written by member name (Mac,
 * Serial and Name) through IDbXmlStruct. Its name and Id come from an optional DataRow, with
 * column 1 holding the name and column 0 the Id; the serial number and -1 are the fallbacks when
 * no usable row is attached. Setting Online chooses the item's image from the online state and
 * whether a row is attached. Clone copies a speaker into another ListViewGroup while keeping a
 * reference to the same DataRow.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Wrapper;
using ZaldeDex.Common;
using ZaldeDex.HardSim.Simulators;

namespace ZaldeDex.Speakers
{
    ///<summary>
    ///Speaker class
    ///</summary>
    public class Speaker : ListViewItem, IDbXmlStruct, ISpeaker
    {
        internal bool m_online;
        internal DataRow m_speakerData;
        internal string m_mac;
        internal string m_serialNumber;
        /// <summary>
        /// Static, so this one flag stops name write-backs into the DataRow for every Speaker at
        /// once.
        /// </summary>
        internal static bool m_dbUpdating;
        private Decimal m_channelId = Decimal.MinusOne;

        internal decimal ChannelId
        {
            get { return m_channelId; }
            set { m_channelId = value; }
        }

        private bool clone;
        internal bool Cloned
        {
            get
            {
                return clone;
            }
        }

        public string SpkName { get; set; }

        public string SerialNumber
        {
            get
            {
                return m_serialNumber;
            }
            internal set
            {
                m_serialNumber = value;
            }
        }

        public string Mac
        {
            get
            {
                return m_mac;
            }
            internal set
            {
                m_mac = value;
            }
        }

        public DataRow SpeakerData
        {
            get
            {
                return m_speakerData;
            }
        }

        public bool Filed
        {
            get
            {
                return m_speakerData != null;
            }
        }

        public bool Online
        {
            get
            {
                return m_online;
            }

            internal set
            {
                m_online = value;
                // Online with a row gives image 7, online without a row gives 8, and offline gives
                // 9.
                if (m_online)
                    ImageIndex = (Filed) ? 7 : 8;
                else
                    ImageIndex = 9;
            }
        }
        
        public new string Text
        {
            get
            {
                // DBNull in column 1 falls back to the serial number.
                if (m_speakerData != null && m_speakerData[1].GetType() != typeof(System.DBNull))
                    return (string)m_speakerData[1];
                else
                    return SerialNumber;
            }
            set
            {
                base.Text = value;
                // base.Text is always updated, but the name goes back into column 1 only for a
                // valid row and only while m_dbUpdating is false.
                if (m_speakerData != null && ZaldeDex.Common.Utils.IsDataRowValid(m_speakerData) && (m_dbUpdating == false))
                {
                    m_speakerData[1] = value;
                }
            }
        }

        public decimal Id
        {
            get
            {
                if (m_speakerData != null && ZaldeDex.Common.Utils.IsDataRowValid(m_speakerData))
                    return (decimal)m_speakerData[0];
                else
                    return Decimal.MinusOne;
            }
        }
        
        /// <summary>
        /// IDbXmlStruct
        /// </summary>
        public object Get(string member)
        {
            switch (member) {
                case "Mac": return Mac;
                case "Serial": return SerialNumber;
                case "Name": return SpkName;
                default: return null;
            }
        }

        /// <summary>
        /// IDbXmlStruct
        /// </summary>
        public void Set(string member, object value) {
            switch (member) {
                case "Mac": Mac = (string) value; break;
                case "Serial": SerialNumber = (string) value; break;
                case "Name": SpkName = (string)value; break;
            }
        }

        /// <summary>
        /// IDbXmlStruct
        /// </summary>
        public bool Has(string member) {
            switch (member) {
                case "Mac":
                case "Serial":
                case "Name":
                    return true;
                default: return false;
            }
        }
        internal Speaker Clone(ListViewGroup lvg)
        {
            // The object initializer runs after the constructor, so Text goes through the setter
            // and writes the original's Text into column 1 of the shared row (the serial when that
            // column was DBNull). Online then replaces the image index 3 set by SetSpeaker with 7,
            // 8 or 9.
            var clonedSpk = new Speaker(m_speakerData, Mac, SerialNumber)
                                {
                                    SubItems = {SerialNumber, Mac},
                                    Text = Text,
                                    Online = m_online,
                                    Group = lvg,
                                    clone = true
                                };
            return clonedSpk;
        }

        internal Speaker(DataRow speakerData, string macAddr, string serialNumber)
        {
            SetSpeaker(speakerData, macAddr, serialNumber);
        }

        internal void SetSpeaker(DataRow speakerData, string macAddr, string serialNumber)
        {
            // base.Text is used so the MAC becomes the display text without writing into the row.
            base.Text = macAddr;
            m_speakerData = speakerData;
            // Online false sets image 9, which the ImageIndex line below then replaces with 3.
            Online = false;
            Mac = macAddr;
            SerialNumber = serialNumber;
            ImageIndex = 3;
        }
    }
}
