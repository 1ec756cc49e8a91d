namespace ZaldeDex.Speakers
{
	/**
	 * 	An enumeration of the button types.
	 */
	public enum ButtonType
	{
		/// <summary>
		/// Values are explicit; keep them fixed wherever they are stored or compared as integers.
		/// </summary>
		NetSpeaker = 0,
		AxisWizard = 1,
		AxisSimpleWizard = 2,
		ThirdParty = 3,
		/// <summary>Scan button (sets its flag when clicked, like ThirdParty).</summary>
		Scan = 4
	}
}
