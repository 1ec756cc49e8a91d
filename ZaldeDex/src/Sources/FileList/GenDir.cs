/*
 * Wraps one root-directory DataRow and caches its parsed State and a delete mark; every non-null
 * assignment of Data reparses both, then calls OnDataSet with the previous row so subclasses can
 * refresh.
 */
using System;
using System.Data;

namespace ZaldeDex.Sources.FileList
{
	public class GenDir
	{
		protected DataRow data;
		internal bool markDeleted = false;
		internal GenDirState state;

		internal DataRow Data
		{
			get
			{
				return data;
			}
			set
			{
				DataRow oldData = data;
				data = value;

				if (value != null)
				{
					Enum.TryParse((string)data[GDIndices.State], out state);

					// The mark can only be turned on here; a row whose Flags_DELETE is false
					// leaves an earlier mark in place.
					markDeleted |= (bool)data[GDIndices.Flags_DELETE];
					OnDataSet(oldData);
				}
			}
		}

		public decimal Id
		{
			get
			{
				if (data == null)
				{
					return -1;
				}

				return (decimal)data[GDIndices.GenDirId];
			}
		}

		public static decimal GetId(DataRow data, DataRowVersion rowVer = DataRowVersion.Default)
		{
			if (data == null)
			{
				return -1;
			}

			return (decimal)data[GDIndices.GenDirId, rowVer];
		}

		protected virtual void OnDataSet(DataRow oldData)
		{
		}

		public GenDir(DataRow data)
		{
			if (data == null)
			{
				throw new ArgumentNullException("Data is null!");
			}
			Data = data;
		}
	}
}
