/*
 * Properties host view that takes its id parameters from the parent and registers a PropertiesNone
 * view for the value -1. PropertiesTab is set as the default view, and creation notices are
 * re-raised through PropertiesEvent. Its static helpers start named DbXmlExecutor tasks that
 * assign common properties or create and delete Fs tables, reporting through the done callback.
 */
using System.ComponentModel;
using Wrapper;

namespace AdminAPI.CC.Properties
{
	public partial class PropertiesMain : DbVariableView
	{
		[Description("Called when properties are created")]
		[DefaultValue(null)]
		public event PropertiesEventHandler PropertiesEvent;

		public PropertiesMain()
		{
			InitializeComponent();
		}

		public override void Init()
		{
			PropertiesEventHandler pCreated = new PropertiesEventHandler(PropertiesNone_PropertiesCreated);
			AddProvidedParFromParent("PropertiesId", "UserId", "StationId", "GroupId", "PortId", "PortTypeId", "StationTypeId", "UserProfileId", "StationProfileId");

			AddView(decimal.MinusOne, typeof(PropertiesNone), pCreated);
			AddView(null, null);

			SetDefaultView(typeof(PropertiesTab), m_Parameter);
			SetVariablePar("PropertiesId");
		}

		/// <summary>
		/// Forwards the notice from PropertiesNone, always as Created whatever EventType was
		/// received; nothing happens without a subscriber.
		/// </summary>
		private void PropertiesNone_PropertiesCreated(PropertiesEventType EventType, decimal Id)
		{
			if(PropertiesEvent != null) PropertiesEvent(PropertiesEventType.Created, Id);
		}

		public static void AssignPropertiesCommon(string par, decimal id, string table, DbXmlTaskDone done)
		{
			// A null par skips the task, so done is not handed to Execute.
			if(par == null) return;
			DbXmlExecutor.Execute("CCAssignPropertiesCommon", done, table, par, id);
		}

		public static void CreateFsTables(string SidType, string SidId, DbXmlTaskDone done)
		{
			// If SidId is null or not a decimal, Parse throws, the empty catch swallows it and
			// Execute is never reached.
			try
			{
				DbXmlExecutor.Execute("CCCreateFsTables", done, SidType, decimal.Parse(SidId));
			}
			catch
			{
			}
		}

		public static void DeleteFsTables(string SidType, string SidId, DbXmlTaskDone done)
		{
			// Same parsing rule as CreateFsTables: a bad SidId means no task starts.
			try
			{
				DbXmlExecutor.Execute("CCDeleteFsTables", done, SidType, decimal.Parse(SidId));
			}
			catch
			{
			}
		}
	}
}
