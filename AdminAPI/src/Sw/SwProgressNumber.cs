namespace AdminAPI.Sw
{
	/// <summary>Which number a progress sequence cell edits.</summary>
	public enum SwProgressNumber
	{
		Duration,
		Repeat
	}
}
