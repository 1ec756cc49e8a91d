using System.Data;
using Wrapper;

namespace SwDataAccess
{
	/// <summary>
	/// First start of a software PBX: when it has no logical storages yet (FS_LOGICAL_STORAGE is
	/// empty) the default storages are created by the CdriDefaults script before done is called;
	/// otherwise done is called at once.
	/// </summary>
	public class CdriDefaults
	{
		public delegate void CdriDefaultsDoneDelegate();

		private DbAccessor m_Accessor;
		private CdriDefaultsDoneDelegate m_Done;

		public CdriDefaults(DbAccessor accessor)
		{
			m_Accessor = accessor;
		}

		public void Default(CdriDefaultsDoneDelegate done)
		{
			m_Done = done;
			m_Accessor.Begin(new WrapperVoidDel(ReadDone));
			m_Accessor.ReadRows("FS_LOGICAL_STORAGE", "");
			m_Accessor.End();
		}

		private void ReadDone()
		{
			DataTable storages = m_Accessor.GetTable("FS_LOGICAL_STORAGE");
			if (storages != null && storages.Rows.Count == 0)
			{
				DbXmlExecutor.Execute("CdriDefaults", new DbXmlTaskDone(DefaultsDone));
				return;
			}
			Done();
		}

		private void DefaultsDone(DbXmlTask task)
		{
			Done();
		}

		private void Done()
		{
			if (m_Done != null)
			{
				m_Done();
			}
		}
	}
}
