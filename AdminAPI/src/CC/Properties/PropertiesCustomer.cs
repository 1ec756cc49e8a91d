/*
 * Customer properties panel that binds four flag combo boxes and two address editors to one
 * properties parameter. Init registers that parameter, hides group boxes according to the string
 * in m_Parameter, then hands each control set, together with the parameter handle, to a
 * CCAssignFlags or CCAssignAddress object.
 */
namespace AdminAPI.CC.Properties
{
	public partial class PropertiesCustomer : Wrapper.DbBasicView
	{
		/// <summary>
		/// Handle returned by AddNeededPar in Init; every assign object created there receives it,
		/// so it must be set before them.
		/// </summary>
		private int m_Prop;

		public PropertiesCustomer()
		{
			InitializeComponent();
		}

		public override void Init()
		{
			m_Prop = AddNeededPar("CCT_PROPERTIES", "Par(PropertiesId)", "");
			SetVisiblePar("PropertiesId");

			// Exact matches of PORT or PORT_TYPE hide the facility, redirect and forward groups
			// but leave groupBox1 visible.
			if((m_Parameter != null) && (m_Parameter is string) && ((string)m_Parameter == "PORT")) grpFacility.Visible = grpRedirect.Visible = grpFw.Visible = false;
			if((m_Parameter != null) && (m_Parameter is string) && ((string)m_Parameter == "PORT_TYPE")) grpFacility.Visible = grpRedirect.Visible = grpFw.Visible = false;
			// These are substring tests, so any parameter containing CUSTOMERTYPE_STATION,
			// including the STATIONPROFILE and STATIONTYPE forms, hides all four groups.
			if((m_Parameter != null) && (m_Parameter is string) && ((((string)m_Parameter).Contains("CUSTOMERTYPE_STATION")) || ((string)m_Parameter).Contains("CUSTOMERTYPE_STATIONPROFILE"))) grpFacility.Visible = grpRedirect.Visible = groupBox1.Visible = grpFw.Visible = false;
			if((m_Parameter != null) && (m_Parameter is string) && (((string)m_Parameter).Contains("CUSTOMERTYPE_STATIONTYPE"))) grpFacility.Visible = grpRedirect.Visible = groupBox1.Visible = grpFw.Visible = false;

			// Each call pairs a combo box and its label with the FlagsValid_ and FlagsValues_
			// names of one key; the _FW keys feed the combos inside grpFw.
			AddAssign(new CCAssignFlags(this, cmbRedirecting, lblRedirecting, m_Prop, "FlagsValid_ORDER_REDIRECTING", "FlagsValues_ORDER_REDIRECTING"));
			AddAssign(new CCAssignFlags(this, cmbFacility, lblFacility, m_Prop, "FlagsValid_ORDER_FACILITY", "FlagsValues_ORDER_FACILITY"));
			AddAssign(new CCAssignFlags(this, comboBox2, label2, m_Prop, "FlagsValid_ORDER_REDIRECTING_FW", "FlagsValues_ORDER_REDIRECTING_FW"));
			AddAssign(new CCAssignFlags(this, comboBox1, label1, m_Prop, "FlagsValid_ORDER_FACILITY_FW", "FlagsValues_ORDER_FACILITY_FW"));

			// The address editors get the same parameter handle with the names RedAddress and
			// FacAddress, and are not passed to AddAssign.
			new CCAssignAddress(this, cmbRedScheme, lblRedScheme, cmbRedType, lblRedType, tbxRedNumber, lblRedNumber, CCAddressDefault.None, m_Prop, "RedAddress");
			new CCAssignAddress(this, cmbFacScheme, lblFacScheme, cmbFacType, lblFacType, tbxFacNumber, lblFacNumber, CCAddressDefault.None, m_Prop, "FacAddress");
				
		}
	}
}
