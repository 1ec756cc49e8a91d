/*
 * Server modes; Passive is zero, the default value of the enum.
 */
namespace ZaldeDex.Speakers
{
	public enum ServerMode
	{
		Passive = 0,
		Active = 1,
		Search = 2
	}
}
