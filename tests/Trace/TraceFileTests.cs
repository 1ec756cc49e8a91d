/*
 * Checks TraceMain against routing.trc, which lies beside this source. Saving a loaded trace
 * reproduces the file byte for byte and reloads to the same six records. A record prints as its
 * decoded lines. A file that is not a trace is refused without losing the records a TraceViewer
 * shows.
 */
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Wrapper.Trace;
using Wrapper.TracePrint;
using Xunit;
using static Tests.TestUI;

namespace Tests.Trace
{
	[Collection("Wrapper")]
	public class TraceFileTests
	{
		/// <summary>routing.trc: one routed call, written by TraceMain.SaveTraceFile.</summary>
		internal static string DataFile([CallerFilePath] string source = "")
		{
			// CallerFilePath fills source with this file's path when it is built, so the data file
			// is found beside the source rather than beside the test binaries.
			return Path.Combine(Path.GetDirectoryName(source), "routing.trc");
		}

		[Fact]
		public void SavedFileLoadsAgainWithTheSameRecords()
		{
			TraceMain loaded = new TraceMain();
			loaded.LoadTraceFile(DataFile());
			string file = Path.GetTempFileName();
			loaded.SaveTraceFile(file);
			TraceMain again = new TraceMain();
			again.LoadTraceFile(file);
			byte[] saved = File.ReadAllBytes(file);
			File.Delete(file);

			Assert.Equal(6, again.Records.Count);
			Assert.Equal(File.ReadAllBytes(DataFile()), saved);
			Assert.Equal(loaded.GetStartTime(), again.GetStartTime());
			for (int i = 0; i < loaded.Records.Count; i++)
			{
				Assert.Equal(loaded.Records[i].Id, again.Records[i].Id);
				Assert.Equal(loaded.Records[i].Time, again.Records[i].Time);
				Assert.Equal(loaded.GetRecordText(loaded.Records[i]), again.GetRecordText(again.Records[i]));
			}
		}

		[Fact]
		public void RecordDecodesThroughTheDescriptorsIntoItsText()
		{
			TraceMain trace = new TraceMain();
			trace.LoadTraceFile(DataFile());

			// PrintRecord fills Lines with the printed record, here four lines: the message name
			// and then one line per decoded element.
			trace.PrintRecord(trace.Records[1], true, false);

			Assert.Equal(new string[] {
				"CCR_PORT_IN_CALL_ACCEPT_CONF 2 -> 1",
				"CCR_IE_ADR (Cr:26 Hnd:0x1 Dest:PORT[3])",
				"CP_IE_CALLING_ADDRESS ([0:100])",
				"CC_IE_DEST_INFO (Port:3 Station:7 User:4 PortType:1 StatioType:1)" }, trace.Lines);
			Assert.Equal(4, trace.LinesCount);
		}

		/// <summary>Refused after a loaded trace whose record is selected: the loaded records stay.</summary>
		[Fact]
		public void OtherFileIsRefused()
		{
			string file = Path.GetTempFileName();
			File.WriteAllText(file, "not a trace");
			TraceMain trace = new TraceMain();
			TraceViewer viewer = new TraceViewer();
			using (Form form = new Form())
			{
				form.Controls.Add(viewer);
				form.Show();
				trace.AddTraceChild(viewer);
				trace.LoadTraceFile(DataFile());
				ListView list = Find<ListView>(viewer);
				// A selected row in the viewer's virtual list is the state in which a refused load
				// must leave all six records in place.
				list.SelectedIndices.Add(0);

				Assert.Throws<InvalidDataException>(() => trace.LoadTraceFile(file));
				Assert.Equal(6, list.VirtualListSize);
			}
			File.Delete(file);
		}
	}
}
