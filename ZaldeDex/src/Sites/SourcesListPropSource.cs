/*
 * Feeds SourcesListPropData from the database. Init registers the PROP_SOURCES data view with
 * PropId, SourceId, Priority, Name and Volume columns. On each data change the first row of that
 * view goes to the data object, and an empty or missing view leaves the previous row in place.
 * Exit disposes the data object.
 */
using System.Windows;
using Wrapper;
using System.Data;

namespace ZaldeDex.Sites
{
    public class SourcesListPropSource : DbWpfCommonSource
    {
        private SourcesListPropData _data;

        public SourcesListPropSource(DbWpfView view)
            : base(view)
        {
            Data = _data = new SourcesListPropData();
        }

        public void Init(int propSourcePar)
        {
            base.Init();

            AddDataView(propSourcePar, "PROP_SOURCES", true, new DbAssignColumn("PropId", typeof(decimal)), new DbAssignColumn("SourceId", typeof(decimal)),
                                                new DbAssignColumn("Priority", typeof(decimal)), new DbAssignColumn("Name", typeof(string)),
                                                new DbAssignColumn("Volume", typeof(decimal)));
        }

        public override void DbDataChanged(SetDataEvent e)
        {
            var propSources = GetDataView("PROP_SOURCES");
            if (propSources != null && propSources.Count > 0)
            {
                DataRow row = propSources[0].Row;
                _data.UpdateProp(row);
            }
        }

        protected override void Exit()
        {
            _data.Dispose();
        }
    }
}
