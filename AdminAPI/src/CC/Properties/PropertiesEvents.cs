namespace AdminAPI.CC.Properties
{
	/// <summary>What happened to the properties record of an object.</summary>
	public enum PropertiesEventType
	{
		Created,
		Deleted
	}

	/// <summary>Raised by PropertiesMain when a properties record is created or deleted.</summary>
	public delegate void PropertiesEventHandler(PropertiesEventType EventType, decimal Id);
}
