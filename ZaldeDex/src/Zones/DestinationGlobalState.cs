/*
 * Overall destination states; the first, value zero, is the default.
 */
namespace ZaldeDex.Zones
{
	public enum DestinationGlobalState
	{
		ReadyNotConnectedToServerMissingLicense,
		ReadyNotConnectedToServer,
		ReadyConnectedToServer,
		Transmitting,
		Receiving,
		Synchronizing,
		Muted
	}
}
