/*
 * Lets the user pick a speaker's maximum gain from a combo box capped by the info row's
 * MaxAvailGain. SetData rebuilds the combo with the fixed levels 30, 10, -15 and -65, in that
 * order, keeping those not above the cap (all four when there is no info row), selects the
 * configured MaxGain, then hooks the handler that writes a new choice back to the config row. The
 * handler is unhooked during the rebuild, so clearing and reselecting write nothing.
 */
using System;
using System.Windows.Forms;
using Wrapper;
using System.Data;
using AdminAPI;
using CommonUtils;
using static ZaldeDex.Speakers.SpeakerAudio;

namespace ZaldeDex.Speakers
{
    public class AssignMaxGain : DbAssignCommon
    {
        private int m_CfgPar;
        private int m_InfoPar;
        private ComboBox m_Combo;
        private DataRow m_Row;

        /// <summary>
        /// Registers the config parameter for MaxGain and the info parameter for MaxAvailGain, and
        /// adds the combo and caption to the managed controls.
        /// </summary>
        public AssignMaxGain(
            DbBasicView view,
            int cfgPar,
            int infoPar,
            Control caption,
            ComboBox box)
            : base(view)
        {
            m_CfgPar = AddPar(cfgPar,true,"MaxGain", typeof(decimal));
            m_InfoPar = AddPar(infoPar, true, "MaxAvailGain", typeof(decimal));
            AddControl(box);
            AddControl(caption);

            m_Combo = box;

            SetEvents();
        }

        public override void SetData(SetDataEvent e)
        {
            UnhookEvents();
            DataView cfg = null, info = null;
            try
            {
                cfg = GetPar(m_CfgPar);
                info = GetPar(m_InfoPar);
            }
            catch
            {
            }
            if (cfg != null && cfg.Count > 0)
            {
                m_Row = cfg[0].Row;
                decimal configgain = (decimal)cfg[0]["MaxGain"];
                const decimal m_Max = 30;
                decimal maxavailgain = m_Max;
                if (info != null && info.Count > 0)
                {
                    maxavailgain = (decimal)info[0]["MaxAvailGain"];
                }
                m_Combo.Items.Clear();
                // Example: MaxAvailGain 0 keeps only -15 and -65, and a missing info row means a
                // cap of 30, which keeps all four.
                if (m_Max <= maxavailgain)
                {
                    m_Combo.Items.Add(new CCConstComboItem(MaxGain.SPKS_PROP_MAX_GAIN_MAX.ToString(), m_Max, true));
                }
                const decimal m_NPoE = 10;
                if (m_NPoE <= maxavailgain)
                {
                    m_Combo.Items.Add(new CCConstComboItem(MaxGain.SPKS_PROP_MAX_GAIN_NPOE8S4M.ToString(), m_NPoE, true));
                }
                const decimal m_PoE = -15;
                if (m_PoE <= maxavailgain)
                {
                    m_Combo.Items.Add(new CCConstComboItem(MaxGain.SPKS_PROP_MAX_GAIN_POE8S4M.ToString(), m_PoE, true));
                }
                const decimal m_NaPoE = -65;
                if (m_NaPoE <= maxavailgain)
                {
                    m_Combo.Items.Add(new CCConstComboItem(MaxGain.SPKS_PROP_MAX_GAIN_NAPOE4S.ToString(), m_NaPoE, true));
                }

                // A configured gain above the cap falls back to the first, highest remaining
                // level; events are unhooked here, so the row keeps its stored value until the
                // user picks. A value within the cap that matches no level leaves nothing
                // selected.
                if (configgain <= maxavailgain)
                {
                    foreach (CCConstComboItem item in m_Combo.Items)
                    {
                        if (configgain == (decimal)item.m_Value)
                        {
                            m_Combo.SelectedItem = item;
                            break;
                        }
                    }
                }
                else {
                    m_Combo.SelectedIndex = 0;
                }
            }
            else
            {
                ClearData();
            }
            HookEvents();
        }

        public void HookEvents()
        {
            m_Combo.SelectedIndexChanged += new EventHandler(m_Combo_SelectedIndexChanged);
        }

        public void UnhookEvents()
        {
            m_Combo.SelectedIndexChanged -= new EventHandler(m_Combo_SelectedIndexChanged);
        }

        /// <summary>
        /// Writes the chosen level into the config row's MaxGain; nothing is written after
        /// ClearData has nulled the row.
        /// </summary>
        private void m_Combo_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_Row != null && m_Combo.SelectedItem != null)
            {
                m_Row["MaxGain"] = (decimal)((CCConstComboItem)m_Combo.SelectedItem).m_Value;
            }
        }

        /// <summary>
        /// Clearing m_Row stops later selection changes from writing into a row that is no longer
        /// shown.
        /// </summary>
        public override void ClearData()
        {
            m_Combo.SelectedIndex = -1;
            m_Row = null;
        }

    }
}
