/*
 * Builds three grid columns for contact data: scheme, prefix and info. Whether a cell shows its
 * value and can be edited depends on other columns of the same row. Each Get returns the localized
 * COMMON_NONE text, and each BeginEdit returns false, when CheckDest rejects the row. The prefix
 * column also requires the scheme column to hold PHONE_NUMBER. AddPrefixPar registers the prefix
 * table whose par feeds the prefix combo.
 */
using System;
using CommonUtils;
using Wrapper;
using System.Data;

namespace AdminAPI
{
	public static class CCContact
	{
		public static int AddPrefixPar(DbBasicView view)
		{
			return view.AddNeededPar("CCT_PREFIXES","","Name");
		}
		/// <summary>
		/// The columns are appended in the order scheme, prefix, info. The scheme column name is
		/// handed to the prefix and info items so they can read it from each row.
		/// </summary>
		public static void AddToFastDataGrid(DbAssignFastDataGrid grid,int pos,string caption_scheme,string caption_prefix,
			string caption_info,string column_scheme,string column_prefix,string column_info,int prefix_par,string column_dest_type)
		{
			FastDataGridContactScheme scheme=new FastDataGridContactScheme(grid,column_dest_type);
			scheme.HeaderText=caption_scheme;
			scheme.ColumnName=column_scheme;
			scheme.Width=70;
			grid.m_Grid.Items.Add(scheme);
			FastDataGridContactPrefix prefix=new FastDataGridContactPrefix(grid,column_scheme,column_dest_type,prefix_par);
			prefix.HeaderText=caption_prefix;
			prefix.ColumnName=column_prefix;
			prefix.Width=70;
			grid.m_Grid.Items.Add(prefix);
			FastDataGridContactInfo info=new FastDataGridContactInfo(column_scheme,column_dest_type);
			info.HeaderText=caption_info;
			info.ColumnName=column_info;
			info.Width=100;
			grid.m_Grid.Items.Add(info);
		}
		public static bool CheckDest(DataRow row,string column_dest_type)
		{
			// When no destination-type column is configured, every row passes. Otherwise the
			// column must exist and its text must be exactly ADDRESS: a row typed USER, or a table
			// without that column, gives false.
			if (column_dest_type==null || column_dest_type=="")
				return true;
			int dt_ind=row.Table.Columns.IndexOf(column_dest_type);
			if (dt_ind>=0 && row[dt_ind].ToString()=="ADDRESS")
				return true;
			return false;
		}
	}
	public class FastDataGridContactScheme : DbFastDataGridComboBox
	{
		public string m_ColumnDestType;
		public FastDataGridContactScheme(DbAssignFastDataGrid grid,string column_dest_type) : base(grid)
		{
			m_ColumnDestType=column_dest_type;
			// Two fixed choices are stored as PHONE_NUMBER and URL, each shown with the caption
			// from its text key.
			AddConstFiller("PHONE_NUMBER","ADDRESS_PHONE_NUMBER",true);
			AddConstFiller("URL","ADDRESS_URL",true);
		}
		public override string Get(DataRow row,bool edit)
		{
			if (CCContact.CheckDest(row,m_ColumnDestType))
				return base.Get(row,edit);
			else
				return National.GetText("COMMON_NONE");
		}
		public override bool BeginEdit(DataRow row)
		{
			return CCContact.CheckDest(row,m_ColumnDestType) && base.BeginEdit(row);
		}
	}
	public class FastDataGridContactPrefix : DbFastDataGridComboBox
	{
		public string m_ColumnScheme;
		public string m_ColumnDestType;
		public FastDataGridContactPrefix(DbAssignFastDataGrid grid,string column_scheme,string column_dest_type,int prefix_par) : base(grid)
		{
			m_ColumnScheme=column_scheme;
			m_ColumnDestType=column_dest_type;
			// The value -1 is listed first with the COMMON_NONE caption, followed by the rows of
			// prefix_par, shown by Name and stored by Id.
			AddConstFiller(decimal.MinusOne,"COMMON_NONE",true);
			AddParFiller(prefix_par,"Name","Id");
		}
		public bool Check(DataRow row)
		{
			// A prefix applies only to address rows whose scheme is PHONE_NUMBER. A URL scheme or
			// a missing scheme column gives false, so the cell shows COMMON_NONE and cannot be
			// edited.
			if (!CCContact.CheckDest(row,m_ColumnDestType))
				return false;
			int dt_ind=row.Table.Columns.IndexOf(m_ColumnScheme);
			if (dt_ind>=0 && row[dt_ind].ToString()=="PHONE_NUMBER")
				return true;
			return false;
		}
		public override string Get(DataRow row,bool edit)
		{
			if (Check(row))
				return base.Get(row,edit);
			else
				return National.GetText("COMMON_NONE");
		}
		public override bool BeginEdit(DataRow row)
		{
			return Check(row) && base.BeginEdit(row);
		}
	}
	public class FastDataGridContactInfo : FastDataGridItem
	{
		public string m_ColumnScheme;
		public string m_ColumnDestType;
		public FastDataGridContactInfo(string column_scheme,string column_dest_type)
		{
			m_ColumnScheme=column_scheme;
			m_ColumnDestType=column_dest_type;
		}
		public override string Get(DataRow row,bool edit)
		{
			if (CCContact.CheckDest(row,m_ColumnDestType))
				return base.Get(row,edit);
			else
				return National.GetText("COMMON_NONE");
		}
		public override bool BeginEdit(DataRow row)
		{
			return CCContact.CheckDest(row,m_ColumnDestType) && base.BeginEdit(row);
		}
	}
}
