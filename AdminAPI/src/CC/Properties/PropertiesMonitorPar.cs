using System;
using Wrapper;

namespace AdminAPI.CC.Properties
{
	/// <summary>Which object (sid type and id) the view's properties belong to.</summary>
	public static class PropertiesMonitorPar
	{
		/// <summary>Provided parameters, the most specific object first, with the sid type each gives.</summary>
		private static readonly string[,] m_Sids = new string[,]
		{
			{ "StationProfileId", "STATION_PROFILE" },
			{ "UserProfileId", "USER_PROFILE" },
			{ "StationId", "STATION" },
			{ "UserId", "USER" },
			{ "GroupId", "GROUP" },
			{ "PortId", "PORT" },
			{ "StationTypeId", "STATION_TYPE" },
			{ "PortTypeId", "PORT_TYPE" },
		};

		/// <summary>
		/// The first of those parameters the view gets from its parent with a real id (not null,
		/// not -1); false when there is none.
		/// </summary>
		public static bool GetSid(IDbCommonView view, out string owner_type, out string owner_id)
		{
			for (int i = 0; i < m_Sids.GetLength(0); i++)
			{
				object id = view.GetProvidedParFromParent(m_Sids[i, 0]);
				if (id != null && id != DBNull.Value && Convert.ToDecimal(id) != decimal.MinusOne)
				{
					owner_type = m_Sids[i, 1];
					owner_id = Convert.ToString(id);
					return true;
				}
			}
			owner_type = null;
			owner_id = null;
			return false;
		}
	}
}
