/*
 * Checks the tab mask that WrapperMain reports through TabsToShow: offline it is 1|8, and loading
 * a trace file adds 16. The WrapperMain statics the test replaces are put back in finally.
 */
using Wrapper;
using Wrapper.TracePrint;
using Xunit;

namespace Tests.Trace
{
	[Collection("Wrapper")]
	public class TraceTabTests
	{
		/// <summary>Offline the trace tab is hidden until a trace file is loaded (then the main window shows it).</summary>
		[Fact]
		public void LoadedTraceShowsTheTraceTabWhenOffline()
		{
			TraceMain oldTrace = WrapperMain.TraceMain;
			WrapperInfoEventDel oldDelegate = WrapperMain.InfoEventDelegate;
			DbMode oldMode = WrapperMain.Mode;
			int tabs = -1;
			try
			{
				WrapperMain.TraceMain = new TraceMain();
				WrapperMain.InfoEventDelegate = delegate(WrapperInfoEvent ev, object[] pars)
				{
					if (ev == WrapperInfoEvent.TabsToShow)
					{
						tabs = (int)pars[0];
					}
				};
				WrapperMain.SetMode(DbMode.Offline);
				// SetMode raises TabsToShow at once, so the mask is known before any trace is
				// loaded.
				Assert.Equal(1 | 8, tabs);

				WrapperMain.TraceMain.LoadTraceFile(TraceFileTests.DataFile());

				Assert.Equal(1 | 8 | 16, tabs);
			}
			finally
			{
				WrapperMain.TraceMain = oldTrace;
				WrapperMain.InfoEventDelegate = oldDelegate;
				WrapperMain.SetMode(oldMode);
			}
		}
	}
}
