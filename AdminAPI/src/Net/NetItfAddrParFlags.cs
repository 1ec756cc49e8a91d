namespace AdminAPI.Net
{
	/// <summary>Which extra rows NetItfAddrPar adds to the list of interface addresses.</summary>
	[System.Flags]
	public enum NetItfAddrParFlags
	{
		None = 0,
		System = 1,
		NotAny = 2
	}
}
