/*
 * Keeps an offline-action list (m_data.Events) and a schedule calendar (m_data.Appointments) in
 * step with two registered data views, one of offline actions and one of schedule task rows.
 * DbDataChanged is the entry point: a null event rebuilds the task-id filter, the event list and
 * the calendar from scratch, while a row event is routed by table name and row state to add,
 * update or remove helpers. An action is linked to its task when the action's SyncTaskId equals
 * the task's Id. The event list takes its start time from that task, and the calendar takes each
 * appointment's subject from that action. m_actionsTimesFilter remembers the task ids already
 * handled, and the constructor marks every month except the current one read-only.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Telerik.Windows.Controls.ScheduleView;
using ZaldeDex.Common;
using ZaldeDex.Constants;
using ZaldeDex.Entities;
using ZaldeDex.Scheduler;
using Wrapper;
using System.Data;

namespace ZaldeDex.Offline.Source
{
   public class OfflineListSource : DbWpfCommonSource
   {
      /// <summary>
      /// Keys under which Init registers the two data views; every GetDataView call in this class
      /// looks them up by these same strings.
      /// </summary>
      public const string ParameterActions = "Actions";
      public const string ParameterActionsTimes = "ActionsTimes";

      //---------------------------------------------------------------------------
      private OfflineListSourceData m_data = new OfflineListSourceData();
      /// <summary>
      /// Static, so it is shared by all instances: IndicesFiller.Fill runs only on the first
      /// FillCalendar call of any instance, on that instance's task table.
      /// </summary>
      private static bool s_indiciesFilled;
      /// <summary>
      /// Every calendar appointment is given this fixed length, so End is always Start plus one
      /// hour.
      /// </summary>
      private readonly TimeSpan c_eventDefaultLength = TimeSpan.FromHours(1);
      /// <summary>
      /// Ids of task rows already handled; CheckFilter uses it to ignore deletions of tasks that
      /// were never added, and the fill, add and remove helpers keep it current.
      /// </summary>
      private List<decimal> m_actionsTimesFilter = new List<decimal>();
      //-----------------------------------------------------------
      private ZaldeDex.Common.EventsCalendarControl m_calendarControl;
      //-----------------------------------------------------------
      public OfflineListSource(DbWpfView view, ZaldeDex.Common.EventsCalendarControl calendarControl)
         : base(view)
      {
         // Binding the view to m_data lets its bindings reach the Events, Appointments and
         // SpecialSlots collections that the rest of the class fills.
         view.DataContext = m_data;
         m_calendarControl = calendarControl;
         // Slots are built from the current date, so only the current month is left editable until
         // GenerateSlots is called with another date.
         GenerateSlots(DateTime.Now);
      }

      //-----------------------------------------------------------------------
      public void Init(int actions, int actionsTimes)
      {
         //-----------------------------------------------------------
         base.Init();
         //-----------------------------------------------------------
         base.AddDataView(actions, ParameterActions, true,
            new DbAssignColumn(ELLELIX_SRVT_OFFLINE_ACTIONS.ActionId.ColumnName, ELLELIX_SRVT_OFFLINE_ACTIONS.ActionId.ColumnType),
            new DbAssignColumn(ELLELIX_SRVT_OFFLINE_ACTIONS.TaskId.ColumnName, ELLELIX_SRVT_OFFLINE_ACTIONS.TaskId.ColumnType),
            new DbAssignColumn(ELLELIX_SRVT_OFFLINE_ACTIONS.pName.ColumnName, ELLELIX_SRVT_OFFLINE_ACTIONS.pName.ColumnType));
         //-----------------------------------------------------------
         base.AddDataView(actionsTimes, ParameterActionsTimes, true,
            new DbAssignColumn(SCHED_TASKS.Id.ColumnName, SCHED_TASKS.Id.ColumnType),
            new DbAssignColumn(SCHED_TASKS.Type.ColumnName, SCHED_TASKS.Type.ColumnType),
            new DbAssignColumn(SCHED_TASKS.Name.ColumnName, SCHED_TASKS.Name.ColumnType),
            new DbAssignColumn(SCHED_TASKS.Reference.ColumnName, SCHED_TASKS.Reference.ColumnType),
            new DbAssignColumn(SCHED_TASKS.Sched.ColumnName, SCHED_TASKS.Sched.ColumnType),
            new DbAssignColumn(SCHED_TASKS.Hour.ColumnName, SCHED_TASKS.Hour.ColumnType),
            new DbAssignColumn(SCHED_TASKS.Min.ColumnName, SCHED_TASKS.Min.ColumnType),
            new DbAssignColumn(SCHED_TASKS.Year.ColumnName, SCHED_TASKS.Year.ColumnType),
            new DbAssignColumn(SCHED_TASKS.Month.ColumnName, SCHED_TASKS.Month.ColumnType),
            new DbAssignColumn(SCHED_TASKS.Day.ColumnName, SCHED_TASKS.Day.ColumnType),
            new DbAssignColumn(SCHED_TASKS.MaskOfDays_SUNDAY_MASK.ColumnName, SCHED_TASKS.MaskOfDays_SUNDAY_MASK.ColumnType),
            new DbAssignColumn(SCHED_TASKS.MaskOfDays_MONDAY_MASK.ColumnName, SCHED_TASKS.MaskOfDays_MONDAY_MASK.ColumnType),
            new DbAssignColumn(SCHED_TASKS.MaskOfDays_TUESDAY_MASK.ColumnName, SCHED_TASKS.MaskOfDays_TUESDAY_MASK.ColumnType),
            new DbAssignColumn(SCHED_TASKS.MaskOfDays_WEDNESDAY_MASK.ColumnName, SCHED_TASKS.MaskOfDays_WEDNESDAY_MASK.ColumnType),
            new DbAssignColumn(SCHED_TASKS.MaskOfDays_THURSDAY_MASK.ColumnName, SCHED_TASKS.MaskOfDays_THURSDAY_MASK.ColumnType),
            new DbAssignColumn(SCHED_TASKS.MaskOfDays_FRIDAY_MASK.ColumnName, SCHED_TASKS.MaskOfDays_FRIDAY_MASK.ColumnType),
            new DbAssignColumn(SCHED_TASKS.MaskOfDays_SATURDAY_MASK.ColumnName, SCHED_TASKS.MaskOfDays_SATURDAY_MASK.ColumnType),
            new DbAssignColumn(SCHED_TASKS.DayOfMonth.ColumnName, SCHED_TASKS.DayOfMonth.ColumnType),
            new DbAssignColumn(SCHED_TASKS.Days.ColumnName, SCHED_TASKS.Days.ColumnType),
            new DbAssignColumn(SCHED_TASKS.Weeks.ColumnName, SCHED_TASKS.Weeks.ColumnType),
            new DbAssignColumn(SCHED_TASKS.Flags_MONTHLY_BY_ORDINAL.ColumnName, SCHED_TASKS.Flags_MONTHLY_BY_ORDINAL.ColumnType),
            new DbAssignColumn(SCHED_TASKS.DayOfWeek.ColumnName, SCHED_TASKS.DayOfWeek.ColumnType),
            new DbAssignColumn(SCHED_TASKS.Ordinal.ColumnName, SCHED_TASKS.Ordinal.ColumnType));


      }

      //-----------------------------------------------------------------------
      public override void DbDataChanged(SetDataEvent e)
      {
         // Пришло уведомление о том, что таблица заполнена. Надо обновить строки таблицы.
         if (e == null)
         {
            // A null event means the tables were filled as a whole. Each of these rebuilds clears
            // its own collection first, so calling them again does not duplicate entries.
            FillActionsTimesFilterCollection();
            FillActions();
            FillCalendar();
            return;
         }

         // Task rows and action rows are matched by table name in two separate checks; rows from
         // any other table fall through both and are ignored.
         if(e.m_Row.Table.TableName == SCHED_TASKS.TableName)
         {
            // Rejects deleted rows whose id is not in the filter and unchanged rows that are not
            // in the task view; added and modified rows always pass.
            if (!CheckFilter(e.m_Row))
            {
               return;
            }
            // Нужно обновить данные фильтра для времени запуска задачи.
            switch (e.m_Row.RowState)
            {
               // Unchanged, Modified and Added rows all run the same three steps: move the linked
               // event's start, update or create the appointment, and record the id in the filter.
               case DataRowState.Unchanged:
               case DataRowState.Modified:
                  {
                     SCHED_TASKS_Entity actionTime = new SCHED_TASKS_Entity(e.m_Row);
                     UpdateEvent(actionTime);
                     UpdateCalendarAction(actionTime);
                     AddActionTimeToFiltercollection(actionTime.Id);
                     break;
                  }
               case DataRowState.Added:
                  {
                     SCHED_TASKS_Entity actionTime = new SCHED_TASKS_Entity(e.m_Row);
                     UpdateEvent(actionTime);
                     UpdateCalendarAction(actionTime);
                     AddActionTimeToFiltercollection(actionTime.Id);
                     break;
                  }
               // A deleted DataRow only keeps its Original version, which is why the id is read
               // from there rather than from the current values.
               case DataRowState.Deleted:
                  {
                     // Получаем итендификатор объекта.
                     decimal id = e.m_Row.GetDecimal(SCHED_TASKS.Id.ColumnName, DataRowVersion.Original);
                     // Удаляем данные о времени запуска.
                     RemoveActionTimeFromFilterCollection(id);
                     // Удаляем данные календаря.
                     RemoveCalendarAction(id);
                     break;
                  }
               // A detached row gives no id to look up, so the code reconciles against the whole
               // task view and drops every filter id and appointment whose task no longer appears
               // there.
               case DataRowState.Detached:
                  {
                     // Удаляем элемент, который не связан с данными фильтра.
                     RemoveDetachedActionTimeFromFilterCollection();
                     RemoveDetachedCalendarAction();
                     break;
                  }
               // Detached | Unchanged is the combined value 3, which matches no single
               // DataRowState value; it is ignored, like any other unmatched state.
               case DataRowState.Detached | DataRowState.Unchanged:
                  {
                     break;
                  }
               default:
                  {
                     break;
                  }
            }
         }

         

         if ( e.m_Row.Table.TableName == ELLELIX_SRVT_OFFLINE_ACTIONS.TableName )
         {
            // The entity is built before the switch. For a deleted row, its RowVersion is switched
            // to Original before RemoveAction reads the ActionId, since the current values are
            // gone.
            ELLELIX_SRVT_OFFLINE_ACTIONS_Entity action = new ELLELIX_SRVT_OFFLINE_ACTIONS_Entity( e.m_Row );

            switch ( e.m_Row.RowState )
            {
               // The name change is pushed to both the list entry and the linked appointment's
               // subject. UpdateAction adds the entry if it is missing.
               case DataRowState.Unchanged:
               case DataRowState.Modified:
               {
                        UpdateAction( action );
                        UpdateCalendarAction( action );
                  break;
               }
               case DataRowState.Added:
               {
                  // A new action only gains a list entry here; no appointment is created for it in
                  // this branch.
                  AddNewAction( action );
                  break;
               }
               case DataRowState.Deleted:
               {
                  action.RowVersion = DataRowVersion.Original;
                  RemoveAction( action );
                  break;
               }
               case DataRowState.Detached:
               {
                        // Reconciles the event list by ActionId against the current actions view,
                        // dropping entries whose action row is gone.
                        RemoveDetachedAction();
                  break;
               }
               case DataRowState.Detached | DataRowState.Unchanged:
               {
                  break;
               }
               default:
               {
                  break;
               }
            }
         }
      }

      //-----------------------------------------------------------------------
      protected override void Exit()
      {
      }

      //-----------------------------------------------------------------------
      private bool CheckFilter(DataRow row)
      {
         // Если строка была удалена.
         if (row.RowState == DataRowState.Deleted)
         {
            // Deleted rows can only be read through their Original version; an id that was never
            // recorded means the task was never shown, so the event is skipped.
            decimal id = row.GetDecimal(SCHED_TASKS.Id.ColumnName, DataRowVersion.Original);
            if (!(m_actionsTimesFilter.Contains(id)))
            {
               return false;
            }
         }
         // Если строка изменилась.
         if (row.RowState == DataRowState.Unchanged)
         {
            // An unchanged row is accepted only while the task view still holds a task with that
            // id.
            DataView viewFilter = GetDataView(ParameterActionsTimes);
            decimal id = row.GetDecimal(SCHED_TASKS.Id.ColumnName, DataRowVersion.Original);
            if (!(SCHED_TASKS_Entity.ContainsActionTime(viewFilter, id)))
            {
               return false;
            }
         }
         return true;
      }
      //-----------------------------------------------
      private void FillActionsTimesFilterCollection()
      {
         // Rebuilds the filter from every task in the view. The clear comes after the read, so the
         // list is empty only briefly.
         List<SCHED_TASKS_Entity> actionsTimes = SCHED_TASKS_Entity.GetAll(GetDataView(ParameterActionsTimes));

         // Очищаем коллекцию.
         m_actionsTimesFilter.Clear();

         // Заполняем заново.
         actionsTimes.ForEach(a =>
         {
            m_actionsTimesFilter.Add(a.Id);
         });
      }
      //-----------------------------------------------
      private void RemoveActionTimeFromFilterCollection(decimal id)
      {
         m_actionsTimesFilter.Remove(id);
      }
      //-----------------------------------------------
      private void RemoveDetachedActionTimeFromFilterCollection()
      {
         DataView viewFilter = GetDataView(ParameterActionsTimes);

         List<SCHED_TASKS_Entity> actionsTimes = SCHED_TASKS_Entity.GetAll(viewFilter);

         m_actionsTimesFilter.RemoveAll(id =>
         {
            // Removes each recorded id that has no matching task in the view. This scans the task
            // list once per id.
            return actionsTimes.FirstOrDefault(at => at.Id == id) == null ? true : false;
         });
      }
      //-----------------------------------------------
      private void AddActionTimeToFiltercollection(decimal id)
      {
         // The guard keeps each id in the list at most once, so a single Remove call in
         // RemoveActionTimeFromFilterCollection fully drops it.
         if (!m_actionsTimesFilter.Contains(id))
         {
            m_actionsTimesFilter.Add(id);
         }
      }
      //-----------------------------------------------------------------------
      public void CreateAction()
      {
         // Utils picks the first name built from the localized NEW_OFFLINE text that is not
         // already used in the pName column. The callback then inserts the action through the
         // named XML command.
         Utils.GetFirstUsableCounteredName(
              Accessor
            , CommonUtils.National.GetText("NEW_OFFLINE")
            , ELLELIX_SRVT_OFFLINE_ACTIONS.TableName
            , ELLELIX_SRVT_OFFLINE_ACTIONS.pName.ColumnName
            , (newSrcName) =>
            {
               DbXmlExecutor.Execute( "InsertOfflineAction", null, newSrcName );
            }
         );
      }
      //-----------------------------------------------------------------------
      public void RemoveActions(List<decimal> actionsIds)
      {
         // Ids are copied into the array type the executor takes. An empty list sends no delete
         // command at all.
         DbXmlArray idsArray = new DbXmlArray();
         actionsIds.ForEach((id) =>
         {
            idsArray.Add(id);
         });

         if (idsArray.Length > 0)
         {
            DbXmlExecutor.Execute("DeleteOfflineActionsArray", null, idsArray);
         }
      }
      //-----------------------------------------------------------------------
      public void RenameAction(ELLELIX_SRVT_OFFLINE_ACTIONS_Entity action)
      {
         // The original name is kept so the duplicate check below still lets the user confirm the
         // current name unchanged.
         string srcActionName = action.Name;
         string newActionName = srcActionName;
         // Запрашиваем новое имя действия.
         DbStdName inpdlg = new DbStdName();
         inpdlg.SelectTextWhenDoubleClick = true;
         // The text box is read whatever button was pressed; it only matters when the result is
         // OK.
         System.Windows.Forms.DialogResult result = inpdlg.ShowDialog( false, newActionName, "New Offline Action Name", "New Offline Action Name:", true );
         newActionName = inpdlg.textBox1.Text;
         if ( result == System.Windows.Forms.DialogResult.OK
            && newActionName != null )
         {
            // Проверяем не совпадают ли имена.
            while ( Utils.NameExists( newActionName, ELLELIX_SRVT_OFFLINE_ACTIONS.TableName, ELLELIX_SRVT_OFFLINE_ACTIONS.pName.ColumnName, null ) && newActionName != srcActionName )
            {
               // The loop repeats while the typed name already exists in the table and differs
               // from the original name. Each pass warns the user and reopens the dialog; pressing
               // Cancel leaves the action's name untouched.
               System.Windows.MessageBox.Show( string.Format( CommonUtils.National.GetText( "DLG_NAME_ALREADY_EXISTS" ), newActionName ) );
               if ( inpdlg.ShowDialog( false, newActionName ) == System.Windows.Forms.DialogResult.Cancel )
               {
                  return;
               }
               newActionName = inpdlg.textBox1.Text;
            }
            // Only the entity's Name is set here. Nothing is written to the database from this
            // method.
            action.Name = newActionName;
         }
      }
      //-----------------------------------------------
      private void UpdateEvent( SCHED_TASKS_Entity actionEntity )
      {
         // Events are linked to tasks through SyncTaskId. A task with no matching event changes
         // nothing in the list.
         OfflineListEventItemSourceData eventAction = m_data.Events.FirstOrDefault( action => action.SyncTaskId == actionEntity.Id );
         if ( eventAction != null )
         {
            eventAction.Start = actionEntity.Start;
         }
      }
      //-----------------------------------------------
      private void UpdateCalendarAction(SCHED_TASKS_Entity action)
      {
         // Finds the appointment whose Id equals the task Id, the same Id that CreateAppointment
         // assigns.
         var existingAction = m_data.Appointments.FirstOrDefault(a => ((CalendarEvent)a).Id == action.Id) as CalendarEvent;

         if (existingAction != null)
         {
            // A task whose frequency turns to NONE loses its appointment. Otherwise the
            // appointment is edited only when ScheduleView.BeginEdit accepts it, and the changes
            // are applied by Commit.
            if (action.Frequency == SCHED_TASKS.Sched.SchedType.NONE)
            {
               m_data.Appointments.Remove(existingAction);
            }
            else if (m_calendarControl.ScheduleView.BeginEdit(existingAction))
            {
               // настраиваем новые параметры.
               RecurrencePattern recurPat = null;
               // For ONCE, CreatePattern returns false, so any previous recurrence rule is cleared
               // and the appointment becomes a single one-hour slot at the new start.
               var recurr = CreatePattern(action, out recurPat);
               existingAction.Start = action.Start;
               existingAction.End = action.Start.Add(c_eventDefaultLength);
               existingAction.RecurrenceRule = recurr ? new RecurrenceRule(recurPat) : null;
               // Обновляем
               m_calendarControl.ScheduleView.Commit();
            }
         }
         else
         {
            // A task with no appointment and a real frequency is added, but only if some action
            // links to it through SyncTaskId.
            if (action.Frequency != SCHED_TASKS.Sched.SchedType.NONE)
            {
               AddActionToCalendar(action);
            }
         }
      }
      //-----------------------------------
      private void AddNewAction( ELLELIX_SRVT_OFFLINE_ACTIONS_Entity action )
      {
         // The task may not exist yet; AddAction then gives the event DateTime.MaxValue as its
         // start.
         SCHED_TASKS_Entity actionEntity = SCHED_TASKS_Entity.GetAll( GetDataView( ParameterActionsTimes ) ).FirstOrDefault( e => e.Id == action.SyncTaskId );
         AddAction( action, actionEntity );
      }
      //-----------
      private void RemoveAction( ELLELIX_SRVT_OFFLINE_ACTIONS_Entity action )
      {
         // Only the list entry is removed. The linked appointment stays until its task row is
         // deleted or detached.
         OfflineListEventItemSourceData eventAction = m_data.Events.FirstOrDefault( a => a.ActionId == action.ActionId );
         if ( eventAction != null )
         {
            m_data.Events.Remove( eventAction );
         }
      }
      //--------------------------
      private void RemoveDetachedAction()
      {
         DataView viewFilter = GetDataView( ParameterActions );

         List<ELLELIX_SRVT_OFFLINE_ACTIONS_Entity> actions = ELLELIX_SRVT_OFFLINE_ACTIONS_Entity.GetAll( viewFilter );

         // The matches are copied with ToList first, because removing items from Events while
         // enumerating the live Where query would invalidate the enumerator.
         List<OfflineListEventItemSourceData> notActionEvents = m_data.Events.Where( a1 => actions.FirstOrDefault( a2 => a2.ActionId == a1.ActionId ) == null ).ToList();

         foreach(OfflineListEventItemSourceData action in notActionEvents)
         {
            m_data.Events.Remove( action );
         }
      }
      //--------------------------
      private void UpdateAction( ELLELIX_SRVT_OFFLINE_ACTIONS_Entity action )
      {
         // Keeps the list entry's name current. If the action has no entry yet, it is added as if
         // it were new.
         OfflineListEventItemSourceData eventAction = m_data.Events.FirstOrDefault( a => a.ActionId == action.ActionId );
         if ( eventAction != null )
         {
            eventAction.EventName = action.Name;
         }
         else
         {
            AddNewAction( action );
         }
      }
      //----------------------------
      private void RemoveCalendarAction( decimal id )
      {
         // Removal goes through ScheduleView.Remove rather than straight through the Appointments
         // collection.
         var removedAction = m_data.Appointments.FirstOrDefault( a => (a as CalendarEvent).Id == id ) as CalendarEvent;
         m_calendarControl.ScheduleView.Remove( removedAction );
      }
      //-------------------------------------------
      private void RemoveDetachedCalendarAction()
      {
         DataView viewFilter = GetDataView( ParameterActionsTimes );

         List<SCHED_TASKS_Entity> actionsTimes = SCHED_TASKS_Entity.GetAll( viewFilter );

         // Appointments with no task of the same Id in the view are collected into a list first,
         // so the collection is not changed while being enumerated.
         List<IAppointment> notActionEvents = m_data.Appointments.Where( a => actionsTimes.FirstOrDefault( at => at.Id == (a as CalendarEvent).Id ) == null ).ToList();

         foreach ( IAppointment action in notActionEvents )
         {
            m_data.Appointments.Remove( action );
         }
      }
      //--------------------------
      private void UpdateCalendarAction(ELLELIX_SRVT_OFFLINE_ACTIONS_Entity action)
      {
         // Matched through the action's SyncTaskId. Only the subject changes, and an action with
         // no appointment is left alone.
         var existingAction = m_data.Appointments.FirstOrDefault(a => (a as CalendarEvent).Id == action.SyncTaskId) as CalendarEvent;

         if (existingAction != null)
         {
            if (m_calendarControl.ScheduleView.BeginEdit(existingAction))
            {
               existingAction.Subject = action.Name;
               m_calendarControl.ScheduleView.Commit();
            }
         }
      }
      //------------------------------------
      private void FillActions()
      {
         // Rebuilds the whole event list. Every action row gets an entry, whether or not a task
         // with its SyncTaskId exists.
         DataView viewActions = GetDataView(ParameterActions);
         List<SCHED_TASKS_Entity> actionTimes = SCHED_TASKS_Entity.GetAll(GetDataView(ParameterActionsTimes));

         m_data.Events.Clear();

         // Only the actions view is checked for null; the task view is passed straight to GetAll
         // above.
         if ( viewActions != null )
         {
            foreach ( DataRowView row in viewActions )
            {
               ELLELIX_SRVT_OFFLINE_ACTIONS_Entity actionEntity = new ELLELIX_SRVT_OFFLINE_ACTIONS_Entity( row.Row );

               SCHED_TASKS_Entity taskEntity = actionTimes.FirstOrDefault( e => e.Id == actionEntity.SyncTaskId );

               AddAction( actionEntity, taskEntity );
            }
         }
      }


      //------------------------------------
      private void AddAction( ELLELIX_SRVT_OFFLINE_ACTIONS_Entity action, SCHED_TASKS_Entity actionTime )
      {
         // The entity and its key ids are copied into the list item. Start comes from the linked
         // task, or is DateTime.MaxValue when there is none.
         m_data.Events.Add(
            new OfflineListEventItemSourceData
            {
               Action = action,
               ActionId = action.ActionId,
               EventName = action.Name,
               TaskId = action.TaskId,
               SyncTaskId = action.SyncTaskId,
               Start = actionTime != null ? actionTime.Start : DateTime.MaxValue
            }
         );
      }
      //--------------------------
      private void FillCalendar()
      {
         DataView viewActionsTimes = GetDataView( ParameterActionsTimes );
         DataView viewActions = GetDataView( ParameterActions );
         // Index filling is guarded by the static flag, so it happens once across all instances,
         // before the first full calendar build.
         if ( !s_indiciesFilled )
         {
            IndicesFiller.Fill<SCHTIndices>( viewActionsTimes.Table );
            s_indiciesFilled = true;
         }

         List<ELLELIX_SRVT_OFFLINE_ACTIONS_Entity> actions = ELLELIX_SRVT_OFFLINE_ACTIONS_Entity.GetAll( viewActions );


         // The calendar is rebuilt from scratch, so appointments added earlier by incremental
         // updates are discarded here.
         m_data.Appointments.Clear();

         // Each task row yields an appointment only when its frequency is not NONE and some action
         // links to it; tasks without an action are skipped.
         foreach ( DataRowView row in viewActionsTimes )
         {
            SCHED_TASKS_Entity actionTime = new SCHED_TASKS_Entity( row.Row );
            ELLELIX_SRVT_OFFLINE_ACTIONS_Entity action = actions.FirstOrDefault( a => a.SyncTaskId == actionTime.Id );


            var app = CreateAppointment( actionTime );

            if ( app != null && action != null )
            {
               app.Subject = action.Name;
               m_data.Appointments.Add( app );
            }
         }
      }
      //--------------------------
      private void AddActionToCalendar(SCHED_TASKS_Entity actionTime)
      {
         // An appointment is only added for a task that some action points to through SyncTaskId;
         // otherwise the method returns without change.
         ELLELIX_SRVT_OFFLINE_ACTIONS_Entity action = ELLELIX_SRVT_OFFLINE_ACTIONS_Entity.GetAll( GetDataView( ParameterActions ) ).FirstOrDefault( a => a.SyncTaskId == actionTime.Id );
         if ( action == null )
         {
            return;
         }
         var app = CreateAppointment(actionTime);
         if ( app != null )
         {
            app.Subject = action.Name;
            m_data.Appointments.Add( app );
         }
      }

      //--------------------------------------
      private bool CreatePattern( SCHED_TASKS_Entity actionEntity, out RecurrencePattern pattern )
      {
         // Returns false for NONE and ONCE, meaning no recurrence. DAILY, MONTHLY, WEEKLY and any
         // other frequency return true with the pattern built so far.
         pattern = new RecurrencePattern();
         switch ( actionEntity.Frequency )
         {
            case SCHED_TASKS.Sched.SchedType.NONE:
            {
               return false;
            }
            case SCHED_TASKS.Sched.SchedType.ONCE:
            {
               return false;
            }
            case SCHED_TASKS.Sched.SchedType.DAILY:
            {
               pattern.Frequency = RecurrenceFrequency.Daily;
                  // The day count becomes the interval; for example, Days = 2 gives an event every
                  // second day.
                  pattern.Interval = actionEntity.Days;
                  break;
            }
            case SCHED_TASKS.Sched.SchedType.MONTHLY:
            {
                  if ( actionEntity.UseOrdinal )
                  {
                     // Ordinal monthly: the task's ordinal and weekday are copied. The weekday
                     // name is parsed case-insensitively into a RecurrenceDays value.
                     pattern.DayOrdinal = (Int32)actionEntity.Ordinal;
                     pattern.DaysOfWeekMask = (RecurrenceDays)Enum.Parse( typeof( RecurrenceDays ), actionEntity.DayOfWeek.ToString(), true );
                     pattern.Frequency = RecurrenceFrequency.Monthly;
                  }
                  else
                  {
                     // Non-ordinal monthly sets only the frequency. Interval and day fields keep
                     // the pattern's defaults.
                     pattern.Frequency = RecurrenceFrequency.Monthly;
                  }
                  break;
            }
            case SCHED_TASKS.Sched.SchedType.WEEKLY:
            {
               // The week count becomes the interval, and each selected day is OR'd into the mask;
               // for example, Monday and Friday give Monday | Friday.
               pattern.Interval = actionEntity.Weeks;
                  pattern.Frequency = RecurrenceFrequency.Weekly;
               if ( actionEntity.IsSundayelected )
               {
                  pattern.DaysOfWeekMask |= RecurrenceDays.Sunday;
               }
               if ( actionEntity.IsMondaySelected )
               {
                  pattern.DaysOfWeekMask |= RecurrenceDays.Monday;
               }
               if ( actionEntity.IsTuesdaySelected )
               {
                  pattern.DaysOfWeekMask |= RecurrenceDays.Tuesday;
               }
               if ( actionEntity.IsWednesdaySelected )
               {
                  pattern.DaysOfWeekMask |= RecurrenceDays.Wednesday;
               }
               if ( actionEntity.IsThursdaySelected )
               {
                  pattern.DaysOfWeekMask |= RecurrenceDays.Thursday;
               }
               if ( actionEntity.IsFridaySelected )
               {
                  pattern.DaysOfWeekMask |= RecurrenceDays.Friday;
               }
               if ( actionEntity.IsSaturdaySelected )
               {
                  pattern.DaysOfWeekMask |= RecurrenceDays.Saturday;
               }
               break;
            }
         }

         return true;
      }
      // --------------------------------------
      private IAppointment CreateAppointment( SCHED_TASKS_Entity actionEntity )
      {
         // NONE means unscheduled, so no appointment is created and callers skip the null.
         if ( actionEntity.Frequency == SCHED_TASKS.Sched.SchedType.NONE )
         {
            return null;
         }
         RecurrencePattern pattern;
         // The appointment always gets the task Id, its start and a one-hour end. It gets a
         // recurrence rule only when CreatePattern returns true.
         bool recurr = CreatePattern(actionEntity, out pattern);

         //Создаем повтор
         CalendarEvent recurringEvent = new CalendarEvent
         {
            Id = actionEntity.Id,
            Start = actionEntity.Start,
            End = actionEntity.Start.Add(c_eventDefaultLength)
         };
         if (recurr)
         {
            recurringEvent.RecurrenceRule = new RecurrenceRule(pattern);
         }

         return recurringEvent;
      }

      //-----------------------
      public void SelectAction(decimal id)
      {
         // Appointments are matched by task Id. If none matches, null is assigned as the
         // selection.
         CalendarEvent selectedItem = m_data.Appointments.FirstOrDefault(a => (a as CalendarEvent).Id == id) as CalendarEvent;
         m_calendarControl.scheduleView.SelectedAppointment = selectedItem;
      }
      // --------------------
      public void GenerateSlots(DateTime dateTime)
      {
         // Old slots are cleared before adding the new pair, so the collection always holds
         // exactly the two slots built below.
         m_data.SpecialSlots.Clear();

         foreach (var slot in GenerateSpecialSlots(dateTime) )
         {
            m_data.SpecialSlots.Add(slot);
         }
      }
      // ----------------
      private ObservableCollection<Slot> GenerateSpecialSlots(DateTime dateTime)
      {
         int month = dateTime.Month;
         int year = dateTime.Year;
         int nextMonth;
         int nextYear;
         // The next month rolls over at year end: month 12 gives month 1 of year + 1, while month
         // 5 gives month 6 of the same year.
         if (month < 12)
         {
            nextYear = year;
            nextMonth = month + 1;
         }
         else
         {
            nextYear = year + 1;
            nextMonth = 1;
         }

         // The first slot covers everything before the first day of the given month, and the
         // second covers everything from the first day of the next month on. Both are read-only,
         // which leaves only the given month open.
         Slot first = new Slot()
         {
            Start = DateTime.MinValue,
            End = new DateTime(year, month, 1),
            IsReadOnly = true
         };
         Slot second = new Slot()
         {
            Start = new DateTime(nextYear, nextMonth, 1),
            End = DateTime.MaxValue,
            IsReadOnly = true
         };

         return new ObservableCollection<Slot>
         {
            first,
            second
         };
      }
   }
}
