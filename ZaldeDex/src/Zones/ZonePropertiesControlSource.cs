/*
 * Copies one group row into a ZonePropertiesDataContext for ZonePropertiesControl. Init registers
 * a data view with the name, mute and volume columns under a fixed parameter name. On each
 * database change, DbDataChanged re-reads that view and copies the values into the context.
 * IsChangingFromDb stays true while it does, so the view can tell database updates from user
 * input. DataContext must be set before data arrives, because Initialize writes into it.
 */
using System.Data;

using ZaldeDex.Common;
using ZaldeDex.Constants;
using ZaldeDex.Entities;
using NetSpkUtils;

namespace ZaldeDex.Zones
{
    public class ZonePropertiesControlSource : Wrapper.DbWpfCommonSource
    {
        // Datasource:
        public const string GroupsParameter = "GroupsParameter";

        private ZonePropertiesDataContext m_context;

        /// <summary>
        /// m_context stays null until DataContext is set.
        /// </summary>
        public ZonePropertiesControlSource(Wrapper.DbWpfView view) : base(view)
        { }

        public void Init(int groups)
        {
            base.Init();

            // Register all databases
            AddDataView(groups, GroupsParameter, true,
            new Wrapper.DbAssignColumn(ELLELIX_SRVT_GROUPS.pName.ColumnName, ELLELIX_SRVT_GROUPS.pName.ColumnType),
            new Wrapper.DbAssignColumn(ELLELIX_SRVT_GROUPS.Flags_MUTE.ColumnName, ELLELIX_SRVT_GROUPS.Flags_MUTE.ColumnType),   // muted
            new Wrapper.DbAssignColumn(ELLELIX_SRVT_GROUPS.Volume.ColumnName, ELLELIX_SRVT_GROUPS.Volume.ColumnType)
            );
        }

        public override void DbDataChanged(Wrapper.SetDataEvent e)
        {
            // The flag is raised before the context is updated and lowered after, so the slider
            // events caused by these updates are ignored by the view.
            this.IsChangingFromDb = true;

            Initialize();

            this.IsChangingFromDb = false;
        }

        protected override void Exit()
        {
        }

        private void Initialize()
        {
            DataView dv = this.GetDataView(GroupsParameter);

            // Exactly one row is needed. With zero or several rows, Group is cleared and the
            // context is marked not selectable, while Name, Volume and Muted keep their previous
            // values.
            if (dv != null && dv.Count == 1)
            {
                var group = new ELLELIX_SRVT_GROUPS_Entity(dv[0].Row);

                // Group is assigned before Name, so the Name setter writes into this entity. Here
                // that writes back the same name.
                m_context.Group = group;
                m_context.Name = group.Name;
                // The stored volume is absolute. The context holds a percentage to match the
                // slider.
                m_context.Volume = VolumeConverter.AbsoluteToPercentage((int)group.Volume);
                m_context.Muted = (bool)group.Mute;
                m_context.IsSelectable = true;
            }
            else
            {
                m_context.Group = null;
                m_context.IsSelectable = false;
            }
        }

        //-----------------------------------
        // Services - User Interface
        // DataContext - handled manually
        //-----------------------------------
        public ZonePropertiesDataContext DataContext
        {
            get { return m_context; }
            set { m_context = value; }
        }

        //----------------------------------------------
        // Auxiliary members
        //----------------------------------------------
        public bool IsChangingFromDb { get; private set; }
    }
}
