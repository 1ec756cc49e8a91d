namespace Wrapper
{
	/// <summary>
	/// Variant gate: tells a software PBX from a hardware one. A software PBX has no hardware
	/// ports, so its database carries the CC tables but not the DSS1 layer-2 configuration table
	/// that every hardware PBX has. With no database loaded the answer is "hardware".
	/// </summary>
	public static class SwPbx
	{
		public static bool IsSw()
		{
			DbDataSet db = DbMain.m_ActDb;
			if (db == null)
			{
				return false;
			}
			return db.Tables.Contains("CCT_PORTS") && !db.Tables.Contains("DSS1T_CFG");
		}
	}
}
