namespace ZaldeDex.Zones
{
	/// <summary>
	/// Values are fixed from 0 to 3, so an unset state reads as Idle.
	/// </summary>
	public enum BasicDestinationState
	{
		/**
		 * Station is in idle state, licensed, and no operation going on.
		 */
		Idle = 0,

		/**
		 * Station is in idle state, licensed, but user is logged
		 * (and not in exclusive login state).
		 */
		Logged = 1,

		/**
		 * Station is transmitting or receiving.
		 */
		Transmitting = 2,

		/**
		 * Station is in error state.
		 */
		Error = 3
	}
}
