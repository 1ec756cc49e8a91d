namespace AdminAPI.CC.Ports
{
	/// <summary>Kind of a node of the port tree.</summary>
	public enum PortTreeType
	{
		None,
		PortType,
		Port
	}

	/// <summary>
	/// How the port tree selects its first node: not at all, the first port of the filter, or the
	/// single port named by the parameter.
	/// </summary>
	public enum SelectPortMode
	{
		None,
		UniqueFirst,
		UniquePort
	}
}
