/*
 * Checks the scheme against the constant classes. The offline test builds the dataset from
 * scheme.xml and walks ZaldeDex.Constants by reflection. Each table class's TableName must exist
 * there, and each nested column class's ColumnName must exist in that table, with a matching
 * ColumnType where one is given. The local test checks the loc_ table of session destinations.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using Wrapper;
using Xunit;
using ZaldeDex.Constants;

namespace Tests.ZaldeDex
{
	public class SchemeTests
	{
		// The shipped scheme as copied beside the test assemblies (the runner may shadow-copy WrapperCS elsewhere).
		private static readonly string Scheme = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Scheme", "scheme.xml");

		[Fact]
		public void OfflineDatabaseHoldsEveryTableAndColumnOfTheConstants()
		{
			// The steps of DbMain.CreateDb (the offline database).
			DbExternal.m_SchemeFile = Scheme;
			Assert.True(DbExternal.ReadLocalScheme(false), DbExternal.m_Error);
			DbDataSet db = DbScheme.CreateFromWrapper(false).CreateStoredScheme().CreateDataSet(DbDataSetType.Act);

			// Only top-level types with a TableName field count; their nested types describe the
			// columns.
			var tables = LoadableTypes(typeof(BasicTable).Assembly)
				.Where(t => t.Namespace == "ZaldeDex.Constants" && !t.IsNested && t.GetField("TableName") != null);
			foreach (Type table in tables)
			{
				string name = (string)table.GetField("TableName").GetValue(null);
				DataTable dt = db.Tables[name];
				Assert.True(dt != null, name);
				foreach (Type column in table.GetNestedTypes().Where(c => c.GetField("ColumnName") != null))
				{
					string col = (string)column.GetField("ColumnName").GetValue(null);
					Assert.True(dt.Columns.Contains(col), name + "." + col);
					Type type = (Type)column.GetField("ColumnType")?.GetValue(null);
					// A null or object ColumnType is not checked.
					if (type != null && type != typeof(object))
						Assert.True(type == dt.Columns[col].DataType, name + "." + col + ": " + dt.Columns[col].DataType);
				}
			}
		}

		// The WPF views of the assembly do not load where WPF is missing; the constant classes do.
		private static Type[] LoadableTypes(Assembly assembly)
		{
			try
			{
				return assembly.GetTypes();
			}
			catch (ReflectionTypeLoadException e)
			{
				// On a partial load, the types that did load are kept; the null entries are the
				// ones that failed.
				return e.Types.Where(t => t != null).ToArray();
			}
		}

		[Fact]
		public void LocalDatabaseHoldsTheSessionDestinations()
		{
			DbExternal.m_SchemeFile = Scheme;
			Assert.True(DbExternal.ReadLocalScheme(true), DbExternal.m_Error);
			DbDataSet local = DbScheme.CreateFromWrapper(true).CreateDataSet(DbDataSetType.Online);
			// The local database names its tables with a loc_ prefix.
			DataTable dests = local.Tables["loc_" + ELLELIX_SEST_SESSIONS_DESTS.TableName];
			Assert.NotNull(dests);
			Assert.True(dests.Columns.Contains("Type") && dests.Columns.Contains("Flags_ACTIVE"));
		}
	}
}
