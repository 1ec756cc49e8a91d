namespace AdminAPI.CC.Common
{
	/// <summary>
	/// Protocol stack of a port as shown in the port tree (ParPorts "Stack" column); DSS1 splits
	/// into Pri/Bri and SIP into SipProxy/SipGateway, Nt and Ext are the extra BRI/port kinds.
	/// </summary>
	public enum StackType
	{
		None = 0,
		Pri,
		Bri,
		Nt,
		Cornet,
		Asl,
		Avl,
		Gsm,
		Aux,
		Bio,
		SipProxy,
		SipGateway,
		Smtp,
		Smtpd,
		Soft,
		Smpp,
		RawDl,
		Ext
	}
}
