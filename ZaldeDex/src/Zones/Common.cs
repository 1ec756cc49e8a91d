/*
 * Models a common (RTP) destination as a node of the zone tree. The constructor stores the codec,
 * address and port, then starts the node Idle. The State setter switches the icon and raises
 * change notifications for the tooltip and icon. UpdateGroupState turns the licence flag and the
 * state into the group state the zone rolls up, and ToolTip builds localized text from the same
 * fields. Because a new node is unlicensed, its group state is Error until IsLicensed is set to
 * true and UpdateGroupState runs again.
 */
using System;
using System.Collections.Generic;

namespace ZaldeDex.Zones
{
    /// <summary>
    /// Tree node of the older zone tree (ZonesControl) for a common (RTP) destination: its stream address and
    /// its state, which feeds the zone rollup like a speaker's.
    /// </summary>
    public class Common : HierarchicalItem
    {
        public enum CommonState
        {
            Idle,
            Transmitting
        };

        private CommonState m_state;
        private bool m_isLicensed;

        public Common(decimal id, string title, string codec, string ipAddress, decimal port) :
            base(title, Type.COMMON_DST, id)
        {
            Codec = codec;
            IpAddress = ipAddress;
            Port = port;
            // Initialize is called after the stream fields are set, so the State setter has
            // everything the tooltip reads when it raises the ToolTip notification.
            Initialize();
        }

        protected override void Initialize()
        {
            State = CommonState.Idle;
        }

        public string Codec { get; set; }
        public string IpAddress { get; set; }
        public decimal Port { get; set; }

        /// <summary>A destination without licence shows as an error in its zone.</summary>
        public bool IsLicensed
        {
            get { return m_isLicensed; }
            set
            {
                m_isLicensed = value;
                NotifyPropertyChanged("IsLicensed");
                NotifyPropertyChanged("ToolTip");
            }
        }

        public CommonState State
        {
            get { return m_state; }
            set
            {
                m_state = value;
                // Only two icon bases exist: "transmitt_green" while Transmitting, and "logged"
                // for Idle.
                IconPathBase = m_state == CommonState.Transmitting ? "transmitt_green" : "logged";
                NotifyPropertyChanged("ToolTip");
                NotifyPropertyChanged("IconPath");
            }
        }

        public override GroupStateEnum GroupState
        {
            get { return m_groupState; }
            set { m_groupState = value; }
        }

        /// <summary>
        /// The licence is checked first, so an unlicensed destination shows Error even while it
        /// transmits. Otherwise Transmitting maps to Transmitting and Idle maps to Logged. The
        /// GroupState getter returns the value stored here until this method runs again.
        /// </summary>
        public override void UpdateGroupState()
        {
            if (!m_isLicensed)
            {
                m_groupState = GroupStateEnum.Error;
            }
            else
            {
                m_groupState = m_state == CommonState.Transmitting ? GroupStateEnum.Transmitting : GroupStateEnum.Logged;
            }
        }

        /// <summary>State, stream address and licence.</summary>
        public override string ToolTip
        {
            get
            {
                // Example: an idle, licensed node with codec X, address A and port 5004 shows the
                // localized state line and then "X A:5004". A third line is added only when the
                // node is unlicensed.
                return CommonUtils.National.GetText("ZONES_TOOLTIP_STATE") + ": " +
                    CommonUtils.National.GetText(m_state == CommonState.Transmitting ? "ZONES_TOOLTIP_STATE_TRANS" : "ZONES_TOOLTIP_STATE_IDLE") + "\n" +
                    string.Format("{0} {1}:{2}", Codec, IpAddress, Port) +
                    (m_isLicensed ? "" : "\n" + CommonUtils.National.GetText("ZONES_TOOLTIP_NOT_LICENSED"));
            }
        }
    }
}
