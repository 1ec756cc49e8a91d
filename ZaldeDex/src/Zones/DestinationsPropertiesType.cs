/*
 * Property kinds; None is 3, so the zero default is Zone.
 */
namespace ZaldeDex.Zones
{
	public enum DestinationsPropertiesType
	{
		Zone,
		Common,
		Speakers,
		None,
		Http
	}
}
