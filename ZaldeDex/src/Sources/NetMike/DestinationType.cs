namespace ZaldeDex.Sources.NetMike
{
	/// <summary>
	/// This is not ZaldeDex.Zones.DestinationType, which has other members; qualify the name
	/// when both namespaces are imported.
	/// </summary>
	public enum DestinationType
	{
		/// <summary>
		/// Zone
		/// </summary>
		Zone,
		/// <summary>
		/// Speaker
		/// </summary>
		Speaker,
		/// <summary>
		///  Destination in another RTP group.
		/// </summary>
		Rtp
	}
}
