/*
 * Wraps one speaker as a Speaker-type destination, built from either a speaker entity or a
 * speaker-info entity, with Id taken from whichever is given. State reads the live state from the
 * info entity when one is attached, and otherwise uses the base state.
 */
using ZaldeDex.Entities;
using ZaldeDex.Constants;

namespace ZaldeDex.Zones
{
    public class SpeakerDestination : BasicDestination
    {
        private ELLELIX_SRVT_SPEAKERS_Entity m_speaker;
        private ELLELIX_SRVT_SPEAKERS_INFO_Entity m_speakerInfo;

        /// <summary>
        /// Only m_speaker is set, so SpeakerInfo stays null until it is assigned through its
        /// property, and State uses the base value until then.
        /// </summary>
        public SpeakerDestination(ELLELIX_SRVT_SPEAKERS_Entity speaker) : base(DestinationType.Speaker)
        {
            Id = speaker.SpeakerId;
            m_speaker = speaker;
        }

        public SpeakerDestination(ELLELIX_SRVT_SPEAKERS_INFO_Entity speakerInfo) : base(DestinationType.Speaker)
        {
            Id = speakerInfo.SpeakerId;
            m_speakerInfo = speakerInfo;
        }

        public override BasicDestinationState State
        {
            get
            {
                // Any info state other than Logged or Transmitting maps to Error. With no info
                // entity, the base class decides.
                if (m_speakerInfo != null)
                {
                    if (m_speakerInfo.State == ELLELIX_SRVT_SPEAKERS_INFO.State.Type.Logged) return BasicDestinationState.Logged;
                    if (m_speakerInfo.State == ELLELIX_SRVT_SPEAKERS_INFO.State.Type.Transmitting) return BasicDestinationState.Transmitting;
                    return BasicDestinationState.Error;
                }
                return base.State;
            }
        }

        public ELLELIX_SRVT_SPEAKERS_Entity Speaker
        {
            get { return m_speaker; }
            set { m_speaker = value; }
        }

        public ELLELIX_SRVT_SPEAKERS_INFO_Entity SpeakerInfo
        {
            get { return m_speakerInfo; }
            set { m_speakerInfo = value; }
        }
    }
}
