/*
 * Binds a speaker's equalizer to a combo box of presets and ten trackbars, one per cut-off
 * frequency. SetData fills the combo from the equalizer rows, selects the speaker's current
 * equalizer and, unless a trackbar edit is under way, loads the trackbars from that equalizer's
 * coefficient array; it also finds or requests a spare user equalizer row. Moving a trackbar
 * rebuilds a 576-entry coefficient curve by cosine interpolation between neighbouring sliders,
 * stores it in the user row named "User" and points the speaker at it. Picking another combo entry
 * points the speaker at that entry's id and resets the user row.
 */
using System; 
using System.Windows.Forms; 
using Wrapper; 
using System.Data; 
using AdminAPI; 
namespace ZaldeDex.Speakers
{
    /// <summary>
    /// Combo entry pairing an equalizer id with display text; equality is by id only, and the
    /// constant hash code stays consistent with that. SetData rewrites m_Id in place for the "User"
    /// entry, so an entry's identity can change after it is added.
    /// </summary>
    public class ComboItem
    {
        public int m_Id;
        string m_Text;

        public ComboItem(int id, string text)
        {
            m_Id = id;
            m_Text = text;
        }

        public override string ToString()
        {
            return m_Text;
        }

        public override int GetHashCode()
        {
            return 0;
        }

        public override bool Equals(object obj)
        {
            return obj is ComboItem && (obj as ComboItem).m_Id == m_Id;
        }
    }

    public class AssignEqualizer : DbAssignCommon
    {
        private int m_SpkPar;
        private int m_EquPar;
        /// <summary>
        /// True only while m_TrackBar_ValueChanged writes its result back; SetData checks it so
        /// that a refresh running during that write leaves the trackbars and m_EquRow alone.
        /// </summary>
        private bool Changing = false;

        /// <summary>
        /// Speaker row being edited; replaced only when SetData sees a different SpeakerId, which
        /// also drops the user equalizer row.
        /// </summary>
        private DataRow m_SpkRow;
        /// <summary>
        /// Row whose coefficients seed the next trackbar edit; the edit clears it after copying, so
        /// later edits build on m_UserEquRow.
        /// </summary>
        private DataRow m_EquRow;
        /// <summary>
        /// Row that receives trackbar edits: the first row with a null or empty pName, a selected
        /// USER row, or one returned by InsertEqualizer. While it is null, trackbar moves change
        /// nothing.
        /// </summary>
        private DataRow m_UserEquRow;

        private ComboBox m_Combo;
        private TrackBar[] m_TrackBars;


        // Cut-off frequencies in Hz.
        static readonly int[] cutoffs = new int[] { 32, 63, 125, 250, 500, 1000, 2000, 4000, 8000, 16000 };
        // Cut-off frequency indexes.
        static readonly int[] cutoffids = new int[] { 1, 2, 3, 7, 13, 26, 52, 104, 209, 418 };

        const int freq = 22050;
        const int bandcnt = 576;
        /// <summary>
        /// Both operands are int, so 22050/576 (about 38.28) truncates to 38 before the float cast;
        /// every frequency-to-index conversion below divides by 38.
        /// </summary>
        const float step = (float)(freq / bandcnt);
        const int subbandcnt = 10;
        const int subbandsize = (int)(bandcnt / subbandcnt);

