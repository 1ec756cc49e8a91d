/*
 * Shows offline synchronization actions both as a list (lvEvents) and as events in a calendar, and
 * keeps the two selections in step through an OfflineListSource that owns the data. Init registers
 * the two database parameters the source reads and hands their ids to it. A list selection
 * publishes ActionId and SyncTaskId to dependent views and asks the source to select the matching
 * calendar event. A calendar selection is mapped back to a list item. m_keepSelected stops the
 * calendar's echo of a list-driven change from feeding back into the list.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using ZaldeDex.Offline.Source;
using Wrapper;
using TracePrintGenerated;
using ZaldeDex.Common;

namespace ZaldeDex.Offline
{
    public partial class OfflineMainWPF : DbWpfView
    {
        /// <summary>
        /// Created in Init, so event handlers assume Init has run before any user interaction.
        /// </summary>
        private OfflineListSource m_source;
        /// <summary>
        /// True only while the list handler calls SelectAction, so the calendar handler can ignore
        /// the selection change that call produces.
        /// </summary>
        private bool m_keepSelected = false;

        public OfflineMainWPF()
            : base()
        {
            // Set before InitializeComponent so that dates and numbers in bindings are formatted
            // with the current UI culture.
            this.Language = System.Windows.Markup.XmlLanguage.GetLanguage(System.Globalization.CultureInfo.CurrentUICulture.IetfLanguageTag);
            InitializeComponent();
            AddChildView(this.eventDateTime);
            AddChildView(this.offlineActionSpeakers);
            AddChildView(this.offlineSynchronizationComponent);
            // SyncTaskId is a value this view provides to other views; the list handler sets it.
            AddProvidedParFromParent(new string[] { "SyncTaskId" });
        }

        public override void Init()
        {
            base.Init();
            // Requests the offline actions table with five key columns, joined by the NetSpkTable
            // separator; the returned id is passed on to the source.
            int actionsParId = AddNeededPar("ELLELIX_SRVT_OFFLINE_ACTIONS", string.Empty, Constants.NetSpkTable.Join(new string[]
            {
                Constants.ELLELIX_SRVT_OFFLINE_ACTIONS.ActionId.ColumnName,
                Constants.ELLELIX_SRVT_OFFLINE_ACTIONS.Id.ColumnName,
                Constants.ELLELIX_SRVT_OFFLINE_ACTIONS.TaskId.ColumnName,
                Constants.ELLELIX_SRVT_OFFLINE_ACTIONS.SyncTaskId.ColumnName,
                Constants.ELLELIX_SRVT_OFFLINE_ACTIONS.pName.ColumnName
            }));
            // Requests only scheduled tasks whose Type is NETSPK_CTRL_SYNC_ACTION, which the
            // source uses as the calendar's events.
            int eventsParId = AddNeededPar(Constants.SCHED_TASKS.TableName, string.Empty, string.Empty, String.Format("{0} = '{1}'", Constants.SCHED_TASKS.Type.ColumnName, "NETSPK_CTRL_SYNC_ACTION"), string.Empty);
            m_source = new OfflineListSource(this, calendarControl);
            m_source.Init(actionsParId, eventsParId);
            AddSource(m_source);
        }

        #region Event handlers
        private void lvEvents_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (lvEvents.SelectedItems.Count == 1)
            {
                // The list holds OfflineListEventItemSourceData; anything else yields null and
                // nothing happens.
                OfflineListEventItemSourceData item = lvEvents.SelectedItems[0] as OfflineListEventItemSourceData;
                if (item != null)
                {
                    // Both parameters are set between ProvidedUpdateBegin and ProvidedUpdateEnd so
                    // they are updated as one pair.
                    ProvidedUpdateBegin();
                    SetProvidedPar("ActionId", item.ActionId);
                    SetProvidedPar("SyncTaskId", item.SyncTaskId);
                    ProvidedUpdateEnd();
                    m_keepSelected = true;
                    m_source.SelectAction(item.SyncTaskId);
                    m_keepSelected = false;
                }
            }
            else
            {
                ProvidedUpdateBegin();
                // -1 stands for "no single selection" when zero or several rows are selected.
                SetProvidedPar("ActionId", -1m);
                SetProvidedPar("SyncTaskId", -1m);
                ProvidedUpdateEnd();
                m_keepSelected = true;
                m_source.SelectAction(-1m);
                m_keepSelected = false;
            }
        }

        private void miAdd_Click(object sender, RoutedEventArgs e)
        {
            m_source.CreateAction();
        }

        private void miRemove_Click(object sender, RoutedEventArgs e)
        {
            // Collects the ActionId of every selected row, so several actions can be removed at
            // once.
            List<decimal> actionsIds = lvEvents.SelectedItems.Cast<OfflineListEventItemSourceData>().Select<OfflineListEventItemSourceData, decimal>((OfflineListEventItemSourceData item) =>
            {
                return item.ActionId;
            }).ToList<decimal>();
            m_source.RemoveActions(actionsIds);
        }

        private void miRename_Click(object sender, RoutedEventArgs e)
        {
            // Renaming acts only when exactly one row is selected.
            if (lvEvents.SelectedItems.Count == 1)
            {
                OfflineListEventItemSourceData item = (lvEvents.SelectedItem as OfflineListEventItemSourceData);
                m_source.RenameAction(item.Action);
            }
        }

        private void miShowHelp_Click(object sender, RoutedEventArgs e)
        {
            CommonAppAPI.AppMain.m_HelpPref.ShowHelp("TREE_OFFLINE");
        }

        private void calendarControl_EventSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Ignores selections that the list handler itself triggered through SelectAction.
            if (m_keepSelected)
                return;
            if (e.AddedItems.Count == 0)
            {
                lvEvents.SelectedItem = null;
            }
            // When one event is added, the list row whose SyncTaskId equals the event's Id is
            // selected; with no match FirstOrDefault gives null and the list selection clears.
            // With more than one added event the list is left unchanged.
            if (e.AddedItems.Count == 1)
            {
                CalendarEvent action = e.AddedItems[0] as CalendarEvent;
                OfflineListEventItemSourceData item = (lvEvents.DataContext as OfflineListSourceData).Events.FirstOrDefault<OfflineListEventItemSourceData>((OfflineListEventItemSourceData a) =>
                {
                    return a.SyncTaskId == action.Id;
                });
                lvEvents.SelectedItem = item;
            }
        }

        private void calendarControl_VisibleRangeChanged(object sender, EventArgs e)
        {
            var visibleRange = calendarControl.ScheduleView.VisibleRange;
            DateTime toShow = new DateTime();
            // Counts months between start and end, adding 12 across a year boundary: a December
            // start and January end gives 12 + 1 - 12 = 1.
            int res = visibleRange.End.Year > visibleRange.Start.Year
                ? 12 + visibleRange.End.Month - visibleRange.Start.Month
                : visibleRange.End.Month - visibleRange.Start.Month;
            // A span of two means the view covers one whole month plus edges of its neighbours, so
            // the middle month is shown.
            if (res == 2)
            {
                toShow = visibleRange.Start.AddMonths(1);
            }
            else if (res == 1)
            {
                // With a span of one, a start on the 1st means the start month is the main one;
                // otherwise the end month is. Any other span leaves toShow at the default
                // DateTime.
                if (visibleRange.Start.Day == 1)
                {
                    toShow = visibleRange.Start;
                }
                else
                {
                    toShow = visibleRange.End;
                }
            }
            m_source.GenerateSlots(toShow);

        }
        #endregion
    }
}
