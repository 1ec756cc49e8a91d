/*
 * Another source over the groups table. It registers name, mute and volume columns under the key
 * "GROUPS" and hands a ZonePropertiesData object to the base as Data. On each database change it
 * walks the rows of that view and points the data object at each row in turn, then assigns Data
 * again.
 */
using ZaldeDex.Common;
using NetSpkUtils;
using ZaldeDex.Constants;


namespace ZaldeDex.Zones
{
    // The table interpretation
    class ZonePropertiesSource : Wrapper.DbWpfCommonSource
    {
        /// <summary>
        /// Created once in the constructor, and the only instance ever assigned to Data here.
        /// </summary>
        private ZonePropertiesData zoneData;

        // Constructor
        public ZonePropertiesSource(Wrapper.DbWpfView view) : base(view) 
        {
            this.zoneData = new ZonePropertiesData();
        }


        public void Init(int groups)
        {
            base.Init();
            // Register all databases
            AddDataView(groups, "GROUPS", true,
            new Wrapper.DbAssignColumn("pName",           typeof(string)),
            new Wrapper.DbAssignColumn("Flags_MUTE",      typeof(bool)),       // muted
            new Wrapper.DbAssignColumn("Volume",          typeof(decimal))
                );

            this.Data = this.zoneData;
        }

        // On data change
        public override void DbDataChanged(Wrapper.SetDataEvent e)
        {
            ReadDatabase(e);
            // Assigns the same instance again after each read.
            this.Data = this.zoneData;
        }

        // On data change
        public void ReadDatabase(Wrapper.SetDataEvent e)
        {
            System.Data.DataView groups = base.GetDataView("GROUPS");
            if (groups != null)
            {
                // With several rows, each one replaces the previous, so the last row wins. With no
                // rows, the data object keeps whatever row it had.
                foreach (System.Data.DataRowView row in groups)
                {
                    decimal id = (decimal)row["GroupId"];
                    decimal parentId = (decimal)row["ParentGroupId"];
                    this.zoneData.DataRowView = row;
                }
            }
        }

        protected override void Exit()
        {
        }
    }
}
