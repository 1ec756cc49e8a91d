/*
 * Loads one mike row and its info row into a NetMikeData that serves as the view's DataContext.
 * Init registers both queries under fixed names; a full load (null event) takes the first entity
 * from each, and later row events ask the data object to refresh its name or state.
 */
using Wrapper;
using ZaldeDex.Sources.NetMike;
using ZaldeDex.Entities;

namespace ZaldeDex.Sources.NetStreamer
{
    public class NetStreamerSource : DbWpfCommonSource
    {
        const string NetStreamerParameter = "NetStreamerParameter";
        const string NetStreamerInfoParameter = "NetStreamerInfoParameter";

        NetMikeData m_data = new NetMikeData();

        public NetStreamerSource(DbWpfView view)
            : base(view)
        {
            // Assigned in the constructor, so bindings see this object before Init and the first
            // load.
            view.DataContext = m_data;
        }

        public void Init(int netMikesPar, int netMikesInfoPar)
        {
            base.Init();

            AddDataView(netMikesPar, NetStreamerParameter, true,
                new DbAssignColumn(Constants.ELLELIX_SRVT_MIKES.pName.ColumnName, Constants.ELLELIX_SRVT_MIKES.pName.ColumnType));

            AddDataView(netMikesInfoPar, NetStreamerInfoParameter, true,
                new DbAssignColumn(Constants.ELLELIX_SRVT_MIKES_INFO.State.ColumnName, Constants.ELLELIX_SRVT_MIKES_INFO.State.ColumnType));
        }

        public override void DbDataChanged(SetDataEvent e)
        {
            if (e == null)
            {
                ELLELIX_SRVT_MIKES_Entity netMike = AEntity.CreateFirstEntity<ELLELIX_SRVT_MIKES_Entity>(GetDataView(NetStreamerParameter));
                ELLELIX_SRVT_MIKES_INFO_Entity netMikeInfo = AEntity.CreateFirstEntity<ELLELIX_SRVT_MIKES_INFO_Entity>(GetDataView(NetStreamerInfoParameter));

                // An empty result keeps the previously assigned entity.
                if (netMike != null)
                {
                    m_data.NetMike = netMike;
                }

                if (netMikeInfo != null)
                {
                    m_data.NetMikeInfo = netMikeInfo;
                }
            }
            else
            {
                // Any event on a mike row refreshes the name, whatever its type.
                if (e.m_Row.Table.TableName == Constants.ELLELIX_SRVT_MIKES.TableName)
                {
                    m_data.UpdateName();
                }

                if (e.m_Row.Table.TableName == Constants.ELLELIX_SRVT_MIKES_INFO.TableName)
                {
                    // Info rows refresh the state only when modified.
                    if (e.m_Type == SetDataEventType.MODIFIED)
                    {
                        m_data.UpdateState();
                    }
                }
            }
        }

        protected override void Exit()
        {

        }
    }
}
