using System;
using System.Windows.Forms;
using Wrapper;

namespace AdminAPI.Common
{
	/// <summary>
	/// Admin screen of views that take their key from a parent: the first view (which provides the
	/// key, e.g. TcList the CondId) on the left and its child views beside it; or, where no view
	/// provides the key, the views alone with the key given by the host: the Id of the first row
	/// of m_Table matching m_Filter (the row is added, with m_Row, while the database has none).
	/// </summary>
	public class ChildViewsHost : DbBasicView
	{
		/// <summary>The host entry's parameter.</summary>
		public class Def
		{
			public Type[] m_Views;
			public string m_Key, m_Table, m_Filter = "";
			public DbColFill[] m_Row = new DbColFill[0];

			public Def(params Type[] views)
			{
				m_Views = views;
			}
		}

		public override void Init()
		{
			Def def = (Def)m_Parameter;
			bool list = def.m_Key == null;
			SplitContainer split = new SplitContainer();
			split.Dock = DockStyle.Fill;
			split.FixedPanel = FixedPanel.Panel1;
			split.Width = 1000;
			split.SplitterDistance = 220;
			split.Panel1Collapsed = !list;
			Controls.Add(split);
			DbBasicView[] views = new DbBasicView[def.m_Views.Length];
			for (int i = 0; i < views.Length; i++)
			{
				views[i] = (DbBasicView)Activator.CreateInstance(def.m_Views[i]);
				views[i].Dock = i == views.Length - 1 || (list && i == 0) ? DockStyle.Fill : DockStyle.Top;
				(list && i == 0 ? split.Panel1 : split.Panel2).Controls.Add(views[i]);
				views[i].BringToFront();
				(list && i != 0 ? views[0] : this).AddChildView(views[i]);
			}
			if (!list)
			{
				AddProvidedParFromColumn(def.m_Key, AddNeededPar(def.m_Table, "", "", def.m_Filter, "Id"), "Id");
				Accessor.Begin(delegate
				{
					if (Accessor.GetTable(def.m_Table).Select(def.m_Filter).Length == 0)
					{
						Accessor.Begin();
						Accessor.Insert(def.m_Table, "", def.m_Row);
						Accessor.End();
					}
				});
				Accessor.ReadRows(def.m_Table);
				Accessor.End();
			}
			foreach (DbBasicView view in views)
			{
				DbBasicView.InitView(view, null);
			}
		}
	}
}
