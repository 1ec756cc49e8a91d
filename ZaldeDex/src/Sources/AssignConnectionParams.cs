/*
 * Registers two parameter sources that carry the same four audio-format columns (samples per
 * second, bits per sample, channels, bit rate) and holds four combo boxes passed in by the caller.
 * When data arrives, SetData looks up both parameter views. On the first call in the process, it
 * records column positions into the static CPIndices and CPFIndices holders through IndicesFiller.
 * The fill is guarded by a static flag, so every later instance reuses those positions.
 */
using System.Data;
using System.Windows.Forms;
using Wrapper;
using ZaldeDex.Common;

namespace ZaldeDex.Sources
{
    /// <summary>
    /// Column positions read by IndicesFiller.Fill from a table. As static ints, they stay 0 until
    /// the first SetData call of any instance fills them.
    /// </summary>
    public class CPIndices
    {
        public static int ConParams_Format_SamplesPerSec;
        public static int ConParams_Format_BitsPerSample;
        public static int ConParams_Format_Channels;
        public static int ConParams_BitRate;
    }

    /// <summary>
    /// Second set of column positions with the same member names as CPIndices, filled in the same
    /// SetData step.
    /// </summary>
    public class CPFIndices
    {
        public static int ConParams_Format_SamplesPerSec;
        public static int ConParams_Format_BitsPerSample;
        public static int ConParams_Format_Channels;
        public static int ConParams_BitRate;
    }

    public class AssignConnectionParams: DbAssignCommon
    {
        private ComboBox m_samplesPerSecCombo;
        private ComboBox m_bitsPerSampleCombo;
        private ComboBox m_channelsCombo;
        private ComboBox m_bitRateCombo;

        /// <summary>
        /// Handles returned by AddPar, later passed to GetPar to get the matching DataView.
        /// </summary>
        private int m_connectionPar;
        private int m_filterPar;

        /// <summary>
        /// Shared by every instance, so only the first SetData in the process fills the index
        /// holders. Later instances keep those positions even if their tables differ.
        /// </summary>
        private static bool indexesFilled;

        public AssignConnectionParams(DbBasicView view, ComboBox samplesPerSecCombo, ComboBox bitsPerSampleCombo, ComboBox channelsCombo, ComboBox bitRateCombo, int neededPar, int filterPar): base(view)
        {
            m_samplesPerSecCombo = samplesPerSecCombo;
            m_bitsPerSampleCombo = bitsPerSampleCombo;
            m_channelsCombo = channelsCombo;
            m_bitRateCombo = bitRateCombo;
            
            // Both parameters request the same four columns, all typed as string.
            m_connectionPar = AddPar(neededPar, true, new DbAssignColumn("ConParams_Format_SamplesPerSec", typeof(string)),
                                                        new DbAssignColumn("ConParams_Format_BitsPerSample", typeof(string)),
                                                        new DbAssignColumn("ConParams_Format_Channels", typeof(string)),
                                                        new DbAssignColumn("ConParams_BitRate", typeof(string)));

            m_filterPar = AddPar(filterPar, true, new DbAssignColumn("ConParams_Format_SamplesPerSec", typeof(string)), 
                                                            new DbAssignColumn("ConParams_Format_BitsPerSample", typeof(string)), 
                                                            new DbAssignColumn("ConParams_Format_Channels", typeof(string)), 
                                                            new DbAssignColumn("ConParams_BitRate", typeof(string)));
        }

        public override void SetData(SetDataEvent e)
        {
            DataView connectionPar = GetPar(m_connectionPar);
            DataView filterPar = GetPar(m_filterPar);

            // Both holders are filled from the connection parameter's table before the flag is
            // set.
            if (!indexesFilled)
            {
                IndicesFiller.Fill<CPIndices>(connectionPar.Table);
                IndicesFiller.Fill<CPFIndices>(connectionPar.Table);
                indexesFilled = true;
            }
        }
    }
}
