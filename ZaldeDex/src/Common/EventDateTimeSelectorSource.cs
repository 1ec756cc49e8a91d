/*
 * Keeps a WPF view showing the scheduling fields of one SCHED_TASKS row. It does this through a
 * single EventDateTimeSelectorData object set as the view's DataContext. Init registers a data
 * view under the ActionTime name, listing the task's columns. DbDataChanged then refreshes the
 * data object: a null event rebuilds it from that registered view, and any other event follows the
 * state of the changed row. The null path reads the view that Init adds, so Init comes first.
 */
using Wrapper;

namespace ZaldeDex.Common
{
    public class EventDateTimeSelectorSource : DbWpfCommonSource
    {
        #region CONST

        /// <summary>
        /// Name under which Init registers the data view and the null path of DbDataChanged looks
        /// it up, so both sides depend on this one string.
        /// </summary>
        public const string ActionTimeParameter = "ActionTime";

        #endregion CONST

        #region CTOR

        public EventDateTimeSelectorSource(DbWpfView view)
                : base(view)
        {
            // m_data comes from its field initializer, which runs before the base constructor, so
            // it is already set here. The view stays bound to this one object, and later updates
            // change its properties instead of replacing it.
            view.DataContext = m_data;
        }

        #endregion CTOR

        #region PUBLIC METHODS

        public void Init(int actionTimeParameter)
        {
            base.Init();

            // Each DbAssignColumn pairs a SCHED_TASKS column name with its type. The list covers
            // id, type, name and reference, the schedule kind, hour and minute, year, month and
            // day, one mask column per weekday, day of month, days, the monthly-by-ordinal flag,
            // day of week and ordinal.
            base.AddDataView(actionTimeParameter, ActionTimeParameter, true, 
                              new DbAssignColumn(ZaldeDex.Constants.SCHED_TASKS.Id.ColumnName, ZaldeDex.Constants.SCHED_TASKS.Id.ColumnType),
                              new DbAssignColumn(ZaldeDex.Constants.SCHED_TASKS.Type.ColumnName, ZaldeDex.Constants.SCHED_TASKS.Type.ColumnType),
                              new DbAssignColumn(ZaldeDex.Constants.SCHED_TASKS.Name.ColumnName, ZaldeDex.Constants.SCHED_TASKS.Name.ColumnType),
                              new DbAssignColumn(ZaldeDex.Constants.SCHED_TASKS.Reference.ColumnName, ZaldeDex.Constants.SCHED_TASKS.Reference.ColumnType),
                              new DbAssignColumn(ZaldeDex.Constants.SCHED_TASKS.Sched.ColumnName, ZaldeDex.Constants.SCHED_TASKS.Sched.ColumnType),
                              new DbAssignColumn(ZaldeDex.Constants.SCHED_TASKS.Hour.ColumnName, ZaldeDex.Constants.SCHED_TASKS.Hour.ColumnType),
                              new DbAssignColumn(ZaldeDex.Constants.SCHED_TASKS.Min.ColumnName, ZaldeDex.Constants.SCHED_TASKS.Min.ColumnType),
                              new DbAssignColumn(ZaldeDex.Constants.SCHED_TASKS.Year.ColumnName, ZaldeDex.Constants.SCHED_TASKS.Year.ColumnType),
                              new DbAssignColumn(ZaldeDex.Constants.SCHED_TASKS.Month.ColumnName, ZaldeDex.Constants.SCHED_TASKS.Month.ColumnType),
                              new DbAssignColumn(ZaldeDex.Constants.SCHED_TASKS.Day.ColumnName, ZaldeDex.Constants.SCHED_TASKS.Day.ColumnType),
                              new DbAssignColumn(ZaldeDex.Constants.SCHED_TASKS.MaskOfDays_SUNDAY_MASK.ColumnName, ZaldeDex.Constants.SCHED_TASKS.MaskOfDays_SUNDAY_MASK.ColumnType),
                              new DbAssignColumn(ZaldeDex.Constants.SCHED_TASKS.MaskOfDays_MONDAY_MASK.ColumnName, ZaldeDex.Constants.SCHED_TASKS.MaskOfDays_MONDAY_MASK.ColumnType),
                              new DbAssignColumn(ZaldeDex.Constants.SCHED_TASKS.MaskOfDays_TUESDAY_MASK.ColumnName, ZaldeDex.Constants.SCHED_TASKS.MaskOfDays_TUESDAY_MASK.ColumnType),
                              new DbAssignColumn(ZaldeDex.Constants.SCHED_TASKS.MaskOfDays_WEDNESDAY_MASK.ColumnName, ZaldeDex.Constants.SCHED_TASKS.MaskOfDays_WEDNESDAY_MASK.ColumnType),
                              new DbAssignColumn(ZaldeDex.Constants.SCHED_TASKS.MaskOfDays_THURSDAY_MASK.ColumnName, ZaldeDex.Constants.SCHED_TASKS.MaskOfDays_THURSDAY_MASK.ColumnType),
                              new DbAssignColumn(ZaldeDex.Constants.SCHED_TASKS.MaskOfDays_FRIDAY_MASK.ColumnName, ZaldeDex.Constants.SCHED_TASKS.MaskOfDays_FRIDAY_MASK.ColumnType),
                              new DbAssignColumn(ZaldeDex.Constants.SCHED_TASKS.MaskOfDays_SATURDAY_MASK.ColumnName, ZaldeDex.Constants.SCHED_TASKS.MaskOfDays_SATURDAY_MASK.ColumnType),
                              new DbAssignColumn(ZaldeDex.Constants.SCHED_TASKS.DayOfMonth.ColumnName, ZaldeDex.Constants.SCHED_TASKS.DayOfMonth.ColumnType),
                              new DbAssignColumn(ZaldeDex.Constants.SCHED_TASKS.Days.ColumnName, ZaldeDex.Constants.SCHED_TASKS.Days.ColumnType),
                              new DbAssignColumn(ZaldeDex.Constants.SCHED_TASKS.Flags_MONTHLY_BY_ORDINAL.ColumnName, ZaldeDex.Constants.SCHED_TASKS.Flags_MONTHLY_BY_ORDINAL.ColumnType),
                              new DbAssignColumn(ZaldeDex.Constants.SCHED_TASKS.DayOfWeek.ColumnName, ZaldeDex.Constants.SCHED_TASKS.DayOfWeek.ColumnType),
                              new DbAssignColumn(ZaldeDex.Constants.SCHED_TASKS.Ordinal.ColumnName, ZaldeDex.Constants.SCHED_TASKS.Ordinal.ColumnType));
        }

