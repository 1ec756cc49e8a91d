using System.Data;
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
			Assert.Equal(BasicDestinationState.Idle, common.State);
			DataRow info = Row(ELLELIX_SRVT_COMMON_DSTS_INFO.CommonDstId.ColumnName, "State");
			info["State"] = "TRANSMITTING";
			common.DestinationInfo = new ELLELIX_SRVT_COMMON_DSTS_INFO_Entity(info);
			Assert.Equal(BasicDestinationState.Transmitting, common.State);
		}
	}
}