        /// <summary>
        /// Registers the speaker parameter (name and EqualizerId) and the equalizer parameter
        /// (coefficient bytes), tags each trackbar with its position 0-9, which indexes cutoffs and
        /// cutoffids, and labels each band, e.g. 500 as "500" and 16000 as "16 k". bars and lbls
        /// must not outnumber the ten cut-offs.
        /// </summary>
        public AssignEqualizer(DbBasicView view, Control caption, ComboBox combo, TrackBar[] bars, Label[] lbls, int spkPar, int equPar) : base(view)
        {
            m_Combo = combo;
            m_TrackBars = bars;

            m_SpkPar = AddPar(spkPar, true, new DbAssignColumn[] {
                new DbAssignColumn("pName", typeof(string)),
                new DbAssignColumn("EqualizerId", typeof(decimal))});
            m_EquPar = AddPar(equPar, true, new DbAssignColumn[] {
                new DbAssignColumn("EqualizerCoefs", typeof(byte[]))});

            int i = 0;
            foreach (TrackBar bar in m_TrackBars)
            {
                bar.Tag = i++;
                AddControl(bar);
            }

            i = 0;
            foreach (Label lbl in lbls)
            {
                if (cutoffs[i] < 1000)
                {
                    lbl.Text = cutoffs[i].ToString();
                }
                else
                {
                    lbl.Text = (cutoffs[i] / 1000).ToString() + " k";
                }
                AddControl(lbl);
                ++i;
            }

            // The None entry has id -1, the EqualizerId value SetData treats as no equalizer.
            m_Combo.Items.Add(new ComboItem(-1, "None"));
        }

        void HookEvents()
        {
            m_Combo.SelectedIndexChanged += new EventHandler(m_ComboBox_SelectedIndexChanged);

            foreach (TrackBar t in m_TrackBars)
            {
                t.ValueChanged += new EventHandler(m_TrackBar_ValueChanged);
            }
        }

        /// <summary>
        /// SetData calls this first so its own combo and trackbar assignments do not fire the
        /// handlers and write back into the rows; removing a new EventHandler instance works
        /// because delegates compare by target and method.
        /// </summary>
        void UnhookEvents()
        {
            m_Combo.SelectedIndexChanged -= new EventHandler(m_ComboBox_SelectedIndexChanged);

            foreach (TrackBar t in m_TrackBars)
            {
                t.ValueChanged -= new EventHandler(m_TrackBar_ValueChanged);
            }
        }

        /// <summary>
        /// Callback for the InsertEqualizer request: takes the first row of the returned
        /// newEqualizer result as the user row; any other result leaves m_UserEquRow unchanged.
        /// </summary>
        void Done(DbXmlTask task)
        {
            Object res = task.GetVar("newEqualizer", true);
            if (res != null && res is DbXmlDataRow)
            {
                DbXmlDataRow xmlRow = (DbXmlDataRow)res;
                m_UserEquRow = xmlRow.GetRow(0);
            }
        }

