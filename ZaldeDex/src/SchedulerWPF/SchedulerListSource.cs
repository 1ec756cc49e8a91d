/*
 * Backs the scheduler list view. SchedulerListSource binds two data views, sequences and
 * schedulers, and on every data change rebuilds the Events collection of a SchedulerListData that
 * serves as the view's DataContext. Each scheduler row becomes a SchedulerListItemData that
 * snapshots its ids and display name from the entity. Copy, rename, delete and IsSequenceSelected
 * all act on SelectedEvent. Create, copy and delete work through SchedulerManager.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using ZaldeDex.Entities;
using Wrapper;

using ZaldeDex.Common;
using ZaldeDex.Constants;
using System.Windows;
using CommonUtils;
using Utils = ZaldeDex.Common.Utils;
using System.Windows.Forms;

namespace ZaldeDex.SchedulerWPF
{
    /// <summary>
    /// DataContext object for the list. Events starts empty and SelectedEvent starts null, which
    /// makes IsSequenceSelected false.
    /// </summary>
    public class SchedulerListData
    {
        public SchedulerListData()
        {
            Events = new ObservableCollection<SchedulerListItemData>();
        }

        public ObservableCollection<SchedulerListItemData> Events { get; set; }

        public SchedulerListItemData SelectedEvent { get; set; }
    }

    /// <summary>
    /// One list row wrapping a single scheduler entity; only Name raises change notification, while
    /// the ids and Scheduler are read-only.
    /// </summary>
    public class SchedulerListItemData : ANotifyPropertyChanged
    {
        private decimal m_schedulerId;
        private decimal m_sequenceId;
        ELLELIX_SRVT_SCHEDULERS_Entity m_scheduler;

        private string m_name = string.Empty;

        /// <summary>
        /// SchedulerId and SequenceId are copied once here, so later changes to the entity do not
        /// show in these properties. Name is read through Utils.GetValueFromDBObject, with the
        /// COMMON_UNTITLED text as the second argument.
        /// </summary>
        public SchedulerListItemData(ELLELIX_SRVT_SCHEDULERS_Entity scheduler)
        {
            m_scheduler = scheduler;
            m_schedulerId = scheduler.SchedulerId;
            m_sequenceId = m_scheduler.SequenceId;
            m_name = Utils.GetValueFromDBObject<string>(scheduler.Name, National.GetText("COMMON_UNTITLED"));
        }

        public decimal SchedulerId
        {
            get
            {
                return m_schedulerId;
            }
        }

        public decimal SequenceId
        {
            get
            {
                return m_sequenceId;
            }
        }

        public string Name
        {
            get
            {
                return m_name;
            }
            set
            {
                m_name = value;
                OnPropertyChanged("Name");
            }
        }

        public ELLELIX_SRVT_SCHEDULERS_Entity Scheduler
        {
            get
            {
                return m_scheduler;
            }
        }
    }


    public class SchedulerListSource : DbWpfCommonSource
    {
        /// <summary>
        /// These keys register the two data views in Init and fetch them again in DbDataChanged, so
        /// both uses must match.
        /// </summary>
        public const string ParameterSequences = "Sequences";
        public const string ParameterSchedulers = "Schedulers";

        SchedulerListData m_data = new SchedulerListData();

        /// <summary>
        /// Sets the view's DataContext to m_data at construction, so bindings keep seeing the same
        /// instance; its Events list is later refilled in place.
        /// </summary>
        public SchedulerListSource(DbWpfView view)
            : base(view)
        {
            view.DataContext = m_data;
        }

        public void Init(int sequencesPar, int schedulersPar)
        {
            base.Init();
            // The sequence view is registered with SequenceId (decimal) and pName (string)
            // columns, and the schedulers view likewise with SchedulerId and pName.
            AddDataView(sequencesPar, ParameterSequences, true,
                new DbAssignColumn(ELLELIX_SRVT_SEQUENCES.SequenceId.ColumnName, typeof(decimal)),
                new DbAssignColumn(ELLELIX_SRVT_SEQUENCES.pName.ColumnName, typeof(string)));

            AddDataView(schedulersPar, ParameterSchedulers, true,
                new DbAssignColumn(ELLELIX_SRVT_SCHEDULERS.SchedulerId.ColumnName, typeof(decimal)),
                new DbAssignColumn(ELLELIX_SRVT_SCHEDULERS.pName.ColumnName, typeof(string)));

        }

        /// <summary>
        /// Rebuilds the whole Events list on each change by clearing it and then adding one item
        /// per scheduler row. For example, three rows give three new items, so the SelectedEvent
        /// object from before the change is no longer in the list.
        /// </summary>
        public override void DbDataChanged(SetDataEvent e)
        {
            DataView seqView = base.GetDataView(ParameterSequences);
            DataView scheduView = base.GetDataView(ParameterSchedulers);


            // Feed Sequences
            List<ELLELIX_SRVT_SEQUENCES_Entity> sequences =
                ELLELIX_SRVT_SEQUENCES_Entity.GetAll(seqView);

            // Feed Schedulers
            List<ELLELIX_SRVT_SCHEDULERS_Entity> schedulers =
                ELLELIX_SRVT_SCHEDULERS_Entity.GetAll(scheduView);

            m_data.Events.Clear();
            foreach (ELLELIX_SRVT_SCHEDULERS_Entity schedulerEntity in schedulers)
            {
                SchedulerListItemData schedData = new SchedulerListItemData(schedulerEntity);
                m_data.Events.Add(schedData);
            }
        }    

        protected override void Exit()
        {
        }

        //SEQUENCES

        /// <summary>
        /// This method is used to create new sequence. Sequence receives the first free name.  
        /// </summary>
        public void CreateSequence()
        {
            // Utils.GetFirstUsableCounteredName gets the NEW_SCHEDULER base text plus the
            // sequences table and its name column. The delegate receives the resulting name
            // string.
            Utils.GetFirstUsableCounteredName(
                Accessor,
                National.GetText("NEW_SCHEDULER"),
                 ELLELIX_SRVT_SEQUENCES.TableName,
                ELLELIX_SRVT_SEQUENCES.pName.ColumnName,
                delegate(string newSchedulerName)
                {                    
                    DateTime now = DateTime.Now;

                    // Start and end are both set eight hours from now; for example, at 09:00 both
                    // become 17:00.
                    DateTime startTime = now + new TimeSpan(8, 0, 0);
                    DateTime endTime = now + new TimeSpan(8, 0, 0);

                    DbXmlTaskDone xmlTaskDone = delegate(DbXmlTask task) {
                        decimal newSchedulerId = decimal.MinusOne;

                        task.GetVar("newSchedulerId");

                        if ((task != null) && (((decimal)task.GetVar("newSchedulerId")) != decimal.MinusOne))
                        {
                        }
                    };

                    SchedulerManager.CreateScheduler(newSchedulerName, startTime, endTime, xmlTaskDone);
                });
        }

        /// <summary>
        /// Copy the selected scheduler in the sequences list.
        /// </summary>
        public void CopySelectedSequence()
        {
            // Does nothing when no row is selected. The copy name is the SCHED_COPY_OF text, a
            // space, then the source scheduler's Name; null is passed as CopyScheduler's second
            // argument.
            if (m_data.SelectedEvent != null)
            {
                ELLELIX_SRVT_SCHEDULERS_Entity schedulerToCopy = m_data.SelectedEvent.Scheduler;
                                         
                string copyName = String.Format("{0} {1}", National.GetText("SCHED_COPY_OF"), schedulerToCopy.Name);
                SchedulerManager.CopyScheduler(copyName, null, schedulerToCopy.SchedulerId);
            }
        }


        /// <summary>
        /// Shows a dialog for input of a new sequence name. Sets a new sequence name if dialog was sucessfully closed.
        /// </summary>
        public void RenameSelectedSequence()
        {
            if (m_data.SelectedEvent != null)
            {
                ELLELIX_SRVT_SCHEDULERS_Entity schedulerToRename = m_data.SelectedEvent.Scheduler;

                // To set sequence name we need to load sequence name
                String playListName = schedulerToRename.Name;

                DbStdName dbStdName = new DbStdName();
                dbStdName.SelectTextWhenDoubleClick = true;

                // The dialog opens prefilled with the current name, and the result is read from
                // the dialog's textBox1 after it closes.
                DialogResult result = dbStdName.ShowDialog(false, playListName, "New event's Name", "New event's Name:", true);
                playListName = dbStdName.textBox1.Text;
                if ((result == System.Windows.Forms.DialogResult.OK) && (playListName != null))
                {
                    // Repeats while the entered name exists in the sequences table's pName column
                    // and differs from the current name. Each pass shows a message and reopens the
                    // dialog, and Cancel returns without any change.
                    while (Utils.NameExists(playListName, ELLELIX_SRVT_SEQUENCES.TableName, ELLELIX_SRVT_SEQUENCES.pName.ColumnName, null) && (playListName != schedulerToRename.Name))
                    {
                        
                        System.Windows.MessageBox.Show(String.Format(National.GetText("DLG_NAME_ALREADY_EXISTS"), playListName));

                        if (dbStdName.ShowDialog(false, playListName) == DialogResult.Cancel)
                            return;

                        playListName = dbStdName.textBox1.Text;
                    }



                    // Writes only when the name actually changed, by setting the entity's Name
                    // property.
                    if (schedulerToRename.Name != playListName)
                    {
                        schedulerToRename.Name = playListName;

                        
                    }
                }
            }
        }

        /// <summary>
        /// Deletes the selected scheduler.
        /// </summary>
        public void DeleteScheduler()
        {
            // Does nothing when no row is selected; otherwise deletes by the selected row's
            // SchedulerId.
            if (m_data.SelectedEvent != null)
            {
                SchedulerManager.DeleteScheduler(m_data.SelectedEvent.Scheduler.SchedulerId);
            }
        }

        /// <summary>
        /// Drives CanExecute for copy, rename and delete in SchedulerListWPF.
        /// </summary>
        public bool IsSequenceSelected
        {
            get
            {
                return (m_data.SelectedEvent != null);
            }
        }
    }
}
