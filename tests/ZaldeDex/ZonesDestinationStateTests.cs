/*
 * Checks how zone destinations derive their state from DataRows built in memory, with no database
 * or login. Row builds a one-row table whose State column is text and whose other columns are
 * decimal, and the entities wrap that row. A cell changed after construction therefore changes the
 * state read next. A reflection call into the non-public InitHttpData checks that loading a
 * destination with null URLs replaces the URLs shown before.
 */
using System.Data;
using System.Reflection;
using Xunit;
using ZaldeDex.Constants;
using ZaldeDex.Entities;
using ZaldeDex.Zones;

namespace Tests.ZaldeDex
{
	/// <summary>The states the zones roll up: a speaker's from its info row, a common destination's from its info row.</summary>
	public class ZonesDestinationStateTests
	{
		private static DataRow Row(params string[] columns)
		{
			DataTable table = new DataTable();
			foreach (string column in columns)
			{
				// Only State is text; id columns hold decimals such as 5m.
				table.Columns.Add(column, column == "State" ? typeof(string) : typeof(decimal));
			}
			DataRow row = table.NewRow();
			table.Rows.Add(row);
			return row;
		}

		[Fact]
		public void SpeakerStateComesFromItsInfoRow()
		{
			DataRow info = Row(ELLELIX_SRVT_SPEAKERS_INFO.SpeakerId.ColumnName, "State");
			info[0] = 5m;
			SpeakerDestination speaker = new SpeakerDestination(new ELLELIX_SRVT_SPEAKERS_INFO_Entity(info));
			// State is set after construction, so SpeakerDestination reads the row each time State
			// is queried.
			info["State"] = "LOGGED";
			Assert.Equal(BasicDestinationState.Logged, speaker.State);
			info["State"] = "TRANSMITTING";
			Assert.Equal(BasicDestinationState.Transmitting, speaker.State);
			// Any other state of a known speaker is an error of its zone.
			info["State"] = "IDLE";
			Assert.Equal(BasicDestinationState.Error, speaker.State);
		}

		[Fact]
		public void CommonDestinationTransmitsOnlyWhileItsInfoSaysSo()
		{
			DataRow dst = Row(ELLELIX_SRVT_COMMON_DSTS.CommonDstId.ColumnName);
			dst[0] = 2m;
			CommonDestination common = new CommonDestination(new ELLELIX_SRVT_COMMON_DSTS_Entity(dst));
			// With no info row assigned, the common destination reports Idle.
			Assert.Equal(BasicDestinationState.Idle, common.State);
			DataRow info = Row(ELLELIX_SRVT_COMMON_DSTS_INFO.CommonDstId.ColumnName, "State");
			info["State"] = "TRANSMITTING";
			common.DestinationInfo = new ELLELIX_SRVT_COMMON_DSTS_INFO_Entity(info);
			Assert.Equal(BasicDestinationState.Transmitting, common.State);
		}

		[Fact]
		public void HttpPropertiesShowNoUrlOfThePreviousDestination()
		{
			DataTable table = new DataTable(ELLELIX_SRVT_HTTP_DESTS.TableName);
			table.Columns.Add("pName", typeof(string));
			table.Columns.Add("Start_pUrl", typeof(string));
			table.Columns.Add("Stop_pUrl", typeof(string));
			table.Rows.Add("HTTP 1", "http://a/start", "http://a/stop");
			table.Rows.Add("HTTP 2", null, null);
			HttpPropertiesData data = new HttpPropertiesData();
			// InitHttpData is non-public, so it is invoked by reflection with a DataView filtered
			// to one destination.
			MethodInfo init = typeof(HttpPropertiesData).GetMethod("InitHttpData", BindingFlags.NonPublic | BindingFlags.Instance);
			init.Invoke(data, new object[] { new DataView(table, "pName='HTTP 1'", "", DataViewRowState.CurrentRows) });
			Assert.Equal("http://a/start", data.StartUrl);
			// The view reloads for the other destination, whose URLs are null.
			init.Invoke(data, new object[] { new DataView(table, "pName='HTTP 2'", "", DataViewRowState.CurrentRows) });
			// The null URLs of HTTP 2 must read back as empty strings.
			Assert.Equal(new[] { "HTTP 2", "", "" }, new[] { data.Title, data.StartUrl, data.StopUrl });
		}
	}
}
