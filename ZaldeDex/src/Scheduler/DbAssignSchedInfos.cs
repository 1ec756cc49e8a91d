/*
 * Binds a scheduler info panel to two data parameters: one supplies a next-run timestamp column
 * and the other a name column. The constructor registers the three controls and both parameters
 * with the DbAssignCommon base. SetData writes the culture-formatted next-run time into the main
 * control and the name into the name label. With a null event it pulls the current views;
 * otherwise it reads the row carried by the event.
 */
using System;
using System.Windows.Forms;
using System.Data;
using Wrapper;
using System.Globalization;
using ZaldeDex.Common;
using CommonUtils;
using Utils = ZaldeDex.Common.Utils;

namespace ZaldeDex.Scheduler
{
    class DbAssignSchedInfos: DbAssignCommon
    {
        Control m_label;
        Control m_nameLabel;
        Control m_control;
        int m_par;
        int m_schedPar;
        string m_nextRunColumnName;
        string m_nameColumnName;

        /// <summary>
        /// Konstruktor
        /// </summary>
        public DbAssignSchedInfos(DbBasicView view, Control control, Control label, Control nameLabel, int par, int schedPar, string nextRunColumnName, string nameColumnName)
            : base(view)
        {
            m_label = label;
            m_control = control;
            m_nameLabel = nameLabel;
            // Checked after the fields are assigned but before any control or parameter is
            // registered, so a failed construction registers nothing with the base.
            if (m_label == null || m_control == null || m_nameLabel == null)
            {
                throw new ArgumentNullException("Some of arguments (type of 'Control') are null!");
            }
            m_nextRunColumnName = nextRunColumnName;
            m_nameColumnName = nameColumnName;
            
            AddControl(m_label);
            AddControl(m_control);
            AddControl(m_nameLabel);

            // AddPar returns a handle that SetData later passes to GetPar; each parameter declares
            // the single column it is expected to supply.
            m_par = AddPar(par, true, new DbAssignColumn[] { new DbAssignColumn(m_nextRunColumnName, typeof(DateTime)) });
            m_schedPar = AddPar(schedPar, true, new DbAssignColumn[] { new DbAssignColumn(nameColumnName, typeof(string)) });
        }

        private void SetControlText(DataRow dr)
        {
            DateTime nextRun = Utils.DateTimeFromDbTimestamp(dr, m_nextRunColumnName);
            CultureInfo culture = National.GetCultureByCurrentLang();            

            bool isValidDateTime = Utils.IsDateTimeValid(nextRun);
            // Dates that fail IsDateTimeValid are shown as the localized "unscheduled" text; valid
            // ones are formatted with the culture of the current UI language.
            m_control.Text = isValidDateTime ? nextRun.ToString(culture) : National.GetText("SCHED_UNSCHEDULED");
        }

        public override void SetData(SetDataEvent e)
        {
            if (e == null) //sem se pujde v libovolny okamzik - data se preposila na nezaregistrovane controly
            {
                DataView dataSource = GetPar(m_par);
                DataView schedSource = GetPar(m_schedPar);

                // The text is updated only when the view holds exactly one row; an empty or
                // multi-row view leaves the previous text in place.
                if(dataSource.Count == 1)
                {
                    SetControlText(dataSource[0].Row);
                }
                
                if(schedSource.Count == 1)
                {
                    m_nameLabel.Text = (string)schedSource[0][m_nameColumnName];
                }
                
            }
            else if (e.m_Type != SetDataEventType.SEDTchangeParent)
            {
                // Rows from SCHED_TASKS_INFO carry the next-run timestamp; a row from any other
                // table is read for the name column instead. Events of type SEDTchangeParent are
                // ignored.
                if(e.m_Row.Table.TableName == "SCHED_TASKS_INFO")
                {
                    SetControlText(e.m_Row);
                }
                else
                {
                    m_nameLabel.Text = (string)e.m_Row[m_nameColumnName];
                }
            }
        }
    }
}
