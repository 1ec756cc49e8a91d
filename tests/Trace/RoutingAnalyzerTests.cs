/*
 * Drives the trace analyzer's routing view from start to finish. A trace file, sometimes extended
 * with hand-built records, is loaded into a TraceMain whose children include the analyzer manager
 * of a shown TraceTab. The analysis is started, and the RoutingDisplay's call list and route tree
 * are read back. Route wraps that flow for the record-based tests and returns the tree as
 * backslash-joined node paths. The other tests repeat the setup inline to check the list's
 * columns, the tree's node texts or the analyzer form's file list. Tests that need their own
 * AppStorage or TraceMain swap the static WrapperMain fields and restore them in finally.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CommonUtils;
using Wrapper;
using Wrapper.Trace;
using Wrapper.TracePrint;
using Xunit;

namespace Tests.Trace
{
	/// <summary>
	/// Shares the Wrapper collection with the wrapper tests, since all of them set and read the
	/// static WrapperMain fields.
	/// </summary>
	[Collection("Wrapper")]
	public class RoutingAnalyzerTests
	{
		/// <summary>
		/// Depth first, each control before its children; the parent itself is not yielded.
		/// </summary>
		private static IEnumerable<Control> All(Control parent)
		{
			foreach (Control c in parent.Controls)
			{
				yield return c;
				foreach (Control d in All(c))
				{
					yield return d;
				}
			}
		}

		/// <summary>
		/// Collects node texts in preorder, so a leaf such as a router record lands between its
		/// parent and the parent's next child.
		/// </summary>
		private static void Chain(TreeNodeCollection nodes, List<string> texts)
		{
			foreach (TreeNode n in nodes)
			{
				texts.Add(n.Text);
				Chain(n.Nodes, texts);
			}
		}

		/// <summary>
		/// FullPath joins the ancestors' texts with the TreeView's path separator, a backslash by
		/// default, which is why the expected routes are written as backslash paths.
		/// </summary>
		private static void Paths(TreeNodeCollection nodes, List<string> paths)
		{
			foreach (TreeNode n in nodes)
			{
				paths.Add(n.FullPath);
				Paths(n.Nodes, paths);
			}
		}

		/// <summary>routing.trc with the records Extra (hex) appended, analyzed once: the path of each node of the tree of call Cr.
		/// With CrFilter the calls are filtered by that CR, not only its own calls, as set on the routing settings.</summary>
		private static List<string> Route(int Cr, string Extra, string CrFilter = null)
		{
			// Only fills an empty storage, so a storage a test set before calling Route is kept.
			if (WrapperMain.m_AppStorage == null)
			{
				WrapperMain.m_AppStorage = new AppStorage("NetSpkTests", "Trace");
			}
			// The trace is copied to a temp file with the extra records appended; the data file
			// itself is left as it is.
			string file = Path.GetTempFileName();
			// Spaces only group the hex for reading: "0a ff" becomes "0aff", Length / 2 gives 2,
			// and the pairs parse to the bytes 0x0A and 0xFF.
			Extra = Extra.Replace(" ", "");
			File.WriteAllBytes(file, File.ReadAllBytes(TraceFileTests.DataFile()).Concat(Enumerable.Range(0, Extra.Length / 2)
				.Select(i => Convert.ToByte(Extra.Substring(i * 2, 2), 16))).ToArray());
			TraceMain trace = new TraceMain();
			TraceTab tab = new TraceTab();
			List<string> paths = new List<string>();
			using (Form form = new Form())
			{
				tab.Dock = DockStyle.Fill;
				form.Controls.Add(tab);
				form.Show();
				TraceAnalyzerManager manager = tab.traceAnalyzerManagerViewer1.TraceAnalyzerManager;
				// The manager is added as a trace child before the file is loaded, so it is there
				// when the records are loaded.
				trace.AddTraceChild(manager);
				if (CrFilter != null)
				{
					RoutingSettings settings = All(tab).OfType<RoutingSettings>().First();
					// Of the first three checkboxes, the one with that text is cleared and the
					// others checked, so the CRs typed below select calls beyond only their own,
					// as the summary describes.
					foreach (CheckBox box in All(settings).OfType<CheckBox>().Take(3))
					{
						box.Checked = box.Text != "Only the calls of these CRs";
					}
					All(settings).OfType<TextBox>().First().Text = CrFilter;
				}
				trace.LoadTraceFile(file);
				// The file is deleted straight after loading, so the analysis must work on what
				// LoadTraceFile has already read.
				File.Delete(file);
				tab.tabTrace.SelectedIndex = 1;
				// Once mode makes Start analyze the loaded records a single time.
				manager.SetAnalyzeMode(TraceAnalyzerMode.Once);

				manager.Start();
				RoutingDisplay display = null;
				// Keeps the last RoutingDisplay found in the walk; if none exists, display stays
				// null and the next line throws.
				foreach (Control c in All(tab))
				{
					display = c as RoutingDisplay ?? display;
				}
				// Column 1 holds the call's CR. First throws when no listed call has that CR,
				// failing the test. Selecting the row fills the tree, and DoEvents lets that
				// happen before the paths are read.
				display.m_List.Items.Cast<ListViewItem>().First(i => i.SubItems[1].Text == Cr.ToString()).Selected = true;
				Application.DoEvents();
				Paths(display.m_Tree.Nodes, paths);
			}
			return paths;
		}

		/// <summary>
		/// The route down to STATION[9] that the record tests build on; there the port node's text
		/// carries the CR after the arrow.
		/// </summary>
		private const string Station9 = @"SETUP_IND[CR : 26]\PORT[3] <- CR:26\STATION[7]\USER[4]\ROUTER[2]\USER[8]\STATION[9]";

		/// <summary>STATION[9] confirmed with the destinations STATION[9] (itself) and USER[10]: both hang below it.</summary>
		[Fact]
		public void DestinationAfterOneLikeItsParentHangsBelowTheSameParent()
		{
			List<string> route = Route(26, "02 01000000 90030000 00000000 26000000 01 0200 0200 0100"
				+ "0900 0d00 1a000000 04000000 02 09000000 0e00 0a00 02 09000000 03 0a000000");

			Assert.Contains(Station9 + @"\STATION[9]", route);
			Assert.Contains(Station9 + @"\USER[10]", route);
		}

		/// <summary>STATION[9] confirmed with ADDRESS[0], whose parameters list USER[11] and USER[12]: each once below it.</summary>
		[Fact]
		public void AddressParametersGiveEachListedDestination()
		{
			List<string> route = Route(26, "02 01000000 90030000 00000000 2f000000 01 0200 0200 0100"
				+ "0900 0d00 1a000000 05000000 02 09000000 0e00 0500 12 00000000 1200 0a00 03 0b000000 03 0c000000");

			// Every path below Station9 is compared, deeper ones included, so exactly these two
			// children must hang there, each once and in this order.
			Assert.Equal(new string[] { Station9 + @"\USER[11]", Station9 + @"\USER[12]" }, route.Where(p => p.StartsWith(Station9 + @"\")));
		}

		/// <summary>STATION[9] confirmed with SERVICE[1] and USER[10], then USER[10] with STATION[11]: the service pending before it does not drop that.</summary>
		[Fact]
		public void ConfirmationAfterAPendingServiceIsKept()
		{
			List<string> route = Route(26, "02 01000000 90030000 00000000 26000000 01 0200 0200 0100"
				+ "0900 0d00 1a000000 06000000 02 09000000 0e00 0a00 11 01000000 03 0a000000"
				+ "02 01000000 91030000 00000000 21000000 01 0200 0200 0100 0900 0d00 1a000000 07000000 03 0a000000 0e00 0500 02 0b000000");

			Assert.Contains(Station9 + @"\USER[10]\STATION[11]", route);
		}

		/// <summary>CR 26, released, set up again as an outgoing leg, and listed by the CR filter: its route is shown though its old leg 27 has no SETUP_IND left.</summary>
		[Fact]
		public void CallWhoseCrALegTakesAgainShowsItsRoute()
		{
			// This test uses its own storage, restored in finally whatever the outcome, so the CR
			// filter typed into the settings stays out of the Trace storage the other tests use;
			// Route keeps it because it is not null.
			AppStorage oldStorage = WrapperMain.m_AppStorage;
			List<string> route;
			try
			{
				WrapperMain.m_AppStorage = new AppStorage("NetSpkTests", "TraceCrFilter");
				route = Route(26, "02 00000000 90030000 00000000 17000000 00 0100 0400 0100 0000 0400 1a000000 0100 0400 63000000", "26");
			}
			finally
			{
				WrapperMain.m_AppStorage = oldStorage;
			}

			// Here the port node's text has no arrow and CR after it.
			Assert.Contains(@"SETUP_IND[CR : 26]\PORT[3]\STATION[7]\USER[4]\ROUTER[2]\USER[8]\STATION[9]", route);
		}

		/// <summary>Route requests for CR 26 before and after its join into CR 40: the analysis ends and shows the call.</summary>
		[Fact]
		public void RouteRequestAfterAJoinKeepsTheAnalysis()
		{
			List<string> route = Route(26, "02 01000000 a0030000 00000000 18000000 01 0100 0200 0100 0900 0d00 1a000000 08000000 04 02000000"
				+ "02 03000000 a1030000 00000000 17000000 03 0000 0400 0100 0100 0400 1a000000 0300 0400 28000000"
				+ "02 01000000 a2030000 00000000 18000000 01 0100 0200 0100 0900 0d00 1a000000 09000000 04 02000000");

			Assert.Contains(Station9, route);
		}

		/// <summary>Call 40 accepted for port 3 and user 4 with no station (id -1): the user hangs below the port.</summary>
		[Fact]
		public void UserWithoutStationHangsBelowThePort()
		{
			List<string> route = Route(40, "02 00000000 90030000 00000000 0f000000 00 0000 0400 0100 0000 0400 28000000"
				+ "02 01000000 91030000 00000000 30000000 01 0000 0200 0100 0900 0d00 28000000 01000000 01 03000000"
				+ "0b00 1400 03000000 ffffffff 04000000 01000000 01000000");

			// The whole tree is compared, so USER[4] must hang directly below the port, with no
			// station node in between.
			Assert.Equal(new string[] { "SETUP_IND[CR : 40]", @"SETUP_IND[CR : 40]\PORT[3] <- CR:40", @"SETUP_IND[CR : 40]\PORT[3] <- CR:40\USER[4]" }, route);
		}

		[Fact]
		public void FindsTheCallAndItsRoute()
		{
			if (WrapperMain.m_AppStorage == null)
			{
				WrapperMain.m_AppStorage = new AppStorage("NetSpkTests", "Trace");
			}
			TraceMain trace = new TraceMain();
			TraceTab tab = new TraceTab();
			using (Form form = new Form())
			{
				tab.Dock = DockStyle.Fill;
				form.Controls.Add(tab);
				form.Show();
				// Unlike Route, this test also adds the trace viewer as a child and starts through
				// the viewer's StartAnalysis.
				trace.AddTraceChild(tab.traceViewer1);
				trace.AddTraceChild(tab.traceAnalyzerManagerViewer1.TraceAnalyzerManager);
				trace.LoadTraceFile(TraceFileTests.DataFile());
				tab.tabTrace.SelectedIndex = 1;

				tab.traceAnalyzerManagerViewer1.StartAnalysis();
				RoutingDisplay display = null;
				foreach (Control c in All(tab))
				{
					display = c as RoutingDisplay ?? display;
				}
				Application.DoEvents();
				// The data file holds one call, which the later tests extend or duplicate.
				Assert.Single(display.m_List.Items);
				ListViewItem call = display.m_List.Items[0];
				call.Selected = true;
				Application.DoEvents();
				List<string> route = new List<string>();
				Chain(display.m_Tree.Nodes, route);

				Assert.Equal("26", call.SubItems[1].Text);
				Assert.Equal("100", call.SubItems[7].Text);
				Assert.Equal("200", call.SubItems[8].Text);
				// "Router rec : Default" is a leaf below ROUTER[2] that comes before USER[8]; it
				// is not part of the Station9 path.
				Assert.Equal(new string[] { "SETUP_IND[CR : 26]", "PORT[3] <- CR:26", "STATION[7]", "USER[4]", "ROUTER[2]",
					"Router rec : Default", "USER[8]", "STATION[9]" }, route);
			}
		}

		/// <summary>The trace appended to itself sets the CR up twice: still one call.</summary>
		[Fact]
		public void CallSetUpTwiceOnOneCrIsOneCall()
		{
			if (WrapperMain.m_AppStorage == null)
			{
				WrapperMain.m_AppStorage = new AppStorage("NetSpkTests", "Trace");
			}
			TraceMain trace = new TraceMain();
			TraceTab tab = new TraceTab();
			using (Form form = new Form())
			{
				form.Controls.Add(tab);
				form.Show();
				TraceAnalyzerManager manager = tab.traceAnalyzerManagerViewer1.TraceAnalyzerManager;
				trace.AddTraceChild(manager);
				trace.LoadTraceFile(TraceFileTests.DataFile());
				// Appending the same file sets CR 26 up a second time; the single list row shows
				// both setups are counted as one call.
				trace.AppendTraceFile(TraceFileTests.DataFile());
				manager.SetAnalyzeMode(TraceAnalyzerMode.Once);

				manager.Start();
				RoutingDisplay display = null;
				foreach (Control c in All(tab))
				{
					display = c as RoutingDisplay ?? display;
				}
				Assert.Single(display.m_List.Items);
			}
		}

		/// <summary>From files the call keeps the name of its file.</summary>
		[Fact]
		public void AnalyzerWindowFindsTheCallInTheFileItIsGiven()
		{
			TraceMain oldTrace = WrapperMain.TraceMain;
			AppStorage oldStorage = WrapperMain.m_AppStorage;
			try
			{
				// Both statics are replaced before the form is built and restored in finally.
				WrapperMain.m_AppStorage = new AppStorage("NetSpkTests", "TraceForm");
				WrapperMain.TraceMain = new TraceMain();
				using (TraceAnalyzerManagerForm form = new TraceAnalyzerManagerForm())
				{
					form.Show();
					TraceAnalyzerManagerViewer viewer = null;
					ListBox files = null;
					foreach (Control c in All(form))
					{
						viewer = c as TraceAnalyzerManagerViewer ?? viewer;
						// The last ListBox in the form is taken as its file list; clearing it and
						// adding the data file makes the analysis read that file.
						files = c as ListBox ?? files;
					}
					files.Items.Clear();
					files.Items.Add(TraceFileTests.DataFile());

					viewer.StartAnalysis();
					RoutingDisplay display = null;
					foreach (Control c in All(form))
					{
						display = c as RoutingDisplay ?? display;
					}
					Application.DoEvents();

					Assert.Single(display.m_List.Items);
					Assert.Equal("26", display.m_List.Items[0].SubItems[1].Text);
					// Column 9 holds the file the call came from.
					Assert.Equal(TraceFileTests.DataFile(), display.m_List.Items[0].SubItems[9].Text);
				}
			}
			finally
			{
				WrapperMain.TraceMain = oldTrace;
				WrapperMain.m_AppStorage = oldStorage;
			}
		}
	}
}
