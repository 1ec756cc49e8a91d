/*
 * Displays a speaker's gain as read-only text in one label. FillControl turns the four levels
 * AssignMaxGain offers (30, 10, -15, -65) into localized text looked up by the matching MaxGain
 * value's ToString, and any other value into the number plus "dBm"; null or cleared data leaves
 * the label empty.
 */
using System;
using System.Windows.Forms;
using Wrapper;
using AdminAPI;
using CommonUtils;
using static ZaldeDex.Speakers.SpeakerAudio;

namespace ZaldeDex.Speakers
{
    public class AssignGain : DbAssignSingle
    {
        private Label m_Text;

        public AssignGain(DbBasicView view, Control caption, Label text, int par, string column, Type type)
            : base(view, null, par, column, type)
        {
            m_Text = text;
            AddControl(m_Text);
        }

        /// <summary>
        /// Value must hold a decimal for the cast below. Example: 10 shows the text for
        /// SPKS_PROP_MAX_GAIN_NPOE8S4M, while 12 shows "12dBm".
        /// </summary>
        protected override void FillControl()
        {
            if (Value == null)
            {
                m_Text.Text = "";
                return;
            }
            String param = "";
            const decimal m_Max = 30;
            const decimal m_NPoE = 10;
            const decimal m_PoE = -15;
            const decimal m_NaPoE = -65;
            decimal maxgain = (decimal)Value;
            if (maxgain == m_Max)
            {
                param = MaxGain.SPKS_PROP_MAX_GAIN_MAX.ToString();
            }
            else if (maxgain == m_NPoE)
            {
                param = MaxGain.SPKS_PROP_MAX_GAIN_NPOE8S4M.ToString();
            }
            else if (maxgain == m_PoE)
            {
                param = MaxGain.SPKS_PROP_MAX_GAIN_POE8S4M.ToString();

            }
            else if (maxgain == m_NaPoE)
            {
                param = MaxGain.SPKS_PROP_MAX_GAIN_NAPOE4S.ToString();
            }
            if (string.IsNullOrEmpty(param))
            {
                m_Text.Text =  maxgain.ToString()+"dBm";
            }
            else
            {
                m_Text.Text = National.GetText(param);
            }
        }

        protected override void ClearControl()
        {
            m_Text.Text = "";
        }

    }
}