        public override void SetData(SetDataEvent e)
        {
            DataView spkDV = null, equDV = null;
            UnhookEvents();
            try
            {
                spkDV = GetPar(m_SpkPar);
                equDV = GetPar(m_EquPar);
            }
            catch
            {
            }

            if (spkDV.Count < 1)
                return;

            // A different SpeakerId means another speaker is shown, so the previous speaker's user
            // row must not be reused.
            if (m_SpkRow == null || (decimal)m_SpkRow["SpeakerId"] != (decimal)spkDV[0].Row["SpeakerId"])
            {
                m_SpkRow = spkDV[0].Row;
                m_UserEquRow = null;
            }

            // scan through all available equalizers to update the combobox with presets and user preset
            foreach (DataRowView v in equDV)
            {
                // A row with a DBNull or empty pName is a free slot for user edits; the combo
                // handler blanks the name to return a row to this state.
                if (m_UserEquRow == null &&
                    (v.Row["pName"] == DBNull.Value ||
                    v.Row["pName"] != null && (string)v.Row["pName"] == ""))
                {
                    m_UserEquRow = v.Row;
                }
                // Presets accumulate across calls; an id already in the combo is skipped, so each
                // preset appears once.
                if ((string)v.Row["Type"] == "PRESET")
                {
                    Boolean contains = false;
                    foreach (ComboItem t in m_Combo.Items)
                    {
                        if ((decimal)v.Row["EqualizerId"] == (decimal)t.m_Id)
                        {
                            contains = true;
                        }
                    }
                    if (!contains)
                    {
                        m_Combo.Items.Add(new ComboItem((int)(decimal)v.Row["EqualizerId"], (string)v.Row["pName"]));
                    }
                }
            }

            // scan to update user preset if it's set in db
            Boolean ucontains = false;

            foreach (DataRowView v in equDV)
            {
                // Only a USER row that is the speaker's current equalizer gets a "User" entry; an
                // existing entry has its id updated instead of a second one being added.
                if ((string)v.Row["Type"] == "USER" && (decimal)v.Row["EqualizerId"] == (decimal)spkDV[0].Row["EqualizerId"])
                {
                    ucontains = true;

                    Boolean contains = false;
                    foreach (ComboItem t in m_Combo.Items)
                    {
                        if (t.ToString().Equals("User")) {
                            t.m_Id = (int)(decimal)v.Row["EqualizerId"];
                            contains = true;
                        }
                    }
                    if (!contains)
                    {
                        m_Combo.Items.Add(new ComboItem((int)(decimal)v.Row["EqualizerId"], "User"));
                    }
                }
            }

            // Only the last combo entry is checked when dropping a stale "User" entry.
            if (!ucontains && m_Combo.Items[m_Combo.Items.Count-1].ToString()=="User")
            {
                m_Combo.Items.RemoveAt(m_Combo.Items.Count - 1);
            }

            // Matching is by id, so EqualizerId -1 selects None; with no match the selection stays
            // as it was.
            foreach (ComboItem i in m_Combo.Items)
            {
                if ((decimal)i.m_Id == (decimal)spkDV[0].Row["EqualizerId"])
                {
                    m_Combo.SelectedItem = i;
                }
            }

            if(!Changing){
                if ((decimal)spkDV[0].Row["EqualizerId"] == -1)
                {
                    m_EquRow = null;
                    foreach(TrackBar j in m_TrackBars){
                        j.Enabled = (equDV != null);
                        j.Value = 0;
                    }
                }else {
                    foreach (DataRowView v in equDV)
                    {
                        if ((decimal)v.Row["EqualizerId"] == (decimal)spkDV[0].Row["EqualizerId"])
                        {
                            m_EquRow = v.Row;
                            foreach (TrackBar t in m_TrackBars)
                            {
                                t.Enabled = (equDV != null);
                                // Each slider reads the coefficient at its band's index; the byte
                                // is reinterpreted as signed, so a stored 255 shows as -1.
                                t.Value = (sbyte)((byte[])m_EquRow["EqualizerCoefs"])[cutoffids[(int)t.Tag]];
                            }
                            // A USER equalizer is edited in place, so it becomes the user row and
                            // the next edit copies nothing from m_EquRow.
                            if ((string)v.Row["Type"] == "USER")
                            {
                                m_UserEquRow = m_EquRow;
                                m_EquRow = null;
                            }
                        }
                    }
                }
            }

            if (m_UserEquRow == null)
            {
                // No spare user row exists, so one is requested; Done stores it when the task
                // completes.
                DbXmlExecutor.Execute("InsertEqualizer", new DbXmlTaskDone(Done));
            }
            HookEvents();
        }

