/*
 * Destination kinds in Zones; Speaker is zero, the default value.
 */
namespace ZaldeDex.Zones
{
	public enum DestinationType
	{
		Speaker,
		Common,
		NetMike,
		Http
	}
}