        /// <summary>
        /// if e is null then both parents are being loaded
        /// </summary>
        /// <param name="e"></param>
        public override void DbDataChanged(SetDataEvent e)
        {
            // A null event stands for a full load, so the state is rebuilt from the registered
            // view instead of from one changed row.
            if (e == null)
            {
                var view = GetDataView(ActionTimeParameter);
                // Only zero or one rows are handled. With two or more rows no case matches and
                // m_data keeps whatever it held before.
                switch (view.Count)
                {
                    // With no row there is no task, so the entity is cleared and the bound
                    // controls are disabled.
                    case 0:
                        m_data.Entity = null;
                        m_data.IsEnabled = false;
                        break;
                    case 1:
                        // view[0] is a DataRowView, so its underlying Row is what the entity
                        // constructor receives.
                        var row = view[0];
                        m_data.Entity = new ZaldeDex.Entities.SCHED_TASKS_Entity(row.Row);
                        m_data.IsEnabled = true;
                        break;
                }
                return;
            }

            // For a single change, the row state decides whether the task is shown or cleared. An
            // Added row matches no case and leaves m_data as it was.
            switch (e.m_Row.RowState)
            {
                // An existing row, whether edited or not, is rebuilt into a fresh entity, and the
                // controls are enabled.
                case System.Data.DataRowState.Unchanged:
                case System.Data.DataRowState.Modified:
                    m_data.Entity = new ZaldeDex.Entities.SCHED_TASKS_Entity(e.m_Row);
                    m_data.IsEnabled = true;
                    break;
                // A removed row clears the entity and disables the controls, the same result as an
                // empty view on a full load.
                case System.Data.DataRowState.Deleted:
                case System.Data.DataRowState.Detached:
                    m_data.Entity = null;
                    m_data.IsEnabled = false;
                    break;
            }
        }

        #endregion PUBLIC METHODS

        #region PROTECTED METHODS

        /// <summary>
        /// The override does nothing on exit.
        /// </summary>
        protected override void Exit()
        {
        }

        #endregion PROTECTED METHODS

        #region PRIVATE FIELD

        /// <summary>
        /// The only object bound as DataContext. Entity holds the current task or null, and
        /// IsEnabled is true exactly when a task is present.
        /// </summary>
        private EventDateTimeSelectorData m_data = new EventDateTimeSelectorData();

        #endregion PRIVATE FIELD
    }
}