        private void m_ComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_SpkRow != null)
            {
                m_SpkRow["EqualizerId"] = ((sender as ComboBox).SelectedItem as ComboItem).m_Id;
            }
            // Leaving User resets the user row: a null name makes it a free slot again and the
            // coefficients become 576 zeros.
            if (((sender as ComboBox).SelectedItem as ComboItem).ToString() != "User" && m_UserEquRow != null)
            {
                m_UserEquRow["pName"] = DBNull.Value;
                m_UserEquRow["EqualizerCoefs"] = new byte[bandcnt];
            }
        }

        /// <summary>
        /// Blends y1 into y2 with a cosine weight: mu 0 gives y1, mu 1 gives y2, and the cast
        /// truncates toward zero. Example: y1 -10, y2 10, mu 0.25 gives weight 0.146, so -8.54 +
        /// 1.46 = -7.07, stored as -7.
        /// </summary>
        private sbyte CosineInterpolate(sbyte y1, sbyte y2, double mu)
        {
            double mu2 = (1 - Math.Cos(mu * Math.PI)) / 2;
            // Create trace more smoothly
            return (sbyte)((y1 * (1 - mu2) + y2 * mu2));
        }

        /// <summary>
        /// Rebuilds the curve around the moved slider: copy the current coefficients, rewrite the
        /// span from the previous cut-off to the next one, pin every slider's value at its index,
        /// then save to the user row and point the speaker at it.
        /// </summary>
        void m_TrackBar_ValueChanged(object sender, EventArgs e)
        {
            // Changing used to skip everything after SetData made value set to trackbar
            Changing = true;

            if (m_UserEquRow != null)
            {
                sbyte[] coeffs = new sbyte[bandcnt];
                TrackBar tb = sender as TrackBar;

                // fetch existing trace
                if (m_EquRow != null)
                {
                    // The first edit after choosing a preset starts from that preset's curve;
                    // clearing m_EquRow makes later edits continue from the user row.
                    for (int i = 0; i < bandcnt; ++i)
                    {
                        coeffs[i] = ((sbyte[])m_EquRow["EqualizerCoefs"])[i];
                    }
                    m_EquRow = null;
                }
                else
                {
                    for (int i = 0; i < bandcnt; ++i)
                    {
                        coeffs[i] = ((sbyte[])m_UserEquRow["EqualizerCoefs"])[i];
                    }
                }


                // Band 0 has no lower neighbour, so it would be filled flat; with step 38 the
                // bound (int)(32/38) is 0, so only the pinning below sets its value.
                if ((int)tb.Tag == 0)
                {
                    for (int i = 0; i < (int)(cutoffs[(int)tb.Tag] / step); i++)
                    {
                        coeffs[i] = (sbyte)tb.Value;
                    }
                }
                else
                {
                    // Eases from the previous slider to this one. Example for slider 5 (1000 Hz):
                    // i runs 13 to 25, and i = 13 gives mu = (14*38 - 500)/500 = 0.064.
                    for (int i = (int)(cutoffs[(int)tb.Tag - 1] / step); i < (int)(cutoffs[(int)tb.Tag] / step); i++)
                    {
                        coeffs[i] = CosineInterpolate((sbyte)m_TrackBars[(int)tb.Tag - 1].Value, (sbyte)tb.Value,
                        ((i + 1) * step - cutoffs[(int)tb.Tag - 1]) / (cutoffs[(int)tb.Tag] - cutoffs[(int)tb.Tag - 1]));
                    }
                }

                // Upper span toward the next slider; the last slider instead sets every index from
                // (int)(16000/38) = 421 to 575 to its own value.
                if ((int)tb.Tag < 9)
                {
                    for (int i = (int)(cutoffs[(int)tb.Tag] / step); i < (int)(cutoffs[(int)tb.Tag + 1] / step); i++)
                    {
                        coeffs[i] = CosineInterpolate((sbyte)tb.Value, (sbyte)m_TrackBars[(int)tb.Tag + 1].Value,
                        ((i + 1) * step - cutoffs[(int)tb.Tag]) / (cutoffs[(int)tb.Tag + 1] - cutoffs[(int)tb.Tag]));
                    }
                }
                else
                {
                    for (int i = (int)(cutoffs[(int)tb.Tag] / step); i < bandcnt; i++)
                    {
                        coeffs[i] = (sbyte)tb.Value;
                    }
                }

                // Written last so each slider's exact value overrides the interpolated entry at
                // its cutoffids index.
                foreach (TrackBar t in m_TrackBars)
                {
                    coeffs[cutoffids[(int)t.Tag]] = (sbyte)t.Value;
                }

                // Naming the row takes it out of the free-slot search, and the speaker's
                // EqualizerId now lets the next SetData select it by id.
                m_UserEquRow["pName"] = "User";
                m_UserEquRow["EqualizerCoefs"] = coeffs;
                m_SpkRow["EqualizerId"] = m_UserEquRow["EqualizerId"];
            }
            Changing = false;
        }
         
    }
}
