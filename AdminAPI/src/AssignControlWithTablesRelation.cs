/*
 * Shows in a label a value found by following a chain of table lookups. The constructor registers
 * one parameter per Relation, watching that relation's comma-separated columns. SetData loads
 * every parameter's view, walks the relations from the second one on, filtering each table with
 * values from the row matched before it, and writes the chosen column of the last matched row into
 * the label. Filters refer to other data through $table.column$ placeholders.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

using Wrapper;
using System.Data;

namespace AdminAPI
{
  class AssignControlWithTablesRelation : DbAssignCommon
  {
    private Label m_control;
    /// <summary>
    /// Relations in lookup order; SetData reads the parameter views by their position in this
    /// array.
    /// </summary>
    private Relation[] m_tabRelations;
    private string m_column;
    
    public AssignControlWithTablesRelation(DbBasicView view, Label control, Label caption, string column, Relation[] parColumns)
      : base(view)
    {
      // An empty array is rejected at once, before any control or parameter is registered.
      if (parColumns.Length == 0)
      {
        throw new Exception("empty 'parColumns' parameter");
      }
      
      m_control = control;
      m_tabRelations = parColumns;
      m_column = column;

      AddControl(control);
      AddControl(caption);

      foreach (Relation relation in parColumns)
      {
        // A column list such as "Id,Name" becomes two watched columns of type object, registered
        // under the relation's par number.
        string[] columns = relation.columns.Split(',');
        DbAssignColumn[] assign_columns = new DbAssignColumn[columns.Length];

        for (int ii = 0; ii < columns.Length; ++ii)
        {
          assign_columns[ii] = new DbAssignColumn(columns[ii], typeof(object));
        }
        AddPar(relation.par, false, assign_columns);
      }
    }

    private string ReplaceParameterPlaceholders(string filter, DataRow primarySource, Dictionary<string, DataView> secondarySource)
    {
      // Splitting on '$' puts literal text at even indexes and placeholders at odd ones:
      // "Id=$users.Group$" gives ["Id=", "users.Group", ""], so a well-formed filter always yields
      // an odd count.
      string[] parts = filter.Split(new char[1] { '$' });
      if (0 == (parts.Length % 2))
      {
        throw new Exception("Filter " + filter + " syntax error: Beginning-Ending '$' mismatch!");
      }
      System.Text.StringBuilder strbld = new StringBuilder(parts.Length);
      for (int ii = 1; ii < parts.Length; ii += 2)
      {
        strbld.Append(parts[ii - 1]);

        string[] dataPartition = parts[ii].Split(new char[] { '.' });
        if (2 != dataPartition.Length)
        {
          throw new Exception("Filter " + filter + " syntax error: Placeholder missing '.'");
        }
        // Table names are matched in lower case, the same form SetData uses for its dictionary
        // keys. Values are inserted unquoted, so a filter must supply its own quotes around string
        // values.
        string sourcename = dataPartition[0].ToLowerInvariant();
        string columnname = dataPartition[1];
        try
        {
          if (primarySource != null && primarySource.Table.TableName.ToLowerInvariant() == sourcename)
          {
            strbld.Append(primarySource[columnname].ToString());
          }
          else
          {
            // Any other table name is resolved from the first row of that table's view; an unknown
            // table, an empty view or a missing column ends in the catch below.
            strbld.Append(secondarySource[sourcename][0][columnname].ToString());
          }
        }
        catch (Exception ex)
        {
          throw new Exception("Filter " + filter + " data error: Placeholder data missing", ex);
        }
      }
      strbld.Append(parts[parts.Length-1]);
      return (strbld.ToString());
    }
    
    public override void SetData(SetDataEvent e)
    {
      System.Data.DataView[] Pars = new System.Data.DataView[m_tabRelations.Length];
      Dictionary<string, DataView> tables = new Dictionary<string, DataView>(m_tabRelations.Length);

      for (int tabIdx = 0; tabIdx < m_tabRelations.Length; ++tabIdx)
      {
        Pars[tabIdx] = GetPar(tabIdx);
        if (Pars[tabIdx] == null || Pars[tabIdx].Count == 0)
        {
          throw new Exception("no data read!");
        }
        // If two relations read tables with the same name, the later view replaces the earlier one
        // as a placeholder source.
        tables[Pars[tabIdx].Table.TableName.ToLowerInvariant()] = Pars[tabIdx];
      }
      DataRow currentRow = null;
      // The first relation's filter is never applied; its table only supplies placeholder values.
      // Each later table is searched with the row matched just before it, and the first match is
      // kept.
      for (int tabIdx = 1; tabIdx < Pars.Length; ++tabIdx)
      {
        DataRow[] findRows = Pars[tabIdx].Table.Select( ReplaceParameterPlaceholders(m_tabRelations[tabIdx].filter, currentRow, tables) );
        if (findRows.Length == 0)
        {//no data
          // A broken link anywhere in the chain hides the control instead of showing stale text.
          Accessible = false;
          return;
        }
        currentRow = findRows[0];
      }
      m_control.Text = currentRow[m_column].ToString();
    }

    public struct Relation
    {
      public int par;
      public string columns;
      public string filter;

      public Relation(int parameter, string columnsToWatch, string relation)
      {
        par = parameter;
        columns = columnsToWatch;
        filter = relation;
      }
    }

  }
  

  
}       
