using System;

namespace AdminAPI
{
	/// <summary>
	/// One feature code of Services: its name, whether a router may send a call to it, the view
	/// of its settings, its prompt names, the category of the service list and the view opened
	/// for its group (when any).
	/// </summary>
	public class ServiceDef
	{
		public string m_Service;
		public bool m_Router;
		public Type m_SettingsType;
		public string m_Prompts;
		public string m_Category;
		public string m_GroupView;

		public ServiceDef(string service, bool router, Type settings_type, string prompts, string category, string group_view)
		{
			m_Service = service;
			m_Router = router;
			m_SettingsType = settings_type;
			m_Prompts = prompts;
			m_Category = category;
			m_GroupView = group_view;
		}

		/// <summary>The text key of the service's name.</summary>
		public string GetText()
		{
			return "SERVICE_" + m_Service;
		}
	}
}
