namespace AdminAPI.CC.ComplexRouters
{
	/// <summary>
	/// What the info column next to a complex-router grid column describes: a prefix or format of
	/// one address part, or the compare/change section as a whole.
	/// </summary>
	public enum ComplexRouterInfoType
	{
		None,
		CalledPrefix,
		CallingPrefix,
		RedirectPrefix,
		FacilityPrefix,
		TextPrefix,
		CalledFormat,
		CallingFormat,
		RedirectFormat,
		FacilityFormat,
		TextFormat,
		NameFormat,
		ChangeButton,
		ChangeInfo,
		CmpButton,
		CmpInfo
	}
}
