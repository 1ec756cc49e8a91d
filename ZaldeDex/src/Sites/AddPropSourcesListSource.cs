/*
 * Builds the source list for the add-source dialog from four data views: devices, device sources,
 * properties and property-source links. Init registers the views under fixed keys, and
 * DbDataChanged walks every device's sources, adding or refreshing those not yet linked to the
 * property and removing linked ones from AddPropSourcesListData.Sources. A PropertyChanged handler
 * on that data turns SelectedSource changes into the SelecteSourceChanged event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Wrapper;
using System.Data;
using System.ComponentModel;

namespace ZaldeDex.Sites
{
    public class AddPropSourcesListSource : DbWpfCommonSource
    {
        private AddPropSourcesListData _data;

        public event Action<AddPropSourcesListData.SourceListItem> SelecteSourceChanged;

        public AddPropSourcesListSource(DbWpfView view) : base(view)
        {
            this.Data = _data = new AddPropSourcesListData();
            _data.PropertyChanged += new PropertyChangedEventHandler(_data_PropertyChanged);
        }

        void _data_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SelectedSource" && SelecteSourceChanged != null)
                SelecteSourceChanged(_data.SelectedSource);
        }

        /// <summary>
        /// Each index must be the one returned by AddNeededPar for the matching table; it is bound
        /// to a key that DbDataChanged later looks up by name.
        /// </summary>
        public void Init(int devicesPar, int sourcesPar, int propPar, int propSourcesPar)
        {
            base.Init();
            AddDataView(devicesPar, "DEVICES", true,
                new DbAssignColumn("SiteId", typeof(decimal)),
                new DbAssignColumn("Name", typeof(string))
            );
            AddDataView(sourcesPar, "SOURCES", true,
                new DbAssignColumn("DevId", typeof(decimal)),
                new DbAssignColumn("Name", typeof(string)),
                new DbAssignColumn("Type", typeof(string))
            );
            AddDataView(propPar, "PROPS", true,
                new DbAssignColumn("ObjectType", typeof(string)),
                new DbAssignColumn("ObjectId", typeof(decimal))
            );
            AddDataView(propSourcesPar, "PROP_SOURCES", true,
                new DbAssignColumn("PropId", typeof(decimal)),
                new DbAssignColumn("SourceId", typeof(decimal))
            );

        }
        

        public override void DbDataChanged(SetDataEvent e)
        {
            DataView devs = GetDataView("DEVICES");
            DataView sources = GetDataView("SOURCES");
            DataView props = GetDataView("PROPS");
            DataView propSources = GetDataView("PROP_SOURCES");

            // FindRows searches on the Sort columns, so these sorts set the keys: sources by
            // device id, links by the pair of property id and source id.
            sources.Sort = "DevId";
            propSources.Sort = "PropId,SourceId";
            // Only the first property row is used; with no property rows the list is left
            // unchanged.
            if (props != null && props.Count > 0)
            {
                foreach (DataRowView dev in devs)
                {
                    DataRowView[] devSources = sources.FindRows(dev["Id"]);
                    foreach (DataRowView source in devSources)
                    {
                        # region Check PropSources
                        // No link for this property and source means it can still be added, so it
                        // is listed or its text refreshed; otherwise any listed item for it is
                        // dropped.
                        if (propSources.FindRows(new object[] { props[0]["Id"], source["Id"] }).Length == 0)
                        {
                            _data.UpdateSource((decimal)source["Id"], source["Name"].ToString(), source["Type"].ToString(), dev["Name"].ToString());
                        }
                        else
                        {
                            AddPropSourcesListData.SourceListItem lvi = _data.Sources.FirstOrDefault(x => x.SourceId == (decimal)source["Id"]);
                            if (lvi != null)
                                _data.Sources.Remove(lvi);
                        }
                        # endregion
                    }

                }

            }

        }
        /// <summary>
        /// Disposes the list data when the view exits.
        /// </summary>
        protected override void Exit()
        {
            _data.Dispose();
        }

    }
}
