using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using CommonUtils;
using Wrapper;

namespace AdminAPI.CC.Properties
{
	/// <summary>
	/// Shown while the object has no properties record (PropertiesId -1): "Create" inserts a new
	/// CCT_PROPERTIES row and reports its Id through the handler given as the view parameter.
	/// </summary>
	public class PropertiesNone : DbBasicView
	{
		private Button m_Create;
		private DataRow m_Inserted;

		public PropertiesNone()
		{
			Label text = new Label();
			text.Tag = "PROPERTIES_NONE";
			text.Text = National.GetText("PROPERTIES_NONE");
			text.SetBounds(12, 12, 400, 20);
			m_Create = new Button();
			m_Create.Tag = "PROPERTIES_CREATE";
			m_Create.Text = National.GetText("PROPERTIES_CREATE");
			m_Create.SetBounds(12, 40, 160, 24);
			m_Create.Click += new EventHandler(m_Create_Click);
			Controls.Add(text);
			Controls.Add(m_Create);
		}

		public override void Init()
		{
			AddNeededPar("CCT_PROPERTIES", "", "Id");
		}

		private void m_Create_Click(object sender, EventArgs e)
		{
			m_Inserted = null;
			Accessor.Begin(new WrapperVoidDel(InsertDone), new WrapperDataRowDel(delegate (DataRow row) { m_Inserted = row; }));
			Accessor.Insert("CCT_PROPERTIES", "");
			Accessor.End();
		}

		private void InsertDone()
		{
			PropertiesEventHandler handler = m_Parameter as PropertiesEventHandler;
			if (m_Inserted != null && handler != null)
			{
				handler(PropertiesEventType.Created, (decimal)m_Inserted["Id"]);
			}
		}
	}

	/// <summary>The properties of the object's record; the parameter is the object kind ("PORT", ...).</summary>
	public class PropertiesTab : DbBasicView
	{
		private PropertiesCustomer m_Customer;

		public PropertiesTab()
		{
			TabControl tabs = new TabControl();
			tabs.Dock = DockStyle.Fill;
			TabPage page = new TabPage(National.GetText("PROPERTIES_CUSTOMER"));
			page.Tag = "PROPERTIES_CUSTOMER";
			m_Customer = new PropertiesCustomer();
			m_Customer.Dock = DockStyle.Fill;
			page.Controls.Add(m_Customer);
			tabs.TabPages.Add(page);
			Controls.Add(tabs);
			AddChildView(m_Customer);
		}

		public override void Init()
		{
			AddProvidedParFromParent("PropertiesId");
			DbBasicView.InitView(m_Customer, m_Parameter);
		}
	}
}
