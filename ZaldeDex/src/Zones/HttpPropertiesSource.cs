using CommonUtils;
using ZaldeDex.Constants;
using Wrapper;

namespace ZaldeDex.Zones
{
    /// <summary>
    /// Loads the one HTTP destination selected by the view's filter into an HttpPropertiesData used
    /// as DataContext.
    /// </summary>
    public class HttpPropertiesSource : DbWpfCommonSource
    {
        private const string DestinationsDvName = "Destinations";

        private HttpPropertiesData data;
        

        public HttpPropertiesSource(DbWpfView view) : base(view)
        {
            data = new HttpPropertiesData();
            view.DataContext = data;
        }

        public void Init(int httpPar)
        {

            Init();

            // These are the three columns HttpPropertiesData reads and writes.
            AddDataView(httpPar, DestinationsDvName, true, new[]
                                                                               {
                                                                                   new DbAssignColumn(ELLELIX_SRVT_HTTP_DESTS.pName.ColumnName, typeof(string)),
                                                                                   new DbAssignColumn(ELLELIX_SRVT_HTTP_DESTS.Start_pUrl.ColumnName, typeof(string)),
                                                                                   new DbAssignColumn(ELLELIX_SRVT_HTTP_DESTS.Stop_pUrl.ColumnName, typeof(string))
                                                                               });


        }

        public override void DbDataChanged(SetDataEvent e)
        {

            // A null event means a full load of the view.
            if (e == null) //vse
            {
                var httpDests = GetDataView(DestinationsDvName);
     
                data.InitHttpData(httpDests);
            }
            else
            {
                //● e.m_Type==NewRow         when new row was inserted to data view
                //● e.m_Type==UpdateRow      when row was updated
                //● e.m_Type==DeleteRow      when row will be deleted 
                //● e.m_Type==NewCollumn     when new column was added to data view
                //● e.m_Type==UpdateCollumn  when collumn data were changed - for example font, color etc.
                if (e.m_Type == SetDataEventType.NewRow)
                {
                    // Only NewRow events refresh the data. UpdateRow and DeleteRow are ignored
                    // here.
                    data.UpdateHttpData(e.m_Row);
                }
            }
            
        }

        protected override void Exit()
        {
        }
    }
}
