namespace AdminAPI
{
	/// <summary>How a destination is chosen: by a parameter id, a service, an address, or not at all.</summary>
	public enum CCDestType
	{
		None,
		Disabled,
		StdPar,
		Service,
		Address
	}

	/// <summary>What the scheme combo offers for an address: its own type/info, the default entry, nothing.</summary>
	public enum CCAddressScheme
	{
		None,
		Default,
		Type
	}

	/// <summary>What an address assign does with the DEFAULT scheme entry.</summary>
	public enum CCAddressDefault
	{
		None,
		Default,
		Disabled,
		Preserve
	}

	/// <summary>Which schemes disable the address-info fields while the default is preserved.</summary>
	public enum CCAddressDefaultpInfo
	{
		DisabledPreserve,
		DisabledPreserveUri
	}
}
