/*
 * Adapters that bind single WinForms controls to a view's columns. AssignControl registers one
 * column on a par and passes enable and disable calls straight to its control. The two CCAssign*
 * classes reuse the NumericUpDown and TrackBar binders and hand an extra caption label to the base
 * through AddControl.
 */
using System;
using CommonUtils;
using Wrapper;
using System.Windows.Forms;

namespace AdminAPI
{
	internal class AssignControl : DbAssignCommon
	{
		int m_Par;
		string m_Column;
		Control m_Control;
		public AssignControl(DbBasicView view,Control control,int par,string column,Type type) : base(view)
		{
			// The instance keeps the index that AddPar returns, not the par argument it was given.
			m_Par=AddPar(par,true,new DbAssignColumn(column,type));
			m_Column=column;
			m_Control=control;
		}
		public override void SetEnabled(bool value)
		{
			m_Control.Enabled=value;
		}
		public override void SetData(SetDataEvent e)
		{
		}
	}
	public class CCAssignDefaultNumericUpDown : DbAssignDefaultNumericUpDown
	{
		/// <summary>
		/// This is the short overload. It passes true as default_checked and -1 in the base's def
		/// slot, and the caller's def goes where the longer overload takes nondefault.
		/// </summary>
		public CCAssignDefaultNumericUpDown(DbBasicView view,CheckBox check_box,NumericUpDown up_down,Label caption,Label def_caption,
			int par,string column_name,decimal def,decimal mult) :
			base(view,check_box,up_down,caption,par,column_name,true,decimal.MinusOne,def,mult)
		{
			AddControl(def_caption);
		}
		public CCAssignDefaultNumericUpDown(DbBasicView view,CheckBox check_box,NumericUpDown up_down,Label caption,Label def_caption,
			int par,string column_name,bool default_checked,decimal def,decimal nondefault,decimal mult) :
			base(view,check_box,up_down,caption,par,column_name,default_checked,def,nondefault,mult)
		{
			AddControl(def_caption);
		}
		public CCAssignDefaultNumericUpDown(DbBasicView view,CheckBox check_box,NumericUpDown up_down,Label caption,Label def_caption,
			int par,string column_name,bool default_checked,decimal def,decimal nondefault,decimal mult,bool is_divider) :
			base(view,check_box,up_down,caption,par,column_name,default_checked,def,nondefault,mult,is_divider)
		{
			AddControl(def_caption);
		}
	}
	public class CCAssignDefaultTrackBar : DbAssignDefaultTrackBar
	{
		/// <summary>
		/// As with the short NumericUpDown overload, -1 fills the base's def slot and the caller's
		/// def fills the slot after it.
		/// </summary>
		public CCAssignDefaultTrackBar(DbBasicView view,CheckBox check_box,TrackBar track_bar,
			Label caption,Label def_caption,int par,string column,decimal def) :
			base(view,check_box,track_bar,caption,par,column,true,decimal.MinusOne,def)
		{
			AddControl(def_caption);
		}
	}
}
