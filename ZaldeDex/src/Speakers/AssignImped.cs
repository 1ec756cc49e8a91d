/*
 * Shows a speaker's measured left and right impedance. SetData reads ImpedLeft and ImpedRight,
 * held in tenths of an ohm, and treats 222 (22.2 Ohm) or more as out of range: both in range shows
 * the separate left and right labels, exactly one in range shows that channel in the common label,
 * and neither in range shows a localized state text there. A missing row hides all labels.
 */
using System;
using System.Windows.Forms;
using Wrapper;
using System.Data;
using CommonUtils;

namespace ZaldeDex.Speakers
{
    public class AssignImped : DbAssignCommon
    {
        private int m_SpkPar;
        private Control m_CaptLeft;
        private Control m_CaptRight;
        private Control m_CaptComm;
        private Label m_TextLeft;
        private Label m_TextRight;
        private Label m_TextComm;

        /// <summary>
        /// Only the three value labels are registered with AddControl; the captions are kept just
        /// to toggle their visibility together with the labels.
        /// </summary>
        public AssignImped (
            DbBasicView view,
            Control captLeft,
            Control captRight,
            Control captComm,
            Label txtLeft, 
            Label txtRight,
            Label txtComm,
            int par
            ): base(view)
        {
            m_SpkPar = AddPar(par, true, new DbAssignColumn[] {
                new DbAssignColumn("ImpedLeft", typeof(decimal)),
                new DbAssignColumn("ImpedRight", typeof(decimal))});

            m_CaptLeft = captLeft;
            m_CaptRight = captRight;
            m_CaptComm = captComm;

            m_TextLeft = txtLeft;
            m_TextRight = txtRight;
            m_TextComm = txtComm;

            AddControl(m_TextLeft);
            AddControl(m_TextRight);
            AddControl(m_TextComm);
        }


        public override void SetData(SetDataEvent e)
        {
            DataView dv = null;
            try
            {
                dv = GetPar(m_SpkPar);
            }
            catch
            {
            }
            // No info row (a speaker not in the database yet): nothing to show.
            if (dv == null || dv.Count == 0)
            {
                ClearData();
                return;
            }

            // Both casts need non-null decimal values in the row. The four conditions below are
            // mutually exclusive, so exactly one block runs per call.
            decimal ImpedanceLeft = (decimal)dv[0].Row["ImpedLeft"];
            decimal ImpedanceRight = (decimal)dv[0].Row["ImpedRight"];

            // Example: ImpedLeft 80 and ImpedRight 300 leave only the common label visible,
            // reading "8.0 Ohm"; the decimal separator follows the current culture.
            const decimal boundImpedance = (decimal)222;

            // 4 states

            // LEFT OK, RIGHT Error
            if (ImpedanceLeft < boundImpedance &&
                ImpedanceRight >= boundImpedance)
            {
                m_CaptLeft.Visible = m_TextLeft.Visible = false;
                m_CaptRight.Visible = m_TextRight.Visible = false;

                m_CaptComm.Visible = m_TextComm.Visible = true;

                m_TextComm.Text = String.Format("{0:0.0} Ohm", ImpedanceLeft / 10);
            }
            // LEFT Error, RIGHT OK
            if (ImpedanceLeft >= boundImpedance &&
                ImpedanceRight < boundImpedance)
            {
                m_CaptLeft.Visible = m_TextLeft.Visible = false;
                m_CaptRight.Visible = m_TextRight.Visible = false;

                m_CaptComm.Visible = m_TextComm.Visible = true;

                m_TextComm.Text = String.Format("{0:0.0} Ohm", ImpedanceRight / 10);
            }
            // LEFT Error, RIGHT Error
            if (ImpedanceLeft >= boundImpedance &&
                ImpedanceRight >= boundImpedance)
            {
                m_CaptLeft.Visible = m_TextLeft.Visible = false;
                m_CaptRight.Visible = m_TextRight.Visible = false;

                m_CaptComm.Visible = m_TextComm.Visible = true;

                if (ImpedanceLeft < boundImpedance)
                    m_TextComm.Text = String.Format("{0:0.0} Ohm", ImpedanceLeft / 10);
                else
                    m_TextComm.Text = National.GetText("SPKS_PROP_DETECTED_PARAMS_IMPED_STATE"); 
            }
            // LEFT OK, RIGHT OK
            if (ImpedanceLeft < boundImpedance &&
                ImpedanceRight < boundImpedance)
            {
                m_CaptComm.Visible = m_TextComm.Visible = false;
                m_CaptLeft.Visible = m_TextLeft.Visible = true;
                m_CaptRight.Visible = m_TextRight.Visible = true;

                if (ImpedanceLeft < boundImpedance)
                    m_TextLeft.Text = String.Format("{0:0.0} Ohm", ImpedanceLeft / 10);
                else
                    m_TextLeft.Text = National.GetText("SPKS_PROP_DETECTED_PARAMS_IMPED_STATE");

                if (ImpedanceRight < boundImpedance)
                    m_TextRight.Text = String.Format("{0:0.0} Ohm", ImpedanceRight / 10);
                else
                    m_TextRight.Text = National.GetText("SPKS_PROP_DETECTED_PARAMS_IMPED_STATE");

            }
        }

        /// <summary>
        /// Hides captions and values on all three channels, leaving their old text for the next
        /// SetData to overwrite.
        /// </summary>
        public override void ClearData()
        {
            m_CaptLeft.Visible = m_TextLeft.Visible = false;
            m_CaptRight.Visible = m_TextRight.Visible = false;
            m_CaptComm.Visible = m_TextComm.Visible = false;
        }
    }
}
