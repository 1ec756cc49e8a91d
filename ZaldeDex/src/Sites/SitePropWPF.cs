/*
 * Shows and edits the selected site in a two-row grid: a caption taken from a National text key
 * beside an editable name box and a read-only leader line. Init takes SiteId from the parent view,
 * asks for that site row and the site's configured devices, and hands them to a nested source,
 * which refills both controls on each data change. When the name box loses focus, its text goes to
 * the source's Rename, which either writes it to the site row or puts the stored name back.
 */
using System.Data;
using System.Windows;
using System.Windows.Controls;
using CommonUtils;
using Wrapper;

namespace ZaldeDex.Sites
{
	/// <summary>
	/// Properties of the site selected in the sites tree (SitesVariablePropWPF shows it for "SITE"): its name,
	/// editable, and its leader device.
	/// </summary>
	public class SitePropWPF : DbWpfView
	{
		private readonly TextBox m_name = new TextBox { Margin = new Thickness(4), MinWidth = 200 };
		private readonly TextBlock m_leader = new TextBlock { Margin = new Thickness(4) };
		private SitePropSource m_source;

		public SitePropWPF()
		{
			Grid grid = new Grid { Margin = new Thickness(6) };
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
			grid.ColumnDefinitions.Add(new ColumnDefinition());
			grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			AddRow(grid, 0, "SITES_PROP_NAME", m_name);
			AddRow(grid, 1, "SITES_PROP_LEADER", m_leader);
			Content = grid;
			// m_source is created in Init, so this handler needs Init to have run before the box
			// can lose focus.
			m_name.LostFocus += (s, e) => m_source.Rename(m_name.Text);
		}

		private static void AddRow(Grid grid, int row, string textKey, FrameworkElement value)
		{
			Label caption = new Label { Content = National.GetText(textKey), Tag = textKey };
			Grid.SetRow(caption, row);
			Grid.SetRow(value, row);
			Grid.SetColumn(value, 1);
			grid.Children.Add(caption);
			grid.Children.Add(value);
		}

		public override void Init()
		{
			base.Init();
			AddProvidedParFromParent("SiteId");
			int site = AddNeededPar("ELLELIX_AXIS_SITES", "", "", "Id=Par(SiteId)", "");
			int devs = AddNeededPar("ELLELIX_AXIS_DEVS", "", "", "SiteId=Par(SiteId)", "");
			m_source = new SitePropSource(this, m_name, m_leader);
			m_source.Init(site, devs);
			AddSource(m_source);
		}

		private class SitePropSource : DbWpfCommonSource
		{
			private readonly TextBox m_name;
			private readonly TextBlock m_leader;

			public SitePropSource(DbWpfView view, TextBox name, TextBlock leader) : base(view)
			{
				m_name = name;
				m_leader = leader;
			}

			public void Init(int site, int devs)
			{
				Init();
				AddDataView(site, "SITE", true, new DbAssignColumn("Name", typeof(string)), new DbAssignColumn("LeaderId", typeof(decimal)));
				AddDataView(devs, "DEVS", true, new DbAssignColumn("Name", typeof(string)), new DbAssignColumn("IpAddr", typeof(string)));
			}

			public override void DbDataChanged(SetDataEvent e)
			{
				DataRow site = GetDataRow("SITE");
				m_name.Text = site == null ? "" : site["Name"].ToString();
				m_leader.Text = "";
				DataView devs = GetDataView("DEVS");
				if (site != null && devs != null)
				{
					foreach (DataRowView dev in devs)
					{
						// Equals on the boxed values matches only two decimals of equal value. A
						// LeaderId with no matching device, such as -1, leaves the text empty, and
						// when several rows match, the last one wins.
						if (dev["Id"].Equals(site["LeaderId"]))
						{
							m_leader.Text = string.Format("{0} ({1})", dev["Name"], dev["IpAddr"]);
						}
					}
				}
			}

			/// <summary>A new non-empty name that no other site has is written to the site row (saved with the database).</summary>
			public void Rename(string name)
			{
				DataRow site = GetDataRow("SITE");
				// The rename is rejected if any row in the site row's table already has the same
				// name, checked with a filter in which quotes are doubled. An empty or unchanged
				// name is also rejected, and in every rejected case the box gets the stored name
				// back.
				if (site == null || string.IsNullOrEmpty(name) || name == site["Name"].ToString()
					|| site.Table.Select(string.Format("Name='{0}'", name.Replace("'", "''"))).Length > 0)
				{
					m_name.Text = site == null ? "" : site["Name"].ToString();
					return;
				}
				site["Name"] = name;
				site.EndEdit();
			}

			protected override void Exit()
			{
			}
		}
	}
}
