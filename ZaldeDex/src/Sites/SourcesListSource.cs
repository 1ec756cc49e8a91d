/*
 * Backs the WPF sources list of one property object. Init registers four data views: props, prop
 * sources, device sources and devices. On every data change, DbDataChanged rebuilds
 * SourcesListData from the first props row. It updates entries whose PropId matches, attaches the
 * matching device-source and device rows, then drops entries that no longer belong. Moving up or
 * down swaps Priority with the nearest neighbour in a DbAccessor block. Adding and removing go
 * through named DbXmlExecutor tasks. Setting SelectedSource forwards the new value to
 * SelectedItemChanged.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Wrapper;

namespace ZaldeDex.Sites
{
    public class SourcesListSource : DbWpfCommonSource
    {
        /// <summary>
        /// The same object as Data, kept with its concrete type.
        /// </summary>
        private SourcesListData _data = null;
        /// <summary>
        /// Called on every SelectedSource assignment, including null and repeats of the same value.
        /// </summary>
        public Action<SourcesListData.SourceItemData> SelectedItemChanged = null;

        private SourcesListData.SourceItemData _SelectedSource = null;
        public SourcesListData.SourceItemData SelectedSource
        {
            get { return _SelectedSource; }
            set
            {
                _SelectedSource = value;
                if (SelectedItemChanged != null)
                {
                    SelectedItemChanged(value);
                }
            }
        }
        /// <summary>
        /// Id of the first props row, or -1 when there is none.
        /// </summary>
        public decimal PropId { get; private set; }

        public SourcesListSource(DbWpfView view, bool showVolume, bool showMulticast, bool showLine)
            : base(view)
        {
            Data = _data = new SourcesListData(showVolume, showMulticast, showLine);
        }
        /// <summary>
        /// Must run before DbDataChanged, which reads the four views by the names registered here.
        /// </summary>
        public void Init(int propsPar, int propSourcesPar, int devSourcesPar, int devsPar)
        {
            Init();

            AddDataView(propsPar, "PROPS", true,
                new DbAssignColumn("ObjectId", typeof(decimal)),
                new DbAssignColumn("ObjectType", typeof(string)),
                new DbAssignColumn("Volume", typeof(decimal)),
                new DbAssignColumn("McastGroup", typeof(string)));
            AddDataView(propSourcesPar, "PROP_SOURCES", true,
                new DbAssignColumn("PropId", typeof(decimal)),
                new DbAssignColumn("SourceId", typeof(decimal)),
                new DbAssignColumn("Priority", typeof(decimal)),
                new DbAssignColumn("Name", typeof(string)),
                new DbAssignColumn("Volume", typeof(decimal))
                );
            AddDataView(devSourcesPar, "DEV_SOURCES", true,
                new DbAssignColumn("DevId", typeof(decimal)),
                new DbAssignColumn("Type", typeof(string)),
                new DbAssignColumn("Name", typeof(string)),
                new DbAssignColumn("Flags_ENABLE", typeof(bool)));
            AddDataView(devsPar, "DEVS", true,
                new DbAssignColumn("StringId", typeof(string)),
                new DbAssignColumn("Name", typeof(string)));
        }
        public override void DbDataChanged(SetDataEvent e)
        {
            DataView props = GetDataView("PROPS");
            DataView propSources = GetDataView("PROP_SOURCES");
            DataView devSources = GetDataView("DEV_SOURCES");
            DataView devs = GetDataView("DEVS");
            // FindRows searches on the Sort key, so both views are sorted by Id before the lookups
            // below.
            devSources.Sort = "Id";
            devs.Sort = "Id";
            if (props != null && props.Count > 0)
            {
                // Only the first props row is used, even if the filter matches several.
                PropId = (decimal)props[0]["Id"];
                _data.Update(props[0].Row);
                foreach (DataRowView propSource in propSources)
                {
                    if ((decimal)propSource["PropId"] == PropId)
                    {
                        DataRowView[] devSource = null;
                        // A prop source leads to its device source through SourceId, and that
                        // leads to its device through DevId; a link that is not found is passed on
                        // as null.
                        DataRowView[] dev = devSources.FindRows((decimal)propSource["SourceId"]);
                        if (dev.Length > 0)
                        {
                            devSource = devs.FindRows((decimal)dev[0]["DevId"]);
                        }
                        _data.UpdateSource(propSource.Row, dev.Length > 0 ? dev[0].Row : null, devSource != null && devSource.Length > 0 ? devSource[0].Row : null,
                            (decimal)propSource["Id"], (decimal)propSource["PropId"], (decimal)propSource["Priority"], propSource["Name"].ToString());
                    }
                }
                // The lookup by entry Id below needs propSources sorted by Id.
                propSources.Sort = "Id";
                // Walks backwards so that removing entry i leaves the indices not yet visited
                // unchanged; with 3 entries, removing index 2 still leaves indices 1 and 0 valid.
                for (int i = _data.Sources.Count - 1; i >= 0; i--)
                {
                    DataRowView[] propSource = propSources.FindRows(_data.Sources[i].Id);
                    // Drops entries whose row is gone or now belongs to a different property.
                    if (propSource.Length == 0 || (decimal)propSource[0]["PropId"] != PropId)
                    {
                        _data.RemoveSource(_data.Sources[i]);
                    }
                }
                // The sorted view is refreshed on every change except an SDE_INSERT1 event; a null
                // event also refreshes.
                if (e == null || e.m_Type != SetDataEventType.SDE_INSERT1)
                {
                    _data.SortedSources.Refresh();
                }
                SetEnabledProperty(true);
            }
            else
            {
                // With no props row, the list is disabled and emptied, and PropId becomes -1.
                SetEnabledProperty(false);
                _data.Sources.Clear();
                PropId = -1;
            }
        }
        /// <summary>
        /// Swaps priority with the nearest lower entry of the same property. The rows are sorted
        /// ascending, so the last one is the closest below. For example, with priorities 1000, 1100
        /// and 1200 and the item at 1200, the item gets 1100 and that row gets 1200. If nothing is
        /// lower, only a refresh happens.
        /// </summary>
        public void DecreasePriority(SourcesListData.SourceItemData item)
        {
            if (item != null)
            {
                DbAccessor acc = new DbAccessor();
                acc.Begin(delegate()
                {
                    DataTable propSources = (DataTable)acc.GetTable("ELLELIX_AXIS_PROP_SOURCES");
                    DataRow[] sources = propSources.Select(String.Format("PropId={0} AND Priority<{1}", item.PropId, item.Priority), "Priority ASC");
                    if (sources.Length > 0)
                    {
                        decimal prior = item.Priority;
                        item.SetPriority((decimal)sources[sources.Length - 1]["Priority"]);
                        sources[sources.Length - 1]["Priority"] = prior;
                    }
                    _data.SortedSources.Refresh();
                });
                // Names the table and columns that GetTable hands to the delegate above.
                acc.ReadColumns("ELLELIX_AXIS_PROP_SOURCES", "Priority,PropId");
                acc.End();
            }
        }
        /// <summary>
        /// Mirror of DecreasePriority: the first row in ascending order is the closest higher
        /// priority. For example, an item at 1000 with 1100 above it takes 1100, and that row takes
        /// 1000.
        /// </summary>
        public void IncreasePriority(SourcesListData.SourceItemData item)
        {
            if (item != null)
            {
                DbAccessor acc = new DbAccessor();
                acc.Begin(delegate()
                {
                    DataTable propSources = (DataTable)acc.GetTable("ELLELIX_AXIS_PROP_SOURCES");
                    DataRow[] sources = propSources.Select(String.Format("PropId={0} AND Priority>{1}", item.PropId, item.Priority), "Priority ASC");
                    if (sources.Length > 0)
                    {
                        decimal prior = item.Priority;
                        item.SetPriority((decimal)sources[0]["Priority"]);
                        sources[0]["Priority"] = prior;
                    }
                    _data.SortedSources.Refresh();
                });
                acc.ReadColumns("ELLELIX_AXIS_PROP_SOURCES", "Priority,PropId");
                acc.End();
            }
        }
        /// <summary>
        /// Runs the "RemovePropSource" task with the item's Id; nothing happens for a null item.
        /// </summary>
        public void RemoveSource(SourcesListData.SourceItemData item)
        {
            if (item != null)
            {
                DbXmlExecutor.Execute(
                    "RemovePropSource",
                    delegate(DbXmlTask x) { DbMain.CheckSaved(false, false, null); },
                    item.Id);
            }
        }
        /// <summary>
        /// The task arguments are positional and must stay in this order.
        /// </summary>
        public void AddSource(decimal propId, decimal sourceId, string name, decimal volume, decimal priority)
        {
            DbXmlExecutor.Execute(
                "AddPropSource",
                delegate(DbXmlTask x) { DbMain.CheckSaved(false, false, null); },
                propId, sourceId, name, volume, priority);
        }

        /// <summary>
        /// Releases the list data when the source exits.
        /// </summary>
        protected override void Exit()
        {
            _data.Dispose();
        }
    }
}
